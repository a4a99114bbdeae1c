/*
 * Declares native entry points into AlwaysOnline.LsfSdk.dll for account sign-in: start-up, login
 * status, showing the login UI, logout, reading the ST and the user name, closing the SDK's UI and
 * setting its language. All of them use the Cdecl calling convention. The two getters pass a
 * StringBuilder, which the marshaller hands over as a writable wide-character buffer sized by its
 * Capacity, so callers must set that capacity before the call. One managed method asks
 * BinaryFileValidator whether a file on disk carries a trusted signature.
 */
using Evritra.Modern.Utilities.Services.Validation;
using System.Text;
using System.Windows;

namespace AlwaysOnline.Utils
{
    /// <summary>
    /// 账号SDK接口类
    /// </summary>
    public class EvritraIdSKDHelper
    {

        /// <summary>
        /// SDK初始化
        /// 成功的返回值为：0
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(@"AlwaysOnline.LsfSdk.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AlwaysOnlineInit();

        /// <summary>
        /// 查询登录状态
        /// 1为已登录，0为未登录
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(@"AlwaysOnline.LsfSdk.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AlwaysOnlineGetLoginStatus();

        /// <summary>
        /// 显示登录UI
        /// </summary>
        /// <param name="welcome"></param>
        /// <param name="useragreement"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(@"AlwaysOnline.LsfSdk.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AlwaysOnlineLogin([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string welcome, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string useragreement);

        /// <summary>
        /// 退出
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(@"AlwaysOnline.LsfSdk.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AlwaysOnlineLogout();

        /// <summary>
        /// 获取当前登录状态的ST
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(@"AlwaysOnline.LsfSdk.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AlwaysOnlineGetST(System.Text.StringBuilder strName);


        /// <summary>
        /// 获取当前登录状态的用户名称
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(@"AlwaysOnline.LsfSdk.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AlwaysOnlineGetUserNameStr(System.Text.StringBuilder strName);


        /// <summary>
        /// 关闭所有UI并退出Exe程序，调用该接口将直接退出所有界面
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(@"AlwaysOnline.LsfSdk.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AlwayOnlineCloseUI();

        /// <summary>
        /// 设置默认语言跟随系统
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(@"AlwaysOnline.LsfSdk.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int AlwayOnlineSetLanguage();

        /// <summary>
        /// Gives true only when BinaryFileValidator reports FileTrusted for the file at path. Every
        /// other TrustStatus value gives false.
        /// </summary>
        public static bool IsEvritraSignature(string path)
        {
            // This method catches nothing, so any exception the validator throws for a bad path
            // reaches the caller.
            if (BinaryFileValidator.GetTrustStatus(path) == BinaryFileValidator.TrustStatus.FileTrusted)
                return true;
            else
                return false;
        }
    }
}
