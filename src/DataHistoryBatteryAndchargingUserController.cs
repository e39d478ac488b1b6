using System.Windows.Controls;
using GalaSoft.MvvmLight;
using LiveCharts.Wpf;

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
            // Binds to the static DataHistoryBatteryAndChargingViewModel.Instance rather than
            // creating a new view model per control.
            DataContext = DataHistoryBatteryAndChargingViewModel.Instance;
        }
    }
}
