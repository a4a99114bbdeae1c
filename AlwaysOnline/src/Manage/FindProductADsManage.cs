/*
 * Maintains the product-recommendation list that the find-ad and recharge views display. The first
 * read of ProductADsInfoList loads the cached ProductADs.xml and queues a refresh through
 * ProductADsInfo. The refresh runs on a thread-pool thread, and a lock-protected IsUpdating flag
 * makes a request that arrives while another is running return at once rather than wait. Fetched
 * items are filtered by the first character of displayTag against Global.MyCardType, then copied
 * into the same collection on the UI dispatcher, after which whichever of the two views is showing
 * is told to redraw.
 */
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using AlwaysOnline.View;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace AlwaysOnline.Manage
{
    public class FindProductADsManage
    {
        /// <summary>
        /// True from the moment a refresh claims the work until its UI update finishes or it finds
        /// nothing usable. Access it only under updatingLock.
        /// </summary>
        static bool IsUpdating = false;
        static Object updatingLock = new Object();
        /// <summary>
        /// Lazily created by the ProductADsInfoList getter. It is then refilled in place, so views
        /// bound to it see updates without rebinding.
        /// </summary>
        static ObservableCollection<ADsInfo> _productADsInfoList = null;
        /// <summary>
        /// 产品推荐
        /// </summary>
        public static void ProductADsInfo()
        {
            ThreadPool.QueueUserWorkItem(action =>
            {

                // Test-and-set under the lock, so two overlapping calls cannot both start a
                // download.
                lock (updatingLock)
                {
                    if (IsUpdating)
                        return;
                    IsUpdating = true;
                }
                // The device argument is the text after "||" in DeviceID, so "abc||XYZ" gives
                // "XYZ". Without "||", IndexOf returns -1 and the substring starts at index 1, so
                // the default "11111" gives "1111".
                var tmpPInfo = FindProductADsHelper.UpdateProductADsInfo(Global.ConfigPath, Global.ImagePath, InstanceBridge.Instance.ICCID,
                     InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token,
                     InstanceBridge.Instance.PreferentialVersion);
                // A null or empty result leaves the current list untouched and only releases the
                // flag.
                if (tmpPInfo != null && tmpPInfo.productAds!=null && tmpPInfo.productAds.Count > 0)
                {
                    // The collection is bound to the UI, so it is cleared and refilled on the
                    // dispatcher thread. IsUpdating stays true until this queued work finishes.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // If the list was never read, this getter loads the XML and requests
                        // another refresh. That request is dropped because IsUpdating is still
                        // true.
                        ProductADsInfoList.Clear();
                        foreach (var p in tmpPInfo.productAds)
                        {
                            // Only the first character of displayTag decides visibility. "1..." is
                            // kept for a private card and "2..." for a public card, and every
                            // other tag is dropped.
                            var tag = p.displayTag.Substring(0, 1);
                            if (Global.MyCardType == CardType.PrivateCard && tag=="1")
                            {
                                ProductADsInfoList.Add(p);
                            }
                            else if(Global.MyCardType == CardType.PublicCard && tag=="2")
                            {
                                ProductADsInfoList.Add(p);
                            }

                        }
                        // The redraw reaches a view only when the current window is a PopupWindow
                        // whose main page content is a FindAdView or a RechargeView; otherwise the
                        // list is updated silently.
                        PopupWindow popup = Global.CurrentWindow as PopupWindow;
                        if (popup != null)
                        {
                            MainPageView mainPage = popup.viewMain.Child as MainPageView;
                            if (mainPage != null)
                            {
                                FindAdView findAdView = mainPage.bdrContent.Child as FindAdView;
                                if (findAdView != null)
                                {
                                    findAdView.RefreshUIAD();
                                }
                                RechargeView recharge = mainPage.bdrContent.Child as RechargeView;
                                if (recharge != null)
                                {
                                    recharge.RefreshUIAD();
                                }
                            }
                        }
                        // Released only after the list and views are updated, so a new refresh
                        // cannot start while the old items are being replaced.
                        SetAdInfoUpdateStatus(false);
                    }), DispatcherPriority.Normal);
                }
                else
                {
                    SetAdInfoUpdateStatus(false);
                }
            });
        }
        /// <summary>
        /// get方法获得产品推荐更新状态
        /// </summary>
        /// <returns></returns>

        public static bool GetAdInfoUpdateStatus()
        {
            bool isUpdating = false;
            lock (updatingLock)
            {
                isUpdating = IsUpdating;
            }
            return isUpdating;
        }

        /// <summary>
        /// 设置产品推荐的是否正在更新的标识
        /// </summary>
        /// <param name="b"></param>
        public static void SetAdInfoUpdateStatus(bool b)
        {
            lock (updatingLock)
            {
                IsUpdating = b;
            }
        }

        /// <summary>
        /// The first read loads the cached ProductADs.xml, not filtered by card type, then starts
        /// a refresh. Later reads return the same instance.
        /// </summary>
        public static ObservableCollection<ADsInfo> ProductADsInfoList
        {
            // Not locked. It is read from the UI thread, including inside the refresh callback.
            get
            {
                if (_productADsInfoList == null)
                {
                    // The cached file is a fallback until the server refresh arrives; a missing or
                    // empty result gives an empty collection.
                    ProductADsInfo tmpPInfo = ConvertorHelper.ReadFromXml<ProductADsInfo>(Global.ConfigPath + "ProductADs.xml") as ProductADsInfo;
                    if (tmpPInfo != null && tmpPInfo.productAds != null && tmpPInfo.productAds.Count > 0)
                    {
                       
                        _productADsInfoList = tmpPInfo.productAds;
                    }
                    else
                    {
                        _productADsInfoList = new ObservableCollection<ADsInfo>();
                    }
                    // A refresh is requested on every first build of the list, including when the
                    // cache was usable.
                    FindProductADsManage.ProductADsInfo();
                }
                return _productADsInfoList;
            }
            // Assigning replaces the instance, so views bound to the old collection stop receiving
            // the refresh's changes.
            set { _productADsInfoList = value; }
        }

        public static ObservableCollection<ADsInfo> GetADsInfo()
        {
            return ProductADsInfoList;
        }
    }
}
