// Stand-in for the outside grid control that C1.Win.FlexPivot uses, written from its callers:
// rows, columns and their collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.C1FlexGrid
{
    /// <summary>What rows and columns share: size, visibility, styles and the owning grid.</summary>
    public abstract class RowCol
    {
        private bool _visible = true;
        private int _size = -1;
        private CellStyle _style;
        private CellStyle _styleFixed;

        internal RowCol(C1FlexGrid grid)
        {
            Grid = grid;
        }

        internal C1FlexGrid Grid { get; private set; }

        public int Index { get; internal set; }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    Grid.LayoutChanged();
                }
            }
        }

        internal int Size
        {
            get { return _size; }
            set
            {
                if (_size != value)
                {
                    _size = value < 0 ? -1 : value;
                    Grid.LayoutChanged();
                }
            }
        }

        /// <summary>Style of the scrollable cells (null until created).</summary>
        public CellStyle Style
        {
            // Reading Style here goes through StyleNew, so it creates and keeps a style on first
            // read and never gives null. In C1FlexGrid, Style returns null until a custom style
            // has been set or created, and only StyleNew creates one.
            get { return StyleNew; }
            set { _style = value; Grid.InvalidateGrid(); }
        }

        public CellStyle StyleNew
        {
            get { return _style ?? (_style = Grid.Styles.Add(string.Empty)); }
        }

        /// <summary>Style of the fixed cells (null until created).</summary>
        public CellStyle StyleFixed
        {
            get { return _styleFixed; }
            set { _styleFixed = value; Grid.InvalidateGrid(); }
        }

        public CellStyle StyleFixedNew
        {
            get { return _styleFixed ?? (_styleFixed = Grid.Styles.Add(string.Empty, Grid.Styles.Fixed)); }
        }

        internal CellStyle StyleInternal
        {
            get { return _style; }
        }

        internal CellStyle StyleFixedInternal
        {
            get { return _styleFixed; }
        }
    }

    public class Row : RowCol
    {
        internal readonly Dictionary<Column, object> Values = new Dictionary<Column, object>();
        internal readonly Dictionary<Column, Image> Images = new Dictionary<Column, Image>();

        internal Row(C1FlexGrid grid, object item) : base(grid)
        {
            DataSource = item;
        }

        /// <summary>The bound list item of the row (null for unbound and fixed rows).</summary>
        public object DataSource { get; internal set; }

        public int Height
        {
            get { return Size; }
            set { Size = value; }
        }

        public int HeightDisplay
        {
            get { return Visible ? (Size < 0 ? Grid.Rows.DefaultSize : Size) : 0; }
        }

        public int Top
        {
            get { return Grid.RowTop(Index); }
        }

        public int Bottom
        {
            get { return Top + HeightDisplay; }
        }

        public object this[int col]
        {
            get { return Grid[Index, col]; }
            set { Grid[Index, col] = value; }
        }
    }

    public class Column : RowCol
    {
        private string _name = string.Empty;
        private string _format;
        private SortFlags _sort;

        internal Column(C1FlexGrid grid, PropertyDescriptor property) : base(grid)
        {
            Property = property;
            if (property != null)
            {
                _name = property.Name ?? string.Empty;
            }
        }

        internal PropertyDescriptor Property { get; set; }

        /// <summary>Name of the column: the bound property name, "" when unbound. Never null.</summary>
        public string Name
        {
            get { return _name; }
            set { _name = value ?? string.Empty; }
        }

        /// <summary>Width in pixels; a negative value means the default width.</summary>
        public int Width
        {
            get { return Size; }
            set { Size = value; }
        }

        public int WidthDisplay
        {
            get { return Visible ? (Size < 0 ? Grid.Cols.DefaultSizeDisplay : Size) : 0; }
        }

        public int Left
        {
            get { return Grid.ColLeft(Index); }
        }

        public int Right
        {
            get { return Left + WidthDisplay; }
        }

        public string Format
        {
            get { return _format; }
            set { _format = value; Grid.InvalidateGrid(); }
        }

        public SortFlags Sort
        {
            get { return _sort; }
            set { _sort = value; Grid.InvalidateGrid(); }
        }
    }

    /// <summary>Common part of the two collections: a list with a leading fixed block.</summary>
    public abstract class RowColCollection<T> : IEnumerable where T : RowCol
    {
        internal readonly List<T> List = new List<T>();
        private int _fixed = 1;

        internal RowColCollection(C1FlexGrid grid)
        {
            Grid = grid;
        }

        internal C1FlexGrid Grid { get; private set; }

        internal abstract T Create();

        public T this[int index]
        {
            get { return List[index]; }
        }

        /// <summary>Number of rows or columns. Ignored on a bound grid, whose list gives the count.</summary>
        public int Count
        {
            get { return List.Count; }
            set
            {
                if (Grid.IsBound || value < 0) return;
                SetCount(value);
                if (_fixed > value) _fixed = value;
            }
        }

        /// <summary>Number of leading fixed rows or columns. On a bound grid this adds or removes
        /// unbound leading items so the bound ones stay in place.</summary>
        public int Fixed
        {
            get { return _fixed; }
            set
            {
                if (value < 0) value = 0;
                if (value == _fixed) return;
                if (Grid.IsBound)
                {
                    while (_fixed < value)
                    {
                        List.Insert(_fixed, Create());
                        _fixed++;
                    }
                    while (_fixed > value)
                    {
                        _fixed--;
                        List.RemoveAt(_fixed);
                    }
                }
                else
                {
                    _fixed = value;
                    if (List.Count < value) SetCount(value);
                }
                Renumber();
            }
        }

        /// <summary>
        /// In this stub Frozen always reads 0 and the setter drops the value. In C1FlexGrid it sets
        /// how many rows or columns after the fixed ones stay in place while the grid scrolls.
        /// </summary>
        public int Frozen
        {
            get { return 0; }
            set { }
        }

        internal void SetCount(int value)
        {
            while (List.Count < value) List.Add(Create());
            if (List.Count > value) List.RemoveRange(value, List.Count - value);
            Renumber();
        }

        internal void Renumber()
        {
            for (int i = 0; i < List.Count; i++) List[i].Index = i;
            Grid.StructureChanged();
        }

        public IEnumerator GetEnumerator()
        {
            return List.GetEnumerator();
        }
    }

    public class RowCollection : RowColCollection<Row>
    {
        private int _defaultSize = -1;

        internal RowCollection(C1FlexGrid grid) : base(grid)
        {
        }

        internal override Row Create()
        {
            return new Row(Grid, null);
        }

        /// <summary>Default row height (from the font until set).</summary>
        public int DefaultSize
        {
            get { return _defaultSize > 0 ? _defaultSize : Grid.Font.Height + 5; }
            set { _defaultSize = value; Grid.LayoutChanged(); }
        }
    }

    public class ColumnCollection : RowColCollection<Column>
    {
        private int _defaultSize = 75;

        internal ColumnCollection(C1FlexGrid grid) : base(grid)
        {
        }

        internal override Column Create()
        {
            return new Column(Grid, null);
        }

        public int DefaultSize
        {
            get { return _defaultSize; }
            set { _defaultSize = Math.Max(1, value); Grid.LayoutChanged(); }
        }

        public int DefaultSizeDisplay
        {
            get { return _defaultSize; }
        }

        /// <summary>Column whose Name is <paramref name="name"/>, or null.</summary>
        public Column this[string name]
        {
            get
            {
                foreach (Column c in List)
                {
                    if (string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)) return c;
                }
                return null;
            }
        }
    }
}
