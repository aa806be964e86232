/*
 * Backs the step 1 screen of the emergency adapter release, which guides removal of the adapter
 * from the magazine. It reads the machine's release state on each access instead of storing it,
 * and the parent creates a new instance for every state change, so bindings see the current state.
 * The Next command is enabled only in STEP1_CHECK_STOCKER. When pressed, it asks the remote
 * controller to advance the release.
 */
using Livet;
using Livet.Commands;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels.EmergencyAdapterRelease
{
    /// <summary>
    /// マガジンアダプタ取り外し案内画面ViewModel
    /// </summary>
    public class MagazineAdapterCheckViewModel : ViewModelBase
    {
        /// <summary>
        /// ブロック加工機
        /// </summary>
        private readonly MillingMachine _millingMachine;

        /// <summary>
        /// 現在マガジンアダプタ取り外し案内の状態か
        /// </summary>
        public bool IsStep1WaitMagazineCoverOpen
        {
            // True while the machine waits for the magazine cover to open, the first of the two
            // step 1 states. It is false in STEP1_CHECK_STOCKER.
            get { return (_millingMachine as DiscChangerDryModelMillingMachine).EmergencyAdapterReleaseState == EmergencyAdapterReleaseState.STEP1_WAIT_FOR_MAGAZINE_COVER_OPEN; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="millingMachine">ブロック加工機</param>
        public MagazineAdapterCheckViewModel(MillingMachine millingMachine)
        {
            _millingMachine = millingMachine;
        }

        /// <summary>
        /// 次へボタンコマンド
        /// </summary>
        #region NextCommand
        private ViewModelCommand _nextCommand;

        public ViewModelCommand NextCommand
        {
            get
            {
                // Created once with both the action and its enable check, so the button follows
                // CanNext.
                if (_nextCommand == null)
                    _nextCommand = new ViewModelCommand(Next, CanNext);
                return _nextCommand;
            }
        }

        /// <summary>
        /// 次へボタンコマンド処理
        /// </summary>
        private void Next()
        {
            var remoteController = _millingMachine.RemoteController as DiscChangerDryModelRemoteController;
            // Advancing goes through the dry model remote controller. The resulting state change
            // then reaches the parent, which builds the next screen.
            remoteController.AdvanceEmergencyAdapterRelease();
        }

        /// <summary>
        /// 次へボタンのコマンド可否
        /// </summary>
        /// <returns>コマンド可否
        ///   true 完了可能
        ///   false 完了不可能
        /// </returns>
        private bool CanNext()
        {
            // During STEP1_WAIT_FOR_MAGAZINE_COVER_OPEN this returns false and the button stays
            // disabled. It turns true only once the state is STEP1_CHECK_STOCKER.
            return (_millingMachine as DiscChangerDryModelMillingMachine).EmergencyAdapterReleaseState == EmergencyAdapterReleaseState.STEP1_CHECK_STOCKER;
        }
        #endregion
    }
}
