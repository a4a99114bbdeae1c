namespace AlwaysOnlineUpdate.Models
{
    /// <summary>
    /// The updater's local settings, kept in Config\UpdateConfig.xml.
    /// </summary>
    public class UpdateInfo
    {
    }
}
