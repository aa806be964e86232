namespace VPDWX.Models
{
    /// <summary>
    /// Abstract class that defines functions specific to the Dry model.
    /// </summary>
    public abstract class DryModelRemoteController : RemoteController
    {
        /// <summary>
        /// Whether this controller is for dry model or not.
        /// </summary>
        public override bool IsDryModel
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Process to start moving to the spindle replacement position.
        /// </summary>
        public abstract bool BeginMoveToSpindleReplacementPosition();

        /// <summary>
        /// Process to acquire the result of the last move to the spindle replacement position.
        /// </summary>
        public abstract bool GetLastMoveToSpindleReplacementPositionResult(out MaintenanceResult result);

        /// <summary>
        /// Process to start opening the collet. 
        /// </summary>
        public abstract bool BeginOpenCollet();

        /// <summary>
        /// Process to obtain the result of the last opening of the collet.
        /// </summary>
        public abstract bool GetLastOpenColletResult(out MaintenanceResult result);

        /// <summary>
        /// Process to start closeing of the collet.
        /// </summary>
        public abstract bool BeginCloseCollet();

        /// <summary>
        /// Process to obtain the result of the last closing of the collet.
        /// </summary>
        public abstract bool GetLastCloseColletResult(out MaintenanceResult result);

        /// <summary>
        /// Process to turn on and off the dust collection.
        /// </summary>
        public abstract bool TurnOnDustCollector(bool bOn);

        /// <summary>
        /// Process to get the dust collection ON / OFF status.
        /// </summary>
        public abstract bool GetDustCollectorState(out bool bOn);

        /// <summary>
        /// Process to set the speed of the AXIS move.
        /// </summary>
        public abstract bool SetMoveOverrideSpeed(uint percent);

        /// <summary>
        /// Process to obtain the speed setting of the AXIS move.
        /// </summary>
        public abstract bool GetMoveOverrideSpeed(out uint percent);

        /// <summary>
        /// Process to set the speed of the spindle rotation.
        /// </summary>
        public abstract bool SetSpindleOverrideSpeed(uint percent);

        /// <summary>
        /// Process to obtain the speed setting of the spindle rotation.
        /// </summary>
        public abstract bool GetSpindleOverrideSpeed(out uint percent);

        /// <summary>
        /// Process to clear the usage time of the spindle.
        /// </summary>
        public abstract bool ClearSpindleUnitWorkTime();
    }
}
