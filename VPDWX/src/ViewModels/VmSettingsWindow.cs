/*
 * Hosts the settings panel for whichever machine model it is given. The constructor matches the
 * machine's runtime type, creates only that model's sub view model and sets PanelLayoutType, which
 * the view uses to pick a DataTemplate. The other sub view model properties stay null. Initialize
 * must come after construction: it looks up the same sub view model, starts its event listeners
 * and forwards its Title changes. The window's Title always reads through to that sub view model.
 * The matching is written twice, once to create and once to look up, so both switches must keep
 * the same cases and order.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using Livet;
using Livet.EventListeners;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels {
    /// <summary>
    /// 設定ウインドウのビューモデル
    /// </summary>
    public class VmSettingsWindow : ViewModelBase
    {
        /// <summary>
        /// Only one of the five sub view model fields below is ever assigned, and only by the
        /// constructor; the rest stay null.
        /// </summary>
        private MillingMachine _machine;
        private PanelLayoutType _panelLayoutType;
        private DWX52DSettingsViewModel _dwx52DSettingsViewModel;
        private DWX52DCSettingsViewModel _dwx52DCSettingsViewModel;
        private DWX42WSettingsViewModel _dwx42WSettingsViewModel;
        private DWX42WiSettingsViewModel _dwx42WiSettingsViewModel;
        private DWX53DCSettingsViewModel _dwx53DCSettingsViewModel;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VmSettingsWindow(MillingMachine machine)
        {
            this._machine = machine;
            this.CreateSelectedMachineSettingsViewModel();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Uses the same type switch as the constructor, so it returns the single instance
            // created there.
            var subVM = this.GetSelectedMachineSettingsViewModel();
            subVM.InitializeEventListener();

            // The sub view model's Title changes are turned into a Title change on this window,
            // because the Title getter reads through to it.
            this.CompositeDisposable.Add(new PropertyChangedEventListener(subVM) {
                { () => subVM.Title, this.OnTitleChanged },
            });
        }

        protected virtual void OnTitleChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Raising "Title" makes bindings call the getter again, which reads the sub view
            // model's current value.
            this.RaisePropertyChanged("Title");
        }

        private SettingsViewModel GetSelectedMachineSettingsViewModel()
        {
            // Cases are tested top to bottom, so a machine that matches more than one type pattern
            // gets the first matching case.
            switch (this._machine) {
            // DWX52DC and DWX52DCi share the DWX52DC sub view model.
            case DWX52DC _:
            case DWX52DCi _:
                return this.DWX52DCSettingsViewModel;

            case DWX52D _:
                return this.DWX52DSettingsViewModel;

            case DWX42W _:
                return this.DWX42WSettingsViewModel;

            case DWX42Wi _:
                return this.DWX42WiSettingsViewModel;

            case DWX53DC _:
                return this.DWX53DCSettingsViewModel;

            default:
                // This default must match the default in CreateSelectedMachineSettingsViewModel.
                // Here it returns the DWX52DC view model, which is the one created for an unknown
                // machine.
                return this.DWX52DCSettingsViewModel;
            }
        }

        private void CreateSelectedMachineSettingsViewModel()
        {
            // Cases are in the same order as GetSelectedMachineSettingsViewModel, so lookup finds
            // the instance created here.
            switch (this._machine) {
            case DWX52DC _:
            case DWX52DCi _:
                this.DWX52DCSettingsViewModel = new DWX52DCSettingsViewModel(this._machine);
                // DWX52DCi gets the DWX52DC layout as well.
                this.PanelLayoutType = PanelLayoutType.DWX52DC;
                break;

            case DWX52D _:
                this.DWX52DSettingsViewModel = new DWX52DSettingsViewModel(this._machine);
                this.PanelLayoutType = PanelLayoutType.DWX52D;
                break;

            case DWX42W _:
                this.DWX42WSettingsViewModel = new DWX42WSettingsViewModel(this._machine);
                this.PanelLayoutType = PanelLayoutType.DWX42W;
                break;

            case DWX42Wi _:
                this.DWX42WiSettingsViewModel = new DWX42WiSettingsViewModel(this._machine);
                this.PanelLayoutType = PanelLayoutType.DWX42Wi;
                break;

            case DWX53DC _:
                this.DWX53DCSettingsViewModel = new DWX53DCSettingsViewModel(this._machine);
                this.PanelLayoutType = PanelLayoutType.DWX53DC;
                break;

            default:
                // An unmatched machine type falls back to the DWX52DC sub view model and layout.
                this.DWX52DCSettingsViewModel = new DWX52DCSettingsViewModel(this._machine);
                this.PanelLayoutType = PanelLayoutType.DWX52DC;
                break;
            }
        }

        protected override bool OnPreOK()
        {
            // Adds nothing to the base OK handling.
            return base.OnPreOK();
        }

        protected override void OnPostCancel()
        {
            // Adds nothing to the base cancel handling.
            base.OnPostCancel();
        }

        /// <summary>
        /// タイトルバーに表示するタイトル
        /// </summary>
        public string Title => this.GetSelectedMachineSettingsViewModel().Title;

        /// <summary>
        /// このプロパティにセットされた値に従ってSettingsWindow.xlmlでDataTemplateを使い分ける。
        /// </summary>
        public PanelLayoutType PanelLayoutType
        {
            get { return this._panelLayoutType; }
            set
            {
                // Skips the notification when the value is unchanged; the view's template choice
                // depends on this notification.
                if (this._panelLayoutType == value) return;
                this._panelLayoutType = value;
                this.RaisePropertyChanged();
            }
        }

        #region 各機種の設定用のサブViewModel

        /// <summary>
        /// DWX52D設定用のサブViewModel
        /// </summary>
        public DWX52DSettingsViewModel DWX52DSettingsViewModel
        {
            get { return this._dwx52DSettingsViewModel; }
            // Private setters: each is assigned at most once, from the constructor.
            private set
            {
                if (this._dwx52DSettingsViewModel == value) return;
                this._dwx52DSettingsViewModel = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// DWX52DC設定用のサブViewModel
        /// </summary>
        public DWX52DCSettingsViewModel DWX52DCSettingsViewModel
        {
            get { return this._dwx52DCSettingsViewModel; }
            private set
            {
                if (this._dwx52DCSettingsViewModel == value) return;
                this._dwx52DCSettingsViewModel = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// DWX42W設定用のサブViewModel
        /// </summary>
        public DWX42WSettingsViewModel DWX42WSettingsViewModel
        {
            get { return this._dwx42WSettingsViewModel; }
            private set
            {
                if (this._dwx42WSettingsViewModel == value) return;
                this._dwx42WSettingsViewModel = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// DWX42Wi設定用のサブViewModel
        /// </summary>
        public DWX42WiSettingsViewModel DWX42WiSettingsViewModel
        {
            get { return this._dwx42WiSettingsViewModel; }
            private set
            {
                if (this._dwx42WiSettingsViewModel == value) return;
                this._dwx42WiSettingsViewModel = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// DWX53DC設定用のサブViewModel
        /// </summary>
    public DWX53DCSettingsViewModel DWX53DCSettingsViewModel
        {
            get { return this._dwx53DCSettingsViewModel; }
            private set
            {
                if (this._dwx53DCSettingsViewModel == value) return;
                this._dwx53DCSettingsViewModel = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion
    }
}
