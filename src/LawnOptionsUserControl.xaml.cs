/*
 * Builds the lawn-options view from its XAML and binds it to its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for LawnOptionsUserControl.xaml
    /// </summary>
    public partial class LawnOptionsUserControl : UserControl
    {
        public LawnOptionsUserControl()
        {
            InitializeComponent();
            // Binds through the static Instance rather than a new view model.
            DataContext = LawnOptionsViewModel.Instance;
        }
    }
}
