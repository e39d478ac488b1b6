/*
 * Weekly schedule view control that binds to the view model's static Instance instead of creating
 * a new one.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZALVEFEN
{
    public partial class WeeklyScheduleUserControl : System.Windows.Controls.UserControl
    {
        public WeeklyScheduleUserControl()
        {
            this.InitializeComponent();
            this.DataContext = WeeklyScheduleViewModel.Instance;
        }
    }
}
