/*
 * Builds the last-robot-operation view from its XAML and binds it to its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for LastRobotOperationUserControl.xaml
    /// </summary>
    public partial class LastRobotOperationUserControl : UserControl
    {
        public LastRobotOperationUserControl()
        {
            InitializeComponent();
            // Binds through the static Instance rather than constructing a view model.
            DataContext = LastRobotOperationViewModel.Instance;
        }
    }
}
