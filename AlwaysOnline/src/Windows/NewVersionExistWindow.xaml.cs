/*
 * Shows a popup telling the user a new version exists, placed by ShellHelper from the size of
 * gridmain and placed again whenever the display settings change. Texts are filled in from
 * LanguageHelper when the window loads. The enter button gives a true dialog result, while the
 * cancel and close buttons just close the window, so a caller using ShowDialog gets true only from
 * the enter button. When Global.IsAskUpdate is false, the cancel button is hidden, leaving only
 * the enter button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using AlwaysOnline.Manage;
using AlwaysOnline.Utils;

namespace AlwaysOnline.Windows
{
    /// <summary>
    /// NewVersionExistWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NewVersionExistWindow : Window
    {
        public NewVersionExistWindow()
        {
            InitializeComponent();

            #region 设置显示位置
            // Uses gridmain's Width and Height as set in XAML, so changing the layout size also
            // changes where the popup lands.
            ShellHelper.SetPopupWindowPosition(this, gridmain.Width, gridmain.Height);
            #endregion

            #region 绑定事件
            this.Loaded += new RoutedEventHandler(NewVersionExistWindow_Loaded);
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            // SystemEvents is static, so without this the closed window would stay referenced and
            // keep being repositioned on each display change.
            this.Closed += delegate { SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged; };
            this.btnEnter.Click += new RoutedEventHandler(btnEnter_Click);
            this.btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            this.btnClose.Click += new RoutedEventHandler(btnClose_Click);
            #endregion
        }

        /// <summary>
        /// 关闭按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 确定按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnEnter_Click(object sender, RoutedEventArgs e)
        {
            // For a window shown with ShowDialog, setting DialogResult also closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }

        /// <summary>
        /// 系统显示屏幕设置改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            ShellHelper.SetPopupWindowPosition(this, gridmain.Width, gridmain.Height);
        }

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void NewVersionExistWindow_Loaded(object sender, RoutedEventArgs e)
        {
            #region 设置多语言
            LanguageHelper lan = new LanguageHelper(LanguageHelper.LanguagePath);
            this.tbTitle.Text = lan.GetMutiLanguageText("Update Title New Version");
            this.tbNewVersion.Text = lan.GetMutiLanguageText("Update text find new version");
            this.tbNewVersionMsg.Text = lan.GetMutiLanguageText("Update text find new version WIFI");
            this.btnCancel.Content = lan.GetMutiLanguageText("Update Btn Reminder me later");
            this.btnEnter.Content = lan.GetMutiLanguageText("Update Btn Download and Install");
            #endregion

            #region 窗体移动
            this.gridTitle.MouseMove += new MouseEventHandler(gridTitle_MouseMove);
            #endregion

            #region 设置当前窗体显示内容
            if (!Global.IsAskUpdate)
            {
                this.btnCancel.Visibility = Visibility.Hidden;
                // With cancel hidden, the new bottom margin sets where the lone enter button sits.
                this.btnEnter.Margin = new Thickness(0, 0, 0, 15);
            }
            #endregion
        }


        #region 窗体移动
        void gridTitle_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove throws unless the left button is down, so the check must stay.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
        #endregion
    }
}
