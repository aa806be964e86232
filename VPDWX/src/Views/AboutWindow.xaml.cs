using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The program's version and the selected machine (VmAboutWindow), with the terms of use and
    /// the license information.
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => (DataContext as VmAboutWindow)?.Initialize();
        }
    }
}
