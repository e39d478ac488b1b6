using System.Windows;
using BluetoothRadio;
using Server;
using Server.Networks;

namespace ZALVEFEN
{
    /// <summary>
    ///     Interaction logic for App.xaml: hands Server the machine's Bluetooth radio and reads the saved
    ///     language's translations, then starts MainWindow.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // The BLE radio is a device; its stand-in reaches the robot stand-in at the TCP host and port in the settings.
            Bluetooth.Radio = new Bluetooth_radio_stand_in("Robot", AppSettings.Instance.Tcp_host, AppSettings.Instance.Tcp_port);
            // The views convert their texts when MainWindow is built, so the translations come first.
            Manager.Load_languages_dictionary(GlobalVariables.Selected_language);
            base.OnStartup(e);
        }
    }
}
