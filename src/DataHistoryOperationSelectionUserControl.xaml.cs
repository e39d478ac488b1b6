/*
 * Loads this selection view and binds it to the shared
 * DataHistoryOperationSelectionViewModel.Instance, so changes made through any copy of the control
 * show up in all of them.
 */
namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;







     

    /// <summary>
    /// 交互逻辑DataHistoryOperationSelectionUserControl.xaml
    /// </summary>
    public partial class DataHistoryOperationSelectionUserControl : UserControl
    {
       

        #region Construction


        public DataHistoryOperationSelectionUserControl()
        {
            InitializeComponent();
            DataContext = DataHistoryOperationSelectionViewModel.Instance;
        }

        #endregion


    }
}
