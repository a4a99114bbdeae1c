using AlwaysOnlineUpdate.Models;
using System;
using System.IO;

namespace AlwaysOnlineUpdate.Manage
{
    public class GlobalVar
    {
        //资源路径
        public static String AppResourcesPath;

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

        public static String UpdateVersion = string.Empty;
        public static Download download = new Download();
        public static UpdateInfo myUpdateInfo = new UpdateInfo();
        public static string ProcessID = string.Empty;
        
        public static string UpdateContent = string.Empty;

        public static bool IsLaunch = true;

        static GlobalVar()
        {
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
                myUpdateInfo = XmlHelper.ReadFromXmlPath<UpdateInfo>(UpdateConfigPath) as UpdateInfo;
            }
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
            XmlHelper.WriteToXmlPath<UpdateInfo>(myUpdateInfo, UpdateConfigPath);
        }
    }
}
