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

    using ZALVEFEN.BaseClasses;


     

    /// <summary>
    /// 交互逻辑DataHistoryOperationSelectionUserControl.xaml
    /// </summary>
    public partial class DataHistoryOperationSelectionUserControl : UserControl
    {
       

        #region Construction


        public DataHistoryOperationSelectionUserControl()
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so
            // DataHistoryOperationSelectionViewModel.Instance overrides any DataContext the XAML
            // sets and every binding here resolves against it.
            DataContext = DataHistoryOperationSelectionViewModel.Instance;
        }

        #endregion


    }
}
