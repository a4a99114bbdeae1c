/*
 * Code-behind for the home page. On load it fills labels with localized text plus user, ICCID and
 * device details, fills the year and month pickers, and requests the traffic chart for the current
 * month. Changing either picker requests the chart for the new year-month pair, except while the
 * load handler is filling them. Chart data and the detail link are fetched on background threads,
 * and chart results are drawn on the UI thread through a dispatcher captured before each thread
 * starts.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using AlwaysOnline.Utils;
using AlwaysOnline.Manage;
using System.Windows.Threading;
using AlwaysOnline.Control;
using AlwaysOnline.Model;

namespace AlwaysOnline.View
{
    /// <summary>
    /// HomePageView.xaml 的交互逻辑
    /// </summary>
    public partial class HomePageView : UserControl
    {
        /// <summary>
        /// True only while HomePageView_Loaded fills and preselects the pickers, so the
        /// SelectionChanged handlers skip the chart requests this would otherwise trigger.
        /// </summary>
        bool IsInit = false;
        public HomePageView()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(HomePageView_Loaded);
            btnCheckDetail.Click += new RoutedEventHandler(BtnCheckDetail_Click);
            cbMonths.SelectionChanged += new SelectionChangedEventHandler(CbMonths_SelectionChanged);
            cbYears.SelectionChanged += new SelectionChangedEventHandler(CbYears_SelectionChanged);
        }

        private void CbYears_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsInit) return;
            string year = "";
            // The new year comes from SelectedItem because the combo's Text may still hold the
            // previous value inside SelectionChanged; the month, which did not change, is read
            // from Text.
            ComboBoxItem item = cbYears.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                year = item.Content.ToString();
            }
            // Forms "<year>-<two-digit month>", the date format GetFlowTrends passes to the month
            // query.
            string date = year + "-" + cbMonths.Text;
            GetFlowTrends(date);
        }

        private void CbMonths_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsInit) return;
            string month = "";
            ComboBoxItem item = cbMonths.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                month = item.Content.ToString();
            }
            string date = cbYears.Text + "-" + month;
            GetFlowTrends(date);
        }

        /// <summary>
        /// Fetches the detail link on a background thread so the web request does not block the UI,
        /// then opens it in Internet Explorer.
        /// </summary>
        private void BtnCheckDetail_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            ThreadStart threadStart = new ThreadStart(delegate()
            {
                string detailUri = WebSyncHelper.GetDetail(InstanceBridge.Instance.ICCID, InstanceBridge.Instance.LoginUser.Token);
                try
                {
                    // Any failure to start the browser is swallowed, so the click then has no
                    // visible effect.
                    System.Diagnostics.Process.Start("iexplore.exe", detailUri);  
                }
                catch
                { 
                }
            });
            Thread thread = new Thread(threadStart);
            thread.IsBackground = true;
            thread.Start();
        }

        void HomePageView_Loaded(object sender, RoutedEventArgs e)
        {
            IsInit = true;
            LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);
            this.txtUserName.Text = languageHelper.GetMutiLanguageText("EvritraID") + InstanceBridge.Instance.LoginUser.UserName;
            this.txtICCID.Text = languageHelper.GetMutiLanguageText("ICCIDNumber") + InstanceBridge.Instance.ICCID;
            Utils.SNHelper.GetSerialNo(new StringBuilder(30));
            // Only the part of DeviceID before the first "||" is shown.
            this.txtSN.Text = languageHelper.GetMutiLanguageText("DeviceID") + InstanceBridge.Instance.DeviceID.Substring(0,  InstanceBridge.Instance.DeviceID.IndexOf("||"));
            this.txtWeChatQR.Text = languageHelper.GetMutiLanguageText("WeChat");
            this.tbTrafficUsingDetails.Text = languageHelper.GetMutiLanguageText("Traffic using details");
            this.btnCheckDetail.Content = languageHelper.GetMutiLanguageText("Check the details");
            this.tbNoDetail.Text = languageHelper.GetMutiLanguageText("No Data");

            // Lists the current year and the five before it, newest first. Cleared first, since
            // Loaded runs again each time the view is shown.
            cbYears.Items.Clear();
            cbMonths.Items.Clear();
            for (int i = 0; i < 6; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = DateTime.Now.Year - i;
                cbYears.Items.Add(item);
            }
            for (int i = 1; i < 13; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                // "d2" pads the month to two digits, so 3 becomes "03", matching the Text set
                // below and the month part of the query string.
                item.Content = i.ToString("d2");
                cbMonths.Items.Add(item);
            }
            // If setting Text selects a matching item and raises SelectionChanged, IsInit stops
            // those handlers from querying, and the single query below runs instead.
            cbYears.Text = DateTime.Now.Year.ToString();
            cbMonths.Text = DateTime.Now.Month.ToString("d2"); 
            string date = cbYears.Text + "-" + cbMonths.Text;
                
            GetFlowTrends(date);
            IsInit = false;
            
        }

        /// <summary>
        /// Shows a loading animation, runs the month query off the UI thread, then draws the curves
        /// or the "No Data" text back on the UI thread.
        /// </summary>
        private void GetFlowTrends(string date)
        {
            //loading动画
            LoadAnimation loading = new LoadAnimation();
            bdrAnimation.Child = loading;
            // Captured here on the calling UI thread, because Dispatcher.CurrentDispatcher read
            // inside the worker would belong to the worker thread.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            ThreadStart threadStart = new ThreadStart(delegate()
            {
                MonthFlowQueryInfo monthFlowQueryInfo = WebSyncHelper.MonthFlowQuery(InstanceBridge.Instance.ICCID, "", "", date);

                dispatcher.BeginInvoke(new Action(delegate()
                {
                    // A null reply, a retCode other than "1", or a missing or empty flowInfo list
                    // all count as no data, and the old chart is cleared.
                    if (monthFlowQueryInfo == null || monthFlowQueryInfo.retCode != "1" || monthFlowQueryInfo.flowInfo == null || monthFlowQueryInfo.flowInfo.Count == 0)
                    {
                        this.tbNoDetail.Visibility = Visibility.Visible;
                        this.chartCanvas.Children.Clear();
                    }
                    else
                    {
                        this.tbNoDetail.Visibility = Visibility.Collapsed;
                        monthFlowQueryInfo.DrawCurveGroup(chartCanvas);
                    }
                    // The loading animation is removed in both branches, so it never outlives the
                    // query.
                    this.bdrAnimation.Child = null;
                }));
            });
            Thread thread = new Thread(threadStart);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
