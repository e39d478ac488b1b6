// Stand-in for MahApps.Metro.Controls.Dialogs.BaseMetroDialog: the base of a dialog shown inside a
// MetroWindow, drawn as a full-width band across the middle of the window.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace MahApps.Metro.Controls.Dialogs
{
    public class BaseMetroDialog : ContentControl
    {
        public BaseMetroDialog()
        {
            Background = Brushes.White;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Center;
            Focusable = true;
            // A ContentControl paints no Background of its own: the band is a Border that does.
            var band = new FrameworkElementFactory(typeof(Border));
            band.SetBinding(Border.BackgroundProperty, new Binding(nameof(Background)) { RelativeSource = RelativeSource.TemplatedParent });
            band.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            Template = new ControlTemplate(typeof(BaseMetroDialog)) { VisualTree = band };
        }
    }
}
