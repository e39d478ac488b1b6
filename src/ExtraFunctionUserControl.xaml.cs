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
    /// ExtraFunctionUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ExtraFunctionUserControl : UserControl
    {
        public ExtraFunctionUserControl()
        {
            InitializeComponent();


            // Set once the XAML is loaded, so ExtraFunctionViewModel.Instance replaces any
            // DataContext the markup declares.
            DataContext = ExtraFunctionViewModel.Instance;
        }

        
    }
}
