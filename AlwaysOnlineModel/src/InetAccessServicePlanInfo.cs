using System.Runtime.Serialization;

namespace AlwaysOnline.Model
{
    /// <summary>
    /// 产品查询接口
    /// </summary>
    [DataContract]
    public class InetAccessServicePlanInfo
    {
        /// <summary>
        /// 移动盒子ID
        /// </summary>
        [DataMember(Order = 1, Name = "iccid")]
        public string iccid { get; set; }

        /// <summary>
        /// 移动电话号码
        /// </summary>
        [DataMember(Order = 2, Name = "nacid")]
        public string nacid { get; set; }

        /// <summary>
        /// 返回码
        /// </summary>
        [DataMember(Order = 3, Name = "retcode")]
        public string retcode { get; set; }

        /// <summary>
        /// 产品计费名称
        /// </summary>
        [DataMember(Order = 4, Name = "ratePlanName")]
        public string ratePlanName { get; set; }

        /// <summary>
        /// 到期日期
        /// </summary>
        [DataMember(Order = 5, Name = "expirationDate")]
        public string expirationDate { get; set; }

        /// <summary>
        /// 有效期(月)
        /// </summary>
        [DataMember(Order = 6, Name = "termLength")]
        public string termLength { get; set; }

        /// <summary>
        /// 剩余流量
        /// </summary>
        [DataMember(Order = 7, Name = "dataRemaining")]
        public string dataRemaining { get; set; }

        /// <summary>
        /// 流量(M)
        /// </summary>
        [DataMember(Order = 8, Name = "capacity")]
        public string capacity { get; set; }

        /// <summary>
        /// 当前时间戳
        /// </summary>
        [DataMember(Order = 9, Name = "timestamp")]
        public string timestamp { get; set; }
    }
}
