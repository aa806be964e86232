using NativeControllers;

// The 42W's entry point; CYNEVIA.DWX42Wi links this file in and defines DWX42Wi, which picks its
// namespace, model and native controller.
#if DWX42Wi
namespace CYNEVIA.DWX42Wi
#else
namespace CYNEVIA.DWX42W
#endif
{
    /// <summary>
    /// Entry point of the model's controller library: lists the attached machines of this model and
    /// opens and closes their controllers. One instance serves the whole process.
    /// </summary>
    public unsafe class CControlAPIWrapper
    {
#if DWX42Wi
        private const string MODEL_NAME = "DWX-42Wi";
        private static IDWX42WiController* Open(string name) => SimulatedMachine.Open<IDWX42WiController>(MODEL_NAME, name);
#else
        private const string MODEL_NAME = "DWX-42W";
        private static IDWX42WController* Open(string name) => SimulatedMachine.Open<IDWX42WController>(MODEL_NAME, name);
#endif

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
            var native = Open(name);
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
