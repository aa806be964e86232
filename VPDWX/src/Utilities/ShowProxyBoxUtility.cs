/*
 * Shows the custom proxy dialog and passes back its accepted flag, user name and password as one
 * tuple.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfCustomMessageBox;

namespace VPDWX.Utilities
{
    public static class ShowProxyBoxUtility
    {
        public static Tuple<bool, string, string> Show(string messge, string caption)
        {
            return CustomProxyBox.Show(messge, caption);
        }
    }
}
