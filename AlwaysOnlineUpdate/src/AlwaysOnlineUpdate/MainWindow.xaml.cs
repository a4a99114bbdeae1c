/*
 * Serves as an invisible host window for the updater. On load it hides itself and chooses which
 * update UI to show, based on GlobalVar.IsStartUpdate, a server update check and whether the
 * package file is already on disk. The chosen window becomes its owned child. A hook on its Win32
 * handle watches for GlobalVar.MSG_UPDATE, which closes any open NewVersionExistWindow and opens
 * an UpdateWindow in its place. Every attempt to close the window directly is cancelled.
 */
using AlwaysOnline.Utils;
using AlwaysOnlineUpdate.Manage;
using AlwaysOnlineUpdate.UI;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

namespace AlwaysOnlineUpdate
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            this.Loaded += MainWindow_Loaded;
            
            this.Closing += MainWindow_Closing;
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Owned windows close together with their owner, so keeping this hidden host open also
            // keeps the update windows it owns alive.
            e.Cancel = true;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The host is hidden and dropped from the taskbar before any child is shown, so only
            // the owned update window is visible.
            System.Windows.Application.Current.MainWindow.Hide();
            System.Windows.Application.Current.MainWindow.ShowInTaskbar = false;
            if (GlobalVar.IsStartUpdate)
            {
                // The argument 1 is passed only on this start-update path; every other path here
                // passes 0.
                UpdateWindow updateWindow = new UpdateWindow(1);
                updateWindow.Owner = System.Windows.Application.Current.MainWindow;
                updateWindow.Show();
            }
            else
            {
                if (WebDataProvider.GetIsUpdate())
                {
                    // The package path is RemarkFolder joined by plain concatenation with the
                    // expected file name. If the package is already present, the user goes
                    // straight to the update window; otherwise they are first prompted about the
                    // new version.
                    if (File.Exists(GlobalVar.RemarkFolder + GlobalVar.download.FileName))
                    {
                        UpdateWindow updateWindow = new UpdateWindow(0);
                        updateWindow.Owner = System.Windows.Application.Current.MainWindow;
                        updateWindow.Show();
                    }
                    else
                    {
                        NewVersionExistWindow newVersionExistWindow = new NewVersionExistWindow();
                        newVersionExistWindow.Owner = System.Windows.Application.Current.MainWindow;
                        newVersionExistWindow.Show();
                    }
                }
                else
                {
                    // Reached only when the server reports no update, so there is nothing to show.
                    Manage.MainWinHelper.ShutdownWindow();
                }
            }
        }

        /// <summary>
        /// The hook can only be attached once the window's HwndSource exists, which is why it is
        /// added here rather than in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            try
            {
                base.OnSourceInitialized(e);
                HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
                if (source != null)
                {
                    source.AddHook(new HwndSourceHook(WndProc));
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // Every message, including this one, returns IntPtr.Zero without setting handled,
                // so WPF still processes it normally.
                if (msg == GlobalVar.MSG_UPDATE)
                {
                    foreach (var item in Application.Current.MainWindow.OwnedWindows)
                    {
                        if(item is NewVersionExistWindow)
                        {
                            NewVersionExistWindow win = item as NewVersionExistWindow;
                            win.Close();
                            // WndProc runs on the UI thread, so this captures the UI dispatcher. A
                            // window must be created on that thread.
                            var dispatcher = Dispatcher.CurrentDispatcher;
                            // A worker thread waits 500 ms after the prompt closes, then queues
                            // creation of the update window back onto the UI thread.
                            Thread t = new Thread(new ThreadStart(delegate
                            {
                                Thread.Sleep(500);
                                dispatcher.BeginInvoke(new Action(delegate
                                {
                                    UpdateWindow updateWindow = new UpdateWindow(0);
                                    updateWindow.Owner = Application.Current.MainWindow;
                                    updateWindow.Show();
                                }), System.Windows.Threading.DispatcherPriority.Normal);



                            }));
                            // As a background thread it cannot keep the process alive on exit.
                            t.IsBackground = true;
                            t.Start();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return IntPtr.Zero;
        }

    }
}
