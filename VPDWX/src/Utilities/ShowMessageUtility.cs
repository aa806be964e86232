/*
 * Puts up the application's message boxes and the machine-status dialogs for required maintenance,
 * errors, output at cover opening, unexpected power off and maintenance results. The public
 * overloads funnel into ShowMessage, which defaults the owner to the main window and calls
 * CustomMessageBox.Show with a caption made from the application title and an optional
 * sub-caption, usually the printer name. The status methods check machine state, build text from
 * the string tables, then start a pool task that runs the dialog on the main window's dispatcher
 * through Invoke, so the caller does not wait for the user. Static flags, set while a dialog of
 * one kind is pending, make further calls for that kind return early.
 */
using JalreTra.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using VPDWX.Models;
using VPDWX.ViewModels;
using WpfCustomMessageBox;

namespace VPDWX.Utilities
{
    public static class ShowMessageUtility
    {
        /// <summary>
        /// Set once the maintenance-required warning has been started and reset only when the
        /// machine is seen offline, so the warning appears once per online period unless forced.
        /// </summary>
        private static bool _showedMaintenanceRequiredMessage = false;
        /// <summary>
        /// True while a maintenance-required dialog is pending; while it is true, new requests are
        /// dropped even when forced.
        /// </summary>
        private static bool _showingMaintenanceRequiredMessage = false;
        /// <summary>
        /// Guards ShowError; it is set before the message is built, so the no-error returns below
        /// clear it again to let later errors through.
        /// </summary>
        private static bool _showingErrorMessage = false;
        private static bool _showingOutputFileAtOpeningCoverMessage = false;
        private static bool _showingUnexpectedPowerOffMessage = false;

        /// <summary>
        /// Model-specific result texts keyed by model name, maintenance id and result; Tuple
        /// compares its items by value, so a freshly built key with the same three values finds the
        /// entry. The value is a MainTable key used as the finished message, not passed through
        /// string.Format.
        /// </summary>
        public static Dictionary<Tuple<string, MaintenanceId, MaintenanceResult>, string> dicMaintenanceResult = new Dictionary<Tuple<string, MaintenanceId, MaintenanceResult>, string>()
        {
            {new Tuple<string,MaintenanceId,MaintenanceResult>("DWX-42W",MaintenanceId.AUTOMATIC_CORRECTION,MaintenanceResult.SUCCESS),"Main_SequenceSuccessAutoCorrection42W" },
            {new Tuple<string,MaintenanceId,MaintenanceResult>("DWX-42Wi",MaintenanceId.AUTOMATIC_CORRECTION,MaintenanceResult.SUCCESS),"Main_SequenceSuccessAutoCorrection42W" },
        };

        /// <summary>
        /// Only sequences in this list produce a result dialog in ShowMaintenanceResult; for any
        /// other id the end-of-maintenance flag is left uncleared.
        /// </summary>
        public static readonly List<MaintenanceId> ListShowMaintenanceSequenceID = new List<MaintenanceId>()
        {
            MaintenanceId.AUTOMATIC_CORRECTION,
            MaintenanceId.TOOL_CHANGE_TEST,
            MaintenanceId.SPINDLE_RUN_IN,
            MaintenanceId.CHANGER_AGING_L,
            MaintenanceId.SIMPLE_AUTOMATIC_CORRECTION
        };

        public static Window GetActiveWindow()
        {
            // SingleOrDefault returns null when no window of the application is active and throws
            // InvalidOperationException if more than one reports IsActive.
            return Application.Current.Windows.OfType<Window>().SingleOrDefault(window => window.IsActive);
        }

        public static string GetMessageString(string resource, string key)
        {
            // Copies the whole table into a new StringTableHolder on each call; unlike
            // StringTable.Get, which returns an empty string for an unknown key, First throws
            // InvalidOperationException when the key is absent.
            return new StringTableHolder(resource).Where(y => y.Key == key).First().Value;
        }

        #region ShowErrorMessage
        public static void ShowErrorMessage(string msg, string subCaption, Window owner)
        {
            ShowErrorMessage(string.Empty, string.Empty, msg, subCaption, owner);
        }
        public static void ShowErrorMessage(string printerName, string dialogSummary, string msg, string subCaption, Window owner)
        {
            ShowErrorMessage(owner, GetDlgCaption(subCaption), printerName, dialogSummary, msg);
        }
        /// <summary>
        /// Takes the finished caption as is, with no title prefix; the sub-caption overloads above
        /// reach this one after GetDlgCaption has built it.
        /// </summary>
        public static void ShowErrorMessage(Window owner, string caption, string printerName, string dialogSummary, string message)
        {
            ShowMessage(printerName, dialogSummary, message, caption, MessageBoxButton.OK, MessageBoxImage.Error, owner);
        }
        #endregion ShowErrorMessage

        #region ShowWarningMessage
        public static void ShowWarningMessage(string msg, string subCaption, Window owner)
        {
            ShowWarningMessage(string.Empty, string.Empty, msg, subCaption, owner);
        }
        /// <summary>
        /// The void warning overloads use a single OK button and discard the answer; the
        /// MessageBoxResult overloads below let the caller choose the buttons and read which one
        /// was pressed.
        /// </summary>
        public static void ShowWarningMessage(string printerName, string dialogSummary, string msg, string subCaption, Window owner)
        {
            ShowMessage(printerName, dialogSummary, msg, GetDlgCaption(subCaption), MessageBoxButton.OK, MessageBoxImage.Warning, owner);
        }

        public static MessageBoxResult ShowWarningMessage(string msg, string subCaption, MessageBoxButton btn, Window owner)
        {
            return ShowWarningMessage(string.Empty, string.Empty, msg, subCaption, btn, owner);
        }
        public static MessageBoxResult ShowWarningMessage(string printerName, string dialogSummary, string msg, string subCaption, MessageBoxButton btn, Window owner)
        {
            return ShowMessage(printerName, dialogSummary, msg, GetDlgCaption(subCaption), btn, MessageBoxImage.Warning, owner);
        }
        public static MessageBoxResult ShowWarningMessage(Window owner, string caption, string printerName, string dialogSummary, string message, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            return ShowMessage(printerName, dialogSummary, message, caption, messageBoxButton, MessageBoxImage.Warning, owner);
        }
        #endregion ShowWarningMessage

        #region ShowInformationMessage
        public static MessageBoxResult ShowInformationMessage(string message, string caption, Window owner, MessageBoxButton button)
        {
            return ShowInformationMessage(string.Empty, string.Empty, message, caption, owner, button);
        }
        /// <summary>
        /// Here caption is the whole caption: a null or empty one becomes the bare application
        /// title, while a non-empty one is shown without the title prefix GetDlgCaption would add.
        /// </summary>
        public static MessageBoxResult ShowInformationMessage(string printerName, string dialogSummary, string message, string caption, Window owner, MessageBoxButton button)
        {
            if (string.IsNullOrEmpty(caption))
            {
                caption = ApplicationAttribute.Title;
            }
            return ShowMessage(printerName, dialogSummary, message, caption, button, MessageBoxImage.Information, owner);
        }

        public static void ShowInformationMessage(string msg, string subCaption, Window owner)
        {
            ShowInformationMessage(string.Empty, string.Empty, msg, subCaption, owner);
        }
        public static void ShowInformationMessage(string printerName, string dialogSummary, string msg, string subCaption, Window owner)
        {
            ShowMessage(printerName, dialogSummary, msg, GetDlgCaption(subCaption), MessageBoxButton.OK, MessageBoxImage.Information, owner);
        }
        #endregion ShowInformationMessage

        private static MessageBoxResult ShowMessage(string printerName, string dialogSummary, string msg, string caption, MessageBoxButton button, MessageBoxImage image, Window owner)
        {
            if (owner == null)
            {
                owner = GetMainWindow();
            }

            MessageBoxResult ret = CustomMessageBox.Show(owner, printerName, dialogSummary, msg, caption, button, image);
            return ret;
        }

        private static string GetDlgCaption(string subCaption)
        {
            // For title T and sub-caption "PRN" the caption is "T - PRN"; a null or empty
            // sub-caption gives just T.
            string str = string.IsNullOrEmpty(subCaption) ? ApplicationAttribute.Title : (ApplicationAttribute.Title + " - " + subCaption);
            return str;
        }

        private static Window GetMainWindow()
        {
            Window win = Application.Current.MainWindow;

            return win;
        }

        #region Maintenance Required Message

        public static void ShowMaintenanceRequiredMessage(MillingMachine millingMachine, bool bForce)
        {
            Dispatcher dispatcher;
            string warningMessage;

            Application.Current.Dispatcher.Invoke(() =>
            {
                var visible = Application.Current.MainWindow.IsVisible;
            });
            // An offline machine clears the shown flag so the warning is offered again once it is
            // back online; nothing is displayed while offline.
            if (millingMachine.IsOperationStatusOffline)
            {
                _showedMaintenanceRequiredMessage = false;
                return;
            }

            if (_showingMaintenanceRequiredMessage)
            {
                return;
            }

            // After the first display, repeats need bForce; a forced call still gives way to a
            // dialog that is open.
            if (_showedMaintenanceRequiredMessage && !bForce)
            {
                return;
            }

            string message = MessageStringBuilder.GetRequiredMaintenanceString(millingMachine, false);
            if (!string.IsNullOrEmpty(message))
            {
                warningMessage = message;
                // Captured on the calling thread; the pool task below uses it to run the dialog on
                // the main window's thread.
                dispatcher = Application.Current.MainWindow.Dispatcher;
                Task.Run(() =>
                {
                    // Both flags are set inside the task, so they take effect when the task runs,
                    // not when this method returns.
                    _showedMaintenanceRequiredMessage = true;
                    _showingMaintenanceRequiredMessage = true;

                    if (dispatcher.CheckAccess())
                    {
                        ShowWarningMessage(millingMachine.PrinterName, string.Empty, warningMessage, millingMachine.PrinterName, Application.Current.MainWindow);
                    }
                    else
                    {
                        dispatcher.Invoke(() =>
                        {
                            ShowWarningMessage(millingMachine.PrinterName, string.Empty, warningMessage, millingMachine.PrinterName, Application.Current.MainWindow);
                        });
                    }

                    // Reached only after the dialog call has returned, because Invoke waits for
                    // its delegate; the flag therefore stays set for as long as the box is up.
                    _showingMaintenanceRequiredMessage = false;
                });
            }
        }
        #endregion Maintenance Required Message
        #region Error Message
        /// <summary>
        /// Shows the machine's current error; returns without a dialog if one is already pending,
        /// the main window is hidden, or no error is reported.
        /// </summary>
        public static void ShowError(MillingMachine millingMachine)
        {
            if (_showingErrorMessage)
            {
                return;
            }
            if (!(Application.Current.MainWindow.IsVisible))
            {
                return;
            }
            _showingErrorMessage = true;

            if (App.IsTerminating)
                return;

            if (!millingMachine.IsErrorOccur)
            {
                _showingErrorMessage = false;
                return;
            }

            ErrorInformation errorInformation = millingMachine.ErrorInformation;
            // Even with IsErrorOccur set, an error record of type NONE shows nothing and releases
            // the guard flag.
            if (errorInformation.Type == ErrorType.NONE)
            {
                _showingErrorMessage = false;
                return;
            }

            string dialogSummary = string.Empty;
            // FATAL gets the fatal summary; every other type that reaches here, resumable ones
            // included, gets the system-error summary.
            if (errorInformation.Type == ErrorType.FATAL)
            {
                dialogSummary = StringTable.Get("ErrorTable", "Error_FatalError");
            }
            else
            {
                dialogSummary = StringTable.Get("ErrorTable", "Error_SystemError");
            }

            // ID and Parameter print as at least four upper-case hex digits: ID 26 and Parameter 3
            // give "001A-0003 ", and the trailing space separates the code from the looked-up
            // text.
            string msg = string.Format("{0:X4}-{1:X4} ", errorInformation.ID, errorInformation.Parameter);
            msg += VPDWX.ViewModels.ErrorDictionary.GetErrorMessage(
                millingMachine.ModelName,
                (uint)errorInformation.ID,
                (uint)errorInformation.Parameter);
            // The resume hint follows a blank line and is added only when the error is resumable
            // and the machine was milling just before.
            if (errorInformation.Type == ErrorType.RESUMABLE && millingMachine.PreviousOperationStatus == OperationStatus.MILLING)
            {
                msg += "\n\n" + StringTable.Get("ErrorTable", "Error_Resume");
            }

           

            Dispatcher dispatcher = Application.Current.MainWindow.Dispatcher;
            Task.Run(() =>
            {
                if (dispatcher.CheckAccess()) 
                {
                    ShowErrorMessage(millingMachine.PrinterName, dialogSummary, msg, millingMachine.PrinterName, Application.Current.MainWindow);
                }
                else
                {
                    dispatcher.Invoke(() =>
                    {
                        ShowErrorMessage(millingMachine.PrinterName, dialogSummary, msg, millingMachine.PrinterName, Application.Current.MainWindow);
                    });
                }

                // Cleared after the dialog call returns, so a second error box is not queued over
                // an open one.
                _showingErrorMessage = false;
            });
        }
        #endregion Error Message

        #region Output File At Openiing Cover Message
        /// <summary>
        /// Warns while a job is held for output at cover opening; the dialog's view model receives
        /// a polling loop and a cancel action.
        /// </summary>
        public static void ShowOutputFileAtOpeningCover(MillingMachine millingMachine)
        {
            if (!(millingMachine.JobManager.IsOutputAtOpeningCover))
            {
                return;
            }

            if (_showingOutputFileAtOpeningCoverMessage)
            {
                return;
            }
            _showingOutputFileAtOpeningCoverMessage = true;

            bool bCanceled = false;
            // Runs until the machine leaves Ready or closeAction sets bCanceled, checking both in
            // a loop with no wait; the two lambdas share bCanceled as a captured local.
            Action listening = () =>
            {
                while (true)
                {
                    if (!(millingMachine.IsOperationStatusReady))
                    {
                        break;
                    }

                    if (bCanceled)
                    {
                        break;
                    }

                }

                return;
            };

            Action closeAction = () =>
            {
                bCanceled = true;
                return;
            };

            string messageText = StringTable.Get("MainTable", "Main_OutputAtOpeningCover");
            string caption = string.Concat(ApplicationAttribute.Title, " - ", millingMachine.PrinterName);
            var autoCloseWindowViewModel = new VmAutoCloseWindow(listening, closeAction, messageText, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            // WPF windows belong to the thread that creates them, so this method has to be called
            // on the main window's dispatcher thread for the Owner assignment and the later
            // ShowDialog to be allowed.
            var window = new Views.AutoCloseWindow(autoCloseWindowViewModel);
            window.Owner = Application.Current.MainWindow;
            var dispatcher = Application.Current.MainWindow.Dispatcher;
            // ShowDialog is modal, so it runs through Invoke from a pool task; the caller returns
            // at once and the pool thread waits for the dialog to close before clearing the guard
            // flag.
            Task.Run(() =>
            {
                dispatcher.Invoke(() =>
                {
                    window.ShowDialog();
                });

                _showingOutputFileAtOpeningCoverMessage = false;
            });
        }
        #endregion Output File At Openiing Cover Message

        #region Unexpected Power Off Message
        public static void ShowUnexpectedPowerOff(WetModelMillingMachine millingMachine)
        {
            if (!millingMachine.IsUnexpectedPowerOff)
                return;

            if (_showingUnexpectedPowerOffMessage)
                return;

            Dispatcher dispatcher = Application.Current.MainWindow.Dispatcher;
            Task.Run(() =>
            {
                _showingUnexpectedPowerOffMessage = true;

                string msg = StringTable.Get("MainTable", "Main_UnexpectedPowerOff");
                if (dispatcher.CheckAccess())
                {
                    ShowWarningMessage(millingMachine.PrinterName, string.Empty, msg, millingMachine.PrinterName, Application.Current.MainWindow);
                }
                else
                {
                    dispatcher.Invoke(() =>
                    {
                        ShowWarningMessage(millingMachine.PrinterName, string.Empty, msg, millingMachine.PrinterName, Application.Current.MainWindow);
                    });
                }

                // The cast throws InvalidCastException for any other controller type; the machine
                // flag is cleared only when the controller reports success, so a failed clear lets
                // a later call warn again.
                if (((WetModelRemoteController)millingMachine.RemoteController).ClearUnexpectedPowerOffFlag())
                {
                    millingMachine.IsUnexpectedPowerOff = false;
                }

                _showingUnexpectedPowerOffMessage = false;
            });
        }
        #endregion Unexpected Power Off Message

        #region Maintenance Result Message
        /// <summary>
        /// Reports the outcome of a finished sequence from the listed ids; the end flag is cleared
        /// before the dialog so a repeated call for the same end shows nothing.
        /// </summary>
        public static void ShowMaintenanceResult(MillingMachine millingMachine)
        {
            if (App.IsTerminating)
                return;

            if (!(Application.Current.MainWindow.IsVisible))
                return;

            if (!(ListShowMaintenanceSequenceID.Contains(millingMachine.MaintenanceStatus.ID)))
                return;

            if (!(millingMachine.MaintenanceStatus.IsMaintenanceEnd))
                return;

            // An infinitely looping sequence returns here without clearing its end flag and shows
            // no result.
            if (millingMachine.MaintenanceStatus.IsInfiniteLoop)
                return;
            
            // Done before the message is built, so the end is consumed even if the lookup or
            // formatting below throws.
            millingMachine.MaintenanceStatus.ClearMaintenanceEnd();

            string message = string.Empty;
            Tuple<string, MaintenanceId, MaintenanceResult> tuple = new Tuple<string, MaintenanceId, MaintenanceResult>(millingMachine.ModelName, millingMachine.MaintenanceStatus.ID, millingMachine.MaintenanceStatus.LastResult);
            // A listed model ending automatic correction with SUCCESS uses its override text; the
            // same model with CANCELED, or any unlisted model, takes the generic template path.
            if (dicMaintenanceResult.ContainsKey(tuple))
            {
                message = StringTable.Get("MainTable", dicMaintenanceResult[tuple]);
            }
            else
            {
                string sequenceString = MessageStringBuilder.GetMaintenanceSequenceString(millingMachine);
                string format = millingMachine.MaintenanceStatus.LastResult.MaintenanceResultFormat();
                message = string.Format(format, sequenceString);
            }

            Dispatcher dispatcher = Application.Current.MainWindow.Dispatcher;
            // SUCCESS is shown as information, CANCELED and ABORTED as a warning, and every other
            // result, NOT_COMPLETED and UNKNOWN included, as an error, each with the printer name
            // as sub-caption.
            switch (millingMachine.MaintenanceStatus.LastResult)
            {
                case MaintenanceResult.SUCCESS:
                    // These tasks set no guard flag, so calls for separate maintenance ends can
                    // each queue a box.
                    Task.Run(() =>
                    {
                        if (dispatcher.CheckAccess())
                        {
                            ShowInformationMessage(message, millingMachine.PrinterName, Application.Current.MainWindow);
                        }
                        else
                        {
                            dispatcher.Invoke(() =>
                            {
                                ShowInformationMessage(message, millingMachine.PrinterName, Application.Current.MainWindow);
                            });
                        }
                    });
                    break;
                case MaintenanceResult.CANCELED:
                case MaintenanceResult.ABORTED:
                    Task.Run(() =>
                    {
                        if (dispatcher.CheckAccess())
                        {
                            ShowWarningMessage(message, millingMachine.PrinterName, Application.Current.MainWindow);
                        }
                        else
                        {
                            dispatcher.Invoke(() =>
                            {
                                ShowWarningMessage(message, millingMachine.PrinterName, Application.Current.MainWindow);
                            });
                        }
                    });
                    break;
                default:
                    Task.Run(() =>
                    {
                        if (dispatcher.CheckAccess())
                        {
                            ShowErrorMessage(message, millingMachine.PrinterName, Application.Current.MainWindow);
                        }
                        else
                        {
                            dispatcher.Invoke(() =>
                            {
                                ShowErrorMessage(message, millingMachine.PrinterName, Application.Current.MainWindow);
                            });
                        }
                    });
                    break;
            }
        }
        #endregion Maintenance Result Message
    }
}
