/*
 * Binds the system switch view to the shared SystemSwitchViewModel singleton after
 * InitializeComponent loads the XAML.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for SystemSwitchUserControl.xaml
    /// </summary>
    public partial class SystemSwitchUserControl : UserControl
    {
        public SystemSwitchUserControl()
        {
            InitializeComponent();
            this.DataContext = SystemSwitchViewModel.Instance;
        }
    }
}
