/*
 * Checks for an update. It reads the update URL from the local website settings file, downloads
 * the update description XML, and stores its fields in static members that the update windows
 * read. GetIsUpdate runs that fetch and compares the described version with the installed one from
 * the registry. The class also computes a file's SHA-256 as lowercase hex, for comparing with
 * Download.SHA256, and tests whether a network is available.
 */
using AlwaysOnlineUpdate.Models;
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Xml.Linq;

namespace AlwaysOnline.Utils
{
    /// <summary>
    /// 版本更新检查：读取 Website\WebsiteInfo.xml 的 UpdateUrl，下载更新描述 XML，与已安装版本比较。
    /// 更新描述：&lt;UpdateData&gt;&lt;Version/&gt;&lt;FileName/&gt;&lt;DownLoadUrl/&gt;&lt;SHA256/&gt;&lt;InstallCMD/&gt;
    /// &lt;UpdateContent/&gt;&lt;IsLaunch/&gt;&lt;IsAskUpdate/&gt;&lt;/UpdateData&gt;
    /// </summary>
    public class WebDataProvider
    {
        public static string WebsitePath = AppDomain.CurrentDomain.BaseDirectory + "\\Website\\WebsiteInfo.xml";

        #region 更新描述
        /// <summary>
        /// These statics are replaced only by a successful GetUpdateData; after a failed fetch they
        /// keep their earlier values.
        /// </summary>
        public static Download download = new Download();
        public static string UpdateVersion = string.Empty;
        public static string UpdateContent = string.Empty;
        /// <summary>
        /// 安装完成后是否可启动程序
        /// </summary>
        public static bool IsLaunch = true;
        /// <summary>
        /// 是否允许用户稍后更新
        /// </summary>
        public static bool IsAskUpdate = false;
        #endregion

        /// <summary>
        /// 获取更新描述，并判断其版本是否比已安装的版本新
        /// </summary>
        public static bool GetIsUpdate()
        {
            Version latest, installed;
            // For example, "2.1.0" against installed "2.0.5" gives true. "2.1.0" beats "2.1",
            // because the missing build counts as lower. An empty or unparsable installed version
            // counts as older. An unparsable UpdateVersion gives false.
            return GetUpdateData()
                && Version.TryParse(UpdateVersion, out latest)
                && (!Version.TryParse(RegistryHelper.GetVersion(), out installed) || latest > installed);
        }

        /// <summary>
        /// 下载并解析更新描述
        /// </summary>
        public static bool GetUpdateData()
        {
            try
            {
                // A missing or unreadable settings file falls back to a new WebsiteInfo instead of
                // failing here.
                WebsiteInfo website = ConvertorHelper.ReadFromXml<WebsiteInfo>(WebsitePath) as WebsiteInfo ?? new WebsiteInfo();
                string xml;
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    xml = client.DownloadString(website.UpdateUrl);
                }
                XElement root = XDocument.Parse(xml).Root;
                // A missing element reads as an empty string, not null.
                Func<string, string> value = name => (string)root.Element(name) ?? string.Empty;

                download = new Download
                {
                    FileName = value("FileName"),
                    DownLoadUrl = value("DownLoadUrl"),
                    SHA256 = value("SHA256"),
                    InstallCMD = value("InstallCMD")
                };
                UpdateVersion = value("Version");
                UpdateContent = value("UpdateContent");
                // IsLaunch stays on for anything but exactly "false", including a missing element
                // or "False". IsAskUpdate needs exactly "true".
                IsLaunch = value("IsLaunch") != "false";
                IsAskUpdate = value("IsAskUpdate") == "true";
                return true;
            }
            catch (Exception ex)
            {
                // Settings, download and XML parse errors all end here with false.
                LogHelper.WriteLog("获取更新信息失败:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 文件的SHA256，小写十六进制
        /// </summary>
        public static string GetSHA256HashFromFile(string path)
        {
            // FileShare.ReadWrite lets the hash be computed while another handle still has the
            // file open for writing.
            using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] hash = new System.Security.Cryptography.SHA256CryptoServiceProvider().ComputeHash(file);
                // For example, hash bytes 0A FF become "0aff".
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// 是否有可用的网络连接
        /// </summary>
        public static bool HasInternetAccess()
        {
            // This is true when any interface is up; it does not show that the update server is
            // reachable.
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
