using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// BooleanをVisibilityに変換するConverterを実装するクラス
    /// </summary>
    public sealed class BooleanToHiddenVisibleConverter : BooleanConverterT<Visibility>
    {
        /// <summary>
        /// BooleanをVisibilityに変換するConverterを生成する (Hidden/Visible)
        /// </summary>
        public BooleanToHiddenVisibleConverter()
            : base(Visibility.Hidden, Visibility.Visible)
        { }
    }

    /// <summary>
    /// BooleanをVisibilityに変換するConverterを実装するクラス
    /// </summary>
    public sealed class BooleanToVisibleCollapsedConverter : BooleanConverterT<Visibility>
    {
        /// <summary>
        /// BooleanをVisibilityに変換するConverterを生成する (Visible/Collapsed)
        /// </summary>
        public BooleanToVisibleCollapsedConverter()
            : base(Visibility.Visible, Visibility.Collapsed)
        { }
    }

    /// <summary>
    /// BooleanをVisibilityに変換するConverterを実装するクラス
    /// </summary>
    public sealed class BooleanToVisibleHiddenConverter : BooleanConverterT<Visibility>
    {
        /// <summary>
        /// BooleanをVisibilityに変換するConverterを生成する (Visible/Hidden)
        /// </summary>
        public BooleanToVisibleHiddenConverter()
            : base(Visibility.Visible, Visibility.Hidden)
        { }
    }
}
