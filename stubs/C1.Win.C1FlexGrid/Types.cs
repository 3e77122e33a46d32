// Stand-in for the outside grid control that C1.Win.FlexPivot uses, written from its callers:
// cell styles, cell ranges, hit-test results, event arguments, glyphs and merged ranges.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Win.C1FlexGrid
{
    /// <summary>A set of cell attributes. Unset attributes come from the style it is based on.</summary>
    public class CellStyle
    {
        private Color? _backColor;
        private Color? _foreColor;
        private Font _font;
        private TextAlignEnum? _textAlign;
        private bool? _wordWrap;
        private string _format;
        private readonly C1FlexGrid _grid;

        internal CellStyle(C1FlexGrid grid, string name, CellStyle basedOn, bool builtIn)
        {
            _grid = grid;
            Name = name ?? string.Empty;
            BasedOn = basedOn;
            IsBuiltIn = builtIn;
        }

        public string Name { get; private set; }

        internal CellStyle BasedOn { get; set; }

        internal bool IsBuiltIn { get; private set; }

        public Color BackColor
        {
            get { return _backColor ?? (BasedOn != null ? BasedOn.BackColor : SystemColors.Window); }
            set { _backColor = value; Changed(); }
        }

        public Color ForeColor
        {
            get { return _foreColor ?? (BasedOn != null ? BasedOn.ForeColor : SystemColors.WindowText); }
            set { _foreColor = value; Changed(); }
        }

        public Font Font
        {
            get { return _font ?? (BasedOn != null ? BasedOn.Font : _grid.Font); }
            set { _font = value; Changed(); }
        }

        public TextAlignEnum TextAlign
        {
            get { return _textAlign ?? (BasedOn != null ? BasedOn.TextAlign : TextAlignEnum.GeneralCenter); }
            set { _textAlign = value; Changed(); }
        }

        public bool WordWrap
        {
            get { return _wordWrap ?? (BasedOn != null && BasedOn.WordWrap); }
            set { _wordWrap = value; Changed(); }
        }

        public string Format
        {
            get { return _format ?? (BasedOn != null ? BasedOn.Format : null); }
            set { _format = value; Changed(); }
        }

        /// <summary>Copies the attributes that <paramref name="source"/> defines (itself or through
        /// the non-built-in styles it is based on).</summary>
        public void MergeWith(CellStyle source)
        {
            MergeCore(source);
            Changed();
        }

        private void MergeCore(CellStyle source)
        {
            var chain = new List<CellStyle>();
            for (CellStyle s = source; s != null && !s.IsBuiltIn; s = s.BasedOn)
            {
                chain.Insert(0, s);
            }
            foreach (CellStyle s in chain)
            {
                if (s._backColor.HasValue) _backColor = s._backColor;
                if (s._foreColor.HasValue) _foreColor = s._foreColor;
                if (s._font != null) _font = s._font;
                if (s._textAlign.HasValue) _textAlign = s._textAlign;
                if (s._wordWrap.HasValue) _wordWrap = s._wordWrap;
                if (s._format != null) _format = s._format;
            }
        }

        /// <summary>A style based on this one with the attributes of the given styles over it
        /// (later ones win). Used for painting; raises no change.</summary>
        internal CellStyle Compose(CellStyle first, CellStyle second)
        {
            if (first == null && second == null)
            {
                return this;
            }
            CellStyle s = new CellStyle(_grid, string.Empty, this, false);
            if (first != null) s.MergeCore(first);
            if (second != null) s.MergeCore(second);
            return s;
        }

        private void Changed()
        {
            if (_grid != null)
            {
                _grid.InvalidateGrid();
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>The named styles of a grid. Add never throws: a known name returns the existing style.</summary>
    public class CellStyleCollection : IEnumerable
    {
        private readonly C1FlexGrid _grid;
        private readonly Dictionary<string, CellStyle> _styles = new Dictionary<string, CellStyle>(StringComparer.OrdinalIgnoreCase);

        internal CellStyleCollection(C1FlexGrid grid)
        {
            _grid = grid;
            Normal = AddBuiltIn("Normal", null);
            Fixed = AddBuiltIn("Fixed", Normal);
            Highlight = AddBuiltIn("Highlight", Normal);
            Normal.BackColor = SystemColors.Window;
            Normal.ForeColor = SystemColors.WindowText;
            Normal.TextAlign = TextAlignEnum.GeneralCenter;
            Fixed.TextAlign = TextAlignEnum.LeftCenter;
            Fixed.BackColor = SystemColors.Control;
            Fixed.ForeColor = SystemColors.ControlText;
            Highlight.BackColor = SystemColors.Highlight;
            Highlight.ForeColor = SystemColors.HighlightText;
        }

        public CellStyle Normal { get; private set; }

        public CellStyle Fixed { get; private set; }

        public CellStyle Highlight { get; private set; }

        public int Count
        {
            get { return _styles.Count; }
        }

        public CellStyle this[string name]
        {
            get
            {
                CellStyle s;
                return name != null && _styles.TryGetValue(name, out s) ? s : null;
            }
        }

        public bool Contains(string name)
        {
            return name != null && _styles.ContainsKey(name);
        }

        public CellStyle Add(string name)
        {
            return Add(name, Normal);
        }

        public CellStyle Add(string name, CellStyle basedOn)
        {
            CellStyle parent = basedOn ?? Normal;
            if (string.IsNullOrEmpty(name))
            {
                return new CellStyle(_grid, string.Empty, parent, false);
            }
            CellStyle s;
            if (_styles.TryGetValue(name, out s))
            {
                if (!s.IsBuiltIn && !ReferenceEquals(parent, s))
                {
                    s.BasedOn = parent;
                }
                return s;
            }
            s = new CellStyle(_grid, name, parent, false);
            _styles[name] = s;
            return s;
        }

        public IEnumerator GetEnumerator()
        {
            return _styles.Values.GetEnumerator();
        }

        private CellStyle AddBuiltIn(string name, CellStyle basedOn)
        {
            CellStyle s = new CellStyle(_grid, name, basedOn, true);
            _styles[name] = s;
            return s;
        }
    }

    /// <summary>A rectangular block of cells. The default value is invalid.</summary>
    public struct CellRange
    {
        public int r1;
        public int c1;
        public int r2;
        public int c2;
        private C1FlexGrid _grid;

        internal CellRange(C1FlexGrid grid, int row1, int col1, int row2, int col2)
        {
            _grid = grid;
            r1 = row1;
            c1 = col1;
            r2 = row2;
            c2 = col2;
        }

        public int TopRow
        {
            get { return Math.Min(r1, r2); }
        }

        public int BottomRow
        {
            get { return Math.Max(r1, r2); }
        }

        public int LeftCol
        {
            get { return Math.Min(c1, c2); }
        }

        public int RightCol
        {
            get { return Math.Max(c1, c2); }
        }

        public bool IsValid
        {
            get
            {
                if (_grid == null) return false;
                int rows = _grid.Rows.Count;
                int cols = _grid.Cols.Count;
                return TopRow >= 0 && LeftCol >= 0 && BottomRow < rows && RightCol < cols;
            }
        }

        public bool IsSingleCell
        {
            get { return r1 == r2 && c1 == c2; }
        }

        public bool Contains(int row, int col)
        {
            return row >= TopRow && row <= BottomRow && col >= LeftCol && col <= RightCol;
        }

        internal C1FlexGrid Grid
        {
            get { return _grid; }
        }

        /// <summary>Image of the top-left cell; setting it writes every cell of the range.</summary>
        public Image Image
        {
            get { return IsValid ? _grid.GetCellImage(TopRow, LeftCol) : null; }
            set
            {
                if (!IsValid) return;
                for (int r = TopRow; r <= BottomRow; r++)
                {
                    for (int c = LeftCol; c <= RightCol; c++)
                    {
                        _grid.SetCellImage(r, c, value);
                    }
                }
            }
        }

        internal CellRange Normalized()
        {
            return new CellRange(_grid, TopRow, LeftCol, BottomRow, RightCol);
        }

        public override string ToString()
        {
            return string.Format("({0},{1})-({2},{3})", r1, c1, r2, c2);
        }
    }

    /// <summary>The ranges merged by the program (used for fixed cells under Custom merging).</summary>
    public class MergedRangeCollection : IEnumerable
    {
        private readonly C1FlexGrid _grid;
        private readonly List<CellRange> _list = new List<CellRange>();

        internal MergedRangeCollection(C1FlexGrid grid)
        {
            _grid = grid;
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public CellRange this[int index]
        {
            get { return _list[index]; }
        }

        public int Add(CellRange range)
        {
            _list.Add(new CellRange(_grid, range.TopRow, range.LeftCol, range.BottomRow, range.RightCol));
            _grid.InvalidateGrid();
            return _list.Count - 1;
        }

        public void Clear()
        {
            _list.Clear();
            _grid.InvalidateGrid();
        }

        /// <summary>Index of the range that contains the cell, -1 if none.</summary>
        public int IndexOf(int row, int col)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].Contains(row, col)) return i;
            }
            return -1;
        }

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }

    /// <summary>Images the grid draws for outline and sort states. Every getter has a default.</summary>
    public class GridGlyphs
    {
        private readonly Dictionary<GlyphEnum, Image> _images = new Dictionary<GlyphEnum, Image>();
        private readonly C1FlexGrid _grid;

        internal GridGlyphs(C1FlexGrid grid)
        {
            _grid = grid;
        }

        public Image this[GlyphEnum glyph]
        {
            get
            {
                Image img;
                if (!_images.TryGetValue(glyph, out img) || img == null)
                {
                    img = CreateDefault(glyph);
                    _images[glyph] = img;
                }
                return img;
            }
            set
            {
                _images[glyph] = value;
                _grid.InvalidateGrid();
            }
        }

        private static Image CreateDefault(GlyphEnum glyph)
        {
            Bitmap bmp = new Bitmap(9, 9);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Transparent);
                if (glyph == GlyphEnum.Expanded || glyph == GlyphEnum.Collapsed)
                {
                    g.FillRectangle(Brushes.White, 0, 0, 8, 8);
                    g.DrawRectangle(Pens.Gray, 0, 0, 8, 8);
                    g.DrawLine(Pens.Black, 2, 4, 6, 4);
                    if (glyph == GlyphEnum.Collapsed)
                    {
                        g.DrawLine(Pens.Black, 4, 2, 4, 6);
                    }
                }
                else
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    Point[] pts = glyph == GlyphEnum.Ascending
                        ? new[] { new Point(4, 1), new Point(8, 7), new Point(0, 7) }
                        : new[] { new Point(0, 2), new Point(8, 2), new Point(4, 8) };
                    g.FillPolygon(Brushes.DimGray, pts);
                }
            }
            return bmp;
        }
    }

    /// <summary>What is under a point of the grid.</summary>
    public struct HitTestInfo
    {
        internal HitTestInfo(int row, int col, HitTestTypeEnum type, Point pt)
        {
            Row = row;
            Column = col;
            Type = type;
            Point = pt;
        }

        public int Row { get; private set; }

        public int Column { get; private set; }

        public HitTestTypeEnum Type { get; private set; }

        public Point Point { get; private set; }
    }

    public class RowColEventArgs : EventArgs
    {
        public RowColEventArgs(int row, int col)
        {
            Row = row;
            Col = col;
        }

        public int Row { get; private set; }

        public int Col { get; private set; }

        public bool Cancel { get; set; }
    }

    public delegate void RowColEventHandler(object sender, RowColEventArgs e);

    public class SortColEventArgs : EventArgs
    {
        public SortColEventArgs(int col, SortFlags order)
        {
            Col = col;
            Order = order;
        }

        public int Col { get; private set; }

        public SortFlags Order { get; set; }

        public bool Cancel { get; set; }
    }

    public delegate void SortColEventHandler(object sender, SortColEventArgs e);

    public class OwnerDrawCellEventArgs : EventArgs
    {
        internal OwnerDrawCellEventArgs(Graphics g, int row, int col, Rectangle bounds, string text, Image image, CellStyle style)
        {
            Graphics = g;
            Row = row;
            Col = col;
            Bounds = bounds;
            Text = text;
            Image = image;
            Style = style;
        }

        public Graphics Graphics { get; private set; }

        public int Row { get; private set; }

        public int Col { get; private set; }

        public Rectangle Bounds { get; private set; }

        public string Text { get; set; }

        public Image Image { get; set; }

        public CellStyle Style { get; set; }

        /// <summary>Set to true when the handler painted the cell itself.</summary>
        public bool Handled { get; set; }
    }

    public delegate void OwnerDrawCellEventHandler(object sender, OwnerDrawCellEventArgs e);
}
