/*
 * Code-behind for a recharge panel that shows the SIM's ICCID, lets the user pick one package from
 * radio buttons and orders it on a background thread. Picking a package stores it in a field that
 * the Recharge button reads. A Checked handler and a Click handler share a flag so that clicking
 * the selected package again deselects it. An optional ad banner is laid out from locally cached
 * images, and a successful order opens a payment page in Internet Explorer and then a modal
 * summary popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.IO;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Threading;

using AlwaysOnline.Control;
using AlwaysOnline;
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using Microsoft.WindowsAPICodePack.Shell;

namespace AlwaysOnline.View
{
    /// <summary>
    /// RechargeView.xaml 的交互逻辑
    /// </summary>
    public partial class RechargeView : UserControl
    {
        /// <summary>
        /// The selected package, or null when none is chosen; set and cleared only by rb_Click and
        /// read by btnRecharge_Click.
        /// </summary>
        private GoodInfo _goodInfo = null;

        /// <summary>
        /// False only between a radio button's Checked event and its Click event, which is how
        /// rb_Click tells a new selection from a click on the button that is already checked.
        /// </summary>
        private bool IsChange=true;
        public RechargeView()
        {
            InitializeComponent();
            
            txtICCID.Text = Manage.InstanceBridge.Instance.ICCID;

            LanguageHelper lh = new LanguageHelper(LanguageHelper.LanguagePath);
            rICCID.Text = lh.GetMutiLanguageText("ICCID");

            tbmoney.Text = " " + lh.GetMutiLanguageText("money");

            btnRecharge.Content = lh.GetMutiLanguageText("Recharge");
            tbMobileRecharge.Text = lh.GetMutiLanguageText("recharge stay tuned");
            this.DataContext = AlwaysOnline.ViewModel.RechargeViewModel.Instance;
            btnRecharge.Click +=new RoutedEventHandler(btnRecharge_Click);

            btnAD.Click +=new RoutedEventHandler(BtnAD_Click);

            RefreshUIAD();
            // The mobile recharge grid is shown only when the global card type is ChinaMobile and
            // is collapsed for every other type.
            if (Manage.Global.MyCardType == CardType.ChinaMobile)
            {
                gridMobileRecharge.Visibility = Visibility.Visible;
            }
            else
            {
                gridMobileRecharge.Visibility = Visibility.Collapsed;
            }
        }

        private void BtnAD_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tag holds the ad link that RefreshUIAD stores; any exception, including from a
                // Tag that was never set, is caught and ignored.
                if (!string.IsNullOrEmpty(btnAD.Tag.ToString()))
                    Process.Start("iexplore.exe", btnAD.Tag.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Public, so the layout can be rebuilt when the ad list changes.
        /// </summary>
        public void RefreshUIAD()
        {
            ObservableCollection<ADsInfo> listAds = Manage.FindProductADsManage.GetADsInfo();

            if (listAds != null && listAds.Count > 0)
            {
                ADsInfo adsInfo = null;

                foreach (ADsInfo p in listAds)
                {
                    // Only the second character of displayTag decides: "01" qualifies, "10" or "0"
                    // does not; the first match wins.
                    if (p.displayTag != null && p.displayTag.Length > 1 && p.displayTag.Substring(1, 1) == "1")
                    {
                        adsInfo = p;

                        break;
                    }
                }

                // An ad whose image is not stored locally is treated as no ad.
                string img = adsInfo == null || string.IsNullOrEmpty(adsInfo.pictureUrl) ? null : System.IO.Path.Combine(Manage.Global.ImagePath, System.IO.Path.GetFileName(adsInfo.pictureUrl));
                if (img != null && System.IO.File.Exists(img))
                {
                    // With an ad the rows take 116, 66 and 96 px (278 in all); without one they
                    // take 0, 120 and 156 px (276), so the goods area keeps roughly the same
                    // space.
                    rADs.Height = new GridLength(116, GridUnitType.Pixel);
                    rdICCID.Height = new GridLength(66, GridUnitType.Pixel);
                    rGoods.Height = new GridLength(96, GridUnitType.Pixel);

                    rICCID.Margin = new Thickness(25, 10, 0, 0);
                    txtICCID.Margin = new Thickness(25, 0, 0, 0);

                    // The image is loaded as a Windows shell thumbnail rather than decoded
                    // directly.
                    ShellFile shellFile = ShellFile.FromFilePath(img);
                    BitmapSource shellThumb = shellFile.Thumbnail.LargeBitmapSource;
                    imgAD.Source = shellThumb;

                    btnAD.Tag = adsInfo.pictureLinkUrl;
                }
                else
                {
                    rADs.Height = new GridLength(0, GridUnitType.Pixel);
                    rdICCID.Height = new GridLength(120, GridUnitType.Pixel);
                    rGoods.Height = new GridLength(156, GridUnitType.Pixel);

                    rICCID.Margin = new Thickness(25, 30, 0, 0);
                    txtICCID.Margin = new Thickness(25, 0, 0, 20);

                }
            }
            else
            {
                rADs.Height = new GridLength(0, GridUnitType.Pixel);
                rdICCID.Height = new GridLength(120, GridUnitType.Pixel);
                rGoods.Height = new GridLength(156, GridUnitType.Pixel);

                rICCID.Margin = new Thickness(25, 30, 0, 0);
                txtICCID.Margin = new Thickness(25, 0, 0, 20);
            }
        }

        private void rb_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                
                GoodInfo goodInfo = rb.DataContext as GoodInfo;
                if (goodInfo != null)
                {
                    // In WPF, clicking an unchecked radio button raises Checked before Click, so
                    // IsChange is false here and the package is selected; clicking the checked
                    // button raises no Checked, leaving IsChange true, so the else branch unchecks
                    // it.
                    if (!IsChange)
                    {
                       
                        txtPrice.Text = goodInfo.goodPrice;
                        _goodInfo = goodInfo;
                        IsChange = true;
                    }
                    else
                    {
                        rb.IsChecked = false;
                        
                        // Deselecting resets the shown price to "0" and clears the selection, so
                        // Recharge will ask for a package again.
                        txtPrice.Text = "0";
                        _goodInfo = null;
                    }
                   
                }
            }
        }
        
        private void btnRecharge_Click(object sender, RoutedEventArgs e)
        {
            LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);
            if (_goodInfo == null)
            {
                PopupView popupView = new PopupView(languageHelper.GetMutiLanguageText("Please select a combo"), 1, "");
                PopupWindow popupWindow = new PopupWindow(popupView, false, false);
                popupWindow.ShowDialog();
                return;
            }

            // The loading animation stays in bdrAnimation until the result is handled on the UI
            // thread.
            LoadAnimation loadAnimation = new LoadAnimation();
            bdrAnimation.Child = loadAnimation;

            // Captured on the UI thread so the worker can send its result back to it.
            Dispatcher currentDispatcher = Dispatcher.CurrentDispatcher;
            // The package chosen at the click, so clearing the selection meanwhile changes nothing.
            GoodInfo goodInfo = _goodInfo;
            ThreadStart threadStart = new ThreadStart(delegate ()
            {
                // The device ID part after "||" is sent: "abc||XYZ" gives index 3, plus 2 is 5, so
                // "XYZ"; without "||" IndexOf returns -1 and only the first character is dropped.
                goodsOrderInfo goodsOrderInfo = WebSyncHelper.GoodsOrder(Manage.InstanceBridge.Instance.ICCID, Manage.InstanceBridge.Instance.DeviceID.Substring(Manage.InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), Manage.InstanceBridge.Instance.LoginUser.Token, goodInfo.goodId);

                // The result is handled on the UI thread because it touches controls and opens
                // windows.
                currentDispatcher.BeginInvoke((Action)delegate()
                {
                    // A null order is shown as a failure popup.
                    if (goodsOrderInfo == null)
                    {
                        PopupView popupView = new PopupView(languageHelper.GetMutiLanguageText("Recharge fail Try Again Later"), 1, "");
                        PopupWindow popupWindow = new PopupWindow(popupView, false, false);
                        popupWindow.ShowDialog();
                    }
                    else
                    {
                        try
                        {
                            // The order fields are appended as query parameters to privateAttach,
                            // which serves as the base of the payment URL.
                            string param = "&realm=" + goodsOrderInfo.realm + "&payType=" + goodsOrderInfo.payType + "&payAmount=" + goodsOrderInfo.payAmount + "&stName=" + goodsOrderInfo.stName + "&productName=" + goodsOrderInfo.productName + "&merchantOrderId=" + goodsOrderInfo.merchantOrderId + "&userName=" + goodsOrderInfo.userName + "&userId=" + goodsOrderInfo.userId;

                            LogHelper.WriteLog(goodsOrderInfo.privateAttach+ param);
                            // If starting the browser fails, the exception is ignored and the
                            // summary popup still opens.
                            Process.Start("iexplore.exe", goodsOrderInfo.privateAttach + param);
                        }
                        catch
                        {

                        }

                        // The popup is modal and owned by the current main window.
                        RechargePopup rechargePopup = new RechargePopup(goodsOrderInfo, goodInfo, true);

                        PopupWindow popupWindow = new PopupWindow(rechargePopup, false, false);
                        popupWindow.Owner = Manage.Global.CurrentWindow;       
                        popupWindow.ShowDialog();

                        
                    }

                    // Reached on both the failure and the success path, so the animation is always
                    // removed.
                    bdrAnimation.Child = null;

                }, DispatcherPriority.Normal, null);

            });

            
            Thread th = new Thread(threadStart);
            // As a background thread it does not keep the process alive if the application exits
            // before the order call returns.
            th.IsBackground = true;
            th.Start();
        }

        private void rb_Checked(object sender, RoutedEventArgs e)
        {
            // Set before rb_Click runs for the same click; see IsChange.
            IsChange = false;
        }
    }
}
