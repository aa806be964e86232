using System.Windows;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The coolant filter life and coolant replacement interval ("setCoolantReplacement",
    /// VmCoolantReplacementSetting), read from the machine when the window opens and set on OK.
    /// </summary>
    public partial class CoolantReplacementSettingWindow : Window
    {
        public CoolantReplacementSettingWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => (DataContext as VmCoolantReplacementSetting)?.Initialize();
        }
    }
}
