/*
 * Backs the step 2 screen of the emergency adapter release, which guides removal of the adapter at
 * the main clamp position. Its two flags are computed from the machine's current release state so
 * the view can mark progress. The parent builds a new instance on each state change, so the flags
 * are read again.
 */
using Livet;
using VPDWX.Models;

namespace VPDWX.ViewModels.EmergencyAdapterRelease
{
    /// <summary>
    /// メインクランプ位置アダプタ取り外し案内画面ViewModel
    /// </summary>
    public class MainClampAdapterCheckViewModel : ViewModel
    {
        /// <summary>
        /// ブロック加工機
        /// </summary>
        private readonly MillingMachine _millingMachine;

        /// <summary>
        /// 現在メインクランプ位置アダプタ取り外し案内の状態か
        /// </summary>
        public bool IsStep2WaitFrontCoverOpen
        {
            // True only in the first step 2 state, while the front cover has not yet been opened.
            get { return (_millingMachine as DiscChangerDryModelMillingMachine).EmergencyAdapterReleaseState == EmergencyAdapterReleaseState.STEP2_WAIT_FOR_FRONT_COVER_OPEN; }
        }

        /// <summary>
        /// Step2の状態が「フロントカバー開待ち」または「カバー閉待ち」か
        /// </summary>
        public bool IsNotPassStep2WaitCoverClose
        {
            get {
                // True in both step 2 waits. It is false in TRAVERSER_MOVING, which the parent
                // also routes to this screen, so the view can show that the cover has been closed.
                EmergencyAdapterReleaseState state = (_millingMachine as DiscChangerDryModelMillingMachine).EmergencyAdapterReleaseState;
                return (state == EmergencyAdapterReleaseState.STEP2_WAIT_FOR_FRONT_COVER_OPEN)
                    || (state == EmergencyAdapterReleaseState.STEP2_WAIT_FOR_COVER_CLOSE);
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="millingMachine">ブロック加工機</param>
        public MainClampAdapterCheckViewModel(MillingMachine millingMachine)
        {
            _millingMachine = millingMachine;
        }
    }
}
