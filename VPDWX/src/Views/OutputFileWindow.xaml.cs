using System;
using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The milling files to output to a machine (VmOutputFileWindow): its list, which opens on the
    /// file dialog when it comes empty, takes dropped files, and is output in its order.
    /// </summary>
    public partial class OutputFileWindow : Window
    {
        public OutputFileWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }

        private void OnContentRendered(object sender, EventArgs e)
        {
            (DataContext as VmOutputFileWindow)?.Initialize();
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            (DataContext as VmOutputFileWindow)?.FileDropCommand.Execute(e);
        }
    }
}
