using System.Windows;

namespace VPDWX
{
    /// <summary>
    /// The program's start.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Whether one slot shows a simulated machine instead of a chosen one.
        /// </summary>
        public static bool IsEnableSimulate { get; set; }

        /// <summary>
        /// The model name of the simulated machine, e.g. "DWX-53DC".
        /// </summary>
        public static string SimulateModel { get; set; } = string.Empty;

        /// <summary>
        /// The slot (0 to 3) the simulated machine takes.
        /// </summary>
        public static int SimulateModelIndex { get; set; }

        /// <summary>
        /// Set while the program shuts down, so no more messages are shown.
        /// </summary>
        public static bool IsTerminating { get; set; }
    }
}
