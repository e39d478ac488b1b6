/*
 * Binds the robot state view to a new RobotStateViewModel, so each instance of this control gets
 * its own view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for RobotStateUserControl.xaml
    /// </summary>
    public partial class RobotStateUserControl : UserControl
    {
        public RobotStateUserControl()
        {
            InitializeComponent();
            this.DataContext = new RobotStateViewModel();
        }
    }
}
