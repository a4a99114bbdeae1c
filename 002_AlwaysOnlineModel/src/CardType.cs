namespace AlwaysOnline.Model
{
    /// <summary>
    /// Members start at 1, so default(CardType) is 0, which is not a named member.
    /// </summary>
    public enum CardType
    {
        ChinaUnicom = 1,//联通卡
        ChinaMobile,//移动卡
        ChinaTelecom//电信卡
    }


}
