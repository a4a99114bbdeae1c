/*
 * Converts objects to and from text and files in three formats: BinaryFormatter bytes carried as
 * Base64, XmlSerializer documents on disk or in strings, and DataContractJsonSerializer JSON. Each
 * reader is paired with a writer, and a value is read back by the partner method using the same T.
 * Most methods catch every exception and return null or an empty string. WriteToXml gives no sign
 * of failure at all, while Serialize and ToJson let exceptions reach the caller. No state is kept
 * between calls.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml;


namespace AlwaysOnline.Utils
{
    public class ConvertorHelper
    {
        #region 序列化
        /// <summary>
        /// 将对象序列化为字符串
        /// </summary>
        /// <param name="varObj">序列化的对象</param>
        /// <returns></returns>
        public static string Serialize(object varObj)
        {
            // A null object yields null, not an empty string.
            string retStr = null;
            if (varObj != null)
            {
                IFormatter formatter = new BinaryFormatter();
                using (Stream tempStream = new MemoryStream())
                {
                    formatter.Serialize(tempStream, varObj);
                    // The buffer size goes through Convert.ToInt32, so a payload over int.MaxValue
                    // bytes throws OverflowException, which is not caught here.
                    long lenLong = tempStream.Length;
                    Byte[] bytes = new Byte[lenLong];
                    // Serialize leaves the position at the end of the stream, so without this seek
                    // Read would copy nothing.
                    tempStream.Seek(0, SeekOrigin.Begin);
                    tempStream.Read(bytes, 0, Convert.ToInt32(lenLong));
                    tempStream.Close();
                    retStr = Convert.ToBase64String(bytes);
                }
            }
            return retStr;
        }
        #endregion
        #region 反序列化

        /// <summary>
        /// 将字符串反序列化为对象
        /// </summary>
        /// <param name="varSerializedObject"></param>
        /// <returns></returns>
        public static Object DeSerialize(string varSerializedObject)
        {
            Object objResult;
            try
            {
                objResult = null;
                // Only the empty string is short-circuited. A null argument reaches
                // Convert.FromBase64String and throws, and the catch turns that into null.
                // Malformed Base64 and bytes the formatter rejects also end as null.
                if (varSerializedObject != string.Empty)
                {
                    IFormatter formatter = new BinaryFormatter();
                    Byte[] bytes = Convert.FromBase64String(varSerializedObject);
                    using (Stream tempStream = new MemoryStream(bytes))
                    {
                        objResult = formatter.Deserialize(tempStream);
                        tempStream.Close();
                    }
                }
                return objResult;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns object, not T, so callers must cast. Null means the file could not be opened or
        /// is not a valid document for T. FileShare.ReadWrite lets it open a file that another
        /// handle is writing, and WriteToXml's FileShare.Read allows that pairing.
        /// </summary>
        public static object ReadFromXml<T>(string varXmlPath)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (Stream stream = new FileStream(varXmlPath,
                    FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // DTD processing is prohibited and no resolver is set, so a document with a
                    // DOCTYPE fails to load and the method returns null instead of resolving
                    // external entities.
                    T retObj = (T)serializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
                    stream.Close();
                    return retObj;
                }

            }
            catch
            {
                return null;
            }
        }

        public static void WriteToXml<T>(T varObj, string varXmlPath)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // FileMode.Create truncates an existing file before writing. Any exception, such
                // as a missing directory or a type XmlSerializer cannot handle, is swallowed
                // without a trace.
                using (Stream stream = new FileStream(varXmlPath,
                    FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    serializer.Serialize(stream, varObj);
                    stream.Close();
                }
            }
            catch
            {
            }
        }
        public static object ReadFromXmlString<T>(string varRevXmlString)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // The string is turned into UTF-16 (Encoding.Unicode) bytes before the XmlReader
                // parses it.
                Stream stream = new MemoryStream(Encoding.Unicode.GetBytes(varRevXmlString));
                T retObj = (T)serializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
                stream.Close();
                return retObj;

            }
            catch
            {
                return null;
            }
        }

        public static string WriteToXmlString<T>(T varObj)
        {
            try
            {
                string retStr = string.Empty;
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.Serialize(stream, varObj);
                    // The serialized bytes are decoded as UTF-8 to build the returned text.
                    retStr = Encoding.UTF8.GetString(stream.ToArray());
                }
                return retStr;
            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion

        #region json序列化

        /// <summary>
        /// The class constraint is what permits the "as T" cast, which yields null when the result
        /// is not a T. Invalid JSON and a null string also yield null through the catch.
        /// </summary>
        public static T FromJson<T>(string strJson) where T : class
        {
            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strJson));

                return serializer.ReadObject(stream) as T;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike FromJson, nothing here is caught, so a type the serializer cannot write throws to
        /// the caller. The result is the written bytes decoded as UTF-8.
        /// </summary>
        public static string ToJson<T>(T t)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
            MemoryStream stream = new MemoryStream();

            serializer.WriteObject(stream, t);

            string sJson = System.Text.Encoding.UTF8.GetString(stream.ToArray());
            stream.Close();
            return sJson;
        }

        #endregion
    }
}
