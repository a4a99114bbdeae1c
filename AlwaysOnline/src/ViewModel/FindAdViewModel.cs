/*
 * Singleton view model holding the find page's ad list. The private constructor fills AdList once
 * from FindAd.xml in the config folder, or with an empty list. It then passes that same collection
 * and a server fetch to Global.RefreshList, so bindings keep one collection.
 */
using AlwaysOnline.Manage;
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using System.Collections.ObjectModel;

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
            Global.RefreshList(AdList, () =>
            {
                // The request sends the ICCID, the part of DeviceID after the first "||", and the
                // login token. A null reply is passed on as null.
                var info = FindAdHelper.UpdateFindAdInfo(Global.ConfigPath, Global.ImagePath, InstanceBridge.Instance.ICCID,
                     InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token, "");
                return info == null ? null : info.info;
            });
        }
    }
}
