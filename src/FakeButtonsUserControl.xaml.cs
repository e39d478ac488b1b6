/*
 * Loads the view and binds it to FakeButtonsViewModel.Instance. MainWindowViewModel.Instance is
 * assigned first, but the next line replaces it, so the later value is the data context that
 * stays.
 */
namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;






  

    /// <summary>
    /// FakeButtonsUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class FakeButtonsUserControl : UserControl
    {
        
        

        public FakeButtonsUserControl()
        {
         
          

            InitializeComponent();
            DataContext = MainWindowViewModel.Instance;
            DataContext = FakeButtonsViewModel.Instance;
          

        }

    }
}
