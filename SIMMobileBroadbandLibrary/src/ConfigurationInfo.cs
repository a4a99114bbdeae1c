/*
 * Holds two configuration settings as read-write properties: a twenty-bit flag that starts false
 * and an APN string that starts empty.
 */
namespace SIMMobileBroadbandLibrary
{
    public class ConfigurationInfo
    {
        private bool _isTwentyBit = false;
        public bool IsTwentyBit
        {
            set { this._isTwentyBit = value; }
            get { return this._isTwentyBit; }
        }

        private string _strAPN = "";
        public string StrAPN
        {
            set { this._strAPN = value; }
            get { return this._strAPN; }
        }
    }
}
