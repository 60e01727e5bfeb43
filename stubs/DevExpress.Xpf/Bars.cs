// Stand-in for DevExpress.Xpf.Bars (DevExpress is not served): plain elements that accept what the
// Sent Email tab of Message_Page.xaml gives them; BarManager shows its content.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Bars
{
    public class BarItem : DependencyObject
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(object), typeof(BarItem));

        /// <summary>
        /// Only stored here: nothing raises or runs the command, unlike DevExpress bar items, which
        /// run their Command when clicked.
        /// </summary>
        public object Command
        {
            get { return GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarCheckItem : BarItem
    {
    }

    public class BarEditItem : BarItem
    {
    }

    [ContentProperty("ItemLinks")]
    public class BarSubItem : BarItem
    {
        public object Content { get; set; }

        public List<BarItemLink> ItemLinks { get; } = new List<BarItemLink>();
    }

    public class BarItemLink
    {
        public string BarItemName { get; set; }
    }

    public class BarButtonItemLink : BarItemLink
    {
    }

    public class BarCheckItemLink : BarItemLink
    {
    }

    public class BarEditItemLink : BarItemLink
    {
    }

    public class BarListItemLink : BarItemLink
    {
    }

    public class BarSplitButtonItemLink : BarItemLink
    {
    }

    public class BarSubItemLink : BarItemLink
    {
    }

    public class BarManager : ContentControl
    {
        public List<BarItem> Items { get; } = new List<BarItem>();
    }
}
