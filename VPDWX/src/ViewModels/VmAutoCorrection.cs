/*
 * Holds the settings and display text for an automatic-correction dialog for one machine. The
 * constructor sets the title and asks the remote controller for the required time. Only if that
 * succeeds does it fill the time text and the option flags, plus the system switch value for one
 * machine type. Initialize re-evaluates the OK command whenever SimpleStatus changes, and CanOK
 * ties that command to the machine's maintenance readiness.
 */
using VPDWX.Models;
using VPDWX.Utilities;
using System;
using VPDWX.Common;

namespace VPDWX.ViewModels
{
    public class VmAutoCorrection : ViewModelBase
    {
        private MillingMachine _machine;
        private string _title = "";
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }
        /// <summary>
        /// These auto-properties raise no change notification, so values set after binding are not
        /// pushed to the view.
        /// </summary>
        public string NecessaryTime { get; set; }
        public bool CanSelectOptions { get; set; }
        public bool EnableClearOffset { get; set; }
        public bool KeepLog { get; set; }
        public bool EnableLoop { get; set; }
        public bool EnableDummyPin { get; set; }
        public bool EnableDummyPinOption { get; set; }
        public long SystemSwitch_52D { get; set; }

        public VmAutoCorrection(bool canSelectOptions, bool isDummyPinOption, MillingMachine machine)
        {
            _machine = machine;
            Title = StringTable.Get("MainTable", "Main_Seq_AutoCorrection") + " - " + _machine.PrinterName;

            uint requireTime;
            // On failure the constructor stops here, with only Title set, NecessaryTime null and
            // every flag false.
            if (!_machine.RemoteController.GetAutomaticCorrectionRequireTime(out requireTime))
            {
                //失敗
                return;
            }

            if (machine is DWX52D)
            {
                SystemSwitch_52D = machine.SystemSwitch;
            }
            //時間(分)
            int roundMinute = (int)Math.Round(Math.Round((double)requireTime / 60, MidpointRounding.AwayFromZero));
            NecessaryTime = string.Format(StringTable.Get("AutoCorrectionTable", "AutoCorrection_Description5"), roundMinute);
            CanSelectOptions = canSelectOptions;
            // When options cannot be chosen, both dummy-pin flags mirror isDummyPinOption; when
            // they can, both start false.
            if (!canSelectOptions)
            {
                EnableDummyPinOption = EnableDummyPin = isDummyPinOption;
            }
        }
        public void Initialize()
        {
            CompositeDisposable.Add(new Livet.EventListeners.PropertyChangedEventListener(_machine)
            {
                { () => _machine.SimpleStatus, (s, e) => OKCommand.RaiseCanExecuteChanged() }
            });
        }

        /// <summary>
        /// Read each time OKCommand re-evaluates, which Initialize triggers on every SimpleStatus
        /// change.
        /// </summary>
        protected override bool CanOK()
        {
            return _machine.IsReadyForMaintenance;
        }
    }
}
