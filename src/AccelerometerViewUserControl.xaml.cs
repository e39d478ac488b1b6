using System.Windows;
using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    ///     Interaction logic for AccelerometerViewUserControl.xaml
    /// </summary>
    public partial class AccelerometerViewUserControl
    {
        /// <summary>
        ///     Instantiates a new instance of the <see cref="AccelerometerViewUserControl" /> class.
        /// </summary>
        public AccelerometerViewUserControl()
        {
            InitializeComponent();
            // Uses the shared singleton view model, so every copy of this control shows the same
            // accelerometer data.
            DataContext = AccelerometerViewViewModel.Instance;
        }
    }
}
