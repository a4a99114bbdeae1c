using System.Management;
using System.Text;

namespace AlwaysOnline.Utils
{
    public class SNHelper
    {
        /// <summary>
        /// Writes the machine's serial number (the BIOS SerialNumber, read through WMI) into
        /// serialNo. Returns false, leaving serialNo as it was, when it can't be read.
        /// </summary>
        public static bool GetSerialNo(System.Text.StringBuilder serialNo)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BIOS"))
                {
                    foreach (ManagementBaseObject bios in searcher.Get())
                    {
                        string serial = (bios["SerialNumber"] as string ?? string.Empty).Trim();
                        if (serial.Length > 0)
                        {
                            serialNo.Clear().Append(serial);
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }
    }
}
