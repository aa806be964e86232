/*
 * Builds the list of simulator model choices for a selection screen and tracks which one is
 * chosen. The constructor puts SimulateNone first and appends the ModelName of each ControllerAPI
 * from Model.GetControllerAPIList. It then preselects SimulateNone, so a new instance starts with
 * no simulation chosen.
 */
using System.Collections.Generic;
using VPDWX.Common;
using VPDWX.Models;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// モデル選択画面
    /// </summary>
    public class VmSimulateSelect : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// This is the display text of the first list entry and also the default selection. A
        /// selection equal to it means no simulator was picked.
        /// </summary>
        public const string SimulateNone = "(Don't simulate)";

        #endregion
        #region Fields

        private string _selectedSimulatorModel;
        private List<string> _simulateModelList = new List<string>();

        #endregion
        #region Constructors

        public VmSimulateSelect()
        {
            SimulateModelList.Add(SimulateNone);
            foreach (ControllerAPI additionalModel in Model.GetControllerAPIList())
            {
                SimulateModelList.Add(additionalModel.ModelName);
            }
            SelectedSimulatorModel = SimulateNone;
        }

        #endregion
        #region Properties

        public string SelectedSimulatorModel
        {
            get => _selectedSimulatorModel;
            set
            {
                if (_selectedSimulatorModel == value)
                    return;
                _selectedSimulatorModel = value;
                RaisePropertyChanged(nameof(SelectedSimulatorModel));
            }
        }

        public List<string> SimulateModelList
        {
            get => _simulateModelList;
            set
            {
                // This compares references, so a new list with the same items still raises the
                // notification.
                if (_simulateModelList == value)
                    return;
                _simulateModelList = value;
                RaisePropertyChanged(nameof(SimulateModelList));
            }
        }

        #endregion
    }
}
