// Stand-in for MahApps.Metro.Controls.MetroTabItem: a plain WPF TabItem (the program reads only
// the TabItem members: Header, Name, Width, MaxWidth and the font properties).
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class MetroTabItem : TabItem
    {
    }
}
