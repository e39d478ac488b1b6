// Stand-in for MahApps.Metro's XAML namespace mapping: the controls and the dialogs answer to the
// same XAML namespace URI as in MahApps.Metro, so views can write xmlns:Controls="http://metro.mahapps.com/winfx/xaml/controls".
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls.Dialogs")]
