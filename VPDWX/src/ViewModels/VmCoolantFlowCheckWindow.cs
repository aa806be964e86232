/*
 * Watches a MillingMachine while the coolant flow check window is open, and asks for the window to
 * close once the machine is no longer in maintenance status. The constructor only stores the
 * machine. Initialize must be called afterwards to subscribe, so nothing reacts to status changes
 * before that call.
 */
using VPDWX.Common;
using VPDWX.Models;

namespace VPDWX.ViewModels
{
    public class VmCoolantFlowCheckWindow : ViewModelBase
    {
        #region Fields

        private MillingMachine _machine;
        private string _title = string.Empty;

        #endregion Fields

        #region Constructors

        public VmCoolantFlowCheckWindow(MillingMachine machine)
        {
            _machine = machine;
        }

        #endregion Constructors

        #region Properties

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title == value)
                    return;

                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        #endregion Properties

        #region Public Methods

        public void Initialize()
        {
            // Adding the listener to CompositeDisposable releases the subscription when the view
            // model is disposed. Each OperationStatus change reruns the maintenance check.
            CompositeDisposable.Add(new Livet.EventListeners.PropertyChangedEventListener(_machine)
            {
                { () => _machine.OperationStatus, (sender, e) =>
                {
                    CheckMaintenanceStatus();
                } },
            });
        }

        #endregion Public Methods

        #region Private Methods

        private void CheckMaintenanceStatus()
        {
            // The flag is only ever set, never cleared, so the window stays open for as long as
            // the machine remains in maintenance.
            if (!_machine.IsOperationStatusMaintenance)
            {
                RequiredCloseWindow = true;
            }
        }

        #endregion Private Methods
    }
}
