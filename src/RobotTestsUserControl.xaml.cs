/*
 * Binds the robot tests view to the shared RobotTestsViewModel singleton, assigning the data
 * context before InitializeComponent loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for RobotTestsUserControl.xaml
    /// </summary>
    public partial class RobotTestsUserControl : UserControl
    {
        public RobotTestsUserControl()
        {
            this.DataContext = RobotTestsViewModel.Instance;
            InitializeComponent();
        }
    }
}
