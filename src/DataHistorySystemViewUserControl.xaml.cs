/*
 * Loads the system view and binds it to the singleton DataHistorySystemViewViewModel.Instance,
 * which every copy of this control shares.
 */
namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;






 

    /// <summary>
    /// DataHistorySystemViewUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class DataHistorySystemViewUserControl : UserControl
    {
        public DataHistorySystemViewUserControl()
        {
            InitializeComponent();

            DataContext = DataHistorySystemViewViewModel.Instance;



        }
    }
}
