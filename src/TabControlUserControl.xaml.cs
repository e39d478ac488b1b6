using System.Windows;
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for TabControlUserControl.xaml
    /// </summary>
    public partial class TabControlUserControl : UserControl
    {
        public TabControlUserControl()
        {
            InitializeComponent();
            // All instances of this control share the single tab view model instance.
            this.DataContext = TabControlViewModel.Instance;
        }
    }

}
