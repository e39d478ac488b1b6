// Stand-in for MahApps.Metro.Controls.Dialogs.CustomDialog: a dialog whose Content is any element.
namespace MahApps.Metro.Controls.Dialogs
{
    public class CustomDialog : BaseMetroDialog
    {
    }
}
