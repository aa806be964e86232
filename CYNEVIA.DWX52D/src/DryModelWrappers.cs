using System.Linq;
using NativeControllers;

// The calls of the three dry models' libraries (52D, 52DC, 52DCi) that the others lack (those all six
// models share stand in CYNEVIA.DWX42W/src/ControllerWrappers.cs): CYNEVIA.DWX52D builds this
// file as it is, while BrivaVo.DWX52DC and CYNEVIA.DWX52DCi link it in and define DWX52DC or
// DWX52DCi, which picks their namespace and adds the members of a disc changer model.
#if DWX52DC
namespace BrivaVo.DWX52DC
#elif DWX52DCi
namespace CYNEVIA.DWX52DCi
#else
namespace CYNEVIA.DWX52D
#endif
{
    /// <summary>
    /// The dry models' own calls, each handed to the native controller that pController holds.
    /// </summary>
    public unsafe partial class CControllerWrapper
    {
        #region Sequences

        public bool BeginOpenCollet() => Machine.Begin(SeqID.OPEN_COLLET);

        public bool GetLastOpenColletResult(ref SeqResult result) => Machine.Result(SeqID.OPEN_COLLET, ref result);

        public bool BeginCloseCollet() => Machine.Begin(SeqID.CLOSE_COLLET);

        public bool GetLastCloseColletResult(ref SeqResult result) => Machine.Result(SeqID.CLOSE_COLLET, ref result);

        #endregion

        #region Tools and stockers

        public bool TurnOnDustCollector(bool bOn) => Machine.Set("DustCollectorState", bOn);

        public bool GetDustCollectorState(ref bool bOn) => Machine.Get("DustCollectorState", ref bOn);

        #endregion

#if DWX52DC || DWX52DCi
        #region Disc changer and data buffering

        public bool GetDataBufferingState(ref bool bBuffering) => Machine.Get("DataBufferingState", ref bBuffering);

        public bool SetEnableDataBuffering(bool bEnable) => Machine.Set("EnableDataBuffering", bEnable ? DataBufferingEnableState.ENABLE_BIT : 0);

        /// <summary>
        /// No bit is set until buffering is enabled.
        /// </summary>
        public bool GetEnableDataBuffering(ref DataBufferingEnableState state)
        {
            state = 0;
            return Machine.Get("EnableDataBuffering", ref state);
        }

        public bool SetEnableDiscChanger(bool bEnable) => Machine.Set("EnableDiscChanger", bEnable);

        public bool GetEnableDiscChanger(ref bool bEnable) => Machine.Get("EnableDiscChanger", ref bEnable);

        /// <summary>
        /// The stocker (from 1) that the adapter in the main clamp came from; 0 while none is clamped.
        /// </summary>
        public bool GetCurrentDiscAdapterStockerNumber(ref uint number) => Machine.Get("CurrentDiscAdapterStockerNumber", ref number);

        /// <summary>
        /// The main clamp's adapter id, then one a stocker; "-" where there is no adapter. The
        /// simulated changer holds adapter A in its first stocker, B in its second and so on, and
        /// none in its main clamp: their ids are "-" until a check of the adapters has read them.
        /// </summary>
        public bool GetDiscAdapterMagazineStatus(out string[] adapterIds)
        {
            bool read = Machine.Succeeded(SeqID.CHECK_DISC_ADAPTER);
            adapterIds = Enumerable.Range(0, DISC_ADAPTER_STOCK_SIZE + 1).Select(slot => read && slot > 0 ? ((char)('A' + slot - 1)).ToString() : "-").ToArray();
            return true;
        }

        public bool GetDiscAdapterStockerJobStatus(out DiscJobStatus[] status)
        {
            status = new DiscJobStatus[DISC_ADAPTER_STOCK_SIZE];
            return Machine.Get("DiscAdapterStockerJobStatus", ref status);
        }

        public bool SetDiscAdapterName(string ID, string name) => Machine.Set("DiscAdapterName" + ID, name);

        public bool GetDiscAdapterName(string ID, ref string name) => Machine.Get("DiscAdapterName" + ID, ref name);

        public bool BeginCheckDiscAdapter(string adapterId) => Machine.Begin(SeqID.CHECK_DISC_ADAPTER);

        public bool GetLastCheckDiscAdapterResult(ref SeqResult result) => Machine.Result(SeqID.CHECK_DISC_ADAPTER, ref result);

        /// <summary>
        /// While the release is required, the machine walks it on its own: it waits at REQUIRED
        /// until the program starts it and at the stocker check until the program advances it; it
        /// has no cover, button or traverser to wait for at the other steps.
        /// </summary>
        public bool StartEmergencyAdapterRelease() => Machine.Proceed(SimulatedMachine.AdapterRelease, EmergencyAdapterReleaseState.REQUIRED);

        public bool AdvanceEmergencyAdapterRelease() => Machine.Proceed(SimulatedMachine.AdapterRelease, EmergencyAdapterReleaseState.STEP1_CHECK_STOCKER);

        public bool GetEmergencyAdapterReleaseState(ref EmergencyAdapterReleaseState state) => Machine.Release(SimulatedMachine.AdapterRelease, ref state, EmergencyAdapterReleaseState.REQUIRED, EmergencyAdapterReleaseState.STEP1_CHECK_STOCKER);

        #endregion
#else
        #region DWX-52D only

        public bool GetFirmwareVersion(ref string version) => Machine.Get("FirmwareVersion", ref version);

        public bool GetSystemSwitch(ref uint sw) => Machine.Get("SystemSwitch", ref sw);

        public bool SetEnableCleaningDiscAdapter(bool enable) => Machine.Set("EnableCleaningDiscAdapter", enable);

        public bool GetEnableCleaningDiscAdapter(ref bool enable) => Machine.Get("EnableCleaningDiscAdapter", ref enable);

        #endregion
#endif
    }
}
