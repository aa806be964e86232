namespace VPDWX.Models
{
    /// <summary>
    /// A job in the machine's queue as the controller reads it (GetProcessingJobInfo).
    /// </summary>
    public class JobInfo
    {
        public uint JobID { get; set; }
        public JobState JobState { get; set; }
        public string JobName { get; set; } = string.Empty;
        public uint RemainingSec { get; set; }
        public uint EstimatedSec { get; set; }
        /// <summary>
        /// The disc adapters the job mills from; left null by models without a disc changer.
        /// </summary>
        public int[] AdapterIds { get; set; }
    }
}
