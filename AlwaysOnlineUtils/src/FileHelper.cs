/*
 * Copies directory trees and shortens display strings to a byte budget. CopyDirectory walks the
 * source tree recursively, calling CopyFile to copy each level's files with overwrite. It maps
 * each source path to its destination by replacing the source prefix text. stringFormat works on
 * its own and estimates width by counting CJK ideographs as two units.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace AlwaysOnline.Utils
{
    public class FileHelper
    {
        /// <summary>
        /// 复制文件夹及文件
        /// </summary>
        /// <param name="sPath">源文件夹</param>
        /// <param name="dPath">目标文件夹</param>
        public static void CopyDirectory(string sPath, string dPath)
        {
            // Destination paths come from string Replace of sPath inside each FullName, so sPath
            // must be written the way DirectoryInfo reports it. Example: sPath C:\src and dPath
            // D:\out map C:\src\img to D:\out\img.
            string[] directories = Directory.GetDirectories(sPath);

            if (!Directory.Exists(dPath))
                Directory.CreateDirectory(dPath);
            DirectoryInfo sdir = new DirectoryInfo(sPath);

            DirectoryInfo[] subDirectories = sdir.GetDirectories();

            CopyFile(sdir, dPath);
            if (subDirectories.Length > 0)
            {
                foreach (DirectoryInfo subDirectory in subDirectories)
                {
                    string sourcePath = subDirectory.FullName;
                    string destPath = sourcePath.Replace(sPath, dPath);
                    if (!Directory.Exists(destPath))
                    {
                        Directory.CreateDirectory(destPath);
                    }
                    // Each subdirectory's files are copied here and again by the recursive call
                    // below, which begins with its own CopyFile. Overwrite is true, so the second
                    // copy succeeds.
                    CopyFile(subDirectory, destPath);
                    CopyDirectory(sourcePath, destPath);
                }
            }
        }


        /// <summary>
        /// Copies only the files directly inside path, not its subfolders, and overwrites existing
        /// files. desPath must already exist.
        /// </summary>
        public static void CopyFile(DirectoryInfo path, string desPath)
        {
            string sourcePath = path.FullName;

            FileInfo[] sdirinfo = path.GetFiles();
            foreach (FileInfo fileInfo in sdirinfo)
            {
                string sourceFile = fileInfo.FullName;
                string destFile = sourceFile.Replace(sourcePath, desPath);
                fileInfo.CopyTo(destFile, true);
            }
        }

        public static string stringFormat(string str, int n)
        {
            try
            {
                string result = string.Empty;
                // A string that fits in n bytes of the system default encoding comes back
                // unchanged. A longer one is cut once the counted width reaches n - 2, and "..."
                // is appended. Example: "abcdefgh" with n = 6 keeps characters while the count is
                // below 4, giving "abcd...".
                if (Encoding.Default.GetByteCount(str) <= n)
                {
                    return str;
                }
                else
                {
                    int byteCount = 0;
                    char[] sChar = str.ToCharArray();
                    for (int i = 0; i < sChar.Length && byteCount < n - 2; i++)
                    {
                        if (sChar[i] >= 0x4E00 && sChar[i] <= 0x9FA5)//utf-8的中文占3个字节，gb2312的中文2个字节
                        {
                            result += sChar[i];
                            byteCount += 2;
                        }
                        else
                        {
                            result += sChar[i];
                            byteCount++;
                        }
                    }
                    return result + "...";
                }
            }
            catch
            {
                // A null str makes GetByteCount throw, and this catch returns an empty string.
                return "";
            }

        }
    }
}
