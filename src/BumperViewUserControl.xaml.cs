/*
 * Loads the bumper control's XAML and binds its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    public partial class BumperViewUserControl : UserControl
    {
        public BumperViewUserControl()
        {
            InitializeComponent();
            // Bindings in the markup resolve against BumperViewViewModel.Instance.
            this.DataContext = BumperViewViewModel.Instance;
        }
    }
}
