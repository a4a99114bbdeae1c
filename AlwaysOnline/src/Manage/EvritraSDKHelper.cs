/*
 * Wraps each EvritraIdSKDHelper SDK call in the same gate, which reads TrustSwith from
 * InstanceBridge.Instance.LoginUser on every call and, when it is set, verifies the signature of
 * the SDK assembly before the SDK function runs. LoginUser must already be assigned, which
 * Global's static constructor does. The SDK's own return code passes through unchanged, and a
 * failed check yields -1. LoginHelper reacts to -1 from the status, login, user-name and ticket
 * wrappers by calling Global.TrustFailedCloseWindow.
 */
using AlwaysOnline.Utils;
using System;
using System.Text;

namespace AlwaysOnline.Manage
{
    /// <summary>
    /// Wrappers around EvritraIdSKDHelper calls. While TrustSwith is on, each call first checks
    /// the signature of AlwaysOnline.LsfSdk.dll and returns -1 if the check fails. With TrustSwith
    /// off, the SDK is called directly.
    /// </summary>
    public class EvritraSDKHelper
    {
        /// <summary>
        /// Path of the SDK assembly whose signature every wrapper verifies. It is computed once, at
        /// type initialization, from the application's base directory, so it is the copy next to
        /// the running executable.
        /// </summary>
        private static string dllPath = System.AppDomain.CurrentDomain.BaseDirectory + @"AlwaysOnline.LsfSdk.dll";
        #region 1.初始化OnLine的状态信息
        /// <summary>
        /// 初始化Perference的状态
        ///  controlID: 调用AlwaysOnlineSDK的序列号 
        ///  start_flow = 0: AlwaysOnline 使用0版本的启动UI:广域网欢迎界面 
        ///  start_flow= 1: AlwaysOnline 使用1版本的启动UI:广域网引导用户登录界面 
        /// 返回值： 
        ///  Result.Success = 0 :操作成功 
        ///  Result.SIARIL_FAILED = -1:操作失败 
        /// </summary>
        /// <returns></returns>
        public static int GetAlwaysOnlineInit()
        {
            // The switch is read on each call rather than cached, so a change to
            // LoginUser.TrustSwith takes effect on the next SDK call.
            if (InstanceBridge.Instance.LoginUser.TrustSwith)
            {
                // The signature is checked again on every call, not once at startup, so a file
                // replaced while the app runs is caught by the next wrapper call.
                if (EvritraIdSKDHelper.IsEvritraSignature(dllPath))//验证签名合法性
                {
                    return EvritraIdSKDHelper.AlwaysOnlineInit();
                }
                else
                {
                    // LoginHelper treats this -1 as a failed trust check and shows the signature
                    // error before closing the main window.
                    return -1;
                }
            }
            else
            {
                // With the switch off, no signature check runs and the SDK result is returned as
                // is.
                return EvritraIdSKDHelper.AlwaysOnlineInit();
            }
        }
        #endregion

        #region 2.获得登录状态
        /// <summary>
        /// 获得登陆状态 
        ///  controlID: 调用AlwaysOnlineSDK的序列号 
        /// 返回值： 
        ///   Result.Success = 0:操作成功 
        ///   Result.SIARIL_FAILED = -1:操作失败 
        ///   Result.AO_SIARIL_NOT_LOGIN = 0:未登录 
        ///   Result.AO_SIARIL_HAS_LOGINED = 1:该用户已登录 
        /// </summary>
        /// <returns></returns>
        public static int GetAlwaysOnlineGetLoginStatus()
        {
            if (InstanceBridge.Instance.LoginUser.TrustSwith)
            {
                if (EvritraIdSKDHelper.IsEvritraSignature(dllPath))//验证签名合法性
                {
                    // LoginHelper branches on this value: 1 leads to LoginInto, -1 to the trust
                    // failure path, and anything else to the registry monitor and login UI.
                    return EvritraIdSKDHelper.AlwaysOnlineGetLoginStatus();
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return EvritraIdSKDHelper.AlwaysOnlineGetLoginStatus();
            }
        }
        #endregion

        #region 3.调用登录
        /// <summary>
        /// 用户登录 
        ///   welcome_str_file_path:可选参数，目前传入“AlwaysOnline_Welcom.xml” 
        ///   useragreement_file_path: 可选参数，目前传入“AlwaysOnline_UserAgreement.mht” 
        /// 返回值： 
        ///   true: 成功 
        /// </summary>
        /// <returns></returns>
        public static int GetAlwaysOnlineLogin(string welcome,string useragreement)
        {
            if (InstanceBridge.Instance.LoginUser.TrustSwith)
            {
                if (EvritraIdSKDHelper.IsEvritraSignature(dllPath))//验证签名合法性
                {
                    // Both strings are localized texts supplied by LoginHelper.LoginMonitor and
                    // are handed to the SDK unchanged.
                    return EvritraIdSKDHelper.AlwaysOnlineLogin(welcome, useragreement);
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return EvritraIdSKDHelper.AlwaysOnlineLogin(welcome, useragreement);
            }
        }
        #endregion

        #region 4.用户登出
        /// <summary>
        /// 用户显式登出当前服务 
        ///  controlID: 调用AlwaysOnlineSDK的序列号 
        ///   ui_callback： 时间回调控制指针 
        ///  last_ui_call_way = 1 ：上次使用的UI参数，0：SA 的UI (0版本)） （ 1：Lenovo的UI (1版本) 
        ///   last_language = 1: 上次使用的语言 ， 0： 中文 1 英文 
        /// 返回值： 
        ///   Result.Success = 0:操作成功 
        ///   Result.SIARIL_FAILED = -1:操作失败 
        /// </summary>
        /// <returns></returns>
        public static int GetAlwaysOnlineLogout()
        {
            if (InstanceBridge.Instance.LoginUser.TrustSwith)
            {
                if (EvritraIdSKDHelper.IsEvritraSignature(dllPath))//验证签名合法性
                {
                    // Same gate as the other wrappers; no state in this program is cleared here.
                    return EvritraIdSKDHelper.AlwaysOnlineLogout();
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return EvritraIdSKDHelper.AlwaysOnlineLogout();
            }
        }
        #endregion

        /// <summary>
        /// get Service Ticket
        /// </summary>
        /// <param name="strbuilder"></param>
        /// <returns></returns>
        public static int GetAlwaysOnlineGetST(StringBuilder strbuilder)
        {
            if (InstanceBridge.Instance.LoginUser.TrustSwith)
            {
                if (EvritraIdSKDHelper.IsEvritraSignature(dllPath))//验证签名合法性
                {
                    // The SDK writes the ticket into strbuilder. LoginInto gives it a Capacity of
                    // 200 beforehand and reads it with ToString afterwards.
                    return EvritraIdSKDHelper.AlwaysOnlineGetST(strbuilder);
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return EvritraIdSKDHelper.AlwaysOnlineGetST(strbuilder);
            }
        }

        /// <summary>
        /// get UserName
        /// </summary>
        /// <param name="strbuilder"></param>
        /// <returns></returns>
        public static int GetAlwaysOnlineGetUserNameStr(StringBuilder strbuilder)
        {
            if (InstanceBridge.Instance.LoginUser.TrustSwith)
            {
                if (EvritraIdSKDHelper.IsEvritraSignature(dllPath))//验证签名合法性
                {
                    // The user name is written into strbuilder; LoginInto sizes it to a Capacity
                    // of 200 and copies it into LoginUser.UserName.
                    return EvritraIdSKDHelper.AlwaysOnlineGetUserNameStr(strbuilder);
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return EvritraIdSKDHelper.AlwaysOnlineGetUserNameStr(strbuilder);
            }
        }

        /// <summary>
        /// 关闭登录窗口，lenovoid调用界面
        /// </summary>
        /// <returns></returns>
        public static int GetAlwaysOnlineCloseUI()
        {
            if (InstanceBridge.Instance.LoginUser.TrustSwith)
            {
                if (EvritraIdSKDHelper.IsEvritraSignature(dllPath))
                {
                    // Closes the SDK's login window under the same signature gate.
                    return EvritraIdSKDHelper.AlwayOnlineCloseUI();
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return EvritraIdSKDHelper.AlwayOnlineCloseUI();
            }
        }

        /// <summary>
        /// 切换语言
        /// </summary>
        /// <returns></returns>
        public static int GetAlwaysOnlineSetLanguage()
        {
            if (InstanceBridge.Instance.LoginUser.TrustSwith)
            {
                if (EvritraIdSKDHelper.IsEvritraSignature(dllPath))
                {
                    // Takes no argument, so the language to switch to is not passed from here.
                    return EvritraIdSKDHelper.AlwayOnlineSetLanguage();
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return EvritraIdSKDHelper.AlwayOnlineSetLanguage();
            }
        }
    }
}
