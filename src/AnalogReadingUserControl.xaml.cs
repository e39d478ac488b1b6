/*
 * Code-behind for a WPF user control that builds its XAML content, then points its data bindings
 * at the analog reading view model.
 */
namespace ZALVEFEN {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;


    /// <summary>
    /// Interaction logic for AnalogReadingUserControl.xaml
    /// </summary>
    public partial class AnalogReadingUserControl : UserControl {

        public AnalogReadingUserControl() {
            InitializeComponent();
            // Bindings in the XAML that set no source of their own resolve against this object.
            this.DataContext = AnalogReadingViewModel.Instance;
        }

    }
}
