/*
 * Loads this view and binds it to the singleton ExtraFunctionViewModel.Instance, which every copy
 * of this control shares.
 */
namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;






   

    /// <summary>
    /// ExtraFunctionUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ExtraFunctionUserControl : UserControl
    {
        public ExtraFunctionUserControl()
        {
            InitializeComponent();


            DataContext = ExtraFunctionViewModel.Instance;
        }

        
    }
}
