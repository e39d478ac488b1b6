/*
 * Binds the system view to the shared SystemViewViewModel singleton, whose panel visibilities
 * follow the connected robot type.
 */
using System.Windows.Controls;
using System.Windows;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for SystemViewUserControl.xaml
    /// </summary>
    public partial class SystemViewUserControl : UserControl
    {
        public SystemViewUserControl()
        {
            InitializeComponent();
            this.DataContext = SystemViewViewModel.Instance;
        }
    }
}
