/*
 * Loads the parameters view and sets its data context to the singleton
 * DataHistoryParametersViewViewModel.Instance, which every copy of this control shares.
 */
namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;






   

    /// <summary>
    /// 交互逻辑DataHistoryParametersViewUserControl.xaml
    /// </summary>
    public partial class DataHistoryParametersViewUserControl : UserControl
    {
        public DataHistoryParametersViewUserControl()
        {
            InitializeComponent();
            DataContext = DataHistoryParametersViewViewModel.Instance;
        }
    }
}
