/*
 * Builds the shared package list lazily. The first call fills it from GoodsQuery.xml in the config
 * folder, or leaves it empty, then hands it and a server fetch to Global.RefreshList. Later calls
 * return that same collection.
 */
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using System.Collections.ObjectModel;

namespace AlwaysOnline.Manage
{
    /// <summary>
    /// 充值套餐列表：先读缓存 GoodsQuery.xml，再从服务器更新
    /// </summary>
    public class RechargeManage
    {
        static ObservableCollection<GoodInfo> _goodList = null;

        public static ObservableCollection<GoodInfo> GetGoodInfo()
        {
            if (_goodList == null)
            {
                GoodsQueryInfo tmpInfo = ConvertorHelper.ReadFromXml<GoodsQueryInfo>(Global.ConfigPath + "GoodsQuery.xml") as GoodsQueryInfo;
                _goodList = tmpInfo != null && tmpInfo.info != null ? tmpInfo.info : new ObservableCollection<GoodInfo>();
                Global.RefreshList(_goodList, () =>
                {
                    // The part of DeviceID after the first "||" is sent. Without "||", IndexOf
                    // gives -1 and Substring(1) drops only the first character.
                    var info = RechargeHelper.UpdateGoodsQueryInfo(Global.ConfigPath, Global.ImagePath, InstanceBridge.Instance.ICCID,
                         InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token, "");
                    return info == null ? null : info.info;
                });
            }
            return _goodList;
        }
    }
}
