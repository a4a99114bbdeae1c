/*
 * Starts the WPF application and decides whether this launch should do its own work or hand off to
 * an instance that is already running. OnStartup first walks every top-level window with
 * EnumWindows, and Report records in hwndPtr and isRun a window titled AlwaysOnline that belongs
 * to a process of that name. Command-line verbs are handled next; these can close that instance,
 * flag auto-start, or disconnect the APN. A second window lookup then asks an existing window to
 * show itself. Finally, a named mutex lets only the first instance go on to build its per-user
 * resource folder.
 */
using AlwaysOnline.Manage;
using AlwaysOnline.Utils;
using System;
using System.Data;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;

namespace AlwaysOnline
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Held for the life of the process, so the named mutex stays owned and later launches see
        /// createdNew as false.
        /// </summary>
        Mutex mutex;
        /// <summary>
        /// Set only by Report during EnumWindows; on a clean first launch it stays false.
        /// </summary>
        bool isRun = false;
        private bool IsAutoStart = false;

        /// <summary>
        /// Handle of the running instance's window that Report found, used as the close-message
        /// target.
        /// </summary>
        IntPtr hwndPtr;

        [DllImport("User32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        [DllImport("User32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("User32.dll")]
        static extern bool SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, string lParam);
        [DllImport("user32")]
        private static extern int GetWindowThreadProcessId(IntPtr hwnd, out int pid);

        public delegate bool CallBack(IntPtr hwnd, int lParam);

        [DllImport("User32.dll")]
        public static extern IntPtr EnumWindows(CallBack x, IntPtr y);

        [DllImport("user32.dll")]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
        /// <summary>
        /// Report must run before the arguments are read, because the closeall and update verbs
        /// depend on the hwndPtr and isRun values it sets.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            this.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            CallBack myCallBack = new CallBack(Report);
            EnumWindows(myCallBack, IntPtr.Zero);
            if (e.Args.Length > 0)
            {
                // The close is sent only when Report found a matching window; either way this
                // process exits at once, without taking the mutex.
                if (e.Args[0].ToLower() == "closeall" || e.Args[0].ToLower() == "update")//update命令关闭所有程序
                {
                    if (isRun)
                    {
                        SendMessage(hwndPtr, Global.MSG_CLOSE, IntPtr.Zero, "");
                    }
                    this.Shutdown();
                    Environment.Exit(0);
                    return;
                }
                else if (e.Args[0].ToLower() == "s")
                {
                    Global.IsAutoStart = true;
                }
                else if (e.Args[0].ToLower() == "disconnect")
                {
                    // The disconnect verb does its job and shuts down, skipping the mutex and the
                    // resource setup.
                    var helper = new ApnHelper();
                    helper.DisconnectAPN();
                    Shutdown();
                    return;
                }
            }

            // This lookup by title runs before the mutex check, so a second launch can raise the
            // first window before it exits.
            IntPtr intPtr = FindWindow(null, "AlwaysOnline");

            if (intPtr != IntPtr.Zero)
            {
                LogHelper.WriteLog("窗口存在,发送命令调起窗口");
                // "Show" is four ASCII characters, so cbData is 4 and four bytes are copied to
                // unmanaged memory.
                byte[] data = Encoding.Default.GetBytes("Show");
                var len = data.Length;
                COPYDATASTRUCT cd;
                cd.dwData = (IntPtr)100;
                cd.cbData = len;
                cd.lpData = Marshal.AllocHGlobal(len);
                Marshal.Copy(data, 0, cd.lpData, len);
                // SendMessage blocks until the receiver has handled WM_COPYDATA, so freeing the
                // buffer right after the call is in order.
                SendMessage(intPtr, Global.WM_COPYDATA, 0, ref cd);
                Marshal.FreeHGlobal(cd.lpData);
            }

            string instanceName = "MyCompany.AlwaysOnline";
            mutex = new Mutex(true, instanceName, out bool createdNew);

            if (!createdNew)//判断是否已经启动应用
            {
                // A later launch ends here, after any Show request above has been sent.
                System.Environment.Exit(0);
            }
            else
            {
                // With SystemDrive set to C:, this gives C:\ProgramData\…\AlwaysOnline\, and
                // ConfigInit then appends the user name.
                var basefolder = Environment.GetEnvironmentVariable("SystemDrive") + "\\ProgramData\\Evritra\\AlwaysOnline\\";
                ConfigInit(basefolder);
            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                var ex = e.ExceptionObject as Exception;
                if (ex != null) MessageBox.Show(ex.Message);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Marking the exception handled keeps the UI thread running after the message box is
        /// shown.
        /// </summary>
        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                MessageBox.Show(e.Exception.Message);
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 配置路径初始化
        /// </summary>
        public bool ConfigInit(string folder)
        {
            var user = System.Environment.UserName;
            var path = folder + user + "\\Resources\\";
            // The files are copied only when the folder is missing, so an existing folder is never
            // refreshed; the method always returns true.
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
                var source = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
                FileHelper.CopyDirectory(source, path);
            }

            return true;
        }

        private string GetWndText(IntPtr HWND)
        {
            // Window titles longer than the 512-character buffer are cut short.
            StringBuilder sb = new StringBuilder(512);
            GetWindowText(HWND, sb, sb.Capacity);
            return sb.ToString();
        }
        /// <summary>
        /// Returning true keeps EnumWindows going, so if several windows match, the last one found
        /// wins.
        /// </summary>
        private bool Report(IntPtr hwnd, int lParam)
        {
            string strText = GetWndText(hwnd);
            if (!string.IsNullOrEmpty(strText)) {
                if(strText == "AlwaysOnline") {
                    string processName = "AlwaysOnline";
                    Process[] processes = Process.GetProcessesByName(processName);
                    for (int i = 0; i < processes.Length; i++) {
                        GetWindowThreadProcessId(hwnd, out int id);
                        if (id == processes[i].Id) {
                            hwndPtr = hwnd;
                            isRun = true;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The field order and sizes follow the Win32 COPYDATASTRUCT that WM_COPYDATA expects.
        /// </summary>
        struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }
    }
}
