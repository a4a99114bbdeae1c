/*
 * Static helpers that size the updater window relative to the screen, dock it at the work area's
 * bottom-right, and end the updater process.
 */
using AlwaysOnline.Utils;
using System;
using System.Windows;

namespace AlwaysOnlineUpdate.Manage
{
    /// <summary>
    /// 更新器窗口的大小、位置和退出
    /// </summary>
    public class MainWinHelper
    {
        /// <summary>
        /// 按屏幕比例设置窗口大小
        /// </summary>
        public static void SetMainWinSize(Window win, double w, double h)
        {
            ShellHelper.SetControlSize(win, w, h);
        }

        /// <summary>
        /// 窗口放在工作区右下角
        /// </summary>
        public static void SetMainWinPositionRightBottom(Window win)
        {
            // Width and Height must already be numbers, not Auto (NaN), or the position becomes
            // NaN. The 5 leaves a small gap from the right edge.
            win.Left = SystemParameters.WorkArea.Right - win.Width - 5;
            win.Top = SystemParameters.WorkArea.Bottom - win.Height;
        }

        /// <summary>
        /// 退出更新器（主窗口取消关闭，所以直接结束进程）
        /// </summary>
        public static void ShutdownWindow()
        {
            Application.Current.Shutdown();
            Environment.Exit(0);
        }
    }
}
