using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.PivotEngine;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Owner-drawn list of pivot fields used by the field panel: the field list (with check boxes
    /// that mirror PivotField.IsActive) and the Filter, Columns, Rows and Values areas. Items are
    /// dragged with the PivotField as data; a marker shows fields with an active filter.
    /// </summary>
    [ToolboxItem(false)]
    public class C1FlexPivotFieldListBox : ListBox
    {
        private Point _dragStart = Point.Empty;
        private int _dragIndex = -1;

        public C1FlexPivotFieldListBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        /// <summary>Gets or sets whether items can be dragged out of the list.</summary>
        [DefaultValue(false)]
        public bool AllowDrag { get; set; }

        /// <summary>Gets or sets whether items show a check box bound to PivotField.IsActive.</summary>
        [DefaultValue(false)]
        public bool ShowCheckBoxes { get; set; }

        /// <summary>Gets or sets whether this is the list of all fields rather than an area.</summary>
        [DefaultValue(false)]
        public bool IsFieldsBox { get; set; }

        /// <summary>Gets or sets whether items show their subtotal kind after the caption.</summary>
        [DefaultValue(false)]
        public bool ShowSubtotals { get; set; }

        /// <summary>Gets or sets whether each item is drawn inside a border.</summary>
        [DefaultValue(false)]
        public bool BorderedItems { get; set; }

        /// <summary>Gets or sets whether the selected item is highlighted.</summary>
        [DefaultValue(false)]
        public bool HighlightSelectedItem { get; set; }

        /// <summary>
        /// The index an item dropped at a screen point goes to: the item under the point, or the
        /// end of the list.
        /// </summary>
        public int GetDropIndex(Point screenPoint)
        {
            Point pt = PointToClient(screenPoint);
            int index = IndexFromPoint(pt);
            return index < 0 || pt.Y > ItemHeight * (Items.Count - TopIndex) ? Items.Count : index;
        }

        internal static string GetItemText(PivotField field, bool showSubtotal)
        {
            string text = field.GetCaption();
            if (showSubtotal)
            {
                string[] names = Localization.Strings.Subtotals.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                int i = (int)field.Subtotal;
                text = string.Format("{0} ({1})", text, i < names.Length ? names[i] : field.Subtotal.ToString());
            }
            return text;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count)
                return;
            PivotField field = Items[e.Index] as PivotField;
            Rectangle r = e.Bounds;
            bool selected = HighlightSelectedItem && (e.State & DrawItemState.Selected) != 0;
            using (Brush back = new SolidBrush(selected ? SystemColors.Highlight : BackColor))
                e.Graphics.FillRectangle(back, r);
            if (BorderedItems)
            {
                r.Inflate(-2, -1);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
            }
            if (ShowCheckBoxes && field != null)
            {
                Size sz = C1TreeView.GetCheckSize();
                Rectangle rc = new Rectangle(r.X + 2, r.Y + (r.Height - sz.Height) / 2, sz.Width, sz.Height);
                C1TreeView.DrawCheckBox(e.Graphics, rc, field.IsActive ? CheckState.Checked : CheckState.Unchecked);
                r.X += sz.Width + 6;
                r.Width -= sz.Width + 6;
            }
            string text = field == null ? Convert.ToString(Items[e.Index]) : GetItemText(field, ShowSubtotals);
            TextRenderer.DrawText(e.Graphics, text, Font, r, selected ? SystemColors.HighlightText : ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            if (field != null && field.Filter.IsActive)
            {
                // a small funnel at the right edge
                int x = e.Bounds.Right - 14, y = e.Bounds.Y + (e.Bounds.Height - 8) / 2;
                e.Graphics.FillPolygon(Brushes.SteelBlue, new Point[] { new Point(x, y), new Point(x + 9, y), new Point(x + 5, y + 4), new Point(x + 5, y + 8), new Point(x + 4, y + 8), new Point(x + 4, y + 4) });
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int index = IndexFromPoint(e.Location);
            if (e.Button == MouseButtons.Right)
                SelectedIndex = index; // the context menu acts on the item under the mouse (none: no menu)
            base.OnMouseDown(e);
            _dragIndex = e.Button == MouseButtons.Left ? index : -1;
            _dragStart = e.Location;
            if (ShowCheckBoxes && _dragIndex >= 0 && e.X < C1TreeView.GetCheckSize().Width + 4)
            {
                PivotField field = Items[_dragIndex] as PivotField;
                _dragIndex = -1;
                if (field != null)
                {
                    field.IsActive = !field.IsActive;
                    Invalidate();
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!AllowDrag || _dragIndex < 0 || e.Button != MouseButtons.Left)
                return;
            Size drag = SystemInformation.DragSize;
            if (Math.Abs(e.X - _dragStart.X) < drag.Width && Math.Abs(e.Y - _dragStart.Y) < drag.Height)
                return;
            PivotField field = _dragIndex < Items.Count ? Items[_dragIndex] as PivotField : null;
            _dragIndex = -1;
            if (field != null)
                DoDragDrop(field, DragDropEffects.Move);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _dragIndex = -1;
            base.OnMouseUp(e);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            SetDropEffect(e);
            base.OnDragEnter(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            SetDropEffect(e);
            base.OnDragOver(e);
        }

        private void SetDropEffect(DragEventArgs e)
        {
            e.Effect = AllowDrop && e.Data.GetDataPresent(typeof(PivotField)) ? DragDropEffects.Move : DragDropEffects.None;
        }
    }
}
