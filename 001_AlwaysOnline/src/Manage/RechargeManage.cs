using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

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
                UpdateGoodInfo();
            }
            return _goodList;
        }

        public static void UpdateGoodInfo()
        {
            ThreadPool.QueueUserWorkItem(action =>
            {
                var tmpInfo = RechargeHelper.UpdateGoodsQueryInfo(Global.ConfigPath, Global.ImagePath, InstanceBridge.Instance.ICCID,
                     InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token, "");
                if (tmpInfo != null && tmpInfo.info != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _goodList.Clear();
                        foreach (var good in tmpInfo.info)
                        {
                            _goodList.Add(good);
                        }
                    }), DispatcherPriority.Normal);
                }
            });
        }
    }
}
