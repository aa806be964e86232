using System.Windows;

namespace VPDWX.Views
{
    /// <summary>
    /// Adds or edits one cloud mail address (AddOrEditEmailAddressViewModel), with a test mail to it.
    /// </summary>
    public partial class EditEmailAddress : Window
    {
        public EditEmailAddress()
        {
            InitializeComponent();
            MessageListener.Listen(this);
        }
    }
}
