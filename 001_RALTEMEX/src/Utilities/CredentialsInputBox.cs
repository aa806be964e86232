using System;
using System.Windows;
using System.Windows.Controls;

namespace RALTEMEX.Utilities
{
  /// <summary>
  /// Asks for a user name and password (for a proxy that wants credentials).
  /// Returns (OK pressed, user name, password).
  /// </summary>
  internal static class CredentialsInputBox
  {
    public static Tuple<bool, string, string> Show(string title, string message)
    {
      var user = new TextBox { Margin = new Thickness(0, 4, 0, 4) };
      var password = new PasswordBox { Margin = new Thickness(0, 4, 0, 4) };
      var ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(4) };
      var cancel = new Button { Content = "Cancel", IsCancel = true, Width = 80, Margin = new Thickness(4) };
      var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
      buttons.Children.Add(ok);
      buttons.Children.Add(cancel);
      var panel = new StackPanel { Margin = new Thickness(12) };
      panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
      panel.Children.Add(user);
      panel.Children.Add(password);
      panel.Children.Add(buttons);
      var window = new Window { Title = title, Content = panel, Width = 360, SizeToContent = SizeToContent.Height, WindowStartupLocation = WindowStartupLocation.CenterScreen };
      ok.Click += (sender, e) => window.DialogResult = true;
      bool accepted = window.ShowDialog() == true;
      return Tuple.Create(accepted, user.Text, password.Password);
    }
  }
}
