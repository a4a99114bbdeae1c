/*
 * One day's usage entry; the chart code parses datePoint with DateTime.Parse and flowSize with
 * double.Parse, so both must be parseable.
 */
using System.Runtime.Serialization;

namespace AlwaysOnline.Model
{
    [DataContract]
    public class FlowInfo
    {
        /// <summary>
        /// 日期格式为:yyyy/MM/dd
        /// </summary>
        [DataMember(Order = 1, Name = "datePoint")]
        public string datePoint { get; set; }

        /// <summary>
        /// 当前天已使用的流量信息
        /// </summary>
        [DataMember(Order = 2, Name = "flowSize")]
        public string flowSize { get; set; }


    }
}
