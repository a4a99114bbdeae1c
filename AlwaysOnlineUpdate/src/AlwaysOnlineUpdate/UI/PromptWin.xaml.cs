/*
 * Confirmation dialog meant for ShowDialog. OK sets DialogResult to true, which also closes the
 * window. Closing it any other way leaves the result false. On a window opened with Show, setting
 * DialogResult throws.
 */
using AlwaysOnline.Utils;
using System.Windows;

namespace AlwaysOnlineUpdate.UI
{
    /// <summary>
    /// 取消更新的确认框：确定（true）取消更新，取消（false）继续更新
    /// </summary>
    public partial class PromptWin : Window
    {
        public PromptWin()
        {
            InitializeComponent();
            LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);
            txtMessage.Text = languageHelper.GetMutiLanguageText("Update Message1");
            btnOK.Content = languageHelper.GetMutiLanguageText("Update Btn OK");
            btnCancel.Content = languageHelper.GetMutiLanguageText("Update Btn Cancel");
            btnOK.Click += (sender, e) => DialogResult = true;
        }
    }
}
