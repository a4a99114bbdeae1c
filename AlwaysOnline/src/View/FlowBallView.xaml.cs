/*
 * Code-behind for the floating ball control. It binds to the shared MainPageViewModel singleton
 * and wires mouse and button handlers in the constructor. When the control loads, it builds a
 * three-item context menu and starts polling network traffic. Single and double clicks on the ball
 * borders are told apart with a one-shot timer kept in each border's Tag, and a double click opens
 * the main window. Connect and disconnect requests go to the view model, whose ConnectState sets
 * the third menu item's label and action, while a background thread copies native upload and
 * download speeds into it once a second.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AlwaysOnline.ViewModel;
using AlwaysOnline.Model;
using AlwaysOnline.Manage;
using AlwaysOnline.Utils;
using System.Runtime.InteropServices;

namespace AlwaysOnline.View
{
    /// <summary>
    /// FlowBallView.xaml 的交互逻辑
    /// </summary>
    public partial class FlowBallView : UserControl
    {
        public FlowBallView()
        {
            InitializeComponent();
            // Bindings in the XAML and every handler below read and change this one view-model
            // instance, so the ball shows the same connection and speed state as the other views.
            this.DataContext = MainPageViewModel.Instance;

            btnDisconnect.Click += new RoutedEventHandler(BtnDisconnect_Click);
            // Enter is hooked on bdrcircular but leave on bdrovercircular: entering shows the
            // hover border, and only leaving that border hides it again.
            bdrcircular.MouseEnter += new MouseEventHandler(Bdrcircular_MouseEnter);
            bdrovercircular.MouseLeave += new MouseEventHandler(Bdrcircular_MouseLeave);
            btnConnect.Click += new RoutedEventHandler(BtnConnect_Click);
            btnCloseRemind.Click += new RoutedEventHandler(BtnCloseRemind_Click);
            this.Loaded += new RoutedEventHandler(FlowBallView_Loaded);

            // All three ball borders share one press handler, hooked on the tunnelling preview
            // event so the press is seen before child elements can handle it.
            bdrcircular.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Border_MouseLeftButtonDown);
            bdrLoading.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Border_MouseLeftButtonDown);
            bdrovercircular.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Border_MouseLeftButtonDown);
        }

        /// <summary>
        /// Tells a single press from a double press: the first press starts a 500 ms one-shot timer
        /// and parks it in the sender's Tag, and a second press stops it before it fires.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                // Example: a second press within 500 ms arrives with ClickCount 2 and disposes
                // this timer, so only the double-click path runs; a lone press lets the timer fire
                // and runs the single-click path.
                System.Timers.Timer timer = new System.Timers.Timer(500);
                timer.AutoReset = false;//一次
                timer.Elapsed += (o, ex) =>
                {
                    // Elapsed runs on a thread-pool thread, so the work is sent to the element's
                    // dispatcher before Tag or any UI is touched.
                    FrameworkElement element = (FrameworkElement)sender;
                    element.Dispatcher.Invoke(() =>
                    {
                        // Tag holds the timer most recently started for this element, which is
                        // stopped and disposed before the single-click handler runs.
                        System.Timers.Timer tempTimer = (System.Timers.Timer)element.Tag;
                        tempTimer.Stop();
                        tempTimer.Dispose();
                        UIElement_Click(element, e);
                    });
                };
                timer.Start();
                ((FrameworkElement)sender).Tag = timer;
            }
            if (e.ClickCount > 1)
            {
                // Tag is null if no earlier single press on this element stored a timer, and then
                // the double click is ignored.
                System.Timers.Timer tempTimer = ((FrameworkElement)sender).Tag as System.Timers.Timer;
                if (tempTimer != null)
                {
                    tempTimer.Stop();
                    tempTimer.Dispose();
                    this.UIElement_DoubleClick(sender, e);
                }
            }
        }

        private void UIElement_Click(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// Opens the main window and asks the view model to refresh its plan view, so the window
        /// shows current data when it appears.
        /// </summary>
        private void UIElement_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            MainWindow mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            mainWindow.OpenWindow();
            MainPageViewModel.Instance.RefreshInetAccessServicePlanView();
        }

        /// <summary>
        /// Runs on each Loaded event: it builds the context menu, sets localized texts, reads the
        /// first speed sample synchronously, then starts the polling thread.
        /// </summary>
        private void FlowBallView_Loaded(object sender, RoutedEventArgs e)
        {
            //菜单
            gridBall.ContextMenu = GetItemRightContextMenu();
            gridBall.ContextMenu.Opened += new RoutedEventHandler(ContextMenu_Opened);
            //文本
            LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);
            this.btnConnect.Content = languageHelper.GetMutiLanguageText("Btn Immediate connection");
            this.btnDisconnect.ToolTip = languageHelper.GetMutiLanguageText("Disconnect");

            //网速
            //finit mem that point IntPtr
            IntPtr pOut = Marshal.AllocHGlobal(256);
            // Unmanaged buffer of 256 bytes whose first four bytes receive its own size before the
            // native call fills it with a NET_TRAFFIC_INFO.
            Marshal.WriteInt32(pOut, 256);

            //Get shared memory first
            DependDll.GetNetTrafficInitApi(pOut);
            // PtrToStructure copies the filled bytes into a managed struct, so the buffer can be
            // freed on the next line while the speeds are still read afterwards.
            DependDll.NET_TRAFFIC_INFO net_traffic_info = (DependDll.NET_TRAFFIC_INFO)Marshal.PtrToStructure(pOut, typeof(DependDll.NET_TRAFFIC_INFO));
            Marshal.FreeHGlobal(pOut);
            MainPageViewModel.Instance.DownloadSpeed = net_traffic_info.DownloadSpeed;
            MainPageViewModel.Instance.UploadSpeed = net_traffic_info.UploadSpeed;

            // Each pass allocates, fills, copies and frees its own buffer, so no unmanaged memory
            // is held between samples.
            ThreadStart threadStart = new ThreadStart(() =>
            {
                while (true)
                {
                    //finit mem that point IntPtr
                    IntPtr pOut2 = Marshal.AllocHGlobal(256);
                    Marshal.WriteInt32(pOut2, 256);

                    //Get SpeedInfo
                    DependDll.GetNetTrafficInfoApi(pOut2);
                    DependDll.NET_TRAFFIC_INFO net_traffic_info2 = (DependDll.NET_TRAFFIC_INFO)Marshal.PtrToStructure(pOut2, typeof(DependDll.NET_TRAFFIC_INFO));
                    Marshal.FreeHGlobal(pOut2);
                    MainPageViewModel.Instance.DownloadSpeed = net_traffic_info2.DownloadSpeed;
                    MainPageViewModel.Instance.UploadSpeed = net_traffic_info2.UploadSpeed;
                    // One sample per second; the loop has no exit and ends only with the process,
                    // which IsBackground lets close without waiting for it.
                    Thread.Sleep(1000);
                }
            });
            Thread thread = new Thread(threadStart);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Re-labels the connect/disconnect item each time the menu opens: Disconnect when
        /// connected, Connect after a failed connection; in any other state the item keeps its last
        /// setting, which at first is disabled.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);

            ContextMenu contextMenu = sender as ContextMenu;
            if (contextMenu != null)
            {
                // Index 2 is the third item added by GetItemRightContextMenu, the
                // connect/disconnect entry.
                MenuItem menuItem = contextMenu.Items[2] as MenuItem;
                if (menuItem != null)
                {
                    if (MainPageViewModel.Instance.ConnectState == ServerConnectState.Success)
                    {
                        menuItem.IsEnabled = true;
                        menuItem.Header = languageHelper.GetMutiLanguageText("Disconnect");
                    }
                    else if (MainPageViewModel.Instance.ConnectState == ServerConnectState.Fail)
                    {
                        menuItem.IsEnabled = true;
                        menuItem.Header = languageHelper.GetMutiLanguageText("Connect");
                    }
                }
                else
                {
                    menuItem.IsEnabled = false;
                }
            }
        }

        private ContextMenu GetItemRightContextMenu()
        {
            ContextMenu cm = new ContextMenu();
            cm.Template = Application.Current.FindResource("contextMenuTemplate") as ControlTemplate;
            cm.Width = 82;
            cm.Height = 91;
            // The fixed 82 by 91 size is passed on to ShellHelper.SetControlSize as well as set on
            // the menu itself.
            Utils.ShellHelper.SetControlSize(cm, cm.Width, cm.Height);
            LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);
            MenuItem menuItem1 = new MenuItem();
            menuItem1.Style = Application.Current.FindResource("menuItemStyle") as Style;
            menuItem1.Header = languageHelper.GetMutiLanguageText("Bobble Main Interface");
            menuItem1.Click += new System.Windows.RoutedEventHandler(OpenMainInterfaceItem_Click);
            menuItem1.Tag = "top";
            cm.Items.Add(menuItem1);
            MenuItem menuItem2 = new MenuItem();
            menuItem2.Style = Application.Current.FindResource("menuItemStyle") as Style;
            menuItem2.Header = languageHelper.GetMutiLanguageText("Bobble Close");
            menuItem2.Click += new System.Windows.RoutedEventHandler(CloseBallItem_Click);
            menuItem2.Tag = "common";
            cm.Items.Add(menuItem2);
            MenuItem menuItem3 = new MenuItem();
            menuItem3.Style = Application.Current.FindResource("menuItemStyle") as Style;
            menuItem3.Header = languageHelper.GetMutiLanguageText("Disconnect");
            // Starts disabled; ContextMenu_Opened enables it once ConnectState is Success or Fail.
            menuItem3.IsEnabled = false;
            menuItem3.Tag = "buttom";
            menuItem3.Click += new System.Windows.RoutedEventHandler(DisConnectItem_Click);
            cm.Items.Add(menuItem3);
            return cm;
        }

        /// <summary>
        /// Matches the label chosen in ContextMenu_Opened: disconnects when connected, connects
        /// again after a failure, and does nothing in any other state.
        /// </summary>
        private void DisConnectItem_Click(object sender, RoutedEventArgs e)
        {
            if (MainPageViewModel.Instance.ConnectState == ServerConnectState.Success)
            {
                MainPageViewModel.Instance.DisconnectAPN2();
            }
            else if (MainPageViewModel.Instance.ConnectState == ServerConnectState.Fail)
            {
                MainPageViewModel.Instance.ConnectAPN2(false, false);
            }
        }

        /// <summary>
        /// Turns the ball off and persists that choice. If the popup window is currently showing
        /// the settings view, its show-ball combo is set to index 1 so it matches.
        /// </summary>
        private void CloseBallItem_Click(object sender, RoutedEventArgs e)
        {
            InstanceBridge.Instance.LoginUser.IsShowFlowBall = false;
            Global.FlowBallWindow.Hide();
            Global.SaveUserinfo();
            PopupWindow popupWindow = Global.CurrentWindow as PopupWindow;
            if (popupWindow != null)
            {
                // Each cast in this chain yields null when a different view is shown, and the
                // settings combo is then left untouched.
                MainPageView mainPageView = popupWindow.viewMain.Child as MainPageView;
                if (mainPageView != null)
                {
                    SettingsView settingView = mainPageView.bdrContent.Child as SettingsView;
                    if (settingView != null)
                    {
                        settingView.cbShowFlowBall.SelectedIndex = 1;
                    }
                }
            }
        }

        private void OpenMainInterfaceItem_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            mainWindow.OpenWindow();
        }

        private void BtnCloseRemind_Click(object sender, RoutedEventArgs e)
        {
            MainPageViewModel.Instance.SetLiuLiangState();
        }

        private void BtnConnect_Click(object sender, RoutedEventArgs e)
        {
            MainPageViewModel.Instance.ConnectAPN2(false, false);
        }

        private void Bdrcircular_MouseLeave(object sender, MouseEventArgs e)
        {
            bdrovercircular.Visibility = Visibility.Collapsed;
        }

        private void Bdrcircular_MouseEnter(object sender, MouseEventArgs e)
        {
            bdrovercircular.Visibility = Visibility.Visible;
            // The orange hover image is used only while FlowRemindState is Connecting; every other
            // state gets the default hover image.
            if (MainPageViewModel.Instance.FlowRemindState == ServerConnectState.Connecting)
            {
                bdrovercircular.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/AlwaysOnline;component/Image/ball_circular_sel_orange.png", UriKind.RelativeOrAbsolute)));
            }
            else
            {
                bdrovercircular.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/AlwaysOnline;component/Image/ball_circular_sel.png", UriKind.RelativeOrAbsolute)));
            }
        }
        private void BtnDisconnect_Click(object sender, RoutedEventArgs e)
        {
            MainPageViewModel.Instance.DisconnectAPN2();
        }
    }
}
