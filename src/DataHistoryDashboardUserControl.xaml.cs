/*
 * Builds the dashboard history view from its XAML and binds it to the dashboard view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for DataHistoryDashboardUserControl.xaml
    /// </summary>
    public partial class DataHistoryDashboardUserControl : UserControl
    {
        public DataHistoryDashboardUserControl()
        {
            InitializeComponent();
            // Binds through the static Instance, so no view model is created here.
            DataContext = DataHistoryDashboardViewModel.Instance;
        }
    }
}
