namespace AlwaysOnline.Model
{
    /// <summary>
    /// Members start at 1, so default(CardType) is 0, which is not a named member.
    /// </summary>
    public enum CardType
    {
        ChinaUnicom = 1,//联通卡
        ChinaMobile,//移动卡
        ChinaTelecom,//电信卡
        PrivateCard,//专网卡
        PublicCard,//公网卡
        NP,//NP卡
        POSTPAID,//后付费卡
        MIFI,//MIFI设备卡
        预付费,//预付费卡
        Evritra100G//100G卡
    }


}
