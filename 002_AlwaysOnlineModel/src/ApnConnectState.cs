namespace AlwaysOnline.Model
{
    /// <summary>
    /// Def (0) is the default value before any APN result.
    /// </summary>
    public enum ApnConnectState
    {
        Def,
        APN_Connect,
        APN_DisConnect

    }


    
}
