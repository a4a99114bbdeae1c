/*
 * Downloads a single update package over HTTP into a folder and reports progress, failure and
 * completion through three events. Most of these events are raised on the request's callback
 * thread. Download skips the transfer when a file already on disk matches the expected SHA-256.
 * Otherwise it opens or resumes the partial file, requests the remaining byte range and copies the
 * response in chunks until the length matches or the stream ends. A finished file is hashed again,
 * and on a mismatch it is deleted. The Download object's IsDownloading flag is shared state:
 * PauseDownload and StopDownload clear it to end the copy loop.
 */
using AlwaysOnline.Utils;
using AlwaysOnlineUpdate.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace AlwaysOnlineUpdate.Manage
{
    /// <summary>
    /// Used through Instance. The downloadedBytes counter that drives the speed reading lives on
    /// the instance, so every download run through it shares that one counter.
    /// </summary>
    public class FileDownLoad
    {
        private static FileDownLoad instance = null;
        private static readonly object syncObject = new object();
        public static FileDownLoad Instance
        {
            get
            {
                if (instance == null) instance = new FileDownLoad();
                return instance;
            }
        }

        /// <summary>
        /// Holds the file length seen at the previous progress tick. InitSpeed subtracts it from
        /// the current length to get the bytes written since then.
        /// </summary>
        private long downloadedBytes = 0;
        public delegate void DelProgress(Download downLoad);

        public event DelProgress GetProgress;
        /// <summary>
        /// Raises GetProgress only when something has subscribed; the error and completed events
        /// below follow the same pattern.
        /// </summary>
        public void ctr_GetProgress(Download downLoad)
        {
            if (GetProgress != null)
            {
                GetProgress(downLoad);
            }
        }

        public delegate void DelError(Download downLoad);
        public event DelError DownLoadError;
        public void ctr_DownLoadError(Download downLoad)
        {
            if (DownLoadError != null)
            {
                DownLoadError(downLoad);
            }
        }
        public delegate void DelDownLoadCompleted(Download downLoad);
        public event DelDownLoadCompleted DownLoadCompleted;
        public void ctr_DownLoadCompleted(Download downLoad)
        {
            if (DownLoadCompleted != null)
            {
                DownLoadCompleted(downLoad);
            }
        }

        /// <summary>
        /// Returns as soon as the asynchronous request is started, and results arrive only through
        /// the events. varDirectory is joined to FileName by concatenation, so it must end with a
        /// path separator. If IsDownloading is already true and no matching file exists, the call
        /// does nothing.
        /// </summary>
        public void Download(string varDirectory, Download download)
        {

            if (File.Exists(varDirectory + download.FileName))
            {
                string fileHash = WebDataProvider.GetSHA256HashFromFile(varDirectory + download.FileName);
                LogHelper.WriteLog("文件的SHA256:" + fileHash);
                LogHelper.WriteLog("服务器上的SHA256:" + download.SHA256);
                // A file that exists but has a different hash is not deleted here. Its bytes are
                // kept, and the transfer below resumes from its end.
                if (download.SHA256 == fileHash)
                {
                    download.IsDownloading = false;
                    download.IsCompleted = true;
                    ctr_DownLoadCompleted(download);
                    return;
                }
            }
            if (!download.IsDownloading)
            {

                if (string.IsNullOrEmpty(download.DownLoadUrl))
                {

                    // With no URL, the error event fires before the folder or any file is touched.
                    ctr_DownLoadError(download);
                    return;
                }
                //文件检测
                bool isTryOutFileStream = false;
                // Each download keeps its own file stream, so two downloads never share one.
                FileStream writer = null;
                //设置参数
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(download.DownLoadUrl);

                // The per-host connection limit is raised, while KeepAlive off and HTTP/1.0 keep
                // each request on a connection that is closed afterwards.
                request.ServicePoint.ConnectionLimit = 1000;

                request.KeepAlive = false;//链接是否设定长链接。Http/1.1特性
                request.ProtocolVersion = HttpVersion.Version10;

                if (!Directory.Exists(varDirectory))
                {
                    Directory.CreateDirectory(varDirectory);
                }
                // Opening the file is tried up to three times, one second apart. After the third
                // failure iCount is 3, which exceeds 2, and the error event fires.
                int iFileStreamCount = 0;
                while (!isTryOutFileStream)
                {
                    try
                    {
                        //给写入文件流对象赋值
                        writer = new FileStream(varDirectory + download.FileName, FileMode.OpenOrCreate);
                        isTryOutFileStream = true;
                    }
                    catch
                    {
                        isTryOutFileStream = false;
                        iFileStreamCount++;
                        Thread.Sleep(1000);
                    }
                    if (iFileStreamCount > 2)
                    {
                        ctr_DownLoadError(download);
                        return;
                    }
                }

                // The flag is set before the response arrives and is the condition of the copy
                // loop below.
                download.IsDownloading = true;
                //如果本地已经存在部分文件
                if (writer.Length > 0)
                {
                    //设置DownFile只能接收从Position位置开始的数据  
                    writer.Seek(writer.Length, SeekOrigin.Current);

                    // The seek moves from position 0 to the end of the file, so new bytes append,
                    // and the Range header asks for data from that same offset. For example,
                    // 40,000 bytes on disk requests bytes 40000 onward.
                    request.AddRange(writer.Length);
                }

                request.BeginGetResponse((ar) =>
                {
                    try
                    {
                        HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(ar);
                        // Totals are set only once per Download object. For a range reply,
                        // ContentLength counts only the remaining bytes, so adding the existing
                        // length gives the full size: for example, 40,000 on disk plus 60,000 sent
                        // gives 100,000.
                        if (string.IsNullOrEmpty(download.strTotalBytes))
                        {
                            download.strTotalBytes = InitBytes(response.ContentLength + writer.Length);
                            download.TotalBytes = response.ContentLength + writer.Length;
                        }
                        using (Stream myStream = response.GetResponseStream())
                        {
                            // A read that waits longer than 5 seconds throws into the inner catch
                            // and counts as one retry.
                            myStream.ReadTimeout = 5000;
                            int iCount = 0;
                            
                            LogHelper.WriteLog("开始下载");
                            while (download.IsDownloading)
                            {
                                // Connectivity is checked before every chunk. A missing connection
                                // costs a retry just like a read error does.
                                if (WebDataProvider.HasInternetAccess())
                                {
                                    try
                                    {
                                        // Reads at most 102,400 bytes per pass.
                                        byte[] buffer = new byte[1024 * 100];
                                        int bytesSize = myStream.Read(buffer, 0, buffer.Length);
                                        if (bytesSize > 0)
                                        {
                                            writer.Write(buffer, 0, bytesSize);
                                            // InitSpeed measures growth since its previous call,
                                            // not over a timed second.
                                            download.Speed = InitSpeed(writer.Length);
                                            download.DownloadPercentage = (writer.Length / download.TotalBytes) * 100d;
                                            ctr_GetProgress(download);

                                        }
                                        // Completion is judged by file length reaching TotalBytes, or
                                        // by the end of the reply (a read of 0 bytes), as when the
                                        // server sends no length. The hash is then checked before
                                        // success is reported.
                                        if (writer.Length == download.TotalBytes || bytesSize == 0)
                                        {
                                            // The flag is cleared so the loop ends. The stream is
                                            // flushed and closed before hashing, so the hash sees
                                            // the complete file and the file is no longer held
                                            // open.
                                            download.IsDownloading = false;
                                            writer.Flush();
                                            writer.Close();
                                            if (!IsFileVerified(varDirectory, download))
                                            {
                                                ctr_DownLoadError(download);
                                                return;
                                            }
                                            download.IsCompleted = true;
                                            ctr_DownLoadCompleted(download);
                                            break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {

                                        LogHelper.WriteLog("下载过程中异常:" + ex.Message);
                                        LogHelper.WriteLog("iCount:" + iCount);
                                        iCount++;
                                        // Read errors and offline waits share iCount, which
                                        // successful reads never reset. The 16th failure ends the
                                        // download, after about 30 seconds of 2-second sleeps plus
                                        // any read timeouts.
                                        if (iCount > 15)
                                        {
                                            // Only the flag is cleared and the partial file is
                                            // kept, so a later call can resume it with a Range
                                            // request.
                                            PauseDownload(download);
                                            writer.Flush();
                                            writer.Close();
                                            ctr_DownLoadError(download);
                                            return;
                                        }
                                        Thread.Sleep(2000);
                                        continue;
                                    }
                                }
                                else
                                {

                                    LogHelper.WriteLog("下载过程无网络");
                                    LogHelper.WriteLog("iCount:" + iCount);
                                    iCount++;
                                    if (iCount > 15)
                                    {
                                        PauseDownload(download);
                                        writer.Flush();
                                        writer.Close();
                                        ctr_DownLoadError(download);
                                        return;
                                    }
                                    Thread.Sleep(2000);
                                }
                            }
                            // Reached when the flag was cleared from outside, by PauseDownload or
                            // StopDownload. The file is closed and no event is raised.
                            if (!download.IsCompleted)
                            {
                                writer.Flush();
                                writer.Close();
                            }


                        }

                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("下载整体异常:" + ex.Message);
                        writer.Flush();
                        writer.Close();
                        // HTTP 416 means the requested range starts at or beyond the end of the
                        // resource, which happens when the file on disk is already complete. So
                        // the file is verified instead of being treated as a failure. The check
                        // matches on the exception's message text.
                        if (ex.Message.Contains("416"))
                        {
                            download.IsDownloading = false;
                            if (IsFileVerified(varDirectory, download))
                            {
                                download.IsCompleted = true;
                                ctr_DownLoadCompleted(download);
                                return;
                            }
                        }
                        ctr_DownLoadError(download);
                    }
                }, null);
            }



        }

        /// <summary>
        /// Returns true only when an expected hash is present and equals the file's hash. A
        /// mismatch deletes the file so the next attempt starts from zero. If hashing throws, false
        /// is returned and the file is left in place.
        /// </summary>
        private bool IsFileVerified(string varDirectory, Download download)
        {
            string path = varDirectory + download.FileName;
            try
            {
                string fileHash = WebDataProvider.GetSHA256HashFromFile(path);
                LogHelper.WriteLog("下载文件的SHA256:" + fileHash);
                if (!string.IsNullOrEmpty(download.SHA256) && download.SHA256 == fileHash)
                {
                    return true;
                }
                LogHelper.WriteLog("文件SHA256校验不一致");
                File.Delete(path);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("文件SHA256校验异常:" + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Each threshold is a strict greater-than. Exactly 1,048,576 bytes therefore gives
        /// "1024.00 KB", while 1,572,864 bytes gives "1.50 MB".
        /// </summary>
        private string InitBytes(double totalBytes)
        {
            if (totalBytes > 1024 * 1024 * 1024) //GB
            {
                totalBytes = totalBytes / 1073741824.0;
                return string.Format("{0} GB", totalBytes.ToString("0.00"));
            }
            else if (totalBytes > 1024 * 1024) //MB
            {
                totalBytes = totalBytes / 1048576.0;
                return string.Format("{0} MB", totalBytes.ToString("0.00"));
            }
            else if (totalBytes > 1024) //KB
            {
                totalBytes = totalBytes / 1024;
                return string.Format("{0} KB", totalBytes.ToString("0.00"));
            }
            else
            {
                return string.Format("{0} B", totalBytes.ToString("0.00"));
            }
        }
        /// <summary>
        /// The lock makes reading and replacing downloadedBytes one step. For example, going from
        /// 204,800 to 307,200 gives 102,400, which is shown as "100.00 KB/s".
        /// </summary>
        private string InitSpeed(long fileLength)
        {
            double speed;
            lock (syncObject)
            {
                speed = fileLength - downloadedBytes; //算出下载速度 
                downloadedBytes = fileLength;
            }
            if (speed > 1024 * 1024) //MB/S
            {
                speed = speed / 1048576.0;
                return string.Format("{0} MB/s", speed.ToString("0.00"));
            }
            else if (speed > 1024) //KB/S
            {
                speed = speed / 1024;
                return string.Format("{0} KB/s", speed.ToString("0.00"));
            }
            return string.Format("{0} B/s", speed.ToString("0.00"));
        }

        /// <summary>
        /// 暂停下载
        /// </summary>
        /// <param name="download"></param>
        /// <returns></returns>
        public bool PauseDownload(Download download)
        {
            try
            {
                // Only clears the flag. The copy loop sees it on its next pass and leaves the
                // partial file in place for resuming.
                download.IsDownloading = false;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 停止下载
        /// </summary>
        /// <param name="download"></param>
        /// <returns></returns>
        public bool StopDownload(Download download, string varFileDirectory)
        {
            try
            {
                // Clears the flag and deletes the partial file. False is returned if the delete
                // throws.
                download.IsDownloading = false;
                File.Delete(Path.Combine(varFileDirectory, download.FileName));
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
