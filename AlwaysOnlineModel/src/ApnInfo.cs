/*
 * Holds three string values for an access point entry, each starting as an empty string and
 * overwritten only when a different value is assigned.
 */
namespace AlwaysOnline.Model
{
    public class ApnInfo
    {
        string _name = "";
        public string Name
        {
            get { return _name; }
            set
            {
                // Assigning an equal value returns early and changes nothing. Null is not equal to
                // the empty default, so it is stored and the getter then returns null; the other
                // two setters behave the same way.
                if (_name == value)
                    return;
                _name = value;
            }
        }

        string _nacid = "";
        public string NACID
        {
            get
            {
                return _nacid;
            }
            set
            {
                if (_nacid == value)
                    return;
                _nacid = value;
            }
        }

        string _apn = "";
        public string APN
        {
            get
            {
                return _apn;
            }
            set
            {
                if (_apn == value)
                    return;
                _apn = value;
            }
        }
    }
}
