/*
 * Hidden host window that starts the interface and takes signals from other processes. Once loaded
 * it hides itself and shows the start page in a PopupWindow, stored in Global.CurrentWindow so
 * OpenWindow knows which window to bring forward. A hook on its Win32 handle handles a WM_COPYDATA
 * "Show" payload by reopening that window, and Global.MSG_CLOSE by ending the process.
 */
using AlwaysOnline.Manage;
using AlwaysOnline.View;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace AlwaysOnline
{
    /// <summary>
    /// 隐藏的主窗口：启动界面流程，并接收其他实例和更新器发来的消息
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            this.Loaded += MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Hide();
            PopupWindow startWindow = new PopupWindow(new StartPageView(), false, true);
            Global.CurrentWindow = startWindow;
            startWindow.Show();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                // The hook lives as long as this window's handle, so it keeps receiving messages
                // while every window is hidden.
                source.AddHook(new HwndSourceHook(WndProc));
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == Global.WM_COPYDATA)
            {
                // COPYDATASTRUCT: dwData, cbData, lpData
                int length = Marshal.ReadInt32(lParam, IntPtr.Size);
                byte[] data = new byte[length];
                // On 64-bit, dwData takes 8 bytes, so cbData is at offset 8 and lpData, after
                // padding, at 16. On 32-bit the offsets are 4 and 8, so Size and 2×Size fit both.
                Marshal.Copy(Marshal.ReadIntPtr(lParam, IntPtr.Size * 2), data, 0, length);
                // All cbData bytes are decoded, so the sender must use the same ANSI code page and
                // send exactly "Show" with no trailing NUL. "Show\0" would not match.
                if (Encoding.Default.GetString(data) == "Show")
                {
                    OpenWindow();
                }
                handled = true;
            }
            else if (msg == Global.MSG_CLOSE)
            {
                CloseWindow(true);
                handled = true;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// 显示并激活当前窗口
        /// </summary>
        public void OpenWindow()
        {
            Window win = Global.CurrentWindow;
            if (win == null) return;
            win.Show();
            if (win.WindowState == WindowState.Minimized)
                win.WindowState = WindowState.Normal;
            win.Activate();
        }

        /// <summary>
        /// true：退出程序；false：隐藏所有窗口，等待更新器发来关闭消息
        /// </summary>
        public void CloseWindow(bool isClose)
        {
            if (isClose)
            {
                Application.Current.Shutdown();
                // 隐藏式的弹窗会取消关闭，直接结束进程
                Environment.Exit(0);
            }
            else
            {
                // Hidden windows stay in Application.Current.Windows, so OpenWindow can show
                // Global.CurrentWindow again later.
                foreach (Window win in Application.Current.Windows)
                {
                    win.Hide();
                }
            }
        }
    }
}
