/*
 * Builds the remote-control view from its XAML and binds it to its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for RemoteControlUserControl.xaml
    /// </summary>
    public partial class RemoteControlUserControl : UserControl
    {
        public RemoteControlUserControl()
        {
            InitializeComponent();
            // Binds through the static Instance rather than a new view model.
            DataContext = RemoteControlViewModel.Instance;
        }
    }
}
