/*
 * Fetches offer data from WebSyncHelper.ActivityCard. When its version is newer than the caller's,
 * it downloads every category icon, item picture and small icon into a folder and saves the data
 * as Preferential.xml. The fetched result is kept in the static pInfo, which
 * UpDataPreferentialPicture reuses later to download only the images whose files are missing. That
 * method therefore does nothing until UpdatePreferentialInfo has run. SaveFile does a single HTTP
 * GET, buffers the whole body, and writes it under the file name from the response URI. It creates
 * the folder through CreateDir first.
 */
using AlwaysOnline.Model;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace AlwaysOnline.Utils
{
    public class PreferentialHelper
    {
        /// <summary>
        /// 获取并更新需要下载的影音，能手和省流宝的相关图片等资源
        /// </summary>
        /// <returns></returns>
        public static PreferentialInfo UpdatePreferentialInfo(string configPath, string folderPath, string iccid, string deviceid, string st, string version)
        {
            // pInfo is assigned before the version check, so the static field keeps the fetched
            // data even when this method returns null.
            pInfo = WebSyncHelper.ActivityCard(iccid, deviceid, st);

            if (pInfo != null)
            {
                try
                {
                    // Versions are compared as doubles, read with "." as the decimal point whatever
                    // the user's culture, so "1.10" counts as 1.1 and is lower than "1.9". Equal or
                    // older server data returns null and skips both download and XML write.
                    if (Double.Parse(pInfo.version, System.Globalization.CultureInfo.InvariantCulture) <= Double.Parse(version, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        return null;
                    }
                }
                catch
                {
                    // A version that fails to parse, or is null, is treated the same as "not
                    // newer": no download and no XML write.
                    return null;
                }

                // Empty or missing data skips the downloads but still writes the XML.
                if (pInfo.data != null && pInfo.data.Count > 0)
                {
                    foreach (DataInfo d in pInfo.data)
                    {
                        if (d.category != null)
                        {
                            // A failed download only makes SaveFile return "", so the loop goes
                            // on. However, a null or malformed URL string makes the Uri
                            // constructor throw here, outside any try, and that exception leaves
                            // this method.
                            SaveFile(new Uri(d.category.category_icon), folderPath);
                        }

                        if (d.items != null && d.items.Count > 0)
                        {
                            for (int i = 0; i < d.items.Count; i++)
                            {
                                var item = d.items[i];
                                // Each item's index is stored in order before WriteToXml, so the
                                // saved XML records the position each item had in the server's
                                // list.
                                item.order = i;
                                SaveFile(new Uri(item.picture), folderPath);
                                SaveFile(new Uri(item.small_icon), folderPath);
                            }
                        }
                    }
                }
                // configPath is joined by plain concatenation, so it must end with a separator.
                // For example, "D:\cfg\" gives "D:\cfg\Preferential.xml".
                ConvertorHelper.WriteToXml(pInfo, configPath + "Preferential.xml");
            }

            return pInfo;
        }

        /// <summary>
        /// 更新特惠信息里的图片资源，如果有就返回true，没有就返回false
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public static bool UpDataPreferentialPicture(string folderPath)
        {
            // b becomes true as soon as any file is found missing, even if its download then
            // fails.
            bool b = false;
            try
            {
                if (pInfo != null)
                {
                    // If pInfo.data is null, the NullReferenceException is caught below and the
                    // method returns false.
                    foreach (DataInfo d in pInfo.data)
                    {
                        if (d.category != null)
                        {

                            // The existence check takes its name from the URL string. SaveFile
                            // names the file from the response URI, so after a server redirect the
                            // two names can differ and the file keeps counting as missing.
                            if (!File.Exists(Path.Combine(folderPath, Path.GetFileName(d.category.category_icon))))
                            {
                                b = true;
                                SaveFile(new Uri(d.category.category_icon), folderPath);
                            }
                        }

                        if (d.items != null && d.items.Count > 0)
                        {
                            for (int i = 0; i < d.items.Count; i++)
                            {
                                var item = d.items[i];
                                // This sets the same index order as UpdatePreferentialInfo, but
                                // nothing here writes it back to the XML.
                                item.order = i;
                                if (!File.Exists(Path.Combine(folderPath, Path.GetFileName(item.picture))))
                                {
                                    b = true;
                                    SaveFile(new Uri(item.picture), folderPath);
                                }
                                if (!File.Exists(Path.Combine(folderPath, Path.GetFileName(item.small_icon))))
                                {
                                    b = true;
                                    SaveFile(new Uri(item.small_icon), folderPath);
                                }
                            }
                        }
                    }
                }
            }
            catch
            { }
            // Any exception ends the scan early and returns whatever b held at that point.
            return b;
        }

        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="fileUri">下载路径</param>
        /// <param name="folderPath">保存路径</param>
        /// <param name="fileName">保存文件名，空时为网络上的文件名</param>
        /// <returns></returns>
        public static string SaveFile(Uri fileUri, string folderPath, string fileName = "")
        {
            // 首先设置下载并发数
            ServicePointManager.DefaultConnectionLimit = 50;

            NameValueCollection wc = new NameValueCollection();

            wc.Add("Accept-Language", @"zh-cn,zh;q=0.5");
            wc.Add("Accept-Encoding", @"gzip,deflate");
            wc.Add("Accept-Charset", @"GB2312,utf-8;q=0.7,*;q=0.7");

            // 创建请求
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(fileUri);
            httpWebRequest.Accept = @"text/html, application/xhtml+xml, */*";
            httpWebRequest.UserAgent = @"Mozilla/5.0 (Windows NT 6.3; WOW64; Trident/7.0; Touch; rv:11.0) like Gecko";
            // 设置链接超时为 30 秒
            httpWebRequest.Timeout = 30000;
            // With KeepAlive off, each download opens its own connection and closes it afterwards.
            httpWebRequest.KeepAlive = false;

            try
            {
                // GetResponse throws for non-success HTTP statuses and timeouts, and the catch
                // below turns these into "".
                WebResponse response = httpWebRequest.GetResponse();
                Stream stream = response.GetResponseStream();
                StreamReader streamReader = new StreamReader(stream);

                byte[] bufferbyte;
                using (MemoryStream ms = new MemoryStream())
                {
                    byte[] chunk = new byte[8192];
                    // Reads 8192-byte chunks until Read returns 0 at end of stream. The whole body
                    // is held in memory, so a transfer that fails partway writes nothing to disk.
                    while (true)
                    {
                        int downByte = stream.Read(chunk, 0, chunk.Length);
                        if (downByte == 0)
                        {
                            break;
                        }
                        ms.Write(chunk, 0, downByte);
                    }
                    bufferbyte = ms.ToArray();
                }


                CreateDir(folderPath);

                if (string.IsNullOrEmpty(fileName))
                {
                    // The name comes from the final response URI, after any redirects. For
                    // example, a response URI ending in "/img/a.png" gives "a.png".
                    fileName = Path.GetFileName(response.ResponseUri.ToString());
                }
                string tempDownFile = Path.Combine(folderPath, fileName);

                // FileMode.Create replaces any existing file of the same name.
                FileStream fs = new FileStream(tempDownFile, FileMode.Create, FileAccess.Write);

                fs.Write(bufferbyte, 0, bufferbyte.Length);

                stream.Close();
                streamReader.Close();
                fs.Close();
                response.Close();

                if (httpWebRequest != null)
                    httpWebRequest.Abort();
            }
            catch (Exception)
            {
                // Callers can only tell failure by the empty string, because the exception itself
                // is discarded.
                return "";
            }

            // Returns the file name actually used, whether it was passed in or taken from the
            // response URI.
            return fileName;
        }

        /// <summary>
        /// 创建目录并拷贝，用来更新
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string CreateDir(string path, string sourcePath = "")
        {
            // The copy from sourcePath happens only when this call creates the directory. An
            // existing directory is returned untouched, and nothing is copied into it.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
                if (!string.IsNullOrEmpty(sourcePath)) FileHelper.CopyDirectory(sourcePath, path);
            }
            return path;
        }

        /// <summary>
        /// 特惠信息，用于记录最新更新的特惠信息
        /// </summary>
        static PreferentialInfo pInfo = null;
    }
}
