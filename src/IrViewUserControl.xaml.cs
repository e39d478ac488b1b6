/*
 * Loads the IR view and binds it to IrViewViewModel.Instance. That shared object's telemetry
 * handling updates the detection flags, State and border height that the XAML reads.
 */
namespace ZALVEFEN
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Data.SqlClient;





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

          
            DataContext = IrViewViewModel.Instance;
        }

        
    }
}
