/*
 * Settings page that edits the logged-in user's preferences held in
 * InstanceBridge.Instance.LoginUser and saves each change through Global.SaveUserinfo. Loaded
 * fills the localized labels and copies stored values into the controls. The constructor's
 * handlers write user changes back: the flow-ball combo shows or hides Global.FlowBallWindow, the
 * daily-limit combo toggles the limit row, and the limit box accepts digits only and commits on
 * Enter or on the OK border. Version checks run WebDataProvider.GetIsUpdate on background threads
 * and post the results back through a captured UI dispatcher. Exit and logout ask for confirmation
 * in a modal popup before closing the main window.
 */
using AlwaysOnline.Manage;
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using AlwaysOnline.Windows;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace AlwaysOnline.View
{
    /// <summary>
    /// SettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// True only while SettingsView_Loaded runs, so TbFlowlimit_TextChanged ignores the Text
        /// that Loaded writes and the OK border stays hidden until the user edits the limit.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Supplies the localized strings for every label and popup message in this view.
        /// </summary>
        LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);
        public SettingsView()
        {
            InitializeComponent();
            btnSettings.Click += BtnSettings_Click;
            cbDailyUselimit.SelectionChanged += CbDailyUselimit_SelectionChanged;
            cbShowFlowBall.SelectionChanged += CbShowFlowBall_SelectionChanged;
            tbFlowlimit.PreviewKeyDown += tbFlowlimit_PreviewKeyDown;
            tbFlowlimit.PreviewTextInput += TbFlowlimit_PreviewTextInput;
            tbFlowlimit.TextChanged += TbFlowlimit_TextChanged;
            bdrEnter.PreviewMouseLeftButtonUp += BdrEnter_PreviewMouseLeftButtonUp;
            btnUpdate.Click += BtnUpdate_Click;
            this.Loaded += SettingsView_Loaded;
            btnLogout.Click += BtnLogout_Click;
            btnExit.Click += BtnExit_Click;
        }
        /// <summary>
        /// Index 0 means show, and any other index hides the ball. The choice is saved at once.
        /// Because this handler doesn't check isInit, it can also run and save when Loaded sets
        /// SelectedIndex.
        /// </summary>
        private void CbShowFlowBall_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbShowFlowBall.SelectedIndex == 0)
            {
                InstanceBridge.Instance.LoginUser.IsShowFlowBall = true;
                Global.FlowBallWindow.Show();
            }
            else
            {
                InstanceBridge.Instance.LoginUser.IsShowFlowBall = false;
                Global.FlowBallWindow.Hide();
            }
            Global.SaveUserinfo();
        }
        /// <summary>
        /// ShowDialog returns a nullable bool. Only an explicit true closes the main window, so
        /// dismissing the popup any other way keeps the app running.
        /// </summary>
        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            PopupView popupView = new PopupView(languageHelper.GetMutiLanguageText("exit info"), 2,"");
            PopupWindow popupWindow = new PopupWindow(popupView, false, false);
            popupWindow.Owner = Global.CurrentWindow;
            var dialogResult = popupWindow.ShowDialog();
            if (dialogResult == true)
            {
                (Application.Current.MainWindow as MainWindow).CloseWindow(true);
            }
        }

        private void BtnLogout_Click(object sender, RoutedEventArgs e)
        {
            PopupView popupView = new PopupView(languageHelper.GetMutiLanguageText("Logout and exit info"), 2,"");
           PopupWindow popupWindow = new PopupWindow(popupView, false, false);
            popupWindow.Owner = Global.CurrentWindow;
            var dialogResult = popupWindow.ShowDialog();
            if (dialogResult == true)
            {
                // A logout result of -1 aborts and leaves the app open. Any other value closes the
                // main window the same way Exit does.
                if (EvritraSDKHelper.GetAlwaysOnlineLogout() == -1)
                    return;                
                (Application.Current.MainWindow as MainWindow).CloseWindow(true);                
            }
        }

        private void TbFlowlimit_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isInit)
            {
                // Writing Text back raises TextChanged again. The second pass finds only digits and
                // shows the OK border. PreviewTextInput filters typed characters only, so spaces
                // and pasted non-digits are removed here.
                if (Regex.IsMatch(tbFlowlimit.Text, "[^0-9]"))
                {
                    tbFlowlimit.Text = Regex.Replace(tbFlowlimit.Text, "[^0-9]", "");
                }
                else
                    bdrEnter.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Stops BtnUpdate_Click from starting overlapping checks. It is cleared on the UI thread
        /// once a result has been handled, or right after the offline popup closes.
        /// </summary>
        bool isCheck = false;
        private  void BtnUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (isCheck)
                return;
            isCheck = true;
            if (WebDataProvider.HasInternetAccess())
            {                 
                // CurrentDispatcher is read here, on the UI thread, so the background thread can
                // post its result back to a thread that is allowed to touch the controls.
                Dispatcher ui = Dispatcher.CurrentDispatcher;
                ThreadStart ths = delegate
                {
                    bool hasUpdate = WebDataProvider.GetIsUpdate();
                    ui.BeginInvoke(new Action(delegate ()
                    {
                       if (hasUpdate)
                       {
                            txtUpdate.Text = languageHelper.GetMutiLanguageText("Find New Version");
                            txtVersion.Text = Global.UpdateVersion;
                            NewVersionExistWindow newVersionExistWindow = new NewVersionExistWindow();
                            newVersionExistWindow.Owner = Global.CurrentWindow;
                            var dialogResult = newVersionExistWindow.ShowDialog();
                            // Accepting starts AlwaysOnlineUpdate.exe from the app folder with the
                            // argument "s". CloseWindow receives false when StartExe reports
                            // success and true otherwise. isCheck stays set because the window is
                            // closing.
                            if (dialogResult == true)
                            {
                                var file = AppDomain.CurrentDomain.BaseDirectory + "AlwaysOnlineUpdate.exe";
                                bool isclose = true;
                                if (StartProcess.StartExe(file, "s", null))
                                {
                                    isclose = false;
                                }                                    
                                (Application.Current.MainWindow as MainWindow).CloseWindow(isclose);
                                return;
                            }
                            // Declining while Global.IsAskUpdate is false also closes the main
                            // window. When it is true, the current version keeps running and
                            // isCheck is cleared below.
                            if (!Global.IsAskUpdate)
                            {
                                (Application.Current.MainWindow as MainWindow).CloseWindow(true);
                                return;
                            }
                        }
                       else
                       {
                            // No update found, so the tips border shows for about 2000 ms. A
                            // separate background thread sleeps and then posts the hide, which
                            // keeps the UI thread from blocking.
                            bdrUpdateTips.Visibility = Visibility.Visible;
                            ThreadStart updatetipstimer = delegate
                            {
                                Thread.Sleep(2000);
                                ui.BeginInvoke(new Action(delegate ()
                                {                                    
                                    bdrUpdateTips.Visibility = Visibility.Hidden;
                                }), DispatcherPriority.Normal);
                            };
                            new Thread(updatetipstimer) { IsBackground = true }.Start();
                        }
                        isCheck = false;
                    }), DispatcherPriority.Normal);

                };
                // Background threads don't keep the process alive if the window closes while a
                // check is still running.
                new System.Threading.Thread(ths) { IsBackground = true }.Start();

            }
            else
            {
                var popupWindow = new PopupWindow(new PopupView(languageHelper.GetMutiLanguageText("No Connect Server"), 1,""), false, false);
                popupWindow.Owner = Global.CurrentWindow;
                popupWindow.ShowDialog();
                isCheck = false;
            }
        }
        /// <summary>
        /// Commits the limit, just as pressing Enter in the box does. The input filters keep the
        /// text digits-only, so "500" stores FlowLimit 500 and sets IsRemindFlowLimit. Empty text
        /// keeps the previous limit but still saves.
        /// </summary>
        private void BdrEnter_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!string.IsNullOrEmpty(tbFlowlimit.Text))
            {
                InstanceBridge.Instance.LoginUser.FlowLimit = Convert.ToInt32(tbFlowlimit.Text);
                Manage.Global.IsRemindFlowLimit = true;
            }
            Global.SaveUserinfo();
            bdrEnter.Visibility = Visibility.Collapsed;
            tb.Visibility = Visibility.Visible;
            // Send outranks Render, so the helper tb takes focus before it is collapsed again at
            // Render priority. As a result, focus leaves tbFlowlimit.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() => tb.Focus()));//模拟tab焦点
            this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => tb.Visibility = Visibility.Collapsed));
        }
        /// <summary>
        /// Fills the localized labels, then mirrors the stored settings into the controls. isInit
        /// brackets this work so that the text written into tbFlowlimit doesn't show the OK border.
        /// </summary>
        private void SettingsView_Loaded(object sender, RoutedEventArgs e)
        {
            isInit = true;
            tbFlowBall.Text = languageHelper.GetMutiLanguageText("Show bobble");
            cbiShow.Content = languageHelper.GetMutiLanguageText("Show");
            cbiNotShow.Content = languageHelper.GetMutiLanguageText("Not Show");
            tbDailyUselimit.Text = languageHelper.GetMutiLanguageText("Daily use traffic limit warning");
            cbiNoRemind.Content = languageHelper.GetMutiLanguageText("No remind");
            cbiDaily.Content = languageHelper.GetMutiLanguageText("Everyday");
            tbRemindTheUpperLimitSet.Text = languageHelper.GetMutiLanguageText("Remind the upper limit set");
            txtHotspot.Text = languageHelper.GetMutiLanguageText("Mobile hotspot");
            txtHotspotInfo.Text = languageHelper.GetMutiLanguageText("Mobile hotspot info");
            btnSettings.Content = languageHelper.GetMutiLanguageText("Btn Settings");
            tbLateVersion.Text = languageHelper.GetMutiLanguageText("Is Late Version");
            btnLogout.Content = languageHelper.GetMutiLanguageText("Logout and exit");
            btnExit.Content = languageHelper.GetMutiLanguageText("Exit");
            btnUpdate.Content = languageHelper.GetMutiLanguageText("Check Version");
            // IsShowFlowBall true maps to index 0, matching CbShowFlowBall_SelectionChanged.
            if (InstanceBridge.Instance.LoginUser.IsShowFlowBall)
            {
                cbShowFlowBall.SelectedIndex = 0;
            }
            else
            {
                cbShowFlowBall.SelectedIndex = 1;
            }

            // FlowCeilingReminder false maps to index 0 and hides the limit row. True maps to
            // index 1 and shows it, matching CbDailyUselimit_SelectionChanged.
            if (!InstanceBridge.Instance.LoginUser.FlowCeilingReminder)
            {
                cbDailyUselimit.SelectedIndex = 0;
                gridFlowLimit.Visibility = Visibility.Collapsed;
                InstanceBridge.Instance.LoginUser.FlowCeilingReminder = false;
            }
            else
            {
                cbDailyUselimit.SelectedIndex = 1;
                gridFlowLimit.Visibility = Visibility.Visible;
                InstanceBridge.Instance.LoginUser.FlowCeilingReminder = true;
            }
            tbFlowlimit.Text = InstanceBridge.Instance.LoginUser.FlowLimit.ToString();
            // Evritra100G cards hide both daily-limit rows, so the settings row shrinks from 148
            // to 88 pixels.
            if (Global.MyCardType == CardType.Evritra100G)
            {
                gridFlowLimit.Visibility = Visibility.Collapsed;
                gridDailyUselimit.Visibility = Visibility.Collapsed;
                rdfSetting.Height = new GridLength(88, GridUnitType.Pixel);
            }
            else
            {
                gridDailyUselimit.Visibility = Visibility.Visible;
                rdfSetting.Height = new GridLength(148, GridUnitType.Pixel);
            }
            // A cached Global.UpdateVersion is shown first. The background check below then
            // overwrites both texts with either that version or the registry version.
            if(!string.IsNullOrEmpty(Global.UpdateVersion))
            {
                txtUpdate.Text = languageHelper.GetMutiLanguageText("Find New Version");
                txtVersion.Text = Global.UpdateVersion;                
            }
            else
            {
                txtUpdate.Text = languageHelper.GetMutiLanguageText("Current Version");
                txtVersion.Text = RegistryHelper.GetVersion();
            }
            // Unlike the button, this check tests neither connectivity nor isCheck. It runs on
            // every Loaded event.
            Dispatcher ui = Dispatcher.CurrentDispatcher;
            ThreadStart ths = delegate
                {
                    bool hasUpdate = WebDataProvider.GetIsUpdate();
                    ui.BeginInvoke(new Action(delegate ()
                    {
                        if (hasUpdate)
                        {
                            txtUpdate.Text = languageHelper.GetMutiLanguageText("Find New Version");
                            txtVersion.Text = Global.UpdateVersion;                            
                        }
                        else
                        {
                            txtUpdate.Text = languageHelper.GetMutiLanguageText("Current Version");
                            txtVersion.Text = RegistryHelper.GetVersion();
                        }
                    }), DispatcherPriority.Normal);

                };
            new System.Threading.Thread(ths) { IsBackground = true }.Start();
            // Reset right after the thread starts. The thread's later updates touch only txtUpdate
            // and txtVersion, not tbFlowlimit, so they don't depend on isInit.
            isInit = false;
        }
        /// <summary>
        /// Marks any composition containing a non-digit as handled so it never reaches the text,
        /// e.g. "7" passes while "-" or "a" is dropped.
        /// </summary>
        private void TbFlowlimit_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9]");
            e.Handled = re.IsMatch(e.Text);
        }
        /// <summary>
        /// Index 0 turns the reminder off and collapses the limit row. Any other index turns it on
        /// and shows the row. The change is saved immediately.
        /// </summary>
        private void CbDailyUselimit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbDailyUselimit.SelectedIndex == 0)
            {
                gridFlowLimit.Visibility = Visibility.Collapsed;
                InstanceBridge.Instance.LoginUser.FlowCeilingReminder = false;
            }
            else
            {
                gridFlowLimit.Visibility = Visibility.Visible;
                InstanceBridge.Instance.LoginUser.FlowCeilingReminder = true;
            }
            Global.SaveUserinfo();
        }
        /// <summary>
        /// Opens the Windows mobile hotspot settings page by URI. A launch failure is swallowed, so
        /// the click then does nothing.
        /// </summary>
        private void BtnSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("ms-settings:network-mobilehotspot");
            }
            catch
            {

            }
        }
        /// <summary>
        /// Only Return commits; other keys pass through untouched. The steps match
        /// BdrEnter_PreviewMouseLeftButtonUp, including the helper-focus trick.
        /// </summary>
        private void tbFlowlimit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!string.IsNullOrEmpty(tbFlowlimit.Text))
                {
                    InstanceBridge.Instance.LoginUser.FlowLimit = Convert.ToInt32(tbFlowlimit.Text);
                    Manage.Global.IsRemindFlowLimit = true;
                }
                Global.SaveUserinfo();
                bdrEnter.Visibility = Visibility.Collapsed;
                tb.Visibility = Visibility.Visible;
                this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() => tb.Focus()));//模拟tab焦点
                this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => tb.Visibility = Visibility.Collapsed));
            }
        }
    }
}
