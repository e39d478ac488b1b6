using System.Windows;

namespace ZALVEFEN
{
    /// <summary>
    ///     Interaction logic for App.xaml: starts MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
