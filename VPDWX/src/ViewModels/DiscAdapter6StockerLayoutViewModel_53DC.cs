/*
 * Fills the per-slot UI info of a six-slot adapter stocker from the machine's AdapterInfo and
 * derives each slot's displayed ID and image. UpdateDiscAdapterStockerInfo copies each adapter ID
 * and maps the magazine job status to a DiscAdapterStatus. Slots past the machine's list are reset
 * to empty. The overridden handlers take the sender as one slot's UI info and recompute its
 * DisplayID and ImagePath from the ID and status stored there.
 */
using System;
using System.ComponentModel;
using VPDWX.Models;

namespace VPDWX.ViewModels
{
    public class DiscAdapter6StockerLayoutViewModel_53DC : DiscAdapterStockerViewModel
    {
        // アダプターストッカーの保持数(53DC は 6個)
        private const int ADAPTER_STOCKER_SIZE = 6;

        // 名称、番号が要らないもの
        private readonly string ADAPTER_NONE = Convert.ToInt32(AdapterIdInfo.NONE).ToString();
        /// <summary>
        /// IDs arrive as text, so each marker holds the enum's numeric value as decimal text for
        /// plain string comparison.
        /// </summary>
        private readonly string ADAPTER_UNKNOWN = Convert.ToInt32(AdapterIdInfo.UNKNOWN).ToString();
        private readonly string ADAPTER_READING = Convert.ToInt32(AdapterIdInfo.READING).ToString();
        private readonly string ADAPTER_ERROR = Convert.ToInt32(AdapterIdInfo.ERROR).ToString();
        private readonly string ADAPTER_SENSING_JIG = Convert.ToInt32(AdapterIdInfo.SENSING_JIG).ToString();

        public DiscAdapter6StockerLayoutViewModel_53DC()
        {

        }

        /// <summary>
        /// A new ID can change both the shown text and the image, because unknown and error IDs
        /// have their own images.
        /// </summary>
        protected override void OnDiscAdapterIDChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var discAdapterStockerInfo = (DiscAdapterStockerUIInfo)sender;
            UpdateDisplayID(discAdapterStockerInfo);
            UpdateImagePath(discAdapterStockerInfo);
        }

        /// <summary>
        /// DisplayID depends only on the ID, so a status change only needs the image recomputed.
        /// </summary>
        protected override void OnAdapterJobStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            var discAdapterStockerInfo = (DiscAdapterStockerUIInfo)sender;
            UpdateImagePath(discAdapterStockerInfo);
        }

        /// <summary>
        /// Marker IDs for none, unknown, reading and error show as empty, and the sensing jig shows
        /// as "#". Any other ID, such as "B", is shown unchanged.
        /// </summary>
        protected override void UpdateDisplayID(DiscAdapterStockerUIInfo discAdapterStockerInfo)
        {
            if (discAdapterStockerInfo.DiscAdapterID == ADAPTER_NONE ||
                discAdapterStockerInfo.DiscAdapterID == ADAPTER_UNKNOWN ||
                discAdapterStockerInfo.DiscAdapterID == ADAPTER_READING ||
                discAdapterStockerInfo.DiscAdapterID == ADAPTER_ERROR)
            {
                discAdapterStockerInfo.DisplayID = "";
            }
            else if (discAdapterStockerInfo.DiscAdapterID == ADAPTER_SENSING_JIG)
            {
                discAdapterStockerInfo.DisplayID = "#";
            }
            else
            {
                discAdapterStockerInfo.DisplayID = discAdapterStockerInfo.DiscAdapterID;
            }
        }

        /// <summary>
        /// The ID checks come before the status switch. An UNKNOWN or ERROR ID gets its own image
        /// whatever the status is, while NONE and READING IDs fall through to the status image. An
        /// unlisted status uses the same image as NOT_SET.
        /// </summary>
        protected override void UpdateImagePath(DiscAdapterStockerUIInfo discAdapterStockerInfo)
        {
            if (discAdapterStockerInfo.DiscAdapterID == ADAPTER_UNKNOWN)
            {
                discAdapterStockerInfo.ImagePath = "../images/material_unidentified.png";
                return;
            }
            if (discAdapterStockerInfo.DiscAdapterID == ADAPTER_ERROR)
            {
                discAdapterStockerInfo.ImagePath = "../images/material_scan_error.png";
                return;
            }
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
        
        /// <summary>
        /// Walks every UI slot rather than the machine's ID list, so the UI slot count sets how
        /// many slots are refreshed. The ID is written before the status on each slot.
        /// </summary>
        public override void UpdateDiscAdapterStockerInfo()
        {
            for (int i = 0; i < DiscAdapterStockerUIInfos.Count; i++)
            {
                // Example: with four machine IDs and six slots, slots 4 and 5 become NONE and
                // NOT_SET.
                if (((DiscChangerDryModelMillingMachine)MillingMachine).AdapterInfo.AdapterIds.Count <= i)
                {
                    DiscAdapterStockerUIInfos[i].DiscAdapterID = ADAPTER_NONE;
                    DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.NOT_SET;
                    continue;
                }
                DiscAdapterStockerUIInfos[i].DiscAdapterID = ((DiscChangerDryModelMillingMachine)MillingMachine).AdapterInfo.AdapterIds[i];
                // JobStatus is read at the same index as AdapterIds, so it needs at least as many
                // entries.
                switch (((DiscChangerDryModelMillingMachine)MillingMachine).AdapterInfo.JobStatus[i])
                {
                    // A NO_USE slot counts as empty (NOT_SET) when its ID is null, empty or the
                    // NONE marker. Otherwise it is an adapter present but not used.
                    case AdapterMagazineJobStatus.NO_USE:
                        if (string.IsNullOrEmpty(DiscAdapterStockerUIInfos[i].DiscAdapterID) || DiscAdapterStockerUIInfos[i].DiscAdapterID == ADAPTER_NONE)
                        {
                            DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.NOT_SET;
                        }
                        else
                        {
                            DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.NO_USE;
                        }
                        break;
                    case AdapterMagazineJobStatus.USE_YET:
                        DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.USE_YET;
                        break;
                    case AdapterMagazineJobStatus.MILLING:
                        DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.MILLING;
                        break;
                    case AdapterMagazineJobStatus.COMPLETED:
                        DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.COMPLETED;
                        break;
                    default:
                        DiscAdapterStockerUIInfos[i].AdapterStatus = DiscAdapterStatus.NO_USE;
                        break;
                }
            }
        }
        public override int DiscAdapterStockerSize
        {
            get
            {
                return ADAPTER_STOCKER_SIZE;
            }
        }
    }
}
