/*
 * Declares the operations that remote controllers of wet-type machines must provide on top of
 * RemoteController, and fixes IsDryModel to false for them. The members are grouped per
 * maintenance procedure: a Begin call, a step getter, Advance or Confirm calls that take an
 * operator's Boolean verdict, and a GetLast...Result getter that returns a MaintenanceResult.
 * Every member returns a Boolean and hands data back through out parameters, so the language
 * requires subclasses to assign each out value on every path.
 */
using System;

namespace VPDWX.Models
{
    public abstract class WetModelRemoteController : RemoteController
    {
        public abstract Boolean GetCurrentToolNumber(out UInt32 number);
        /// <summary>
        /// The type argument selects which run-in counter is read; the elapsed time and its limit
        /// come back together.
        /// </summary>
        public abstract Boolean GetElapsedTimeSinceLastSpindleRunIn(SpindleRunInType type, out UInt32 elapsedTime, out UInt32 lifeTime);
        public abstract Boolean GetSpindleRunInLongStep(out SpindleRunInLongStep step);
        public abstract Boolean BeginMoveToPackingPosition();
        public abstract Boolean GetLastMoveToPackingPositionResult(out MaintenanceResult result);
        public abstract Boolean GetUnexpectedPowerOffFlag(out Boolean bOn);
        public abstract Boolean ClearUnexpectedPowerOffFlag();
        public abstract Boolean BeginColletMaintenance();
        public abstract Boolean GetColletMaintenanceStep(out ColletMaintenanceStep step);
        public abstract Boolean GetLastColletMaintenanceResult(out MaintenanceResult result);
        /// <summary>
        /// Advance and Confirm calls return only a Boolean; the outcome of the whole procedure is
        /// read separately through GetLastColletMaintenanceResult.
        /// </summary>
        public abstract Boolean AdvanceToCoolantVisualTestInColletMaintenance();
        public abstract Boolean ConfirmCoolantVisualTestInColletMaintenance(Boolean bOk);
        public abstract Boolean AdvanceToRetighteningInColletMaintenance();
        public abstract Boolean GetColletMaintenanceRequirement(out Boolean bRequired);
        public abstract Boolean GetElapsedTimeSinceLastColletMaintenance(out UInt32 elapsedTime, out UInt32 lifeTime);
        /// <summary>
        /// Coolant draining has no step getter, only a start call and a result getter.
        /// </summary>
        public abstract Boolean BeginCoolantDraining();
        public abstract Boolean GetLastCoolantDrainingResult(out MaintenanceResult result);
        public abstract Boolean BeginCoolantFilterReplacement();
        public abstract Boolean GetCoolantFilterReplacementStep(out CoolantFilterReplacementStep step);
        public abstract Boolean GetLastCoolantFilterReplacementResult(out MaintenanceResult result);
        public abstract Boolean AdvanceToCoolantVisualTestInCoolantFilterReplacement();
        public abstract Boolean ConfirmCoolantVisualTestInCoolantFilterReplacement(Boolean bOk);
        public abstract Boolean BeginCoolantFlowCheck();
        public abstract Boolean GetCoolantFlowCheckStep(out CoolantFlowCheckStep step);
        public abstract Boolean GetLastCoolantFlowCheckResult(out MaintenanceResult result);
        public abstract Boolean ConfirmCoolantFlowCheck(Boolean bOk);
        public abstract Boolean GetCoolantTankFilterWorkTimeSinceReplacement(out UInt32 workTime, out UInt32 lifeTime);
        public abstract Boolean GetCoolantFilterLifeTime(out UInt32 sec);
        /// <summary>
        /// Pairs with GetCoolantFilterLifeTime in seconds; the coolant maintenance interval below
        /// uses the same get and set pattern.
        /// </summary>
        public abstract Boolean SetCoolantFilterLifeTime(UInt32 sec);
        public abstract Boolean GetWaterFlowBaseValue(out Int32 value);
        public abstract Boolean GetCoolantFilterMaintenanceRequirement(out Boolean bRequired);
        public abstract Boolean BeginCoolantReplacement();
        public abstract Boolean GetCoolantReplacementStep(out CoolantReplacementStep step);
        public abstract Boolean GetLastCoolantReplacementResult(out MaintenanceResult result);
        public abstract Boolean GetCoolantElapsedTimeSinceMaintenance(out UInt32 elapsedTime, out UInt32 lifeTime);
        public abstract Boolean GetCoolantMaintenanceInterval(out UInt32 sec);
        public abstract Boolean SetCoolantMaintenanceInterval(UInt32 sec);
        public abstract Boolean GetCoolantMaintenanceRequirement(out Boolean bRequired);
        public abstract Boolean GetBodyMaintenanceRequirement(out Boolean bRequired);

        /// <summary>
        /// Fixed to false at this level; because the override is not sealed, a subclass may still
        /// override it.
        /// </summary>
        public override Boolean IsDryModel
        {
            get { return false; }
        }
    }
}
