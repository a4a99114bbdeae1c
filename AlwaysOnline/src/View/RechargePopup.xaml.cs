/*
 * Shows the outcome of a recharge order: a success grid with price, order number and product
 * image, or a failure grid with the order number. The success grid's button waits five seconds on
 * a worker thread and then queries the payment status. Depending on the reply, it either switches
 * to the failure grid or refreshes the main page's plan view and closes the hosting window.
 */
using AlwaysOnline.Control;
using AlwaysOnline.Manage;
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using AlwaysOnline.ViewModel;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace AlwaysOnline.View
{
    /// <summary>
    /// RechargePopup.xaml 的交互逻辑
    /// </summary>
    public partial class RechargePopup : UserControl
    {

        private goodsOrderInfo _goodorderInfo;
        private bool _isRechargeSuccess;
        private GoodInfo _goodInfo;
        /// <summary>
        /// The fields are stored before InitializeComponent; the display is filled only on Loaded.
        /// </summary>
        public RechargePopup(goodsOrderInfo goodorderInfo, GoodInfo goodInfo, bool isRechargeSuccess)
        {
            _goodInfo = goodInfo;
            _goodorderInfo = goodorderInfo;
            _isRechargeSuccess = isRechargeSuccess;
            InitializeComponent();
            this.Loaded += RechargePopup_Loaded;
            btnClose.Click += BtnClose_Click;
            btnRechargeSuccess.Click += BtnRechargeSuccess_Click;
        }

        private void BtnRechargeSuccess_Click(object sender, RoutedEventArgs e)
        {
            
            LoadAnimation loadAnimation = new LoadAnimation();

            //加载动画
            bdrAnimation.Child = loadAnimation;

            //获取支付结果
            Dispatcher mainDispatcher = Dispatcher.CurrentDispatcher;

            // The click runs on the UI thread, so the dispatcher captured just above is the one
            // that owns these controls, and the results are marshalled back through it.
            ThreadStart threadStart = delegate()
            {
                Thread.Sleep(5000);
               // The device argument is the part of DeviceID after the first "||", so "a||b" gives
               // "b"; without "||", IndexOf returns -1 and the substring starts at index 1.
               var paymentInfo = WebSyncHelper.payMentInfomationQuery(InstanceBridge.Instance.ICCID, InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token, _goodorderInfo.merchantOrderId); 
                

               
                mainDispatcher.BeginInvoke(new Action(() =>
                {

                    // A null reply or retCode "-10" counts as failure, and any other reply is
                    // treated as paid; the loading animation is removed either way.
                    if (paymentInfo == null || paymentInfo.retCode == "-10")
                    {
                        gridRechargeSuccess.Visibility = Visibility.Collapsed;
                        gridRechargeFail.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ViewModel.MainPageViewModel.Instance.RefreshInetAccessServicePlanView();
                        //关闭充值界面
                        Window window = ((Viewbox)this.Parent).Parent as Window;
                        if (window != null)
                        {
                            window.Close();
                        }
                    }
                    bdrAnimation.Child = null;//去掉
                }));
            };
            // Each click starts its own background query thread.
            Thread t = new Thread(threadStart);
            t.IsBackground = true;
            t.Start();
            
        }

        /// <summary>
        /// The cast requires the control to sit directly in a Viewbox whose parent is the window.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {

            //关闭充值界面
            Window window = ((Viewbox)this.Parent).Parent as Window;
            if (window != null)
            {
                window.Close();
            }
        }

        private void RechargePopup_Loaded(object sender, RoutedEventArgs e)
        {
            LanguageHelper languageHelper = new LanguageHelper(LanguageHelper.LanguagePath);
            tbmoney.Text = languageHelper.GetMutiLanguageText("money");
            tbOrderID.Text = languageHelper.GetMutiLanguageText("Order Number");
            btnRechargeSuccess.Content = languageHelper.GetMutiLanguageText("I have finished recharge");
            tbFailOrderID.Text = languageHelper.GetMutiLanguageText("Order Number");
            tbRechargeFail.Text = languageHelper.GetMutiLanguageText("Recharge fail");
            btnClose.Content = languageHelper.GetMutiLanguageText("Btn close");
            tbRechargePopup.Text = languageHelper.GetMutiLanguageText("Not close the window before recharge");

            // The caller's success flag chooses which grid shows first; both grids display the
            // same order number.
            if (_isRechargeSuccess)
            {
                gridRechargeSuccess.Visibility = Visibility.Visible;
                gridRechargeFail.Visibility = Visibility.Collapsed;
            }
            else
            {
                gridRechargeSuccess.Visibility = Visibility.Collapsed;
                gridRechargeFail.Visibility = Visibility.Visible;
            }

            rOrderID.Text = _goodorderInfo.merchantOrderId;
            rMoney.Text = _goodInfo.goodPrice;
            rFailOrderID.Text = _goodorderInfo.merchantOrderId;

            // Each image gets its own BitmapImage, and RelativeOrAbsolute accepts either a full
            // URL or a relative path.
            imgOrder.Source = new BitmapImage(new Uri(_goodInfo.goodUrlImg,UriKind.RelativeOrAbsolute));//logo
            imgFailOrder.Source = new BitmapImage(new Uri(_goodInfo.goodUrlImg, UriKind.RelativeOrAbsolute));//logo
           
        }
    }
}
