using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// The cleaning tool's life time in hours and minutes ("cleaningToolSetting",
    /// CleaningToolSettingViewModel).
    /// </summary>
    public partial class CleaningToolSettingWindow : Window
    {
        public CleaningToolSettingWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }
    }
}
