/*
 * Extracts a zip package into a folder, reporting failure through a bool and a message instead of
 * throwing.
 */
using AlwaysOnline.Utils;
using System;
using System.IO;
using System.IO.Compression;

namespace AlwaysOnlineUpdate.Manage
{
    /// <summary>
    /// 解压更新包
    /// </summary>
    public class CompressHelper
    {
        /// <summary>
        /// 解压到目录，覆盖已有的文件（如上次解压的结果）
        /// </summary>
        /// <param name="zipFile">压缩文件</param>
        /// <param name="directory">解压目录</param>
        /// <param name="errOutput">失败时的错误信息</param>
        public static bool UnZipFile(string zipFile, string directory, out string errOutput)
        {
            errOutput = string.Empty;
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(zipFile))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // FullName is the entry's path inside the archive, so subfolders are
                        // rebuilt under directory.
                        string path = Path.Combine(directory, entry.FullName);
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        // Entries with an empty Name are folder entries and have no data to write.
                        if (entry.Name != string.Empty)
                        {
                            entry.ExtractToFile(path, true);
                        }
                    }
                }
                // Any failure stops at that entry; files already extracted stay on disk.
                return true;
            }
            catch (Exception ex)
            {
                errOutput = ex.Message;
                LogHelper.WriteLog("解压失败:" + ex.Message);
                return false;
            }
        }
    }
}
