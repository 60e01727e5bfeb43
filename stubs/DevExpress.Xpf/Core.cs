// Stand-in for DevExpress.Xpf.Core (DevExpress is not served): a button and tabs, done by WPF's own controls.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class SimpleButton : Button
    {
    }

    public class DXTabControl : TabControl
    {
    }

    public class DXTabItem : TabItem
    {
    }
}
