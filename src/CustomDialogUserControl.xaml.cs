/*
 * Hosts a MahApps.Metro dialog bound to the shared CustomDialogViewModel.Instance. The code-behind
 * keeps no state and passes each XAML event straight to that view model. Key presses and the grid
 * and text box Loaded events go to methods of the same name, while a combo box selection change
 * runs the view model's Selection_change_command.
 */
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

       public  CustomDialogUserControl()
        {
            InitializeComponent();
            DataContext= CustomDialogViewModel.Instance;
        }

        // The view's events go to the handlers of CustomDialogViewModel
        private void UserControl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            CustomDialogViewModel.Instance.UserControl_PreviewKeyDown(sender, e);
        }

        /// <summary>
        /// Forwards the grid's Loaded event unchanged, with the original sender and arguments.
        /// </summary>
        private void MainDialogGrid_Loaded(object sender, RoutedEventArgs e)
        {
            CustomDialogViewModel.Instance.MainDialogGrid_Loaded(sender, e);
        }

        private void InputTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            CustomDialogViewModel.Instance.InputTextBox_Loaded(sender, e);
        }

        private void Selection_combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The SelectionChangedEventArgs object itself becomes the command parameter, so the
            // command gets the added and removed items rather than a selected value.
            CustomDialogViewModel.Instance.Selection_change_command.Execute(e);
        }
    }
}
