/*
 * Unlike the views bound to singletons, each instance of this control gets its own new
 * DataHistoryOperationSchemaModel, so two copies do not share a data context.
 */
namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;





    using ZALVEFEN.Models;

    /// <summary>
    /// 交互逻辑DataHistoryOperationSchemaUserControl.xaml
    /// </summary>
    public partial class DataHistoryOperationSchemaUserControl : UserControl
    {
        public DataHistoryOperationSchemaUserControl()
        {
            InitializeComponent();
            DataContext = new DataHistoryOperationSchemaModel();
        }
        
    }
}
