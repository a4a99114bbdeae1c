using System.Runtime.Serialization;

namespace AlwaysOnline.Model
{
    /// <summary>
    /// 流量包对象
    /// </summary>
    [DataContract]
    public class PacketFlowInfo
    {
        /// <summary>
        /// 返回码
        /// </summary>
        [DataMember(Order = 1, Name = "retcode")]
        public string retCode { get; set; }

        /// <summary>
        /// 流量包剩余量
        /// </summary>
        [DataMember(Order = 2, Name = "surplusCapacityFlow")]
        public  string surplusCapacityFlow { get; set; }

        /// <summary>
        /// 流量包过期时间
        /// </summary>
        [DataMember(Order = 3, Name = "expirationDate")]
        public string expirationDate { get; set; }

        /// <summary>
        /// 基础流量
        /// </summary>
        [DataMember(Order = 4, Name = "flowBaseSize")]
        public string flowBaseSize { get; set; }

        /// <summary>
        /// 剩余可用流量
        /// </summary>
        [DataMember(Order = 5, Name = "availableFlow")]
        public string availableFlow { get; set; }

        /// <summary>
        /// 已用流量 
        /// </summary>
        [DataMember(Order = 6, Name = "usedFlow")]
        public string usedFlow { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        [DataMember(Order = 7, Name = "beforeflowDate")]
        public string timestamp { get; set; }
    }
}
