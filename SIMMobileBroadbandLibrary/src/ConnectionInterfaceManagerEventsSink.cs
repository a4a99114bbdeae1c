/*
 * Relays interface arrival and removal notifications from the Mobile Broadband interface manager
 * to two parameterless delegate fields. Each notification is logged through SIMLog first. The
 * interface object in each notification is not passed on. A subscriber therefore learns only that
 * a device appeared or disappeared and must look the interface up again itself. A null field skips
 * the call but still writes the console line.
 */
using System;
using Microsoft.MBN;

namespace SIMMobileBroadbandLibrary
{
    class ConnectionInterfaceManagerEventsSink : IMbnInterfaceManagerEvents
    {
        #region 申明

        #region 定义委托，用于通知系统
        //通知上层设备接口被发现
        public delegate void DeviceInterfaceArrival();
        public DeviceInterfaceArrival DeviceInterfaceArrivalCallBack;

        //通知上层设备接口被移除
        public delegate void DeviceInterfaceRemoval();
        public DeviceInterfaceRemoval DeviceInterfaceRemovalCallBack;

        #endregion

        #endregion

        #region 构造与析构
        public ConnectionInterfaceManagerEventsSink()
        { }

        ~ConnectionInterfaceManagerEventsSink()
        { }

        #endregion

        #region 方法

        //接口到达，已创建对象
        public void OnInterfaceArrival(IMbnInterface newInterface)
        {
            SIMLog.Log("OnInterfaceArrival");
            if(DeviceInterfaceArrivalCallBack != null)
                DeviceInterfaceArrivalCallBack();

            Console.WriteLine("OnConnectionProfileArrival");
        }

        //接口消失，接口对象已不可用
        public void OnInterfaceRemoval(IMbnInterface oldInterface)
        {
            SIMLog.Log("OnInterfaceRemoval");
            if(DeviceInterfaceRemovalCallBack != null)
                DeviceInterfaceRemovalCallBack();

            //Device Removal
            Console.WriteLine("OnConnectionProfileRemoval");
        }
        #endregion
    }
}
