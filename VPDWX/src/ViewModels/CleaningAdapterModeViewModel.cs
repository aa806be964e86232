/*
 * Keeps an editable copy of the machine's cleaning-adapter position check mode for a dialog, and
 * writes it back to the machine only when OK is pressed. The constructor copies the machine's
 * current mode into a field. The bound CleaningAdapterMode property edits only that copy. OnPostOK
 * copies it back to the machine after the base OK handling. Any other way of closing the dialog
 * leaves the machine's mode as it was.
 */
using System.Windows;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// 簡易洗浄アダプタ位置の確認のモードを切り替えるViewModelクラス
    /// </summary>
    public class CleaningAdapterModeViewModel : ViewModelBase
    {
        #region "Private fields"
        //・・・・・・フィールド定義ここから・・・・・・

        /// <summary>
        /// プリンタ
        /// </summary>
        private VPDWX.Models.DWX53DC _machine = null;
        /// <summary>
        /// 簡易洗浄アダプタ位置の確認のモード
        /// </summary>
        private CleaningAdapterMode _cleaningAdapterMode;

        //・・・・・・フィールド定義ここまで・・・・・・
        #endregion

        #region "Constructor"
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="machine">プリンタ</param>
        public CleaningAdapterModeViewModel(VPDWX.Models.DWX53DC machine)
        {
            this._machine = machine;
            // Because the dialog works on this copy instead of the machine property, edits stay
            // local until OnPostOK assigns them.
            this._cleaningAdapterMode = this._machine.CleaningAdapterMode;
        }
        #endregion

        #region "Public methods"
        /// <summary>
        /// 画面初期化前処理
        /// </summary>
        public void Initialize()
        {
        }
        #endregion

        #region "Protected methods"
        /// <summary>
        /// OKボタンが押下されたときの画面の後処理
        /// </summary>
        protected override void OnPostOK()
        {
            base.OnPostOK();
            // Runs after base.OnPostOK, so the machine receives the mode only once the base OK
            // processing has finished.
            this._machine.CleaningAdapterMode = this._cleaningAdapterMode;
        }
        #endregion

        #region "Public properties"
        /// <summary>
        /// タイトル文字列の取得および編集を行う
        /// </summary>
        public string Title
        {
            get
            {
                // Built on every read, so it follows the current printer name: the table string,
                // then " - ", then the name.
                string title = StringTable.Get("CleaningAdapterModeTable", "CleaningAdapterMode_Title") + " - " + _machine.PrinterName;
                return title;
            }
        }

        /// <summary>
        /// 簡易洗浄アダプタ位置の確認のモード
        /// </summary>
        public CleaningAdapterMode CleaningAdapterMode
        {
            get
            {
                return _cleaningAdapterMode;
            }
            set
            {
                // Writing back an equal value raises no change notification.
                if (_cleaningAdapterMode == value)
                {
                    return;
                }
                _cleaningAdapterMode = value;
                RaisePropertyChanged();
            }
        }
        #endregion
    }
}
