// Stand-in for MahApps.Metro.Controls.Flyout: a panel with a header that is shown while IsOpen
// is true. It sits where the view puts it (no window-edge slide-in).
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class Flyout : HeaderedContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(Flyout),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, On_is_open_changed));

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public Flyout()
        {
            Visibility = Visibility.Collapsed;
        }

        private static void On_is_open_changed(DependencyObject flyout, DependencyPropertyChangedEventArgs e)
        {
            ((Flyout)flyout).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
