/*
 * Dialog offering a found update. It fills its texts from the language file and from GlobalVar's
 * update version and notes. "Later" exits the updater; "download" opens UpdateWindow(0) and closes
 * this dialog. The later button is hidden unless WebDataProvider.IsAskUpdate is set.
 */
using AlwaysOnline.Utils;
using AlwaysOnlineUpdate.Manage;
using System.Windows;

namespace AlwaysOnlineUpdate.UI
{
    /// <summary>
    /// 发现新版本：立即更新打开下载窗口，稍后提醒退出更新器
    /// </summary>
    public partial class NewVersionExistWindow : Window
    {
        public NewVersionExistWindow()
        {
            InitializeComponent();
            LanguageHelper lan = new LanguageHelper(LanguageHelper.LanguagePath);
            tbTitle.Text = lan.GetMutiLanguageText("Update Title New Version");
            tbNewVersion.Text = lan.GetMutiLanguageText("Update text find new version") + " " + GlobalVar.UpdateVersion;
            tbUpdateContent.Text = GlobalVar.UpdateContent;
            btnCancel.Content = lan.GetMutiLanguageText("Update Btn Reminder me later");
            btnEnter.Content = lan.GetMutiLanguageText("Update Btn Download and Install");
            // Without the ask-update flag the user cannot postpone: only download remains.
            if (!WebDataProvider.IsAskUpdate)
            {
                btnCancel.Visibility = Visibility.Collapsed;
            }
            btnCancel.Click += (sender, e) => MainWinHelper.ShutdownWindow();
            btnEnter.Click += (sender, e) =>
            {
                UpdateWindow updateWindow = new UpdateWindow(0);
                // Setting the owner before Show keeps the download window above the main window
                // and closes it along with it.
                updateWindow.Owner = Application.Current.MainWindow;
                updateWindow.Show();
                Close();
            };
        }
    }
}
