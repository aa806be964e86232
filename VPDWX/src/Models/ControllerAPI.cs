namespace VPDWX.Models
{
    /// <summary>
    /// One model's controller library: its sizes, the machines of that model attached to this
    /// computer, and the opening and closing of their controllers.
    /// </summary>
    public abstract class ControllerAPI
    {
        public abstract string ModelName { get; }
        public abstract int ToolTypeSize { get; }
        public abstract int SameToolTypeSize { get; }
        public abstract int MillingburStockerSize { get; }
        public abstract int StockerNumberOfCleaningTool { get; }
        public abstract int TypeNumberOfCleaningTool { get; }
        public abstract int DiscAdapterStockerSize { get; }
        public abstract bool IsLANSupport { get; }

        public abstract bool GetSupportFileDirectoryPath(ref string path);

        /// <summary>
        /// Lists the attached machines of this model and returns their number; GetMachineName
        /// then reads them by index from 0.
        /// </summary>
        public abstract int EnumMachines();

        public abstract bool GetMachineName(int index, ref string name);

        /// <summary>
        /// Opens the named machine ("Simulator" opens a simulated one).
        /// </summary>
        public abstract RemoteController CreateController(string name);

        public abstract bool DeleteController(RemoteController controller);

        public abstract bool IsValidMachineName(string machineName);
    }
}
