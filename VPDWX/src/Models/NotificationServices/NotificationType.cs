namespace VPDWX.Models.NotificationServices
{
    /// <summary>
    /// Kinds of notification; Unknown is first, so it is the default value.
    /// </summary>
    public enum NotificationType
    {
        Unknown,
        Application,
        Advertisement,
        Survey,
    }
}
