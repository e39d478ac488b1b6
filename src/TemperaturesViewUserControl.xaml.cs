/*
 * Temperatures view control that takes its DataContext from the view model's static Instance
 * rather than creating its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace ZALVEFEN
{
    public partial class TemperaturesViewUserControl : System.Windows.Controls.UserControl
    {
        public TemperaturesViewUserControl()
        {
            this.InitializeComponent();
            this.DataContext = TemperaturesViewViewModel.Instance;
        }
    }
}
