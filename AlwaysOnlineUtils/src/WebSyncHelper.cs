/*
 * Calls the service's HTTP endpoints and turns their JSON replies into model objects. Each public
 * method builds a query string on BaseURL_NEW or BaseURL, and many add a signature made by
 * applying SHA256 twice to iccid + deviceid + st. The method then logs the URL, sends it through
 * SendPost as a POST with an empty body, logs the reply and passes it to ConvertorHelper.FromJson.
 * None of these methods reads the status code SendPost reports, so a failed call reaches the JSON
 * step as an empty string. RealName and GetDetail return URLs instead: RealName builds one
 * locally, and GetDetail appends a query to URL text fetched from the server.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

using AlwaysOnline.Model;

namespace AlwaysOnline.Utils
{
    public class WebSyncHelper
    {
        /// <summary>
        /// Both bases are mutable statics read at call time and must end with a slash, since paths
        /// are appended directly. BaseURL is used only for the .xhtml pages in ActivityCard and
        /// RealName.
        /// </summary>
        public static string BaseURL_NEW = "http://service.example/";
        public static string BaseURL = "http://service.example/";
        #region 获取服务状态
        //返回接口数据实体
        public static ServiceStatusInfo GetServiceStatusInfo(string iccid, string deviceid,string st)
        {
            //拼接接口url
            string s = SHA256(SHA256(iccid + deviceid + st));
            // s is the lowercase hex SHA256 of the lowercase hex SHA256 of the three values joined
            // with no separator. string.Format inserts every value unescaped, so each must already
            // be valid in a query string.
            string url = BaseURL_NEW + "serviceStatus/queryStatus?"
                + string.Format("iccid={0}&deviceid={1}&st={2}&s={3}",
                iccid, deviceid, st, s);

            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            // status only fills the ref parameter. On any transport failure retStr is empty, and
            // that empty string is what reaches FromJson.
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<ServiceStatusInfo>(retStr);
        }
        #endregion

        #region 激活上网服务
        /// <summary>
        /// 激活上网服务
        /// </summary>
        /// <param name="iccid"></param>
        /// <param name="deviceid"></param>
        /// <returns></returns>
        public static ServiceStatusInfo ActiveInetAccessService(string iccid, string deviceid, string st)
        {
            //拼接接口url
            string s = SHA256(SHA256(iccid + deviceid + st));
            string url = BaseURL_NEW + "deviceActive/activeCard?"
                + string.Format("iccid={0}&deviceid={1}&st={2}&s={3}",
                iccid, deviceid, st, s);

            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);

            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<ServiceStatusInfo>(retStr);
        }
        #endregion

        #region 获取上网套餐
        /// <summary>
        /// 获取上网套餐
        /// </summary>
        /// <param name="iccid"></param>
        /// <param name="deviceid"></param>
        /// <returns></returns>
        public static InetAccessServicePlanInfo GetInetAccessServicePlan(string iccid, string deviceid, string st)
        {
            string s = SHA256(SHA256(iccid + deviceid + st));

            string url = BaseURL_NEW + "deviceQueryOnline/queryOnline?"
                + string.Format("iccid={0}&deviceid={1}&st={2}&s={3}",
                iccid, deviceid, st, s);

            LogHelper.WriteLog(url);
            
            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);

            LogHelper.WriteLog(retStr);
            

            //解析
            return ConvertorHelper.FromJson<InetAccessServicePlanInfo>(retStr);
        }
        #endregion

        #region 供应商开启上网
        public static ServiceStatusInfo OpenInternet(string iccid, string deviceid, string st)
        {
            string s = SHA256(SHA256(iccid + deviceid + st));

            string url = BaseURL_NEW + "deviceOpenInternet/openInter?"
                + string.Format("iccid={0}&deviceid={1}&st={2}&s={3}",
                iccid, deviceid, st, s);

            LogHelper.WriteLog(url);
            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);
            
            //解析
            return ConvertorHelper.FromJson<ServiceStatusInfo>(retStr);
        }
        #endregion

        #region 心跳检测
        /// <summary>
        /// 心跳检测
        /// </summary>
        /// <param name="iccid"></param>
        /// <param name="deviceid"></param>
        /// <returns></returns>
        public static AliveCheckInfo AliveCheck(string iccid, string deviceid)
        {
            string lanversion = LanguageHelper.GetLanguage();
            if (lanversion.Contains("-"))
            {
                // Keeps only the part after the hyphen, lowercased below: zh-TW becomes tw and
                // sr-Latn becomes latn, while a plain code such as en is sent unchanged.
                lanversion = lanversion.Substring(lanversion.IndexOf("-") + 1);
            }

            string url = BaseURL_NEW + "deviceHeartCheck/heartCheck?"
                + string.Format("iccid={0}&deviceid={1}&lanversion={2}",
                iccid, deviceid, lanversion.ToLower());

            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);

            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<AliveCheckInfo>(retStr);
        }
        #endregion
        #region 关闭上网
        //返回接口数据实体
        public static ServiceStatusInfo CloseInternet(string iccid, string deviceid, string st)
        {
            string s = SHA256(SHA256(iccid + deviceid + st));
            
                //拼接接口url
            string url = BaseURL_NEW + "deviceCloseInternet/closeInter?"
                + string.Format("iccid={0}&deviceid={1}&st={2}&s={3}",
                iccid, deviceid, st, s);

            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<ServiceStatusInfo>(retStr);
        }
        #endregion

        #region 活动卡
        //返回接口数据实体
        public static PreferentialInfo ActivityCard(string iccid, string deviceid, string st)
        {
            //拼接接口url
            string s = SHA256(SHA256(iccid + deviceid + st));
            
            string lanversion = LanguageHelper.GetLanguage();
            if (lanversion.Contains("-"))
            {
                lanversion = lanversion.Substring(lanversion.IndexOf("-") + 1);
            }

            // Unlike the other signed calls, this one targets BaseURL and also sends the trimmed
            // language code.
            string url = BaseURL + "activitycard.xhtml?"
                + string.Format("iccid={0}&deviceid={1}&st={2}&s={3}&lanversion={4}",
                iccid, deviceid, st, s,lanversion.ToLower());
            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<PreferentialInfo>(retStr);
        }
        #endregion

        #region 验证SIM卡是否可用
        public static ServiceStatusInfo VerifySIM(string iccid, string imei,string st)
        {
            // No signature here, and the second identifier is sent as imei rather than deviceid.
            string url = BaseURL_NEW + "deviceVerifySim/verifySim?"
                + string.Format("iccid={0}&imei={1}&st={2}",
                iccid, imei, st);

            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<ServiceStatusInfo>(retStr);
        }
        #endregion

        #region 查询可购买的商品列表
        //返回接口数据实体
        public static GoodsQueryInfo GoodsQuery(string iccid, string deviceid, string st)
        {
            //拼接接口url
            string url = BaseURL_NEW + "querygoods/querygoods?"
                + string.Format("iccid={0}", iccid);
            // Only iccid goes into the query; deviceid and st are accepted but not used in the
            // URL.
            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<GoodsQueryInfo>(retStr);
        }
        #endregion

        #region 下订单
        //返回接口数据实体
        public static goodsOrderInfo GoodsOrder(string iccid, string deviceid, string st, string goodid)
        {
            //拼接接口url
            string url = BaseURL_NEW + "deviceorder/goodsorder?"
                + string.Format("iccid={0}&goodId={1}&st={2}",
                iccid, goodid,st);
            // Sends iccid, goodId and st with no signature; deviceid is not sent.
            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<goodsOrderInfo>(retStr);
        }
        #endregion

        #region 查询支付信息
        //返回接口数据实体
        public static PayMentInfomationQueryInfo payMentInfomationQuery(string iccid, string deviceid, string st,string orderID)
        {
            //拼接接口url
            string url = BaseURL_NEW + "paymentquery/paymentquery?"
                + string.Format("orderID={0}",
                orderID);
            // Only orderID is sent; the other three parameters are not used.
            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<PayMentInfomationQueryInfo>(retStr);
        }
        #endregion

        #region 查找_广告_接口
        /// <summary>
        /// 查找_广告_接口
        /// </summary>
        /// <param name="iccid"></param>
        /// <param name="deviceid"></param>
        /// <param name="st"></param>
        /// <returns></returns>
        public static FindAdInfo FindAd(string iccid, string deviceid, string st)
        {
            //拼接接口url
            string lanversion = LanguageHelper.GetLanguage();

            // Here the full locale is sent, such as zh-CN, not the trimmed lowercase code that
            // AliveCheck and ActivityCard use.
            string url = BaseURL_NEW + "find/findserver?"
                + string.Format("languageTag={0}",
                lanversion);
            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<FindAdInfo>(retStr);
        }
        #endregion

        #region 查询流量包
        //返回接口数据实体
        public static PacketFlowInfo PacketFlowQuery(string iccid, string imei, string st)
        {
            // The format string has only {0}, so string.Format drops the imei and st arguments.
            string url = BaseURL_NEW + "deviceFlowQuery/flowQuery?"
                + string.Format("iccid={0}",
                iccid, imei, st);

            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<PacketFlowInfo>(retStr);
        }

        #endregion

        #region 每天流量查询
        /// <summary>
        /// 每天流量查询
        /// </summary>
        /// <param name="iccid"></param>
        /// <param name="imei"></param>
        /// <param name="st"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static DayFlowQueryInfo dayFlowQuery(string iccid, string imei, string st,string date)
        {
            // The format uses {0} and {3}. With iccid A and date D the query is iccid=A&date=D,
            // and imei and st are skipped.
            string url = BaseURL_NEW + "dayflowquery/dayflowquery?"
                + string.Format("iccid={0}&date={3}",
                iccid, imei, st, date);

            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<DayFlowQueryInfo>(retStr);
        }

        #endregion


        #region 每月流量查询
        /// <summary>
        /// 每月流量查询
        /// </summary>
        /// <param name="iccid"></param>
        /// <param name="imei"></param>
        /// <param name="st"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public static MonthFlowQueryInfo MonthFlowQuery(string iccid, string imei, string st, string date)
        {
            // Same query shape as dayFlowQuery; only the path differs.
            string url = BaseURL_NEW + "monthflowquery/monthflowquery?"
                + string.Format("iccid={0}&date={3}",
                iccid, imei, st, date);

            LogHelper.WriteLog(url);

            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<MonthFlowQueryInfo>(retStr);
        }

        #endregion

        #region 明细、订单
        //返回接口数据实体
        public static string GetDetail(string iccid, string st)
        {
            //拼接接口url
           string url = BaseURL_NEW + "detail/paydetailurl" ;
                
            LogHelper.WriteLog(url);
            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            // The reply body itself serves as the base URL, and this query is appended to it. If
            // SendPost fails, the result is just ?iccid=...&st=....
            return  retStr + string.Format("?iccid={0}&st={1}"
                , iccid, st);
        }
        #endregion

        #region 发现添加商品包
        //返回接口数据实体
        public static ProductADsInfo GetFindProductAD()
        {
            //拼接接口url
            string url = BaseURL_NEW + "findProductADs/queryList";

            // Takes no identifiers, so the request has no query string.
            LogHelper.WriteLog(url);
            HttpStatusCode status = HttpStatusCode.OK;
            string retStr = SendPost(url, "",ref status);
            LogHelper.WriteLog(retStr);

            return ConvertorHelper.FromJson<ProductADsInfo>(retStr);
        }
        #endregion

        #region SendPost
        public static string SendPost(string url, string posts,ref HttpStatusCode status)
        {
            try
            {
                // A process-wide setting, applied again on every call, that raises how many
                // concurrent connections per host HttpWebRequest allows.
                ServicePointManager.DefaultConnectionLimit = 50;
                 
                // Every caller in this class passes an empty posts string, so data is zero bytes
                // and ContentLength is 0.
                byte[] data = Encoding.UTF8.GetBytes(posts);
                string retString = string.Empty;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(new Uri(url));
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = data.Length;
                // 30000 ms is 30 seconds, applied to GetRequestStream and GetResponse.
                req.Timeout = 30000;//请求超时时间 
                Stream stream = req.GetRequestStream();
                stream.Write(data, 0, data.Length);
                stream.Close();

                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)req.GetResponse();
                }
                catch (WebException ex)
                {
                    // A WebException that carries a response, such as a 404 or 500 reply, still
                    // yields its body and real status. When it carries none, as on a timeout or
                    // failed name lookup, response is null and the next statement throws into the
                    // outer catch.
                    response = (HttpWebResponse) ex.Response;
                }
                status = response.StatusCode;
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    retString = reader.ReadToEnd();
                }

                // Closing the response returns the connection to the per-host pool limited above.
                response.Close();

                return retString;
            }
            catch
            {
                // 未收到响应（超时、无法连接等）时不再报告 OK
                status = HttpStatusCode.ServiceUnavailable;
                return "";
            }
        }
        #endregion

        #region SIM SHA256 校验
        public static string SHA256(string str)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str);

            bytes = new System.Security.Cryptography.SHA256CryptoServiceProvider().ComputeHash(bytes);
            // Builds lowercase hex at two characters per byte. ToString("x") gives a for 10 and
            // PadLeft turns it into 0a, so the 32-byte hash becomes 64 characters.
            string hex = "";
            for (int i = 0; i < bytes.Length; i++)
                hex = hex + bytes[i].ToString("x").PadLeft(2, '0');
            return hex;
        }
        #endregion

        #region 实名认证
        /// <summary>
        /// 实名认证
        /// </summary>
        /// <param name="iccid"></param>
        /// <param name="deviceid"></param>
        /// <param name="st"></param>
        /// <returns></returns>
        public static string RealName(string iccid, string deviceid, string st)
        {
            // Makes no request: it only builds and logs the signed page URL and returns it for the
            // caller to open.
            string s = SHA256(SHA256(iccid + deviceid + st));

            string url = BaseURL + "realname.xhtml?"
                + string.Format("iccid={0}&deviceid={1}&st={2}&s={3}",
                iccid, deviceid, st, s);
            LogHelper.WriteLog(url);

            return url;
        }
        #endregion
    }
}
