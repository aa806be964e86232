namespace VPDWX.ViewModels
{
    /// <summary>
    /// MainWindowViewModel用のPanel部のレイアウトの種類を定義した列挙型。
    /// </summary>
    public enum PanelLayoutType
    {
        // DWX-52D 前提のレイアウト
        DWX52D,

        // DWX-52D(C) 前提のレイアウト
        DWX52DC,

        // DWX-42W 前提のレイアウト
        DWX42W,

        // DWX-42W(i) 前提のレイアウト
        DWX42Wi,

        // DWX-53D(C) 前提のレイアウト
        DWX53DC
    }
}
