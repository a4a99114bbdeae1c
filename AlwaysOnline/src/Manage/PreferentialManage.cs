/*
 * Refreshes the offers list held by InstanceBridge.PreferentialList, using the same pattern as
 * FindProductADsManage. UpdatePreferentialInfo runs on a thread-pool thread and claims a
 * lock-protected IsUpdating flag, so a request made while one is running returns at once. It sends
 * the ICCID, device part, token and current version to PreferentialHelper. A result whose first
 * data entry has items replaces the version and the list contents on the UI dispatcher, and the
 * flag is released only after that or when nothing usable came back.
 */
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace AlwaysOnline.Manage
{
    public class PreferentialManage
    {
        /// <summary>
        /// Shared by the refresh and the status getter and setter; access it only under
        /// updatingLock.
        /// </summary>
        static bool IsUpdating = false;
        static Object updatingLock = new Object();

        /// <summary>
        /// 刷新优惠信息
        /// </summary>
        public static void UpdatePreferentialInfo()
        {
            ThreadPool.QueueUserWorkItem(action =>
            {
                // Test-and-set under the lock, so overlapping calls cannot both start a download.
                lock (updatingLock)
                {
                    if (IsUpdating)
                        return;
                    IsUpdating = true;
                }
                // The device argument is the text after "||" in DeviceID. The version sent is the
                // one loaded from Preferential.xml, or "0".
                var tmpPInfo = PreferentialHelper.UpdatePreferentialInfo(Global.ConfigPath, Global.ImagePath, InstanceBridge.Instance.ICCID,
                     InstanceBridge.Instance.DeviceID.Substring(InstanceBridge.Instance.DeviceID.IndexOf("||") + 2), InstanceBridge.Instance.LoginUser.Token,
                     InstanceBridge.Instance.PreferentialVersion);
                if (tmpPInfo != null && tmpPInfo.data != null && tmpPInfo.data.Count > 0 && tmpPInfo.data[0].items != null)
                {                    
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The version is updated together with the items, so the next request
                        // reports the version of what is shown.
                        InstanceBridge.Instance.PreferentialVersion = tmpPInfo.version;
                        // Refilled in place so bound views update. The list already exists here
                        // because the getter built it before requesting this refresh.
                        InstanceBridge.Instance.PreferentialList.Clear();
                        foreach (var p in tmpPInfo.data[0].items)
                        {
                            InstanceBridge.Instance.PreferentialList.Add(p);
                        }
                        SetPreferentialInfoUpdateStatus(false);
                    }), DispatcherPriority.Normal);
                }
                else
                {
                   // No usable data leaves the list and version unchanged.
                   SetPreferentialInfoUpdateStatus(false);
                }
            });
        }

        /// <summary>
        /// 刷新优惠信息大图
        /// </summary>
        public static bool UpDataPreferentialPicture(string folderPath)
        {
            return PreferentialHelper.UpDataPreferentialPicture(folderPath);
        }


        /// <summary>
        /// 获得优惠信息更新状态
        /// </summary>
        /// <returns></returns>
        public static bool GetPreferentialInfoUpdateStatus()
        {
            bool isUpdating = false;
            lock (updatingLock)
            {
                isUpdating = IsUpdating;
            }
            return isUpdating;
        }

        /// <summary>
        /// 设置优惠信息更新状态
        /// </summary>
        /// <param name="b"></param>
        public static void SetPreferentialInfoUpdateStatus(bool b)
        {
            lock (updatingLock)
            {
                IsUpdating = b;
            }
        }

        public static System.Collections.ObjectModel.ObservableCollection<ItemsInfo> GetPreferentialInfo()
        {
            // The first call loads the cached XML and starts a refresh through the InstanceBridge
            // getter.
            return InstanceBridge.Instance.PreferentialList;
        }
    }
}
