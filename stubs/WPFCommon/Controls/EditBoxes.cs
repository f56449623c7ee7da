// Stand-in for the WPFCommon library: the editor's input controls that code recognises by type —
// the box a label object's mapped text is edited in (inline, and in the overflow popup when it does
// not fit), and the program's combo box.
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls
{
    public class MapEditBox : TextBox
    {
    }

    public class OverFlowMapEditBox : TextBox
    {
    }

    public class DymoComboBox : ComboBox
    {
    }
}
