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
    /// CustomDialogUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CustomDialogUserControl : BaseMetroDialog
    {

       /// <summary>
       /// BaseMetroDialog lets MahApps show this as an in-window dialog; its bindings resolve
       /// against CustomDialogViewModel.Instance, assigned once InitializeComponent has run.
       /// </summary>
       public  CustomDialogUserControl()
        {
            InitializeComponent();
            DataContext= CustomDialogViewModel.Instance;
        }
    }
}
