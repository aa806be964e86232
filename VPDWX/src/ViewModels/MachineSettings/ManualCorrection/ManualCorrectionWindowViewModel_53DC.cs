/*
 * Runs a two-step manual correction wizard for one machine. In step 1, embedded milling data is
 * written out and sent to the machine, thickness values are measured, and the A/B axis correction
 * is applied. In step 2, four block values are measured and the X/Y/Z axis correction is applied.
 * CurrentWizardState is the shared state: Next, Prev and Skip move it, and it decides which
 * milling file is built, which start time is stamped, and which buttons show. Changes to the
 * machine's status re-evaluate whether the commands can run. Closing the window writes and uploads
 * a log, or records a cancellation, and then deletes the temporary milling files.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using JalreTra.Cloud.Azure;
using Livet.Commands;
using Livet.EventListeners;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Models.ManualCorrection;
using VPDWX.Models.ManualCorrection.Log;
using VPDWX.Utilities;
using VPDWX.Views;

namespace VPDWX.ViewModels.MachineSettings.ManualCorrection
{
    public sealed partial class ManualCorrectionWindowViewModel_53DC : ViewModelBase
    {
        private readonly DWX53DC _dwx53dc;
        /// <summary>
        /// Thickness model for step 1. Its backup, apply and restore calls bracket the A/B axis
        /// correction, and a cancel after step 1 also restores through it.
        /// </summary>
        private readonly ManualCorrectionThickness_53DC _manualCorrectionThickness53DC;
        /// <summary>
        /// Block model for step 2. It holds the top, right, bottom and left dimensions that Next
        /// checks one at a time before the X/Y/Z correction is applied.
        /// </summary>
        private readonly ManualCorrectionBlock_53DC _manualCorrectionBlock53DC;
        private MeasureThicknessViewModel _measureThicknessViewModel;
        private MeasureBlockViewModel _measureTopBlockViewModel;
        private MeasureBlockViewModel _measureRightBlockViewModel;
        private MeasureBlockViewModel _measureBottomBlockViewModel;
        private MeasureBlockViewModel _measureLeftBlockViewModel;
        private WizardState _wizardState;

        /// <summary>
        /// The steps are declared in wizard order. VisiblePrev and OnPreCancel compare them with
        /// &lt; and &gt;, so reordering the members changes those results.
        /// </summary>
        public enum WizardState
        {
            STEP1_SETUP,
            STEP1_MEASURE,
            STEP2_SETUP,
            STEP2_REMOVE_BLOCKS,
            STEP2_MEASURE_TOP_BLOCK,
            STEP2_MEASURE_RIGHT_BLOCK,
            STEP2_MEASURE_BOTTOM_BLOCK,
            STEP2_MEASURE_LEFT_BLOCK,
            COMPLETED,
        }

        /// <summary>
        /// Raw text typed by the operator. It must parse to an integer from 1 to 100 before milling
        /// starts, and the unparsed string is what gets substituted into the SH lines.
        /// </summary>
        public string AdapterId { get; set; } = string.Empty;

        /// <summary>
        /// Stays DateTime.MinValue until milling is started in that step's setup state. If the
        /// operator skips milling, the log writer receives MinValue.
        /// </summary>
        private DateTime _step1MillingStartTime = DateTime.MinValue;
        private DateTime _step2MillingStartTime = DateTime.MinValue;
        /// <summary>
        /// Auto-property without its own change notification, so Next raises PropertyChanged for it
        /// by hand after locking it.
        /// </summary>
        public bool CanEditStep2AdapterId { get; set; } = true;

        public ManualCorrectionWindowViewModel_53DC(DWX53DC machine)
        {
            // Both correction models are built on the same machine instance that this view model
            // listens to.
            this._dwx53dc = machine;
            this._manualCorrectionThickness53DC = new ManualCorrectionThickness_53DC(machine);
            this._manualCorrectionBlock53DC = new ManualCorrectionBlock_53DC(machine);
        }

        /// <summary>
        /// Must run before the measurement bindings are used, because the five measurement view
        /// models are only created here.
        /// </summary>
        public void Initialize()
        {
            // The listener is added to CompositeDisposable so it is disposed together with this
            // view model.
            this.CompositeDisposable.Add(new PropertyChangedEventListener(this._dwx53dc)
            {
                {
                    () => this._dwx53dc.SimpleStatus,
                    (sender, eventArgs) => this.StartMillingCommand.RaiseCanExecuteChanged()
                },
                {
                    () => this._dwx53dc.OperationStatus,
                    OnOperationStatusChanged
                },
            });

            // Each measurement view model wraps the same dimension object that Next later checks
            // with IsValidAll and that the log writer reads.
            this.MeasureThicknessViewModel = new MeasureThicknessViewModel(this._manualCorrectionThickness53DC.ThicknessDimension);
            this.MeasureTopBlockViewModel = new MeasureBlockViewModel(this._manualCorrectionBlock53DC.TopBlockDimension);
            this.MeasureRightBlockViewModel = new MeasureBlockViewModel(this._manualCorrectionBlock53DC.RightBlockDimension);
            this.MeasureBottomBlockViewModel = new MeasureBlockViewModel(this._manualCorrectionBlock53DC.BottomBlockDimension);
            this.MeasureLeftBlockViewModel = new MeasureBlockViewModel(this._manualCorrectionBlock53DC.LeftBlockDimension);
        }

        /// <summary>
        /// CanNext and CanPrev read IsReadyForMachineSetting from the machine, so a change in
        /// operation status has to re-query both commands.
        /// </summary>
        private void OnOperationStatusChanged(object sender, PropertyChangedEventArgs args)
        {
            this.NextCommand.RaiseCanExecuteChanged();
            this.PrevCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Used as the caption of every dialog this wizard shows.
        /// </summary>
        public string Title => StringTable.Get("ManualCorrectionTable", "ManualCorrection_Title") + " - " + this._dwx53dc.PrinterName;

        public MeasureThicknessViewModel MeasureThicknessViewModel
        {
            get => this._measureThicknessViewModel;
            set
            {
                if (this._measureThicknessViewModel == value)
                {
                    return;
                }

                this._measureThicknessViewModel = value;
                this.RaisePropertyChanged();
            }
        }

        public MeasureBlockViewModel MeasureTopBlockViewModel
        {
            get => this._measureTopBlockViewModel;
            set
            {
                if (this._measureTopBlockViewModel == value)
                {
                    return;
                }

                this._measureTopBlockViewModel = value;
                this.RaisePropertyChanged();
            }
        }

        public MeasureBlockViewModel MeasureRightBlockViewModel
        {
            get => this._measureRightBlockViewModel;
            set
            {
                if (this._measureRightBlockViewModel == value)
                {
                    return;
                }

                this._measureRightBlockViewModel = value;
                this.RaisePropertyChanged();
            }
        }

        public MeasureBlockViewModel MeasureBottomBlockViewModel
        {
            get => this._measureBottomBlockViewModel;
            set
            {
                if (this._measureBottomBlockViewModel == value)
                {
                    return;
                }

                this._measureBottomBlockViewModel = value;
                this.RaisePropertyChanged();
            }
        }

        public MeasureBlockViewModel MeasureLeftBlockViewModel
        {
            get => this._measureLeftBlockViewModel;
            set
            {
                if (this._measureLeftBlockViewModel == value)
                {
                    return;
                }

                this._measureLeftBlockViewModel = value;
                this.RaisePropertyChanged();
            }
        }

        public WizardState CurrentWizardState
        {
            get => this._wizardState;
            set
            {
                if (this._wizardState == value)
                {
                    return;
                }

                // The Visible* properties and both commands' CanExecute depend on the state, so
                // their notifications are raised after the field is stored.
                this._wizardState = value;
                this.RaisePropertyChanged();
                this.RaisePropertyChanged(nameof(this.VisiblePrev));
                this.PrevCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged(nameof(this.VisibleNext));
                this.NextCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged(nameof(this.VisibleComplete));
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads as STEP1_MEASURE or the range
        /// STEP2_REMOVE_BLOCKS..STEP2_MEASURE_LEFT_BLOCK. Example: STEP2_SETUP is declared before
        /// STEP2_REMOVE_BLOCKS, so it falls outside the range and the Prev button is hidden there.
        /// </summary>
        public bool VisiblePrev => this.CurrentWizardState == WizardState.STEP1_MEASURE || (this.CurrentWizardState >= WizardState.STEP2_REMOVE_BLOCKS) && (this.CurrentWizardState <= WizardState.STEP2_MEASURE_LEFT_BLOCK);
        /// <summary>
        /// Next is shown in every state except COMPLETED, where the Complete button replaces it.
        /// </summary>
        public bool VisibleNext => this.CurrentWizardState != WizardState.COMPLETED;
        public bool VisibleComplete => this.CurrentWizardState == WizardState.COMPLETED;

        private ViewModelCommand _startMillingCommand;

        public ViewModelCommand StartMillingCommand
        {
            get
            {
                if (this._startMillingCommand == null)
                {
                    this._startMillingCommand = new ViewModelCommand(this.StartMilling, this.CanStartMilling);
                }

                return this._startMillingCommand;
            }
        }

        private bool CanStartMilling()
        {
            return this._dwx53dc.IsReadyForMaintenance;
        }

        /// <summary>
        /// Runs in this order: validate the adapter id, confirm with the operator, zero the
        /// machine's adjustments, build the milling file on a worker thread, stamp the start time,
        /// then send the file inside a modal progress window. Each early return leaves the machine
        /// untouched, except that a failure after zeroing keeps the zeroed values.
        /// </summary>
        private async void StartMilling()
        {
            if (!this.IsValidAdapterId())
            {
                // The bounds 1 and 100 shown in this message match the checks in IsValidAdapterId,
                // so a change to one must be made in both places.
                var caption_invalid = string.Format(StringTable.Get("ManualCorrectionTable", "ManualCorrection_InvalidRange"), 1, 100);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption_invalid, MessageBoxButton.OK);
                return;
            }

            var caption = string.Format(StringTable.Get("ManualCorrectionTable", "ManualCorrection_StartMillingConfirmation"), this._dwx53dc.PrinterName);
            var result = ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption, MessageBoxButton.OKCancel);
            if (result != MessageBoxResult.OK)
            {
                return;
            }

            // Length and origin adjustments are set to zero and the override setting is reset
            // before any milling data is sent. The first call that fails stops the sequence.
            if (!this.ClearAdvancedSettingValues())
            {
                ShowMessageUtility.ShowErrorMessage(StringTable.Get("SettingsTable", "Settings_ChangeFailure"), this._dwx53dc.PrinterName, ShowMessageUtility.GetActiveWindow());
                return;
            }

            try
            {
                // Returns an empty string in any state other than the two setup states. In that
                // case nothing is stamped or sent.
                var manualCorrectionFilePath = await Task.Run(() => this.GetManualCorrectionFilePath());
                if (!string.IsNullOrEmpty(manualCorrectionFilePath))
                {
                    // The start time is stamped only after the file exists and just before output
                    // begins, so it is skipped when no file was produced.
                    this.GetMillingStartTime();
                    var outputError = OutputError.None;
                    var errorFileIndex = 0u;
                    var errorParam = 0u;
                    // The output call runs inside the progress window's action. Its error code and
                    // out parameters are captured into these locals and checked after the dialog
                    // closes.
                    using (var vm = new VmProgressWindow(
                        () =>
                        {
                            outputError = this._dwx53dc.JobManager.Output(new System.Collections.Generic.List<string>() { manualCorrectionFilePath }, out errorFileIndex, out errorParam);
                        }, null, StringTable.Get("OutputFileTable", "OutputFile_Analyzing")))
                    {
                        vm.Title = this.Title;
                        var pw = new ProgressWindow(vm);
                        pw.ShowDialog();
                    }

                    if (outputError != OutputError.None)
                    {
                        string message = MessageStringBuilder.GetOutputErrorMessage(outputError, errorFileIndex, errorParam);
                        ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, message, MessageBoxButton.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from building the file or from output is reported to telemetry and
                // the console. The operator sees no dialog for it.
                ApplicationInsightsTelemetry.TrackException(ex);
                Console.WriteLine(ex.Message);
            }
        }

        private bool ClearAdvancedSettingValues()
        {
            // The same zero is passed for all three components of both adjustments.
            var zeroValue = 0;
            if (!this._dwx53dc.SetLengthAdjustment(zeroValue, zeroValue, zeroValue))
            {
                return false;
            }

            if (!this._dwx53dc.SetOriginAdjustment(zeroValue, zeroValue, zeroValue))
            {
                return false;
            }

            if (!this._dwx53dc.ResetOverrideSetting())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Picks the embedded resource for the current setup state, swaps the adapter id into its
        /// SH lines, and writes the result to the user's temp folder under the resource's file
        /// name. Both file names contain "ManualCorrectionStep", which is what
        /// DeleteManualCorrectionMillingData matches. An existing file with that name is
        /// overwritten.
        /// </summary>
        private string GetManualCorrectionFilePath()
        {
            var fileName = string.Empty;
            var buffer = string.Empty;
            // This runs on a worker thread through Task.Run, but it only reads CurrentWizardState
            // and AdapterId.
            switch (this.CurrentWizardState)
            {
                case WizardState.STEP1_SETUP:
                    fileName = "ManualCorrectionStep1MillingData.txt";
                    buffer = this.GetManualCorrectionMillingData("VPDWX.ViewModels.MachineSettings.ManualCorrection", fileName);
                    break;
                case WizardState.STEP2_SETUP:
                    fileName = "ManualCorrectionStep2MillingData.txt";
                    buffer = this.GetManualCorrectionMillingData("VPDWX.ViewModels.MachineSettings.ManualCorrection", fileName);
                    break;
            }

            if (!string.IsNullOrEmpty(buffer))
            {
                var output = this.ReplaceSHCommand(buffer, this.AdapterId);
                var filePath = System.IO.Path.GetTempPath() + fileName;
                System.IO.File.WriteAllText(filePath, output);
                return filePath;
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the resource name as namespace + "." + file name, for example
        /// "VPDWX.ViewModels.MachineSettings.ManualCorrection.ManualCorrectionStep1MillingData.txt".
        /// The text file must be embedded in this assembly under exactly that name.
        /// </summary>
        private string GetManualCorrectionMillingData(string resourceNamespace, string fileName)
        {
            var resourceName = resourceNamespace + "." + fileName;

            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                using (var streamReader = new System.IO.StreamReader(stream))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// The milling data name the adapter to mill in on their SH line ("SH" and an adapter id);
        /// the id the operator typed takes its place.
        /// </summary>
        private string ReplaceSHCommand(string buffer, string adapterId)
        {
            // With Multiline, ^ matches at the start of every line, and \d* also matches zero
            // digits. Example: with adapterId "7", "SH12 X0" becomes "SH7 X0", and a line starting
            // "SHA" becomes "SH7A".
            return System.Text.RegularExpressions.Regex.Replace(buffer, @"^SH\d*", "SH" + adapterId, System.Text.RegularExpressions.RegexOptions.Multiline);
        }

        /// <summary>
        /// Only the left block is checked here, because Next has already checked top, right and
        /// bottom before advancing to this step. Values are backed up before the correction is
        /// applied, so that a failed apply can be rolled back.
        /// </summary>
        private bool ApplyXYZAxisCorrection()
        {
            if (!this._manualCorrectionBlock53DC.LeftBlockDimension.IsValidAll)
            {
                string caption = StringTable.Get("ManualCorrectionTable", "ManualCorrection_InvalidMeasuredValue");
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption, MessageBoxButton.OK);
                return false;
            }

            if (!this._manualCorrectionBlock53DC.BackupManualCorrectionValues())
            {
                string caption = StringTable.Get("ManualCorrectionTable", "ManualCorrection_ConnectionError");
                ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption);
                return false;
            }

            if (!this._manualCorrectionBlock53DC.ApplyXYZAxisCorrection())
            {
                // A failed apply is logged as an API call failure before any rollback is
                // attempted.
                this._dwx53dc.OutputMaintenanceLog(MaintenanceId.MANUAL_CORRECTION, MaintenanceResult.API_CALL_FAILURE, string.Empty, string.Empty, string.Empty);
                string caption = string.Empty;
                // Rollback restores the thickness model first and then the block model, so the
                // step 1 A/B correction is undone together with the step 2 values. If either
                // restore fails, the operator is asked to perform the procedure again.
                if (!this._manualCorrectionThickness53DC.RestoreManualCorrectionValues())
                {
                    caption = StringTable.Get("ManualCorrectionTable", "ManualCorrection_ConnectionErrorPerformAgain");
                    ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption);
                    return false;
                }

                if (!this._manualCorrectionBlock53DC.RestoreManualCorrectionValues())
                {
                    caption = StringTable.Get("ManualCorrectionTable", "ManualCorrection_ConnectionErrorPerformAgain");
                    ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption);
                    return false;
                }

                caption = StringTable.Get("SettingsTable", "Settings_ChangeFailure");
                ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the two setup states record a time. StartMilling can be executed from other states,
        /// but GetManualCorrectionFilePath returns empty there, so this method is never reached in
        /// them.
        /// </summary>
        private void GetMillingStartTime()
        {
            switch (this.CurrentWizardState)
            {
                case WizardState.STEP1_SETUP:
                    this._step1MillingStartTime = DateTime.Now;
                    break;
                case WizardState.STEP2_SETUP:
                    this._step2MillingStartTime = DateTime.Now;
                    break;
            }
        }

        private ViewModelCommand _prevCommand;

        public ViewModelCommand PrevCommand
        {
            get
            {
                if (this._prevCommand == null)
                {
                    this._prevCommand = new ViewModelCommand(this.Prev, this.CanPrev);
                }

                return this._prevCommand;
            }
        }

        /// <summary>
        /// Each state steps back to the one before it, except that step 2 never goes back into step
        /// 1: STEP2_REMOVE_BLOCKS returns to STEP2_SETUP. Both setup states and COMPLETED stay
        /// where they are.
        /// </summary>
        private void Prev()
        {
            switch (this.CurrentWizardState)
            {
                case WizardState.STEP1_SETUP:
                case WizardState.STEP2_SETUP:
                case WizardState.COMPLETED:
                    break;
                case WizardState.STEP1_MEASURE:
                    this.CurrentWizardState = WizardState.STEP1_SETUP;
                    break;
                case WizardState.STEP2_REMOVE_BLOCKS:
                    this.CurrentWizardState = WizardState.STEP2_SETUP;
                    break;
                case WizardState.STEP2_MEASURE_TOP_BLOCK:
                    this.CurrentWizardState = WizardState.STEP2_REMOVE_BLOCKS;
                    break;
                case WizardState.STEP2_MEASURE_RIGHT_BLOCK:
                    this.CurrentWizardState = WizardState.STEP2_MEASURE_TOP_BLOCK;
                    break;
                case WizardState.STEP2_MEASURE_BOTTOM_BLOCK:
                    this.CurrentWizardState = WizardState.STEP2_MEASURE_RIGHT_BLOCK;
                    break;
                case WizardState.STEP2_MEASURE_LEFT_BLOCK:
                    this.CurrentWizardState = WizardState.STEP2_MEASURE_BOTTOM_BLOCK;
                    break;
                // Not reached for any declared state. It only catches values outside the enum.
                default:
                    this.CurrentWizardState = WizardState.STEP1_SETUP;
                    break;
            }
        }

        /// <summary>
        /// Going back from STEP2_REMOVE_BLOCKS or STEP2_MEASURE_TOP_BLOCK is always allowed. From
        /// every other state, the machine must report IsReadyForMachineSetting.
        /// </summary>
        private bool CanPrev()
        {
            return this.CurrentWizardState == WizardState.STEP2_REMOVE_BLOCKS ||
                   this.CurrentWizardState == WizardState.STEP2_MEASURE_TOP_BLOCK ||
                   this._dwx53dc.IsReadyForMachineSetting;
        }

        private ViewModelCommand _nextCommand;

        public ViewModelCommand NextCommand
        {
            get
            {
                if (this._nextCommand == null)
                {
                    this._nextCommand = new ViewModelCommand(this.Next, this.CanNext);
                }

                return this._nextCommand;
            }
        }

        /// <summary>
        /// Both setup states and STEP2_REMOVE_BLOCKS can always advance. The measurement states
        /// need the machine to report IsReadyForMachineSetting.
        /// </summary>
        private bool CanNext()
        {
            return this.CurrentWizardState == WizardState.STEP1_SETUP ||
                   this.CurrentWizardState == WizardState.STEP2_SETUP ||
                   this.CurrentWizardState == WizardState.STEP2_REMOVE_BLOCKS ||
                   this._dwx53dc.IsReadyForMachineSetting;
        }

        private void Next()
        {
            switch (this.CurrentWizardState)
            {
                case WizardState.STEP1_SETUP:
                    this.CurrentWizardState = WizardState.STEP1_MEASURE;
                    break;
                // Check, back up, then apply. An invalid measurement or a failed backup stops
                // before anything is written to the machine. A failed apply triggers a restore
                // from the backup.
                case WizardState.STEP1_MEASURE:
                    if (!this._manualCorrectionThickness53DC.ThicknessDimension.IsValidAll)
                    {
                        string caption = StringTable.Get("ManualCorrectionTable", "ManualCorrection_InvalidMeasuredValue");
                        ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption, MessageBoxButton.OK);
                        return;
                    }

                    if (!this._manualCorrectionThickness53DC.BackupManualCorrectionValues())
                    {
                        string caption = StringTable.Get("ManualCorrectionTable", "ManualCorrection_ConnectionError");
                        ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption);
                        return;
                    }

                    if (!this._manualCorrectionThickness53DC.ApplyABAxisCorrection())
                    {
                        string caption = string.Empty;
                        if (!this._manualCorrectionThickness53DC.RestoreManualCorrectionValues())
                        {
                            caption = StringTable.Get("ManualCorrectionTable", "ManualCorrection_ConnectionErrorPerformAgain");
                            ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption);
                            return;
                        }

                        caption = StringTable.Get("SettingsTable", "Settings_ChangeFailure");
                        ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption);
                        return;
                    }

                    // Once step 1 has been applied with an adapter id, step 2's id field is
                    // locked, so both millings use the same adapter. An empty id leaves the field
                    // editable.
                    if (!string.IsNullOrEmpty(this.AdapterId))
                    {
                        this.CanEditStep2AdapterId = false;
                        this.RaisePropertyChanged(nameof(this.CanEditStep2AdapterId));
                    }

                    this.CurrentWizardState = WizardState.STEP2_SETUP;
                    break;
                case WizardState.STEP2_SETUP:
                    this.CurrentWizardState = WizardState.STEP2_REMOVE_BLOCKS;
                    break;
                case WizardState.STEP2_REMOVE_BLOCKS:
                    this.CurrentWizardState = WizardState.STEP2_MEASURE_TOP_BLOCK;
                    break;
                // The three block steps only validate and advance. The block correction itself is
                // applied only at the left block step.
                case WizardState.STEP2_MEASURE_TOP_BLOCK:
                    if (!this._manualCorrectionBlock53DC.TopBlockDimension.IsValidAll)
                    {
                        string caption = StringTable.Get("ManualCorrectionTable", "ManualCorrection_InvalidMeasuredValue");
                        ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption, MessageBoxButton.OK);
                        return;
                    }

                    this.CurrentWizardState = WizardState.STEP2_MEASURE_RIGHT_BLOCK;
                    break;
                case WizardState.STEP2_MEASURE_RIGHT_BLOCK:
                    if (!this._manualCorrectionBlock53DC.RightBlockDimension.IsValidAll)
                    {
                        string caption = StringTable.Get("ManualCorrectionTable", "ManualCorrection_InvalidMeasuredValue");
                        ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption, MessageBoxButton.OK);
                        return;
                    }

                    this.CurrentWizardState = WizardState.STEP2_MEASURE_BOTTOM_BLOCK;
                    break;
                case WizardState.STEP2_MEASURE_BOTTOM_BLOCK:
                    if (!this._manualCorrectionBlock53DC.BottomBlockDimension.IsValidAll)
                    {
                        string caption = StringTable.Get("ManualCorrectionTable", "ManualCorrection_InvalidMeasuredValue");
                        ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption, MessageBoxButton.OK);
                        return;
                    }

                    this.CurrentWizardState = WizardState.STEP2_MEASURE_LEFT_BLOCK;
                    break;
                case WizardState.STEP2_MEASURE_LEFT_BLOCK:
                    if (!this.ApplyXYZAxisCorrection())
                    {
                        return;
                    }

                    // Success is logged and the machine's applied flag is updated only after
                    // ApplyXYZAxisCorrection returns true.
                    this._dwx53dc.OutputMaintenanceLog(MaintenanceId.MANUAL_CORRECTION, MaintenanceResult.SUCCESS, string.Empty, string.Empty, string.Empty);
                    this._dwx53dc.UpdateIsManualCorrectionApplied();
                    this.CurrentWizardState = WizardState.COMPLETED;
                    break;
                case WizardState.COMPLETED:
                    break;
                // Not reached for any declared state. It resets the wizard to its first step.
                default:
                    this.CurrentWizardState = WizardState.STEP1_SETUP;
                    break;
            }
        }

        private ViewModelCommand _skipCommand;

        public ViewModelCommand SkipCommand
        {
            get
            {
                if (this._skipCommand == null)
                {
                    // Created without a CanExecute, so Skip is never disabled by the machine's
                    // status.
                    this._skipCommand = new ViewModelCommand(this.Skip);
                }

                return this._skipCommand;
            }
        }

        /// <summary>
        /// Lets the operator bypass milling from either setup state and go straight to measuring.
        /// The state does not change anywhere else. A skipped step keeps its start time at
        /// DateTime.MinValue.
        /// </summary>
        private void Skip()
        {
            switch (this.CurrentWizardState)
            {
                case WizardState.STEP1_SETUP:
                    this.CurrentWizardState = WizardState.STEP1_MEASURE;
                    break;
                case WizardState.STEP2_SETUP:
                    this.CurrentWizardState = WizardState.STEP2_REMOVE_BLOCKS;
                    break;
                case WizardState.STEP1_MEASURE:
                case WizardState.STEP2_REMOVE_BLOCKS:
                case WizardState.STEP2_MEASURE_TOP_BLOCK:
                case WizardState.STEP2_MEASURE_RIGHT_BLOCK:
                case WizardState.STEP2_MEASURE_BOTTOM_BLOCK:
                case WizardState.STEP2_MEASURE_LEFT_BLOCK:
                case WizardState.COMPLETED:
                    break;
            }
        }

        protected override void OnPostOK()
        {
            // The log task is started and not awaited, so deleting the temporary milling files
            // begins right away.
            this.WriteAndUploadManualCorrectionLogAsync();
            this.DeleteManualCorrectionMillingData();
        }

        /// <summary>
        /// Returns false only while the machine is milling, which refuses the cancel. Every other
        /// path returns true, including when a restore fails.
        /// </summary>
        protected override bool OnPreCancel()
        {
            if (this.CurrentWizardState == WizardState.COMPLETED)
            {
                return true;
            }

            if (this._dwx53dc.IsOperationStatusMilling)
            {
                string caption = StringTable.Get("ManualCorrectionTable", "ManualCorrection_CanNotCancel");
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption, MessageBoxButton.OK);
                return false;
            }

            // States after STEP1_MEASURE can only be reached through Next, after the A/B
            // correction succeeded. So a cancel from step 2 rolls back the thickness values.
            // COMPLETED has already returned above and keeps its corrections.
            if (this.CurrentWizardState > WizardState.STEP1_MEASURE)
            {
                if (!this._manualCorrectionThickness53DC.RestoreManualCorrectionValues())
                {
                    string caption = StringTable.Get("ManualCorrectionTable", "ManualCorrection_ConnectionErrorPerformAgain");
                    ShowMessageUtility.ShowErrorMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, caption);
                    return true;
                }
            }

            return true;
        }

        protected override void OnPostCancel()
        {
            // A finished wizard closed through cancel still writes and uploads the measurement
            // log. Any other state records a CANCELED maintenance entry instead.
            if (this.CurrentWizardState == WizardState.COMPLETED)
            {
                this.WriteAndUploadManualCorrectionLogAsync();
            }
            else if (this.CurrentWizardState != WizardState.COMPLETED)
            {
                this._dwx53dc.OutputMaintenanceLog(MaintenanceId.MANUAL_CORRECTION, MaintenanceResult.CANCELED, string.Empty, string.Empty, string.Empty);
            }

            this.DeleteManualCorrectionMillingData();
        }

        /// <summary>
        /// int.TryParse with default settings accepts surrounding whitespace, a sign and leading
        /// zeros. Example: "007" parses to 7 and passes, but the SH lines receive "SH007", because
        /// ReplaceSHCommand uses the raw text. "0", "101" and "" are rejected.
        /// </summary>
        private bool IsValidAdapterId()
        {
            if (!int.TryParse(this.AdapterId, out var adaptrId))
            {
                return false;
            }

            if (adaptrId < 1 || 100 < adaptrId)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The log gets the model, serial number, both start times and all five measured dimension
        /// sets. The upload happens only when the writer reports success, using the path the writer
        /// derives from model name and serial number.
        /// </summary>
        private async Task WriteAndUploadManualCorrectionLogAsync()
        {
            var isSuccessed = await ManualCorrectionLogWriter_53DC.WriteLogAsync(
                _dwx53dc.ModelName,
                _dwx53dc.ProductSerialNumber,
                _step1MillingStartTime,
                _manualCorrectionThickness53DC.ThicknessDimension,
                _step2MillingStartTime,
                _manualCorrectionBlock53DC.TopBlockDimension,
                _manualCorrectionBlock53DC.RightBlockDimension,
                _manualCorrectionBlock53DC.BottomBlockDimension,
                _manualCorrectionBlock53DC.LeftBlockDimension);
            if (isSuccessed)
            {
                var filePath = ManualCorrectionLogWriter_53DC.GetLogFilePath(_dwx53dc.ModelName, _dwx53dc.ProductSerialNumber);
                await this._dwx53dc.UploadManualCorrectionLogAsync(filePath);
            }
        }

        private void DeleteManualCorrectionMillingData()
        {
            try
            {
                var tempFilePath = System.IO.Path.GetTempPath();
                // The wildcard matches both step files in the temp folder, plus any other .txt
                // file there whose name contains "ManualCorrectionStep".
                var deleteFileName = "*ManualCorrectionStep*.txt";
                var deleteFiles = System.IO.Directory.GetFiles(tempFilePath, deleteFileName);
                // An exception on any file leaves the loop, so the remaining files are not
                // deleted. The exception is only reported to telemetry and the console.
                foreach (var file in deleteFiles)
                {
                    System.IO.File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                Console.WriteLine(ex.Message);
            }
        }
    }
}
