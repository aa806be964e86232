/*
 * Lets a dialog edit a machine's NC code calculation type on a local copy and apply it on OK. The
 * starting type is supplied by the caller rather than read from the machine. OnPostOK first asks
 * the machine to apply the type. It copies the type into the machine's NCCodeCalculationType only
 * when that call returns true, so a refused setting leaves the property unchanged.
 */
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// NCコードを算出する方式を切り替えるViewModelクラス
    /// </summary>
    public class NCCodeCalculationTypeViewModel : ViewModelBase
    {
        #region "Private fields"
        //・・・・・・フィールド定義ここから・・・・・・

        /// <summary>
        /// プリンタ
        /// </summary>
        private MillingMachine _machine = null;
        /// <summary>
        /// NCコードを算出する方式
        /// </summary>
        private NCCalcType _ncCodeCalculationType = NCCalcType.UNDEFINED;

        //・・・・・・フィールド定義ここまで・・・・・・
        #endregion

        #region "Constructor"

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="machine">プリンタ</param>
        /// <param name="ncCalcType">NCコードを算出する方式</param>
        public NCCodeCalculationTypeViewModel(MillingMachine machine, NCCalcType ncCalcType)
        {
            this._machine = machine;
            // Overwrites the field's UNDEFINED initializer with the caller's value.
            this._ncCodeCalculationType = ncCalcType;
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

        /// <summary>
        /// OKボタンが押下されたときの画面の処理
        /// </summary>
        protected override void OnPostOK()
        {
            base.OnPostOK();

            // Only a true result from SetNCCodeCalculationType updates the machine's stored
            // property. On false, the dialog's choice is dropped without any message.
            if (_machine.SetNCCodeCalculationType(_ncCodeCalculationType))
            {
                _machine.NCCodeCalculationType = _ncCodeCalculationType;
            }
        }

        /// <summary>
        /// タイトル文字列の取得および編集を行う
        /// </summary>
        public string Title
        {
            get
            {
                // Built on every read: the table string, then " - ", then the current printer
                // name.
                string title = StringTable.Get("NCCodeCalculationTypeTable", "NCCodeCalculationType_Title") + " - " + _machine.PrinterName;
                return title;
            }
        }

        /// <summary>
        /// NCコードを算出する方式
        /// </summary>
        public NCCalcType NCCodeCalculationType
        {
            get
            {
                return _ncCodeCalculationType;
            }
            set
            {
                // An equal value raises no change notification.
                if (_ncCodeCalculationType == value)
                {
                    return;
                }
                _ncCodeCalculationType = value;
                RaisePropertyChanged();
            }

        }

    }
}
