/*
 * Code-behind for the main page: it binds to the MainPageViewModel singleton, passes itself to the
 * view model's Init, and wires every button and tab handler in the constructor. The tab radio
 * buttons put a new child view into bdrContent. Protocol and save actions call Set on wait handles
 * held by the view model, so that code can continue. Loaded fills the localized texts and creates
 * the tip timer, so ShowTip and btnNotConnect_Click depend on Loaded having run first. The expand
 * checkbox resizes the host window between a 260-wide and a 704-wide layout, and it assumes the
 * view sits in a Viewbox inside a Window.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using AlwaysOnline.Manage;
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using AlwaysOnline.ViewModel;
using MessageBox = System.Windows.MessageBox;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using System.Text;
using System.Windows.Documents;
using Point = System.Windows.Point;

namespace AlwaysOnline.View
{
    /// <summary>
    /// MainPageView.xaml 的交互逻辑
    /// </summary>
    public partial class MainPageView : Border
    {
        /// <summary>
        /// Reference screen size of 768. The shorter side of the primary screen is divided by it to
        /// scale the fixed pixel offsets used when the window is resized.
        /// </summary>
        static double StandardHeight = 768;

        /// <summary>
        /// Timer that hides the tip banner after 3 seconds. It stays null until Loaded runs, so a
        /// tip shown or stopped before then throws NullReferenceException.
        /// </summary>
        DispatcherTimer m_ShowTip;
        public MainPageView()
        {
            InitializeComponent();
            this.DataContext = MainPageViewModel.Instance;
            // Makes the first animation in the CheckPlanStoryboard resource act on imgCheckPlan
            // whenever that storyboard starts.
            System.Windows.Media.Animation.Storyboard.SetTarget(((System.Windows.Media.Animation.Storyboard)Resources["CheckPlanStoryboard"]).Children[0], imgCheckPlan);
            // Init gets this view so the view model can call back into it, for example through
            // ShowTip or ShowProtocol.
            MainPageViewModel.Instance.Init(this);
            cbxShow.Checked += cbxShow_Checked;
            cbxShow.Unchecked += cbxShow_Unchecked;
            btnCheckCapacity.Click += btnCheckCapacity_Click;
            rbServiceInfo.Checked += rbServiceInfo_Checked;
            btnNotConnect.Click += btnNotConnect_Click;
            btnConnected.Click += btnConnected_Click;
            btnRetry.Click += btnRetry_Click;
            this.Loaded += MainPageView_Loaded;
            // Switch account uses the retry handler, which runs Init again with this view.
            btnSwitchAccount.Click += btnRetry_Click;
            btnLogout.Click += BtnLogout_Click;
            btnClose.Click += btnClose_Click;
            btnSpreadClose.Click += btnClose_Click;
            btnBottomRcharge.Click += btnBottomRcharge_Click;
            btnCloseRcharge.Click += BtnCloseRcharge_Click;
            rbServiceInfo.Click += RbServiceInfo_Click;
            rbDiscover.Click += RbDiscover_Click;
            rbRecharge.Click += RbRecharge_Click;
            rbSettings.Click += RbSettings_Click;
            btnCloseRemind.Click += BtnCloseRemind_Click;
            btnAgree.Click += BtnAgree_Click;
            btnDisagree.Click += BtnDisagree_Click;
            btnSave.Click += BtnSave_Click;
            btnHelp.Click += BtnHelp_Click;
            btnSpreadHelp.Click += BtnHelp_Click;
            // The protocol-screen agree button shares BtnAgree_Click, so both agree buttons signal
            // the same wait handle.
            btnAgreeProtocol.Click += BtnAgree_Click;
            btnProtocolExit.Click += BtnProtocolExit_Click;
        }
        private void BtnCloseRcharge_Click(object sender, RoutedEventArgs e)
        {
            // Setting this state on the view model closes the recharge recommendation; the view
            // only sees the change through bindings.
            MainPageViewModel.Instance.LiuliangState = ServerConnectState.二次充值推荐关闭;
        }

        private void BtnProtocolExit_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)System.Windows.Application.Current.MainWindow).CloseWindow(true);
        }

        private void BtnHelp_Click(object sender, RoutedEventArgs e)
        {
            // The help page path is HelpPath + language + "\" + card type name + "\index.html".
            // The enum value is inserted by its name, so each card type needs its own folder.
            string currentlanguage = Global.HelpPath + AlwaysOnline.Utils.LanguageHelper.GetLanguage() + "\\" + Global.MyCardType + "\\index.html";
            try
            {
                // Any failure to start the process is swallowed, so a missing help file shows no
                // message.
                Process.Start("iexplore.exe", currentlanguage);
            }
            catch
            {
            }
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            //保存桌面成功
            SaveImageHelper.GetJpgImage(this, 1.5, System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "\\入网凭证.png");
            LanguageHelper langHelpSave = new LanguageHelper(LanguageHelper.LanguagePath);
            ShowTip(langHelpSave.GetMutiLanguageText("Success save to desktop"));
            // Set runs after the tip is shown, so code waiting on _waitSaveDocHandle continues
            // only once the save call has returned.
            MainPageViewModel.Instance._waitSaveDocHandle.Set();
        }

        private void BtnDisagree_Click(object sender, RoutedEventArgs e)
        {
            gridDisagreeProtocol.Visibility = Visibility.Visible;
        }

        private void BtnAgree_Click(object sender, RoutedEventArgs e)
        {
            // This releases code waiting on _waitNetProtocolHandle. The view does not hide the
            // protocol panel itself.
            MainPageViewModel.Instance._waitNetProtocolHandle.Set();
        }

        private void BtnCloseRemind_Click(object sender, RoutedEventArgs e)
        {
            // SetLiuLiangState on the view model decides the state that follows; this handler only
            // forwards the click.
            MainPageViewModel.Instance.SetLiuLiangState();
        }

        private void BtnLogout_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).CloseWindow(true);
        }

        private void RbSettings_Click(object sender, RoutedEventArgs e)
        {
            // Each tab click builds a new view instance, so the previous tab's view and its state
            // are dropped.
            SettingsView settingsView = new SettingsView();
            bdrContent.Child = settingsView;
        }

        public void RbRecharge_Click(object sender, RoutedEventArgs e)
        {
            RechargeView rechargeView = new RechargeView();
            bdrContent.Child = rechargeView;
        }

        private void RbDiscover_Click(object sender, RoutedEventArgs e)
        {
            FindAdView findAdView = new FindAdView();
            bdrContent.Child = findAdView;
        }


        public void RbServiceInfo_Click(object sender, RoutedEventArgs e)
        {
            HomePageView homePageView = new HomePageView();
            bdrContent.Child = homePageView;
        }
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("ms-settings:network-mobilehotspot");
            }
            catch
            {
            }
        }
        private void btnBottomRcharge_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                try
                {
                    // This works on the MainPageView inside the current PopupWindow, which is not
                    // necessarily this instance. If the current window is not a PopupWindow,
                    // nothing happens.
                    PopupWindow popupWindow = AlwaysOnline.Manage.Global.CurrentWindow as PopupWindow;
                    if (popupWindow != null)
                        {
                            MainPageView mainPageView = popupWindow.viewMain.Child as MainPageView;
                            if (mainPageView != null)
                            {
                                // Setting IsChecked to true raises Checked, which runs
                                // cbxShow_Checked and widens the window to the 704 layout.
                                mainPageView.cbxShow.IsChecked = true;
                                mainPageView.rbRecharge.IsChecked = true;
                                // Setting IsChecked in code does not raise Click, so the recharge
                                // view is loaded by calling the Click handler directly.
                                mainPageView.RbRecharge_Click(null,null);
                            }
                        }
                }
                catch { }
            }
        }
        private void btnMore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strURL = "https://mobileaccess.example/index/index.xhtml";
                LogHelper.WriteLog(strURL);
                Process.Start("iexplore.exe", strURL);
            }
            catch
            {
            }
        }

        private void btnRecharge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strlang = LanguageHelper.GetLanguage();
                if (strlang.Contains("-"))
                {
                    strlang=strlang.Substring(strlang.IndexOf("-")+1);
                }
                string strURL = string.Format(WebSyncHelper.BaseURL+"cashier.xhtml?st={0}&iccid={1}&lanversion={2}", InstanceBridge.Instance.LoginUser.Token,InstanceBridge.Instance.ICCID,strlang.ToLower());
                // Only the base cashier address is logged; the query string with the token and
                // ICCID is not written.
                LogHelper.WriteLog(WebSyncHelper.BaseURL + "cashier.xhtml");
                Process.Start("iexplore.exe", strURL);
            }
            catch
            {
            }
        }

        private void btnCheckCapacity_Click(object sender, RoutedEventArgs e)
        {
           MainPageViewModel.Instance.RefreshInetAccessServicePlanView();
        }

        private void btnRetry_Click(object sender, RoutedEventArgs e)
        {
            MainPageViewModel.Instance.Init(this);
        }



        private void btnConnected_Click(object sender, RoutedEventArgs e)
        {
            MainPageViewModel.Instance.DisconnectAPN2();
        }

        private void btnNotConnect_Click(object sender, RoutedEventArgs e)
        {
            // Stops any running tip countdown before hiding the banner, so a pending Tick does not
            // hide a later tip early.
            m_ShowTip.Stop();
            bdrTip.Visibility = Visibility.Hidden;
            // Both false arguments go to ConnectAPN2; their meaning is defined in the view model.
            MainPageViewModel.Instance.ConnectAPN2(false, false);
        }

        private void rbPreferential_Checked(object sender, RoutedEventArgs e)
        {
            var dispatcher = Dispatcher.CurrentDispatcher;
            ThreadStart threadStart1 = new ThreadStart(() =>
            {
                // UpDataPreferentialPicture runs on a background thread so the UI stays
                // responsive. Being a background thread, it does not keep the process alive on
                // exit.
                bool pList = MainPageViewModel.Instance.UpDataPreferentialPicture();
                dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (pList)
                        {
                        }
                    }));
            });
            new Thread(threadStart1) { IsBackground = true }.Start();
        }

        private void rbServiceInfo_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void MainPageView_Loaded(object sender, RoutedEventArgs e)
        {
            LanguageHelper langHelp = new LanguageHelper(LanguageHelper.LanguagePath);
            tbTitle.Text = langHelp.GetMutiLanguageText("Application Name");
            btnNotConnect.Content = langHelp.GetMutiLanguageText("Btn Immediate connection");
            btnConnected.Content = langHelp.GetMutiLanguageText("Disconnect");

            tbiccidandimeiFailed.Text = langHelp.GetMutiLanguageText("Account not match");
            // The same lookup key serves the login-mismatch panel and the activation panel, so
            // both show the same label.
            tbAccount.Text = langHelp.GetMutiLanguageText("Evritra ID");
            tbSIM.Text = langHelp.GetMutiLanguageText("SIM ICCID");
            btnSwitchAccount.Content = langHelp.GetMutiLanguageText("Switch account");
            btnLogout.Content = langHelp.GetMutiLanguageText("Btn Exit");

            tbActiveSuccess.Text = langHelp.GetMutiLanguageText("Activate success");
            tbActiveAccount.Text = langHelp.GetMutiLanguageText("Evritra ID");
            tbActiveSIM.Text = langHelp.GetMutiLanguageText("SIM ICCID");
            tbActivePrompt.Text = langHelp.GetMutiLanguageText("Active success prompt");
            btnSave.Content = langHelp.GetMutiLanguageText("Btn Save the document");

            tbServiceContract.Text = langHelp.GetMutiLanguageText("Service contract");
            btnAgree.Content = langHelp.GetMutiLanguageText("Btn Agree");
            btnDisagree.Content = langHelp.GetMutiLanguageText("Btn Not agree");
            tbServiceContractInfo.Text = langHelp.GetMutiLanguageText("Service contract info");
            btnAgreeProtocol.Content = langHelp.GetMutiLanguageText("Service contract agree");
            btnProtocolExit.Content = langHelp.GetMutiLanguageText("Exit software");


            tbUseToday.Text = langHelp.GetMutiLanguageText("Use today");


            rbServiceInfo.Content = langHelp.GetMutiLanguageText("Btn Home");
            rbRecharge.Content = langHelp.GetMutiLanguageText("Btn Recharge");
            rbDiscover.Content = langHelp.GetMutiLanguageText("Btn Discovery");
            rbSettings.Content = langHelp.GetMutiLanguageText("Btn Settings");

        
            btnHelp.ToolTip = langHelp.GetMutiLanguageText("Help");
            btnSpreadHelp.ToolTip = langHelp.GetMutiLanguageText("Help");
            btnClose.ToolTip = langHelp.GetMutiLanguageText("Btn close");
            btnSpreadClose.ToolTip = langHelp.GetMutiLanguageText("Btn close");

            // The account and ICCID are read once at load, so they do not update if InstanceBridge
            // changes later.
            tbAccountId.Text = InstanceBridge.Instance.LoginUser.UserName;
            tbSIMId.Text = InstanceBridge.Instance.ICCID;
            tbActiveAccountId.Text = InstanceBridge.Instance.LoginUser.UserName;
            tbActiveSIMId.Text = InstanceBridge.Instance.ICCID;
            m_ShowTip = new DispatcherTimer();
            m_ShowTip.Interval = TimeSpan.FromSeconds(3);
            m_ShowTip.Tick += m_ShowTip_Tick;
            // Prepaid cards label the remaining figure with "Btn balance"; every other card type
            // gets "Btn month remaining".
            if (Global.MyCardType == CardType.预付费)
            {
                txtSurplusFlow.Text = langHelp.GetMutiLanguageText("Btn balance");
            }
            else
            {
                txtSurplusFlow.Text = langHelp.GetMutiLanguageText("Btn month remaining");
            }
        }


        private void m_ShowTip_Tick(object sender, EventArgs e)
        {
            // Stopped so the next tip's Start begins a full interval.
            m_ShowTip.Stop();
            // Hiding the banner lets ShowTip accept the next message, because ShowTip ignores
            // calls while the banner is visible.
            bdrTip.Visibility = Visibility.Hidden;
        }



        private void cbxShow_Checked(object sender, RoutedEventArgs e)
        {
            // Assumes the parent is a Viewbox; any other parent throws InvalidCastException. A
            // Viewbox not hosted directly in a Window leaves the window unchanged.
            Window window = ((Viewbox)this.Parent).Parent as Window;
            if (window != null)
            {
                double sw = SystemParameters.PrimaryScreenWidth;
                double sh = SystemParameters.PrimaryScreenHeight;
                // The shorter side of the primary screen sets the scale. On 1920x1080, w = 1080,
                // so rate = 1080/768 = 1.40625.
                double w = StandardHeight;
                if (sw > sh)
                {
                    w = sh;
                }
                else
                {
                    w = sw;
                }
                double rate = w / StandardHeight;
                this.Width = 704;
                // The new width follows the 704:424 content ratio after removing 20*rate of
                // vertical padding, then adds 10*rate + 5. With rate 1.40625 and height 600: (600
                // - 28.125) * 704 / 424 + 14.0625 + 5 ≈ 968.6.
                window.Width = (window.Height - 20 * rate) * 704 / 424 + 10 * rate + 5;
                bdrLine.Visibility = Visibility.Visible;
                // In the expanded layout, bdrLine is shown and the small-layout close and help
                // buttons are hidden. The expanded layout has its own btnSpreadClose and
                // btnSpreadHelp.
                btnClose.Visibility = Visibility.Hidden;
                btnHelp.Visibility = Visibility.Hidden;
            }
        }
        private void cbxShow_Unchecked(object sender, RoutedEventArgs e)
        {
            Window window = ((Viewbox)this.Parent).Parent as Window;
            if (window != null)
            {
                double sw = SystemParameters.PrimaryScreenWidth;
                double sh = SystemParameters.PrimaryScreenHeight;
                double w = StandardHeight;
                if (sw > sh)
                {
                    w = sh;
                }
                else
                {
                    w = sw;
                }
                double rate = w / StandardHeight;
                // Same formula as cbxShow_Checked with the 260 ratio: with rate 1.40625 and height
                // 600, the width is about 369.7.
                window.Width = (window.Height - 20 * rate) * 260 / 424 + 10 * rate + 5;
                this.Width = 260;
                bdrLine.Visibility = Visibility.Hidden;
                btnClose.Visibility = Visibility.Visible;
                btnHelp.Visibility = Visibility.Visible;
            }
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                // Used for templated item buttons: the button's DataContext must be an ItemsInfo,
                // and its button_action is passed to iexplore.exe.
                ItemsInfo itemsInfo = button.DataContext as ItemsInfo;
                if (itemsInfo != null)
                {
                    try
                    {
                        Process.Start("iexplore.exe", itemsInfo.button_action);
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            
                // Hides the window and removes it from the taskbar without closing it, so the
                // window and the view model stay alive.
                Window window = ((Viewbox)this.Parent).Parent as Window;
                if (window != null)
                {
                    window.Hide();
                    window.ShowInTaskbar = false ;
                }
        }
        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            Window window = ((Viewbox)this.Parent).Parent as Window;
            if (window != null)
            {
                window.WindowState = WindowState.Minimized;
            }
       
       
        }
        public void ShowTip(string tipContent)
        {
            // Calls made while a tip is visible are dropped, so the first message stays on screen
            // until the 3-second tick hides it.
            if (bdrTip.Visibility != Visibility.Visible)
            {
                tbTip.Text = tipContent;
                bdrTip.Visibility = Visibility.Visible;
                m_ShowTip.Start();
            }
        }
        public void ShowProtocol()
        {
            string langStr = LanguageHelper.GetLanguage();
            // Looks for "<language>.rtf" in NoticesPath and falls back to en.rtf. If en.rtf is
            // also missing, the FileStream constructor's exception reaches the caller.
            string filePath = Path.Combine(Global.NoticesPath, langStr + ".rtf");
            FileStream fileStream;
            if(File.Exists(filePath))
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            }
            else
            {
                string enlangfile = Path.Combine(Global.NoticesPath, "en.rtf");
                fileStream = new FileStream(enlangfile, FileMode.Open, FileAccess.Read);
            }
            using (fileStream)
            {
                // The range covers the whole document, so loading the RTF replaces all earlier
                // content of rtbContent.
                TextRange range = new TextRange(rtbContent.Document.ContentStart, rtbContent.Document.ContentEnd);
                range.Load(fileStream, DataFormats.Rtf);
            }
        }
    }
}
