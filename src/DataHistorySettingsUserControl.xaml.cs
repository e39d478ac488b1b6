/*
 * Loads the settings view and binds it to the singleton DataHistorySettingsViewModel.Instance,
 * which every copy of this control shares.
 */
namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;






 

    /// <summary>
    /// 交互逻辑DataHistorySettingsUserControl.xaml
    /// </summary>
    public partial class DataHistorySettingsUserControl : UserControl
    {
        public DataHistorySettingsUserControl()
        {
            InitializeComponent();
            DataContext = DataHistorySettingsViewModel.Instance;
        }

      
    }
}
