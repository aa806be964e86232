/*
 * Turns URLs in a TextBlock's text into clickable hyperlinks when the DetectUrls attached property
 * is true. Setting the property hooks DetectUrls to the TextBlock's Initialized event, so the scan
 * runs on the text present at initialization. DetectUrls cuts the text at each regex match into
 * plain Run inlines and Hyperlink inlines. CreateHyperlink gives each link hover-color handlers
 * and a RequestNavigate handler that starts a process for the URI. If building the inlines throws,
 * the original text is put back.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using VPDWX.Utilities.ColorDefinitions;

namespace VPDWX.Views
{
    public static class DetectUrlsTextBlockBehavior
    {
        /// <summary>
        /// Brushes are read once when the type initializes and are shared by every link this class
        /// creates.
        /// </summary>
        private static readonly SolidColorBrush _defaultColorBrush = HyperlinkColors.DefaultForgroundColorBrush;
        private static readonly SolidColorBrush _hoverColorBrush = HyperlinkColors.HoverForgroundColorBrush;

        // URLを含む文字列を判別するための正規表現
        private static readonly string _httpRegex = @"http(s)?://([\w-]+\.)+[\w-]+(/[A-Z0-9-.,_/?%&=]*)?";

        public static readonly DependencyProperty DetectUrlsProperty =
              DependencyProperty.RegisterAttached("DetectUrls", typeof(bool), typeof(DetectUrlsTextBlockBehavior), new UIPropertyMetadata(false, DetectUrlsChanged));

        [System.Windows.AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static Boolean GetDetectUrls(DependencyObject obj) => (Boolean)PassThroughNonNull(obj).GetValue(DetectUrlsProperty);

        [System.Windows.AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static void SetDetectUrls(DependencyObject obj, Boolean value) => PassThroughNonNull(obj).SetValue(DetectUrlsProperty, value);

        /// <summary>
        /// 添付プロパティ登録 / 解除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void DetectUrlsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (textBlock != null)
            {
                // Removing first means setting true twice still attaches one handler, and setting
                // false leaves none; elements that are not TextBlocks are ignored.
                textBlock.Initialized -= DetectUrls;
                if ((Boolean)e.NewValue)
                {
                    textBlock.Initialized += DetectUrls;
                }
            }
        }

        /// <summary>
        /// URLをリンク化する
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void DetectUrls(Object obj, EventArgs e)
        {
            TextBlock textBlock = obj as TextBlock;
            string text = textBlock.Text;

            // nullチェック
            if (textBlock == null || text == null)
            {
                return;
            }

            // 文字列検索オブジェクトを作成
            Regex regex = new Regex(_httpRegex, RegexOptions.IgnoreCase);

            // 正規表現にマッチする文字列を取得
            var matches = regex.Matches(text);

            // マッチする文字列が存在しない場合は何もしない
            if (matches.Count <= 0)
            {
                // Text without any URL is left as it was.
                return;
            }

            // TextBlockの文字列をクリア
            textBlock.Text = null;
            // Clearing Text and Inlines leaves the runs and links built below as the only content.
            textBlock.Inlines.Clear();

            // Index just past the previous match, where the next plain segment begins.
            int urlPosition = 0;

            // Any exception here, such as new Uri rejecting a matched string, goes to the catch,
            // where setting Text replaces any partial inlines with the original text.
            try
            {
                foreach (Match match in matches)
                {
                    int httpStrPosition = match.Index; // マッチした文字列の位置を保持
                    int length = match.Length; // マッチした文字列の長さを保持
                    string urlString = match.Value;

                    // 直前のRun文字列がある場合追加する。
                    if (urlPosition < httpStrPosition)
                    {
                        // Example: previous match ended at 2 and this one has Index 6 and Length
                        // 10, so a Run of characters 2 to 5 is added and urlPosition becomes 16.
                        string normalStr = text.Substring(urlPosition, httpStrPosition - urlPosition);
                        textBlock.Inlines.Add(new Run(normalStr));
                    }

                    // ハイパーリンクを作成
                    Hyperlink link = CreateHyperlink(urlString);

                    textBlock.Inlines.Add(link);

                    urlPosition = httpStrPosition + length;
                }

                // 残り文字列があるかをチェック
                string remainString = text.Substring(urlPosition);
                if (!string.IsNullOrEmpty(remainString))
                {
                    textBlock.Inlines.Add(new Run(remainString));
                }
            }
            catch
            {
                // リンク化に失敗した場合は、標準のテキストで表示します。(フェイルセーフ）
                textBlock.Text = text;
            }
        }
        /// <summary>
        /// ハイパーリンクを作成する
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        private static Hyperlink CreateHyperlink(string uri)
        {
            // The matched string becomes NavigateUri; a string that is not a valid absolute URI
            // throws here.
            Hyperlink link = new Hyperlink() { NavigateUri = new System.Uri(uri) };
            link.Foreground = _defaultColorBrush;

            // 下線非表示
            link.TextDecorations = null;


            // OpenUrl is what opens the link when it is clicked; the hover handlers swap between
            // the two shared brushes.
            link.RequestNavigate += OpenUrl;
            link.MouseEnter += ChangeHyperlinkHoverColor;
            link.MouseLeave += ChangeHyperlinkDefaultColor;
            // The link shows the matched text exactly as written.
            link.Inlines.Add(new Run(uri));

            return link;
        }

        /// <summary>
        /// リンクを開く
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OpenUrl(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Handled is set only when the process starts; any failure is swallowed so a click
                // never throws.
                System.Diagnostics.Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch
            {
                // なにもしない
            }
        }

        /// <summary>
        /// リンクのForegroundColorをハイパーリンクの色に変更する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ChangeHyperlinkHoverColor(object sender, MouseEventArgs e)
        {
            // Senders that are not Hyperlinks are ignored.
            if (!(sender is Hyperlink link))
            {
                return;
            }

            link.Foreground = _hoverColorBrush;
        }

        /// <summary>
        /// リンクのForegroundColorを文字色に変更する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ChangeHyperlinkDefaultColor(object sender, MouseEventArgs e)
        {
            if (!(sender is Hyperlink link))
            {
                return;
            }

            link.Foreground = _defaultColorBrush;
        }

        /// <summary>
        /// Nullチェック
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static DependencyObject PassThroughNonNull(DependencyObject obj)
        {
            // Shared by GetDetectUrls and SetDetectUrls so a null target raises
            // ArgumentNullException before GetValue or SetValue runs.
            if (obj is null)
            {
                throw new ArgumentNullException("obj");
            }
            return obj;
        }
    }
}
