/*
 * Appends timestamped text to UTF-8 log files in two ways. Instance methods write to the path
 * given to the constructor or to each call, with a "[yyyy-MM-dd HH:mm:ss] " prefix. Each call
 * opens and closes the file, so no handle is held between calls. The static WriteLog appends to a
 * fixed file in the system drive's ProgramData folder, is switched by isWriteLog, and discards any
 * failure.
 */
using System;
using System.Text;
using System.IO;

namespace AlwaysOnline.Utils
{
    /// <summary>
    /// 日志工具类
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// 【test】是否写日志
        /// </summary>
        public static bool isWriteLog = true;

        /// <summary>
        /// 日志文件路径
        /// </summary>
        string logFile = "";

        /// <summary>
        /// Leaves logFile empty, so instances built this way must use the overloads that take a
        /// path on each call.
        /// </summary>
        public LogHelper()
        { }

        /// <summary>
        /// Every later single-argument Write or WriteLine appends to this path.
        /// </summary>
        public LogHelper(string logFile)
        {
            this.logFile = logFile;
        }

        /// <summary>
        /// 向文本文件中写入字符串
        /// </summary>
        /// <param name="text">字符串</param>
        public void Write(string text)
        {
            // Opening with append set to true creates the file if it is missing. Unlike WriteLog,
            // these methods let IO exceptions reach the caller.
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(logFile, true, Encoding.UTF8))
            {
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
                sw.Close();
            }
        }

        /// <summary>
        /// The logFile parameter hides the field, so this overload ignores the path given to the
        /// constructor.
        /// </summary>
        public void Write(string logFile, string text)
        {
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(logFile, true, Encoding.UTF8))
            {
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
                sw.Close();
            }
        }

        /// <summary>
        /// 向文本文件中写入字符串
        /// </summary>
        /// <param name="text">字符串</param>
        public void WriteLine(string text)
        {
            // The CRLF is added before the prefix is joined, so each entry ends its own line, and
            // Write can be used to continue an entry on the same line.
            text += "\r\n";
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(logFile, true, Encoding.UTF8))
            {
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
                sw.Close();
            }
        }

        public void WriteLine(string logFile, string text)
        {
            text += "\r\n";
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(logFile, true, Encoding.UTF8))
            {
                sw.Write(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + text);
                sw.Close();
            }
        }


        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="strLogContent"></param>
        public static void WriteLog(string strLogContent)
        {
            // This flag is static and shared by all callers. Setting it false stops only WriteLog,
            // not the instance methods.
            if (isWriteLog)
            {
                try
                {
                    #region 在ProgramData中新建AlwaysOnlinelog.txt进行日志记录
                    // If SystemDrive is "C:", the file is C:\ProgramData\AlwaysOnlinelog.txt. Each
                    // line is content, " | ", the time in the current culture's format, a space,
                    // then the milliseconds without zero padding. For example, 5 ms prints as "5",
                    // not "005".
                    System.IO.File.AppendAllText(Environment.GetEnvironmentVariable("SystemDrive") + @"\ProgramData" + "\\AlwaysOnlinelog.txt", strLogContent + " | " + DateTime.Now.ToString() + " " + DateTime.Now.Millisecond.ToString() + Environment.NewLine);
                    #endregion
                }
                catch
                {

                }
            }
        }
    }
}
