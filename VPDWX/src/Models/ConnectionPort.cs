/*
 * Connection port kinds; NONE is zero, USB 1 and LAN 2.
 */
namespace VPDWX.Models
{
    /// <summary>
    /// 接続ポートを定義した列挙型
    /// </summary>
    public enum ConnectionPort
    {
        NONE = 0,
        USB,
        LAN,
    }
}
