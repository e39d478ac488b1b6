/*
 * Loads the feedback view and binds it to the singleton FeedbackViewModel.Instance, which every
 * copy of this control shares.
 */
namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;






 


    /// <summary>
    /// FeedbackUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class FeedbackUserControl : UserControl
    {
        public FeedbackUserControl()
        {
            InitializeComponent();
            DataContext = FeedbackViewModel.Instance;
        }

    }


}
