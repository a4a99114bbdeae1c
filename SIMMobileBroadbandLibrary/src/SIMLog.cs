/*
 * Appends timestamped lines to a shared log file in the system drive's ProgramData folder,
 * ignoring any write error.
 */
using System;

namespace SIMMobileBroadbandLibrary
{
    /// <summary>
    /// 日志工具类，写入 ProgramData 下的 SIMMobileBroadbandLibrarylog.txt
    /// </summary>
    public class SIMLog
    {
        /// <summary>
        /// 记录日志，写入失败时不抛出
        /// </summary>
        /// <param name="strLogContent"></param>
        public static void Log(string strLogContent)
        {
            try
            {
                // The millisecond count is appended because DateTime.ToString() alone has only
                // whole seconds.
                System.IO.File.AppendAllText(Environment.GetEnvironmentVariable("SystemDrive") + @"\ProgramData" + "\\SIMMobileBroadbandLibrarylog.txt", strLogContent + " | " + DateTime.Now.ToString() + " " + DateTime.Now.Millisecond.ToString() + Environment.NewLine);
            }
            catch
            {

            }
        }
    }
}
