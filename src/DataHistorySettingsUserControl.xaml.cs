namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;

    using GalaSoft.MvvmLight.Command;

    using Server;
    using Server.Events;

    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;

    using OpenCvSharp;
    using OpenCvSharp.Extensions;


 

    /// <summary>
    /// 交互逻辑DataHistorySettingsUserControl.xaml
    /// </summary>
    public partial class DataHistorySettingsUserControl : UserControl
    {
        public DataHistorySettingsUserControl()
        {
            InitializeComponent();
            // Placed after InitializeComponent so DataHistorySettingsViewModel.Instance wins over
            // any DataContext the XAML may declare for this control.
            DataContext = DataHistorySettingsViewModel.Instance;
        }

      
    }
}
