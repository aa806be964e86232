/*
 * Edits two coolant lifetimes of a wet-model milling machine. The values are kept in seconds, but
 * the view binds them as hours for the filter and days for the coolant interval. Machine must be
 * set before Initialize, which loads both values and notifies the view. On OK the seconds are
 * written back in one SetCoolantSetting call.
 */
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class VmCoolantReplacementSetting : ViewModelBase
    {
        private MillingMachine _machine;

        /// <summary>
        /// Stored in seconds, the unit the machine uses. The bound hours value is derived from it.
        /// </summary>
        private uint _coolantFilterLifeTimeSec;

        private uint _coolantMaintenanceIntervalSec;

        public VmCoolantReplacementSetting()
        {
        }

        public void Initialize()
        {
            // Without a machine, the title and both values keep their defaults and no notification
            // is raised.
            if (_machine == null)
            {
                return;
            }
            Title = StringTable.Get("CoolantReplacementSetting", "CoolantReplacementSetting_Title") + " - " + _machine.PrinterName;
            // Both reads cast to WetModelMillingMachine, so Initialize expects a wet-model
            // machine.
            _coolantFilterLifeTimeSec = ((WetModelMillingMachine)_machine).CoolantFilterLifeTime;
            _coolantMaintenanceIntervalSec = ((WetModelMillingMachine)_machine).CoolantLifeTime;
            RaisePropertyChanged("Title");
            RaisePropertyChanged("CoolantFilterLifeTimeHours");
            RaisePropertyChanged("CoolantMaintenanceIntervalDays");
        }

        public string Title { get; set; }

        public MillingMachine Machine
        {
            get
            {
                return _machine;
            }
            set
            {
                if (_machine == value)
                {
                    return;
                }
                _machine = value;
                RaisePropertyChanged("Machine");
            }
        }

        public uint CoolantFilterLifeTimeHours
        {
            get
            {
                // The hours are derived from the stored seconds on every read. The setter converts
                // hours to seconds before storing, so the seconds field stays the single source.
                return _coolantFilterLifeTimeSec.SecondsToTotalHours();
            }
            set
            {
                uint num = value.HoursToSeconds();
                _coolantFilterLifeTimeSec = num;
                RaisePropertyChanged("CoolantFilterLifeTimeHours");
            }
        }

        public uint CoolantMaintenanceIntervalDays
        {
            get
            {
                // The days are computed from the stored seconds, just as the filter lifetime's
                // hours are.
                return _coolantMaintenanceIntervalSec.SecondsToTotalDays();
            }
            set
            {
                uint num = value.DaysToSeconds();
                _coolantMaintenanceIntervalSec = num;
                RaisePropertyChanged("CoolantMaintenanceIntervalDays");
            }
        }

        /// <summary>
        /// The as-cast with ?. skips the write when the machine is not a wet model. Base OK
        /// handling runs either way.
        /// </summary>
        protected override void OnPostOK()
        {
            (_machine as WetModelMillingMachine)?.SetCoolantSetting(_coolantFilterLifeTimeSec, _coolantMaintenanceIntervalSec);
            base.OnPostOK();
        }
    }
}
