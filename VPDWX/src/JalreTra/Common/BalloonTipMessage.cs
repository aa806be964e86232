using Hardcodet.Wpf.TaskbarNotification;
using Livet.Messaging;

namespace JalreTra.Common
{
    /// <summary>
    /// Asks the tray icon that listens on the messenger to show a balloon with a title, a text and
    /// an icon kind.
    /// </summary>
    public class BalloonTipMessage : InteractionMessage
    {
        public BalloonTipMessage(string title, string message, BalloonIcon icon, string messageKey) : base(messageKey)
        {
            Title = title;
            Message = message;
            Icon = icon;
        }

        public string Title { get; }

        public string Message { get; }

        public BalloonIcon Icon { get; }
    }
}
