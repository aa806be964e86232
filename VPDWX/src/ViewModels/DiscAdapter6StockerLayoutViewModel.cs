/*
 * Maps the state of a six-slot disc adapter stocker onto per-slot UI entries.
 * UpdateDiscAdapterStockerInfo copies adapter IDs and job statuses from the machine's AdapterInfo
 * into DiscAdapterStockerUIInfos. The property-change listeners registered by the base class then
 * call back into the overrides here, so UpdateDisplayID and UpdateImagePath recompute the text and
 * icon of whichever slot changed. The ID markers "-", "?" and "!" are never shown as text, and "?"
 * and "!" select their own icons ahead of any status.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using VPDWX.Models;
using VPDWX.Utilities;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using System.ComponentModel;


namespace VPDWX.ViewModels
{
    /// <summary>
    /// DiscAdapter6StockerLayoutControlのViewModelクラスです
    /// </summary>
    public class DiscAdapter6StockerLayoutViewModel : DiscAdapterStockerViewModel
    {
        public const int AdapterStockerSize = 6;

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DiscAdapter6StockerLayoutViewModel()
        {

        }
        #endregion
        #region メソッド
        /// <summary>
        /// 加工Adapter情報が変更されたときの処理
        /// </summary>
        /// <param name="sender">変更された DiscAdapterStockerUIのインスタンス</param>
        /// <param name="eventArgs">プロパティ変更情報</param>
        protected override void OnDiscAdapterIDChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // The sender is the slot entry whose ID changed, as registered by the base listener; a
            // new ID can change both the text and, for "?" and "!", the icon.
            DiscAdapterStockerUIInfo discAdapterStockerInfo = (DiscAdapterStockerUIInfo)sender;
            this.UpdateDisplayID(discAdapterStockerInfo);
            this.UpdateImagePath(discAdapterStockerInfo);
        }

        /// <summary>
        /// 加工Adapter稼働状態が変更されたときの処理
        /// </summary>
        /// <param name="sender">変更された DiscAdapterStockerUIのインスタンス</param>
        /// <param name="eventArgs">プロパティ変更情報</param>
        protected override void OnAdapterJobStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // A status change alone only affects the icon, because the displayed text depends
            // solely on the ID.
            DiscAdapterStockerUIInfo discAdapterStockerInfo = (DiscAdapterStockerUIInfo)sender;
            this.UpdateImagePath(discAdapterStockerInfo);
        }

        /// <summary>
        /// DiscAdapterStockerの表示を更新する
        /// </summary>
        /// <param name="discAdapterStockerInfo">更新したいDiscAdapterStockerUIInfo</param>
        protected override void UpdateDisplayID(DiscAdapterStockerUIInfo discAdapterStockerInfo)
        {
            // Marker values leave the slot without text; e.g. an ID of "?" gives DisplayID ""
            // while any other ID is shown unchanged.
            if (discAdapterStockerInfo.DiscAdapterID == "-" ||
                discAdapterStockerInfo.DiscAdapterID == "?" ||
                discAdapterStockerInfo.DiscAdapterID == "!")
            {
                // IDには表示させない
                discAdapterStockerInfo.DisplayID = "";
                return;
            }
            discAdapterStockerInfo.DisplayID = discAdapterStockerInfo.DiscAdapterID;
        }

        /// <summary>
        /// DiscAdapterのImage Pathを更新する
        /// </summary>
        /// <param name="discAdapterStockerInfo">更新したいDiscAdapterStockerUIInfo</param>
        protected override void UpdateImagePath(DiscAdapterStockerUIInfo discAdapterStockerInfo)
        {
            //未認識
            if (discAdapterStockerInfo.DiscAdapterID == "?")
            {
                // ID markers take priority over AdapterStatus, so a slot whose ID is "?" or "!"
                // gets its marker icon whatever its status is.
                discAdapterStockerInfo.ImagePath = "../images/material_unidentified.png";
                return;
            }
            //認識エラー
            if (discAdapterStockerInfo.DiscAdapterID == "!")
            {
                discAdapterStockerInfo.ImagePath = "../images/material_scan_error.png";
                return;
            }

            // Any other ID, including "-", falls through to the status icon; an unlisted status
            // gets the same not-inserted icon as NOT_SET.
            switch (discAdapterStockerInfo.AdapterStatus)
            {
                case DiscAdapterStatus.NOT_SET:
                    discAdapterStockerInfo.ImagePath = "../images/material_non-insert.png";
                    break;

                case DiscAdapterStatus.NO_USE:
                    discAdapterStockerInfo.ImagePath = "../images/material_deactive.png";
                    break;

                case DiscAdapterStatus.USE_YET:
                    discAdapterStockerInfo.ImagePath = "../images/material_active.png";
                    break;

                case DiscAdapterStatus.COMPLETED:
                    discAdapterStockerInfo.ImagePath = "../images/material_complete.png";
                    break;

                case DiscAdapterStatus.MILLING:
                    discAdapterStockerInfo.ImagePath = "../images/material_milling.png";
                    break;

                default:
                    discAdapterStockerInfo.ImagePath = "../images/material_non-insert.png";
                    break;
            }
        }

        // MillingMachineクラスの DiscAdapterInfoをもとにDiscAdapterStockerInfoを更新する
        public override void UpdateDiscAdapterStockerInfo()
        {
            // Precondition: MillingMachine must hold a DiscChangerDryModelMillingMachine or the
            // cast throws; JobStatus is indexed with the same i as AdapterIds, so it needs at
            // least as many entries.
            DiscChangerDryModelMillingMachine machine = (DiscChangerDryModelMillingMachine)this.MillingMachine;

            for (int i = 0; i < this.DiscAdapterStockerUIInfos.Count; i++)
            {
                // Slots beyond the reported adapters are treated as empty; e.g. with four IDs
                // reported, slots 4 and 5 become "-" with NOT_SET.
                if (machine.AdapterInfo.AdapterIds.Count <= i)
                {
                    this.DiscAdapterStockerUIInfos[i].DiscAdapterID = "-";
                    this.DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.NOT_SET;
                    continue;
                }
                //認識エラーと未認識もここで値を判断

                this.DiscAdapterStockerUIInfos[i].DiscAdapterID = machine.AdapterInfo.AdapterIds[i];

                // The ID is assigned before the status so the NO_USE branch tests the new ID; "?"
                // and "!" are copied as they are and later pick their marker icons in
                // UpdateImagePath whatever status is set here.
                switch(machine.AdapterInfo.JobStatus[i])
                {
                    case AdapterMagazineJobStatus.NO_USE:
                        // A NO_USE job on a slot with no ID or with "-" means nothing is loaded,
                        // so it is shown as NOT_SET rather than as an unused adapter.
                        if (string.IsNullOrEmpty(this.DiscAdapterStockerUIInfos[i].DiscAdapterID) ||
                            this.DiscAdapterStockerUIInfos[i].DiscAdapterID == "-")
                        {
                            this.DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.NOT_SET;
                        }
                        else
                        {
                            this.DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.NO_USE;
                        }
                        break;
                    case AdapterMagazineJobStatus.USE_YET:
                        this.DiscAdapterStockerUIInfos[i].AdapterStatus=DiscAdapterStatus.USE_YET;
                        break;
                    case AdapterMagazineJobStatus.MILLING:
                        this.DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.MILLING;
                        break;
                    case AdapterMagazineJobStatus.COMPLETED:
                        this.DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.COMPLETED;
                        break;
                    // Any job status not listed above is shown as an unused adapter.
                    default:
                        this.DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.NO_USE;
                        break;
                }
            }
        }

        /// <summary>
        /// The base constructor reads this to decide how many slots to create, before this class's
        /// constructor body runs; returning the constant keeps it independent of instance state and
        /// yields exactly six slots.
        /// </summary>
        public override int DiscAdapterStockerSize
        {
            get
            {
                return AdapterStockerSize;
            }
        }

        #endregion
    }
}
