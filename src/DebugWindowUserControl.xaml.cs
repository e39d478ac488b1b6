/*
 * Loads the debug window control's XAML and binds its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    public partial class DebugWindowUserControl : UserControl
    {
        public DebugWindowUserControl()
        {
            InitializeComponent();

            // Bindings in the markup resolve against DebugWindowViewModel.Instance.
            this.DataContext = DebugWindowViewModel.Instance;
        }

    }
}
