/*
 * Loads the data history view and binds it to the shared DataHistoryViewModel.Instance, so its
 * state outlives any one copy of the control.
 */
namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;





    using System.Windows.Controls.Primitives;

    /// <summary>
    /// DataHistoryUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class DataHistoryUserControl : UserControl
    {
        #region Construction

        public DataHistoryUserControl()
        {
            InitializeComponent();

            DataContext = DataHistoryViewModel.Instance;

        }

        #endregion
    }
}
