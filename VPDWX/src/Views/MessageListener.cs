using System;
using System.Collections.Generic;
using System.Windows;
using Livet;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using Microsoft.Win32;

namespace VPDWX.Views
{
    /// <summary>
    /// The view side of the messages a window's view model raises on its Livet messenger: a
    /// TransitionMessage opens the window that its key names, over the message's view model, as a
    /// modal dialog (Raise returns once it is closed), or beside its owner for a key in Modeless,
    /// disposing the view model when it closes;
    /// a WindowActionMessage closes the window; a
    /// file selection message asks with a file dialog and answers the chosen paths (null when
    /// cancelled). A window listens by calling Listen(this) in its constructor.
    /// </summary>
    public static class MessageListener
    {
        /// <summary>The window that each message key opens.</summary>
        private static readonly Dictionary<string, Func<Window>> Windows = new Dictionary<string, Func<Window>>
        {
            { "OpenCameraWindow", () => new Camera.CameraWindow() },
            { "softwareupdatedlg", () => new SoftwareUpdateNotificationWindow() },
            { "settings", () => new SettingsWindow() },
            { "setNCCodeCalculationType", () => new NCCodeCalculationTypeWindow() },
            { "setPortID", () => new PortIDWindow() },
            { "setLAN", () => new LANWindow() },
            { "setIP", () => new IPWindow() },
            { "editNickname", () => new NicknameWindow() },
            { "report", () => new ReportWindow() },
            { "cleaningAdapterMode", () => new CleaningAdapterModeWindow() },
            { "cleaningSupport", () => new CleaningSupportWindow() },
            { "cleaningSupport_53DC", () => new CleaningSupportWindow_53DC() },
            { "cleaningToolSetting", () => new CleaningToolSettingWindow() },
            { "colletMaintenance", () => new ColletMaintenanceWindow() },
            { "colletMaintenance_53dc", () => new ColletMaintenanceWindow_53DC() },
            { "emergencyToolRelease", () => new EmergencyToolReleaseWindow() },
            { "forcedToolRelease", () => new ForcedToolReleaseWindow() },
            { "forceadapterrelease", () => new EmergencyAdapterReleaseWindow() },
            { "emergencyAdapterRelease_53DC", () => new EmergencyAdapterReleaseWindow_53DC() },
            { "outputfile", () => new OutputFileWindow() },
            { "millingburmanage", () => new MillingburManageWindow() },
            { "millingburmanage_6bur", () => new MillingburManageWindow() },
            { "millingburedit", () => new MillingburEditWindow() },
            { "millingburselect", () => new MillingburSelectWindow() },
            { "MillingburChangeTest", () => new MillingburChangeTestWindow() },
            { "openMaterialEditWindow", () => new MaterialEditWindow() },
            { "about", () => new AboutWindow() },
            { "vpanelsettings", () => new VPanelSettingsWindow() },
            { "addOrEditEmailAddress", () => new EditEmailAddress() },
            { "autoCorrection", () => new AutoCorrectionWindow() },
            { "autoCorrectionForDWX52D", () => new AutoCorrectionWindow() },
            { "autoCorrectionForDWX42W", () => new AutoCorrectionWindow() },
            { "autoCorrectionWindow_53DC", () => new AutoCorrectionWindow() },
            { "temperatureChangeCorrection", () => new TemperatureChangeCorrectionWindow() },
            { "manualCorrection53dc", () => new ManualCorrectionWindow_53DC() },
            { "customAdjustment", () => new CustomAdjustmentWindow() },
            { "customAdjustment53DC", () => new CustomAdjustmentWindow() },
            { "coolantFlowCheck", () => new CoolantFlowCheckWindow() },
            { "setCoolantReplacement", () => new CoolantReplacementSettingWindow() },
        };

        /// <summary>The keys whose window stays open beside its owner, which it doesn't block.</summary>
        private static readonly HashSet<string> Modeless = new HashSet<string> { "OpenCameraWindow" };

        public static void Listen(Window window)
        {
            Listen(window, window);
        }

        /// <summary>
        /// Handles for the window the messages of the view model that a part of it is bound to (a
        /// view model that the window's own view model holds).
        /// </summary>
        public static void Listen(Window window, FrameworkElement part)
        {
            InteractionMessenger messenger = null;
            EventHandler<InteractionMessageRaisedEventArgs> raised = (sender, e) => Handle(window, e.Message);
            Action attach = () =>
            {
                if (messenger != null)
                {
                    messenger.Raised -= raised;
                }
                messenger = (part.DataContext as ViewModel)?.Messenger;
                if (messenger != null)
                {
                    messenger.Raised += raised;
                }
            };
            part.DataContextChanged += (sender, e) => attach();
            window.Closed += (sender, e) =>
            {
                if (messenger != null)
                {
                    messenger.Raised -= raised;
                }
            };
            attach();
        }

        /// <summary>
        /// Also handles, while the window is open, the messages of a view model that a part of the
        /// window shows (a machine panel of the main window).
        /// </summary>
        public static void Listen(Window window, ViewModel viewModel)
        {
            EventHandler<InteractionMessageRaisedEventArgs> raised = (sender, e) => Handle(window, e.Message);
            viewModel.Messenger.Raised += raised;
            window.Closed += (sender, e) => viewModel.Messenger.Raised -= raised;
        }

        private static void Handle(Window window, InteractionMessage message)
        {
            if (!window.Dispatcher.CheckAccess())
            {
                window.Dispatcher.Invoke(new Action(() => Handle(window, message)));
                return;
            }

            Func<Window> create;
            if (message is TransitionMessage transition && Windows.TryGetValue(message.MessageKey, out create))
            {
                var opened = create();
                opened.DataContext = transition.TransitionViewModel;
                opened.Owner = window.IsLoaded ? window : null;
                if (Modeless.Contains(message.MessageKey))
                {
                    // No raiser waits to dispose the view model of a window that stays open.
                    opened.Closed += (sender, e) => (transition.TransitionViewModel as IDisposable)?.Dispose();
                    opened.Show();
                }
                else
                {
                    opened.ShowDialog();
                }
            }
            else if (message is WindowActionMessage action && action.Action == WindowAction.Close)
            {
                window.Close();
            }
            else if (message is OpeningFileSelectionMessage open)
            {
                var dialog = new OpenFileDialog { Filter = open.Filter ?? string.Empty, InitialDirectory = open.InitialDirectory ?? string.Empty, Multiselect = open.MultiSelect };
                open.Response = dialog.ShowDialog(window) == true ? dialog.FileNames : null;
            }
            else if (message is SavingFileSelectionMessage save)
            {
                var dialog = new SaveFileDialog { Filter = save.Filter ?? string.Empty, InitialDirectory = save.InitialDirectory ?? string.Empty, FileName = save.FileName ?? string.Empty };
                save.Response = dialog.ShowDialog(window) == true ? dialog.FileNames : null;
            }
        }
    }
}
