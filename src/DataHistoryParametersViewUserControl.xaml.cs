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
    /// 交互逻辑DataHistoryParametersViewUserControl.xaml
    /// </summary>
    public partial class DataHistoryParametersViewUserControl : UserControl
    {
        public DataHistoryParametersViewUserControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent so this view model, not any DataContext declared in
            // the XAML, is what the bindings finally see.
            DataContext = DataHistoryParametersViewViewModel.Instance;
        }
    }
}
