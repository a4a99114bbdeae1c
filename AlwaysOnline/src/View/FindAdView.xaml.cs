/*
 * A WPF user control that shows one banner ad from a locally cached image and opens ad links in
 * Internet Explorer. On construction it binds to the shared FindAdViewModel instance, hooks the
 * banner button and chooses a banner. The chosen ad's link is stored in the button's Tag, which
 * the click handler later reads. Failures to start the browser are swallowed.
 */
using AlwaysOnline.Manage;
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using AlwaysOnline.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace AlwaysOnline.View
{
    /// <summary>
    /// FindAdView.xaml 的交互逻辑
    /// </summary>
    public partial class FindAdView : UserControl
    {
        public FindAdView()
        {
            InitializeComponent();
            DataContext = FindAdViewModel.Instance;
            btnAD.Click += BtnAD_Click;
            // RefreshUIAD is public, so it can be called again to re-pick the banner after the ad
            // list changes.
            RefreshUIAD();
        }

        /// <summary>
        /// 点击广告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BtnAD_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tag holds the link that RefreshUIAD stored; an empty link opens nothing.
                if (!string.IsNullOrEmpty(btnAD.Tag.ToString()))
                    System.Diagnostics.Process.Start("iexplore.exe", btnAD.Tag.ToString());
            }
            catch { }
        }
        /// <summary>
        /// 初始化广告图
        /// </summary>
        public void RefreshUIAD()
        {
            var ads = FindProductADsManage.GetADsInfo();
            if (ads != null && ads.Count > 0)
            {
                ADsInfo model = null;
                foreach (var ad in ads)
                {
                    // Picks the first ad whose displayTag has '2' as its second character, e.g.
                    // "12" matches but "21" does not; tags shorter than two characters are
                    // skipped.
                    if (ad.displayTag != null && ad.displayTag.Length > 1 && ad.displayTag.Substring(1, 1) == "2")
                    {
                        model = ad;
                        break;
                    }
                }
                // The image must already be stored locally under the URL's file name, e.g.
                // ".../img/banner.png" as Global.ImagePath\banner.png; otherwise there is no ad.
                string filePath = model == null || string.IsNullOrEmpty(model.pictureUrl) ? null : System.IO.Path.Combine(Global.ImagePath, System.IO.Path.GetFileName(model.pictureUrl));
                if (filePath != null && System.IO.File.Exists(filePath))
                {
                    rADs.Height = new GridLength(116, GridUnitType.Pixel);
                    var shellFile = Microsoft.WindowsAPICodePack.Shell.ShellFile.FromFilePath(filePath);
                    // The picture comes from the file's large shell thumbnail rather than from
                    // decoding the file directly.
                    var image = shellFile.Thumbnail.LargeBitmapSource;
                    imgAD.Source = image;
                    btnAD.Tag = model.pictureLinkUrl;
                }
                else
                {
                    rADs.Height = new GridLength(0, GridUnitType.Pixel);
                }
            }
            else
            {
                rADs.Height = new GridLength(0, GridUnitType.Pixel);
            }
        }
        /// <summary>
        /// 点击播放广告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                // Only a button whose DataContext is an AdInfo opens a link; any other click does
                // nothing.
                AdInfo adInfo = btn.DataContext as AdInfo;
                if (adInfo != null)
                {
                    try
                    {
                        System.Diagnostics.Process.Start("iexplore.exe", adInfo.adLinkUrl);
                    }
                    catch { }
                }
            }
        }
    }
}
