/*
 * Launches an external program through the shell and returns the started process's ID as text, or
 * an empty string on failure. StartExe turns that result into a bool. Launch errors are logged,
 * not thrown.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace AlwaysOnline.Utils
{
    /// <summary>
    /// 启动外部程序
    /// </summary>
    public class StartProcess
    {
        /// <summary>
        /// 启动程序，返回进程ID，失败时为空
        /// </summary>
        /// <param name="fileName">程序路径</param>
        /// <param name="workingDirectory">工作目录，不是目录时用程序所在目录</param>
        /// <param name="arguments">参数，可为null</param>
        public static string PlayEXE(string fileName, string workingDirectory, string arguments)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(fileName, arguments ?? string.Empty)
                {
                    UseShellExecute = true,
                    WorkingDirectory = Directory.Exists(workingDirectory) ? workingDirectory : Path.GetDirectoryName(fileName)
                };
                using (Process process = Process.Start(info))
                {
                    // With shell execute, Process.Start can return null when no new process is
                    // created, which also counts as failure. Disposing frees only the handle; the
                    // program keeps running.
                    return process == null ? string.Empty : process.Id.ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("启动程序失败:" + fileName + " " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// 启动程序，返回是否启动成功
        /// </summary>
        public static bool StartExe(string fileName, string arguments, string workingDirectory)
        {
            return PlayEXE(fileName, workingDirectory, arguments) != string.Empty;
        }
    }
}
