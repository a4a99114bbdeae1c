/*
 * Data contract for a connection check reply. It holds a return code, an optional nested warning
 * with a title, content, a server-chosen action and a button label, plus version and bind status.
 * Every value is kept as a string and matched to its JSON key by the DataMember names.
 */
using System.Runtime.Serialization;

namespace AlwaysOnline.Model
{
    /// <summary>
    /// 连接状态检测对象
    /// </summary>
    [DataContract]
    public class AliveCheckInfo
    {
        /// <summary>
        /// 返回码 0000000 为检测成功 0000011 为检测失败
        /// </summary>
        [DataMember(Order = 1, Name = "retcode")]
        public string retcode { get; set; }

        /// <summary>
        /// 警示信息
        /// </summary>
        [DataMember(Order = 2, Name = "warning")]
        public WarningInfo warning{get;set;}

        [DataMember(Order = 3, Name = "version")]
        public string version { get; set; }

        [DataMember(Order = 4, Name = "bindStatus")]
        public string bindStatus { get; set; }

        /// <summary>
        /// Nested inside AliveCheckInfo and reached through its warning property. It carries no
        /// DataContract attribute of its own.
        /// </summary>
        public class WarningInfo
        {
            /// <summary>
            /// 警示标题高4字节为告警开始时间 低4字节设备
            /// </summary>
            [DataMember(Order = 1, Name = "title")]
            public string title { get; set; }

            /// <summary>
            /// 注释内容 指的是 注释的是提示
            /// </summary>
            [DataMember(Order = 2, Name = "content")]
            public string content { get; set; }

            /// <summary>
            /// 服务器端指定客户端做的动作
            /// </summary>
            [DataMember(Order = 3, Name = "action")]
            public string action { get; set; }

            /// <summary>
            /// 按钮的动作提示，用于显示到提示信息按钮上，非必传入项
            /// </summary>
            [DataMember(Order = 4, Name = "actionName")]
            public string actionName { get; set; }

        }

    }
}
