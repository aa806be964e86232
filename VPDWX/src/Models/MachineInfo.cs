namespace VPDWX.Models
{
    /// <summary>
    /// マシから入手できる製品名やシリアルナンバーなどの情報
    /// </summary>
    public class MachineInfo
    {
        /// <summary>
        /// マシン製品名
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// マシンシリアルナンバー
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// DListerプリンター名
        /// </summary>
        public string PrinterName { get; set; }
        
        /// <summary>
        /// DWIndexを有効化しているか？
        /// </summary>
        public bool IsEnabledDWINDEX { get; set; }
    }
}
