/*
 * Output error codes numbered 0 to 19, where None (0) means no error; members 0 to 17 line up by
 * position with OutputFileErrorType.
 */
namespace VPDWX.Models
{
    /// <summary>
    /// 出力エラーの種別を表す列挙型（デバイスAPI 2.0対応）
    /// </summary>
    public enum OutputError
    {
        None = 0,
        NoFilePath = 1,
        LongFileName = 2,
        FileNotFound = 3,
        EmptyFile = 4,
        OutputFunctionIsInUse = 5,
        TemporaryFileCreationFailed = 6,
        AdapterIdCountExceeded = 7,
        AutomaticCorrectionNotPerformed = 8,
        DiscChangerRunInNotPerformed = 9,
        BusyInCancelingOperation = 10,
        MachineConnectionFailed = 11,
        DifferentMillingCommandsMixed = 12,
        ToolStockerNumberUsedForITC = 13,
        InvalidToolStockerNumber = 14,
        InsufficientMemory = 15,
        AdapterScanFailed = 16,
        AdapterNotFound = 17,
        /// <summary>
        /// OutputFileErrorType has UNKNOWN at 18, so a plain integer cast between the two types
        /// matches names only up to 17.
        /// </summary>
        FileOpenFailed = 18,
        Unknown = 19,
    }
}
