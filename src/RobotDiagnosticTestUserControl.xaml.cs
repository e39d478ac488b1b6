/*
 * Binds the robot diagnostic test view to the shared RobotDiagnosticTestViewModel singleton, which
 * becomes its data context after InitializeComponent loads the XAML.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for RobotDiagnosticTestUserControl.xaml
    /// </summary>
    public partial class RobotDiagnosticTestUserControl : UserControl
    {
        public RobotDiagnosticTestUserControl()
        {
            InitializeComponent();
            this.DataContext = RobotDiagnosticTestViewModel.Instance;
        }
    }
}
