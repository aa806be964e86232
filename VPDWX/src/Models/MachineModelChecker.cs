namespace VPDWX.Models
{
    /// <summary>
    /// Tells the machine families apart by their model classes.
    /// </summary>
    public static class MachineModelChecker
    {
        public static bool IsWetModelMachine(MillingMachine machine) => machine is WetModelMillingMachine;

        public static bool IsDiscChangerDryModelMachine(MillingMachine machine) => machine is DiscChangerDryModelMillingMachine;
    }
}
