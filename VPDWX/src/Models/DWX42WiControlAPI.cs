using CYNEVIA.DWX42Wi;

namespace VPDWX.Models
{
    /// <summary>
    /// Abstract class for pushing to the controller API. 
    /// </summary>
    public class DWX42WiControlAPI : ControllerAPI
    {
        private const string MODEL_NAME = "DWX-42Wi";
        private const int TOOL_TYPE_SIZE = 20;
        private const int SAME_TOOL_TYPE_SIZE = 3;
        private const int MILLINGBUR_STOCKER_SIZE = 7;
        private const int STOCKER_NUMBER_OF_DUMMY_PIN = 7;

        /// <summary>
        /// Shared singleton wrapper: every instance of this class talks to the same native API.
        /// </summary>
        private CControlAPIWrapper _api = CControlAPIWrapper.Instance;

        public override string ModelName
        {
            get { return MODEL_NAME; }
        }

        public override int ToolTypeSize
        {
            get { return TOOL_TYPE_SIZE; }
        }

        public override int SameToolTypeSize
        {
            get { return SAME_TOOL_TYPE_SIZE; }
        }

        public override int MillingburStockerSize
        {
            get { return MILLINGBUR_STOCKER_SIZE; }
        }

        public override int StockerNumberOfCleaningTool
        {
            // This model has no cleaning tool stocker, so the count and type count are both 0.
            get { return 0; }
        }

        public int StockerNumberOfDummyPin
        {
            get { return STOCKER_NUMBER_OF_DUMMY_PIN; }
        }

        public override int TypeNumberOfCleaningTool
        {
            get { return 0; }
        }

        /// <summary>
        /// Not available for this model.
        /// </summary>
        public override int DiscAdapterStockerSize
        {
            get { return 0; }
        }

        /// <summary>
        /// Use LAN on this model.
        /// </summary>
        public override bool IsLANSupport
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Obtain the model-specific data storage folder path.
        /// </summary>
        /// <param name="path">path</param>
        public override bool GetSupportFileDirectoryPath(ref string path)
        {
            return _api.GetSupportFileDirectoryPath(ref path);
        }

        /// <summary>
        /// Enumerate the machines of this model.
        /// </summary>
        /// <returns>Returns the number of machines that can currently be connected. Returns 0 if none are installed.</returns>
        public override int EnumMachines()
        {
            return _api.EnumMachines();
        }

        /// <summary>
        /// Obtain the name of the machine that can be controlled (the name of the printer that has been installed).
        /// </summary>
        /// <param name="index">0- based index number.</param>
        public override bool GetMachineName(int index, ref string name)
        {
            return _api.GetMachineName(index, ref name);
        }

        /// <summary>
        /// Instantiate a remote controller.
        /// </summary>
        /// <param name="name">Machine Name.</param>
        /// <returns>RemoteController 派生クラスのインスタンスを返却します。</returns>
        public override RemoteController CreateController(string name)
        {
            // Wraps the native controller so DeleteController can later unwrap it; the name must
            // be an installed printer name.
            return new DWX42WiController(_api.CreateController(name));
        }

        /// <summary>
        /// Delete Remote Controller instance.
        /// </summary>
        /// <param name="controller">Instance of Remote Controller object to be deleted.</param>
        /// <returns></returns>
        public override bool DeleteController(RemoteController controller)
        {
            // Deleting null is treated as success so callers can delete unconditionally.
            if (controller == null)
                return true;
            // The cast throws if the controller was created by a different model's API.
            return _api.DeleteController(((DWX42WiController)controller)._controller);
        }

        /// <summary>
        /// Check if the string specified as the machine name format is input or not.
        /// </summary>
        /// <param name="machineName">String to be determined.</param>
        /// <returns>true if records found, false otherwise.</returns>
        public override bool IsValidMachineName(string machineName)
        {
            return _api.IsValidMachineName(machineName);
        }
    }
}
