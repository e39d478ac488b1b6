/*
 * Main window that takes its DataContext from the view model's static Instance and ends the
 * application when closed.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using System.IO.Ports;
using System.Windows.Interop;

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
            // Ends the process even while other windows stay open.
            Application.Current.Shutdown();
        }
    }
    #endregion
}
