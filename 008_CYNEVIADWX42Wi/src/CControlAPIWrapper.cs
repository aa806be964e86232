using NativeControllers;

namespace CYNEVIA.DWX42Wi
{
    /// <summary>
    /// Entry point of the 42Wi controller library: lists the attached machines of this model and
    /// opens and closes their controllers. One instance serves the whole process.
    /// </summary>
    public unsafe class CControlAPIWrapper
    {
        private const string MODEL_NAME = "DWX-42Wi";

        public static CControlAPIWrapper Instance { get; } = new CControlAPIWrapper();

        private CControlAPIWrapper()
        {
        }

        public bool GetSupportFileDirectoryPath(ref string path) => SimulatedMachine.Folder(MODEL_NAME, "Support", ref path);

        public int EnumMachines() => SimulatedMachine.Names(MODEL_NAME).Length;

        public bool GetMachineName(int index, ref string name) => SimulatedMachine.Name(MODEL_NAME, index, ref name);

        /// <summary>
        /// Opens the named machine; null when no machine of that name is attached.
        /// </summary>
        public CControllerWrapper CreateController(string name)
        {
            var native = SimulatedMachine.Open<IDWX42WiController>(MODEL_NAME, name);
            return native == null ? null : new CControllerWrapper(native);
        }

        public bool DeleteController(CControllerWrapper controller)
        {
            if (controller == null || !SimulatedMachine.Close(controller.pController))
                return false;
            controller.pController = null;
            return true;
        }

        public bool IsValidMachineName(string machineName) => SimulatedMachine.IsAttached(MODEL_NAME, machineName);
    }
}
