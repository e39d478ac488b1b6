using System.Windows.Controls;

namespace ZALVEFEN
{
    /// <summary>
    /// Interaction logic for RemoteSelvonexUserControl.xaml
    /// </summary>
    public partial class RemoteSelvonexUserControl : UserControl
    {
        public RemoteSelvonexUserControl()
        {
            InitializeComponent();
            // Binds to the static RemoteSelvonexViewModel.Instance rather than creating a new view
            // model.
            DataContext = RemoteSelvonexViewModel.Instance;
        }
    }
}
