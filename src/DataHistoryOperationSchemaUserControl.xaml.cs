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
    using ZALVEFEN.Models;

    /// <summary>
    /// 交互逻辑DataHistoryOperationSchemaUserControl.xaml
    /// </summary>
    public partial class DataHistoryOperationSchemaUserControl : UserControl
    {
        public DataHistoryOperationSchemaUserControl()
        {
            InitializeComponent();
            // A new model per control rather than a static Instance, so each copy of this view
            // keeps its own schema state.
            DataContext = new DataHistoryOperationSchemaModel();
        }
        
    }
}
