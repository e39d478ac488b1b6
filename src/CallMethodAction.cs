using System.Reflection;
using System.Windows;
using System.Windows.Interactivity;

namespace ZALVEFEN
{
    #region CallMethodAction

    /// <summary>
    /// Calls the public method Method_name of the associated element's DataContext as
    /// (object sender, EventArgs e), the sender being the element. It stands in for Blend's
    /// CallMethodAction, which no served package holds; MainWindow.xaml wires the window's
    /// MouseDown and SizeChanged to MainWindowViewModel this way.
    /// </summary>
    public class CallMethodAction : TriggerAction<FrameworkElement>
    {
        public string Method_name { get; set; }

        protected override void Invoke(object parameter)
        {
            object target = AssociatedObject?.DataContext;
            MethodInfo method = target?.GetType().GetMethod(Method_name);
            method?.Invoke(target, new object[] { AssociatedObject, parameter });
        }
    }
    #endregion
}
