/*
 * Builds the body of a small dialog whose buttons and text depend on an integer type code chosen
 * by the caller. The constructor fills in localized captions and then reshapes the layout for each
 * code. Code 2 shows OK and Cancel. Codes 3 and 6 offer recharge or remind later. Code 4 runs a
 * ten-minute countdown before its restart button unlocks, and code 5 shows a restart button with
 * three error lines. The click handlers branch on the same stored code to open the recharge page,
 * restart the computer, or close the hosting window.
 */
using AlwaysOnline.Manage;
using AlwaysOnline.Utils;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace AlwaysOnline.View
{
    /// <summary>
    /// PopupView.xaml 的交互逻辑
    /// </summary>
    public partial class PopupView : UserControl
    {
        /// <summary>
        /// Stored so that the click handlers branch the same way the layout did; codes outside 2–6
        /// get none of the layout changes below.
        /// </summary>
        private int _type;
        private string _url;
        public PopupView(string txt = "", int type = 1, string url = "")
        {
            InitializeComponent();

            _type = type;
            
            txtContent.Text = txt;

            _url = url;
            // The captions set here are defaults that the type branches below may replace.
            LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);
            btnOK.Content = languageHelper.GetMutiLanguageText("Update Btn OK");
            btnCancel.Content = languageHelper.GetMutiLanguageText("Update Btn Cancel");
            
            if (type == 2)
            {
                //升级
                btnOK.Margin = new Thickness(-100, 0, 0, 25);
                // The negative and positive left margins place the two buttons on either side of
                // centre.
                btnCancel.Margin = new Thickness(100, 0, 0, 25);
                btnCancel.Visibility = Visibility.Visible;
            }
            else if(type == 3 || type == 6)
            {
                btnOK.Margin = new Thickness(-100, 0, 0, 25);
                btnCancel.Margin = new Thickness(100, 0, 0, 25);
                btnCancel.Visibility = Visibility.Visible;
                btnOK.Content = languageHelper.GetMutiLanguageText("Recharge");
                btnCancel.Content = languageHelper.GetMutiLanguageText("RemindLater");
            }
            else if(type == 4)
            {
                //10分钟后重启计算机
                btnOK.Width = 111;
                // Wider buttons spaced further apart make room for the timer prefix; OK stays
                // disabled until the countdown ends.
                btnCancel.Width = 111;
                btnOK.Margin = new Thickness(-120, 0, 0, 25);
                btnCancel.Margin = new Thickness(120, 0, 0, 25);
                btnCancel.Visibility = Visibility.Visible;
                btnCancel.Content = languageHelper.GetMutiLanguageText("Exit software");
                btnOK.Content = "(10:00)" + languageHelper.GetMutiLanguageText("MobilBtnRestartComputer");
                btnOK.IsEnabled = false;

                btnClose.Visibility = Visibility.Visible;
                int minute = 10;
                int second = 0;

                ThreadStart threadStart = delegate()
                {
                    // Each pass shows the time, sleeps one second, then decrements, and the borrow
                    // from minutes happens on the next pass. Trace: 10:00 is shown, then second -1
                    // becomes 59 with minute 9, giving 9:59. After 0:00 is shown, the borrow makes
                    // minute -1 and the loop ends, so the button unlocks about 601 seconds after
                    // start.
                    while (true)
                    {
                        if (second < 0)
                        {
                            second = 59;
                            minute--;
                        }
                        if (minute < 0)
                        {
                            // The controls belong to the UI thread, so the worker changes them
                            // through Invoke; at the end OK is enabled and the message switches to
                            // a second restart text.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                btnOK.IsEnabled = true;
                                btnOK.Content = languageHelper.GetMutiLanguageText("MobilBtnRestartComputer");
                                txtContent.Text = languageHelper.GetMutiLanguageText("MobilMessageRestartComputer2");
                            });
                            break;
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                btnOK.Content = "(" + minute.ToString() + ":" + second.ToString("d2") + ")"
                                + languageHelper.GetMutiLanguageText("MobilBtnRestartComputer");
                            });

                            Thread.Sleep(1000);
                            second--;
                        }
                    }
                };

                // A background thread, so the countdown never keeps the process alive at exit.
                Thread t = new Thread(threadStart);
                t.IsBackground = true;
                t.Start();
            }
            else if (type == 5)
            {
                //重启计数失败
                btnOK.Margin = new Thickness(-100, 0, 0, 25);
                // Type 5 shows three smaller error lines and raises the content panel by 20 to fit
                // them.
                btnCancel.Margin = new Thickness(100, 0, 0, 25);
                btnCancel.Visibility = Visibility.Visible;
                btnOK.Content = languageHelper.GetMutiLanguageText("MobilBtnRestartComputer");
                this.spContent.Margin = new Thickness(0, -20, 0, 0);
                this.txtContent.Margin = new Thickness(0, 0, 0, 10);
                this.txtContent1.Visibility = Visibility.Visible;
                this.txtContent2.Visibility = Visibility.Visible;
                this.txtContent3.Visibility = Visibility.Visible;
                this.txtContent1.FontSize = 12;
                this.txtContent2.FontSize = 12;
                this.txtContent3.FontSize = 12;
                this.txtContent1.Text = languageHelper.GetMutiLanguageText("MobilMessageError1");
                this.txtContent2.Text = languageHelper.GetMutiLanguageText("MobilMessageError2");
                this.txtContent3.Text = languageHelper.GetMutiLanguageText("MobilMessageError3");
            }

            btnOK.Click += btnOK_Click;
            btnCancel.Click += btnCancel_Click;
            btnClose.Click += btnClose_Click;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Opens the recharge tab on the main page when the current global window is a
            // PopupWindow hosting MainPageView, swallowing any error, and then closes through the
            // cancel path.
            if (_type == 3 || _type == 6)
            {
                try
                {
                    PopupWindow window = Global.CurrentWindow as PopupWindow;
                    if (window != null)
                    {
                        MainPageView mainpage = window.viewMain.Child as MainPageView;
                        if (mainpage != null)
                        {
                            mainpage.cbxShow.IsChecked = true;
                            mainpage.rbRecharge.IsChecked = true;
                            mainpage.RbRecharge_Click(null, null);
                        }
                    }
                }
                catch { }

                btnCancel_Click(null, null);
            }
            else if (_type == 4 || _type == 5)
            {
                try
                {

                    ProcessStartInfo processStartInfo = new ProcessStartInfo("shutdown.exe", "-r -t 00");
                    processStartInfo.CreateNoWindow = false;
                    Process.Start(processStartInfo);
                }
                catch { }

                btnCancel_Click(null, null);
            }
            else
            {
                // Setting DialogResult reports acceptance and closes a window opened with
                // ShowDialog; the cast requires the control's parent to be a Viewbox.
                Window window = ((Viewbox)this.Parent).Parent as Window;
                if (window != null)
                {
                    window.DialogResult = true;
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Type 3 drops its owner, and type 4 also closes the main window through
            // CloseWindow(true), before this window closes.
            Window window = ((Viewbox)this.Parent).Parent as Window;
            if (window != null)
            {
                if (_type == 3)
                {
                    window.Owner = null;
                }
                else if (_type == 4)
                {
                    ((MainWindow)Application.Current.MainWindow).CloseWindow(true);
                }
                window.Close();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Minimizes and hides from the taskbar rather than closing, so a running countdown
            // keeps going; the shared current window, if set, is hidden the same way.
            Window window = ((Viewbox)this.Parent).Parent as Window;
            if (window != null)
            {
                window.WindowState = WindowState.Minimized;
                window.ShowInTaskbar = false;
            }

            if (Global.CurrentWindow != null)
            {
                Global.CurrentWindow.WindowState = WindowState.Minimized;
                Global.CurrentWindow.ShowInTaskbar = false;
            }
        }
    }
}
