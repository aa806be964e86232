using Livet;

namespace VPDWX.ViewModels.NotificationService
{
    /// <summary>
    /// The main window's list of notices (of the kinds in Models.NotificationServices.NotificationType).
    /// Nothing in the program fetches or adds notices, so the list has nothing to show.
    /// </summary>
    public class NotificationListViewModel : ViewModel
    {
    }
}
