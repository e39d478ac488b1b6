/*
 * Builds the log-analyzer view from its XAML and binds it to its view model.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for LogAnalizerUserControl.xaml
    /// </summary>
    public partial class LogAnalizerUserControl : UserControl
    {
        public LogAnalizerUserControl()
        {
            InitializeComponent();
            // Binds through the static Instance rather than a new view model.
            DataContext = LogAnalizerViewModel.Instance;
        }
    }
}
