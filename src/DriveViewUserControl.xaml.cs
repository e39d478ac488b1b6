/*
 * Builds the drive view from its XAML and binds it to the drive view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for DriveViewUserControl.xaml
    /// </summary>
    public partial class DriveViewUserControl : UserControl
    {
        public DriveViewUserControl()
        {
            InitializeComponent();
            // Binds through the static Instance rather than a new view model.
            DataContext = DriveViewViewModel.Instance;
        }
    }

}
