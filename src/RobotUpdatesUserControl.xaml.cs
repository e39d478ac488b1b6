/*
 * Binds the robot updates view to the shared RobotUpdatesViewModel singleton after
 * InitializeComponent loads the XAML.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for RobotUpdatesUserControl.xaml
    /// </summary>
    public partial class RobotUpdatesUserControl : UserControl
    {
        public RobotUpdatesUserControl()
        {
            InitializeComponent();
            this.DataContext = RobotUpdatesViewModel.Instance;
        }
    }
}
