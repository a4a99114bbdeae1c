/*
 * Holds the lookup keys for the language XML files as string constants. Each value is passed to
 * LanguageHelper.GetMutiLanguageText and must equal the Key attribute of a Text entry exactly,
 * because the dictionary there uses the default ordinal, case-sensitive comparer. When a key has
 * no entry, the lookup returns the key itself, so the constant's value becomes the text on screen.
 * These are compile-time constants, so assemblies that use them hold copies and must be rebuilt
 * when a value changes. Many values are the identifier with underscores turned into spaces, but
 * some keep the identifier as is.
 */
using System;

namespace AlwaysOnline.Utils
{
    /// <summary>
    /// 该类用来管理语言文件Xml中的键
    /// </summary>
    public class LanguageKeys
    {
        /// <summary>
        /// 软件名称_名称
        /// </summary>
        public const string Application_Name = "Application Name";

        /// <summary>
        /// 转到供应商客户端工具页面
        /// </summary>
        public const string Guide_Info = "Guide Info";

        /// <summary>
        /// 本地卡检测
        /// </summary>
        public const string Check_the_card_and_driver = "Check the card and driver";

        /// <summary>
        /// 硬件检测失败
        /// </summary>
        public const string HardwareCheckError = "HardwareCheckError";


        /// <summary>
        /// APN检查提示信息
        /// </summary>
        public const string APNCheckInfo = "APNCheckInfo";

        /// <summary>
        /// APN检测错误
        /// </summary>
        public const string APNCheckError = "APNCheckError";

        /// <summary>
        /// APN开启飞行模式提示
        /// </summary>
        public const string APNRadioOff = "APNRadioOff";

        /// <summary>
        /// 连接
        /// </summary>
        public const string Connect = "Connect";

        /// <summary>
        /// Open is a key of its own, separate from Connect and from every Btn key, so a translation
        /// for one never fills in for another.
        /// </summary>
        public const string Open = "Open";

        /// <summary>
        /// 退出
        /// </summary>
        public const string Exit = "Exit";

        /// <summary>
        /// 断开
        /// </summary>
        public const string Disconnect = "Disconnect";

        /// <summary>
        /// 重新获取
        /// </summary>
        public const string Retry = "Retry";

        /// <summary>
        /// 导向_设置网络环境
        /// </summary>
        public const string Guide_network_environment = "Guide network environment";

        /// <summary>
        /// 按钮_立即使用
        /// </summary>
        public const string Btn_Immediate_use = "Btn Immediate use";

        /// <summary>
        /// _正在获取用户信息
        /// </summary>
        public const string Is_retrieving_user_information = "Is retrieving user information";

        /// <summary>
        /// 当前登录账户与此设备绑定账户不一致
        /// </summary>
        public const string Account_not_match = "Account not match";

        /// <summary>
        /// 账户ID
        /// </summary>
        public const string Evritra_ID = "Evritra ID";

        /// <summary>
        /// SIM卡_ICCID
        /// </summary>
        public const string SIM_ICCID = "SIM ICCID";

        /// <summary>
        /// 切换账戶
        /// </summary>
        public const string Switch_account = "Switch account";

        /// <summary>
        /// 按钮_退出
        /// </summary>
        public const string Btn_Exit = "Btn Exit";

        /// <summary>
        /// 按钮_登出
        /// </summary>
        public const string Btn_Logout = "Btn Logout";

        /// <summary>
        /// 激活指引_成功
        /// </summary>
        public const string Activate_success = "Activate success";

        /// <summary>
        /// 激活成功_提示
        /// </summary>
        public const string Active_success_prompt = "Active success prompt";

        /// <summary>
        /// 按钮_保存为文件
        /// </summary>
        public const string Btn_Save_the_document = "Btn Save the document";

        /// <summary>
        /// 服务合同
        /// </summary>
        public const string Service_contract = "Service contract";

        /// <summary>
        /// 按钮_同意
        /// </summary>
        public const string Btn_Agree = "Btn Agree";

        /// <summary>
        /// 按钮不同意
        /// </summary>
        public const string Btn_Not_agree = "Btn Not agree";


        /// <summary>
        /// 按钮_立即联接
        /// </summary>
        public const string Btn_Immediate_connection = "Btn Immediate connection";

        /// <summary>
        /// 按钮_断开
        /// </summary>
        public const string Btn_disconnect = "Btn disconnect";

        /// <summary>
        /// 按钮_余额
        /// </summary>
        public const string Btn_balance = "Btn balance";

        /// <summary>
        /// 按钮_本月剩余
        /// </summary>
        public const string Btn_month_remaining = "Btn month remaining";

        /// <summary>
        /// 今日使用
        /// </summary>
        public const string Use_today = "Use today";

        /// <summary>
        /// _截止
        /// </summary>
        public const string As_of_the_date = "As of the date";

        /// <summary>
        /// 按钮_主页
        /// </summary>
        public const string Btn_Home = "Btn Home";

        /// <summary>
        /// 按钮_发现
        /// </summary>
        public const string Btn_Discovery = "Btn Discovery";

        /// <summary>
        /// 按钮_设置
        /// </summary>
        public const string Btn_Settings = "Btn Settings";

        /// <summary>
        /// 帮助
        /// </summary>
        public const string Help = "Help";

        /// <summary>
        /// 账户信息
        /// </summary>
        public const string Account_Info = "Account Info";

        /// <summary>
        /// 服务信息
        /// </summary>
        public const string Service_Info = "Service Info";

        /// <summary>
        /// 账户
        /// </summary>
        public const string EvritraID = "EvritraID";

        /// <summary>
        /// ICCID号
        /// </summary>
        public const string ICCIDNumber = "ICCIDNumber";

        /// <summary>
        /// 设备ID
        /// </summary>
        public const string DeviceID = "DeviceID";

        /// <summary>
        /// 流量使用明细
        /// </summary>
        public const string Traffic_using_details = "Traffic using details";

        /// <summary>
        /// 查看明细
        /// </summary>
        public const string Check_the_details = "Check the details";

        /// <summary>
        /// 暂无数据
        /// </summary>
        public const string No_Data = "No Data";

        /// <summary>
        /// 最高
        /// </summary>
        public const string Upto = "Upto";

        /// <summary>
        /// 剩余流量
        /// </summary>
        public const string RemainingTraffic = "RemainingTraffic";

        /// <summary>
        /// 过期时间
        /// </summary>
        public const string ExpiryDate = "ExpiryDate";

        /// <summary>
        /// 不过期
        /// </summary>
        public const string NoExpiryDate = "NoExpiryDate";

        /// <summary>
        /// 无服务信息
        /// </summary>
        public const string NoServiceInfo = "NoServiceInfo";

        /// <summary>
        /// 流量使用详情
        /// </summary>
        public const string Traffic_Data_Detail = "Traffic Data Detail";

        /// <summary>
        /// 流量信息
        /// </summary>
        public const string Traffice_Data_info = "Traffice Data info";

        /// <summary>
        /// 充值
        /// </summary>
        public const string Recharge = "Recharge";

        /// <summary>
        /// 稍后提醒
        /// </summary>
        public const string RemindLater = "RemindLater";

        /// <summary>
        /// 立即充值
        /// </summary>
        public const string Btn_Recharge = "Btn Recharge";

        /// <summary>
        /// 微信
        /// </summary>
        public const string WeChat = "WeChat";

        /// <summary>
        /// ICCID
        /// </summary>
        public const string ICCID = "ICCID";

        /// <summary>
        /// 订单号
        /// </summary>
        public const string Order_Number = "Order Number";

        /// <summary>
        /// 交易失败
        /// </summary>
        public const string Recharge_fail = "Recharge fail";

        /// <summary>
        /// 交易失败，请稍候再试
        /// </summary>
        public const string Recharge_fail_Try_Again_Later = "Recharge fail Try Again Later";

        /// <summary>
        /// 按钮关闭（关闭收银台）
        /// </summary>
        public const string Btn_close = "Btn close";

        /// <summary>
        /// 元
        /// </summary>
        public const string money = "money";

        /// <summary>
        /// 我已经完成充值
        /// </summary>
        public const string I_have_finished_recharge = "I have finished recharge";

        /// <summary>
        /// 请不要在完成充值前关闭窗口
        /// </summary>
        public const string Not_close_the_window_before_recharge = "Not close the window before recharge";

        /// <summary>
        /// 每日流量超出设置的限额
        /// </summary>
        public const string Daily_use_traffic_limit_warning = "Daily use traffic limit warning";

        /// <summary>
        ///  不再提醒
        /// </summary>
        public const string No_remind = "No remind";

        /// <summary>
        /// 超出限额提醒
        /// </summary>
        public const string Remind_the_upper_limit_set = "Remind the upper limit set";

        /// <summary>
        /// 手机/热点网络
        /// </summary>
        public const string Mobile_hotspot = "Mobile hotspot";

        /// <summary>
        /// 请在应用前关闭手机/热点网络
        /// </summary>
        public const string Mobile_hotspot_info = "Mobile hotspot info";

        /// <summary>
        /// 飞行模式已开启
        /// </summary>
        public const string Flight_mode = "Flight mode";

        /// <summary>
        /// 关闭此提醒并断开已连接的网络
        /// </summary>
        public const string Btn_close_and_continue = "Btn close and continue";

        /// <summary>
        /// 硬件检测
        /// </summary>
        public const string Check_the_hardware = "Check the hardware";

        /// <summary>
        /// 在卡槽内插入设备SIM卡
        /// </summary>
        public const string SIM_card_in_the_slot = "SIM card in the slot";

        /// <summary>
        /// 按钮_重试
        /// </summary>
        public const string Btn_Retry = "Btn Retry";

        /// <summary>
        /// 需要开启数据流量
        /// </summary>
        public const string need_to_open_the_data_traffic = "need to open the data traffic";

        /// <summary>
        /// 进行如下方式增强诊断
        /// </summary>
        public const string diagnose_the_following_way = "diagnose the following way";

        /// <summary>
        /// wifi环境重试诊断
        /// </summary>
        public const string WIFI_retry = "WIFI retry";

        /// <summary>
        /// 飞行模式切换重试诊断
        /// </summary>
        public const string Plane_mode_retry = "Plane mode retry";

        /// <summary>
        /// 设置wifi
        /// </summary>
        public const string Set_wifi = "Set wifi";

        /// <summary>
        /// 关闭飞行模式
        /// </summary>
        public const string Close_Plane_mode = "Close Plane mode";

        /// <summary>
        /// 使用已拥有账户的客户,登录本软件
        /// </summary>
        public const string mobile_phone_number_to_register_or_login_evritra_account = "mobile phone number to register or login evritra account";

        /// <summary>
        /// 按钮_注册
        /// </summary>
        public const string Btn_register = "Btn register";

        /// <summary>
        /// 按钮_登录
        /// </summary>
        public const string Btn_login = "Btn login";

        /// <summary>
        /// 按钮_下一步
        /// </summary>
        public const string Btn_Next = "Btn Next";

        /// <summary>
        /// SIM卡检测
        /// </summary>
        public const string Check_SIM_Card = "Check SIM Card";

        /// <summary>
        /// 无SIM卡
        /// </summary>
        public const string No_Sim_Card = "No Sim Card";

        /// <summary>
        /// 获取服务状态
        /// </summary>
        public const string Get_service_status = "Get service status";

        /// <summary>
        /// 服务协议信息
        /// </summary>
        public const string Service_contract_info = "Service contract info";

        /// <summary>
        /// 服务协议同意
        /// </summary>
        public const string Service_contract_agree = "Service contract agree";

        /// <summary>
        /// 正在激活中
        /// </summary>
        public const string Is_activing = "Is activing";

        /// <summary>
        /// 流量提示
        /// </summary>
        public const string Traffic_to_remind = "Traffic to remind";

        /// <summary>
        /// 客服热线
        /// </summary>
        public const string Customer_service_hotline = "Customer service hotline";

        /// <summary>
        /// 退出软件
        /// </summary>
        public const string Exit_software = "Exit software";

        /// <summary>
        /// 登出并退出
        /// </summary>
        public const string Logout_and_exit = "Logout and exit";

        /// <summary>
        /// SIM卡不匹配
        /// </summary>
        public const string SIM_card_not_match = "SIM card not match";

        /// <summary>
        /// 账号异常
        /// </summary>
        public const string Account_fail = "Account fail";

        /// <summary>
        /// 余额异常
        /// </summary>
        public const string Balance_fail = "Balance fail";

        /// <summary>
        /// 更新新版本
        /// </summary>
        public const string Update_to_new_version = "Update to new version";

        /// <summary>
        /// 服务异常
        /// </summary>
        public const string Error_ICCID = "Error ICCID";

        /// <summary>
        /// 服务激活码与设备号不匹配
        /// </summary>
        public const string activation_code_and_device_number_does_not_match = "activation code and device number does not match";

        /// <summary>
        /// 设备号非WIFI热点设备号
        /// </summary>
        public const string DeviceID_not_mifi = "DeviceID not mifi";

        /// <summary>
        /// WIFI环境诊断
        /// </summary>
        public const string WIFI_retry_diagnosis = "WIFI retry diagnosis";

        /// <summary>
        /// WiFi环境下激活SIM卡
        /// </summary>
        public const string Activate_the_SIM_card_under_wifi = "Activate the SIM card under wifi";

        /// <summary>
        /// 使用指定终端设备
        /// </summary>
        public const string Use_Evritra_device = "Use Evritra device";

        /// <summary>
        /// SIM卡检测（槽位2）
        /// </summary>
        public const string No_Sim_Card_slot_2 = "No Sim Card slot 2";

        /// <summary>
        /// SIM检测（失败）
        /// </summary>
        public const string Check_SIM_card_fail = "Check SIM card fail";

        /// <summary>
        /// SIM_out
        /// </summary>
        public const string SIM_out = "SIM out";

        /// <summary>
        /// Welcome_Spain
        /// </summary>
        public const string Welcome_Spain = "Welcome Spain";

        /// <summary>
        /// The verbatim @ prefix changes nothing here, since the text has no backslashes or quotes;
        /// the value is the plain key Buy now.
        /// </summary>
        public const string Buy_now = @"Buy now";

        public const string EvritraID_Share = @"EvritraID Share";

        /// <summary>
        /// Btn OK and Update Btn OK further down are different keys, and each needs its own entry
        /// in every language file.
        /// </summary>
        public const string Btn_OK = "Btn OK";

        /// <summary>
        /// Looked up as Btn new account, lowercase after Btn, which is a different key from one
        /// spelled with capitals.
        /// </summary>
        public const string Btn_new_account = "Btn new account";

        public const string Device_traffic_info = "Device traffic info";

        public const string Unicom_package_info = "Unicom package info";

        /// <summary>
        /// Btn Select, Btn China and Btn Spain follow the Btn pattern; a spelling such as Btn
        /// select would be a different key and would show the raw text.
        /// </summary>
        public const string Btn_Select = "Btn Select";

        public const string Btn_China = "Btn China";

        public const string Btn_Spain = "Btn Spain";

        public const string Select_local_Traffic_package = "Select local Traffic package";

        public const string Month_of_traffic = "Month of traffic";

        public const string Success_save_to_desktop = "Success save to desktop";

        public const string Please_select_a_combo = "Please select a combo";

        public const string Traffic_information = "Traffic information";

        public const string Traffic_information_mobile_info = "Traffic information mobile info";



        /// <summary>
        /// Ends in 2 with no space, so the XML key must read Traffic information mobile info2; the
        /// one without 2 is a separate entry.
        /// </summary>
        public const string Traffic_information_mobile_info2 = "Traffic information mobile info2";

        /// <summary>
        /// The china and spain words are lowercase in these values, e.g. Traffic information esim
        /// china info, and the XML keys must use lowercase too.
        /// </summary>
        public const string Traffic_information_esim_china_info = "Traffic information esim china info";

        public const string Traffic_information_esim_spain_info = "Traffic information esim spain info";


        /// <summary>
        /// Spelled Show bobble. The Bobble keys further down use the same spelling, and the XML
        /// must match it exactly.
        /// </summary>
        public const string Show_bobble = "Show bobble";

        public const string Show = "Show";

        /// <summary>
        /// Not Show and Show are distinct keys; if either entry is missing, these very words are
        /// displayed.
        /// </summary>
        public const string Not_Show = "Not Show";

        public const string Everyday = "Everyday";

        /// <summary>
        /// Recharge successful is resolved separately from Recharge fail and from the plain
        /// Recharge key.
        /// </summary>
        public const string Recharge_successful = "Recharge successful";


        public const string Present_EvritraID = "Present EvritraID";

        public const string BtnPresent = "BtnPresent";

        /// <summary>
        /// Present successful and Present fail mirror the recharge results but are their own
        /// entries.
        /// </summary>
        public const string Present_successful = "Present successful";

        public const string Present_fail = "Present fail";



        /// <summary>
        /// Every key from here to Update_text_Download_totally_failed carries the Update prefix
        /// inside the value, so none collides with unprefixed keys such as Btn OK.
        /// </summary>
        public const string Update_Btn_Download_and_Install = "Update Btn Download and Install";

        public const string Update_Btn_Ignore = "Update Btn Ignore";

        public const string Update_Btn_Install_now = "Update Btn Install now";

        public const string Update_Btn_Reminder_me_later = "Update Btn Reminder me later";

        /// <summary>
        /// Update Title New Version and Update text find new version differ in case as well as
        /// wording, and both are looked up exactly as written.
        /// </summary>
        public const string Update_Title_New_Version = "Update Title New Version";

        public const string Update_text_find_new_version = "Update text find new version";


        /// <summary>
        /// Adding WIFI makes a separate key. When its entry is missing it does not fall back to
        /// Update text find new version; it shows its own text.
        /// </summary>
        public const string Update_text_find_new_version_WIFI = "Update text find new version WIFI";

        public const string Update_Message1 = "Update Message1";

        /// <summary>
        /// Update Btn OK, Update Btn Sure and Update Btn Cancel are three separate keys.
        /// </summary>
        public const string Update_Btn_OK = "Update Btn OK";

        public const string Update_Btn_Cancel = "Update Btn Cancel";


        public const string Update_text_downloading = "Update text downloading";

        /// <summary>
        /// The value reads dowloaded exactly as written. Lookup is by exact text, so the XML key
        /// must use the same letters.
        /// </summary>
        public const string Update_text_dowloaded = "Update text dowloaded";

        public const string Update_text_download_wait = "Update text download wait";

        /// <summary>
        /// The capital D matters: Update text Download and finished is not matched by a key with a
        /// lowercase d, unlike Update text downloading above.
        /// </summary>
        public const string Update_text_Download_and_finished = "Update text Download and finished";

        public const string Update_text_installing = "Update text installing";

        public const string Update_text_install_wait = "Update text install wait";

        public const string Update_text_installed = "Update text installed";

        public const string Update_text_download_fail = "Update text download fail";

        public const string Update_Btn_Sure = "Update Btn Sure";

        public const string Update_text_install_finish = "Update text install finish";

        public const string Update_Btn_Lanuch = "Update Btn Lanuch";

        /// <summary>
        /// Update text Install fail, with a capital I, and the totally failed key below are
        /// separate from Update text download fail.
        /// </summary>
        public const string Update_text_Install_fail = "Update text Install fail";

        public const string Update_text_Download_totally_failed = "Update text Download totally failed";


        /// <summary>
        /// Check Version, Find New Version, Current Version and Is Late Version are plain keys with
        /// no Update prefix.
        /// </summary>
        public const string Check_Version = "Check Version";

        public const string Find_New_Version = "Find New Version";

        public const string Current_Version = "Current Version";

        public const string Is_Late_Version = "Is Late Version";

        /// <summary>
        /// Looked up like every other key; with no entry, the words No Connect Server are shown.
        /// </summary>
        public const string No_Connect_Server = "No Connect Server";








        #region //语音

        /// <summary>
        /// From here to exit_info most values have no spaces and equal the identifier, so a missing
        /// entry shows a string such as SIMHardwareCheckError to the user.
        /// </summary>
        public const string SIMHardwareCheckError = "SIMHardwareCheckError";

        public const string ErrorUserInformationCheckFailed = "ErrorUserInformationCheckFailed";

        public const string GetUserInformationError = "GetUserInformationError";

        public const string UserInformationCheckInfo = "UserInformationCheckInfo";

        public const string GetinetaccessserviceplanError = "GetinetaccessserviceplanError";

        /// <summary>
        /// UpdateNewVersion has no spaces and is a different key from Update to new version defined
        /// earlier.
        /// </summary>
        public const string UpdateNewVersion = "UpdateNewVersion";

        public const string ErrorGetStatus = "ErrorGetStatus";


        public const string ActiveInfo = "ActiveInfo";

        /// <summary>
        /// CheckSIMError, ErrorSIMCheckFailed and the earlier Check SIM card fail are three
        /// distinct keys.
        /// </summary>
        public const string CheckSIMError = "CheckSIMError";

        public const string ErrorSIMCheckFailed = "ErrorSIMCheckFailed";

        public const string ErrorActive = "ErrorActive";

        public const string ErrorActiveMore = "ErrorActiveMore";


        public const string ICCIDAndIMEICheckFailed = "ICCIDAndIMEICheckFailed";

        public const string GetinetaccessserviceplanInfo = "GetinetaccessserviceplanInfo";

        public const string NoEvritraIDOrUnActive = "NoEvritraIDOrUnActive";

        public const string ErrorEvritraID = "ErrorEvritraID";

        /// <summary>
        /// ErrorICCID, with no space, is not the same key as Error ICCID from Error_ICCID above;
        /// each needs its own entry.
        /// </summary>
        public const string ErrorICCID = "ErrorICCID";

        public const string ErrorDeviceID = "ErrorDeviceID";

        public const string ErrorDeviceIDCheckMIFIFailed = "ErrorDeviceIDCheckMIFIFailed";


        /// <summary>
        /// OpeninternetInfo has a lowercase i in internet and ErrorOpenInternet below has a capital
        /// I; each key must match its own spelling.
        /// </summary>
        public const string OpeninternetInfo = "OpeninternetInfo";

        /// <summary>
        /// ErrorCheck4GCard and MobilErrorCheck4GCard in the MobileError region are separate keys.
        /// </summary>
        public const string ErrorCheck4GCard = "ErrorCheck4GCard";

        public const string ErrorServiceWwanSvc = "ErrorServiceWwanSvc";

        public const string ErrorInitialize4GCard = "ErrorInitialize4GCard";

        public const string Error4GCardCannotbeused = "Error4GCardCannotbeused";

        public const string ErrorNetworkConfigFile = "ErrorNetworkConfigFile";


        public const string ErrorNotSupportSKU = "ErrorNotSupportSKU";

        /// <summary>
        /// TrafficFinnishInfo, TrafficIsDueInfo and the two combined keys below are four separate
        /// lookups; the Mobile variant is an entry of its own.
        /// </summary>
        public const string TrafficFinnishInfo = "TrafficFinnishInfo";


        public const string TrafficIsDueInfo = "TrafficIsDueInfo";


        public const string TrafficFinnishOrIsDueInfo = "TrafficFinnishOrIsDueInfo";


        public const string TrafficFinnishOrIsDueInfoMobile = "TrafficFinnishOrIsDueInfoMobile";


        public const string Unavailable4GInternetService = "Unavailable4GInternetService";


        public const string RealnameInfo = "RealnameInfo";


        public const string ErrorOpenInternet = "ErrorOpenInternet";


        public const string NetworkDisconnected = "NetworkDisconnected";


        public const string ConnectionDisconnected = "ConnectionDisconnected";

        public const string ErrorSignatureFile = "ErrorSignatureFile";


        public const string OtherUsers = "OtherUsers";


        /// <summary>
        /// Unlike its neighbours this value has spaces: Logout and exit info, which is distinct
        /// from Logout and exit.
        /// </summary>
        public const string Logout_and_exit_info = "Logout and exit info";


        /// <summary>
        /// Lowercase e: exit info is not Exit info, and it is also a different key from Exit and
        /// Exit software.
        /// </summary>
        public const string exit_info = "exit info";

        #endregion


        #region “气泡”相关语言描述

        /// <summary>
        /// 气泡主界面
        /// </summary>
        public const string Bobble_Main_Interface = "Bobble Main Interface";


        /// <summary>
        /// 气泡关闭
        /// </summary>
        public const string Bobble_Close = "Bobble Close";

        /// <summary>
        /// 正在断开连接
        /// </summary>
        public const string Disconnecting = "Disconnecting";
        #endregion

        #region MobileError

        /// <summary>
        /// 提示手动重启
        /// </summary>
        public const string MobilMessageRestartComputer = "MobilMessageRestartComputer";

        /// <summary>
        /// 手动重启电脑按钮
        /// </summary>
        public const string MobilBtnRestartComputer = "MobilBtnRestartComputer";

        /// <summary>
        /// 提示按键
        /// </summary>
        public const string MobilMessageRestartComputer2 = "MobilMessageRestartComputer2";


        /// <summary>
        /// 不能检测到设备
        /// </summary>
        public const string MobilErrorCheck4GCard = "MobilErrorCheck4GCard";

        /// <summary>
        /// 无网络
        /// </summary>
        public const string MobilMessageError1 = "MobilMessageError1";

        /// <summary>
        /// 设备号
        /// </summary>
        public const string MobilMessageError2 = "MobilMessageError2";

        /// <summary>
        /// 请联系供应商
        /// </summary>
        public const string MobilMessageError3 = "MobilMessageError3";

        /// <summary>
        /// 充值时间长，请耐心等待！
        /// </summary>
        public const string recharge_stay_tuned = "recharge stay tuned";

        /// <summary>
        /// This key and the next share a prefix but are looked up independently; the longer one
        /// never falls back to the shorter.
        /// </summary>
        public const string WelcomeEvritraID = "WelcomeEvritraID";

        public const string WelcomeEvritraIDUseragreement = "WelcomeEvritraIDUseragreement";

        #endregion

    }
}
