/*
 * Builds the rain-sensor view from its XAML and binds it to its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for RainSensorUserControl.xaml
    /// </summary>
    public partial class RainSensorUserControl : UserControl
    {
        public RainSensorUserControl()
        {
            InitializeComponent();
            // Binds through the static Instance rather than a new view model.
            DataContext = RainSensorViewModel.Instance;
        }
    }
}
