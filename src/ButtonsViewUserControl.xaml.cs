/*
 * Loads the buttons control's XAML and binds its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    public partial class ButtonsViewUserControl : UserControl
    {
        public ButtonsViewUserControl()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the markup cannot replace it.
            this.DataContext = ButtonsViewViewModel.Instance;
        }
    }
}
