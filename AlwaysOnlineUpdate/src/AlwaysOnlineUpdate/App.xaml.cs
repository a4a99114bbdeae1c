/*
 * Makes sure only one copy of the updater runs, and passes an update request to a copy that is
 * already running. At startup it enumerates every top-level window, looking for one titled
 * "AlwaysOnlineUpdate" that belongs to a process of that name. Report records that window's handle
 * in hwndPtr and sets isRun. If the first argument is "s" (in any case) and such a window exists,
 * it sends GlobalVar.MSG_UPDATE to it and shuts down; otherwise it sets GlobalVar.IsStartUpdate. A
 * named mutex then stops a second instance.
 */
using AlwaysOnlineUpdate.Manage;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;

namespace AlwaysOnlineUpdate
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 判断是否区分中英文
        /// </summary>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        public static extern int GetSystemDefaultLCID();


        /// <summary>
        /// 判断程序是否已经启动
        /// </summary>
        private System.Threading.Mutex mutex;

        /// <summary>
        /// Name of the system-wide mutex; instances detect each other only if both use this same
        /// string.
        /// </summary>
        public static readonly string MyCompany = "AlwaysOnlineUpdate";

        private bool isRun = false;
        /// <summary>
        /// Signature EnumWindows calls for each top-level window; returning true continues the
        /// enumeration.
        /// </summary>
        public delegate bool CallBack(IntPtr hwnd, int lParam);

        [DllImport("User32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("User32.dll")]
        private static extern bool SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, string lParam);
        [DllImport("user32")]
        private static extern int GetWindowThreadProcessId(IntPtr hwnd, out int pid);

        [DllImport("User32.dll")]
        public static extern IntPtr EnumWindows(CallBack x, IntPtr y);
        [DllImport("user32.dll")]
        public static extern int GetWindowText(IntPtr hWnd, System.Text.StringBuilder lpString, int nMaxCount);

        IntPtr hwndPtr;


        public App()
        {
            this.Startup += App_Startup;
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
            CallBack myCallBack = new CallBack(Report);
            // EnumWindows calls Report synchronously for each window before returning, so isRun
            // and hwndPtr are already filled when the argument check below reads them.
            EnumWindows(myCallBack, System.IntPtr.Zero);
            if (e.Args.Length > 0)
            {
                if (e.Args[0].ToLower() == "s")
                {
                    if (isRun)
                    {
                        SendMessage(hwndPtr, GlobalVar.MSG_UPDATE, IntPtr.Zero, "");
                        this.Shutdown();
                        return;
                    }
                    else { GlobalVar.IsStartUpdate = true; }
                }
            }

            #region 禁止程序重复运行

            //记录是否已经启动该程序的某个实例
            this.mutex = new System.Threading.Mutex(true, MyCompany, out bool createdNew);
            // createdNew is false when another process already owns the mutex named MyCompany.
            if (!createdNew)
            {
                this.Shutdown();
            }

            #endregion

        }


        private string GetWndText(IntPtr HWND)
        {
            // Titles longer than the 512-character capacity are cut off.
            System.Text.StringBuilder title = new System.Text.StringBuilder(512);
            GetWindowText(HWND, title, title.Capacity);
            return title.ToString();
        }
        private bool Report(IntPtr hwnd, int lParam)
        {
            string title = GetWndText(hwnd);
            if (!string.IsNullOrEmpty(title))
            {
                if (title == "AlwaysOnlineUpdate")
                {
                    string processName = "AlwaysOnlineUpdate";
                    Process[] processes = Process.GetProcessesByName(processName);
                    for (int i = 0; i < processes.Length; i++)
                    {
                        GetWindowThreadProcessId(hwnd, out int processId);
                        if (processId == processes[i].Id)
                        {
                            hwndPtr = hwnd;
                            isRun = true;
                        }
                    }
                }
            }

            // Always returning true scans all windows, so if several match, the last one found
            // sets hwndPtr.
            return true;
        }
    }
}
