/*
 * Builds the lift view from its XAML and binds it to the lift view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for LiftViewUserControl.xaml
    /// </summary>
    public partial class LiftViewUserControl : UserControl
    {
        public LiftViewUserControl()
        {
            InitializeComponent();
            // Binds through the static Instance, not a new view model.
            DataContext = LiftViewViewModel.Instance;
        }
    }

}
