// Stand-in for MahApps.Metro.Controls.Dialogs.DialogManager: shows and hides a dialog on a
// MetroWindow. Both run on the window's UI thread and finish at once (no open/close animation).
using System.Threading.Tasks;

namespace MahApps.Metro.Controls.Dialogs
{
    public static class DialogManager
    {
        public static Task ShowMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog)
        {
            window.Add_dialog(dialog);
            return Task.CompletedTask;
        }

        public static Task HideMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog)
        {
            window.Remove_dialog(dialog);
            return Task.CompletedTask;
        }
    }
}
