/*
 * Builds the operation-log view from its XAML and binds it to its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for OperationLogUserControl.xaml
    /// </summary>
    public partial class OperationLogUserControl : UserControl
    {
        public OperationLogUserControl()
        {
            InitializeComponent();
            // Binds through the static Instance rather than a new view model.
            DataContext = OperationLogViewModel.Instance;
        }
    }
}
