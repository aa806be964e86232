using System;
using System.Windows;
using VPDWX.Common;

namespace VPDWX.Views
{
    /// <summary>
    /// For the maintenance windows whose view model runs the machine's work: the close box takes
    /// the view model's CloseWindow (the Cancel button's path, with its confirmation), and the
    /// window closes only when the view model asks it to (RequiredCloseWindow).
    /// </summary>
    internal static class CloseBox
    {
        public static void Cancels(Window window, ViewModelBase viewModel, Action closeWindow)
        {
            window.Closing += (sender, e) =>
            {
                if (!viewModel.RequiredCloseWindow)
                {
                    e.Cancel = true;
                    closeWindow();
                }
            };
        }
    }
}
