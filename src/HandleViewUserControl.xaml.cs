/*
 * Builds the handle view from its XAML and binds it to the handle view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for HandleViewUserControl.xaml
    /// </summary>
    public partial class HandleViewUserControl : UserControl
    {
        public HandleViewUserControl()
        {
            InitializeComponent();
            // Binds through the static Instance rather than a new view model.
            DataContext = HandleViewViewModel.Instance;
        }
    }
}
