/*
 * Deserializes an XML file into an instance of the type argument T, returning null instead of
 * throwing when the file is absent or cannot be read.
 */
using System.IO;
using System.Xml.Serialization;
using System.Security;
using System.Security.Cryptography;

namespace SIMMobileBroadbandLibrary
{
    class XmlHelper
    {
        //Load XML from File
        public static object ReadFromXmlPath<T>(string varXmlPath)
        {
            try
            {
                if (File.Exists(varXmlPath))
                {
                    XmlSerializer varXMLSerializer = new XmlSerializer(typeof(T));
                    // FileShare.ReadWrite lets the file open even while other handles already have
                    // it open for reading or writing.
                    using (Stream reader = new FileStream(varXmlPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        T varTypedObj = (T)varXMLSerializer.Deserialize(reader);
                        reader.Close();
                        return varTypedObj;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                // Any exception, such as malformed XML, also yields null, which callers cannot
                // tell apart from a missing file.
                return null;
            }
        }
    }
}
