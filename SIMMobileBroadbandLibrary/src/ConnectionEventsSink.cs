/*
 * Receives connection notifications from the Windows Mobile Broadband COM API and passes each one
 * on to a public delegate field. Connect and disconnect completions are logged through SIMLog and
 * pass their status code through unchanged. State changes instead query the connection and
 * translate its activation state into the library's MBN_CONNECT_STATE. A handler whose delegate
 * field is null skips the call but still writes its console line. The fields are plain delegates
 * rather than events, so assigning one replaces any earlier subscriber, while += adds another.
 */
using System;
using Microsoft.MBN;

namespace SIMMobileBroadbandLibrary
{
    class ConnectionEventsSink : IMbnConnectionEvents
    {
        #region 申明

        #region 定义委托，用于通知系统

        //连接完成
        public delegate void ConnectComplete(int status);
        /// <summary>
        /// Receives only the status code from the completion notification; the connection object
        /// and requestID are not passed on.
        /// </summary>
        public ConnectComplete ConnectCompleteCallBack;

        //连接状态更改
        public delegate void ConnectStateChange(MBN_CONNECT_STATE status);
        /// <summary>
        /// Receives a translated MBN_CONNECT_STATE rather than the connection, so subscribers never
        /// need to call back into the COM object.
        /// </summary>
        public ConnectStateChange ConnectStateChangeCallBack;

        //断开连接完成
        public delegate void DisconnectComplete(int status);
        public DisconnectComplete DisconnectCompleteCallBack;

        //语音呼叫状态更改，如果语音呼叫启动或终止，请求将发布到此事件接收器。
        public delegate void VoiceCallStateChange(IMbnConnection newConnection);
        public VoiceCallStateChange VoiceCallStateChangeCallBack;

        #endregion

        #endregion

        #region 构造与析构
        public ConnectionEventsSink()
        { }

        ~ConnectionEventsSink()
        { }

        #endregion

        #region 方法

        //连接完成
        public void OnConnectComplete(IMbnConnection newConnection, uint requestID, int status)
        {
            SIMLog.Log("OnConnectComplete");
            if (ConnectCompleteCallBack != null)
                ConnectCompleteCallBack(status);

            Console.WriteLine("OnConnectComplete");
        }

        //连接状态更改
        public void OnConnectStateChange(IMbnConnection newConnection)
        {
            // Any exception thrown by the state query, the mapping or a subscriber ends the
            // handler without a console line and without reaching the COM caller.
            try
            {
                // Starts at NONE, so an activation state that matches no case below falls through
                // the default branch and is reported as NONE.
                MBN_CONNECT_STATE status = MBN_CONNECT_STATE.MBN_CONNECT_STATE_NONE;

                MBN_ACTIVATION_STATE state;
                string contextstate;
                // The state is read from the connection when the handler runs instead of being
                // carried in the notification; the second out value is only used in the console
                // line.
                newConnection.GetConnectionState(out state, out contextstate);

                // Each listed activation state maps one to one onto the MBN_CONNECT_STATE member
                // with the same suffix. For example, MBN_ACTIVATION_STATE_ACTIVATING becomes
                // MBN_CONNECT_STATE_ACTIVATING.
                switch (state)
                {
                    case MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_NONE:
                        status = MBN_CONNECT_STATE.MBN_CONNECT_STATE_NONE;
                        break;
                    case MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_ACTIVATED:
                        status = MBN_CONNECT_STATE.MBN_CONNECT_STATE_ACTIVATED;
                        break;
                    case MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_ACTIVATING:
                        status = MBN_CONNECT_STATE.MBN_CONNECT_STATE_ACTIVATING;
                        break;
                    case MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_DEACTIVATED:
                        status = MBN_CONNECT_STATE.MBN_CONNECT_STATE_DEACTIVATED;
                        break;
                    case MBN_ACTIVATION_STATE.MBN_ACTIVATION_STATE_DEACTIVATING:
                        status = MBN_CONNECT_STATE.MBN_CONNECT_STATE_DEACTIVATING;
                        break;
                    default:
                        break;
                }

                if (ConnectStateChangeCallBack != null)
                    ConnectStateChangeCallBack(status);

                Console.WriteLine("OnConnectStateChange - " + contextstate + " - " + state);
            }
            catch (Exception ex)
            { }
        }

        //断开连接完成
        public void OnDisconnectComplete(IMbnConnection newConnection, uint requestID, int status)
        {
            SIMLog.Log("OnDisconnectComplete");
            if (DisconnectCompleteCallBack != null)
                DisconnectCompleteCallBack(status);

            Console.WriteLine("OnDisconnectComplete");
        }

        //语音呼叫状态更改，如果语音呼叫启动或终止，请求将发布到此事件接收器。
        public void OnVoiceCallStateChange(IMbnConnection newConnection)
        {
            // The connection object itself is forwarded, so any state the subscriber needs must be
            // queried from it; nothing is read here.
            if (VoiceCallStateChangeCallBack != null)
                VoiceCallStateChangeCallBack(newConnection);

            Console.WriteLine("OnVoiceCallStateChange");
        }

        #endregion
    }
}
