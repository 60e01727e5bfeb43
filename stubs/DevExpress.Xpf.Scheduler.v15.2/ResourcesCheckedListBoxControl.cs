// Stand-in for DevExpress.Xpf.Scheduler.UI.ResourcesCheckedListBoxControl (DevExpress is not served):
// a list whose items are chosen several at a time; SelectedItems holds the ListBoxItems chosen.
using System.Windows.Controls;

namespace DevExpress.Xpf.Scheduler.UI
{
    public class ResourcesCheckedListBoxControl : ListBox
    {
        public ResourcesCheckedListBoxControl()
        {
            SelectionMode = SelectionMode.Multiple;
        }
    }
}
