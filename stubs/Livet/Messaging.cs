// Stand-in for the Livet MVVM library's messaging (not served): a view model raises a message on
// its messenger; the view's listeners, subscribed to Raised, act on it (open a window, close one,
// ask for a file) and may set its Response before Raise returns.
using System;

namespace Livet.Messaging
{
    public class InteractionMessenger
    {
        public event EventHandler<InteractionMessageRaisedEventArgs> Raised;

        /// <summary>Hands the message to every listener on the caller's thread.</summary>
        public void Raise(InteractionMessage message)
        {
            Raised?.Invoke(this, new InteractionMessageRaisedEventArgs(message));
        }

        /// <summary>Raises the message and returns it with the Response a listener set.</summary>
        public T GetResponse<T>(T message) where T : InteractionMessage
        {
            Raise(message);
            return message;
        }
    }

    public class InteractionMessageRaisedEventArgs : EventArgs
    {
        public InteractionMessageRaisedEventArgs(InteractionMessage message)
        {
            Message = message;
        }

        public InteractionMessage Message { get; }
    }

    public class InteractionMessage
    {
        public InteractionMessage(string messageKey)
        {
            MessageKey = messageKey;
        }

        /// <summary>Tells the listeners which action the message asks for.</summary>
        public string MessageKey { get; }
    }

    public class ResponsiveInteractionMessage<TResponse> : InteractionMessage
    {
        public ResponsiveInteractionMessage(string messageKey) : base(messageKey)
        {
        }

        public TResponse Response { get; set; }
    }

    public enum TransitionMode
    {
        Modal,
    }

    /// <summary>Asks for a window showing the view model; a modal one returns from Raise once closed.</summary>
    public class TransitionMessage : InteractionMessage
    {
        public TransitionMessage(ViewModel transitionViewModel, string messageKey) : base(messageKey)
        {
            TransitionViewModel = transitionViewModel;
        }

        public ViewModel TransitionViewModel { get; }

        public TransitionMode Mode { get; set; }
    }
}

namespace Livet.Messaging.Windows
{
    public enum WindowAction
    {
        Close,
    }

    public class WindowActionMessage : InteractionMessage
    {
        public WindowActionMessage(WindowAction action, string messageKey) : base(messageKey)
        {
            Action = action;
        }

        public WindowAction Action { get; }
    }
}

namespace Livet.Messaging.IO
{
    /// <summary>Asks for a file dialog; the Response holds the chosen paths, null when cancelled.</summary>
    public class FileSelectionMessage : ResponsiveInteractionMessage<string[]>
    {
        public FileSelectionMessage(string messageKey) : base(messageKey)
        {
        }

        public string Filter { get; set; }

        public string InitialDirectory { get; set; }
    }

    public class OpeningFileSelectionMessage : FileSelectionMessage
    {
        public OpeningFileSelectionMessage(string messageKey) : base(messageKey)
        {
        }

        public bool MultiSelect { get; set; }
    }

    public class SavingFileSelectionMessage : FileSelectionMessage
    {
        public SavingFileSelectionMessage(string messageKey) : base(messageKey)
        {
        }

        public string FileName { get; set; }
    }
}
