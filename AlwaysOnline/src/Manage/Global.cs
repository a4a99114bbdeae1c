/*
 * Holds application-wide paths, flags and window references as static state, and prepares per-user
 * storage on first use of the type. The static constructor points the resource, image and config
 * paths at a per-user folder under ProgramData and passes each one to PreferentialHelper.CreateDir
 * together with its counterpart under the install directory. It then copies saved settings from
 * the per-user User.xml into a fresh LoginUser and takes the web base URLs from the User.xml
 * shipped with the install. The rest are UI-thread helpers: the trust-failure dialog, a generic
 * background list refresh, saving LoginUser, and a five-minute service-plan refresh timer.
 */
using AlwaysOnline.Model;
using AlwaysOnline.ViewModel;
using AlwaysOnline.Utils;
using System;
using System.Windows;
using System.Windows.Threading;
using AlwaysOnline.View;

namespace AlwaysOnline.Manage
{
    public class Global
    {
        static Global()
        {
            // Static field initializers run before this body, so the install-relative defaults of
            // AppResourcesPath, ImagePath and ConfigPath below are replaced by these per-user
            // paths.
            string remarkFolder = Environment.GetEnvironmentVariable("SystemDrive") + "\\ProgramData\\Evritra\\AlwaysOnline\\";
            string userName = Environment.UserName;
            string tmpPath = remarkFolder + userName + "\\Resources\\";

            AppResourcesPath = tmpPath;
            ImagePath = AppResourcesPath + "Icon\\";
            // The second argument swaps the ProgramData-and-user prefix for the base directory.
            // For example, "C:\ProgramData\Evritra\AlwaysOnline\<user>\Resources\Icon\" becomes
            // BaseDirectory followed by "\Resources\Icon\".
            PreferentialHelper.CreateDir(ImagePath, ImagePath.Replace(remarkFolder + userName, AppDomain.CurrentDomain.BaseDirectory));
            ConfigPath = AppResourcesPath + "Config\\";
            PreferentialHelper.CreateDir(ConfigPath, ConfigPath.Replace(remarkFolder + userName, AppDomain.CurrentDomain.BaseDirectory));
            UpdateXmlConfigPath = AppResourcesPath + "\\XmlFolder";
            UpdateConfigPath = AppResourcesPath + "\\Config\\UpdateConfig.xml";
        
            UserInfo loginUser = ConvertorHelper.ReadFromXml<UserInfo>(ConfigPath + "User.xml") as UserInfo;
            // LoginUser is always a new object, and only the settings below are copied. Token and
            // UserName are therefore never restored from the file, and LoginHelperStart obtains a
            // token again.
            InstanceBridge.Instance.LoginUser = new UserInfo();
            if (loginUser != null)
            {
                InstanceBridge.Instance.LoginUser.TrustSwith = loginUser.TrustSwith;
                InstanceBridge.Instance.LoginUser.IsFirstUse = loginUser.IsFirstUse;
                InstanceBridge.Instance.LoginUser.FlowCeilingReminder = loginUser.FlowCeilingReminder;
                InstanceBridge.Instance.LoginUser.FlowLimit = loginUser.FlowLimit;
                InstanceBridge.Instance.LoginUser.IsShowFlowBall = loginUser.IsShowFlowBall;
                // An empty saved Url leaves the new UserInfo's default Url in place.
                if (!string.IsNullOrEmpty(loginUser.Url))
                {
                    InstanceBridge.Instance.LoginUser.Url = loginUser.Url;
                }
                // Logging is turned on only when the trust switch is off.
                LogHelper.isWriteLog = !loginUser.TrustSwith;
            }


            #region 根据开关切换地址
            // The base URLs come from the install's own User.xml, not the per-user copy, so the
            // Url copied above does not change where WebSyncHelper connects.
            UserInfo loginUserTmp = ConvertorHelper.ReadFromXml<UserInfo>(AppDomain.CurrentDomain.BaseDirectory + "Resources\\Config\\User.xml") as UserInfo;
            WebSyncHelper.BaseURL_NEW = loginUserTmp.Url;
            WebSyncHelper.BaseURL = loginUserTmp.Url;
            #endregion
        }

        public static string AppResourcesPath = AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\";
        public static string ImagePath = AppResourcesPath + "Icon\\";
        public static string ConfigPath = AppResourcesPath + "Config\\";
        public static string HelpPath = AppDomain.CurrentDomain.BaseDirectory + "Help\\";
        public static bool IsTest = false;
        public static bool CurrentIsApn1 = false;
        public static ApnConnectState ApnConnectState = ApnConnectState.NotConnected;
        public static AppState AppState = AppState.Normal;        
        public static Window CurrentWindow = null;
        public static Window FlowBallWindow = null;

        /// <summary>
        /// Custom window-message ids counting up from 0x0801: MSG_MAX 0x0801, MSG_CLOSE 0x0802,
        /// MSG_MENU 0x0803.
        /// </summary>
        public readonly static int MSG_MAX = 0x0800 + 1;
        public readonly static int MSG_CLOSE = MSG_MAX + 1;    //0x0802
        public readonly static int MSG_MENU = MSG_CLOSE + 1;   //0x0803

        /// <summary>
        /// The standard Win32 message id for passing a data block between windows.
        /// </summary>
        public readonly static int WM_COPYDATA = 0x004A;

        public static bool IsAutoStart = false;
        public static bool IsConnect = false;
        public static DispatcherTimer MyTimer;
        public static bool IsRemindFlowLimit = true;
        public static string NoticesPath = AppDomain.CurrentDomain.BaseDirectory + "Protocol\\";
        public static string RemarkFolder = Environment.GetEnvironmentVariable("SystemDrive") + "\\ProgramData\\Evritra\\AlwaysOnline\\";

        /// <summary>
        /// 升级Xml配置文件夹
        /// </summary>
        internal static string UpdateXmlConfigPath = AppResourcesPath + "\\XmlFolder";

        /// <summary>
        /// 升级配置文件
        /// </summary>
        internal static string UpdateConfigPath = AppResourcesPath + "\\Config\\UpdateConfig.xml";

        public static string WebsitePath = AppDomain.CurrentDomain.BaseDirectory + "\\Website\\WebsiteInfo.xml";
        public static string UpdateVersion { get { return WebDataProvider.UpdateVersion; } }
        public static bool IsJumpAutoUpdate = false;
        public static bool IsAskUpdate { get { return WebDataProvider.IsAskUpdate; } }
        /// <summary>
        /// Read by the ad filter and SetAutoCalibration; PrivateCard until something else assigns
        /// it.
        /// </summary>
        public static CardType MyCardType = CardType.PrivateCard;
        /// <summary>
        /// 信任签名验证
        /// </summary>
        public static void TrustFailedCloseWindow()
        {

            // Queued with BeginInvoke so worker threads, such as the one in LoginInto, can call
            // it. ShowDialog blocks until the error is dismissed, and only then is the main window
            // closed.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LanguageHelper language = new LanguageHelper(LanguageHelper.LanguagePath);
                string content = language.GetMutiLanguageText("ErrorSignatureFile");

                PopupView popup = new PopupView(content, 1, "");
                PopupWindow popupWindow = new PopupWindow(popup, false, false);
                popupWindow.Owner = Global.CurrentWindow;
                popupWindow.ShowDialog();

                ((MainWindow)Application.Current.MainWindow).CloseWindow(true);


            }));
        }

        /// <summary>
        /// 在后台从服务器查询列表，有结果时在界面线程替换列表内容
        /// </summary>
        public static void RefreshList<T>(System.Collections.ObjectModel.ObservableCollection<T> list, Func<System.Collections.Generic.IEnumerable<T>> query)
        {
            // The query runs on a thread-pool thread. A null result keeps the list as it was,
            // while an empty result clears it.
            System.Threading.ThreadPool.QueueUserWorkItem(action =>
            {
                var items = query();
                if (items != null)
                {
                    // The list is replaced on the UI dispatcher because bound collections must be
                    // changed on that thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        list.Clear();
                        foreach (T item in items)
                        {
                            list.Add(item);
                        }
                    }), DispatcherPriority.Normal);
                }
            });
        }

        /// <summary>
        /// 保存登录信息
        /// </summary>
        public static void SaveUserinfo()
        {
            // Writes the whole current LoginUser, including Token and UserName, to the per-user
            // User.xml that the static constructor reads on the next start.
            ConvertorHelper.WriteToXml<UserInfo>(InstanceBridge.Instance.LoginUser, ConfigPath + "User.xml");
        }

        /// <summary>
        /// 适配SIM自动校准
        /// </summary>
        public static void SetAutoCalibration()
        {
            //企业无卡、个人有卡使用
            if (Global.MyCardType == CardType.PublicCard)//公共无卡
                return;

            // Every call creates and starts a new timer and stores it in MyTimer. With 300
            // seconds, the first refresh comes five minutes after the call.
            MyTimer = new DispatcherTimer();
            MyTimer.Interval = TimeSpan.FromSeconds(300);
            MyTimer.Tick += MyTimer_Tick;
            MyTimer.Start();
        }
        private static void MyTimer_Tick(object sender, EventArgs e)
        {
            // DispatcherTimer ticks on the UI thread, so the view model can update bound data
            // directly.
            MainPageViewModel.Instance.RefreshInetAccessServicePlanView();
        }
    }
}
