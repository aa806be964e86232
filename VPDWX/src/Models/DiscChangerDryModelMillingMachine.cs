/*
 * Extends the dry milling machine model with a disc adapter changer. It reads adapter placement
 * from the remote controller, records on the running job when a disc starts and stops being used,
 * and switches the changer option on the controller. UpdateAdapterInformation fetches a fresh
 * AdapterInfo, merges it into the held one, then calls WriteAdapterLogs. That method compares the
 * current and previous main-clamp state to close or open material usage. ResetDataForOfflineStatus
 * returns machine, adapter, magazine and job state to defaults.
 */
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using DWX53DCControllerWrapper = CYNEVIA.DWX53DC;
using Livet;
using VPDWX.Properties;

namespace VPDWX.Models
{
    /// <summary>
    /// ディスクアダプターチェンジャー機能付きドライモデル
    /// </summary>
    public abstract class DiscChangerDryModelMillingMachine : DryModelMillingMachine
    {
        protected AdapterInfo _adapterInfo;                      //アダプタ情報
        private EmergencyAdapterReleaseState _emergencyAdapterReleaseState;
        private bool _bEnableDiscChanger;//ディスクチェンジャー搭載機オプション

        public override void ResetDataForOfflineStatus()
        {
            VersionInfo.Clear();

            this.NCCodeCalculationType = NCCalcType.UNDEFINED;
            this.PortID = "-";
            this.ProductSerialNumber = string.Empty;
            this.Nickname = string.Empty;
            this.IsEnableDiscChanger = false;

            // マシン情報
            this.EmergencyAdapterReleaseState = EmergencyAdapterReleaseState.NONE;
            this.AdapterInfo.Clear();

            // This also stops the magazine polling timers, so StartUpdateTimer must be called
            // again once the machine is back online.
            this.ATCMagazineInfoManager.ClearATCMagazineInfo();

            this.IsRequirementSpindleRunIn = false;
            this.IsAutomaticCorrectionRequired = false;
            this.SpindleSpeed = 0;
            this.CurrentStockerNumber = 0;

            // データ情報
            this.SetErrorOccurrenceState(false);
            this.IsErrorCanceled = false;
            this.IsMaintenanceCanceling = false;
            this.IsMaintenanceCanceled = false;
            this.IsMillingCanceling = false;
            this.IsMillingCanceled = false;
            this.IsMillingFinished = false;

            this.SpindleUnitWorkTime = -1;
            this.TotalWorkTimeSec = -1;
            this.SystemSwitch = -1;
            this._jobManager.Clear();
            this.ErrorInformation.Clear();
        }

        /// <summary>
        /// 全ディスクアダプター情報を更新
        /// </summary>
        protected bool UpdateAdapterInformation()
        {
            AdapterInfo discAdapterInfo;
            if (!GetAdapterInfo(out discAdapterInfo))
            {
                return false;
            }

            //装着アダプター情報
            this.AdapterInfo.Update(discAdapterInfo);

            // WriteAdapterLogs compares against the state just merged, so it must run after
            // Update.
            WriteAdapterLogs();

            return true;
        }

        protected bool GetAdapterInfo(out AdapterInfo adapterInfo)
        {
            // This pre-built instance remains only when the controller is null. Otherwise the out
            // argument replaces it. The cast throws if RemoteController is not a
            // DiscChangerDryModelRemoteController.
            adapterInfo = new AdapterInfo(DiscAdapterStockerSize);
            if (!(((DiscChangerDryModelRemoteController)RemoteController)?.GetAdapterInfo(out adapterInfo) ?? false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 全ディスクアダプター情報の各要素に対し、アプリログ記録すべき情報が無いかを調べる
        /// 全ディスクアダプター情報は更新しているのが前提
        /// </summary>
        protected virtual void WriteAdapterLogs()
        {
            // Without a running job there is nothing to record.
            Job curJob = this.GetMillingJob();
            if (curJob == null)
            {
                return;
            }

            //アダプター装着記録
            if (this.AdapterInfo.IsAdapterSetInMainClamp())
            {
                //材料ごとの使用時間集計
                if (this.AdapterInfo.IsLastAdapterSetInMainClamp() && this.AdapterInfo.IsMainClampAdapterChanged())
                {
                    // A different adapter replaced the previous one in the main clamp, so the
                    // previous material's work time is closed before the new one is opened.
                    curJob.CalculateMaterialWorkTime();
                }

                // 既にアダプター使用開始を記録済みなら抜ける
                if (curJob.IsAdapterInUse)
                {
                    // The start of use was already recorded for this adapter, so it is not
                    // recorded twice.
                    return;
                }

                // アダプターの登録名を取得しておく
                string adapterName = string.Empty;
                GetDiscAdapterName(this.AdapterInfo.MainClampId, ref adapterName);

                // 素材名がわかる状態ならそれを適用
                if (!string.IsNullOrEmpty(curJob?.MillingDataInformation?.MaterialProductName))
                {
                    // A material product name from the milling data takes precedence over the
                    // adapter's registered name.
                    adapterName = curJob.MillingDataInformation.MaterialProductName;
                }

                curJob.RecordStartOfDiscUse(this.AdapterInfo.MainClampId, adapterName);
            }
            else if (this.AdapterInfo.IsLastAdapterSetInMainClamp())
            {
                // The main clamp is now empty but held an adapter before, so usage of the removed
                // material is closed.
                curJob.CalculateMaterialWorkTime();
            }
        }

        public bool GetDiscAdapterName(string adapterID, ref string adapterName)
        {
            // There is no null check on RemoteController here, so a null controller throws. The
            // incoming adapterName is overwritten by the out argument.
            if (!((DiscChangerDryModelRemoteController)this.RemoteController).GetDiscAdapterName(adapterID, out adapterName))
            {
                return false;
            }

            return true;
        }

        public bool SetDiscChangerExistence(bool exist)
        {
            if (!(((DiscChangerDryModelRemoteController)this.RemoteController)?.SetEnableDiscChanger(exist) ?? false))
            {
                return false;
            }

            // The local flag changes only after the controller accepts the setting, so it reflects
            // only accepted values.
            this.IsEnableDiscChanger = exist;
            return true;
        }

        //粗加工ユニットのアダプターチェンジャー関連情報
        public AdapterInfo AdapterInfo
        {
            get { return _adapterInfo; }
        }

        public int DiscAdapterStockerSize { get; set; }

        public EmergencyAdapterReleaseState EmergencyAdapterReleaseState
        {
            get { return _emergencyAdapterReleaseState; }
            set
            {
                if(_emergencyAdapterReleaseState == value)
                {
                    return;
                }
                _emergencyAdapterReleaseState = value;
                RaisePropertyChanged("EmergencyAdapterReleaseState");
            }
        }

        //サーバー側ディスクチェンジャー搭載機フラグ
        public bool IsEnableDiscChanger
        {
            get { return _bEnableDiscChanger; }
            set
            {
                if(_bEnableDiscChanger == value)
                {
                    return;
                }
                _bEnableDiscChanger = value;
                RaisePropertyChanged("IsEnableDiscChanger");
            }
        }
    }
}
