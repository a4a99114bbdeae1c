/*
 * Runs the start page's startup sequence on a thread-pool worker: it checks the device and SIM,
 * reconnects the mobile broadband APN, checks for an application update and then either shows a
 * first-use guide or starts the login. Progress is reported through the Describe and InitState
 * properties. InitState also decides where a repeated call to Init resumes: after a hardware error
 * the whole check reruns, and after a radio-off stop only the APN step does. UI work is posted to
 * the application dispatcher, and one shared instance is reached through Instance.
 */
using System;
using System.Linq;
using System.Text;
using AlwaysOnline.Manage;
using AlwaysOnline.Utils;
using System.Windows;
using System.Threading;
using AlwaysOnline.View;
using AlwaysOnline.Model;
using AlwaysOnline.Windows;
using System.Runtime.InteropServices;
using SIMMobileBroadbandLibrary;

namespace AlwaysOnline.ViewModel
{
    public class StartPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Cleared on the first pass through the hardware check, so the first run keeps its initial
        /// Check state and later runs switch to Checking.
        /// </summary>
        private bool isFirst = true;
        /// <summary>
        /// Status text for the start page; the setter raises PropertyChanged only when the text
        /// actually changes, so repeating the same message sends no notification.
        /// </summary>
        public string Describe
        {
            get
            {
                return _describe;
            }
            set
            {
                if (_describe != value)
                {
                    _describe = value;
                    RaisePropertyChanged("Describe");
                }
            }
        }

        private string _describe = "";

        /// <summary>
        /// Current startup stage; besides reporting progress, Init reads it to choose which steps
        /// to run, so setting it from outside changes where the next Init call resumes.
        /// </summary>
        public InitState InitState
        {
            get
            {
                return _initState;
            }
            set
            {
                if (_initState != value)
                {
                    _initState = value;
                    RaisePropertyChanged("InitState");
                }
            }
        }

        /// <summary>
        /// Starts at Check so the first Init call runs both the hardware check and the APN step.
        /// </summary>
        private InitState _initState = InitState.Check;

        private static StartPageViewModel _instance = null;
        /// <summary>
        /// Lazily created shared instance; the first read constructs it.
        /// </summary>
        public static StartPageViewModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StartPageViewModel();
                }
                return _instance;
            }
        }

        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        private extern static int ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);


        [StructLayout(LayoutKind.Sequential)]
        public class SECURITY_ATTRIBUTES
        {
            public int nLength;
            public string lpSecurityDescriptor;

            public bool bInheritHandle;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public Int32 lpTitle;
            public Int32 dwX;
            public Int32 dwY;
            public Int32 dwXSize;
            public Int32 dwYSize;
            public Int32 dwXCountChars;
            public Int32 dwYCountChars;
            public Int32 dwFillAttribute;
            public Int32 dwFlags;
            public Int32 wShowWindow;
            public Int32 cbReserved2;
            public byte lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public Int32 dwProcessId;
            public Int32 dwThreadId;
        }
        [DllImport("Kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern bool CreateProcess(
                    System.Text.StringBuilder lpApplicationName,
                    System.Text.StringBuilder lpCommandLine,
                    SECURITY_ATTRIBUTES lpProcessAttributes,
                    SECURITY_ATTRIBUTES lpThreadAttributes,
                    bool bInheritHandles,
                    int dwCreationFlags,
                    System.Text.StringBuilder lpEnvironment,
                    System.Text.StringBuilder lpCurrentDirectory,
                    ref STARTUPINFO lpStartupInfo,
                    ref PROCESS_INFORMATION lpProcessInformation);

        [DllImport("Kernel32.dll")]
        public static extern Int32 WaitForSingleObject(IntPtr hHandle, Int32 dwMilliseconds);
        [DllImport("Kernel32.dll")]
        public static extern Int32 GetExitCodeProcess(IntPtr hHandle, ref Int32 reCode);

        private System.Threading.EventWaitHandle _waitConnectHandle = new System.Threading.AutoResetEvent(false);

        public StartPageViewModel()
        {

        }



        /// <summary>
        /// Returns before any work is queued when the current window is a PopupWindow that is not
        /// showing a StartPageView; otherwise the whole sequence runs on a pool thread and Init
        /// returns without waiting for it.
        /// </summary>
        public void Init(Window win)
        {
            PopupWindow popupWin = AlwaysOnline.Manage.Global.CurrentWindow as PopupWindow;
            StartPageView startView;
            if (popupWin != null)
            {
                startView = popupWin.viewMain.Child as StartPageView;
                if (startView == null)
                {
                    return;
                }
            }
            // Created once here and captured by the worker, so every status message below goes
            // through the same language lookup.
            LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);
            LogHelper.WriteLog("驱动初始化");
          

            System.Threading.ThreadPool.QueueUserWorkItem((action) =>
            {
                #region 连接网络
                LogHelper.WriteLog("检查设备和驱动");
                bool isReady = false;
                ApnHelper apnHelper = new ApnHelper();

                // The hardware check runs on the first call (state Check), on a retry after
                // InitError, or while Checking; it is skipped after a radio-off stop, which leaves
                // the state at APNSetting.
                if (InitState == InitState.Checking || InitState == InitState.Check || InitState == InitState.InitError)
                {
                    // The first run keeps the Check state; any later run announces Checking.
                    if (isFirst)
                        isFirst = false;
                    else
                        InitState = InitState.Checking;

                    Describe = languageHelper.GetMutiLanguageText("Check the card and driver");
                    System.Threading.Thread.Sleep(1000);
                    isReady = apnHelper.CheckoutDeviceReadyState();
                    try
                    {

                        // The serial number is read into a buffer of capacity 32 and DeviceID
                        // becomes serial + "||" + IMEI; this runs whether or not the device is
                        // ready, and any exception leaves DeviceID unchanged while the check goes
                        // on.
                        StringBuilder sn = new StringBuilder();
                        sn.Capacity = 32;
                        SNHelper.GetSerialNo(sn);
                        AlwaysOnline.Manage.InstanceBridge.Instance.DeviceID = sn.ToString() + "||" + apnHelper.GetIMEI();
                    }
                    catch
                    {

                    }
                    if (isReady)
                    {
                        AlwaysOnline.Manage.InstanceBridge.Instance.ICCID = apnHelper.GetICCID();
                        // A ready device with no ICCID counts as not ready, and the short-circuit
                        // on isReady keeps the Contains call below from running on a null ICCID.
                        if (string.IsNullOrEmpty(AlwaysOnline.Manage.InstanceBridge.Instance.ICCID))
                        {
                            isReady = false;
                        }
                        // An ICCID containing this substring selects card type NP and switches the
                        // public APN name to "cmiot" before the connect below uses it.
                        if (isReady && AlwaysOnline.Manage.InstanceBridge.Instance.ICCID.Contains("898602"))
                        {
                            Global.MyCardType = Model.CardType.NP;
                            AlwaysOnline.Manage.InstanceBridge.Instance.PublicApn.APN = "cmiot";
                        }

                    }
                    // Test mode overrides the ICCID and forces the device ready regardless of what
                    // was read.
                    if (Global.IsTest)
                    {
                        AlwaysOnline.Manage.InstanceBridge.Instance.ICCID = "8986061501000889173";
                        isReady = true;
                    }
                    // On failure the worker waits five seconds, shows the hardware error and sets
                    // InitError so the next Init call repeats this check; nothing below runs.
                    if (!isReady)
                    {
                        System.Threading.Thread.Sleep(5000);
                        Describe = languageHelper.GetMutiLanguageText("HardwareCheckError");
                        InitState = InitState.InitError;
                        return;
                    }
                }

                // After a successful hardware check the state is still Check or Checking, so this
                // block runs; a retry from APNSetting enters here directly.
                if (InitState == InitState.Check ||
                       InitState == InitState.Checking ||
                       InitState == InitState.APNBeginSet ||
                       InitState == InitState.APNSetting)
                {
                    Describe = languageHelper.GetMutiLanguageText("APNCheckInfo");
                    // A retry after a radio-off stop moves the state back to Checking while the
                    // APN is tried again.
                    if (InitState == InitState.APNSetting && !isFirst)
                        InitState = InitState.Checking;

                    // With the software radio off the worker stops here in state APNSetting after
                    // a five-second wait; the next Init call skips the hardware check and resumes
                    // at this step.
                    if (apnHelper.simMobileBroadbandObject.GetSoftwareRadioState() == MBN_RADIO_STATE.MBN_RADIO_OFF_STATE)
                    {
                        System.Threading.Thread.Sleep(5000);
                        Describe = languageHelper.GetMutiLanguageText("APNRadioOff");
                        InitState = InitState.APNSetting;
                        return;
                    }

                    // An existing connection is dropped first, with a two-second pause, so the
                    // connect below starts from a disconnected state.
                    if (apnHelper.APNIsConnect())
                    {
                        apnHelper.DisconnectAPN();
                        System.Threading.Thread.Sleep(2000);
                    }

                    if (!Global.IsTest)
                    {
                        // The result is only logged; the flow continues after a seven-second wait
                        // whatever error code comes back.
                        MBN_CONNECT_ERROR_CODE err_code = apnHelper.ConnectAPN(AlwaysOnline.Manage.InstanceBridge.Instance.PublicApn);
                        LogHelper.WriteLog("更新移动接入点时连接状态:" + err_code.ToString());

                        System.Threading.Thread.Sleep(7000);


                        //更新检查
                        #region 检查文件是否有更新
                        if (WebDataProvider.GetIsUpdate())
                        {
                            System.Threading.ManualResetEvent finish = new System.Threading.ManualResetEvent(false);//判断是否完成任务，不包含更新收到后的任何操作
                            // The dialog is posted to the UI thread while this worker blocks on
                            // finish. Accepting launches AlwaysOnlineUpdate.exe from the
                            // application folder with argument "s" and closes the main window,
                            // passing false when the updater started. Declining closes the window
                            // unless Global.IsAskUpdate is set; in that case finish is signalled
                            // and startup carries on.
                            App.Current.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                var versionWin = new NewVersionExistWindow();
                                versionWin.Owner = Global.CurrentWindow;
                                var ret = versionWin.ShowDialog();
                                if (ret == true)
                                {
                                    string updateProcessFile = System.AppDomain.CurrentDomain.BaseDirectory + "AlwaysOnlineUpdate.exe";
                                    bool needCloseWin = true;
                                    if (StartProcess.StartExe(updateProcessFile, "s", null))
                                    {
                                        needCloseWin = false;//等待更新器关闭线程后再自动关闭
                                    }
                                    ((MainWindow)App.Current.MainWindow).CloseWindow(needCloseWin);
                                }
                                else
                                {
                                    if (!Global.IsAskUpdate)
                                    {
                                        ((MainWindow)App.Current.MainWindow).CloseWindow(true);
                                    }
                                    else
                                        finish.Set();
                                }
                            }));
                            // Only the decline path with IsAskUpdate set signals finish; in the
                            // other paths this worker stays blocked while the window closes.
                            finish.WaitOne();//有新版本需要更新就完全停止这个线程，否则继续往下执行
                        }
                        #endregion

                        // On first use the guide state is shown, and the flag is cleared and
                        // saved, so the next start goes straight to ImmediatelyUse.
                        if (AlwaysOnline.Manage.InstanceBridge.Instance.LoginUser.IsFirstUse)
                        {
                            Describe = languageHelper.GetMutiLanguageText("Guide network environment");
                            InitState = Model.InitState.GuideToNext;
                            AlwaysOnline.Manage.InstanceBridge.Instance.LoginUser.IsFirstUse = false;
                            Global.SaveUserinfo();
                        }
                        else
                        {
                            ImmediatelyUse(win);
                        }
                    }

                    // Test mode skips the connect and update steps and loads the user from
                    // User.xml under the config path. On the UI thread it then opens the main page
                    // in a new PopupWindow, makes that the current window and closes the start
                    // window.
                    if (Global.IsTest)
                    {
                        AlwaysOnline.Manage.InstanceBridge.Instance.LoginUser = ConvertorHelper.ReadFromXml<Model.UserInfo>(Global.ConfigPath + "User.xml") as UserInfo;
                        App.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MainPageView mainWinView = new MainPageView();
                            PopupWindow popupWindow = new PopupWindow(mainWinView, false, true);
                            popupWindow.Show();
                            Global.CurrentWindow = popupWindow;
                            win.Close();
                        }));
                    }
                }
                #endregion
            });
        }


        /// <summary>
        /// Called from the Init worker: initialises the SDK, sets its language when
        /// LanguageHelper.IsZhCn is false, starts the login, then closes the start window through
        /// the dispatcher because the window belongs to the UI thread. A -1 result from either SDK
        /// call hands off to Global.TrustFailedCloseWindow and skips the login.
        /// </summary>
        public void ImmediatelyUse(Window win)
        {
            LogHelper.WriteLog("AlwaysOnlineInit");
            if (EvritraSDKHelper.GetAlwaysOnlineInit() == -1)
            {
                Global.TrustFailedCloseWindow();
                return;
            }

            if (!LanguageHelper.IsZhCn())
            {
                if (EvritraSDKHelper.GetAlwaysOnlineSetLanguage() == -1)
                {
                    Global.TrustFailedCloseWindow();
                    return;
                }
            }
            LogHelper.WriteLog("AlwaysOnlineInit end");
            LoginHelper.LoginHelperStart();
            LogHelper.WriteLog("LoginHelper end");

            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                win.Close();
            }));
        }


        public static void StartUpdateEvent()
        {
        }


    }
}
