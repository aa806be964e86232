using System;
using System.Linq;
using NativeControllers;

// The calls of the wet models' libraries (those all six models share stand in ControllerWrappers.cs):
// the 42Wi's library answers the same calls as its 42W sibling's, so CYNEVIA.DWX42Wi compiles
// this file too, with DWX42Wi defined, into its own namespace and enums.
#if DWX42Wi
namespace CYNEVIA.DWX42Wi
#else
namespace CYNEVIA.DWX42W
#endif
{
    /// <summary>
    /// The wet models' own calls, each handed to the native controller that pController holds.
    /// </summary>
    public unsafe partial class CControllerWrapper
    {
        #region Connection

        public bool Connect() => Machine.Set("ConnectingState", ConnectingState.CONNECTING);

        public bool Disconnect() => Machine.Set("ConnectingState", ConnectingState.CONNECTABLE);

        /// <summary>
        /// CONNECTABLE until this computer connects.
        /// </summary>
        public bool GetConnectingState(ref ConnectingState state)
        {
            state = ConnectingState.CONNECTABLE;
            return Machine.Get("ConnectingState", ref state);
        }

        public bool GetConnectingHost(ref string name, ref bool bSelf, ref ConnectionPort port) => Machine.Get("ConnectingHost", ref name, ref bSelf, ref port);

        public bool SetNetworkSettings(byte[] ipaddress, byte[] subnetmask, byte[] gateway) => Machine.Set("NetworkSettings", ipaddress, subnetmask, gateway);

        public bool GetNetworkSettings(out byte[] ipaddress, out byte[] subnetmask, out byte[] gateway)
        {
            ipaddress = new byte[4];
            subnetmask = new byte[4];
            gateway = new byte[4];
            return Machine.Get("NetworkSettings", ref ipaddress, ref subnetmask, ref gateway);
        }

        #endregion

        #region Status

        public bool GetCurrentStockerNumber(ref uint number) => Machine.Get("CurrentStockerNumber", ref number);

        public bool GetUnexpectedPowerOffFlag(ref bool bOn) => Machine.Get("UnexpectedPowerOffFlag", ref bOn);

        public bool ClearUnexpectedPowerOffFlag() => Machine.Set("UnexpectedPowerOffFlag", false);

        #endregion

        #region Sequences

        public bool GetAutomaticCorrectionRequireTime(ref uint sec) => Machine.RequiredSec(ref sec);

        public bool BeginSpindleRunIn(SpindleRuninType type) => Machine.Begin(SeqID.SPINDLE_RUN_IN);

        public bool GetSpindleRunInLongStep(ref SpindleRunInLongStep step) => Machine.Step(SeqID.SPINDLE_RUN_IN, ref step);

        public bool GetSpindleRunInRequireTime(SpindleRuninType type, ref uint sec) => Machine.RequiredSec(ref sec);

        public bool GetSpindleRunInRequirement(SpindleRuninType type, ref bool required) => Machine.Get("SpindleRunInRequirement" + type, ref required);

        public bool GetElapsedTimeSinceLastSpindleRunIn(SpindleRuninType type, ref uint elapsedTime, ref uint lifeTime) => Machine.Get("ElapsedTimeSinceLastSpindleRunIn" + type, ref elapsedTime, ref lifeTime);

        public bool BeginMoveToPackingPosition() => Machine.Begin(SeqID.MOVE_TO_PACKING_POSITION);

        public bool GetLastMoveToPackingPositionResult(ref SeqResult result) => Machine.Result(SeqID.MOVE_TO_PACKING_POSITION, ref result);

        public bool BeginCoolantDraining() => Machine.Begin(SeqID.COOLANT_DRAINING);

        public bool GetLastCoolantDrainingResult(ref SeqResult result) => Machine.Result(SeqID.COOLANT_DRAINING, ref result);

        /// <summary>
        /// The steps a wet maintenance sequence walks: its step enum's values after NOT_EXECUTING,
        /// up to and with end.
        /// </summary>
        private static Enum[] Steps<T>(T end) where T : struct, Enum
        {
            var values = (T[])Enum.GetValues(typeof(T));
            return values.Skip(1).Take(Array.IndexOf(values, end)).Cast<Enum>().ToArray();
        }

        #endregion

        #region Wet maintenance: the collet, coolant and its filter

        public bool BeginColletMaintenance() => Machine.Begin(SeqID.COLLET_MAINTENANCE, Steps(ColletMaintenanceStep.MAINTENANCE_END), ColletMaintenanceStep.WAIT_START_COOLANT_VISUAL_TEST, ColletMaintenanceStep.WAIT_END_COOLANT_VISUAL_TEST);

        public bool GetColletMaintenanceStep(ref ColletMaintenanceStep step) => Machine.Step(SeqID.COLLET_MAINTENANCE, ref step);

        public bool AdvanceToCoolantVisualTestInColletMaintenance() => Machine.Proceed(SeqID.COLLET_MAINTENANCE, ColletMaintenanceStep.WAIT_START_COOLANT_VISUAL_TEST);

        public bool ConfirmCoolantVisualTestInColletMaintenance(bool bOk) => Machine.Proceed(SeqID.COLLET_MAINTENANCE, ColletMaintenanceStep.WAIT_END_COOLANT_VISUAL_TEST);

        public bool AdvanceToRetighteningInColletMaintenance() => Machine.Proceed(SeqID.COLLET_MAINTENANCE, ColletMaintenanceStep.REQUEST_RETIGHTENING);

        public bool GetLastColletMaintenanceResult(ref SeqResult result) => Machine.Result(SeqID.COLLET_MAINTENANCE, ref result);

        public bool GetColletMaintenanceRequirement(ref bool bRequired) => Machine.Get("ColletMaintenanceRequirement", ref bRequired);

        public bool GetElapsedTimeSinceLastColletMaintenance(ref uint elapsedTime, ref uint lifeTime) => Machine.Get("ElapsedTimeSinceLastColletMaintenance", ref elapsedTime, ref lifeTime);

        public bool BeginCoolantFilterReplacement() => Machine.Begin(SeqID.COOLANT_FILTER_REPLACEMENT, Steps(CoolantFilterReplacementStep.MAINTENANCE_END), CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST, CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST);

        public bool GetCoolantFilterReplacementStep(ref CoolantFilterReplacementStep step) => Machine.Step(SeqID.COOLANT_FILTER_REPLACEMENT, ref step);

        public bool AdvanceToCoolantVisualTestInCoolantFilterReplacement() => Machine.Proceed(SeqID.COOLANT_FILTER_REPLACEMENT, CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST);

        public bool ConfirmCoolantVisualTestInCoolantFilterReplacement(bool bOk) => Machine.Proceed(SeqID.COOLANT_FILTER_REPLACEMENT, CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST);

        public bool GetLastCoolantFilterReplacementResult(ref SeqResult result) => Machine.Result(SeqID.COOLANT_FILTER_REPLACEMENT, ref result);

        public bool BeginCoolantFlowCheck() => Machine.Begin(SeqID.COOLANT_FLOW_CHECK, Steps(CoolantFlowCheckStep.MAINTENANCE_END), CoolantFlowCheckStep.WAIT_END);

        public bool GetCoolantFlowCheckStep(ref CoolantFlowCheckStep step) => Machine.Step(SeqID.COOLANT_FLOW_CHECK, ref step);

        public bool ConfirmCoolantFlowCheck(bool bOk) => Machine.Proceed(SeqID.COOLANT_FLOW_CHECK, CoolantFlowCheckStep.WAIT_END);

        public bool GetLastCoolantFlowCheckResult(ref SeqResult result) => Machine.Result(SeqID.COOLANT_FLOW_CHECK, ref result);

        public bool GetCoolantReplacementStep(ref CoolantReplacementStep step) => Machine.Step(SeqID.COOLANT_REPLACEMENT, ref step);

        public bool GetLastCoolantReplacementResult(ref SeqResult result) => Machine.Result(SeqID.COOLANT_REPLACEMENT, ref result);

        public bool GetCoolantTankFilterWorkTimeSinceReplacement(ref uint workTime, ref uint lifeTime) => Machine.Get("CoolantFilterWorkTime", ref workTime) && GetCoolantFilterLifeTime(ref lifeTime);

        public bool GetCoolantFilterLifeTime(ref uint sec) => Machine.Get("CoolantFilterLifeTime", ref sec);

        public bool SetCoolantFilterLifeTime(uint sec) => Machine.Set("CoolantFilterLifeTime", sec);

        public bool GetCoolantFilterMaintenanceRequirement(ref bool bRequired) => Machine.Get("CoolantFilterMaintenanceRequirement", ref bRequired);

        public bool GetCoolantElapsedTimeSinceMaintenance(ref uint elapsedTime, ref uint lifeTime) => Machine.Get("CoolantElapsedTime", ref elapsedTime) && GetCoolantMaintenanceInterval(ref lifeTime);

        public bool GetCoolantMaintenanceInterval(ref uint sec) => Machine.Get("CoolantMaintenanceInterval", ref sec);

        public bool SetCoolantMaintenanceInterval(uint sec) => Machine.Set("CoolantMaintenanceInterval", sec);

        public bool GetCoolantMaintenanceRequirement(ref bool bRequired) => Machine.Get("CoolantMaintenanceRequirement", ref bRequired);

        public bool GetCleaningRequirement(ref bool bRequired) => Machine.Get("CleaningRequirement", ref bRequired);

#if !DWX42Wi
        public bool BeginCoolantReplacement() => Machine.Begin(SeqID.COOLANT_REPLACEMENT);

        public bool GetSystemSwitch(ref uint sw) => Machine.Get("SystemSwitch", ref sw);
#endif

        #endregion
    }
}
