using System.Globalization;
using System.Linq;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels.MachineSettings
{
    /// <summary>
    /// The cleaning tool's life time editor ("cleaningToolSetting", opened by
    /// DryModelSettingsViewModel.SetCleaningToolLifeTime): hours and minutes, as the settings
    /// screen shows them. OK sends the life time to the machine with the tool's work times
    /// unchanged and keeps it in the machine's ATC magazine information, which the settings
    /// screen reads back when this screen closes; a refused setting keeps the screen open.
    /// </summary>
    public class CleaningToolSettingViewModel : ViewModelBase
    {
        private readonly DryModelMillingMachine _machine;
        private readonly MillingBurInformation _cleaningTool;
        private string _lifeTimeH;
        private string _lifeTimeM;

        public CleaningToolSettingViewModel(DryModelMillingMachine machine)
        {
            _machine = machine;
            // Type numbers are 1-based; the settings screen opens this only for a model that has a
            // cleaning tool.
            _cleaningTool = machine.ATCMagazineInfoManager.MillingBurInformations[machine.ATCMagazineInfoManager.TypeNumberOfCleaningTool - 1];
            _lifeTimeH = _cleaningTool.LifeTime.ToStringSecToTotalHours("D3");
            _lifeTimeM = _cleaningTool.LifeTime.ToStringSecToMinutes("D2");
        }

        public string PrinterName
        {
            get { return _machine.PrinterName; }
        }

        /// <summary>
        /// 寿命時間(時)
        /// </summary>
        public string LifeTimeH
        {
            get { return _lifeTimeH; }
            set
            {
                if (_lifeTimeH == value)
                {
                    return;
                }
                _lifeTimeH = value;
                RaisePropertyChanged();
                CheckInputTime(nameof(LifeTimeH), value);
            }
        }

        /// <summary>
        /// 寿命時間(分)
        /// </summary>
        public string LifeTimeM
        {
            get { return _lifeTimeM; }
            set
            {
                if (_lifeTimeM == value)
                {
                    return;
                }
                _lifeTimeM = value;
                RaisePropertyChanged();
                CheckInputTime(nameof(LifeTimeM), value);
            }
        }

        /// <summary>
        /// A field takes a whole number of zero or more; OK stays disabled while one does not.
        /// </summary>
        private void CheckInputTime(string propertyName, string value)
        {
            if (int.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out _))
            {
                RemoveError(propertyName);
            }
            else
            {
                AddError(propertyName, StringTable.Get("MillingburEditTable", "MillingburEdit_InputInteger"));
            }
            OKCommand.RaiseCanExecuteChanged();
        }

        protected override bool CanOK()
        {
            return !HasErrors;
        }

        protected override bool OnPreOK()
        {
            int lifeTime = int.Parse(LifeTimeH).HoursToSeconds() + int.Parse(LifeTimeM).MinutesToSeconds();
            if (!_machine.RemoteController.SetToolWorkTime(_cleaningTool.TypeNumber, lifeTime, _cleaningTool.WorkTime.ToArray()))
            {
                return false;
            }
            _cleaningTool.LifeTime = lifeTime;
            return true;
        }
    }
}
