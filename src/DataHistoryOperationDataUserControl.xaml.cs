/*
 * Loads this data history view and binds it to the shared singleton
 * DataHistoryOperationDataViewModel.Instance, so every copy of the control reads and writes the
 * same view-model state.
 */
namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;








    /// <summary>
    /// 交互逻辑DataHistoryOperationDataUserControl.xaml
    /// </summary>
    public partial class DataHistoryOperationDataUserControl : UserControl
    {
        


        #region Construction


        public DataHistoryOperationDataUserControl()
        {
            InitializeComponent();
            DataContext = DataHistoryOperationDataViewModel.Instance;
        }

        #endregion


 
    }
}
