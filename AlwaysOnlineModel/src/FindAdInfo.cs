/*
 * Data contracts for an advertisement query reply: a return code and an observable list of AdInfo
 * entries. Each entry holds an image address, price, name, target link and introduction text as
 * plain strings.
 */
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace AlwaysOnline.Model
{
 /// <summary>
    /// 获取广告信息的对象
    /// </summary>
    [DataContract]
    public class FindAdInfo
    {
        /// <summary>
        /// 返回码
        /// </summary>
        [DataMember(Order = 1, Name ="retCode")]
        public string retCode { get; set; }

        /// <summary>
        /// 信息列表
        /// </summary>
        [DataMember(Name = "info")] 
        public ObservableCollection<AdInfo> info { get; set; }
        
    }

    /// <summary>
    /// The Order values fix the element order when serializing. adPrice stays a string here, so any
    /// arithmetic needs parsing outside this type.
    /// </summary>
    [DataContract]
    public class AdInfo
    {
        /// <summary>
        /// 图片Url
        /// </summary>
        [DataMember(Order = 1, Name = "imgUrl")] 
        public string imgUrl { get; set; }

        /// <summary>
        /// 模板价
        /// </summary>
        [DataMember(Order = 2, Name = "adPrice")] 
        public string adPrice { get; set; }

        /// <summary>
        /// 广告名称
        /// </summary>
        [DataMember(Order = 3, Name = "adName")] 
        public string adName { get; set; }

        /// <summary>
        /// 客户跳转链接地址
        /// </summary>
        [DataMember(Order = 4, Name = "adLinkUrl")]
        public string adLinkUrl { get; set; }
        
        /// <summary>
        /// 广告简介
        /// </summary>
        [DataMember(Order = 5, Name = "adLintroduce")]
        public string adLintroduce { get; set; }
        
    }
}
