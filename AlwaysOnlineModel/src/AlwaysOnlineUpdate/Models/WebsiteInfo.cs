/*
 * Holds an update switch that is on by default and the address of an update descriptor, preset to
 * a fixed XML location; both can be set.
 */
namespace AlwaysOnlineUpdate.Models
{
    public class WebsiteInfo
    {
        bool _switch = true;
        string _updateUrl = "http://www.vendor.example/Download/Harmony/Harmony_Trendingapp.xml";
        public bool Switch
        {
            get { return this._switch; }
            set { this._switch = value; }
        }
        public string UpdateUrl
        {
            get { return this._updateUrl; }
            set { this._updateUrl = value; }
        }
    }

}
