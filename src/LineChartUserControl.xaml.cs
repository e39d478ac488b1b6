/*
 * Builds a line-chart view whose view model is created per control instance.
 */
using System.Windows.Controls;
using ZALVEFEN.View_Models;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for LineChartUserControl.xaml
    /// </summary>
    public partial class LineChartUserControl : UserControl
    {
        /// <summary>
        /// The optional flag defaults to false and is handed unchanged to the view model.
        /// </summary>
        public LineChartUserControl(bool dynamic_time_stamp=false)
        {
            InitializeComponent();
            // A new LineChartViewModel is made for each control, unlike the other views here.
            DataContext = new LineChartViewModel(dynamic_time_stamp);
            
        }
    }
}
