/*
 * Runs the main page's mobile broadband flow as a shared view model. Init starts a background
 * thread that connects the public APN, refreshes the login token, verifies the SIM, reads service
 * status and activates service when needed. The thread then stays in ExecuteHeartbeat, which polls
 * the signal every three seconds and calls Heartbeat about every three minutes. Bindable
 * properties carry connection, loading and plan text to the view, while popups and view changes
 * are queued to the WPF dispatcher. Connects and disconnects block by pairing
 * Global.ApnConnectState with AutoResetEvent handles that the library's completion callbacks set,
 * and flags shared across threads keep popups and plan refreshes from repeating.
 */
using AlwaysOnline.Manage;
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using AlwaysOnline.View;
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls;
using SIMMobileBroadbandLibrary;
using System.Globalization;

namespace AlwaysOnline.ViewModel
{
    public class MainPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for LiuliangState. It starts at Normal. Heartbeat raises it to
        /// LiuLiangRemind when the alive check carries a complete warning, and DisconnectAPN2 sets
        /// it to ConnectFail.
        /// </summary>
        private ServerConnectState _liuliangState = ServerConnectState.Normal;
        /// <summary>
        /// Backing field for FlowRemindState. It starts at Normal, becomes FlowLimit in the
        /// postpaid plan refresh once today's usage reaches the user's limit, and returns to Normal
        /// through SetLiuLiangState.
        /// </summary>
        private ServerConnectState _flowRemindState = ServerConnectState.Normal;

        /// <summary>
        /// No initializer, so this holds the enum's default value until Init sets None. Every
        /// change is observed by Instance_PropertyChanged, which starts or stops Global.MyTimer.
        /// </summary>
        private ServerConnectState _connectState;
        private string _describe = "";
        private LoadingState _loadingState;
        private string _loadingdescribe = "";
        private int _signalStrength = 0;
        private double _firstCapacity = 0;
        /// <summary>
        /// Remaining data as last parsed by a plan refresh, rounded to one decimal. A refresh reply
        /// with an empty capacity leaves the previous value in place.
        /// </summary>
        private double _capacity = 0;
        private string _expirationDate;
        private string _serviceinfo1 = "";
        private string _serviceinfo2 = "";
        private string _serviceinfo3 = "";
        private string _expiryTime = "";
        private string _currentSignalModel = "";
        private string _rechargeTitle="";
        private string _rechargeContent = "";
        private string _rechargeUrl = "";
        private string _rechargeName = "";
        /// <summary>
        /// Today's used flow from dayFlowQuery, rounded to one decimal. It is compared against
        /// LoginUser.FlowLimit when the ceiling reminder is enabled.
        /// </summary>
        private double _usedcapacity = 0;
        private string _flowRemindContent = "";
        private double _downloadSpeed = 0;
        private double _uploadSpeed = 0;

        private InetAccessServicePlanInfo _inetAccessServicePlan = new InetAccessServicePlanInfo();
        /// <summary>
        /// Wraps the broadband library object. Its simMobileBroadbandObject also raises the connect
        /// and disconnect completion callbacks that Init subscribes to, and it answers the
        /// APNIsConnect checks used throughout this class.
        /// </summary>
        ApnHelper apnHelper = new ApnHelper();
        private bool isConnectShowed = false;//是否已显示过连接提示
        /// <summary>
        /// Set by the first zero-balance or expired warning in OpenInternet or a plan refresh, so
        /// each such popup is queued once. ConnectAPN2 clears it at the start of every APN2
        /// attempt, which allows one more warning per attempt.
        /// </summary>
        private bool isWarnShowed = false;//是否已显示过欠费与流量已完提示

        /// <summary>
        /// Each connect or disconnect replaces these handles with a fresh unsignalled
        /// AutoResetEvent before it starts. A Set left over from an earlier callback therefore
        /// cannot release the new wait early.
        /// </summary>
        private EventWaitHandle _waitDisConnectHandle = new AutoResetEvent(false);
        private EventWaitHandle _waitConnectHandle = new AutoResetEvent(false);
        /// <summary>
        /// Both handles are waited on only in the inactive-service branch of Init. The first is
        /// awaited after the protocol is shown, the second after ConnectState becomes InitComplete.
        /// They are public so that code outside this class can set them and let the worker go on.
        /// </summary>
        public EventWaitHandle _waitNetProtocolHandle = new AutoResetEvent(false);
        public EventWaitHandle _waitSaveDocHandle = new AutoResetEvent(false);

        /// <summary>
        /// Looks up display text by key from LanguageHelper.LanguagePath. Popup, Describe,
        /// LoadingDescribe and service-info texts in this class come from it; the signal model
        /// labels are literals.
        /// </summary>
        LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);

        /// <summary>
        /// Created lazily by Instance. The public constructor still allows separate instances,
        /// which Init treats differently because it subscribes to the shared instance's event.
        /// </summary>
        private static MainPageViewModel _instance = null;


        /// <summary> 
        /// 连接状态 
        /// </summary> 
        public ServerConnectState ConnectState
        {
            get { return this._connectState; }
            // The setter raises PropertyChanged only on a real change, as most properties here do.
            // Assigning the same state again therefore does not re-run Instance_PropertyChanged
            // and its timer start or stop.
            set
            {
                if (this._connectState != value)
                {
                    this._connectState = value;
                    RaisePropertyChanged("ConnectState");
                }
            }
        }

        /// <summary> 
        /// 流量状态 
        /// </summary> 
        public ServerConnectState LiuliangState
        {
            get { return this._liuliangState; }
            // Same change-only notification. The view binds to this to show the recharge warning
            // that Heartbeat fills in.
            set
            {
                if (this._liuliangState != value)
                {
                    this._liuliangState = value;
                    RaisePropertyChanged("LiuliangState");
                }
            }
        }

        /// <summary> 
        /// 流量提醒状态 
        /// </summary> 
        public ServerConnectState FlowRemindState
        {
            get { return this._flowRemindState; }
            // Raised in the postpaid plan refresh at most once per Global.IsRemindFlowLimit cycle.
            // SetLiuLiangState both resets this and clears that flag.
            set
            {
                if (this._flowRemindState != value)
                {
                    this._flowRemindState = value;
                    RaisePropertyChanged("FlowRemindState");
                }
            }
        }

        /// <summary> 
        /// 加载状态 
        /// </summary> 
        public LoadingState LoadingState
        {
            get { return this._loadingState; }
            // Init steps it through Begin, LoadingNotif, Loading and Complete as its checks pass.
            // ConnectAPN2 and the active-service path set Loading and Complete on their own.
            set
            {
                if (this._loadingState != value)
                {
                    this._loadingState = value;
                    RaisePropertyChanged("LoadingState");
                }
            }
        }

        /// <summary> 
        /// 描述 
        /// </summary> 
        public string Describe
        {
            get { return this._describe; }
            // Failure text for the page. Init fills it from a language key on each failing check,
            // and both Init and ConnectAPN2 clear it before a new attempt starts.
            set
            {
                if (this._describe != value)
                {
                    this._describe = value;
                    RaisePropertyChanged("Describe");
                }
            }
        }

        /// <summary> 
        /// 加载描述 
        /// </summary> 
        public string LoadingDescribe
        {
            get { return this._loadingdescribe; }
            // Progress text for the current step. It is cleared to empty when a plan refresh
            // reaches Success.
            set
            {
                if (this._loadingdescribe != value)
                {
                    this._loadingdescribe = value;
                    RaisePropertyChanged("LoadingDescribe");
                }
            }
        }


        /// <summary> 
        /// 信号强度 
        /// </summary> 
        public int SignalStrength
        {
            get { return this._signalStrength; }
            // Holds the reading from GetSignalStrengthDevice after the zero debounce in
            // ExecuteHeartbeat, or 0 when the APN is down. ExecuteHeartbeat treats 0 and 99 as no
            // signal.
            set
            {
                if (this._signalStrength != value)
                {
                    this._signalStrength = value;
                    RaisePropertyChanged("SignalStrength");
                }
            }
        }

        /// <summary> 
        /// 流量 
        /// </summary> 
        public double FirstCapacity
        {
            get { return this._firstCapacity; }
            set
            {
                if (this._firstCapacity != value)
                {
                    this._firstCapacity = value;
                    RaisePropertyChanged("FirstCapacity");
                }
            }
        }

        /// <summary> 
        /// 流量 
        /// </summary> 
        public double Capacity
        {
            get { return this._capacity; }
            // Written only by the plan refresh. After parsing, a value of exactly 0 makes that
            // refresh report FlowOff and queue the traffic-finished warning.
            set
            {
                if (this._capacity != value)
                {
                    this._capacity = value;
                    RaisePropertyChanged("Capacity");
                }
            }
        }

        /// <summary>
        /// 截至日期
        /// </summary>
        public string ExpirationDate
        {
            get { return _expirationDate; }
            // Holds the expiry as yyyy-MM-dd HH:mm, or the NoExpiryDate text when the plan reply
            // has no expiration date.
            set
            {
                if (this._expirationDate != value)
                {
                    this._expirationDate = value;
                    RaisePropertyChanged("ExpirationDate");
                }
            }
        }

        /// <summary>
        /// 服务信息1
        /// </summary>
        public string Serviceinfo1
        {
            get { return _serviceinfo1; }
            // Serviceinfo1 to Serviceinfo3 are composed in RefreshInetAccessServicePlanView. Each
            // one is a language template with its placeholders replaced by plan values.
            set
            {
                if (this._serviceinfo1 != value)
                {
                    this._serviceinfo1 = value;
                    RaisePropertyChanged("Serviceinfo1");
                }
            }
        }

        /// <summary>
        /// 服务信息2
        /// </summary>
        public string Serviceinfo2
        {
            get { return _serviceinfo2; }
            set
            {
                if (this._serviceinfo2 != value)
                {
                    this._serviceinfo2 = value;
                    RaisePropertyChanged("Serviceinfo2");
                }
            }
        }

        /// <summary>
        /// 服务信息3
        /// </summary>
        public string Serviceinfo3
        {
            get { return _serviceinfo3; }
            set
            {
                if (this._serviceinfo3 != value)
                {
                    this._serviceinfo3 = value;
                    RaisePropertyChanged("Serviceinfo3");
                }
            }
        }

        /// <summary>
        /// 失效时间
        /// </summary>
        public string ExpiryTime
        {
            get { return _expiryTime; }
            // Holds the same 'Upto' text plus server timestamp that Serviceinfo1 shows in the
            // postpaid branch. The packet-flow branch leaves the 'Traffic information' prefix out
            // here.
            set
            {
                if (this._expiryTime != value)
                {
                    this._expiryTime = value;
                    RaisePropertyChanged("ExpiryTime");
                }
            }
        }

        /// <summary>
        /// 当前信号模式
        /// </summary>
        public string CurrentSignalModel
        {
            get { return _currentSignalModel; }
            // Takes one of 3G, H+, 4G, 2G or the empty string, mapped in ExecuteHeartbeat from the
            // library's current data class.
            set
            {
                if (this._currentSignalModel != value)
                {
                    this._currentSignalModel = value;
                    RaisePropertyChanged("CurrentSignalModel");
                }
            }
        }

        /// <summary>
        /// 缴费标题
        /// </summary>
        public string RechargeTitle
        {
            get { return _rechargeTitle; }
            // RechargeTitle and RechargeContent are copied straight from the alive-check warning.
            // They are set only when both are non-empty.
            set
            {
                if (this._rechargeTitle != value)
                {
                    this._rechargeTitle = value;
                    RaisePropertyChanged("RechargeTitle");
                }
            }
        }

        /// <summary>
        /// 缴费内容
        /// </summary>
        public string RechargeContent
        {
            get { return _rechargeContent; }
            set
            {
                if (this._rechargeContent != value)
                {
                    this._rechargeContent = value;
                    RaisePropertyChanged("RechargeContent");
                }
            }
        }

        /// <summary>
        /// 充值Url
        /// </summary>
        public string RechargeUrl
        {
            get { return _rechargeUrl; }
            // Built in Heartbeat as the warning action followed by ?st=<token>&iccid=<ICCID>.
            set
            {
                if (this._rechargeUrl != value)
                {
                    this._rechargeUrl = value;
                    RaisePropertyChanged("RechargeUrl");
                }
            }
        }

        /// <summary>
        /// 充值备注名称
        /// </summary>
        public string RechargeName
        {
            get { return _rechargeName; }
            // Taken from the warning's actionName. A value without '/' is used whole; otherwise
            // the second segment is used, so 'A/B' gives 'B' and 'A/B/C' also gives 'B'.
            set
            {
                if (this._rechargeName != value)
                {
                    this._rechargeName = value;
                    RaisePropertyChanged("RechargeName");
                }
            }
        }

        /// <summary>
        /// 已用流量
        /// </summary>
        public double UsedCapacity
        {
            get { return this._usedcapacity; }
            // Rounded daily usage, compared in the postpaid refresh against LoginUser.FlowLimit.
            set
            {
                if (this._usedcapacity != value)
                {
                    this._usedcapacity = value;
                    RaisePropertyChanged("UsedCapacity");
                }
            }
        }

        /// <summary>
        /// 流量提醒内容
        /// </summary>
        public string FlowRemindContent
        {
            get { return _flowRemindContent; }
            // Built from the 'Upto' text, the server time as HH:mm and the 'Traffice Data info'
            // template with %s replaced by UsedCapacity.
            set
            {
                if (this._flowRemindContent != value)
                {
                    this._flowRemindContent = value;
                    RaisePropertyChanged("FlowRemindContent");
                }
            }
        }

        /// <summary>
        /// 下载速度
        /// </summary>
        public double DownloadSpeed
        {
            get { return this._downloadSpeed; }
            set
            {
                if (this._downloadSpeed != value)
                {
                    this._downloadSpeed = value;
                    RaisePropertyChanged("DownloadSpeed");
                }
            }
        }

        /// <summary>
        /// 上传速度
        /// </summary>
        public double UploadSpeed
        {
            get { return this._uploadSpeed; }
            set
            {
                if (this._uploadSpeed != value)
                {
                    this._uploadSpeed = value;
                    RaisePropertyChanged("UploadSpeed");
                }
            }
        }

        /// <summary>
        /// 当前资费信息
        /// </summary>
        public InetAccessServicePlanInfo InetAccessServicePlan
        {
            get { return _inetAccessServicePlan; }
            // A plain auto-style property with no change notification, so a binding will not see a
            // replaced value.
            set { _inetAccessServicePlan = value; }
        }

        public ObservableCollection<ItemsInfo> PreferentialList
        {
            get
            {
                // There is no backing field, so each read calls
                // PreferentialManage.GetPreferentialInfo again.
                return PreferentialManage.GetPreferentialInfo();
            }
        }

        /// <summary>
        /// Empty by design of this class: all setup, threads and callbacks start in Init.
        /// </summary>
        public MainPageViewModel()
        {
        }

        public static MainPageViewModel Instance
        {
            get
            {
                // Creates the shared instance on the first read and returns the same object on
                // later reads.
                if (MainPageViewModel._instance == null)
                {
                    MainPageViewModel._instance = new MainPageViewModel();
                }
                return MainPageViewModel._instance;
            }
        }

        /// <summary>
        /// Returns at once and runs the startup sequence on a new background thread. Each failure
        /// sets ConnectState to Fail or ConnectFail, usually with a Describe text, and ends the
        /// thread. Full success ends in ExecuteHeartbeat, which never returns. mainPageView may be
        /// null: then the page labels are not touched and the protocol step is skipped.
        /// </summary>
        public void Init(MainPageView mainPageView = null)
        {
            ThreadStart starter = delegate
            {
                // Connect completion acts only while ConnectAPN has marked the state OnConnecting;
                // callbacks arriving at other times are ignored. A non-zero status shows the
                // disconnected tip and sets ConnectFail. Either way the state goes back to Def and
                // the handle is set, which ends ConnectAPN's five-second wait early.
                apnHelper.simMobileBroadbandObject.ConnectCompleteCallBack += new SIMMobileBroadbandObject.ConnectComplete(delegate(int status)
                {
                    if (Global.ApnConnectState == ApnConnectState.OnConnecting)
                    {
                        if (status != 0)
                        {
                            LogHelper.WriteLog("Global.ApnConnectState:" + Global.ApnConnectState.ToString());
                            LogHelper.WriteLog("status:" + status.ToString());
                            LogHelper.WriteLog("回调网络状态不为Def,status!=0时显示连接状态");
                            ShowErrorTip();
                            ConnectState = ServerConnectState.ConnectFail;
                        }
                        Global.ApnConnectState = ApnConnectState.Def;
                        _waitConnectHandle.Set();
                    }
                });
                apnHelper.simMobileBroadbandObject.DisconnectCompleteCallBack += new SIMMobileBroadbandObject.DisconnectComplete(delegate(int status)
                {
                    // Disconnect completion acts only in OnDisConnecting, which DisConnectAPN,
                    // OpenInternet and a waiting CloseInternet set. It resets the state to Def and
                    // releases the waiting handle. The status value is not inspected.
                    if (Global.ApnConnectState == ApnConnectState.OnDisConnecting)
                    {
                        Global.ApnConnectState = ApnConnectState.Def;
                        _waitDisConnectHandle.Set();
                    }
                });
                try
                {
                    // The handler is attached to the shared instance's event but reads this
                    // instance's ConnectState. It matches the page only when Init is called on
                    // Instance.
                    MainPageViewModel.Instance.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Instance_PropertyChanged);
                    // Resets the visible state to None, empty text and Begin before any check
                    // runs, so stale failure text from an earlier run does not stay on screen.
                    ConnectState = ServerConnectState.None;
                    Describe = "";
                    LoadingState = LoadingState.Begin;


                    //判断4G中继开关是否关闭
                    if (apnHelper.simMobileBroadbandObject.GetSoftwareRadioState() == SIMMobileBroadbandLibrary.MBN_RADIO_STATE.MBN_RADIO_OFF_STATE)
                    {
                        // With the software radio off, nothing else is tried: the thread ends with
                        // Fail and the APNRadioOff text, before any APN or web call is made.
                        Describe = languageHelper.GetMutiLanguageText("APNRadioOff");
                        ConnectState = ServerConnectState.Fail;

                        return;
                    }
                    LoadingDescribe = languageHelper.GetMutiLanguageText("UserInformationCheckInfo");
                    isConnectShowed = true;//显示连接窗口了
                    // Connects the public APN only if it is not already up, and ignores the
                    // result. A failed connect shows up later as a null or failing web reply.
                    if (!apnHelper.APNIsConnect())
                    {
                        ConnectAPN(InstanceBridge.Instance.PublicApn);
                    }

                    // An earlier -6 reply sets AppState to LoginOut. On the next Init the window
                    // is closed on the UI thread, and this worker logs out and restarts login. A
                    // logout result of -1 calls Global.TrustFailedCloseWindow instead, and both
                    // paths end the thread.
                    if (Global.AppState == AppState.LoginOut)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            Global.CurrentWindow.Close();
                        }));
                        if (EvritraSDKHelper.GetAlwaysOnlineLogout() == -1)
                        {
                            Global.TrustFailedCloseWindow();
                            return;
                        }
                        // This is the same two-second pause between logout and restarting login
                        // that UserAndSIMBindingError uses.
                        Thread.Sleep(2000);
                        LoginHelper.LoginHelperStart();
                        return;
                    }

                    // Startup goes on only when the token is non-empty and does not start with
                    // "USS" after at most one refresh through GetUserInfo. A token like "USSx" is
                    // refreshed; if the new token no longer starts with "USS", startup continues.
                    // An empty token is always refreshed first.
                    bool bGetUserInfo = true;
                    if (!String.IsNullOrEmpty(InstanceBridge.Instance.LoginUser.Token))
                    {
                        string prefix = InstanceBridge.Instance.LoginUser.Token.Substring(0, 3);
                        if (prefix == "USS")
                        {
                            if (!apnHelper.APNIsConnect())
                            {
                                ConnectAPN(InstanceBridge.Instance.PublicApn);
                            }
                            GetUserInfo();
                            if (!String.IsNullOrEmpty(InstanceBridge.Instance.LoginUser.Token))
                            {
                                prefix = InstanceBridge.Instance.LoginUser.Token.Substring(0, 3);
                                if (prefix == "USS")
                                {
                                    bGetUserInfo = false;
                                }
                            }
                            else
                            {
                                bGetUserInfo = false;
                            }
                        }
                    }
                    else
                    {
                        if (!apnHelper.APNIsConnect())
                        {
                            ConnectAPN(InstanceBridge.Instance.PublicApn);
                        }
                        //再次获取token
                        GetUserInfo();
                        if (!String.IsNullOrEmpty(InstanceBridge.Instance.LoginUser.Token))
                        {
                            string prefix = InstanceBridge.Instance.LoginUser.Token.Substring(0, 3);
                            if (prefix == "USS")
                            {
                                bGetUserInfo = false;
                            }
                        }
                        else
                        {
                            bGetUserInfo = false;
                        }
                    }
                    if (!bGetUserInfo)
                    {
                        // Only POSTPAID and MIFI cards get a Describe text here. For any other
                        // card type the state becomes Fail with Describe left empty.
                        ConnectState = ServerConnectState.Fail;
                        if (Global.MyCardType == CardType.POSTPAID)
                            Describe = languageHelper.GetMutiLanguageText("GetUserInformationError");
                        else if (Global.MyCardType == CardType.MIFI)
                            Describe = languageHelper.GetMutiLanguageText("WIFI retry diagnosis");
                        return;
                    }
                    // LoadingNotif marks that the token check passed and the server checks begin.
                    LoadingState = LoadingState.LoadingNotif;

                    //SIM卡校验
                    LoadingDescribe = languageHelper.GetMutiLanguageText("Check SIM Card");
                    // DeviceID is cut after its first '||', so 'abc||123' sends '123'. Without
                    // '||', IndexOf returns -1 and the +2 starts the cut at index 1, dropping only
                    // the first character. Every web call in this class uses the same cut.
                    ServiceStatusInfo statusInfo = WebSyncHelper.VerifySIM(InstanceBridge.Instance.ICCID, InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token);
                    if (statusInfo == null)
                    {
                        // A null reply gives a card-type-specific text, in the same way as the
                        // token failure above.
                        ConnectState = ServerConnectState.Fail;
                        if (Global.MyCardType == CardType.POSTPAID)
                            Describe = languageHelper.GetMutiLanguageText("Unavailable4GInternetService");
                        else if (Global.MyCardType == CardType.MIFI)
                            Describe = languageHelper.GetMutiLanguageText("WIFI retry diagnosis");
                        return;
                    }
                    else if (statusInfo.retcode == "-1")
                    {
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("ErrorSIMCheckFailed");
                        return;
                    }
                    else if (statusInfo.retcode == "-2")
                    {
                        GetUserInfo();
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("ErrorUserInformationCheckFailed");
                        return;
                    }
                    else if (statusInfo.retcode == "-3")
                    {
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("ICCIDAndIMEICheckFailed");
                        return;
                    }
                    else if (statusInfo.retcode != "1")
                    {
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("CheckSIMError");
                        return;
                    }
                    if (!String.IsNullOrEmpty(statusInfo.cardType))
                    {
                        // cardType is parsed as an integer and cast to CardType. A non-numeric
                        // value throws and ends up in the catch below as ErrorGetStatus. An empty
                        // value keeps the card type set earlier.
                        Global.MyCardType = (CardType)int.Parse(statusInfo.cardType);
                    }
                    // This runs on the UI thread. The labels are set only when a view was passed in.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // The card type tested here is read when the queued action runs on the UI
                        // thread. Global.SetAutoCalibration runs in that action whether or not a
                        // view was passed.
                        if (mainPageView != null && Global.MyCardType == CardType.POSTPAID)
                        {
                            mainPageView.txtSurplusFlow.Text = languageHelper.GetMutiLanguageText("Btn balance");
                            mainPageView.tbToday.Visibility = System.Windows.Visibility.Visible;
                        }
                        else if (mainPageView != null)
                        {
                            mainPageView.txtSurplusFlow.Text = languageHelper.GetMutiLanguageText("Btn month remaining");
                            mainPageView.tbToday.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        Global.SetAutoCalibration();
                    }));
                    // From here the status reply decides the path. Retcode 1 continues to
                    // activation or the plan refresh; every other code ends the thread.
                    LoadingState = LoadingState.Loading;
                    LoadingDescribe = languageHelper.GetMutiLanguageText("Get service status");
                    //获取服务状态
                    ServiceStatusInfo serviceInfo = WebSyncHelper.GetServiceStatusInfo(InstanceBridge.Instance.ICCID, InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token);
                    if (serviceInfo == null)
                    {
                        // If the status call returned null, the public APN is reconnected when it
                        // has dropped, and startup still fails with Unavailable4GInternetService
                        // for every card type.
                        if (!apnHelper.APNIsConnect())
                        {
                            ConnectAPN(InstanceBridge.Instance.PublicApn);
                        }
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("Unavailable4GInternetService");
                        return;
                    }
                    if (serviceInfo.retcode == "1")
                    {
                        // Inactive service: show the protocol when a view exists, ask the server
                        // to activate, wait for the save step, then connect APN2 through the Open
                        // call.
                        if (!serviceInfo.isActive)
                        {
                            //显示协议
                            if (mainPageView != null)
                            {
                                // The worker blocks with no timeout until _waitNetProtocolHandle
                                // is set. When mainPageView is null, the protocol step is skipped and
                                // activation goes ahead directly.
                                ConnectState = ServerConnectState.Protocol;
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // ShowProtocol is queued to the UI thread while this worker
                                    // waits on the handle.
                                    mainPageView.ShowProtocol();
                                }));
                                _waitNetProtocolHandle.WaitOne();
                            }
                            LoadingDescribe = languageHelper.GetMutiLanguageText("ActiveInfo");
                            // ActiveInetAccessService replies 1 and 2 both count as success. Each
                            // listed negative code sets Fail with its own text. -6 instead marks
                            // AppState LoginOut and sets UserWeiHu, so a later Init takes the
                            // logout branch.
                            var activeInfo = WebSyncHelper.ActiveInetAccessService(InstanceBridge.Instance.ICCID, InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token);
                            if (activeInfo == null)
                            {
                                ConnectState = ServerConnectState.Fail;
                                Describe = languageHelper.GetMutiLanguageText("Unavailable4GInternetService");
                                return;
                            }
                            else if (activeInfo.retcode == "-6")
                            {
                                Global.AppState = AppState.LoginOut;
                                ConnectState = ServerConnectState.UserWeiHu;

                                Describe = languageHelper.GetMutiLanguageText("ErrorEvritraID");
                                return;
                            }
                            else if (activeInfo.retcode == "-2")
                            {
                                // As in the other -2 branches, the user name and token are
                                // reloaded before the failure is shown.
                                GetUserInfo();
                                ConnectState = ServerConnectState.Fail;
                                Describe = languageHelper.GetMutiLanguageText("ErrorUserInformationCheckFailed");
                                return;
                            }
                            else if (activeInfo.retcode == "-1")
                            {
                                ConnectState = ServerConnectState.Fail;
                                Describe = languageHelper.GetMutiLanguageText("SIMHardwareCheckError");
                                return;
                            }
                            else if (activeInfo.retcode == "-3")
                            {
                                ConnectState = ServerConnectState.Fail;
                                Describe = languageHelper.GetMutiLanguageText("GetinetaccessserviceplanError");
                                return;
                            }
                            else if (activeInfo.retcode == "-4")
                            {
                                ConnectState = ServerConnectState.Fail;
                                Describe = languageHelper.GetMutiLanguageText("ErrorActiveMore");
                                return;
                            }
                            else if (activeInfo.retcode == "-5")
                            {
                                ConnectState = ServerConnectState.Fail;
                                Describe = languageHelper.GetMutiLanguageText("UpdateNewVersion");
                                return;
                            }
                            else if (activeInfo.retcode == "-7")
                            {
                                ConnectState = ServerConnectState.Fail;
                                Describe = languageHelper.GetMutiLanguageText("ErrorICCID");
                                return;
                            }
                            else if (activeInfo.retcode == "-8")
                            {
                                ConnectState = ServerConnectState.Fail;
                                Describe = languageHelper.GetMutiLanguageText("ErrorDeviceID");
                                return;
                            }
                            else if (activeInfo.retcode == "-9")
                            {
                                ConnectState = ServerConnectState.Fail;
                                Describe = languageHelper.GetMutiLanguageText("ErrorDeviceIDCheckMIFIFailed");
                                return;
                            }
                            else if (activeInfo.retcode != "1" && activeInfo.retcode != "2")
                            {
                                ConnectState = ServerConnectState.Fail;
                                Describe = languageHelper.GetMutiLanguageText("ErrorActive");
                                return;
                            }
                            // InitComplete is published before blocking on _waitSaveDocHandle with
                            // no timeout. The worker stays here until that handle is set from
                            // outside this method.
                            ConnectState = ServerConnectState.InitComplete;
                            _waitSaveDocHandle.WaitOne();

                            // MIFI cards stop after activation. A restart-computer popup is
                            // queued, and the state becomes ConnectFail without connecting APN2 or
                            // reaching the heartbeat.
                            if (Global.MyCardType == CardType.MIFI)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("MobilMessageRestartComputer"), 4);
                                    new PopupWindow(view, false, true) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                return;
                            }

                            // With isOpen set, ConnectAPN2 calls OpenInternet for postpaid cards
                            // before connecting. It queues its work and returns, so this thread
                            // goes on to the UI setup and heartbeat below while APN2 connects on a
                            // pool thread.
                            ConnectAPN2(true, true);
                        }
                        else
                        {
                            LogHelper.WriteLog("判断当前服务器状态");
                            // For an active service, a nacid of apn1 (compared lower-cased) is
                            // treated as a traffic problem: ConnectFail plus the
                            // TrafficPromptError popup. The thread still goes on to the UI setup
                            // and heartbeat below.
                            if (serviceInfo.nacid.ToLower() == "apn1")
                            {
                                LogHelper.WriteLog("自动连接APN2");
                                ConnectState = ServerConnectState.ConnectFail;
                                TrafficPromptError();
                            }
                            else
                            {
                                // Any other nacid moves straight to the plan refresh. For MIFI
                                // cards the public APN is reconnected first if it dropped, and a
                                // failed reconnect skips the refresh.
                                LoadingDescribe = languageHelper.GetMutiLanguageText("GetinetaccessserviceplanInfo");
                                LoadingState = LoadingState.Complete;
                                bool isCorrectState = true;
                                if (Global.MyCardType == CardType.MIFI)
                                {
                                    if (!apnHelper.APNIsConnect())
                                    {
                                        // Clearing isConnectShowed lets this connect queue its
                                        // failure popup, unlike the silent connects earlier in
                                        // Init.
                                        isConnectShowed = false;
                                        if (!ConnectAPN(InstanceBridge.Instance.PublicApn))
                                        {
                                            isCorrectState = false;
                                            ConnectState = ServerConnectState.ConnectFail;
                                        }
                                    }
                                }
                                if (isCorrectState)
                                    RefreshInetAccessServicePlanView();
                            }

                        }
                        // Reached whenever the status code was 1 and no branch above returned. If
                        // the current window hosts a MainPageView, its service-info tab is
                        // selected, and a new floating flow-ball window is created.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            var window = Global.CurrentWindow as PopupWindow;
                            if (window != null)
                            {
                                var tabMain = window.viewMain.Child as MainPageView;
                                if (tabMain != null)
                                {
                                    tabMain.cbxShow.IsChecked = true;
                                    tabMain.rbServiceInfo.IsChecked = true;
                                    tabMain.RbServiceInfo_Click(null, null);
                                }
                            }
                            FlowBallView flowBallView = new FlowBallView();
                            // Global.FlowBallWindow is replaced with this new window. It is shown
                            // only when LoginUser.IsShowFlowBall is set.
                            Global.FlowBallWindow = new PopupWindow(flowBallView, true, true);
                            if (InstanceBridge.Instance.LoginUser.IsShowFlowBall && !Global.FlowBallWindow.IsVisible)
                            {
                                Global.FlowBallWindow.Show();
                            }
                        }));
                        // ExecuteHeartbeat loops with no exit, so this background thread stays
                        // there for the rest of the process.
                        ExecuteHeartbeat();
                    }
                    //用户未注册
                    else if (serviceInfo.retcode == "-6")
                    {
                        // A -6 status reply marks AppState LoginOut, so the next Init runs the
                        // logout branch. The page shows UserWeiHu with the binding-error text.
                        Global.AppState = AppState.LoginOut;
                        ConnectState = ServerConnectState.UserWeiHu;
                        Describe = languageHelper.GetMutiLanguageText("ErrorEvritraID");
                        return;
                    }
                    else if (serviceInfo.retcode == "-2")
                    {
                        // The -2 status reply reloads the user name and token, then fails with the
                        // user-information text.
                        GetUserInfo();
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("ErrorUserInformationCheckFailed");
                        return;
                    }
                    else if (serviceInfo.retcode == "-1")
                    {
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("ErrorSIMCheckFailed");
                        return;
                    }
                    else if (serviceInfo.retcode == "-3" || serviceInfo.retcode == "-4")
                    {
                        // -3 and -4 share one text. -5, -7, -8 and -9 follow with their own texts,
                        // and any other code other than 1 gets ErrorGetStatus.
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("GetinetaccessserviceplanError");
                        return;
                    }
                    else if (serviceInfo.retcode == "-5")
                    {
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("UpdateNewVersion");
                        return;
                    }
                    else if (serviceInfo.retcode == "-7")
                    {
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("ErrorICCID");
                        return;
                    }
                    else if (serviceInfo.retcode == "-8")
                    {
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("ErrorDeviceID");
                        return;
                    }
                    else if (serviceInfo.retcode == "-9")
                    {
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("ErrorDeviceIDCheckMIFIFailed");
                        return;
                    }
                    else if (serviceInfo.retcode != "1")
                    {
                        ConnectState = ServerConnectState.Fail;
                        Describe = languageHelper.GetMutiLanguageText("ErrorGetStatus");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the startup sequence ends as Fail with ErrorGetStatus, and
                    // its message goes only to the log. This includes a failed parse, a null field
                    // or a failed call.
                    LogHelper.WriteLog("获取服务初始化异常:" + ex.Message);
                    ConnectState = ServerConnectState.Fail;
                    Describe = languageHelper.GetMutiLanguageText("ErrorGetStatus");
                    return;
                }
            };
            // IsBackground lets the process exit while this thread is blocked on a handle or
            // looping in the heartbeat.
            new Thread(starter) { IsBackground = true }.Start();
        }

        private void Instance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only ConnectState changes matter. Nothing happens until Global.MyTimer exists; after
            // that, Success starts the timer and every other state stops it.
            if (e.PropertyName == "ConnectState")
            {
                if (Global.MyTimer == null)
                    return;
                if (ConnectState == ServerConnectState.Success)
                {
                    Global.MyTimer.Start();
                }
                else
                {
                    Global.MyTimer.Stop();
                }
            }
        }

        /// <summary>
        /// 执行心跳
        /// </summary>
        public void ExecuteHeartbeat()
        {
            // Sets AppState to Normal, then repeats one pass every 3000 ms with no exit. Each pass
            // updates SignalStrength and CurrentSignalModel and marks ConnectFail if the APN has
            // dropped. Once count has reached 60 on a pass with a signal, it runs Heartbeat. Since
            // count grows once per pass, that is about every 180 seconds.
            Global.AppState = AppState.Normal;
            while (true)
            {
                //信号强度兼容
                int currentSignalStrength = apnHelper.simMobileBroadbandObject.GetSignalStrengthDevice();
                // A zero reading is shown only after three zeros in a row; any non-zero reading is
                // shown at once and resets the counter. With readings 20, 0, 0 the page keeps
                // showing 20, and a third 0 shows 0.
                if (currentSignalStrength != 0)
                {
                    SignalCount = 0;
                    SignalStrength = currentSignalStrength;
                }
                else
                {
                    SignalCount++;
                    if (SignalCount > 2)
                    {
                        SignalStrength = currentSignalStrength;
                        SignalCount = 0;
                    }
                }

                //APN已断开，改变状态
                if (!apnHelper.APNIsConnect())
                {
                    // A dropped APN forces SignalStrength to 0 regardless of the debounce, which
                    // blanks the model text below. The tip and ConnectFail are applied only when
                    // the state is not already ConnectFail or None, so a lasting drop is reported
                    // once.
                    SignalStrength = 0;
                    LogHelper.WriteLog("心跳中判断未连接");
                    LogHelper.WriteLog("心跳中判断状态:" + ConnectState.ToString());
                    if (ConnectState != ServerConnectState.ConnectFail && ConnectState != ServerConnectState.None)
                    {
                        ShowErrorTip();
                        ConnectState = ServerConnectState.ConnectFail;
                        ThreadStart starter = delegate
                        {
                            LogHelper.WriteLog("心跳中执行close");
                        };
                        new Thread(starter) { IsBackground = true }.Start();
                    }

                }


                LogHelper.WriteLog("信号强度:" + SignalStrength.ToString());

                // Both 0 and 99 mean no usable signal: the model text is cleared and the Heartbeat
                // check is skipped for this pass. count still grows, so the next pass with a
                // signal runs Heartbeat once 60 is passed.
                if (SignalStrength == 0 || SignalStrength == 99)
                {
                    CurrentSignalModel = string.Empty;
                }
                else
                {
                    MBN_SIGNAL_DATA_CLASS currentSignalClass = apnHelper.simMobileBroadbandObject.GetCurrentSignalDataClass();
                    LogHelper.WriteLog("信号模式:" + currentSignalClass.ToString());
                    // UMTS, HSDPA and HSUPA show 3G, CUSTOM shows H+ and LTE shows 4G. Every other
                    // data class falls to 2G.
                    switch (currentSignalClass)
                    {
                        case MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_UMTS:
                        case MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_HSDPA:
                        case MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_HSUPA:
                            CurrentSignalModel = "3G";
                            break;
                        case MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_CUSTOM:
                            CurrentSignalModel = "H+";
                            break;
                        case MBN_SIGNAL_DATA_CLASS.MBN_SIGNAL_DATA_CLASS_LTE:
                            CurrentSignalModel = "4G";
                            break;
                        default:
                            CurrentSignalModel = "2G";
                            break;
                    }

                    // The check comes before the increment below. ConnectAPN2 setting count to 60
                    // therefore triggers Heartbeat on the very next pass with a signal.
                    if (count >= 60)
                    {
                        count = 0;
                        Heartbeat();
                    }
                }
                count++;
                // The 3000 ms pause sets both the signal polling rate and the Heartbeat period, 60
                // × 3 s = 180 s.
                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// 进行心跳
        /// </summary>
        public void Heartbeat()
        {
            // Skipped while ConnectState is None, which ConnectAPN2 and DisconnectAPN2 set while
            // they work. A dropped APN shows the tip and sets ConnectFail without calling the
            // server.
            if (ConnectState == ServerConnectState.None)
                return;
            if (!apnHelper.APNIsConnect())
            {
                ShowErrorTip();
                LogHelper.WriteLog("心跳断网时显示连接状态");
                ConnectState = ServerConnectState.ConnectFail;
                return;
            }
            // Unlike the other web calls, the alive check sends only the ICCID and the cut
            // DeviceID, with no token.
            AliveCheckInfo aliveCheck = WebSyncHelper.AliveCheck(InstanceBridge.Instance.ICCID, InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2));
            // A null reply or any retcode other than 1 ends the heartbeat silently, which also
            // skips the preferential version check.
            if (aliveCheck == null || aliveCheck.retcode != "1")
            {
                return;
            }
            // A warning needs both a title and content. Then the recharge fields are filled,
            // LiuliangState becomes LiuLiangRemind and the plan view is refreshed, subject to that
            // method's own guards.
            if (!String.IsNullOrEmpty(aliveCheck.warning.title) && !String.IsNullOrEmpty(aliveCheck.warning.content))
            {
                LiuliangState = ServerConnectState.LiuLiangRemind;
                RechargeTitle = aliveCheck.warning.title;
                RechargeContent = aliveCheck.warning.content;
                // The token and ICCID are appended as the st and iccid query parameters. An action
                // value A becomes A?st=<token>&iccid=<ICCID>.
                RechargeUrl = aliveCheck.warning.action + string.Format("?st={0}&iccid={1}", InstanceBridge.Instance.LoginUser.Token, InstanceBridge.Instance.ICCID);
                if (!String.IsNullOrEmpty(aliveCheck.warning.actionName))
                {
                    // Split on '/' yields at least one element even for a string without '/', so
                    // the index 0 case is always present.
                    string[] nameSplit = aliveCheck.warning.actionName.Split('/');
                    if (nameSplit.Length == 1)
                    {
                        RechargeName = nameSplit[0];
                    }
                    else
                    {
                        RechargeName = nameSplit[1];
                    }
                }
                RefreshInetAccessServicePlanView();
            }

            try
            {
                // Versions are compared numerically as doubles: '2.5' is newer than '2.25', so the
                // update runs. A missing or unparsable local version throws and is only logged by
                // the catch.
                if (aliveCheck.version != null)
                {
                    if (double.Parse(aliveCheck.version) > double.Parse(InstanceBridge.Instance.PreferentialVersion))
                    {
                        PreferentialManage.UpdatePreferentialInfo();
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("心跳更新特惠更新异常：" + ex.Message);
            }
        }

        public bool UpDataPreferentialPicture()
        {
            // Passes Global.ImagePath to PreferentialManage and returns its result unchanged.
            return PreferentialManage.UpDataPreferentialPicture(Global.ImagePath);
        }

        /// <summary>
        /// 连接APN2
        /// </summary>
        /// <param name="isOpen">调用Open接口</param>
        public void ConnectAPN2(bool isOpen = false, bool isRepeat = false)
        {
            // Does nothing while IsTrafficError is set, that is, from the moment a traffic or
            // final connect-failure popup is queued until it is closed. Otherwise the work runs on
            // a pool thread and the method returns at once.
            if (!IsTrafficError)
            {
                ThreadPool.QueueUserWorkItem((action) =>
                {
                    try
                    {
                        LogHelper.WriteLog("开始连接APN2");
                        // Both popup flags are cleared so that failures on this attempt can report
                        // again, and ConnectState None makes Heartbeat stand aside meanwhile.
                        isWarnShowed = false;
                        isConnectShowed = false;
                        ConnectState = ServerConnectState.None;
                        Describe = "";
                        // Open is called only for POSTPAID cards and only when isOpen is set. A
                        // false result stops here with ConnectFail; any popup has already been
                        // queued by OpenInternet.
                        if (isOpen && Global.MyCardType == CardType.POSTPAID)
                        {
                            LoadingState = LoadingState.Loading;
                            LoadingDescribe = languageHelper.GetMutiLanguageText("OpeninternetInfo");
                            if (!OpenInternet())
                            {
                                LogHelper.WriteLog("Open接口返回为false时显示连接状态");
                                ConnectState = ServerConnectState.ConnectFail;
                                return;
                            }
                        }
                        LoadingState = LoadingState.Loading;
                        LoadingDescribe = languageHelper.GetMutiLanguageText("Get service status");
                        // A failed connect here may already have queued a popup in ConnectAPN,
                        // since isConnectShowed was just cleared. ShowErrorTip adds the
                        // disconnected tip on top of it.
                        if (!ConnectAPN(InstanceBridge.Instance.PublicApn))
                        {
                            ShowErrorTip();
                            ConnectState = ServerConnectState.ConnectFail;
                            return;
                        }
                        LoadingDescribe = languageHelper.GetMutiLanguageText("GetinetaccessserviceplanInfo");
                        //获取服务状态
                        ServiceStatusInfo serviceInfo = WebSyncHelper.GetServiceStatusInfo(InstanceBridge.Instance.ICCID, InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token);
                        // With a null status reply, the public APN is reconnected if it dropped
                        // and a modal Unavailable4GInternetService popup is queued. Unlike Init,
                        // this path reports through popups rather than Describe.
                        if (serviceInfo == null)
                        {
                            if (!apnHelper.APNIsConnect())
                            {
                                ConnectAPN(InstanceBridge.Instance.PublicApn);
                            }
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("Unavailable4GInternetService"), 1);
                                new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                            }));
                            ConnectState = ServerConnectState.ConnectFail;
                            return;
                        }
                        if (serviceInfo.retcode == "1")
                        {
                            // Success needs retcode 1 and a nacid other than apn1 (lower-cased).
                            // apn1 gives the traffic prompt, which also blocks further ConnectAPN2
                            // calls until it is closed.
                            if (serviceInfo.nacid.ToLower() == "apn1")
                            {
                                ConnectState = ServerConnectState.ConnectFail;
                                TrafficPromptError();
                                return;
                            }
                        }
                        else if (serviceInfo.retcode == "-6")
                        {
                            // -6 hands off to UserAndSIMBindingError, which closes the window and
                            // restarts login on its own.
                            UserAndSIMBindingError();
                            ConnectState = ServerConnectState.ConnectFail;
                            return;
                        }
                        else if (serviceInfo.retcode == "-2")
                        {
                            // -2 reloads the user name and token before queuing its popup, like
                            // the other -2 branches.
                            GetUserInfo();
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorUserInformationCheckFailed"), 1);
                                new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                            }));
                            ConnectState = ServerConnectState.ConnectFail;
                            return;
                        }
                        else if (serviceInfo.retcode == "-1")
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorSIMCheckFailed"), 1);
                                new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                            }));
                            ConnectState = ServerConnectState.ConnectFail;
                            return;
                        }
                        else if (serviceInfo.retcode == "-3" || serviceInfo.retcode == "-4")
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("GetinetaccessserviceplanError"), 1);
                                new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                            }));
                            ConnectState = ServerConnectState.ConnectFail;
                            return;
                        }
                        else if (serviceInfo.retcode == "-5")
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("UpdateNewVersion"), 1);
                                new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                            }));
                            ConnectState = ServerConnectState.ConnectFail;
                            return;
                        }
                        else if (serviceInfo.retcode == "-7")
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorICCID"), 1);
                                new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                            }));
                            ConnectState = ServerConnectState.ConnectFail;
                            return;
                        }
                        else if (serviceInfo.retcode == "-8")
                        {
                            // -8 and -9 set ConnectFail before queuing their popup; the other
                            // branches set it after.
                            ConnectState = ServerConnectState.ConnectFail;
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorDeviceID"), 1);
                                new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                            }));
                            return;
                        }
                        else if (serviceInfo.retcode == "-9")
                        {
                            ConnectState = ServerConnectState.ConnectFail;
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorDeviceIDCheckMIFIFailed"), 1);
                                new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                            }));
                            return;
                        }
                        else if (serviceInfo.retcode != "1")
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorGetStatus"), 1);
                                new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                            }));
                            ConnectState = ServerConnectState.ConnectFail;
                            return;
                        }
                        LogHelper.WriteLog("APN2连接成功");
                        // LoadingState Complete and the plan refresh decide the final
                        // ConnectState. ConnectAPN2 itself never sets Success.
                        LoadingState = LoadingState.Complete;
                        RefreshInetAccessServicePlanView();
                        // count = 60 makes the next ExecuteHeartbeat pass with a signal call
                        // Heartbeat at once instead of waiting up to 180 seconds. Global.IsConnect
                        // is raised for code outside this method.
                        count = 60;
                        Global.IsConnect = true;
                    }
                    catch (Exception ex)
                    {
                        // Any exception during the APN2 sequence is logged and ends as
                        // ConnectFail, with no popup.
                        LogHelper.WriteLog("连接APN2异常时显示连接状态");
                        LogHelper.WriteLog(ex.Message);
                        ConnectState = ServerConnectState.ConnectFail;
                        return;
                    }
                });


            }
        }

        /// <summary>
        /// 断APN2
        /// </summary>
        public void DisconnectAPN2()
        {
            // Runs on a pool thread. LiuliangState goes to ConnectFail and ConnectState to None,
            // which also makes Heartbeat skip. The APN is then disconnected, waiting up to three
            // seconds for the callback, and ConnectState ends as ConnectFail whether or not the
            // disconnect worked.
            ThreadPool.QueueUserWorkItem((action) =>
            {
                try
                {
                    LiuliangState = ServerConnectState.ConnectFail;
                    ConnectState = ServerConnectState.None;
                    Describe = "";
                    LoadingDescribe = languageHelper.GetMutiLanguageText("Disconnecting");
                    DisConnectAPN();
                    LogHelper.WriteLog("断开APN2时显示连接状态");
                    ConnectState = ServerConnectState.ConnectFail;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("断开APN2异常时显示连接状态");
                    LogHelper.WriteLog(ex.Message);
                    ConnectState = ServerConnectState.ConnectFail;
                }

            });
        }

        /// <summary>
        /// 连接APN
        /// </summary>
        /// <returns></returns>
        public bool ConnectAPN(ApnInfo apn)
        {
            // Tries up to three times. Each try disconnects any current connection, pauses one
            // second, marks OnConnecting and starts a connect. A start that reports ERROR_OK is
            // never retried: after the waits below, the method returns whether the APN is up.
            // Start failures sleep three seconds and retry, so three failures take about 1+3+1+3+1
            // = 9 s plus library time before returning false.
            int i = 0;
            MBN_CONNECT_ERROR_CODE resConnect;
            string strError = string.Empty;
            while (i < 3)
            {
                DisConnectAPN();
                Thread.Sleep(1000);
                Global.ApnConnectState = ApnConnectState.OnConnecting;
                // A fresh handle per try means only a callback for this try can release the wait
                // below. The callback resets ApnConnectState to Def before setting the handle.
                _waitConnectHandle = new AutoResetEvent(false);
                resConnect = apnHelper.ConnectAPN(apn);
                LogHelper.WriteLog("resConnect:" + resConnect.ToString());
                if (resConnect != MBN_CONNECT_ERROR_CODE.ERROR_OK)
                {
                    // Errors are mapped to text only after the third failed start.
                    // NO_DEVICE_SUPPORT, INITIALIZE_FAILURE and any unlisted code all share
                    // ErrorInitialize4GCard.
                    if (i == 2)
                    {
                        switch (resConnect)
                        {
                            case MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_NOT_SUPPORTED:
                                strError = languageHelper.GetMutiLanguageText("ErrorNotSupportSKU");
                                break;
                            case MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_NO_DEVICE_SUPPORT:
                                strError = languageHelper.GetMutiLanguageText("ErrorInitialize4GCard");
                                break;
                            case MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_SIM_NOT_INSERTED:
                                strError = languageHelper.GetMutiLanguageText("ErrorCheck4GCard");
                                break;
                            case MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_BAD_SIM:
                                strError = languageHelper.GetMutiLanguageText("Error4GCardCannotbeused");
                                break;
                            case MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_READ_FAILURE:
                                strError = languageHelper.GetMutiLanguageText("ErrorNetworkConfigFile");
                                break;
                            case MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_INITIALIZE_FAILURE:
                                strError = languageHelper.GetMutiLanguageText("ErrorInitialize4GCard");
                                break;
                            case MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_SET_FAILURE:
                                strError = languageHelper.GetMutiLanguageText("ErrorServiceWwanSvc");
                                break;
                            default:
                                strError = languageHelper.GetMutiLanguageText("ErrorInitialize4GCard");
                                break;
                        }
                        LogHelper.WriteLog("连接APN异常时显示连接状态");
                        LogHelper.WriteLog("apn:" + apn.APN);
                        LogHelper.WriteLog("strError:" + strError);
                        // While this flag is true, ConnectAPN2 and the plan refresh do nothing.
                        // The queued popup action clears it after its ShowDialog returns.
                        IsTrafficError = true;
                        // isConnectShowed limits this popup to one showing. Init sets it to true
                        // before its startup connects, which keeps them silent (they return false
                        // with no popup), and ConnectAPN2 clears it so its own connect can report.
                        if (!isConnectShowed)
                        {
                            isConnectShowed = true;
                            // A missing SIM on a MIFI card gets its own mobile text and popup type
                            // instead of strError.
                            if (resConnect == MBN_CONNECT_ERROR_CODE.SIMMobileBroadbandLibrary_MBN_SIM_NOT_INSERTED && Global.MyCardType == CardType.MIFI)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("MobilErrorCheck4GCard"), 5);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                    IsTrafficError = false;
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                return false;
                            }
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                PopupView view = new PopupView(strError, 1);
                                new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                IsTrafficError = false;
                            }));
                            ConnectState = ServerConnectState.ConnectFail;
                            return false;
                        }
                        // No popup is queued, so nothing else would clear the flag.
                        IsTrafficError = false;
                        return false;
                    }
                    else
                    {
                        Thread.Sleep(3000);
                    }
                }
                else
                {
                    // WaitOne returns when the callback fires or after 5000 ms, whichever comes
                    // first. The fixed 5000 ms sleep follows either way, so a successful connect
                    // takes at least six seconds from the start of the try.
                    _waitConnectHandle.WaitOne(5000);
                    Thread.Sleep(5000);
                    // A connect that reported ERROR_OK but is not up after the waits returns false
                    // at once, with no retry and no popup.
                    if (!apnHelper.APNIsConnect())
                    {
                        return false;
                    }
                    else
                    {
                        break;
                    }
                }
                i++;
            }

            // Reached only through the break after a confirmed connection, because the third
            // failed start returns from inside the loop.
            return true;
        }

        /// <summary>
        /// 断开APN
        /// </summary>
        public void DisConnectAPN()
        {
            // Acts only when the APN is connected. It marks OnDisConnecting so the callback
            // releases the fresh handle, then waits at most 3000 ms. When not connected it returns
            // immediately without touching the state.
            if (apnHelper.APNIsConnect())
            {
                _waitDisConnectHandle = new AutoResetEvent(false);
                Global.ApnConnectState = ApnConnectState.OnDisConnecting;
                apnHelper.DisconnectAPN();
                _waitDisConnectHandle.WaitOne(3000);
            }
        }

        /// <summary>
        /// Open接口
        /// </summary>
        /// <returns></returns>
        public bool OpenInternet()
        {
            // The server's open call is bracketed like a disconnect: a fresh handle and
            // OnDisConnecting before it, then a wait of up to ten seconds that a disconnect
            // callback can end early, then Def. A null reply falls through and returns true.
            _waitDisConnectHandle = new AutoResetEvent(false);
            Global.ApnConnectState = ApnConnectState.OnDisConnecting;
            ServiceStatusInfo openInfo = WebSyncHelper.OpenInternet(InstanceBridge.Instance.ICCID, InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token);
            _waitDisConnectHandle.WaitOne(10000);
            Global.ApnConnectState = ApnConnectState.Def;
            if (openInfo != null)
            {
                // Retcodes 1 and -11 are both treated as success and go on to the balance and
                // expiry checks. Every other code returns false, usually after queuing a popup.
                if (openInfo.retcode == "1" || openInfo.retcode == "-11")
                {
                    #region 判断欠费
                    // dataRemaining is parsed as a double with the current culture, and exactly 0
                    // means no data left. The popup is queued once per isWarnShowed cycle and only
                    // when the main window owns no other window. ConnectState becomes ConnectFail
                    // inside that UI action.
                    if (double.Parse(openInfo.dataRemaining) == 0)
                    {
                        if (!isWarnShowed)
                        {
                            isWarnShowed = true;
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                LogHelper.WriteLog("open返回无流量时显示连接状态");
                                ConnectState = ServerConnectState.ConnectFail;
                                if (!IsShowRightBottomWindow())
                                {
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("TrafficFinnishInfo"), 3);
                                    new PopupWindow(view, true, false) { Owner = System.Windows.Application.Current.MainWindow }.Show();
                                }

                            }));
                        }
                        return false;
                    }
                    #endregion

                    #region 判断是否过期
                    else if (!String.IsNullOrEmpty(openInfo.expirationDate))
                    {
                        // Expiry is judged against the server's now, not the local clock, and both
                        // strings are parsed with the current culture. If expirationDate is one
                        // hour before now, the span is -1 h, Ticks is negative and Open fails.
                        // Equal times count as still valid.
                        TimeSpan surplusDays = new TimeSpan();
                        DateTime time2 = DateTime.Parse(openInfo.expirationDate, CultureInfo.CurrentCulture);
                        DateTime time1 = DateTime.Parse(openInfo.now);
                        surplusDays = time2 - time1;
                        if (surplusDays.Ticks < 0)
                        {
                            LogHelper.WriteLog("open返回已过期时显示连接状态");
                            // ConnectFail is set here on the worker thread even when the popup is
                            // suppressed, and again inside the popup action.
                            ConnectState = ServerConnectState.ConnectFail;
                            if (!isWarnShowed)
                            {
                                isWarnShowed = true;
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    ConnectState = ServerConnectState.ConnectFail;
                                    if (!IsShowRightBottomWindow())
                                    {
                                        PopupView view = new PopupView(languageHelper.GetMutiLanguageText("TrafficIsDueInfo"), 3);
                                        new PopupWindow(view, true, false) { Owner = System.Windows.Application.Current.MainWindow }.Show();
                                    }
                                }));

                            }
                            return false;
                        }
                        else
                            return true;
                    }
                    #endregion
                    else
                        return true;
                }
                else if (openInfo.retcode == "-6")
                {
                    // -6 hands off to UserAndSIMBindingError, which restarts login, and Open
                    // returns false.
                    UserAndSIMBindingError();
                    return false;
                }
                else if (openInfo.retcode == "-2")
                {
                    GetUserInfo();
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorUserInformationCheckFailed"), 1);
                        new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                    }));
                    return false;
                }
                else if (openInfo.retcode == "-1")
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorSIMCheckFailed"), 1);
                        new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                    }));
                    return false;
                }
                else if (openInfo.retcode == "-3" || openInfo.retcode == "-4")
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        PopupView view = new PopupView(languageHelper.GetMutiLanguageText("GetinetaccessserviceplanError"), 1);
                        new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                    }));
                    return false;
                }
                else if (openInfo.retcode == "-5")
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        PopupView view = new PopupView(languageHelper.GetMutiLanguageText("UpdateNewVersion"), 1);
                        new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                    }));
                    return false;
                }
                else if (openInfo.retcode == "-7")
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorICCID"), 1);
                        new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                    }));
                    return false;
                }
                else if (openInfo.retcode != "1")
                {

                    // Any code not matched above lands here, including -8 and -9, which have no
                    // own case in this method; all get ErrorOpenInternet.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorOpenInternet"), 1);
                        new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();

                    }));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Close接口
        /// </summary>
        /// <returns></returns>
        public bool CloseInternet(bool IsWaitDisConnect = false)
        {
            // With IsWaitDisConnect set, the call is bracketed like OpenInternet: a fresh handle,
            // OnDisConnecting, then a wait of up to 10000 ms and a reset to Def. Without it, only
            // the server reply is used. True requires a non-null reply with retcode 1.
            if (IsWaitDisConnect)
            {
                _waitDisConnectHandle = new AutoResetEvent(false);
                Global.ApnConnectState = ApnConnectState.OnDisConnecting;
            }

            ServiceStatusInfo closeInfo = WebSyncHelper.CloseInternet(InstanceBridge.Instance.ICCID, InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token);
            if (IsWaitDisConnect)
            {
                _waitDisConnectHandle.WaitOne(10000);
                Global.ApnConnectState = ApnConnectState.Def;
            }
            if (closeInfo != null && closeInfo.retcode == "1")
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Number of ExecuteHeartbeat passes since the last Heartbeat. ConnectAPN2 sets it to 60 to
        /// force an early Heartbeat.
        /// </summary>
        private int count = 0;
        /// <summary>
        /// Number of consecutive zero signal readings, used to debounce a zero before it is shown.
        /// </summary>
        int SignalCount = 0;

        /// <summary>
        /// 刷新流量显示
        /// </summary>
        public void RefreshInetAccessServicePlanView()
        {

            // Skipped while IsTrafficError is set. IsAccessPlan lets one refresh run at a time: it
            // is set before the thread starts and cleared on each return and at the end of both
            // try blocks. The thread starts the plan animation, queries the plan by card type,
            // fills the display properties, decides ConnectState and finally stops the animation.
            if (!IsTrafficError)
            {
                if (!IsAccessPlan)
                {
                    IsAccessPlan = true;

                    ThreadStart starter = delegate
                    {
                        // The queued actions capture this variable. Because they run in order on
                        // the dispatcher at Normal priority, the Stop calls queued later see the
                        // view's storyboard assigned below, or this empty one if no main page is
                        // hosted.
                        Storyboard checkPlanStoryboard = new Storyboard();   //酷炫的动画
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
                        {
                            var window = Global.CurrentWindow as PopupWindow;
                            if (window != null)
                            {
                                var tabMain = window.viewMain.Child as MainPageView;
                                if (tabMain != null)
                                {
                                    checkPlanStoryboard = tabMain.Resources["CheckPlanStoryboard"] as Storyboard;
                                    checkPlanStoryboard.Begin();
                                }
                            }
                        }));

                        // Starts as the local time. It is replaced by the server timestamp when
                        // the plan has an expiration date, and is used in the flow reminder text.
                        DateTime nowDateTime = DateTime.Now;
                        // POSTPAID cards read the access plan. All other card types read packet
                        // flow, whose reply uses retCode and different field names.
                        if (Global.MyCardType == CardType.POSTPAID)
                        {
                            InetAccessServicePlanInfo inetAccessServicePlan = WebSyncHelper.GetInetAccessServicePlan(InstanceBridge.Instance.ICCID, InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token);
                            // Each failure below stops the animation, queues a modal popup, sets
                            // ConnectFail and clears IsAccessPlan before returning. The one
                            // exception is -6, which hands off to UserAndSIMBindingError without a
                            // popup of its own.
                            if (inetAccessServicePlan == null)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("Unavailable4GInternetService"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retcode == "-2")
                            {
                                GetUserInfo();
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorUserInformationCheckFailed"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retcode == "-6")
                            {
                                UserAndSIMBindingError();
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retcode == "-1")
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorSIMCheckFailed"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retcode == "-3" || inetAccessServicePlan.retcode == "-4")
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("GetinetaccessserviceplanError"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retcode == "-5")
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("UpdateNewVersion"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retcode == "-7")
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorICCID"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retcode != "1")
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorGetStatus"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            try
                            {
                                LogHelper.WriteLog("inetAccessServicePlan.capacity:" + inetAccessServicePlan.capacity);
                                // Capacity keeps its previous value when the reply's capacity is
                                // empty. "12.34" becomes 12.3 after rounding to one decimal.
                                if (!String.IsNullOrEmpty(inetAccessServicePlan.capacity))
                                    Capacity = Math.Round(double.Parse(inetAccessServicePlan.capacity), 1);
                                TimeSpan surplusDays = new TimeSpan();
                                if (inetAccessServicePlan != null && inetAccessServicePlan.expirationDate != null)
                                {
                                    // With an expiration date, Serviceinfo1 and ExpiryTime show
                                    // the server timestamp, Serviceinfo2 puts Capacity into %s,
                                    // and Serviceinfo3 puts dataRemaining into %s and appends the
                                    // expiry day. Without one, fixed no-expiry texts are shown and
                                    // surplusDays stays zero, which the expiry check treats as not
                                    // expired.
                                    DateTime time = DateTime.Parse(inetAccessServicePlan.expirationDate, CultureInfo.CurrentCulture);
                                    ExpirationDate = time.ToString("yyyy-MM-dd HH:mm");
                                    double dataRemaining = Math.Round(double.Parse(inetAccessServicePlan.dataRemaining), 1);
                                    nowDateTime = DateTime.Parse(inetAccessServicePlan.timestamp);
                                    Serviceinfo1 = languageHelper.GetMutiLanguageText("Upto") + " " + nowDateTime.ToString("yyyy-MM-dd HH:mm");
                                    ExpiryTime = languageHelper.GetMutiLanguageText("Upto") + " " + nowDateTime.ToString("yyyy-MM-dd HH:mm");
                                    Serviceinfo2 = languageHelper.GetMutiLanguageText("RemainingTraffic").Replace("%s", Capacity.ToString());
                                    Serviceinfo3 = languageHelper.GetMutiLanguageText("ExpiryDate").Replace("%s", dataRemaining.ToString()) + time.ToString("yyyy-MM-dd");

                                    DateTime time2 = DateTime.Parse(inetAccessServicePlan.expirationDate, CultureInfo.CurrentCulture);
                                    // The remaining time is the expiry minus the server timestamp.
                                    // A negative span means the plan has expired.
                                    surplusDays = time2 - nowDateTime;
                                    LogHelper.WriteLog("inetAccessServicePlan.capacity:" + inetAccessServicePlan.capacity);
                                    if (!String.IsNullOrEmpty(inetAccessServicePlan.capacity))
                                        Capacity = Math.Round(double.Parse(inetAccessServicePlan.capacity), 1);
                                }
                                else
                                {
                                    ExpirationDate = languageHelper.GetMutiLanguageText("NoExpiryDate");
                                    Serviceinfo1 = "";
                                    Serviceinfo2 = languageHelper.GetMutiLanguageText("NoServiceInfo");
                                    Serviceinfo3 = "";
                                }
                                // The checks run in order: zero Capacity gives FlowOff, then
                                // ConnectFail when the queued action runs. A negative remaining
                                // time gives ConnectFail. Otherwise Global.CurrentIsApn1 decides
                                // between ConnectFail and Success, the only state that starts
                                // Global.MyTimer.
                                if (Capacity == 0)
                                {
                                    ConnectState = ServerConnectState.FlowOff;
                                    if (!isWarnShowed)
                                    {
                                        isWarnShowed = true;
                                        // The warning popup is queued once per isWarnShowed cycle
                                        // and shown non-modally only when the main window owns no
                                        // other window.
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                        {
                                            LogHelper.WriteLog("查询资费流量已用完时显示连接状态");
                                            ConnectState = ServerConnectState.ConnectFail;
                                            if (!IsShowRightBottomWindow())
                                            {
                                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("TrafficFinnishInfo"), 3);
                                                new PopupWindow(view, true, false) { Owner = System.Windows.Application.Current.MainWindow }.Show();
                                            }
                                        }));

                                    }
                                }
                                else if (surplusDays.Ticks < 0)
                                {
                                    LogHelper.WriteLog("查询资费已过期时显示连接状态");
                                    ConnectState = ServerConnectState.ConnectFail;
                                    if (!isWarnShowed)
                                    {
                                        isWarnShowed = true;
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                        {
                                            ConnectState = ServerConnectState.ConnectFail;
                                            if (!IsShowRightBottomWindow())
                                            {
                                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("TrafficIsDueInfo"), 3);
                                                new PopupWindow(view, true, false) { Owner = System.Windows.Application.Current.MainWindow }.Show();
                                            }
                                        }));

                                    }
                                }
                                else if (Global.CurrentIsApn1)
                                {
                                    LogHelper.WriteLog("Global.CurrentIsApn1为false时显示连接状态");
                                    ConnectState = ServerConnectState.ConnectFail;
                                }
                                else if (!Global.CurrentIsApn1)
                                {
                                    ConnectState = ServerConnectState.Success;
                                    LogHelper.WriteLog("连接状态变为已连接");
                                    LoadingDescribe = "";
                                }
                                // The daily flow query runs after the state decision whatever its
                                // outcome, with an empty last argument. With FlowLimit 500 and
                                // flowSize "512.36", UsedCapacity becomes 512.4, which is at least
                                // 500. The reminder then fires once, because
                                // Global.IsRemindFlowLimit is cleared here.
                                DayFlowQueryInfo query = WebSyncHelper.dayFlowQuery(InstanceBridge.Instance.ICCID, InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token, "");
                                if (query != null && query.flowInfo != null && query.flowInfo.flowSize != null)
                                {
                                    UsedCapacity = Math.Round(double.Parse(query.flowInfo.flowSize), 1);
                                    if (InstanceBridge.Instance.LoginUser.FlowCeilingReminder)
                                    {
                                        if (UsedCapacity >= InstanceBridge.Instance.LoginUser.FlowLimit)
                                        {
                                            if (Global.IsRemindFlowLimit)
                                            {
                                                Global.IsRemindFlowLimit = false;
                                                FlowRemindState = ServerConnectState.FlowLimit;
                                                // The text joins 'Upto', the server time as HH:mm
                                                // and the 'Traffice Data info' template with %s
                                                // replaced by the rounded usage.
                                                FlowRemindContent = languageHelper.GetMutiLanguageText("Upto") + " " + nowDateTime.ToString("HH:mm") + languageHelper.GetMutiLanguageText("Traffice Data info").Replace("%s", UsedCapacity.ToString());
                                            }
                                        }
                                    }
                                }
                                IsAccessPlan = false;
                            }
                            catch (Exception ex)
                            {
                                // In the postpaid branch a parse failure only logs and clears
                                // IsAccessPlan, so ConnectState keeps its current value. The
                                // packet-flow catch sets ConnectFail instead.
                                LogHelper.WriteLog("获取流量信息异常" + ex.Message);
                                IsAccessPlan = false;
                            }
                        }
                        else
                        {
                            PacketFlowInfo inetAccessServicePlan = WebSyncHelper.PacketFlowQuery(InstanceBridge.Instance.ICCID, InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token);
                            // The failure chain mirrors the postpaid one, but tests retCode on the
                            // packet-flow reply.
                            if (inetAccessServicePlan == null)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("Unavailable4GInternetService"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retCode == "-2")
                            {
                                GetUserInfo();
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorUserInformationCheckFailed"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retCode == "-6")
                            {
                                UserAndSIMBindingError();
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retCode == "-1")
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorSIMCheckFailed"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retCode == "-3" || inetAccessServicePlan.retCode == "-4")
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("GetinetaccessserviceplanError"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retCode == "-5")
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("UpdateNewVersion"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retCode == "-7")
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorICCID"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            else if (inetAccessServicePlan.retCode != "1")
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    checkPlanStoryboard.Stop();
                                    PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorGetStatus"), 1);
                                    new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                                }));
                                ConnectState = ServerConnectState.ConnectFail;
                                IsAccessPlan = false;
                                return;
                            }
                            try
                            {
                                LogHelper.WriteLog("inetAccessServicePlan.capacity:" + inetAccessServicePlan.surplusCapacityFlow);
                                // The remaining flow comes from surplusCapacityFlow here, rounded
                                // to one decimal like the postpaid capacity.
                                if (!String.IsNullOrEmpty(inetAccessServicePlan.surplusCapacityFlow))
                                    Capacity = Math.Round(double.Parse(inetAccessServicePlan.surplusCapacityFlow), 1);
                                TimeSpan surplusDays = new TimeSpan();
                                if (inetAccessServicePlan != null && inetAccessServicePlan.expirationDate != null)
                                {
                                    DateTime time = DateTime.Parse(inetAccessServicePlan.expirationDate, CultureInfo.CurrentCulture);
                                    ExpirationDate = time.ToString("yyyy-MM-dd HH:mm");
                                    double dataRemaining = Math.Round(double.Parse(inetAccessServicePlan.surplusCapacityFlow), 1);
                                    nowDateTime = DateTime.Parse(inetAccessServicePlan.timestamp);
                                    string nowDateTimeStr = string.Empty;
                                    // A server timestamp at exactly midnight is shown as a date
                                    // only, yyyy-MM-dd. Any other time, such as 09:30, is shown as
                                    // yyyy-MM-dd 09:30.
                                    if (nowDateTime.Hour == 0 && nowDateTime.Minute == 0)
                                    {
                                        nowDateTimeStr = nowDateTime.ToString("yyyy-MM-dd");
                                    }
                                    else
                                    {
                                        nowDateTimeStr = nowDateTime.ToString("yyyy-MM-dd HH:mm");
                                    }
                                    Serviceinfo1 = languageHelper.GetMutiLanguageText("Traffic information") + ' ' + languageHelper.GetMutiLanguageText("Upto") + " " + nowDateTimeStr;
                                    ExpiryTime = languageHelper.GetMutiLanguageText("Upto") + ' ' + nowDateTimeStr;
                                    // The mobile template takes three placeholders: %s gets
                                    // availableFlow, %d gets usedFlow and %m gets
                                    // surplusCapacityFlow. These are the raw server strings, not
                                    // the rounded Capacity.
                                    Serviceinfo2 = languageHelper.GetMutiLanguageText("Traffic information mobile info").Replace("%s", inetAccessServicePlan.availableFlow).Replace("%d", inetAccessServicePlan.usedFlow).Replace("%m", inetAccessServicePlan.surplusCapacityFlow);
                                    // %s gets flowBaseSize and the expiry day is appended.
                                    Serviceinfo3 = languageHelper.GetMutiLanguageText("Traffic information mobile info2").Replace("%s", inetAccessServicePlan.flowBaseSize) + time.ToString("yyyy-MM-dd");
                                    DateTime time2 = DateTime.Parse(inetAccessServicePlan.expirationDate, CultureInfo.CurrentCulture);
                                    surplusDays = time2 - nowDateTime;
                                }
                                else
                                {
                                    ExpirationDate = languageHelper.GetMutiLanguageText("NoExpiryDate");
                                    Serviceinfo1 = "";
                                    Serviceinfo2 = languageHelper.GetMutiLanguageText("NoServiceInfo");
                                    Serviceinfo3 = "";
                                }
                                // The state decision matches the postpaid branch. This branch has
                                // no daily flow query or flow-limit reminder.
                                if (Capacity == 0)
                                {
                                    ConnectState = ServerConnectState.FlowOff;
                                    if (!isWarnShowed)
                                    {
                                        isWarnShowed = true;
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                        {
                                            LogHelper.WriteLog("查询资费流量已用完时显示连接状态");
                                            ConnectState = ServerConnectState.ConnectFail;
                                            if (!IsShowRightBottomWindow())
                                            {
                                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("TrafficFinnishInfo"), 3);
                                                new PopupWindow(view, true, false) { Owner = System.Windows.Application.Current.MainWindow }.Show();
                                            }
                                        }));

                                    }
                                }
                                else if (surplusDays.Ticks < 0)
                                {
                                    LogHelper.WriteLog("查询资费已过期时显示连接状态");
                                    ConnectState = ServerConnectState.ConnectFail;
                                    if (!isWarnShowed)
                                    {
                                        isWarnShowed = true;
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                        {
                                            ConnectState = ServerConnectState.ConnectFail;
                                            if (!IsShowRightBottomWindow())
                                            {
                                                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("TrafficIsDueInfo"), 3);
                                                new PopupWindow(view, true, false) { Owner = System.Windows.Application.Current.MainWindow }.Show();
                                            }
                                        }));

                                    }
                                }
                                else if (Global.CurrentIsApn1)
                                {
                                    LogHelper.WriteLog("Global.CurrentIsApn1为false时显示连接状态");
                                    ConnectState = ServerConnectState.ConnectFail;
                                }
                                else if (!Global.CurrentIsApn1)
                                {
                                    ConnectState = ServerConnectState.Success;
                                    LogHelper.WriteLog("连接状态变为已连接");
                                    LoadingDescribe = "";
                                }

                                IsAccessPlan = false;
                            }
                            catch (Exception ex)
                            {
                                // A parse failure in the packet-flow branch sets ConnectFail
                                // before clearing the busy flag.
                                ConnectState = ServerConnectState.ConnectFail;
                                LogHelper.WriteLog("获取流量信息异常" + ex.Message);
                                IsAccessPlan = false;
                            }
                        }
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            // Reached after both branches finish, including through their catches.
                            // The early returns above queue their own Stop instead.
                            checkPlanStoryboard.Stop();
                        }));
                    };

                    new Thread(starter) { IsBackground = true }.Start();
                }
            }
        }

        private void UserAndSIMBindingError()
        {
            // Everything runs on the UI thread in order: a modal binding-error popup, then closing
            // Global.CurrentWindow once it is dismissed, then a pool thread that logs out and
            // restarts login after two seconds. A logout result of -1 calls
            // Global.TrustFailedCloseWindow instead of restarting.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                PopupView view = new PopupView(languageHelper.GetMutiLanguageText("ErrorEvritraID"), 1);
                new PopupWindow(view, false, false) { Owner = Global.CurrentWindow }.ShowDialog();
                Global.CurrentWindow.Close();
                ThreadPool.QueueUserWorkItem((action) =>
                {
                    if (EvritraSDKHelper.GetAlwaysOnlineLogout() == -1)
                    {
                        Global.TrustFailedCloseWindow();
                        return;
                    }
                    Thread.Sleep(2000);
                    LoginHelper.LoginHelperStart();
                });
            }));
        }

        /// <summary>
        /// True from the moment a traffic prompt or final connect-failure popup is queued until
        /// that popup is closed. While it is true, ConnectAPN2 and RefreshInetAccessServicePlanView
        /// do nothing.
        /// </summary>
        private bool IsTrafficError = false;
        private void TrafficPromptError()
        {
            // The flag is set on the calling thread before queuing, so a ConnectAPN2 or refresh
            // started right after is already blocked. MIFI cards get the mobile text; other cards
            // get a different text and popup type.
            IsTrafficError = true;
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                string strError = string.Empty;
                if (Global.MyCardType == CardType.MIFI)
                {
                    strError = languageHelper.GetMutiLanguageText("TrafficFinnishOrIsDueInfoMobile");
                    PopupView view = new PopupView(strError, 1);
                    PopupWindow wind = new PopupWindow(view, false, false);
                    wind.Owner = Global.CurrentWindow;
                    wind.ShowDialog();
                }
                else
                {
                    strError = languageHelper.GetMutiLanguageText("TrafficFinnishOrIsDueInfo");
                    PopupView view = new PopupView(strError, 6);
                    PopupWindow wind = new PopupWindow(view, false, false);
                    wind.Owner = Global.CurrentWindow;
                    wind.ShowDialog();
                }

                // Cleared only after the modal dialog returns, so the block lasts as long as the
                // popup stays open.
                IsTrafficError = false;
            }));
        }

        /// <summary>
        /// 获取当前的登录名与Token
        /// </summary>
        private void GetUserInfo()
        {
            // Reads the user name, then the token, into StringBuilders with capacity 200 through
            // the SDK helper. A -1 from either call invokes Global.TrustFailedCloseWindow and
            // returns. LoginUser is updated only when both reads succeed, so the name and token
            // change together.
            StringBuilder usernameStr = new StringBuilder();
            usernameStr.Capacity = 200;
            if (EvritraSDKHelper.GetAlwaysOnlineGetUserNameStr(usernameStr) == -1)
            {
                Global.TrustFailedCloseWindow();
                return;
            }
            StringBuilder tokenStr = new StringBuilder();
            tokenStr.Capacity = 200;
            if (EvritraSDKHelper.GetAlwaysOnlineGetST(tokenStr) == -1)
            {
                Global.TrustFailedCloseWindow();
                return;
            }
            InstanceBridge.Instance.LoginUser.UserName = usernameStr.ToString();
            InstanceBridge.Instance.LoginUser.Token = tokenStr.ToString();
        }
        /// <summary>
        /// True while a plan refresh thread is running. It makes RefreshInetAccessServicePlanView
        /// do nothing until that thread clears it.
        /// </summary>
        private bool IsAccessPlan = false;

        /// <summary>
        /// 判断是否有气泡显示
        /// </summary>
        /// <returns></returns>
        private bool IsShowRightBottomWindow()
        {
            // Returns true as soon as Application.Current.MainWindow owns any window. The warning
            // popups are shown only when this is false. It is called only from actions queued to
            // the dispatcher, which WPF requires for reading a window's owned windows.
            bool isShow = false;
            foreach (var item1 in Application.Current.MainWindow.OwnedWindows)
            {
                isShow = true;
                break;
            }
            return isShow;
        }

        /// <summary>
        /// 显示连接错误提示
        /// </summary>
        private void ShowErrorTip(int iType = 1)
        {
            // The default iType 1 is the only value passed in this class and shows
            // NetworkDisconnected; any other value shows ConnectionDisconnected. Nothing is shown
            // unless the current window is a PopupWindow hosting a MainPageView.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                var window = Global.CurrentWindow as PopupWindow;
                if (window != null)
                {
                    var tabMain = window.viewMain.Child as MainPageView;
                    if (tabMain != null)
                    {
                        string strError = string.Empty;
                        if (iType == 1)
                        {
                            strError = languageHelper.GetMutiLanguageText("NetworkDisconnected");
                        }
                        else
                        {
                            strError = languageHelper.GetMutiLanguageText("ConnectionDisconnected");
                        }
                        tabMain.ShowTip(strError);
                    }
                }
            }));
        }

        public void SetLiuLiangState()
        {
            // Resets the reminder to Normal and clears Global.IsRemindFlowLimit. While that flag
            // is false, the postpaid plan refresh does not raise the FlowLimit reminder again.
            FlowRemindState = ServerConnectState.Normal;
            Global.IsRemindFlowLimit = false;
        }
    }
}
