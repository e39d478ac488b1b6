/*
 * Loads the battery control's XAML and binds its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    public partial class BatteryViewUserControl : UserControl
    {
        public BatteryViewUserControl()
        {
            InitializeComponent();
            // Assigned after loading, so it overrides any DataContext set in XAML.
            this.DataContext = BatteryViewViewModel.Instance;
        }

    }
}
