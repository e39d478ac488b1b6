using System.Windows;
using System.Windows.Controls;

namespace ZALVEFEN.Views
{
    /// <summary>
    /// Interaction logic for TestPage.xaml
    /// </summary>
    public partial class TestPage : UserControl
    {
        public TestPage()
        {
            // No DataContext is set here, so bindings inherit it from the hosting element.
            InitializeComponent();
        }
    }
}
