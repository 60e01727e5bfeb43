// Stand-in for DevExpress.Xpf.Ribbon (DevExpress is not served): plain elements that accept what the
// Sent Email tab of Message_Page.xaml gives them.
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Ribbon
{
    /// <summary>
    /// This Control has no template, so nothing is drawn and categories are only kept, unlike the
    /// DevExpress ribbon, which shows its pages.
    /// </summary>
    [ContentProperty("Categories")]
    public class RibbonControl : Control
    {
        public List<RibbonPageCategory> Categories { get; } = new List<RibbonPageCategory>();
    }

    [ContentProperty("Pages")]
    public class RibbonPageCategory
    {
        public string Caption { get; set; }

        public bool IsVisible { get; set; }

        public List<RibbonPage> Pages { get; } = new List<RibbonPage>();
    }

    public class RibbonDefaultPageCategory : RibbonPageCategory
    {
    }

    [ContentProperty("Groups")]
    public class RibbonPage
    {
        public string Caption { get; set; }

        public List<RibbonPageGroup> Groups { get; } = new List<RibbonPageGroup>();
    }

    [ContentProperty("ItemLinks")]
    public class RibbonPageGroup
    {
        public string Caption { get; set; }

        public List<BarItemLink> ItemLinks { get; } = new List<BarItemLink>();
    }

    [ContentProperty("ItemLinks")]
    public class BarButtonGroup : BarItem
    {
        public List<BarItemLink> ItemLinks { get; } = new List<BarItemLink>();
    }

    public class BarButtonGroupLink : BarItemLink
    {
    }

    public class RibbonGalleryBarItemLink : BarItemLink
    {
    }
}
