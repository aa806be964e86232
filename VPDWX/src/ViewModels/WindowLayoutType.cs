namespace VPDWX.ViewModels
{
    /// <summary>
    /// 画面全体のレイアウトを列挙型で定義しています。
    /// </summary>
    /// <para>各列挙値とレイアウトの対応は下記のとおりです。</para>
    /// <para><see cref="WindowLayoutType.Vertical"/>: 縦並びです(従来のレイアウト)</para>
    /// <para><see cref="WindowLayoutType.Horizontal"/>: 横並びレイアウトです。</para>
    public enum WindowLayoutType
    {
        // 加工情報縦並び(制御モードタブなし)
        Vertical,

        // 加工情報横並び(制御モードタブ追加)
        Horizontal,
    }
}
