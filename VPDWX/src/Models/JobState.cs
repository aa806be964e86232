namespace VPDWX.Models
{
    /// <summary>
    /// Job states with fixed numbers 0 to 10; the explicit values keep each name's integer stable
    /// if members are reordered.
    /// </summary>
    public enum JobState
    {
        INITIAL = 0,
        PREPROCESSING = 1,
        PREPROCESSED = 2,
        OUTPUTTING = 3,
        OUTPUTTED = 4,
        MILLING = 5,
        COMPLETE = 6,
        SKIPPED = 7,
        CANCELED = 8,
        OUTPUT_FAILED = 9,
        UNKNOWN = 10,
    }
}
