// Stand-in for ICSharpCode.AvalonEdit.TextEditor: a plain WPF TextBox holding the text (the program uses
// Text, AppendText, ScrollToEnd, IsReadOnly, VerticalScrollBarVisibility, Padding, Name and Style).
using System.Windows.Controls;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : TextBox
    {
    }
}
