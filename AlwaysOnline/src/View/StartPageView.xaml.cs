/*
 * Start page shown while the app initialises; it binds to the StartPageViewModel singleton and
 * forwards its buttons to it. Each handler finds the hosting window through Parent, expecting this
 * Border to sit inside a Viewbox whose parent is a Window. When that parent isn't a Window, the
 * handler does nothing. Loaded and Retry both call Init on the view model, and Loaded also fills
 * the localized texts.
 */
using AlwaysOnline.Manage;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlwaysOnline.View
{
    /// <summary>
    /// StartPageView.xaml 的交互逻辑
    /// </summary>
    public partial class StartPageView : Border
    {
        public StartPageView()
        {
            InitializeComponent();
            this.DataContext = ViewModel.StartPageViewModel.Instance;
            this.Loaded += StartPageView_Loaded;
            btnRetry.Click += btnRetry_Click;
            btnClose.Click += btnClose_Click;
            btnUse.Click += BtnUse_Click;
            btnHelp.Click += BtnHelp_Click;
        }

        /// <summary>
        /// The path is HelpPath + language + "\" + card type + "\index.html". The enum name is used
        /// as the folder, e.g. "Evritra100G". A failure to launch is swallowed.
        /// </summary>
        private void BtnHelp_Click(object sender, RoutedEventArgs e)
        {
            string helpPath = Global.HelpPath+Utils.LanguageHelper.GetLanguage() + @"\" + Global.MyCardType + @"\index.html";
            try
            {
                System.Diagnostics.Process.Start("iexplore.exe", helpPath);
            }
            catch
            {

            }
        }

        /// <summary>
        /// The work runs on a thread-pool thread. InitState is set to Finish first, and then
        /// ImmediatelyUse receives the window, so neither call runs on the UI thread.
        /// </summary>
        private void BtnUse_Click(object sender, RoutedEventArgs e)
        {
            var win = (this.Parent as Viewbox).Parent as Window;
            if (win != null)
            {
                ThreadPool.QueueUserWorkItem(delegate (object action)
                {
                    ViewModel.StartPageViewModel.Instance.InitState = Model.InitState.Finish;
                        ViewModel.StartPageViewModel.Instance.ImmediatelyUse(win);
                });
            }

        }

        #region 事件

        private void StartPageView_Loaded(object sender, RoutedEventArgs e)
        {

            var window = (this.Parent as Viewbox).Parent as Window;
            if (window != null)
            {
                ViewModel.StartPageViewModel.Instance.Init(window);
            }
            Utils.LanguageHelper languageHelper = new Utils.LanguageHelper(Utils.LanguageHelper.LanguagePath);
            tbTitle.Text = languageHelper.GetMutiLanguageText("Application Name");
            txtTitle.Text = languageHelper.GetMutiLanguageText("Guide Info");
            txtTitle2.Text = languageHelper.GetMutiLanguageText("Application Name");
            btnRetry.Content = languageHelper.GetMutiLanguageText("Retry");
            btnUse.Content = languageHelper.GetMutiLanguageText("Btn Immediate use");
        }
        /// <summary>
        /// Repeats the same Init call that Loaded makes, for the same hosting window.
        /// </summary>
        private void btnRetry_Click(object sender, RoutedEventArgs e)
        {
            var window = (this.Parent as Viewbox).Parent as Window;
            if (window != null)
            {
                ViewModel.StartPageViewModel.Instance.Init(window);                
            }
        }

        /// <summary>
        /// Minimizes the hosting window found through the same Viewbox-to-Window chain.
        /// </summary>
        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            var win = (this.Parent as Viewbox).Parent as Window;
            if (win != null)
            {
                win.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Hides the window and removes it from the taskbar instead of closing it, so the window
        /// object stays alive and can be shown again.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            var win = (this.Parent as Viewbox).Parent as Window;
            if (win != null)
            {
                win.Hide();
                win.ShowInTaskbar = false;
            }
        }
        #endregion
    }
}
