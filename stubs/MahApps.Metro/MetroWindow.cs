// Stand-in for MahApps.Metro.Controls.MetroWindow: a plain WPF window that can lay a dialog over
// its content (the part of MetroWindow that DialogManager.ShowMetroDialogAsync/HideMetroDialogAsync use).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls.Dialogs;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        #region Dialog layer

        // The window content and, above it, one dimmed layer per shown dialog.
        private Grid dialog_host;

        internal void Add_dialog(BaseMetroDialog dialog)
        {
            if (dialog_host == null || Content != dialog_host)
            {
                UIElement window_content = Content as UIElement;
                Content = null;
                dialog_host = new Grid();
                if (window_content != null) dialog_host.Children.Add(window_content);
                Content = dialog_host;
            }

            if (Find_dialog_layer(dialog) != null) return;
            // The dimmed layer takes the mouse, so the window beneath cannot be used while the
            // dialog is shown.
            Grid layer = new Grid { Background = new SolidColorBrush(Color.FromArgb(0x99, 0, 0, 0)) };
            layer.Children.Add(dialog);
            dialog_host.Children.Add(layer);
            dialog.Focus();
        }

        internal void Remove_dialog(BaseMetroDialog dialog)
        {
            Grid layer = Find_dialog_layer(dialog);
            if (layer == null) return;
            layer.Children.Remove(dialog);
            dialog_host.Children.Remove(layer);
        }

        private Grid Find_dialog_layer(BaseMetroDialog dialog)
        {
            if (dialog_host == null) return null;
            foreach (UIElement child in dialog_host.Children)
                if (child is Grid layer && layer.Children.Contains(dialog)) return layer;
            return null;
        }

        #endregion
    }
}
