namespace VPDWX.Models
{
    /// <summary>
    /// Selects which of three CPUs is targeted: MAIN 0, CHANGER 1, SPINDLE 2.
    /// </summary>
    public enum TargetCPU
    {
        MAIN = 0,
        CHANGER = 1,
        SPINDLE = 2
    }
}
