/*
 * Loads the charging control's XAML and binds its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    public partial class ChargingViewUserControl : UserControl
    {
        public ChargingViewUserControl()
        {
            InitializeComponent();
            // Bindings read from the static ChargingViewViewModel.Instance.
            this.DataContext = ChargingViewViewModel.Instance;
        }
    }
}
