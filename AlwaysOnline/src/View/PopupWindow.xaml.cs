/*
 * Hosts one content element in a window that positions itself from that element's size, can be
 * dragged by its top strip, never stays maximized, and can hide instead of closing. Placement runs
 * on load and again whenever display settings change, using either the popup position or the
 * bottom-right corner.
 */
using AlwaysOnline.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlwaysOnline.View
{
    /// <summary>
    /// PopupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PopupWindow : Window
    {
        private FrameworkElement _frameworkElement = null;
        private bool IsDragMove = false;
        private bool _isRightBottom = false;
        private bool _isHide = false;

        public PopupWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The content is attached in Loaded, not here, after the window has been placed.
        /// </summary>
        public PopupWindow(FrameworkElement frameworkElement, bool isRightBottom = false, bool isHide = false)
            : this()
        {

            _isHide = isHide;
            _isRightBottom = isRightBottom;
            _frameworkElement = frameworkElement;
            this.MouseDown += PopupWindow_MouseDown;
            this.MouseUp += PopupWindow_MouseUp;
            this.MouseMove += PopupWindow_MouseMove;
            this.Loaded += PopupWindow_Loaded;
            this.StateChanged += PopupWindow_StateChanged;
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            // SystemEvents is static and would keep holding this window through the handler, so
            // the handler is detached on Closed.
            this.Closed += delegate { Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged; };
            this.Closing += PopupWindow_Closing;
        }

        private void PopupWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With isHide set, closing is always cancelled; a FlowBallView host even stays
            // visible, while any other content is only hidden.
            if(_isHide)
            {
                if (!(_frameworkElement is FlowBallView))
                {
                    this.Hide();
                }
               
                e.Cancel = true;
                
            }
        }

        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (!_isRightBottom)
            {
                // Both placements use the content size plus a 30-pixel margin; for example, a
                // 400×300 element yields 430×330.
                ShellHelper.SetPopupWindowPosition(this, _frameworkElement.Width + 30, _frameworkElement.Height + 30);
            }
            else
            {
                ShellHelper.SetMainWinPositionRightBottom(this, _frameworkElement.Width + 30, _frameworkElement.Height + 30);
            }
        }

        void PopupWindow_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
        }

        void PopupWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_frameworkElement != null)
            {
                if (!_isRightBottom)
                {
                    ShellHelper.SetPopupWindowPosition(this, _frameworkElement.Width + 30, _frameworkElement.Height + 30);
                }
                else
                {
                    ShellHelper.SetMainWinPositionRightBottom(this, _frameworkElement.Width + 30, _frameworkElement.Height + 30);
                    this.ShowInTaskbar = false;
                }
                // The host region is sized to the window height minus the 30-pixel margin before
                // the content goes in; right-bottom windows also stay out of the taskbar.
                viewMain.Height = this.Height - 30;
                viewMain.Child = _frameworkElement;
            }
            LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);
            Title = languageHelper.GetMutiLanguageText("Application Name");
            
        }

        void PopupWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_frameworkElement != null)
            {
                // Only a press within the top 42 pixels of the content arms dragging; any other
                // press disarms it, and MouseUp always does.
                if (e.GetPosition(_frameworkElement).Y < 42)
                {
                    IsDragMove = true;
                    return;
                }
            }
            IsDragMove = false;
        }

        void PopupWindow_MouseUp(object sender, MouseButtonEventArgs e)
        {
            IsDragMove = false;
        }

        void PopupWindow_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsDragMove)
            {
                // DragMove needs the left button held, so moves made with other buttons are
                // ignored.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
        }

        
    }
}
