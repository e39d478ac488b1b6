namespace ZALVEFEN
{
    using System.Data.SqlClient;
    using System.Windows;
    using System.Windows.Controls;



    using MahApps.Metro.Controls.Dialogs;



   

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
