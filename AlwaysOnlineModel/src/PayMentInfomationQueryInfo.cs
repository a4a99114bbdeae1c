using System.Runtime.Serialization;

namespace AlwaysOnline.Model
{
    /// <summary>
    /// 支付信息查询
    /// </summary>
    [DataContract]
    public class PayMentInfomationQueryInfo
    {
        /// <summary>
        /// 返回码
        /// </summary>
        [DataMember(Order = 1, Name = "retCode")]
        public string retCode { get; set; }

        /// <summary>
        /// 最后一次支付的金额
        /// </summary>
        [DataMember(Order = 1, Name = "paymentMoney")]
        public string paymentMoney { get; set; }

        /// <summary>
        /// 最后一次购买的时间24小时制：如：2017-01-07 11:20:20
        /// </summary>
        [DataMember(Order = 1, Name = "paymentTime")]
        public string paymentTime { get; set; }

        /// <summary>
        /// 最后一次购买的流量包名称
        /// </summary>
        [DataMember(Order = 1, Name = "goodsName")]
        public string goodsName { get; set; }

    }
}
