/*
 * Adapts a shared wrapper singleton to the ControllerAPI contract for one machine model. Fixed
 * capacity values come from constants, while machine enumeration, naming, validation and
 * controller lifetime are passed straight to the wrapper. CreateController wraps the handle the
 * wrapper returns, and DeleteController unwraps that same handle to release it.
 */
namespace VPDWX.Models
{
    public class DWX53DCControlAPI : ControllerAPI
    {
        /// <summary>
        /// Every instance of this class uses the wrapper's single Instance, so all calls reach the
        /// same underlying object.
        /// </summary>
        private CYNEVIA.DWX53DC.CControlAPIWrapper _api = CYNEVIA.DWX53DC.CControlAPIWrapper.Instance;

        private const string MODEL_NAME = "DWX-53DC";
        private const int TOOL_TYPE_SIZE = 35;
        private const int SAME_TOOL_TYPE_SIZE = 3;
        private const int MILLINGBUR_STOCKER_SIZE = 16;
        private const int DISC_ADAPTER_STOCK_SIZE = 6;
        private const int STOCKER_NUMBER_OF_DUMMY_PIN = 16;

        public override string ModelName { get { return MODEL_NAME; } }
        public override int ToolTypeSize { get { return TOOL_TYPE_SIZE; } }
        public override int SameToolTypeSize { get { return SAME_TOOL_TYPE_SIZE; } }
        public override int MillingburStockerSize { get { return MILLINGBUR_STOCKER_SIZE; } }
        /// <summary>
        /// Zero means this model reports no cleaning-tool slots; TypeNumberOfCleaningTool likewise
        /// returns zero.
        /// </summary>
        public override int StockerNumberOfCleaningTool { get { return 0; } }
        public int StockerNumberOfDummyPin { get { return STOCKER_NUMBER_OF_DUMMY_PIN; } }
        public override int TypeNumberOfCleaningTool { get { return 0; } }
        public override int DiscAdapterStockerSize { get { return DISC_ADAPTER_STOCK_SIZE; } }

        public override bool IsLANSupport
        {
            get
            {
                return false;
            }
        }

        public DWX53DCControlAPI()
        {
        }

        public override bool GetSupportFileDirectoryPath(ref string path)
        {
            return _api.GetProductDirectoryPath(ref path);
        }

        public override int EnumMachines()
        {
            return _api.EnumMachines();
        }

        public override bool GetMachineName(int index, ref string name)
        {
            return _api.GetMachineName(index, ref name);
        }

        public override RemoteController CreateController(string name)
        {
            return new DWX53DCController(_api.CreateController(name));
        }

        public override bool DeleteController(RemoteController controller)
        {
            // A null controller counts as already deleted, so callers get true without the wrapper
            // being called.
            if (controller == null)
                return true;
            // The cast throws for any RemoteController that is not a DWX53DCController, so only
            // controllers from CreateController can be passed here.
            return _api.DeleteController(((DWX53DCController)controller)._controller);
        }

        public override bool IsValidMachineName(string machineName)
        {
            return _api.IsValidMachineName(machineName);
        }
    }
}
