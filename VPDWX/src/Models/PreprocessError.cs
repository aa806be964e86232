namespace VPDWX.Models
{
    /// <summary>
    /// Preprocessing error codes 0 to 7, where NONE (0) means no error.
    /// </summary>
    public enum PreprocessError
    {
        NONE = 0,
        UNKNOWN = 1,
        FILE_OPEN = 2,
        OUTPUT_FILE = 3,
        CONNECTION = 4,
        MACHINE_ERROR = 5,
        ADAPTER_NOT_FOUND = 6,
        COVER_OPEN = 7,
    }
}
