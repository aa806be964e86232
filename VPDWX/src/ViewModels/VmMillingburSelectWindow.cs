/*
 * Backs the dialog that chooses the tool for one stocker slot of a milling machine's ATC magazine.
 * The constructor preselects the list entry whose TypeNumber matches the type registered for that
 * slot. On OK, if an entry is selected, the slot's logical number is set to its own one-based
 * number, both on the remote controller and in the magazine record.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using VPDWX.Models;
using VPDWX.Common;
using VPDWX.Utilities;
using System.Runtime.Versioning;
using JalreTra.Utilities;
using VPDWX.Views;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// ストッカ工具番号設定画面のデータモデルを定義します。
    /// </summary>
    public class VmMillingburSelectWindow : ViewModelBase
    {
        /// <summary>
        /// 設定対象の装置を取得・設定します。
        /// </summary>
        private MillingMachine _machine;
        /// <summary>
        /// ATC情報管理クラスを取得します。
        /// </summary>
        private ATCMagazineInfoManager _atcMagazineInfoManager;
        /// <summary>
        /// ストッカIndexを取得・設定します。
        /// </summary>
        private int _stockerIndex;

        /// <summary>
        /// Millingbur Infomationのリスト
        /// </summary>
        public List<MillingBurInformation> MillingburList { get; private set; }
        /// <summary>
        /// 選択中のMillingbur Infomationを取得・設定します。
        /// </summary>
        public MillingBurInformation SelectedMillingbur
        { get; set; }

        /// <summary>
        /// 画面タイトルを取得します。
        /// </summary>
        public string Title
        {
            get
            {
                return StringTable.Get("MillingburSelectTable", "MillingburSelect_Title") + (string.IsNullOrEmpty(_machine?.PrinterName) ? "" : " - " + _machine.PrinterName);
            }
        }

        /// <summary>
        /// ストッカ工具番号設定画面のデータモデルを定義します。
        /// </summary>
        public VmMillingburSelectWindow(
            List<MillingBurInformation> list,
            int stockerIndex,
            MillingMachine machine)
        {
            {
                this.MillingburList = list;
                this._stockerIndex = stockerIndex;
                this._machine = machine;
                // The ATC manager is read from machine here, so a null machine fails in the
                // constructor.
                this._atcMagazineInfoManager = machine.ATCMagazineInfoManager;

                //現在登録されている工具
                var registeredToolTypeNumber = _atcMagazineInfoManager.MillingBurStockerInformations[stockerIndex].TypeNumber;
                // FirstOrDefault leaves SelectedMillingbur null when no list entry has the
                // registered type number, and OnPostOK then does nothing.
                this.SelectedMillingbur =  this.MillingburList.FirstOrDefault(bur => bur.TypeNumber == registeredToolTypeNumber);
            }
        }

        /// <summary>
        /// On OK the stocker takes its own logical number.
        /// </summary>
        protected override void OnPostOK()
        {
            // Without a selection, OK touches neither the controller nor the magazine record.
            if (SelectedMillingbur == null)
            {
                return;
            }
            // Converts the zero-based index to a one-based stocker number; for example, index 2
            // becomes 3, which is passed as both the stocker number and its logical number.
            uint stockerNumber = (uint)_stockerIndex + 1;
            // SetLogicalStockerNumber subtracts 1 again to reach the record. With 3 it reads entry
            // 2 and returns early if its ToolNumber is already 3. Otherwise it sends the number to
            // the controller first and then stores it in the record.
            SetLogicalStockerNumber(stockerNumber, stockerNumber);
        }

        /// <summary>
        /// 指定されたストッカ番号に論理ストッカ番号を設定する処理切替を行います。
        /// </summary>
        /// <param name="stockerNumber">ストッカ番号</param>
        /// <param name="logicalStockerNumber">論理ストッカ番号</param>
        private void SetLogicalStockerNumber(uint stockerNumber, uint logicalStockerNumber)
        {
            // 変更前後で論理ストッカ番号に差異が無い場合
            if (this._atcMagazineInfoManager.MillingBurStockerInformations[(int)stockerNumber - 1].ToolNumber == logicalStockerNumber)
            {
                // 処理終了
                return;
            }
                
            // 指定された論理ストッカ番号を設定する
            this._machine.RemoteController.SetStockerLogicalNumber(stockerNumber, logicalStockerNumber);
            // 機差なく管理するため、装置名ごとのストッカ管理情報に格納
            this._atcMagazineInfoManager.MillingBurStockerInformations[(int)stockerNumber - 1].ToolNumber = logicalStockerNumber;
        }
    }
}
