/*
 * Builds the battery-and-charging history view from its XAML and binds it to that view's view
 * model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for DataHistoryBatteryAndChargingUserControl.xaml
    /// </summary>
    public partial class DataHistoryBatteryAndChargingUserControl : UserControl
    {
        public DataHistoryBatteryAndChargingUserControl()
        {
            InitializeComponent();
            // Takes the static Instance rather than constructing a new view model.
            DataContext = DataHistoryBatteryAndChargingViewModel.Instance;
        }
    }
}
