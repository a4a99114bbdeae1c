/*
 * Loads a per-culture table of display strings from an XML file and answers lookups by key. The
 * constructor picks the file name from the current UI culture through GetLanguage, reads it into a
 * MultiLanguage object via ConvertorHelper.ReadFromXml, and copies each Text entry's Key and Value
 * into a dictionary. GetMutiLanguageText answers from that dictionary. When the file is missing,
 * the read fails or the entry is absent, it returns the key itself rather than throwing.
 * GetLanguage is static, so other code can call it on its own to build language parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace AlwaysOnline.Utils
{
    public class LanguageHelper
    {
        /// <summary>
        /// Built from the application base directory and ending with a backslash, so
        /// GetLanguageXmlFileName can append a file name directly.
        /// </summary>
        public static string LanguagePath = AppDomain.CurrentDomain.BaseDirectory + "\\Language\\";   //存取多语言文字的xml文件目录
        private System.Collections.Generic.Dictionary<string, string> m_MutiLanguageText;
        public LanguageHelper(string lanPath)
        {
            InitMutiLanguageText(lanPath);
        }
        //初始化多语言文字
        private bool InitMutiLanguageText(string lanPath)
        {
            bool success = true;
            string lanXmlFileName = GetLanguageXmlFileName(lanPath);
            try
            {
                MultiLanguage mutiLanguageObj = ConvertorHelper.ReadFromXml<MultiLanguage>(lanXmlFileName) as MultiLanguage;
                // The dictionary is assigned before the loop. If a later entry fails, for example
                // a repeated Key that makes Dictionary.Add throw, the entries already added stay
                // usable and only the rest fall back to their keys.
                m_MutiLanguageText = new Dictionary<string, string>();
                foreach (Text pn in mutiLanguageObj.PortalNames)
                {
                    m_MutiLanguageText.Add(pn.Key, pn.Value);
                }
            }
            catch
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// 获取文本
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetMutiLanguageText(string key)
        {
            if (m_MutiLanguageText != null)
            {
                if (m_MutiLanguageText.ContainsKey(key))
                {
                    return m_MutiLanguageText[key];
                }
            }

            return key;
        }

        #region 获取语言的文件名
        private static string GetLanguageXmlFileName(string lanPath)
        {
            string lan = GetLanguage();
            string lanXmlFileName = lanPath + lan + ".xml";
            // Only the culture-specific name is checked. en.xml is returned without a check, and
            // any failure to read it is absorbed by the catch in InitMutiLanguageText.
            if (!File.Exists(lanXmlFileName))
            {
                return lanPath + "en.xml";
            }
            else
                return lanXmlFileName;
        }

        private static readonly List<string> m_NotTwoLetterLans = new List<string>(new string[] { "zh", "ar", "iw", "pt", "sr" });

        public static string GetLanguage()
        {
            string locale;
            string letterLan = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // Only these five languages get a region suffix. For example, LCID 0x416 gives pt-BR,
            // while a French UI gives just fr.
            if (m_NotTwoLetterLans.Contains(letterLan))
            {
                locale = letterLan 
                    + "-"
                    + GetRegionInfoByLCID(System.Globalization.CultureInfo.CurrentUICulture.TextInfo.LCID);

            }
            else
            {
                locale = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            }
            return locale;
        }
        private static string GetRegionInfoByLCID(int lcid)
        {
            string region;
            switch (lcid)
            {
                case 0x401:
                    region = "SA";
                    break;

                case 0x40D:
                    region = "IL";
                    break;

                case 0x416:
                    region = "BR";
                    break;

                case 0x816:
                    region = "PT";
                    break;

                case 0x81A:
                case 0x241A:
                    region = "Latn";
                    break;

                case 0x404:
                    region = "TW";
                    break;

                case 0xC04:
                    region = "HK";
                    break;

                // Every LCID not listed above ends here, so any Chinese culture other than 0x404
                // and 0xC04 yields zh-CN, which is what IsZhCn tests for.
                default:
                    region = "CN";
                    break;
            }
            return region;
        }
        #endregion

        /// <summary>
        /// 是否是zh-CN
        /// </summary>
        /// <returns></returns>
        public static bool IsZhCn()
        {
            return GetLanguage() == "zh-CN";
        }
    }

    #region 多语言Xml文件实体类

    [Serializable()]
    public class MultiLanguage
    {
        private List<Text> _texts;
        [System.Xml.Serialization.XmlArray("TextList")]
        public List<Text> PortalNames
        {
            get { return _texts; }
            set { _texts = value; }
        }
    }

    /// <summary>
    /// 多语言文字，如 &lt;Text Key="..." Value="..." /&gt;
    /// </summary>
    [Serializable()]
    public class Text
    {
        [System.Xml.Serialization.XmlAttribute]
        public string Key { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public string Value { get; set; }
    }
    #endregion
}
