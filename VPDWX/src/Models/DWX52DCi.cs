/*
 * Runs one dry-milling disc-changer machine model by tying a controller API, a remote controller,
 * a job manager and a tool magazine manager together. The factory overrides must see _controlAPI
 * already set by CreateControllerAPI, because the magazine setup and CreateController both read
 * it. Update polls the controller's update counter and refreshes status in a fixed chain only when
 * the counter has moved. Each step stops the chain on the first failure, and machine-specific
 * steps run only while online. The data-buffering helpers query or set the buffering flag on the
 * remote controller when it is the DWX52DCiController type.
 */
using System;

using JalreTra;
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;

using VPDWX.Utilities;

namespace VPDWX.Models
{
    public class DWX52DCi : DiscChangerDryModelMillingMachine
    {
        /// <summary>
        /// The adapter info is sized by DiscAdapterStockerSize as it stands when this body runs,
        /// and CreateControllerAPI is the only code here that assigns that value.
        /// </summary>
        public DWX52DCi()
        {
            _adapterInfo = new AdapterInfo(this.DiscAdapterStockerSize);
        }

		/// <summary>
		/// Detaches the four job-manager handlers attached in CreateJobManager, and does nothing
		/// when no job manager was ever created.
		/// </summary>
		~DWX52DCi()
        {
            if (_jobManager == null) { return; }
            _jobManager.MillingInfoExtractedEvent -= OnMillingInfoExtractedEvent;
            _jobManager.JobEndEvent -= OnEndJob;
            _jobManager.JobCancelEvent -= OnCancelJob;
            _jobManager.SkipJobEvent -= OnSkipJob;
        }

        /// <summary>
        /// Copies the model name and adapter stocker size from the API so later setup steps can use
        /// them.
        /// </summary>
        protected override void CreateControllerAPI()
        {
            _controlAPI = new DWX52DCiControlAPI();

            ModelName = _controlAPI.ModelName;

            DiscAdapterStockerSize = _controlAPI.DiscAdapterStockerSize;
        }

        protected override void CreateJobManager()
        {
            // The as-cast yields null when RemoteController is missing or of another type, so the
            // job manager may receive no controller.
            _jobManager = new JobManagerV1(this.RemoteController as DWX52DCiController);
            // These subscriptions are mirrored by the removals in the finalizer, and both lists
            // must be kept in step.
            _jobManager.MillingInfoExtractedEvent += OnMillingInfoExtractedEvent;
            _jobManager.JobEndEvent += OnEndJob;
            _jobManager.JobCancelEvent += OnCancelJob;
            _jobManager.SkipJobEvent += OnSkipJob;
        }

        protected override void CreateATCMagazineInfoManager()
        {
            _atcMagazineInfoManager = new ATCMagazineInfoManager(this.RemoteController as DWX52DCiController);
            _atcMagazineInfoManager.ToolTypeSize = _controlAPI.ToolTypeSize;
            _atcMagazineInfoManager.SameToolTypeSize = this._controlAPI.SameToolTypeSize;
            _atcMagazineInfoManager.MillingburStockerSize = this._controlAPI.MillingburStockerSize;
            _atcMagazineInfoManager.StockerNumberOfCleaningTool
                = _controlAPI.StockerNumberOfCleaningTool;
            _atcMagazineInfoManager.TypeNumberOfCleaningTool
                = _controlAPI.TypeNumberOfCleaningTool;
            // Initialize comes last so it sees every size and count copied from the API above.
            _atcMagazineInfoManager.Initialize();
        }

        public override bool CreateController(bool isSimulate = false)
        {
            // Any existing controller is removed before a new one is made, so repeated calls
            // replace rather than stack controllers.
            DeleteController();

            // Simulation forces a USB connection and asks the API for the "Simulator" controller;
            // otherwise the controller is looked up by this machine's Name.
            if (isSimulate)
            {
                this.USBName = "CYNEVIA DWX-52DCi";
                this.ConnectionType = Model.EConnectionType.USB;
                this.Connection = Model.EConnection.USB;
                this.RemoteController = _controlAPI.CreateController("Simulator");
            }
            else
            {
                this.RemoteController = _controlAPI.CreateController(this.Name);
            }

            return this.RemoteController != null;
        }

		public override bool Update()
        {
            try
            {
                // Machine info is pushed to the job manager on every call, even when the
                // controller reports no change.
                _jobManager.MachineInfo = this.GetMachineInfo(this);

                uint updateCount = 0;
                // A null controller makes the call yield null, which is not true, so the update
                // fails.
                if (this.RemoteController?.GetUpdateCount(out updateCount) != true)
                {
                    return false;
                }

                // コントローラ側の値が更新されていない場合
                if (updateCount <= this._lastUpdateCount)
                {
                    return true;
                }

                // The order matters: any failing step returns false, and every later step is
                // skipped for this poll.
                if (!this.UpdateSimpleStatus())
                {
                    return false;
                }

                if (!this.UpdateJobInformation())
                {
                    return false;
                }

                if (!this.UpdateOperationStatus())
                {
                    return false;
                }

                if (!this.UpdateMaintenanceInformation())
                {
                    return false;
                }

                if (!this.UpdateMaintenanceRequirement())
                {
                    return false;
                }

                // When offline, only the common status steps above run and the
                // disc-changer-specific queries below are skipped.
                if (this.IsSimpleStatusOffline)
                {
                    return true;
                }

                EmergencyAdapterReleaseState emergencyAdapterReleaseState = EmergencyAdapterReleaseState.NONE;
                // A controller that is not a DiscChangerDryModelRemoteController makes this query
                // count as failed.
                if ((this.RemoteController as DiscChangerDryModelRemoteController)
                    ?.GetEmergencyAdapterReleaseState(out emergencyAdapterReleaseState) != true)
                {
                    return false;
                }
                this.EmergencyAdapterReleaseState = emergencyAdapterReleaseState;

                if (!this.UpdateDataBufferingInformation())
                {
                    return false;
                }

                if (!this.UpdateAdapterInformation())
                {
                    return false;
                }

                if (!this.UpdateStockerToolInformation())
                {
                    return false;
                }

                if (!this.UpdateSpindleInformation())
                {
                    return false;
                }

                // The IoT device is reopened only while online, with IoT enabled and its network
                // connection marked disabled.
                if (!this.IsSimpleStatusOffline
                    && this.EnabledIoTFunction
                    && this.IotDeviceClient.IsNetworkConnectionDisabled)
                {
                    this.IotDeviceClient.OpenDevice();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are sent to telemetry and debug output, and control falls through to
                // the final return.
                ApplicationInsightsTelemetry.TrackException(ex);
                Utility.DebugPrint(this.GetType().Name, ex.StackTrace);
            }

            return true;
        }

        protected override bool UpdateFirmwareVersion()
        {
            // CPU presence flags are set before any version is read, so the UI shape is fixed even
            // if a read fails.
            UpdateVersionUI();

            string mainVersion = string.Empty;
            if (this.RemoteController?.GetFirmwareVersion(TargetCPU.MAIN, out mainVersion) != true)
            {
                return false;
            }
            this.VersionInfo.MainFirmwareVersion = mainVersion;

            string changerVersion = string.Empty;
            // The changer version is queried only after the main version succeeded.
            if (this.RemoteController?.GetFirmwareVersion(TargetCPU.CHANGER, out changerVersion) != true)
            {
                return false;
            }
            this.VersionInfo.ChangerFirmwareVersion = changerVersion;
            return true;
        }

        protected override void UpdateVersionUI()
        {
			// This model reports a main CPU and a changer CPU, but no spindle CPU.
			VersionInfo.ExistMainCPU = true;
            VersionInfo.ExistChangerCPU = true;
            VersionInfo.ExistSpindleCPU = false;
        }

        protected override bool ChangeSimpleStatusToOnline()
        {
            base.ChangeSimpleStatusToOnline();

            // ディスクチェンジャーの有無状態を取得する
            bool discChangerExists = false;
            if ((RemoteController as DiscChangerDryModelRemoteController)?.GetEnableDiscChanger(out discChangerExists) != true)
            {
                return false;
            }

            // The disc changer flag is stored before the magazine refresh, so it stays set even if
            // a later step fails.
            this.IsEnableDiscChanger = discChangerExists;

            // Stocker info is refreshed before bur info, and the magazine timer starts only after
            // both succeed.
            if (!this.ATCMagazineInfoManager.UpdateAllMillingburStockerInformation())
            {
                return false;
            }

            if (!this.ATCMagazineInfoManager.UpdateAllMillingburInformation())
            {
                return false;
            }

            this.ATCMagazineInfoManager.StartUpdateTimer();

            // Buffering is checked only for a signed-in account; a failed query fails the whole
            // change, and an enabled buffer shows a warning.
            if (CyneviaAccountManager.IsSignedIn)
            {
				bool dataBuffeirng;

                if (this.GetEnableDataBuffering(out dataBuffeirng) != true)
                {
                    return false;
                }

                if (dataBuffeirng)
                {
                    ShowMessageUtility.ShowWarningMessage(
                        StringTable.Get("WarningTable", "Warning_Data_Buffering_Enabled"), 
						this.PrinterName,
                        System.Windows.Application.Current.MainWindow);
                }
            }

            return true;
        }

        protected bool UpdateDataBufferingInformation()
        {
            DataBufferingEnableState dataBufferingEnableState = DataBufferingEnableState.NONE;
            if ((this.RemoteController as DWX52DCiController)?.GetEnableDataBuffering(out dataBufferingEnableState) != true)
            {
                return false;
            }

            // The enable state is a flag set, and only ENABLE_BIT decides the boolean, which is
            // also handed to the job manager.
            this.IsEnableBuffering = dataBufferingEnableState.HasFlag(DataBufferingEnableState.ENABLE_BIT);
            this._jobManager.SetEnableDataBuffering(this.IsEnableBuffering);

            bool dataTranferring = false;
            // The transfer state is read after the enable state, so a failed enable query leaves
            // IsDataTransferring unchanged.
            if ((this.RemoteController as DWX52DCiController)?.GetDataBufferingState(out dataTranferring) != true)
            {
                return false;
            }

            this.IsDataTransferring = dataTranferring;
            return true;
        }

        public bool SetEnableDataBuffering(bool enable)
        {
            // Returns false when there is no controller or it is not a DWX52DCiController.
            return (this.RemoteController as DWX52DCiController)?.SetEnableDataBuffering(enable) ?? false;
        }

        public bool GetEnableDataBuffering(out bool dataBufferingEnabled)
        {
            // The output starts from NONE and is whatever the query left, while the return value
            // alone tells whether the query succeeded.
            DataBufferingEnableState dataBufferingEnableState = DataBufferingEnableState.NONE;
            var result = (this.RemoteController as DWX52DCiController)
                ?.GetEnableDataBuffering(out dataBufferingEnableState) ?? false;

            dataBufferingEnabled = dataBufferingEnableState.HasFlag(DataBufferingEnableState.ENABLE_BIT);
            return result;
        }
    }
}
