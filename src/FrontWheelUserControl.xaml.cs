/*
 * Builds the front-wheel view from its XAML and binds it to its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for FrontWheelUserControl.xaml
    /// </summary>
    public partial class FrontWheelUserControl : UserControl
    {
        public FrontWheelUserControl()
        {
            InitializeComponent();
            // Binds through the static Instance rather than a new view model.
            DataContext = FrontWheelViewModel.Instance;
        }
    }
}
