/*
 * Communication states; NONE is -1, so a default zero reads as OFFLINE.
 */
namespace VPDWX.Models
{
    /// <summary>
    /// 通信状態を示す列挙型
    /// </summary>
    public enum ConnectingState
    {
        NONE = -1,
        OFFLINE = 0,
        CONNECTABLE = 1,
        BLOCKING = 2,
        CONNECTING = 3
    }
}
