using System.Windows;
using System.Windows.Controls;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// The disc adapters' material names (VmMaterialEditWindow): choosing one puts its name in the
    /// edit box, Save renames it on the machine.
    /// </summary>
    public partial class MaterialEditWindow : Window
    {
        public MaterialEditWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            Loaded += (sender, e) => ((VmMaterialEditWindow)DataContext).Initialize();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (VmMaterialEditWindow)DataContext;
            if (viewModel.SelectedMaterial != null)
            {
                viewModel.SelectionChangedCommand.Execute();
            }
        }
    }
}
