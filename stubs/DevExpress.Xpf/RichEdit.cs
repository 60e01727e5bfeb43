// Stand-in for DevExpress.Xpf.RichEdit and DevExpress.Xpf.Office.UI (DevExpress is not served):
// RichEditControl is WPF's rich text box and gives what was typed as HTML; the bar items are plain.
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.RichEdit
{
    public class RichEditControl : RichTextBox
    {
        public static readonly DependencyProperty BarManagerProperty =
            DependencyProperty.Register("BarManager", typeof(object), typeof(RichEditControl));

        public static readonly DependencyProperty RibbonProperty =
            DependencyProperty.Register("Ribbon", typeof(object), typeof(RichEditControl));

        public object BarManager
        {
            get { return GetValue(BarManagerProperty); }
            set { SetValue(BarManagerProperty, value); }
        }

        public object Ribbon
        {
            get { return GetValue(RibbonProperty); }
            set { SetValue(RibbonProperty, value); }
        }

        /// <summary>
        /// Read-only here and built from each block's plain text, so bold, fonts, colours and
        /// images are lost, unlike DevExpress, whose HtmlText can also be set and exports
        /// formatting.
        /// </summary>
        public string HtmlText
        {
            get
            {
                StringBuilder html = new StringBuilder("<html><body>");
                foreach (Block block in Document.Blocks)
                {
                    string text = new TextRange(block.ContentStart, block.ContentEnd).Text;
                    html.Append("<p>").Append(WebUtility.HtmlEncode(text).Replace("\r\n", "<br/>")).Append("</p>");
                }
                return html.Append("</body></html>").ToString();
            }
        }
    }

    public class RichEditUICommand
    {
    }

    public class GalleryStyleItem : BarItem
    {
    }

    public class PaperKindBarListItem : BarItem
    {
    }

    public class InsertMergeFieldsBarSubItem : BarSubItem
    {
    }

    public class ReviewersBarSubItem : BarSubItem
    {
    }
}

namespace DevExpress.Xpf.Office.UI
{
    public class BarSplitButtonColorEditItem : BarItem
    {
    }

    public class BarButtonColorEditItem : BarItem
    {
    }
}
