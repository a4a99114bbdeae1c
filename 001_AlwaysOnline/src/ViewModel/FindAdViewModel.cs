using AlwaysOnline.Manage;
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace AlwaysOnline.ViewModel
{
    /// <summary>
    /// 发现页的广告列表：先读缓存 FindAd.xml，再从服务器更新
    /// </summary>
    public class FindAdViewModel : ViewModelBase
    {
        private static FindAdViewModel _instance = null;
        public static FindAdViewModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FindAdViewModel();
                }
                return _instance;
            }
        }

        public ObservableCollection<AdInfo> AdList { get; private set; }

        private FindAdViewModel()
        {
            FindAdInfo tmpInfo = ConvertorHelper.ReadFromXml<FindAdInfo>(Global.ConfigPath + "FindAd.xml") as FindAdInfo;
            AdList = tmpInfo != null && tmpInfo.info != null ? tmpInfo.info : new ObservableCollection<AdInfo>();
            UpdateAdList();
        }

        public void UpdateAdList()
        {
            ThreadPool.QueueUserWorkItem(action =>
            {
                var tmpInfo = FindAdHelper.UpdateFindAdInfo(Global.ConfigPath, Global.ImagePath, InstanceBridge.Instance.ICCID,
                     InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token, "");
                if (tmpInfo != null && tmpInfo.info != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        AdList.Clear();
                        foreach (var ad in tmpInfo.info)
                        {
                            AdList.Add(ad);
                        }
                    }), DispatcherPriority.Normal);
                }
            });
        }
    }
}
