/*
 * Code-behind for a label control that exposes three string dependency properties, used to pass a
 * stocker number, a material id and a status image path into the control's XAML through bindings.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace VPDWX.Views
{
    public partial class MaterialLabelUserControl : UserControl
    {
        public MaterialLabelUserControl()
        {
            // Set before InitializeComponent so that the path starts as an empty string rather
            // than the registered default of null.
            MaterialStatusImagePath = string.Empty;
            InitializeComponent();
        }

        /// <summary>
        /// Each property is registered without metadata, so it defaults to null and has no change
        /// callback; WPF bindings call GetValue and SetValue directly, so logic added to the
        /// wrapper setters would not run for them.
        /// </summary>
        public static readonly DependencyProperty AdapterStockerNumberProperty =
            DependencyProperty.Register(nameof(AdapterStockerNumber), typeof(string), typeof(MaterialLabelUserControl));

        public string AdapterStockerNumber
        {
            get { return (string)GetValue(AdapterStockerNumberProperty); }
            set { SetValue(AdapterStockerNumberProperty, value); }
        }

        public static readonly DependencyProperty MaterialIdProperty =
            DependencyProperty.Register(nameof(MaterialId), typeof(string), typeof(MaterialLabelUserControl));

        public string MaterialId
        {
            get { return (string)GetValue(MaterialIdProperty); }
            set { SetValue(MaterialIdProperty, value); }
        }

        public static readonly DependencyProperty MaterialStatusImagePathProperty =
            DependencyProperty.Register(nameof(MaterialStatusImagePath), typeof(string), typeof(MaterialLabelUserControl));

        public string MaterialStatusImagePath
        {
            get { return (string)GetValue(MaterialStatusImagePathProperty); }
            set { SetValue(MaterialStatusImagePathProperty, value); }
        }
    }
}
