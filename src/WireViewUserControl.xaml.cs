/*
 * Wire view control whose DataContext is the view model's static Instance rather than a newly
 * created object.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace ZALVEFEN
{
    public partial class WireViewUserControl : System.Windows.Controls.UserControl
    {
        public WireViewUserControl()
        {
            this.InitializeComponent();
            this.DataContext = WireViewViewModel.Instance;
        }
    }
}
