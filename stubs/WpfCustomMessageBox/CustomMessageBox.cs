// Stand-in for the WpfCustomMessageBox library (not served): the message box that ShowMessageUtility
// shows (printer name, summary and message under one caption) through System.Windows.MessageBox,
// and the proxy credentials box of ShowProxyBoxUtility as a plain WPF window.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfCustomMessageBox
{
    public static class CustomMessageBox
    {
        /// <summary>Shows the non-empty texts one paragraph each; a null owner shows the box unowned.</summary>
        public static MessageBoxResult Show(Window owner, string printerName, string dialogSummary, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            var text = string.Join(Environment.NewLine + Environment.NewLine,
                new[] { printerName, dialogSummary, messageBoxText }.Where(part => !string.IsNullOrEmpty(part)));
            return owner == null
                ? MessageBox.Show(text, caption, button, icon)
                : MessageBox.Show(owner, text, caption, button, icon);
        }
    }

    public static class CustomProxyBox
    {
        /// <summary>Asks for the proxy's user name and password: (OK pressed, user name, password).</summary>
        public static Tuple<bool, string, string> Show(string messageBoxText, string caption)
        {
            var userName = new TextBox();
            var password = new PasswordBox { Margin = new Thickness(0, 6, 0, 6) };
            var okButton = new Button { Content = "OK", IsDefault = true, MinWidth = 75 };
            var cancelButton = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(6, 0, 0, 0) };
            var form = new Grid { Margin = new Thickness(12) };
            form.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            form.ColumnDefinitions.Add(new ColumnDefinition());
            AddRow(form, null, new TextBlock { Text = messageBoxText, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 6) });
            AddRow(form, "User name", userName);
            AddRow(form, "Password", password);
            AddRow(form, null, new WrapPanel { HorizontalAlignment = HorizontalAlignment.Right, Children = { okButton, cancelButton } });
            var window = new Window { Title = caption, Content = form, Width = 400, SizeToContent = SizeToContent.Height, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            okButton.Click += (sender, e) => window.DialogResult = true;
            var accepted = window.ShowDialog() == true;
            return Tuple.Create(accepted, userName.Text, password.Password);
        }

        /// <summary>Adds a row: a label and its field, or (with no label) an element across both columns.</summary>
        private static void AddRow(Grid grid, string label, UIElement element)
        {
            var row = grid.RowDefinitions.Count;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            if (label != null)
            {
                var text = new TextBlock { Text = label, Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
                grid.Children.Add(text);
                Grid.SetRow(text, row);
            }
            grid.Children.Add(element);
            Grid.SetRow(element, row);
            Grid.SetColumn(element, label == null ? 0 : 1);
            Grid.SetColumnSpan(element, label == null ? 2 : 1);
        }
    }
}
