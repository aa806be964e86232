/*
 * Backs the first screen of the emergency adapter release, shown while the machine reports that a
 * release is required. Its only action is a Next command that asks the machine's remote controller
 * to start the release. The parent progress view model then swaps screens when the machine's
 * release state changes.
 */
using Livet;
using Livet.Commands;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels.EmergencyAdapterRelease
{
    /// <summary>
    /// 緊急アダプタ解除必須ViewModel
    /// </summary>
    public class EmergencyAdapterReleaseRequiredViewModel : ViewModel
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="millingMachine">ブロック加工機</param>
        public EmergencyAdapterReleaseRequiredViewModel(MillingMachine millingMachine)
        {
            _millingMachine = millingMachine;
        }

        /// <summary>
        /// ブロック加工機
        /// </summary>
        private readonly MillingMachine _millingMachine;

        /// <summary>
        /// 「次へ」ボタンのコマンド
        /// </summary>
        private ViewModelCommand _nextCommand;

        /// <summary>
        /// 「次へ」ボタンのコマンド
        /// </summary>
        public ViewModelCommand NextCommand
        {
            get
            {
                if (_nextCommand == null)
                {
                    // Created on first read and then reused, so the view always binds to one
                    // command instance.
                    _nextCommand = new ViewModelCommand(AdvanceToNextStep);
                }

                return _nextCommand;
            }
        }

        /// <summary>
        /// 次のステップに進める
        /// </summary>
        private void AdvanceToNextStep()
        {
            // The remote controller is read as the disc changer dry model type, because
            // StartEmergencyAdapterRelease is called on that type and not on the base controller.
            var remoteController = _millingMachine.RemoteController as DiscChangerDryModelRemoteController;
            remoteController.StartEmergencyAdapterRelease();
        }
    }
}
