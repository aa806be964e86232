/*
 * Builds the bur management window's stocker rows in code once the window has loaded. The view
 * model is initialized first, then one horizontal row per displayed stocker is added to the Slots
 * panel. Each row binds one-way to the view model's indexed collections at that row's index, so
 * the rows follow the view model with no further code here. The select and reset buttons share the
 * view model's commands and pass the row index as their parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using VPDWX.ViewModels;

namespace VPDWX.Views
{
    /// <summary>
    /// A machine's milling bur stockers (VmMillingburManageWindow), for both keys that open it: one
    /// row a stocker shown, with its tool number, the bur it holds on its wear colour, the bur's
    /// wear, and buttons to choose its bur and to reset its work time.
    /// </summary>
    public partial class MillingburManageWindow : Window
    {
        public MillingburManageWindow()
        {
            InitializeComponent();
            MessageListener.Listen(this);
            // Rows are built on Loaded, not in the constructor, because MessageListener sets
            // DataContext only after it has created the window.
            Loaded += (sender, e) => AddSlots((VmMillingburManageWindow)DataContext);
        }

        private void AddSlots(VmMillingburManageWindow viewModel)
        {
            viewModel.Initialize();
            for (int index = 0; index < viewModel.DisplayMillingburStockerSize; index++)
            {
                var wearColor = new SolidColorBrush();
                // A brush is not an element, so its Color needs BindingOperations.SetBinding with
                // an explicit Source; the third row, for example, binds WorkTimeColor[2].
                BindingOperations.SetBinding(wearColor, SolidColorBrush.ColorProperty, Bind(viewModel, $"WorkTimeColor[{index}]"));

                var number = new TextBlock { Width = 40, VerticalAlignment = VerticalAlignment.Center };
                number.SetBinding(TextBlock.TextProperty, Bind(viewModel, $"MillingBurPanelViewModel.StockerToolNumbers[{index}]"));
                var name = new TextBlock { Width = 200, Padding = new Thickness(4, 2, 4, 2), Background = wearColor };
                name.SetBinding(TextBlock.TextProperty, Bind(viewModel, $"DisplayMillingburNames[{index}]"));
                var wear = new TextBlock { Width = 140, Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
                wear.SetBinding(TextBlock.TextProperty, Bind(viewModel, $"WorkTimeStrings[{index}]"));
                wear.SetBinding(VisibilityProperty, Bind(viewModel, $"WorkTimeToolTipVisibilities[{index}]"));
                // The index is passed as text, so the first row's select and reset buttons both
                // send "0".
                var select = new Button { Content = "Select...", Padding = new Thickness(8, 0, 8, 0), Margin = new Thickness(0, 0, 8, 0), Command = viewModel.SelectMillingburCommand, CommandParameter = index.ToString() };
                select.SetBinding(IsEnabledProperty, Bind(viewModel, "IsEnabledToolSelection"));
                var reset = new Button { Content = "Reset work time", Padding = new Thickness(8, 0, 8, 0), Command = viewModel.ResetWorkTimeCommand, CommandParameter = index.ToString() };

                var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 2, 0, 2) };
                foreach (UIElement element in new UIElement[] { number, name, wear, select, reset })
                {
                    row.Children.Add(element);
                }
                Slots.Children.Add(row);
            }
        }

        /// <summary>
        /// With the view model as the explicit Source, a binding does not depend on each element's
        /// DataContext.
        /// </summary>
        private static Binding Bind(object source, string path)
        {
            return new Binding(path) { Source = source, Mode = BindingMode.OneWay };
        }
    }
}
