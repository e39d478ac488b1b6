/*
 * Loads the configuration control's XAML, then binds its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    public partial class ConfigurationViewUserControl : UserControl
    {
        public ConfigurationViewUserControl()
        {
            InitializeComponent();
            // Runs after loading, so this context wins over any set in markup.
            this.DataContext = ConfigurationViewViewModel.Instance;
        }
    }
}
