/*
 * Represents a list view row that is painted by hand as a flat checkbox followed by label text
 * with one underlined link span. Prepare switches a ListView to owner drawing and attaches static
 * handlers for sub-items and column headers. Column headers, and any item that is not of this
 * type, use default drawing. For rows of this type, the sub-item painter fills the background
 * according to selection and draws the text in three measured segments. It then draws the checkbox
 * and, when both the item and the list have focus, a focus rectangle. ListViewDrawItem is not
 * attached by Prepare; callers who attach it also get default drawing.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace LordeTro.ExchangeTasks.Models.RulesWizard
{
    public sealed class DynamicGroupRuleViewItem : ListViewItem
    {
        /// <summary>
        /// The painter reads only this label's Text, LinkArea and Font; the label control itself is
        /// never drawn here.
        /// </summary>
        private readonly LinkLabel _ruleLinkLabel;

        public DynamicGroupRuleViewItem() : this(new LinkLabel())
        {}

        public DynamicGroupRuleViewItem(LinkLabel ruleItemLabel)
        {
            _ruleLinkLabel = ruleItemLabel;
            _ruleLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _ruleLinkLabel.AutoSize = true;
        }

        public LinkLabel RuleLinkLabel
        {
            get { return _ruleLinkLabel; }
        }

        /// <summary>
        /// Handlers are added, not replaced, so calling this twice on the same list runs each
        /// handler twice per paint.
        /// </summary>
        public static void Prepare(ListView listView)
        {
            listView.OwnerDraw = true;
            listView.DrawSubItem += ListViewDrawSubItem;
            listView.DrawColumnHeader += ListViewDrawColumnHeader;
        }

        private static void ListViewDrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// This fires once per sub-item, so every column of a row repaints the full label and the
        /// checkbox within its own bounds.
        /// </summary>
        private static void ListViewDrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            var listView = (ListView)sender;

            if (e.Item is DynamicGroupRuleViewItem)
            {
                var item = (DynamicGroupRuleViewItem)e.Item;

                // Selection swaps the roles of the colours: a selected row gets a Highlight
                // background with HighlightText link and text, and an unselected row gets the
                // reverse for the link with WindowText for plain text.
                Brush backgroundBrush = item.Selected ? SystemBrushes.Highlight : SystemBrushes.HighlightText;
                e.Graphics.FillRectangle(backgroundBrush, e.Bounds);

                Color backgroundColor = item.Selected ? SystemColors.Highlight : SystemColors.HighlightText;
                Color labelLinkColor = item.Selected ? SystemColors.HighlightText : SystemColors.Highlight;
                Color labelForeColor = item.Selected ? SystemColors.HighlightText : SystemColors.WindowText;

                // The 23-pixel shift leaves room for the 15-pixel checkbox drawn at x 5 (5 + 15 =
                // 20, plus a 3-pixel gap).
                PaintLinkLabel(e.Graphics, item._ruleLinkLabel.Text, item._ruleLinkLabel.LinkArea,
                               item._ruleLinkLabel.Font, labelForeColor, backgroundColor, labelLinkColor,
                               new Rectangle(new Point(e.Bounds.X + 23, e.Bounds.Y),
                                             new Size(e.Bounds.Width - 23, e.Bounds.Height)));
                if (item.Checked)
                {
                    // The x position is fixed at 5 rather than offset from e.Bounds.X, and y sits
                    // one pixel below the row's top.
                    ControlPaint.DrawCheckBox(e.Graphics, 5, e.Bounds.Top + 1, 15, 15, ButtonState.Checked | ButtonState.Flat);
                }
                else
                {
                    ControlPaint.DrawCheckBox(e.Graphics, 5, e.Bounds.Top + 1, 15, 15, ButtonState.Flat);
                }

                if (item.Focused && listView.Focused)
                {
                    ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds);
                }
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        public static void ListViewDrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        private static void PaintLinkLabel(Graphics labelGraphics, string labelText, LinkArea labelLinkArea,
            Font labelFont, Color labelForeColor, Color labelBackColor, Color labelLinkColor, Rectangle labelBounds)
        {
            var drawRect = labelBounds;

            Brush backBrush = new SolidBrush(labelBackColor);
            Brush foreBrush = new SolidBrush(labelForeColor);
            Brush linkBrush = new SolidBrush(labelLinkColor);

            var sf = new StringFormat(StringFormatFlags.NoFontFallback);
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;

            labelGraphics.FillRectangle(backBrush, labelBounds);
            // Splits the text into before-link, link and after-link parts; for example, "Add (x)
            // now" with LinkArea(4, 3) gives "Add ", "(x)" and " now". Substring throws if the
            // link area runs past the text's end.
            string label1Text = labelText.Substring(0, labelLinkArea.Start);
            string label2Text = labelText.Substring(labelLinkArea.Start, labelLinkArea.Length);
            string label3Text = labelText.Substring(labelLinkArea.Start + labelLinkArea.Length);

            labelGraphics.DrawString(label1Text, labelFont, foreBrush, drawRect, sf);

            // Each segment starts at the measured right edge of the one before it, so X
            // accumulates across the three draws.
            drawRect.X += MeasureDisplayStringWidth(labelGraphics, label1Text, labelFont);
            // An underlined copy of the font marks the link span; it and the three brushes were
            // created here, so they are disposed at the end.
            Font linkFont = new Font(labelFont, FontStyle.Underline);

            labelGraphics.DrawString(label2Text, linkFont, linkBrush, drawRect, sf);
            drawRect.X += MeasureDisplayStringWidth(labelGraphics, label2Text, linkFont);

            labelGraphics.DrawString(label3Text, labelFont, foreBrush, drawRect, sf);

            linkFont.Dispose();
            backBrush.Dispose();
            foreBrush.Dispose();
            linkBrush.Dispose();
        }

        /// <summary>
        /// Measures the whole string as one character range inside a 1000×1000 layout box, then
        /// returns the region's right edge plus one, truncated to int; a right edge of 41.6 gives
        /// 42.
        /// </summary>
        private static int MeasureDisplayStringWidth(Graphics labelGraphics, string labelText, Font labelFont)
        {
            var format = new StringFormat();
            var rect = new RectangleF(0, 0, 1000, 1000);

            var ranges = new[] { new CharacterRange(0, labelText.Length) };
            format.SetMeasurableCharacterRanges(ranges);

            Region[] regions = labelGraphics.MeasureCharacterRanges(labelText, labelFont, rect, format);
            rect = regions[0].GetBounds(labelGraphics);

            return (int)(rect.Right + 1.0f);
        }
    }
}
