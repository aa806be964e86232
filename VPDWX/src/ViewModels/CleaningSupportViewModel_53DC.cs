/*
 * Extends the shared cleaning-support view model for the DWX53DC machine with a disc-changer
 * cleaning position, two localized online manual links and dust-collector handling. The
 * constructor replaces the inherited image paths with this model's pictures. MoveDiscChanger shows
 * a warning, checks machine readiness through CanExecute, requests the move, and then waits
 * through the base class's wait routine. While TurnOnDustCollectorAsync holds
 * IsTurningDustCollectorOn set, UpdateDustCollectorState leaves IsVacuumOn alone. This keeps
 * readings taken during the 20-second start-up window from overwriting the switch.
 */
using System;
using System.Windows;
using System.Threading.Tasks;
using Livet.Commands;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// フライス盤の洗浄位置画面切替制御を行うViewModelクラス
    /// </summary>
    public class CleaningSupportViewModel_53DC : CleaningSupportViewModel
    {
        #region "Private fields"
        //・・・・・・フィールド定義ここから・・・・・・

        /// <summary>
        /// ディスクチェンジャー移動命令
        /// </summary>
        private ViewModelCommand _moveDiscChangerCommand;
        /// <summary>
        /// Milling Area Cleaning Manual命令
        /// </summary>
        private ViewModelCommand _showMillingAreaCleaningManualCommand;
        /// <summary>
        /// Disc Changer Cleaning Manual命令
        /// </summary>
        private ViewModelCommand _showToolAreaCleaningManualCommand;
        /// <summary>
        /// ダスト回収機を作動中か
        /// </summary>
        private bool _isTurningDustCollectorOn;
        /// <summary>
        /// ディスクチェンジャー表示イメージのファイル パス
        /// </summary>
        private string _imagePathDiscChanger = string.Empty;

        //・・・・・・フィールド定義ここまで・・・・・・
        #endregion
        #region "Public properties"
        /// <summary>
        /// ViewModel生成時に関連付けられるView名
        /// </summary>
        public override string TriggerMessageKey { get; } = "cleaningSupport_53DC";
        #endregion

        #region "Public methods"
        /// <summary>　
        /// コンストラクタ
        /// </summary>
        public CleaningSupportViewModel_53DC(VPDWX.Models.DWX53DC machine) : base(machine)
        {
            // Fills the image path fields inherited from the base class, plus the disc-changer
            // path that only this class has.
            InitializeImagePath(machine);
        }

        #endregion

        #region "Protected methods"

        /// <summary>
        /// フライス盤に関連した表示イメージのファイルパスの初期化
        /// </summary>
        protected override void InitializeImagePath(VPDWX.Models.MillingMachine machine)
        {
            // The as-cast yields null for any machine that is not a DWX53DC. The is-check then
            // fails, so such machines keep whatever paths were already set.
            VPDWX.Models.DWX53DC dx53dc = machine as VPDWX.Models.DWX53DC;
            if (!(dx53dc is VPDWX.Models.DWX53DC))
            {
                return;
            }

            // These are relative path strings. ChangeDiscChangerImage and the base class copy them
            // into ImagePath to switch the displayed picture.
            _imagePathCleaning = "../images/Cleaning.png";
            _imagePathFront = "../images/MoveRotaryFront_53DC.png";
            _imagePathRear = "../images/MoveRotaryRear_53DC.png";
            _imagePathReverse = "../images/ReverseA_53DC.png";
            _imagePathSpindle = "../images/MoveSpindle_53DC.png";
            _imagePathDiscChanger = "../images/MoveDiscChanger.png";
            _imagePathVacuum = "../images/OnOffVacuum_53DC.png";
        }
        /// <summary>
        /// ディスクチェンジャー移動命令
        /// </summary>
        public ViewModelCommand MoveDiscChangerCommand
        {
            get
            {
                if (_moveDiscChangerCommand == null)
                {
                    // Created on first read and cached, so every binding gets the same command
                    // instance.
                    _moveDiscChangerCommand = new ViewModelCommand(MoveDiscChanger);
                }
                return _moveDiscChangerCommand;
            }
        }
        private void MoveDiscChanger()
        {

            // WarningWindow を表示
            string message = StringTable.Get("MaintenanceTable", "Maintenance_CleaningDiscChanger");
            // The warning comes before the readiness check, so it appears even when CanExecute
            // then refuses the move.
            ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, message);

            // 実行可能か確認
            if (!CanExecute())
            {
                return;
            }

            // ディスクチェンジャー位置へ移動
            if (!_machine.RemoteController.BeginMoveToCleaningPosition(CleaningPosID.DISC_CHANGER))
            {
                return;
            }
            // 洗浄位置への移動完了を待機する
            this.WaitForMoveToCleaningPosition(CleaningPosID.DISC_CHANGER);
        }
        /// <summary>
        /// Milling Area Cleaning Manual命令
        /// </summary>
        public ViewModelCommand ShowMillingAreaCleaningManualCommand
        {
            get
            {
                if (_showMillingAreaCleaningManualCommand == null)
                {
                    _showMillingAreaCleaningManualCommand = new ViewModelCommand(ShowMillingAreaCleaningManual);
                }
                return _showMillingAreaCleaningManualCommand;
            }
        }
        private void ShowMillingAreaCleaningManual()
        {
            string url = string.Empty;
            // Only the UI culture name selects the manual language. ja-JP, zh-CN and zh-TW each
            // get their own page, and every other culture, en-US included, falls through to the
            // English page. For example, fr-FR opens the English manual.
            switch (System.Globalization.CultureInfo.CurrentUICulture.Name)
            {
                case "ja-JP": // 日本語
                    url = @"https://manuals.example/contents/manuals/DWX-53DC_USE_JP/cfl1606436219586.html";
                    break;
                case "zh-CN": // 中国語 (簡体字)
                    url = @"https://manuals.example/contents/manuals/DWX-53DC_USE_CN/cfl1606436219586.html";
                    break;
                case "zh-TW": // 中国語 (繁体字)
                    url = @"https://manuals.example/contents/manuals/DWX-53DC_USE_TW/cfl1606436219586.html";
                    break;
                case "en-US": // 英語
                default:
                    url = @"https://manuals.example/contents/manuals/DWX-53DC_USE_EN/cfl1606436219586.html";
                    break;
            }
            try
            {
                Uri uri = new Uri(url);
                // The absolute URI is started as a process, which hands it to the system's handler
                // for that scheme. Any exception from building the Uri or starting the process is
                // caught and only sent to telemetry, so the user gets no message.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.AbsoluteUri));
            }
            catch (Exception exception)
            {
                JalreTra.Cloud.Azure.ApplicationInsightsTelemetry.TrackException(exception);
            }
        }
        /// <summary>
        /// Disc Changer Cleaning Manual命令
        /// </summary>
        public ViewModelCommand ShowToolAreaCleaningManualCommand
        {
            get
            {
                if (_showToolAreaCleaningManualCommand == null)
                {
                    _showToolAreaCleaningManualCommand = new ViewModelCommand(ShowToolAreaCleaningManual);
                }
                return _showToolAreaCleaningManualCommand;
            }
        }
        private void ShowToolAreaCleaningManual()
        {
            string url = string.Empty;
            // Same culture-to-language mapping as the milling-area manual, pointing at a different
            // page in each language's manual.
            switch (System.Globalization.CultureInfo.CurrentUICulture.Name)
            {
                case "ja-JP": // 日本語
                    url = @"https://manuals.example/contents/manuals/DWX-53DC_USE_JP/yih1639636045591.html";
                    break;
                case "zh-CN": // 中国語 (簡体字)
                    url = @"https://manuals.example/contents/manuals/DWX-53DC_USE_CN/yih1639636045591.html";
                    break;
                case "zh-TW": // 中国語 (繁体字)
                    url = @"https://manuals.example/contents/manuals/DWX-53DC_USE_TW/yih1639636045591.html";
                    break;
                case "en-US": // 英語
                default:
                    url = @"https://manuals.example/contents/manuals/DWX-53DC_USE_EN/yih1639636045591.html";
                    break;
            }
            try
            {
                Uri uri = new Uri(url);
                // Failures are handled the same way as for the milling-area manual: caught and
                // reported to telemetry only.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.AbsoluteUri));
            }
            catch (Exception exception)
            {
                JalreTra.Cloud.Azure.ApplicationInsightsTelemetry.TrackException(exception);
            }
        }
        /// <summary>
        /// ディスクチェンジャー洗浄の有効化
        /// </summary>
        public bool IsSupportedDiscChangerCleaningPosition
        {
            get
            {
                // 「洗浄位置が有効か」を返す
                return _machine.IsSupportedCleaningPosition(CleaningPosID.DISC_CHANGER);
            }
        }
        /// <summary>
        /// 本体の状態が有効か
        /// </summary>
        /// <returns>有効なら true</returns>
        protected override bool CanExecute()
        {
            // A machine that is ready for maintenance passes without any message. Otherwise the
            // user is told why, and false is returned.
            if (_machine.IsReadyForMaintenance)
            {
                return true;
            }
            string messageInformationNoOutput;
            // An open cover gets the specific "close all covers" text. Every other not-ready state
            // gets the generic cannot-output text.
            if (_machine.IsSimpleStatusCoverOpen)
            {
                messageInformationNoOutput = StringTable.Get("MaintenanceTable", "Maintenance_AllCoverClose");
            }
            else
            {
                messageInformationNoOutput = StringTable.Get("MainTable", "Main_NotOutput");
            }

            ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), Title, string.Empty, string.Empty, messageInformationNoOutput);
            return false;
        }

        /// <summary>
        /// ディスクチェンジャーの表示イメージを更新する。
        /// </summary>
        public void ChangeDiscChangerImage()
        {
            // Overwrites the inherited ImagePath with the disc-changer picture. The cleaning,
            // rotary and spindle images are set elsewhere.
            ImagePath = this._imagePathDiscChanger;
        }

        /// <summary>
        /// ダスト回収機の状態を取得して更新する
        /// </summary>
        protected override void UpdateDustCollectorState()
        {
            bool isEnabled = false;
            // Only machines of the DryModelMillingMachine type can report the dust collector. For
            // other machines, or when the query returns false, the null-conditional and "?? false"
            // skip the update, and IsVacuumOn keeps its value.
            if ((_machine as VPDWX.Models.DryModelMillingMachine)?.GetDustCollectorState(out isEnabled) ?? false)
            {
                // While a switch-on is in progress, the polled state is ignored, so the vacuum
                // toggle the user just set is not reverted.
                if (!IsTurningDustCollectorOn)
                {
                    IsVacuumOn = isEnabled;
                }
            }
        }

        /// <summary>
        /// ダスト回収機を作動中かを取得・設定を行う
        /// </summary>
        public bool IsTurningDustCollectorOn
        {
            get
            {
                return this._isTurningDustCollectorOn;
            }
            set
            {
                if (this._isTurningDustCollectorOn == value)
                {
                    return;
                }
                this._isTurningDustCollectorOn = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// ダスト回収機のオン処理を行う。
        /// </summary>
        protected override void TurnOnDustCollector()
        {
            // Starts the asynchronous switch-on. The returned task is not stored, so this override
            // returns once the work reaches its first await.
            TurnOnDustCollectorAsync();
        }
        private async Task<bool> TurnOnDustCollectorAsync()
        {
            // Set before the command is sent, so UpdateDustCollectorState stops touching
            // IsVacuumOn from this point on.
            this.IsTurningDustCollectorOn = true;
            // A machine that is not of the dry-model type yields false here and takes the failure
            // path.
            bool isSuccess = (_machine as VPDWX.Models.DryModelMillingMachine)?.TurnOnDustCollector() ?? false;
            if (isSuccess)
            {
                // On success, the flag stays set for 20 seconds. Only after that may polling
                // update IsVacuumOn again.
                await Task.Delay(TimeSpan.FromSeconds(20));
                this.IsTurningDustCollectorOn = false;
                return true;
            }
            else
            {
                // On failure, the flag is cleared at once, a warning is shown and the vacuum
                // switch is forced back off.
                this.IsTurningDustCollectorOn = false;
                this.ShowDustCollectorWarningMessage();
                IsVacuumOn = false;
                return false;
            }
        }
        #endregion
    }
}
