/*
 * Binds the SD card view to the shared SdCardViewModel singleton after InitializeComponent loads
 * the XAML.
 */
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for SdCardUserControl.xaml
    /// </summary>
    public partial class SdCardUserControl : UserControl
    {
        public SdCardUserControl()
        {
            InitializeComponent();
            this.DataContext = SdCardViewModel.Instance;
        }
    }
}
