/*
 * Backs the step 3 screen of the emergency adapter release, which guides removal of the adapter
 * from the traverser. Its three flags test growing sets of step 3 states, so they turn false one
 * by one as the machine advances. In STEP3_WAIT_FOR_MAGAZINE_COVER_OPEN all three are true. In
 * STEP3_WAIT_FOR_COVER_CLOSE only the last two are true. In STEP3_WAIT_FOR_BUTTON only
 * IsNotPassStep3WaitForButton is true.
 */
using Livet;
using VPDWX.Models;

namespace VPDWX.ViewModels.EmergencyAdapterRelease
{
    /// <summary>
    /// トラバーサルアダプタ取り外し案内画面ViewModel
    /// </summary>
    public class TraverserAdapterCheckViewModel : ViewModel
    {
        /// <summary>
        /// ブロック加工機
        /// </summary>
        private readonly MillingMachine _millingMachine;

        /// <summary>
        /// Step3の状態が「マガジンカバー開待ち」か
        /// </summary>
        public bool IsStep3WaitMagazineCoverOpen
        {
            // True only in the first step 3 state, before the magazine cover has been opened.
            get { return (_millingMachine as DiscChangerDryModelMillingMachine).EmergencyAdapterReleaseState == EmergencyAdapterReleaseState.STEP3_WAIT_FOR_MAGAZINE_COVER_OPEN; }
        }

        /// <summary>
        /// Step3の状態が「マガジンカバー開待ち」または「カバー閉待ち」か
        /// </summary>
        public bool IsNotPassStep3WaitForCoverClose
        {
            get {
                // This turns false from STEP3_WAIT_FOR_BUTTON onward, which marks the cover-close
                // wait as passed.
                EmergencyAdapterReleaseState state = (_millingMachine as DiscChangerDryModelMillingMachine).EmergencyAdapterReleaseState;
                return (state == EmergencyAdapterReleaseState.STEP3_WAIT_FOR_MAGAZINE_COVER_OPEN)
                    || (state == EmergencyAdapterReleaseState.STEP3_WAIT_FOR_COVER_CLOSE);
            }
        }

        /// <summary>
        /// Step3の状態が「マガジンカバー開待ち」、「カバー閉待ち」または「ボタン待ち」か
        /// </summary>
        public bool IsNotPassStep3WaitForButton
        {
            get {
                // True in every state the parent routes to this screen. It turns false only once
                // the state leaves step 3.
                EmergencyAdapterReleaseState state = (_millingMachine as DiscChangerDryModelMillingMachine).EmergencyAdapterReleaseState;
                return (state == EmergencyAdapterReleaseState.STEP3_WAIT_FOR_MAGAZINE_COVER_OPEN)
                    || (state == EmergencyAdapterReleaseState.STEP3_WAIT_FOR_COVER_CLOSE)
                    || (state == EmergencyAdapterReleaseState.STEP3_WAIT_FOR_BUTTON);
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="millingMachine">ブロック加工機</param>
        public TraverserAdapterCheckViewModel(MillingMachine millingMachine)
        {
            _millingMachine = millingMachine;
        }
    }
}
