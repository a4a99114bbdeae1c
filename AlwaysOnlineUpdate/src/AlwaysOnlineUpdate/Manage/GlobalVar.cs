/*
 * Holds the updater's shared paths and update state in static fields. The static constructor
 * builds per-user paths under the system drive's ProgramData, creates the XML folder, and loads
 * the saved UpdateInfo from the config file. Version, download, content and launch values are read
 * through from WebDataProvider. WriteXML saves myUpdateInfo back to the same file.
 */
using AlwaysOnline.Utils;
using AlwaysOnlineUpdate.Models;
using System;
using System.IO;

namespace AlwaysOnlineUpdate.Manage
{
    public class GlobalVar
    {
        //资源路径
        public static String AppResourcesPath;

        /// <summary>
        /// Shared by all users, unlike AppResourcesPath, which includes the user name.
        /// </summary>
        public static String RemarkFolder = Environment.GetEnvironmentVariable("SystemDrive") + "\\ProgramData\\Evritra\\AlwaysOnline\\";

        //存储的文件路径
        internal static String UpdateXmlConfigPath;

        //自动升级的配置文件路径
        internal static String UpdateConfigPath;

        //网站信息
        public static String WebsitePath;
        //是否已经开始更新
        public static Boolean IsStartUpdate = false;

        public static readonly Int32 MSG_UPDATE=0x803;

        public static String UpdateVersion { get { return WebDataProvider.UpdateVersion; } }
        public static Download download { get { return WebDataProvider.download; } }
        public static UpdateInfo myUpdateInfo = new UpdateInfo();
        public static string ProcessID = string.Empty;
        
        public static string UpdateContent { get { return WebDataProvider.UpdateContent; } }

        public static bool IsLaunch { get { return WebDataProvider.IsLaunch; } }

        static GlobalVar()
        {
            // Field initializers run before this body, so myUpdateInfo already holds a fresh
            // instance if no config file exists.
            AppResourcesPath = System.Environment.GetEnvironmentVariable("SystemDrive") + "\\ProgramData\\Evritra\\AlwaysOnline\\" + Environment.UserName + "\\Resources\\";
            UpdateXmlConfigPath = AppResourcesPath + "\\XmlFolder";
            UpdateConfigPath = AppResourcesPath + "\\Config\\UpdateConfig.xml";
            WebsitePath = AppDomain.CurrentDomain.BaseDirectory + "\\Website\\WebsiteInfo.xml";

            if (!Directory.Exists(UpdateXmlConfigPath))
            {
                Directory.CreateDirectory(UpdateXmlConfigPath);
            }

            //判断升级配置文件是否存在
            if (File.Exists(UpdateConfigPath))
            {
                myUpdateInfo = ConvertorHelper.ReadFromXml<UpdateInfo>(UpdateConfigPath) as UpdateInfo;
            }
            // The as-cast yields null for a result of another type, so this keeps myUpdateInfo
            // non-null after construction.
            if (myUpdateInfo == null)
            {
                myUpdateInfo = new UpdateInfo();
            }
        }

        /// <summary>
        /// 保存升级配置文件
        /// </summary>
        public static void WriteXML()
        {
            // Overwrites the config file that the static constructor reads on the next start.
            ConvertorHelper.WriteToXml<UpdateInfo>(myUpdateInfo, UpdateConfigPath);
        }
    }
}
