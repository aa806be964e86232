using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// A machine's nickname (NicknameWindowViewModel), its cloud device name.
    /// </summary>
    public partial class NicknameWindow : Window
    {
        public NicknameWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }
    }
}
