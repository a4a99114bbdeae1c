using System.Runtime.Serialization;
using System.Collections.ObjectModel;
namespace AlwaysOnline.Model
{
    /// <summary>
    /// 商品类
    /// </summary>
    [DataContract]
    public class GoodsQueryInfo
    {
        /// <summary>
        /// 返回码
        /// </summary>
        [DataMember(Order = 1, Name = "retCode")]
        public string retCode { get; set; }
       

        /// <summary>
        /// 信息列表
        /// </summary>
        [DataMember(Name = "info")]
        public ObservableCollection<GoodInfo> info { get; set; }
    }

    /// <summary>
    /// 支付参数实体
    /// </summary>
    public class goodsOrderInfo
    {
        /// <summary>
        /// 返回码
        /// </summary>
        [DataMember(Order = 1, Name = "retCode")]
        public string retCode { get; set; }


        /// <summary>
        /// 商家私参数 参数信息:(valueNow|extStart|extFooter|elapsed)
        /// </summary>
        [DataMember(Order = 2, Name = "privateAttach")]
        public string privateAttach { get; set; }

        /// <summary>
        /// 支付环境 paytest为测试支付环境 payopen为正式支付环境
        /// </summary>
        [DataMember(Order = 3, Name = "realm")]
        public string realm { get; set; }

        /// <summary>
        /// 请求的支付方式 000支付宝 001线下 011：银联 100：WAP 101 湖北WAP
        /// </summary>
        [DataMember(Order = 4, Name = "payType")]
        public string payType { get; set; }

        /// <summary>
        /// 商品支付总价
        /// </summary>
        [DataMember(Order = 5, Name = "payAmount")]
        public string payAmount { get; set; }

        /// <summary>
        /// 商铺名
        /// </summary>
        [DataMember(Order = 6, Name = "stName")]
        public string stName { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        [DataMember(Order = 7, Name = "productName")]
        public string productName { get; set; }

        /// <summary>
        /// 商家订单号
        /// </summary>
        [DataMember(Order = 8, Name = "merchantOrderId")]
        public string merchantOrderId { get; set; }
        /// <summary>
        /// 用户名 
        /// </summary>
        [DataMember(Order = 9, Name = "userName")]
        public string userName { get; set; }
        /// <summary>
        /// 支付用户名ID 
        /// </summary>
        [DataMember(Order = 10, Name = "userId")]
        public string userId { get; set; }

    }
    /// <summary>
    /// 商品信息类
    /// </summary>
    public class GoodInfo
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        [DataMember(Order = 1, Name = "goodId")]
        public string goodId { get; set; }

        /// <summary>
        /// 商品展示的图片地址
        /// </summary>
        [DataMember(Order = 2, Name = "goodUrlImg")]
        public string goodUrlImg { get; set; }

        /// <summary>
        /// 商品名称简写 
        /// </summary>
        [DataMember(Order = 3, Name = "goodsName")]
        public string goodsName { get; set; }

        /// <summary>
        /// 商品 详细简介 
        /// </summary>
        [DataMember(Order = 4, Name = "goodDesc")]
        public string goodDesc { get; set; }

        /// <summary>
        /// 商品的默认销售价格 
        /// </summary>
        [DataMember(Order = 5, Name = "goodPrice")]
        public string goodPrice { get; set; }
    }
}
