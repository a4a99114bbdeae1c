/*
 * Sizes and places WPF windows and elements by scaling design dimensions. The scale is the primary
 * screen's shorter side divided by StandardHeight, and it is recomputed from SystemParameters, in
 * device-independent units, on every call. One method centres a popup in the work area. Another
 * docks the main window at the bottom right of the work area. The third sets an element's size
 * only.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlwaysOnline.Utils
{
    public class ShellHelper
    {
        /// <summary>
        /// 设备标准高度
        /// </summary>
        public static double StandardHeight = 768;

        /// <summary>
        /// 设置界面位置
        /// </summary>
        /// <param name="win"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public static void SetPopupWindowPosition(Window win, double w, double h)
        {
            #region 确定相对基准屏幕的坐标，会智能调整系统缩放比例
            double sW = System.Windows.SystemParameters.PrimaryScreenWidth;
            double sH = System.Windows.SystemParameters.PrimaryScreenHeight;
            double surfaceH = StandardHeight;
            
            // The shorter side is used in both orientations. For example, 1920x1080 and 1080x1920
            // both give 1080, so the scale is 1080/768 = 1.40625 and a 400x300 design becomes
            // 562.5x421.875.
            if (sW > sH)
            {
                surfaceH = sH;
            }
            else
            {
                surfaceH = sW;
            }
            double scale = surfaceH / StandardHeight;
            double width = w * scale;
            double height = h * scale;

            // Only width is clamped to the screen; height can still exceed it. The clamp comes
            // first so the position below centres the clamped width.
            if (width > sW)
            {
                width = sW;
            }

            // The work area excludes the taskbar. If the scaled height is taller than the work
            // area, topPos falls above the work area's top.
            double topPos = System.Windows.SystemParameters.WorkArea.Top + ((System.Windows.SystemParameters.WorkArea.Height - height) / 2);
            double leftPos = System.Windows.SystemParameters.WorkArea.Left + ((System.Windows.SystemParameters.WorkArea.Width - width) / 2);
            win.Width = width;
            win.Height = height;
            win.Top = topPos;
            win.Left = leftPos;
            #endregion
        }

        /// <summary>
        /// 设置主窗口右下角位置
        /// </summary>
        /// <param name="win"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public static void SetMainWinPositionRightBottom(Window win, double w, double h)
        {
            #region 确定相对基准屏幕的坐标，会智能调整系统缩放比例
            double sW = System.Windows.SystemParameters.PrimaryScreenWidth;
            double sH = System.Windows.SystemParameters.PrimaryScreenHeight;
            double surfaceH = StandardHeight;
            
            if (sW > sH)
            {
                surfaceH = sH;
            }
            else
            {
                surfaceH = sW;
            }
            double scale = surfaceH / StandardHeight;
            double width = w * scale;
            double height = h * scale;

            // As in the popup method, only the width is limited to the screen width.
            if (width > sW)
            {
                width = sW;
            }
            win.Width = width;
            win.Height = height;
            #endregion

            double widthPos = System.Windows.SystemParameters.WorkArea.Left;
            double heightPos = System.Windows.SystemParameters.WorkArea.Top;
            // Uses the width and height just assigned, so the window's right edge sits 5 units
            // inside the work area and its bottom edge meets the work area's bottom.
            win.Left = widthPos + System.Windows.SystemParameters.WorkArea.Width - win.Width - 5;
            win.Top = heightPos + System.Windows.SystemParameters.WorkArea.Height - win.Height;
        }

        /// <summary>
        /// 根据比例设置控件大小
        /// </summary>
        /// <param name="fe"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public static void SetControlSize(FrameworkElement fe, double w, double h)
        {
            #region 确定相对基准屏幕的坐标，会智能调整系统缩放比例
            double sW = System.Windows.SystemParameters.PrimaryScreenWidth;
            double sH = System.Windows.SystemParameters.PrimaryScreenHeight;
            double surfaceH = StandardHeight;
            
            if (sW > sH)
            {
                surfaceH = sH;
            }
            else
            {
                surfaceH = sW;
            }
            double scale = surfaceH / StandardHeight;
            double width = w * scale;
            double height = h * scale;

            // No clamp is applied here, so an element can end up wider than the screen.
            fe.Width = width;
            fe.Height = height;
            #endregion
        }

    }
}
