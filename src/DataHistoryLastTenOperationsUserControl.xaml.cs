/*
 * Builds the history view of the last ten operations from its XAML and binds its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for DataHistoryLastTenOperationsUserControl.xaml
    /// </summary>
    public partial class DataHistoryLastTenOperationsUserControl : UserControl
    {
        public DataHistoryLastTenOperationsUserControl()
        {
            InitializeComponent();
            // The static Instance is used rather than a new view model.
            DataContext = DataHistoryLastTenOperationsViewModel.Instance;
        }
    }
}
