namespace VPDWX.Models
{
    /// <summary>
    /// Abstract class that defines functions specific to the Disc Changer Dry model.
    /// </summary>
    public abstract class DiscChangerDryModelRemoteController : DryModelRemoteController
    {
        /// <summary>
        /// Process to get machine information for Disc Changer Dry model.
        /// </summary>
        public abstract bool GetAdapterInfo(out AdapterInfo adapterInfo);
        
        /// <summary>
        /// Process to set Disc Adapter name.
        /// </summary>
        public abstract bool SetDiscAdapterName(string ID, string name);

        /// <summary>
        /// Process to get Disc Adapter name.
        /// </summary>
        public abstract bool GetDiscAdapterName(string ID, out string name);

        /// <summary>
        /// Start to check Disc Adapters.
        /// </summary>
        public abstract bool BeginCheckDiscAdapter();

        /// <summary>
        /// Obtain result of the last Disc Adapters check.
        /// </summary>
        public abstract bool GetLastCheckDiscAdapterResult(out MaintenanceResult result);

        /// <summary>
        /// Process to enable/disable disc operation.
        /// </summary>
        public abstract bool SetEnableDiscChanger(bool bEnable);

        /// <summary>
        /// Process to get whether disc operation is enabled or disabled.
        /// </summary>
        public abstract bool GetEnableDiscChanger(out bool bEnable);

        /// <summary>
        /// Process to get the job status of each Disc-Adapter stocker (plate), which is ready for "unloading / loading".
        /// </summary>
        public abstract bool GetDiscAdapterStockerJobStatus(out AdapterMagazineJobStatus[] status);

        /// <summary>
        /// Start Disc Adapter emergency release process.
        /// </summary>
        public abstract bool StartEmergencyAdapterRelease();

        /// <summary>
        /// Switch to the next Emergency Disc Adapter Release step.
        /// </summary>
        public abstract bool AdvanceEmergencyAdapterRelease();

        /// <summary>
        /// Get the current value of the Disc Adapter emergency release status.
        /// </summary>
        public abstract bool GetEmergencyAdapterReleaseState(out EmergencyAdapterReleaseState state);
    }
}
