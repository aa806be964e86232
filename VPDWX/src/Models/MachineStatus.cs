/*
 * Holds one reading of a machine's state: connection, three cover flags, the milling flag, error
 * id, parameter and type, operation and pause status, tool number and spindle speed. All
 * properties are public and settable, so a reader fills them in after construction. Equals
 * compares all twelve of them by value, so a newly read status can be checked against the previous
 * one to see whether anything changed.
 */
namespace VPDWX.Models
{
    public class MachineStatus
    {
        /// <summary>
        /// A new instance has every flag false, every number zero and each enum at its zero value
        /// until the properties are set.
        /// </summary>
        public MachineStatus() { }
        /// <summary>
        /// 接続中フラグ
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// 加工区域カバー開閉フラグ
        /// </summary>
        public bool IsMillingAreaCoverOpen { get; set; }

        /// <summary>
        /// 工具区域カバー開閉フラグ
        /// </summary>
        public bool IsToolAreaCoverOpen { get; set; }

        /// <summary>
        /// アダプタ区域カバー開閉フラグ
        /// </summary>
        public bool IsAdapterAreaCoverOpen { get; set; }

        /// <summary>
        /// 加工中フラグ
        /// </summary>
        public bool IsMilling { get; set; }

        /// <summary>
        /// エラーID(最大値65535まで)
        /// </summary>
        /// <remarks>
        /// パソコンから機械へ読み出しることができるエラー番号。
        /// エラーが発生したならエラー番号は常に0より大きくなる。
        /// 読み出すたびに前回値との比較ができるように、エラー要因が消滅したら
        /// 再度0に戻すか特別な番号255を与える。
        /// </remarks>
        public ushort ErrorId { get; set; }

        /// <summary>
        /// エラーパラメータ
        /// </summary>
        /// <remarks>エラー発生時の位置を示すパラメータ</remarks>
        public ushort ErrorParam { get; set; }

        /// <summary>
        /// エラータイプ
        /// </summary>
        /// <remarks>表示形式と表示色(エラー分類)を示す</remarks>
        public ErrorType ErrorType { get; set; }

        /// <summary>
        /// 操作状態
        /// </summary>
        /// <remarks>機械の操作状態を示す</remarks>
        public OperationStatus OperationStatus { get; set; }

        /// <summary>
        /// 一時停止状態
        /// </summary>
        /// <remarks>加工実行と一時停止の関連を示す</remarks>
        public PauseStatus PauseStatus { get; set; }

        /// <summary>
        /// 工具番号
        /// </summary>
        /// <remarks>機械で使用している工具番号を示す</remarks>
        public uint ToolNumber { get; set; }

        /// <summary>
        /// 回転数
        /// </summary>
        /// <remarks>単位はRPM</remarks>
        public uint SpindleSpeed { get; set; }

        /// <summary>
        /// When obj is null or not a MachineStatus, the as cast yields null and the typed overload
        /// returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as MachineStatus);
        }

        /// <summary>
        /// The null check comes first so the property comparisons never read through a null
        /// argument. Any single differing property makes the result false, such as ErrorId 3
        /// against 255.
        /// </summary>
        bool Equals(MachineStatus machineStatus)
        {
            return  machineStatus != null &&
                    this.IsConnected == machineStatus.IsConnected &&
                    this.IsMillingAreaCoverOpen == machineStatus.IsMillingAreaCoverOpen &&
                    this.IsToolAreaCoverOpen == machineStatus.IsToolAreaCoverOpen &&
                    this.IsAdapterAreaCoverOpen == machineStatus.IsAdapterAreaCoverOpen &&
                    this.IsMilling == machineStatus.IsMilling &&
                    this.ErrorId == machineStatus.ErrorId &&
                    this.ErrorParam == machineStatus.ErrorParam &&
                    this.ErrorType == machineStatus.ErrorType &&
                    this.OperationStatus == machineStatus.OperationStatus &&
                    this.PauseStatus == machineStatus.PauseStatus &&
                    this.ToolNumber == machineStatus.ToolNumber &&
                    this.SpindleSpeed == machineStatus.SpindleSpeed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
