/*
 * Process-wide holder for device identity, APN settings, the logged-in user and the cached offers
 * list, reached through Instance. Instance creates the object on first access and fills both APN
 * entries with fixed names. LoginUser stays null until Global's static constructor assigns it.
 * PreferentialList loads Preferential.xml on first read and starts
 * PreferentialManage.UpdatePreferentialInfo, which later refills this same collection on the UI
 * thread and updates PreferentialVersion.
 */
using AlwaysOnline.Model;
using AlwaysOnline.Utils;
using AlwaysOnline.ViewModel;
using System.Collections.ObjectModel;

namespace AlwaysOnline.Manage
{
    public class InstanceBridge
    {        
        static InstanceBridge _instance = null;
        public static InstanceBridge Instance
        {
            get
            {
                // Created on first access with no locking; the APN defaults are set before the
                // instance is returned.
                if (_instance == null)
                {
                    _instance = new InstanceBridge();
                    _instance.PrivateApn = new ApnInfo();
                    _instance.PrivateApn.APN = "bjlenovo01.xfdz.njm2mapn";
                    _instance.PublicApn = new ApnInfo();
                    _instance.PublicApn.APN = "bjlenovo02.xfdz.njm2mapn";
                }
                return _instance;
            }
        }

        /// <summary>
        /// Default ICCID, sent with the ad and offer refresh requests until something assigns
        /// another value.
        /// </summary>
        string _iccid = "8986061501000889172";
        /// <summary>
        /// Callers use the part after "||"; this default has none, so they send "1111".
        /// </summary>
        string _deviceid = "11111";
        ApnInfo _privateApn = null;
        ApnInfo _publicApn = null;
        UserInfo _loginUser = null;
        ObservableCollection<ItemsInfo> _preferentialList = null;
        string _preferentialVersion = "0";
        public string ICCID
        {
            get
            {
                return _iccid;
            }
            set
            {

                // The setters only skip a same-value write and raise no change notification.
                if (_iccid != value)
                {
                    _iccid = value;
                }
            }
        }

        public string DeviceID
        {
            get
            {
                return _deviceid;
            }
            set
            {

                if (_deviceid != value)
                {
                    _deviceid = value;
                }
            }
        }

        public ApnInfo PrivateApn
        {
            get
            {
                return _privateApn;
            }
            set
            {
                if (_privateApn != value)
                {
                    _privateApn = value;
                }
            }
        }

        public ApnInfo PublicApn
        {
            get
            {
                return _publicApn;
            }
            set
            {
                if (_publicApn != value)
                {
                    _publicApn = value;
                }
            }
        }

        /// <summary>
        /// Null until Global's static constructor runs; the SDK wrappers and LoginHelper
        /// dereference it directly.
        /// </summary>
        public UserInfo LoginUser
        {
            get
            {
                return _loginUser;
            }
            set
            {
                _loginUser = value;
            }
        }

        public string PreferentialVersion
        {
            get
            {
                return _preferentialVersion;
            }
            set
            {
                _preferentialVersion = value;
            }
        }

       
        public ObservableCollection<ItemsInfo> PreferentialList
        {

            get
            {                               
                if (_preferentialList == null)
                {
                    PreferentialInfo tmpPInfo = ConvertorHelper.ReadFromXml<PreferentialInfo>(Global.ConfigPath + "Preferential.xml") as PreferentialInfo;
                    // Only the items of the first data entry are used, and the cached version is
                    // kept only when they exist. Otherwise PreferentialVersion stays "0" for the
                    // refresh request.
                    if (tmpPInfo != null && tmpPInfo.data != null && tmpPInfo.data.Count > 0 && tmpPInfo.data[0].items != null)
                    {
                        _preferentialList = tmpPInfo.data[0].items;
                        _preferentialVersion = tmpPInfo.version;
                    }
                    else
                    {
                        _preferentialList = new ObservableCollection<ItemsInfo>();
                    }
                    PreferentialManage.UpdatePreferentialInfo();
                }
                return _preferentialList;
            }
            set { _preferentialList = value; }
        }
    }
}
