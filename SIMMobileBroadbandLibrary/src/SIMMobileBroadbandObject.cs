/*
 * Public entry point of the library. It owns one SIMMobileBroadband instance and exposes that
 * object's queries and commands through methods of the same names. It also offers a public
 * delegate field for each notification. SIMMobileBroadbandInitialize must run before the
 * notifications work. It attaches a relay from every inner callback to the matching field here,
 * and only then initializes the inner object, so notifications reach these fields from the start.
 * Almost every method returns the inner result unchanged. ConnectNet differs: if the software
 * radio is off, it first switches it on and waits before connecting.
 */
using System;
using Microsoft.MBN;
using System.Collections.Generic;
using System.Linq;                      //Linq
using System.Runtime.InteropServices;   //COM接口支持
using System.Xml.Linq;                  //Linq Xml操作相关类
using System.Text;                      //编码转换
using System.Diagnostics;               //EvennLog
using Windows.Networking.NetworkOperators;

namespace SIMMobileBroadbandLibrary
{
    /// <summary>
    ///  SIM5360 Mobile Broadband 对象，提供了SIMMobileBroadband对象的全部MBN实现
    /// </summary>
    public class SIMMobileBroadbandObject
    {
        #region 参数

        #region 本类使用的类
        /// <summary>
        /// Created with this object and assigned nowhere else, so every call and every relay goes
        /// to this one instance for the object's lifetime.
        /// </summary>
        private SIMMobileBroadband m_SIMMobileBroadband = new SIMMobileBroadband();

        #endregion

        #endregion

        #region 公开事件
        #region 连接和断开
        //连接完成
        public delegate void ConnectComplete(int status);
        /// <summary>
        /// These are public fields rather than events. Assigning one replaces earlier subscribers,
        /// += adds another, and outside code can also invoke or clear them. Inside this class they
        /// are invoked only by the relays attached in SIMMobileBroadbandInitialize.
        /// </summary>
        public ConnectComplete ConnectCompleteCallBack;

        //连接状态更改
        public delegate void ConnectStateChange(MBN_CONNECT_STATE status);
        public ConnectStateChange ConnectStateChangeCallBack;

        //断开连接完成
        public delegate void DisconnectComplete(int status);
        public DisconnectComplete DisconnectCompleteCallBack;

        //语音呼叫状态更改
        public delegate void VoiceCallStateChange(IMbnConnection newConnection);
        public VoiceCallStateChange VoiceCallStateChangeCallBack;
        #endregion

        #region 连接配置文件和设备接口检测相关
        //通知上层连接配置文件已更新
        public delegate void ProfileUpdate();
        public ProfileUpdate ProfileUpdateCallBack;

        //通知上层连接配置文件新增成功
        public delegate void ConnectionProfileArrival();
        public ConnectionProfileArrival ConnectionProfileArrivalCallBack;

        //通知上层连接配置文件被移除
        public delegate void ConnectionProfileRemoval();
        public ConnectionProfileRemoval ConnectionProfileRemovalCallBack;

        //通知上层设备接口被发现
        public delegate void DeviceInterfaceArrival();
        public DeviceInterfaceArrival DeviceInterfaceArrivalCallBack;

        //通知上层设备接口被移除
        public delegate void DeviceInterfaceRemoval();
        public DeviceInterfaceRemoval DeviceInterfaceRemovalCallBack;
        #endregion

        #region 信号及网络
        //信号强度发生变化
        public delegate void SignalStateChange(int SignalStrength);
        /// <summary>
        /// Carries the inner object's strength value unchanged.
        /// </summary>
        public SignalStateChange SignalStateChangeCallBack;

        //通知上层设备当前网络类型
        public delegate void SignalClassChange(MBN_SIGNAL_DATA_CLASS SignalClass);
        public SignalClassChange SignalClassChangeCallBack;
        #endregion

        #region 模块状态
        //设备当前状态
        public delegate void ReadyStateChange(MBN_READY_DER_STATE DERstate);
        public ReadyStateChange ReadyStateChangeCallBack;

        //软件无线电状态
        //通知上层设备当前state
        public delegate void RadioStateChange(MBN_RADIO_STATE RadioState);
        /// <summary>
        /// Relayed from the inner object's callback of the same name, separately from
        /// SetSoftwareRadioStateCompleteCallBack below.
        /// </summary>
        public RadioStateChange RadioStateChangeCallBack;

        //设置软件无线电完成
        public delegate void SetSoftwareRadioStateComplete(MBN_RADIO_STATE RadioState);
        public SetSoftwareRadioStateComplete SetSoftwareRadioStateCompleteCallBack;
        #endregion

        #endregion

        #region 构造与析构
        public SIMMobileBroadbandObject()
        { }

        ~SIMMobileBroadbandObject()
        { }
        #endregion

        #region 类的初始化及关闭函数

        /// <summary>
        /// 初始化Mobile Broadband对象
        /// </summary>
        /// <returns>是否成功</returns>
        public bool SIMMobileBroadbandInitialize()
        {
            #region 绑定事件
            // Each lambda reads this object's field when the notification fires, not when the
            // relay is attached. Subscribers set before or after initialization are therefore both
            // served, and a null field drops the notification. Calling this method twice attaches
            // a second relay to every callback, so each notification would reach subscribers
            // twice.
            m_SIMMobileBroadband.ConnectCompleteCallBack += new SIMMobileBroadband.ConnectComplete((int state) =>
            {
                if (ConnectCompleteCallBack != null)
                    ConnectCompleteCallBack(state);
            });

            m_SIMMobileBroadband.ConnectStateChangeCallBack += new SIMMobileBroadband.ConnectStateChange((MBN_CONNECT_STATE state) =>
            {
                if (ConnectStateChangeCallBack != null)
                    ConnectStateChangeCallBack(state);
            });

            m_SIMMobileBroadband.DisconnectCompleteCallBack += new SIMMobileBroadband.DisconnectComplete((int state) =>
            {
                if (DisconnectCompleteCallBack != null)
                    DisconnectCompleteCallBack(state);
            });

            m_SIMMobileBroadband.VoiceCallStateChangeCallBack += new SIMMobileBroadband.VoiceCallStateChange((IMbnConnection state) =>
            {
                if (VoiceCallStateChangeCallBack != null)
                    VoiceCallStateChangeCallBack(state);
            });

            m_SIMMobileBroadband.ProfileUpdateCallBack += new SIMMobileBroadband.ProfileUpdate(() =>
            {
                if (ProfileUpdateCallBack != null)
                    ProfileUpdateCallBack();
            });

            m_SIMMobileBroadband.ConnectionProfileArrivalCallBack += new SIMMobileBroadband.ConnectionProfileArrival(() =>
            {
                if (ConnectionProfileArrivalCallBack != null)
                    ConnectionProfileArrivalCallBack();
            });

            m_SIMMobileBroadband.ConnectionProfileRemovalCallBack += new SIMMobileBroadband.ConnectionProfileRemoval(() =>
            {
                if (ConnectionProfileRemovalCallBack != null)
                    ConnectionProfileRemovalCallBack();
            });

            m_SIMMobileBroadband.DeviceInterfaceArrivalCallBack += new SIMMobileBroadband.DeviceInterfaceArrival(() =>
            {
                if (DeviceInterfaceArrivalCallBack != null)
                    DeviceInterfaceArrivalCallBack();
            });

            m_SIMMobileBroadband.DeviceInterfaceRemovalCallBack += new SIMMobileBroadband.DeviceInterfaceRemoval(() =>
            {
                if (DeviceInterfaceRemovalCallBack != null)
                    DeviceInterfaceRemovalCallBack();
            });

            m_SIMMobileBroadband.SignalStateChangeCallBack += new SIMMobileBroadband.SignalStateChange((int SignalStrength) =>
            {
                if (SignalStateChangeCallBack != null)
                    SignalStateChangeCallBack(SignalStrength);
            });

            m_SIMMobileBroadband.SignalClassChangeCallBack += new SIMMobileBroadband.SignalClassChange((MBN_SIGNAL_DATA_CLASS SignalClass) =>
            {
                if (SignalClassChangeCallBack != null)
                    SignalClassChangeCallBack(SignalClass);
            });

            m_SIMMobileBroadband.ReadyStateChangeCallBack += new SIMMobileBroadband.ReadyStateChange((MBN_READY_DER_STATE DERstate) =>
            {
                if (ReadyStateChangeCallBack != null)
                    ReadyStateChangeCallBack(DERstate);
            });

            m_SIMMobileBroadband.RadioStateChangeCallBack += new SIMMobileBroadband.RadioStateChange((MBN_RADIO_STATE RadioState) =>
            {
                if (RadioStateChangeCallBack != null)
                    RadioStateChangeCallBack(RadioState);
            });

            m_SIMMobileBroadband.SetSoftwareRadioStateCompleteCallBack += new SIMMobileBroadband.SetSoftwareRadioStateComplete((MBN_RADIO_STATE RadioState) =>
            {
                if (SetSoftwareRadioStateCompleteCallBack != null)
                    SetSoftwareRadioStateCompleteCallBack(RadioState);
            });
            #endregion

            // Runs only after all thirteen relays are attached, so notifications raised while the
            // inner object starts up are already forwarded. Its bool result is returned unchanged.
            return m_SIMMobileBroadband.SIMMobileBroadbandInitialize();
        }

        public bool SIMMobileBroadbandUnInitialize()
        {
            // The relays attached during initialization remain on the inner object; only the inner
            // uninitialize runs here, and its result is returned as is.
            return m_SIMMobileBroadband.SIMMobileBroadbandUnInitialize();
        }
        #endregion

        #region 方法
        /// <summary>
        /// 获取模块准备状态
        /// </summary>
        /// <returns>准备状态</returns>
        public MBN_READY_DER_STATE GetDeviceReadyState()
        {
            // Returns the inner object's translated ready state, the same enum that
            // ReadyStateChangeCallBack carries.
            return m_SIMMobileBroadband.GetDeviceReadyState();
        }

        /// <summary>
        /// 获取SIM卡的ID号
        /// </summary>
        /// <returns>SIM卡的ID号</returns>
        public string GetSubscriberInformationICCID()
        {
            return m_SIMMobileBroadband.GetSubscriberInformationICCID();
        }

        /// <summary>
        /// 获取IMSI
        /// </summary>
        /// <returns>IMSI</returns>
        public string GetSubscriberInformationIMSI()
        {
            return m_SIMMobileBroadband.GetSubscriberInformationIMSI();
        }

        /// <summary>
        /// 获取模块的IMEI ID
        /// </summary>
        /// <returns>模块的IMEI ID</returns>
        public string GetCapabilityIMEI()
        {
            return m_SIMMobileBroadband.GetCapabilityIMEI();
        }

        /// <summary>
        /// 获取配置文件
        /// </summary>
        /// <returns>配置文件</returns>
        public string GetConnectionProfileApply()
        {
            return m_SIMMobileBroadband.GetConnectionProfileApply();
        }

        /// <summary>
        /// 获取配置文件对应的APN
        /// </summary>
        /// <param name="ProfileName">配置文件名称</param>
        /// <returns>配置文件对应的APN</returns>
        public string GetConnectionProfileAPN(string ProfileName)
        {
            // The profile name is passed through unchanged; any lookup happens in the inner
            // object.
            return m_SIMMobileBroadband.GetConnectionProfileAPN(ProfileName);
        }

        /// <summary>
        /// 获取配置文件的列表
        /// </summary>
        /// <returns>配置文件列表</returns>
        public List<String> GetConnectionProfileAPNList()
        {
            return m_SIMMobileBroadband.GetConnectionProfileAPNList();
        }

        /// <summary>
        /// 创建新的配置文件
        /// </summary>
        /// <param name="ProfileName">配置文件名称</param>
        /// <param name="xmlinfo">配置文件xml</param>
        /// <returns>是否成功</returns>
        public bool CreateConnectionProfileNew(string ProfileName, string xmlinfo)
        {
            // The XML profile text is handed over as a string; this layer neither parses nor
            // checks it.
            return m_SIMMobileBroadband.CreateConnectionProfileNew(ProfileName, xmlinfo);
        }

        /// <summary>
        /// 修改配置文件
        /// </summary>
        /// <param name="ProfileName">配置文件名称</param>
        /// <param name="xmlinfo">配置文件xml</param>
        /// <returns>是否成功</returns>
        public bool UpdateConnectionProfileNew(string ProfileName, string xmlinfo)
        {
            return m_SIMMobileBroadband.UpdateConnectionProfileNew(ProfileName, xmlinfo);
        }

        /// <summary>
        /// 删除配置文件
        /// </summary>
        /// <param name="ProfileName">配置文件名称</param>
        /// <returns>是否成功</returns>
        public bool DeleteConnectionProfile(string ProfileName)
        {
            return m_SIMMobileBroadband.DeleteConnectionProfile(ProfileName);
        }

        /// <summary>
        /// 获取设备的联网状态。 
        /// </summary>
        /// <returns>设备的联网状态</returns>
        public MBN_CONNECT_STATE ConnectState()
        {
            // Pass-through query, useful alongside ConnectStateChangeCallBack when a caller needs
            // the state without waiting for a notification.
            return m_SIMMobileBroadband.ConnectState();
        }

        /// <summary>
        /// 将设备连接到互联网。 
        /// </summary>
        /// <param name="ProfileName">使用的配置文件名称，如果存在个数大于1的同名配置文件，会得到不确定的结果，应避免配置文件的重名</param>
        /// <param name="strAPN">APN</param>
        /// <returns>连接结果代码</returns> 
        public MBN_CONNECT_ERROR_CODE ConnectNet(string ProfileName, string strAPN)
        {
            // The radio check is best effort. Any exception thrown while reading or setting the
            // radio state is swallowed, and the connection attempt below still runs.
            try
            {
                //检查是否为飞行模式
                MBN_RADIO_STATE state = GetSoftwareRadioState();
                // Only the OFF state triggers a change; any other reported radio state goes
                // straight to connecting. For example, with the radio off, the call switches it on
                // and then blocks for ten seconds before connecting.
                if (state == MBN_RADIO_STATE.MBN_RADIO_OFF_STATE)
                {
                    SetSoftwareRadioStateDev(MBN_RADIO_STATE.MBN_RADIO_ON_STATE);
                    // A fixed 10000 ms pause on the calling thread gives the radio time to come
                    // up. No radio callback is awaited, and the new state is not read again.
                    System.Threading.Thread.Sleep(10000);
                }
            }
            catch (Exception ex)
            { }

            // Reached in every case, including after a failed radio check; the inner error code is
            // returned as is.
            return m_SIMMobileBroadband.ConnectNet(ProfileName, strAPN);
        }

        /// <summary>
        /// 将设备从互联网断开 
        /// </summary>
        /// <returns>是否成功</returns>
        public bool DisconnectNet()
        {
            return m_SIMMobileBroadband.DisconnectNet();
        }

        /// <summary>
        /// 开关设备
        /// </summary>
        public void SetSoftwareRadioStateDev(MBN_RADIO_STATE state)
        {
            // Returns nothing, so a caller that needs the outcome must watch the radio callbacks
            // or query GetSoftwareRadioState.
            m_SIMMobileBroadband.SetSoftwareRadioStateDev(state);
        }

        /// <summary>
        /// 获取硬件开关状态
        /// </summary>
        /// <returns>硬件开关状态</returns>
        public MBN_RADIO_STATE GetHardwareRadioState()
        {
            return m_SIMMobileBroadband.GetHardwareRadioState();
        }

        /// <summary>
        /// 获取软件开关状态
        /// </summary>
        /// <returns>软件开关状态</returns>
        public MBN_RADIO_STATE GetSoftwareRadioState()
        {
            // ConnectNet consults this software state only; the hardware state above plays no part
            // in its decision.
            return m_SIMMobileBroadband.GetSoftwareRadioState();
        }

        /// <summary>
        /// 获取设备当前的信号强度
        /// </summary>
        /// <returns>强度值</returns>
        public int GetSignalStrengthDevice()
        {
            return m_SIMMobileBroadband.GetSignalStrengthDevice();
        }

        /// <summary>
        /// 获取当前的网络制式
        /// </summary>
        /// <returns>网络制式</returns>
        public MBN_SIGNAL_DATA_CLASS GetCurrentSignalDataClass()
        {
            return m_SIMMobileBroadband.GetCurrentSignalDataClass();
        }

        public void ReadAccountRadioState()
        {
            // Uses the Windows Runtime MobileBroadbandAccount API directly rather than the inner
            // object, and takes the first available network account.
            IReadOnlyList<string> accountIds = MobileBroadbandAccount.AvailableNetworkAccountIds;
            // With an empty account list there is no first entry, so the indexing throws before
            // any account is created.
            MobileBroadbandAccount account = MobileBroadbandAccount.CreateFromNetworkAccountId(accountIds[0]);
            var state = account.CurrentDeviceInformation.CurrentRadioState;
        }
        #endregion
    }
}
