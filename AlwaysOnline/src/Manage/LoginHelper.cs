/*
 * Drives login through the SDK and the registry. LoginHelperStart clears the token and asks for
 * the login status: -1 shows the trust failure, 1 goes straight to LoginInto, and anything else
 * calls LoginMonitor. LoginMonitor watches a current-user registry key for an "ST" value and opens
 * the SDK login UI. When ST appears, its value becomes the token, the value is blanked, LoginInto
 * runs and the monitor stops. LoginInto checks the status again, fetches the user name and, if
 * needed, the ticket on a worker while the caller waits, then opens the main window on the UI
 * thread unless it is already showing.
 */
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using AlwaysOnline.View;
using Microsoft.Win32;
using System;
using System.Text;
using System.Threading;
using System.Windows;

namespace AlwaysOnline.Manage
{
    public class LoginHelper
    {
        /// <summary>
        /// At most one monitor exists at a time; null means none is running and a new one may
        /// start.
        /// </summary>
        static RegistryKeyMonitor keyMonitor;
        public static void LoginHelperStart()
        {
            Global.AppState = AppState.UserWaiting;
            // Cleared so that LoginInto fetches a ticket through the SDK unless the registry
            // supplies one first.
            InstanceBridge.Instance.LoginUser.Token = string.Empty;
            LogHelper.WriteLog("Login AlwaysOnlineGetLoginStatus");
            int loginStatus = EvritraSDKHelper.GetAlwaysOnlineGetLoginStatus();
            if (loginStatus == -1)//信任签名验证不通过
            {
                Global.TrustFailedCloseWindow();
            }
            else if (loginStatus == 1)
            {
                LogHelper.WriteLog("Login AlwaysOnlineGetLoginStatus =1");
                LoginInto();
            }
            else
            {
                LogHelper.WriteLog("Login AlwaysOnlineGetLoginStatus !=1");
                LoginMonitor();
            }
        }

        /// <summary>
        /// 注册表监控
        /// </summary>
        public static void LoginMonitor()
        {
            LogHelper.WriteLog("初始化监控注册表");
            string keySt = "Software\\Wow6432Node\\Evritra\\AlwaysOnline";
            RegistryKey key = Registry.CurrentUser.OpenSubKey(keySt);
            if (key == null)
            {
                LogHelper.WriteLog("创建注册表");
                // Created when missing so the monitor has a key to watch before anything writes
                // the ticket.
                key = Registry.CurrentUser.CreateSubKey(keySt);
            }
            // If a monitor is already running, the key just opened is closed and only the login UI
            // is shown again.
            if (keyMonitor == null)
            {
                LogHelper.WriteLog("开始监控注册表");
                keyMonitor = new RegistryKeyMonitor(key);
                keyMonitor.UpReg += new RegistryKeyMonitor.UpdataReg(delegate
                    {
                        LogHelper.WriteLog("监控到注册表改变");
                        // Opened writable because the ST value is blanked after being read.
                        RegistryKey rekey = Registry.CurrentUser.OpenSubKey(keySt, true);

                        if (rekey != null)
                        {
                            LogHelper.WriteLog("获取注册表改变值");
                            object value = rekey.GetValue("ST");
                            // GetValue returns null when ST does not exist, so only a change that
                            // leaves an ST value present starts the login.
                            if (value != null)
                            {
                                InstanceBridge.Instance.LoginUser.Token = value.ToString();
                                // Blanked so the same ticket is not picked up again on a later
                                // change or start.
                                rekey.SetValue("ST", "");
                                LogHelper.WriteLog("获取到注册表的st值");
                                LogHelper.WriteLog("开始初始化登录");
                                LoginHelper.LoginInto();
                                // The monitor is discarded after the first ticket, allowing a
                                // later LoginMonitor call to create a new one.
                                keyMonitor.Stop();
                                keyMonitor = null;
                            }
                            rekey.Close();
                        }
                    });
                keyMonitor.Start();
            }
            else
                key.Close();
            LanguageHelper language = new LanguageHelper(LanguageHelper.LanguagePath);
            // Shown after the monitor is running, so a ticket written during this login is
            // observed.
            int status = EvritraSDKHelper.GetAlwaysOnlineLogin(language.GetMutiLanguageText("WelcomeEvritraID"), language.GetMutiLanguageText("WelcomeEvritraIDUseragreement"));
            if (status == -1)
            {
                Global.TrustFailedCloseWindow();
            }
        }

        /// <summary>
        /// 登录
        /// </summary>
        public static void LoginInto()
        {
            // Checked again because this is also reached from the registry callback. A status
            // other than 1 or -1 does nothing.
            int loginStatus = EvritraSDKHelper.GetAlwaysOnlineGetLoginStatus();
            if (loginStatus == -1)//信任签名验证不通过
            {
                Global.TrustFailedCloseWindow();
            }
            else if (loginStatus == 1)
            {
                // Set on every path of the worker, so the wait below always ends.
                ManualResetEvent finish = new ManualResetEvent(false);
                bool trusted = false;
                ThreadPool.QueueUserWorkItem(action =>
                {
                    LogHelper.WriteLog("初始化登录");
                    StringBuilder strUserName = new StringBuilder();
                    // The SDK writes into this buffer; 200 characters is the room given for the
                    // name.
                    strUserName.Capacity = 200;
                    if (EvritraSDKHelper.GetAlwaysOnlineGetUserNameStr(strUserName) == -1)//信任签名验证不通过
                    {
                        Global.TrustFailedCloseWindow();
                        finish.Set();
                    }
                    else
                    {
                        // A token already taken from the registry is kept, and the SDK ticket is
                        // requested only when the token is empty.
                        if (string.IsNullOrEmpty(InstanceBridge.Instance.LoginUser.Token))
                        {
                            StringBuilder stTmp = new StringBuilder();
                            stTmp.Capacity = 200;
                            LogHelper.WriteLog("通过接口获取ST");
                            if (EvritraSDKHelper.GetAlwaysOnlineGetST(stTmp) == -1)//信任签名验证不通过
                            {
                                Global.TrustFailedCloseWindow();
                                finish.Set();
                                return;
                            }
                            LogHelper.WriteLog("接口获取ST完成");

                            // The ticket is stored before UserName and before trusted is set, so
                            // the main window never opens with an empty token after a successful
                            // check.
                            InstanceBridge.Instance.LoginUser.Token = stTmp.ToString();
                        }
                        InstanceBridge.Instance.LoginUser.UserName = strUserName.ToString();
                        trusted = true;
                        finish.Set();
                    }
                });
                // Blocks the calling thread until the worker has stored the user name and token,
                // or has found the signature check failed, in which case no main window opens.
                finish.WaitOne();
                if (!trusted)
                    return;

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    PopupWindow popup = Global.CurrentWindow as PopupWindow;
                    if (popup != null)
                    {
                        MainPageView mainPage = popup.viewMain.Child as MainPageView;
                        if (mainPage != null)
                        {
                            // A visible main-page popup means the main window is already open, so
                            // a second one is not created.
                            if (popup.IsVisible)
                                return;
                        }
                    }
                    LogHelper.WriteLog("显示界面");
                    Global.AppState = AppState.Login;
                    MainPageView view = new MainPageView();
                    PopupWindow popupWindow = new PopupWindow(view, false, true);
                    // Stored so FindProductADsManage can find the main page, and so the
                    // trust-failure dialog uses it as owner.
                    Global.CurrentWindow = popupWindow;
                    popupWindow.Activate();
                    popupWindow.Show();
                }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }
    }
}
