/*
 * Builds the mow view from its XAML and binds it to the mow view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for MowViewUserControl.xaml
    /// </summary>
    public partial class MowViewUserControl : UserControl
    {
        public MowViewUserControl()
        {
            InitializeComponent();
            // Binds through the static Instance, not a new view model.
            DataContext = MowViewViewModel.Instance;
        }
    }
}
