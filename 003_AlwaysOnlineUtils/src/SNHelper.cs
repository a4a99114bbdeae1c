using System.Text;

namespace AlwaysOnline.Utils
{
    public class SNHelper
    {
        /// <summary>
        /// The caller must supply a StringBuilder with enough capacity for the native function to
        /// write the serial number.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("GetSN.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern bool GetSerialNo(System.Text.StringBuilder serialNo);
    }
}
