/*
 * Keeps one user's session values and preferences in memory: token, user name, a trust switch, the
 * server URL, first-use and flow-ball flags, and a monthly flow reminder with its limit. Each
 * setter writes only when the new value differs, and no event or other side effect follows a
 * write.
 */
using System;

namespace AlwaysOnline.Model
{
    public class UserInfo
    {
        private string _token = "";//token
        private string _username= "";//username
        /// <summary>
        /// Starts on; the first-use and flow-ball flags also default to true, while the monthly
        /// reminder defaults to off.
        /// </summary>
        private bool _trustSwith = true;//认证开关
        /// <summary>
        /// The Url getter restores this same default whenever the field is null or empty.
        /// </summary>
        private string _url = "https://mobileaccess.example/";//认证服务器URL

        private bool _isFirstUse = true;//是否第一次打开应用
        private bool _isShowFlowBall = true;//是否显示流量浮球

        private bool _flowCeilingReminder = false;//月流量提醒开关
        /// <summary>
        /// 0 until set; FlowLimit accepts any int, including negatives, with no range check.
        /// </summary>
        private int _flowLimit = 0;//流量上限

        public string Token
        {
            get { return _token; }
            // Null is accepted, so Token can become null even though the field starts as an empty
            // string.
            set {
                if (_token != value) {
                    _token = value;
                }
                
            }
        }

        public string UserName
        {
            get { return _username; }
            set {
                if (_username != value) {
                    _username = value;
                }
                
            }
        }

        public Boolean TrustSwith
        {
            get { return _trustSwith; }
            set {
                if (!_trustSwith.Equals(value)) {
                    _trustSwith = value;
                }
                
            }
        }


        public string Url
        {
            get {
                // An empty or null URL is replaced with the default on the next read, so Url never
                // returns null or empty; for example, setting Url to "" and then reading it
                // returns the default address.
                if (string.IsNullOrEmpty(_url))
                {
                    _url = "https://mobileaccess.example/";
                }
               
                return _url;
            
            }
            set {
                if (_url != value) {
                    _url = value;
                }
               
            }
        }


        public Boolean IsFirstUse
        {
            get { return _isFirstUse; }
            set {
                if (!_isFirstUse.Equals(value)) {
                    _isFirstUse = value;
                }
               
            
            }
        }



        public Boolean IsShowFlowBall
        {
            get { return _isShowFlowBall; }
            set { 
               if(!_isShowFlowBall.Equals(value))
               {
                   _isShowFlowBall = value;   
               }
            }
        }

        public Boolean FlowCeilingReminder
        {
            get {return _flowCeilingReminder;}
            set {
               if(!_flowCeilingReminder.Equals(value))
               {
                    _flowCeilingReminder = value;   
               }
            }
        }

        public int FlowLimit
        {
            get { return _flowLimit; }
            set { 
                if(_flowLimit != value)  
                {
                    _flowLimit = value;
                }
            }
        }


    }
}
