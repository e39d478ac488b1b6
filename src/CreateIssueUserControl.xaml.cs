/*
 * Loads the issue-creation view and binds it to the shared CreateIssueViewModel.Instance, so every
 * copy of this control shows one view-model state.
 */
namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;






 

    /// <summary>
    /// CreateIssueUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CreateIssueUserControl : UserControl
    {
        public CreateIssueUserControl()
        {

            InitializeComponent();
            DataContext = CreateIssueViewModel.Instance;
        }
    }
}
