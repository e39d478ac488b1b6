namespace ZALVEFEN
{
    using Server;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Data.SqlClient;

    using GalaSoft.MvvmLight.Command;

    using Server.Events;

    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;

    using OpenCvSharp;
    using OpenCvSharp.Extensions;

    using GalaSoft.MvvmLight;
    using System.Runtime.CompilerServices;
    using System.Net.Mime;

 


    /// <summary>
    /// IrViewUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class IrViewUserControl : UserControl
    {
       

       

        public IrViewUserControl()
        {
           

            InitializeComponent();

          
            // IrViewViewModel is a singleton, so every copy of this view shows the same sensor
            // flags, State and border height.
            DataContext = IrViewViewModel.Instance;
        }

        
    }
}
