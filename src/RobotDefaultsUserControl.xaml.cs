/*
 * Binds the robot defaults view to the shared RobotDefaultsViewModel singleton, which becomes its
 * data context after InitializeComponent loads the XAML.
 */
using System.Windows.Controls;
using System.Windows;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for RobotDefaultsUserControl.xaml
    /// </summary>
    public partial class RobotDefaultsUserControl : UserControl
    {
        public RobotDefaultsUserControl()
        {
            InitializeComponent();
            this.DataContext = RobotDefaultsViewModel.Instance;
        }
    }
}
