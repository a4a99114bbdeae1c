/*
 * Fetches package data through WebSyncHelper.GoodsQuery and keeps it in a static field. It
 * downloads each entry's goodUrlImg into folderPath through FindAdHelper.SaveFile and writes the
 * data to GoodsQuery.xml under configPath. No version comparison is made before downloading.
 */
using AlwaysOnline.Model;

namespace AlwaysOnline.Utils
{
    public class RechargeHelper
    {
        /// <summary>
        /// 套餐查询信息
        /// </summary>
        static GoodsQueryInfo pInfo = null;
       
        /// <summary>
        /// 获取并更新套餐信息及相关图片资源
        /// </summary>
        /// <returns></returns>
        public static GoodsQueryInfo UpdateGoodsQueryInfo(string configPath, string folderPath, string iccid, string deviceid, string st, string version)
        {
            // A null result skips the downloads and the XML write, and null is returned.
            pInfo = WebSyncHelper.GoodsQuery(iccid, deviceid, st);

            if (pInfo != null)
            { 
                if (pInfo.info != null && pInfo.info.Count > 0)
                {
                    foreach (GoodInfo d in pInfo.info)
                    {
                        if (d != null)
                        {
                            // Null entries are skipped. A null or malformed goodUrlImg makes the
                            // Uri constructor throw, and that exception leaves this method.
                            FindAdHelper.SaveFile(new System.Uri(d.goodUrlImg), folderPath);
                        }
                         
                    }
                }
                // As in PreferentialHelper, configPath must end with a separator because it is
                // joined by concatenation.
                ConvertorHelper.WriteToXml(pInfo, configPath+"GoodsQuery.xml");
            }

            return pInfo;
        }
    }
}
