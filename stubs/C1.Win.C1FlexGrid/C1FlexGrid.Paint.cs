// Stand-in for the outside grid control that C1.Win.FlexPivot uses, written from its callers:
// painting (screen and CreateImage), owner draw and row auto-sizing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using C1.Win.C1FlexGrid.Util.BaseControls;

namespace C1.Win.C1FlexGrid
{
    public partial class C1FlexGrid
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            _painting = true;
            try
            {
                PaintGrid(g);
            }
            finally
            {
                _painting = false;
            }
            base.OnPaint(e);
        }

        private void PaintGrid(Graphics g)
        {
            if (_rows.Count > 0 && _cols.Count > 0)
            {
                EnsureLayout();
                Axis ra = ScreenAxis(true);
                Axis ca = ScreenAxis(false);
                bool hl = HighLight == HighLightEnum.Always || (HighLight == HighLightEnum.WithFocus && Focused);
                // scrollable pane first, then the headers over it
                PaintPane(g, PaneRect(false, false), false, false, ra, ca, hl);
                PaintPane(g, PaneRect(true, false), true, false, ra, ca, hl);
                PaintPane(g, PaneRect(false, true), false, true, ra, ca, hl);
                PaintPane(g, PaneRect(true, true), true, true, ra, ca, hl);
                g.ResetClip();
            }
            if (_borderStyle != BorderStyleEnum.None)
            {
                Rectangle rc = ClientRectangle;
                rc.Width--;
                rc.Height--;
                using (Pen pen = new Pen(_fixedLineColor)) g.DrawRectangle(pen, rc);
            }
        }

        private void PaintPane(Graphics g, Rectangle clip, bool fixedRows, bool fixedCols, Axis ra, Axis ca, bool highlight)
        {
            if (clip.Width <= 0 || clip.Height <= 0) return;
            int rFrom = fixedRows ? 0 : _rows.Fixed, rTo = fixedRows ? Math.Min(_rows.Fixed, _rows.Count) : _rows.Count;
            int cFrom = fixedCols ? 0 : _cols.Fixed, cTo = fixedCols ? Math.Min(_cols.Fixed, _cols.Count) : _cols.Count;
            g.SetClip(clip);
            PaintCells(g, clip, rFrom, rTo, cFrom, cTo, ra, ca, highlight);
        }

        /// <summary>Paints the cells of rows [rFrom,rTo) x cols [cFrom,cTo) that meet the clip rectangle;
        /// a merged range is painted once, as one cell.</summary>
        private void PaintCells(Graphics g, Rectangle clip, int rFrom, int rTo, int cFrom, int cTo, Axis ra, Axis ca, bool highlight)
        {
            var done = new HashSet<long>();
            CellRange sel = _sel.Normalized();
            bool showSel = highlight && sel.IsValid;
            for (int r = rFrom; r < rTo; r++)
            {
                if (ra.Size[r] == 0 || ra.Pos[r] + ra.Size[r] <= clip.Top) continue;
                if (ra.Pos[r] >= clip.Bottom) break;
                for (int c = cFrom; c < cTo; c++)
                {
                    if (ca.Size[c] == 0 || ca.Pos[c] + ca.Size[c] <= clip.Left) continue;
                    if (ca.Pos[c] >= clip.Right) break;
                    CellRange rg = GetMergedRange(r, c);
                    Rectangle rc;
                    int row = r, col = c;
                    if (!rg.IsSingleCell)
                    {
                        long key = ((long)rg.TopRow << 32) | (uint)rg.LeftCol;
                        if (!done.Add(key)) continue;
                        rc = RangeRect(rg, ra, ca);
                        row = rg.TopRow;
                        col = rg.LeftCol;
                    }
                    else
                    {
                        rc = new Rectangle(ca.Pos[c], ra.Pos[r], ca.Size[c], ra.Size[r]);
                    }
                    bool selected = showSel && row >= _rows.Fixed && col >= _cols.Fixed && sel.Contains(row, col);
                    PaintCell(g, row, col, rc, rg, selected, selected && sel.IsSingleCell);
                }
            }
        }

        private CellStyle GetPaintStyle(int row, int col)
        {
            Row r = _rows[row];
            Column c = _cols[col];
            bool isFixed = row < _rows.Fixed || col < _cols.Fixed;
            return isFixed
                ? _styles.Fixed.Compose(c.StyleFixedInternal, r.StyleFixedInternal)
                : _styles.Normal.Compose(c.StyleInternal, r.StyleInternal);
        }

        private void PaintCell(Graphics g, int row, int col, Rectangle rc, CellRange rg, bool selected, bool cursorOnly)
        {
            bool isFixed = row < _rows.Fixed || col < _cols.Fixed;
            object value = GetData(row, col);
            string text = GetDataDisplay(row, col);
            Image image = GetCellImage(row, col);
            CellStyle style = GetPaintStyle(row, col);
            if (DrawMode == DrawModeEnum.OwnerDraw)
            {
                OwnerDrawCellEventArgs e = new OwnerDrawCellEventArgs(g, row, col, rc, text, image, style);
                OnOwnerDrawCell(e);
                if (e.Handled) return;
                text = e.Text;
                image = e.Image;
                style = e.Style ?? style;
            }

            Color back = style.BackColor, fore = style.ForeColor;
            if (selected && !cursorOnly)
            {
                back = _styles.Highlight.BackColor;
                fore = _styles.Highlight.ForeColor;
            }
            using (SolidBrush b = new SolidBrush(back)) g.FillRectangle(b, rc);

            Rectangle textRect = new Rectangle(rc.X + 2, rc.Y + 1, Math.Max(0, rc.Width - 4), Math.Max(0, rc.Height - 2));
            bool rtl = RightToLeft == RightToLeft.Yes;
            if (image != null)
            {
                int x = rtl ? rc.Right - image.Width : rc.Left;
                int y = rc.Top + (rc.Height - image.Height) / 2;
                g.DrawImage(image, new Rectangle(x, y, image.Width, image.Height));
                textRect.Width = Math.Max(0, textRect.Width - image.Width - 2);
                if (!rtl) textRect.X += image.Width + 2;
            }
            if (row == _rows.Fixed - 1 && col >= _cols.Fixed && rg.LeftCol == rg.RightCol)
            {
                SortFlags sort = _cols[col].Sort;
                if (sort != SortFlags.None)
                {
                    Image glyph = _glyphs[sort == SortFlags.Descending ? GlyphEnum.Descending : GlyphEnum.Ascending];
                    int x = rtl ? rc.Left + 2 : rc.Right - glyph.Width - 2;
                    g.DrawImage(glyph, new Rectangle(x, rc.Top + (rc.Height - glyph.Height) / 2, glyph.Width, glyph.Height));
                    textRect.Width = Math.Max(0, textRect.Width - glyph.Width - 2);
                    if (rtl) textRect.X += glyph.Width + 2;
                }
            }
            if (!string.IsNullOrEmpty(text) && textRect.Width > 0)
            {
                using (StringFormat sf = CreateFormat(style, value, rtl))
                using (SolidBrush fb = new SolidBrush(fore))
                {
                    g.DrawString(text, style.Font, fb, textRect, sf);
                }
            }

            using (Pen pen = new Pen(isFixed ? _fixedLineColor : _lineColor))
            {
                g.DrawLine(pen, rc.Right - 1, rc.Top, rc.Right - 1, rc.Bottom - 1);
                g.DrawLine(pen, rc.Left, rc.Bottom - 1, rc.Right - 1, rc.Bottom - 1);
            }
            if (cursorOnly)
            {
                using (Pen pen = new Pen(SystemColors.Highlight, 2))
                {
                    g.DrawRectangle(pen, rc.X + 1, rc.Y + 1, rc.Width - 3, rc.Height - 3);
                }
            }
        }

        private static StringFormat CreateFormat(CellStyle style, object value, bool rtl)
        {
            StringFormat sf = new StringFormat();
            TextAlignEnum a = style.TextAlign;
            int h = (int)a / 3, v = (int)a % 3;
            StringAlignment near = rtl ? StringAlignment.Far : StringAlignment.Near;
            StringAlignment far = rtl ? StringAlignment.Near : StringAlignment.Far;
            if (h == 3)
            {
                bool numeric = value != null && !(value is string) && (value is IConvertible) && !(value is bool) && !(value is DateTime)
                    && !(value is char) && !(value is DBNull);
                sf.Alignment = numeric ? far : near;
            }
            else
            {
                sf.Alignment = h == 0 ? near : h == 1 ? StringAlignment.Center : far;
            }
            sf.LineAlignment = v == 0 ? StringAlignment.Near : v == 1 ? StringAlignment.Center : StringAlignment.Far;
            sf.Trimming = StringTrimming.EllipsisCharacter;
            if (!style.WordWrap) sf.FormatFlags |= StringFormatFlags.NoWrap;
            if (rtl) sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            return sf;
        }

        /// <summary>A picture of the fixed rows and columns plus the range, at 1:1 with the current
        /// sizes and visibility. Selection is highlighted unless HighLight is Never.</summary>
        public Image CreateImage(CellRange range, EmfType emfType)
        {
            return CreateImage(range);
        }

        public Image CreateImage(CellRange range)
        {
            EnsureLayout();
            CellRange rg = range.Normalized();
            int r1 = Math.Max(0, rg.TopRow), r2 = Math.Min(_rows.Count - 1, rg.BottomRow);
            int c1 = Math.Max(0, rg.LeftCol), c2 = Math.Min(_cols.Count - 1, rg.RightCol);
            Axis ra = ImageAxis(true, r1, r2);
            Axis ca = ImageAxis(false, c1, c2);
            int w = _cols.Count == 0 ? 0 : ca.Pos[_cols.Count - 1] + ca.Size[_cols.Count - 1];
            int h = _rows.Count == 0 ? 0 : ra.Pos[_rows.Count - 1] + ra.Size[_rows.Count - 1];
            Bitmap bmp = new Bitmap(Math.Max(1, w), Math.Max(1, h));
            bool painting = _painting;
            _painting = true;
            try
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    if (w > 0 && h > 0)
                    {
                        PaintCells(g, new Rectangle(0, 0, w, h), 0, _rows.Count, 0, _cols.Count, ra, ca, HighLight != HighLightEnum.Never);
                    }
                }
            }
            finally
            {
                _painting = painting;
            }
            return bmp;
        }

        /// <summary>Positions with only the fixed items and [from,to] taking room.</summary>
        private Axis ImageAxis(bool rows, int from, int to)
        {
            int count = rows ? _rows.Count : _cols.Count;
            int fix = rows ? _rows.Fixed : _cols.Fixed;
            Axis a = new Axis { Pos = new int[count], Size = new int[count] };
            int pos = 0;
            for (int i = 0; i < count; i++)
            {
                bool take = i < fix || (i >= from && i <= to);
                a.Pos[i] = pos;
                a.Size[i] = take ? (rows ? _rows[i].HeightDisplay : _cols[i].WidthDisplay) : 0;
                pos += a.Size[i];
            }
            return a;
        }

        /// <summary>Sets the heights of rows r1..r2 to fit their (word-wrapped) text in columns c1..c2.</summary>
        public void AutoSizeRows(int r1, int c1, int r2, int c2, int extraSpace, AutoSizeFlags flags)
        {
            if (_rows.Count == 0 || _cols.Count == 0) return;
            r1 = Math.Max(0, r1);
            r2 = Math.Min(_rows.Count - 1, r2);
            c1 = Math.Max(0, c1);
            c2 = Math.Min(_cols.Count - 1, c2);
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                for (int r = r1; r <= r2; r++)
                {
                    if ((flags & AutoSizeFlags.IgnoreHidden) != 0 && !_rows[r].Visible) continue;
                    float need = 0;
                    for (int c = c1; c <= c2; c++)
                    {
                        if (!_cols[c].Visible) continue;
                        CellRange rg = GetMergedRange(r, c);
                        if (rg.TopRow != rg.BottomRow || rg.LeftCol != c) continue;
                        int width = 0;
                        for (int i = rg.LeftCol; i <= rg.RightCol; i++) width += _cols[i].WidthDisplay;
                        string text = GetDataDisplay(r, c);
                        if (string.IsNullOrEmpty(text)) continue;
                        CellStyle style = GetPaintStyle(r, c);
                        Image img = GetCellImage(r, c);
                        if (img != null) width -= img.Width + 2;
                        width = Math.Max(1, width - 4);
                        SizeF sz = style.WordWrap
                            ? g.MeasureString(text, style.Font, width)
                            : g.MeasureString(text, style.Font);
                        need = Math.Max(need, sz.Height);
                    }
                    int height = (int)Math.Ceiling(need) + 4 + extraSpace;
                    _rows[r].Height = Math.Max(_rows.DefaultSize, height);
                }
            }
        }
    }
}
