/*
 * Measures network throughput in KB/s and writes it into a caller-supplied NET_TRAFFIC_INFO block.
 * GetNetTrafficInitApi records a baseline of total bytes received and sent over all up,
 * non-loopback interfaces and starts a stopwatch. Each GetNetTrafficInfoApi call divides the
 * growth since the previous call by the elapsed seconds, then makes the new totals the baseline.
 * The baseline fields and stopwatch are shared static state guarded by one lock.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace AlwaysOnline.Manage
{
    /// <summary>
    /// 网速：由本机网卡（不含回环）的收发字节数计算，单位 KB/s
    /// </summary>
    public class DependDll
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct NET_TRAFFIC_INFO
        {
            public int size;
            public double DownloadSpeed;
            public double UploadSpeed;
        }

        private static readonly object syncObject = new object();
        private static long lastReceived = 0;
        private static long lastSent = 0;
        private static Stopwatch watch = null;

        /// <summary>
        /// 记下当前的收发字节数，写入速度 0
        /// </summary>
        public static void GetNetTrafficInitApi(IntPtr pOut)
        {
            lock (syncObject)
            {
                ReadBytes(out lastReceived, out lastSent);
                watch = Stopwatch.StartNew();
            }
            Write(pOut, 0, 0);
        }

        /// <summary>
        /// 写入上次调用以来的下载、上传速度
        /// </summary>
        public static void GetNetTrafficInfoApi(IntPtr pOut)
        {
            double download = 0, upload = 0;
            lock (syncObject)
            {
                long received, sent;
                ReadBytes(out received, out sent);
                // Without a prior Init call, watch is null: the first call writes 0, 0 but still
                // sets the baseline for the next one.
                if (watch != null && watch.Elapsed.TotalSeconds > 0)
                {
                    double seconds = watch.Elapsed.TotalSeconds;
                    // For example, 2,048,000 more bytes in 2 s gives 2048000 / 1024 / 2 = 1000
                    // KB/s. Max(0, …) stops a falling total, such as when an adapter leaves the Up
                    // set, from giving a negative speed.
                    download = Math.Max(0, received - lastReceived) / 1024.0 / seconds;
                    upload = Math.Max(0, sent - lastSent) / 1024.0 / seconds;
                }
                lastReceived = received;
                lastSent = sent;
                watch = Stopwatch.StartNew();
            }
            Write(pOut, download, upload);
        }

        private static void ReadBytes(out long received, out long sent)
        {
            // Interfaces are enumerated again on every call, so the totals jump when adapters come
            // up or go down.
            var stats = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up)
                .Select(n => n.GetIPv4Statistics()).ToList();
            received = stats.Sum(s => s.BytesReceived);
            sent = stats.Sum(s => s.BytesSent);
        }

        private static void Write(IntPtr pOut, double download, double upload)
        {
            NET_TRAFFIC_INFO info = new NET_TRAFFIC_INFO();
            // size is read from the caller's block so that StructureToPtr writes it back
            // unchanged. The caller's memory must match this sequential int-then-doubles layout.
            info.size = Marshal.ReadInt32(pOut);
            info.DownloadSpeed = download;
            info.UploadSpeed = upload;
            Marshal.StructureToPtr(info, pOut, false);
        }
    }
}
