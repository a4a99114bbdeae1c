/*
 * Refreshes product ad data. UpdateProductADsInfo gets a ProductADsInfo from
 * WebSyncHelper.GetFindProductAD, downloads each entry's picture into folderPath via SaveFile, and
 * writes the object to ProductADs.xml with ConvertorHelper.WriteToXml. SaveFile and CreateDir form
 * a small downloader: one GET request, the whole body buffered, and the file named after the final
 * response URI. The latest result is kept in a static field.
 */
using AlwaysOnline.Model;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.IO;

namespace AlwaysOnline.Utils
{
    public class FindProductADsHelper
    {

        /// <summary>
        /// Last value returned by GetFindProductAD. It is replaced on each update call and is null
        /// when that call returned null.
        /// </summary>
        private static ProductADsInfo pInfo = null;

        public static ProductADsInfo UpdateProductADsInfo(string configPath, string folderPath, string iccid, string deviceid, string st, string version)
        {
            pInfo = WebSyncHelper.GetFindProductAD();
            if (pInfo != null)
            {
                if (pInfo.productAds != null && pInfo.productAds.Count > 0)
                {
                    foreach (ADsInfo info in pInfo.productAds)
                    {
                        if (info != null)
                        {
                            // The Uri is built before SaveFile's try block, so a null or invalid
                            // pictureUrl escapes as an exception and skips the XML save. Download
                            // failures pass silently because the returned name is discarded.
                            SaveFile(new Uri(info.pictureUrl), folderPath);
                        }
                    }
                }
                // The file name is appended directly to configPath, which therefore must end with
                // a directory separator.
                ConvertorHelper.WriteToXml<ProductADsInfo>(pInfo, configPath + "ProductADs.xml");
            }
            return pInfo;
        }


        /// <summary>
        /// 下载网络文件到指定路径
        /// </summary>
        /// <param name="fileUri">网络文件uri</param>
        /// <param name="folderPath">下载到的文件夹路径</param>
        /// <param name="fileName">指定下载到的文件名，若不指定，则自动以http资源的文件名命名</param>
        public static string SaveFile(Uri fileUri, string folderPath, string fileName = "")
        {
            // Sets the process-wide default limit on concurrent connections per host, which
            // affects other requests too.
            ServicePointManager.DefaultConnectionLimit = 50;
            NameValueCollection myHeader = new NameValueCollection();
            myHeader.Add("Accept-Language", "zh-cn,zh;q=0.5");
            myHeader.Add("Accept-Encoding", "gzip,deflate");
            myHeader.Add("Accept-Charset", "GB2312,utf-8;q=0.7,*;q=0.7");
            HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(fileUri);
            myReq.Accept = "text/html, application/xhtml+xml, */*";
            myReq.UserAgent = "Mozilla/5.0 (Windows NT 6.3; WOW64; Trident/7.0; Touch; rv:11.0) like Gecko";
            myReq.Timeout = 30000;
            myReq.KeepAlive = false;
            try
            {
                WebResponse result = myReq.GetResponse();
                Int64 contentLength = result.ContentLength;
                Stream receiveStream = result.GetResponseStream();
                StreamReader sr = new System.IO.StreamReader(receiveStream);
                // 没有 Content-Length（如分块传输）时为 -1，读到流结束为止
                MemoryStream whole = new MemoryStream();
                // With no length, the whole body is copied first and the read loop is skipped.
                // With a length, the array is sized exactly and filled in pieces. Example: a
                // 10-byte body arriving as 6 then 4 bytes leaves remaining at 0, and the next
                // zero-length Read returns 0 and breaks.
                if (contentLength < 0) receiveStream.CopyTo(whole);
                byte[] bytes = contentLength < 0 ? whole.ToArray() : new byte[contentLength];
                int remaining = bytes.Length;
                int bytesRead = 0;
                int streamlength = 0;
                while (contentLength > 0)
                {
                    streamlength = receiveStream.Read(bytes, bytesRead, remaining);
                    if (streamlength == 0) { break; }
                    bytesRead += streamlength;
                    remaining -= streamlength;
                }
                CreateDir(folderPath);
                if (string.IsNullOrEmpty(fileName))
                {
                    // Path.GetFileName takes the last segment of the final response URI after
                    // redirects, so ".../img/a.png" becomes "a.png".
                    fileName = Path.GetFileName(result.ResponseUri.ToString());
                }

                string tmpPath = Path.Combine(folderPath, fileName);
                FileStream fs = new FileStream(tmpPath, FileMode.Create, FileAccess.Write);
                fs.Write(bytes, 0, bytes.Length);

                receiveStream.Close();
                sr.Close();
                fs.Close();
                result.Close();
                if (myReq != null)
                {
                    myReq.Abort();
                }
            }
            catch (Exception)
            {
                // Any exception once the request is under way yields "" rather than a file name.
                return "";
            }
            return fileName;
        }

        /// <summary>
        /// 若不存在目录，则创建目录
        /// </summary>
        /// <param name="path">目录名</param>
        /// <param name="sourcePath">源文件目录名</param>
        /// <returns></returns>
        public static string CreateDir(string path, string sourcePath = "")
        {
            // The directory is created and sourcePath copied into it together. If the directory
            // already exists, nothing is copied.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
                if (!string.IsNullOrEmpty(sourcePath)) FileHelper.CopyDirectory(sourcePath, path);
            }
            return path;
        }
    }
}
