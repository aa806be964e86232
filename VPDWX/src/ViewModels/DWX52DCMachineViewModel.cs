/*
 * Disc-changer dry model view model. It reports a fixed milling bur stocker size of 15 and exposes
 * a replaceable disc adapter stocker view model, which starts as a
 * `DiscAdapter6StockerLayoutViewModel` instance.
 */
namespace VPDWX.ViewModels
{
    public class DWX52DCMachineViewModel : DiscChangerDryModelViewModel
    {
        public const int MillingBurStockerSize = 15;

        protected DiscAdapterStockerViewModel _discAdapterStockerViewModel = new DiscAdapter6StockerLayoutViewModel();

        public DWX52DCMachineViewModel(Models.MillingMachine millingMachine)
            : base(millingMachine)
        {
        }

        public override int DisplayMillingburStockerSize
        {
            get { return MillingBurStockerSize; }
        }

        /// <summary>
        /// DiscAdapter用のViewModelのゲッタ・セッタ
        /// </summary>
        public override DiscAdapterStockerViewModel DiscAdapterStockerViewModel
        {
            get { return _discAdapterStockerViewModel; }
            // Assigning the instance already held is ignored, so bindings are notified only when
            // the object actually changes.
            set
            {
                if (_discAdapterStockerViewModel == value)
                {
                    return;
                }
                _discAdapterStockerViewModel = value;
                this.RaisePropertyChanged("DiscAdapterStockerViewModel");
            }
        }
    }
}
