using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using WindowsApplication1.MowerDebugTool;
using System.IO.Ports;
using PInvokeSetupApi;
using System.Windows.Interop;
using PInvokeKernel32;

namespace ZALVEFEN
{
    #region MainWindow

    public partial class MainWindow : MetroWindow
    {

        public MainWindow()
        {
            InitializeComponent();
            DataContext = MainWindowViewModel.Instance;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Closing this window ends the application even while other windows stay open,
            // whatever ShutdownMode is configured.
            Application.Current.Shutdown();
        }
    }
    #endregion
}
