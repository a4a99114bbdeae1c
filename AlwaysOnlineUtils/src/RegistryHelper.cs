/*
 * Reads the installed version string from the app's registry key.
 */
using Microsoft.Win32;

namespace AlwaysOnline.Utils
{
    /// <summary>
    /// 注册表读取
    /// </summary>
    public class RegistryHelper
    {
        /// <summary>
        /// 程序的注册表项（HKEY_CURRENT_USER），安装程序在其中写入 Version
        /// </summary>
        public static string KeyPath = "Software\\Wow6432Node\\Evritra\\AlwaysOnline";

        /// <summary>
        /// 已安装的版本，没有时为空
        /// </summary>
        public static string GetVersion()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                // A missing key and a missing Version value both give an empty string, which
                // Version.TryParse in WebDataProvider.GetIsUpdate rejects.
                return key == null ? string.Empty : (key.GetValue("Version") ?? string.Empty).ToString();
            }
        }
    }
}
