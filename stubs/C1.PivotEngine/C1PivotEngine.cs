// Stand-in for the outside pivot engine that C1.Win.FlexPivot uses, written from the callers:
// binds a DataTable, DataView, DataSet member, IListSource or IList, builds the field list from
// its columns or properties and computes the pivot table (groups, aggregates, totals, filters)
// from the data itself. It never connects to a cube or a DataEngine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace C1.PivotEngine
{
    /// <summary>Pivot engine: groups the records of a data source into a summary table.</summary>
    public class C1PivotEngine
    {
        private static readonly object NullKey = new object();

        private object _dataSource;
        private string _dataMember = string.Empty;
        private IList _list;
        private readonly Dictionary<PivotField, PropertyDescriptor> _descriptors = new Dictionary<PivotField, PropertyDescriptor>();
        private readonly PivotFieldCollection _fields = new PivotFieldCollection();
        private readonly PivotFieldList _rowFields;
        private readonly PivotFieldList _columnFields;
        private readonly PivotFieldList _valueFields;
        private readonly PivotFieldList _filterFields;
        private bool _showZeros = true;
        private bool _totalsBeforeData;
        private ShowTotals _showTotalsRows = ShowTotals.Grand;
        private ShowTotals _showTotalsColumns = ShowTotals.Grand;
        private readonly DataTable _table = new DataTable("PivotTable");
        private readonly Dictionary<DataRow, PivotKey> _rowKeys = new Dictionary<DataRow, PivotKey>();
        private readonly Dictionary<DataColumn, PivotKey> _columnKeys = new Dictionary<DataColumn, PivotKey>();
        private readonly Dictionary<DataRow, bool> _totalRows = new Dictionary<DataRow, bool>();
        private readonly Dictionary<DataColumn, bool> _totalColumns = new Dictionary<DataColumn, bool>();
        private List<object> _filtered = new List<object>();
        private int _updateCount;
        private bool _dirty;
        private bool _building;

        /// <summary>Creates an engine with no data source and an empty pivot table.</summary>
        public C1PivotEngine()
        {
            _rowFields = new PivotFieldList(this, true);
            _columnFields = new PivotFieldList(this, true);
            _valueFields = new PivotFieldList(this, true);
            _filterFields = new PivotFieldList(this, false);
            _table.Locale = CultureInfo.InvariantCulture;
        }

        private void SetValue<T>(ref T storage, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(storage, value))
            {
                storage = value;
                OnViewChanged();
            }
        }

        /// <summary>Raised before the pivot table changes.</summary>
        public event EventHandler Updating;

        /// <summary>Raised after the pivot table was rebuilt.</summary>
        public event EventHandler Updated;

        /// <summary>Raised after the field list was rebuilt from a new data source.</summary>
        public event EventHandler LoadedFields;

        // ------------------------------------------------------------------ data source

        /// <summary>DataTable, DataView, DataSet (with DataMember), IListSource or IList to summarize.</summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                if (!ReferenceEquals(value, _dataSource))
                {
                    _dataSource = value;
                    Rebind();
                }
            }
        }

        /// <summary>Table of a DataSet source (empty: its first table).</summary>
        public string DataMember
        {
            get { return _dataMember; }
            set
            {
                value = value ?? string.Empty;
                if (value != _dataMember)
                {
                    _dataMember = value;
                    Rebind();
                }
            }
        }

        /// <summary>All fields of the data source.</summary>
        public PivotFieldCollection Fields
        {
            get { return _fields; }
        }

        /// <summary>Fields grouping the rows, outer first.</summary>
        public PivotFieldList RowFields
        {
            get { return _rowFields; }
        }

        /// <summary>Fields grouping the columns, outer first.</summary>
        public PivotFieldList ColumnFields
        {
            get { return _columnFields; }
        }

        /// <summary>Fields aggregated in the cells.</summary>
        public PivotFieldList ValueFields
        {
            get { return _valueFields; }
        }

        /// <summary>Fields used only to filter the records.</summary>
        public PivotFieldList FilterFields
        {
            get { return _filterFields; }
        }

        /// <summary>The first value field, or null.</summary>
        public PivotField ValueField
        {
            get { return _valueFields.Count > 0 ? _valueFields[0] : null; }
        }

        // ------------------------------------------------------------------ options

        /// <summary>Show zero results (false: zero cells are left empty).</summary>
        public bool ShowZeros
        {
            get { return _showZeros; }
            set { SetValue(ref _showZeros, value); }
        }

        /// <summary>Put total rows and columns before the data they total.</summary>
        public bool TotalsBeforeData
        {
            get { return _totalsBeforeData; }
            set { SetValue(ref _totalsBeforeData, value); }
        }

        /// <summary>Totals shown for rows.</summary>
        public ShowTotals ShowTotalsRows
        {
            get { return _showTotalsRows; }
            set { SetValue(ref _showTotalsRows, value); }
        }

        /// <summary>Totals shown for columns.</summary>
        public ShowTotals ShowTotalsColumns
        {
            get { return _showTotalsColumns; }
            set { SetValue(ref _showTotalsColumns, value); }
        }

        /// <summary>True when at least one value field is set.</summary>
        public bool IsViewDefined
        {
            get { return _valueFields.Count > 0; }
        }

        /// <summary>Always false: no cube connection exists here.</summary>
        public bool isCubeConnected
        {
            get { return false; }
        }

        /// <summary>Always false: no cube connection exists here.</summary>
        public bool IsCubeViewDefined
        {
            get { return false; }
        }

        /// <summary>Always false: the pivot table holds value columns only.</summary>
        public bool ShowKeyColumns
        {
            get { return false; }
        }

        /// <summary>Always false: no DataEngine connection exists here.</summary>
        public bool IsDataEngineConnected
        {
            get { return false; }
        }

        /// <summary>Always null: no DataEngine connection exists here.</summary>
        public C1.DataEngine.DataEngineView DataEngineView
        {
            get { return null; }
        }

        /// <summary>Number of records in the data source.</summary>
        public int ItemCount
        {
            get { return _list == null ? 0 : _list.Count; }
        }

        /// <summary>Number of records that passed the filters in the last update.</summary>
        public int FilteredItemCount
        {
            get { return _filtered.Count; }
        }

        // ------------------------------------------------------------------ output

        /// <summary>The pivot table (value columns only; never null, same instance for the engine's life).</summary>
        public DataTable PivotTable
        {
            get { return _table; }
        }

        /// <summary>Default view of the pivot table (same instance for the engine's life).</summary>
        public DataView PivotDefaultView
        {
            get { return _table.DefaultView; }
        }

        /// <summary>Key of an output row, or null.</summary>
        public PivotKey GetPivotKey(DataRow row)
        {
            PivotKey key;
            return row != null && _rowKeys.TryGetValue(row, out key) ? key : null;
        }

        /// <summary>Key of an output column, or null.</summary>
        public PivotKey GetPivotKey(DataColumn col)
        {
            PivotKey key;
            return col != null && _columnKeys.TryGetValue(col, out key) ? key : null;
        }

        /// <summary>Subtotal and grand-total rows.</summary>
        public Dictionary<DataRow, bool> GetTotalRows()
        {
            return _totalRows;
        }

        /// <summary>Subtotal and grand-total columns.</summary>
        public Dictionary<DataColumn, bool> GetTotalColumns()
        {
            return _totalColumns;
        }

        /// <summary>Filtered source records summarized in a cell.</summary>
        public IList GetDetail(DataRow row, DataColumn col)
        {
            var result = new List<object>();
            PivotKey rk = GetPivotKey(row);
            PivotKey ck = GetPivotKey(col);
            if (rk == null || ck == null)
            {
                return result;
            }
            foreach (object item in _filtered)
            {
                if (Matches(item, rk) && Matches(item, ck))
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>An empty table with one column per source field.</summary>
        public DataTable GetDataTable(bool fill)
        {
            var table = new DataTable("Data");
            table.Locale = CultureInfo.CurrentCulture;
            foreach (PivotField f in _fields)
            {
                table.Columns.Add(f.Name, Nullable.GetUnderlyingType(f.Type) ?? f.Type).Caption = f.GetCaption();
            }
            if (fill)
            {
                foreach (object item in _filtered)
                {
                    table.Rows.Add(GetDataRow(table, item));
                }
            }
            return table;
        }

        /// <summary>A detached row of the table filled from a source record.</summary>
        public DataRow GetDataRow(DataTable table, object item)
        {
            DataRow row = table.NewRow();
            foreach (PivotField f in _fields)
            {
                int i = table.Columns.IndexOf(f.Name);
                if (i >= 0)
                {
                    row[i] = GetValue(item, f) ?? DBNull.Value;
                }
            }
            return row;
        }

        /// <summary>Title such as "Sales by Region and Product"; "" when no value field is set.</summary>
        public string GetViewTitle()
        {
            return GetViewTitle("by", "and");
        }

        /// <summary>Title built with the given words for "by" and "and".</summary>
        public string GetViewTitle(string by, string and)
        {
            if (_valueFields.Count == 0)
            {
                return string.Empty;
            }
            string sep = " " + and + " ";
            var sb = new StringBuilder(string.Join(sep, _valueFields.Select(f => f.GetCaption()).ToArray()));
            var axes = _rowFields.Concat(_columnFields).Select(f => f.GetCaption()).ToArray();
            if (axes.Length > 0)
            {
                sb.Append(' ').Append(by).Append(' ').Append(string.Join(sep, axes));
            }
            return sb.ToString();
        }

        // ------------------------------------------------------------------ update cycle

        /// <summary>Defers recomputing until the matching (outermost) EndUpdate.</summary>
        public void BeginUpdate()
        {
            _updateCount++;
        }

        /// <summary>Ends a BeginUpdate; the outermost one recomputes if anything changed.</summary>
        public void EndUpdate()
        {
            if (_updateCount > 0)
            {
                _updateCount--;
            }
            if (_updateCount == 0 && _dirty)
            {
                Refresh();
            }
        }

        internal void OnViewChanged()
        {
            _dirty = true;
            if (_updateCount == 0 && !_building)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            _dirty = false;
            _building = true;
            Updating?.Invoke(this, EventArgs.Empty);
            try
            {
                Build();
            }
            finally
            {
                _building = false;
                Updated?.Invoke(this, EventArgs.Empty);
            }
        }

        // ------------------------------------------------------------------ fields

        internal bool IsFieldActive(PivotField field)
        {
            return _rowFields.Contains(field) || _columnFields.Contains(field)
                || _valueFields.Contains(field) || _filterFields.Contains(field);
        }

        internal void SetFieldActive(PivotField field, bool active)
        {
            if (active == IsFieldActive(field))
            {
                return;
            }
            if (active)
            {
                (C1.PivotEngine.Internal.Types.IsNumeric(field.Type) ? _valueFields : _rowFields).Add(field);
                return;
            }
            BeginUpdate();
            _rowFields.Remove(field);
            _columnFields.Remove(field);
            _valueFields.Remove(field);
            _filterFields.Remove(field);
            EndUpdate();
        }

        internal void RemoveFromAxes(PivotField field, PivotFieldList keep)
        {
            foreach (PivotFieldList list in new[] { _rowFields, _columnFields, _valueFields })
            {
                if (list != keep)
                {
                    list.RemoveSilently(field);
                }
            }
        }

        internal IEnumerable GetSourceItems()
        {
            return (IEnumerable)_list ?? new object[0];
        }

        internal object GetValue(object item, PivotField field)
        {
            PropertyDescriptor pd;
            if (item == null || !_descriptors.TryGetValue(field, out pd))
            {
                return null;
            }
            object v;
            try
            {
                v = pd.GetValue(item);
            }
            catch (Exception)
            {
                return null;
            }
            return v is DBNull ? null : v;
        }

        private void Rebind()
        {
            BeginUpdate();
            try
            {
                // keep the layout of fields that the new source has too
                string view = null;
                if (_fields.Count > 0)
                {
                    var sb = new StringBuilder();
                    using (var xw = XmlWriter.Create(sb, GetXmlWriterSettings()))
                    {
                        WriteXml(xw);
                    }
                    view = sb.ToString();
                }
                _fields._items.Clear();
                _descriptors.Clear();
                _rowFields._items.Clear();
                _columnFields._items.Clear();
                _valueFields._items.Clear();
                _filterFields._items.Clear();
                _list = ResolveList(_dataSource, _dataMember);
                if (_list != null)
                {
                    foreach (PropertyDescriptor pd in GetProperties(_list))
                    {
                        if (!pd.IsBrowsable || _fields[pd.Name] != null
                            || (pd.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(pd.PropertyType)))
                        {
                            continue;
                        }
                        var field = new PivotField(this, pd.Name, pd.PropertyType);
                        _fields._items.Add(field);
                        _descriptors[field] = pd;
                    }
                }
                if (view != null)
                {
                    using (var xr = XmlReader.Create(new System.IO.StringReader(view)))
                    {
                        ReadXml(xr);
                    }
                }
                _dirty = true;
                LoadedFields?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                EndUpdate();
            }
        }

        private static IList ResolveList(object source, string member)
        {
            var ds = source as DataSet;
            if (ds != null)
            {
                source = string.IsNullOrEmpty(member)
                    ? (ds.Tables.Count > 0 ? ds.Tables[0] : null)
                    : ds.Tables[member];
            }
            var ls = source as IListSource;
            if (ls != null)
            {
                return ls.GetList();
            }
            var list = source as IList;
            if (list != null)
            {
                return list;
            }
            var e = source as IEnumerable;
            return e != null && !(source is string) ? e.Cast<object>().ToList() : null;
        }

        private static PropertyDescriptorCollection GetProperties(IList list)
        {
            var typed = list as ITypedList;
            if (typed != null)
            {
                return typed.GetItemProperties(null);
            }
            foreach (Type it in list.GetType().GetInterfaces())
            {
                if (it.IsGenericType && it.GetGenericTypeDefinition() == typeof(IList<>)
                    && it.GetGenericArguments()[0] != typeof(object))
                {
                    return TypeDescriptor.GetProperties(it.GetGenericArguments()[0]);
                }
            }
            if (list.GetType().IsArray && list.GetType().GetElementType() != typeof(object))
            {
                return TypeDescriptor.GetProperties(list.GetType().GetElementType());
            }
            return list.Count > 0 && list[0] != null
                ? TypeDescriptor.GetProperties(list[0])
                : PropertyDescriptorCollection.Empty;
        }

        // ------------------------------------------------------------------ computing

        private sealed class Node
        {
            public int Id;
            public int Depth;
            public object[] Values;
            public object Rep;
            public Dictionary<object, Node> Children = new Dictionary<object, Node>();
        }

        private bool Matches(object item, PivotKey key)
        {
            for (int i = 0; i < key.Values.Length; i++)
            {
                PivotField f = key.Fields[i];
                if (!Equals(f.GroupKey(GetValue(item, f)), f.GroupKey(key.Values[i])))
                {
                    return false;
                }
            }
            return true;
        }

        private List<object> ApplyFilters(List<object> items)
        {
            var filtered = _fields.Where(f => !f.Filter.IsEmpty).ToList();
            foreach (PivotField f in filtered)
            {
                f.Filter.TopBottomKeys = null;
            }
            var pass = items.Where(item => filtered.All(f => f.Filter.Apply(GetValue(item, f)))).ToList();
            var ranked = filtered.Where(f => f.Filter.IsTopBottomActive).ToList();
            foreach (PivotField f in ranked)
            {
                // groups of this field ranked by the sum of the first value field (by count without one)
                var scores = new Dictionary<object, double>();
                PivotField vf = ValueField;
                foreach (object item in pass)
                {
                    object k = f.GroupKey(GetValue(item, f)) ?? DBNull.Value;
                    double s;
                    scores.TryGetValue(k, out s);
                    object v = vf == null ? 1 : GetValue(item, vf);
                    if (v is IConvertible && C1.PivotEngine.Internal.Types.IsNumeric(v.GetType()))
                    {
                        s += Convert.ToDouble(v, CultureInfo.InvariantCulture);
                    }
                    scores[k] = s;
                }
                var order = f.Filter.TopBottom == TopBottomFilterType.TopN
                    ? scores.OrderByDescending(p => p.Value)
                    : scores.OrderBy(p => p.Value);
                f.Filter.TopBottomKeys = new HashSet<object>(order.Take(f.Filter.TopBottomCount).Select(p => p.Key));
            }
            if (ranked.Count > 0)
            {
                pass = pass.Where(item => ranked.All(f => f.Filter.Apply(GetValue(item, f)))).ToList();
            }
            return pass;
        }

        private void Build()
        {
            _table.DefaultView.Sort = string.Empty;
            _table.DefaultView.RowFilter = string.Empty;
            _table.BeginLoadData();
            _table.Rows.Clear();
            _table.Columns.Clear();
            _rowKeys.Clear();
            _columnKeys.Clear();
            _totalRows.Clear();
            _totalColumns.Clear();
            foreach (PivotField f in _fields)
            {
                f.ClearCache();
            }
            var items = _list == null ? new List<object>() : _list.Cast<object>().ToList();
            _filtered = ApplyFilters(items);

            var rf = _rowFields.ToArray();
            var cf = _columnFields.ToArray();
            var vf = _valueFields.ToArray();
            int n = rf.Length, m = cf.Length, p = vf.Length;
            if (_list == null || n + m + p == 0)
            {
                _table.EndLoadData();
                return;
            }

            // group the records into a row tree and a column tree, tallying every (row node, column node) pair
            int ids = 0;
            var rowRoot = new Node { Id = ids++, Values = new object[0] };
            var colRoot = new Node { Id = ids++, Values = new object[0] };
            var tallies = new Dictionary<long, C1.PivotEngine.Internal.PivotTally[]>();
            var rpath = new Node[n + 1];
            var cpath = new Node[m + 1];
            var values = new object[p];
            foreach (object item in _filtered)
            {
                Walk(item, rowRoot, rf, rpath, ref ids);
                Walk(item, colRoot, cf, cpath, ref ids);
                for (int k = 0; k < p; k++)
                {
                    values[k] = GetValue(item, vf[k]);
                }
                foreach (Node r in rpath)
                {
                    foreach (Node c in cpath)
                    {
                        long pair = ((long)r.Id << 32) | (uint)c.Id;
                        C1.PivotEngine.Internal.PivotTally[] t;
                        if (!tallies.TryGetValue(pair, out t))
                        {
                            t = new C1.PivotEngine.Internal.PivotTally[p];
                            for (int k = 0; k < p; k++)
                            {
                                t[k] = new C1.PivotEngine.Internal.PivotTally();
                            }
                            tallies[pair] = t;
                        }
                        for (int k = 0; k < p; k++)
                        {
                            t[k].AddObject(values[k]);
                        }
                    }
                }
            }

            var rows = new List<Node>();
            Emit(rowRoot, n, _showTotalsRows, rows);
            var cols = new List<Node>();
            Emit(colRoot, m, _showTotalsColumns, cols);

            // columns: column keys, value fields innermost
            var rowFieldSet = new PivotFieldCollection(rf);
            var colFieldSet = new PivotFieldCollection(cf);
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var colNodes = new List<Node>();
            var colFieldIndex = new List<int>();
            foreach (Node c in cols)
            {
                var key0 = new PivotKey(c.Values, colFieldSet, null);
                for (int k = 0; k < p; k++)
                {
                    string name = c.Values.Length > 0 ? key0.ToString() : (m > 0 ? "Total" : string.Empty);
                    if (p > 1 || name.Length == 0)
                    {
                        name = name.Length == 0 ? vf[k].GetCaption() : name + "; " + vf[k].GetCaption();
                    }
                    if (name.Length == 0)
                    {
                        name = "Column";
                    }
                    string unique = name;
                    for (int i = 2; !names.Add(unique); i++)
                    {
                        unique = name + " (" + i + ")";
                    }
                    DataColumn dc = _table.Columns.Add(unique, typeof(double));
                    _columnKeys[dc] = new PivotKey(c.Values, colFieldSet, vf[k]);
                    if (c.Depth < m)
                    {
                        _totalColumns[dc] = true;
                    }
                    colNodes.Add(c);
                    colFieldIndex.Add(k);
                }
            }

            // rows and cells
            var cells = new object[colNodes.Count];
            foreach (Node r in rows)
            {
                for (int i = 0; i < cells.Length; i++)
                {
                    C1.PivotEngine.Internal.PivotTally[] t;
                    cells[i] = DBNull.Value;
                    if (tallies.TryGetValue(((long)r.Id << 32) | (uint)colNodes[i].Id, out t))
                    {
                        var tally = t[colFieldIndex[i]];
                        Subtotal kind = vf[colFieldIndex[i]].Subtotal;
                        if (tally.Count > 0 && (kind == Subtotal.Count || tally.HasNumbers))
                        {
                            double v = tally.GetAggregate(kind);
                            if (v != 0 || _showZeros)
                            {
                                cells[i] = v;
                            }
                        }
                    }
                }
                DataRow row = _table.Rows.Add(cells);
                _rowKeys[row] = new PivotKey(r.Values, rowFieldSet, null);
                if (r.Depth < n)
                {
                    _totalRows[row] = true;
                }
            }
            _table.EndLoadData();
            _table.AcceptChanges();
        }

        private void Walk(object item, Node root, PivotField[] fields, Node[] path, ref int ids)
        {
            Node node = root;
            path[0] = root;
            for (int i = 0; i < fields.Length; i++)
            {
                object v = GetValue(item, fields[i]);
                object k = fields[i].GroupKey(v) ?? NullKey;
                Node child;
                if (!node.Children.TryGetValue(k, out child))
                {
                    var vals = new object[i + 1];
                    Array.Copy(node.Values, vals, i);
                    vals[i] = v;
                    child = new Node { Id = ids++, Depth = i + 1, Values = vals, Rep = v };
                    node.Children.Add(k, child);
                }
                else if (ValueComparer.Instance.Compare(v, child.Rep) < 0)
                {
                    // a formatted group is represented by its smallest value
                    child.Rep = v;
                    child.Values[i] = v;
                }
                node = child;
                path[i + 1] = node;
            }
        }

        private void Emit(Node node, int levels, ShowTotals show, List<Node> output)
        {
            if (node.Depth == levels)
            {
                output.Add(node);
                return;
            }
            bool total = node.Depth == 0 ? show != ShowTotals.NoTotals : show == ShowTotals.Subtotals;
            if (total && _totalsBeforeData)
            {
                output.Add(node);
            }
            foreach (Node child in node.Children.Values.OrderBy(c => c.Rep, ValueComparer.Instance))
            {
                // the key of a child starts with its parent's (representative) values
                Array.Copy(node.Values, child.Values, node.Depth);
                Emit(child, levels, show, output);
            }
            if (total && !_totalsBeforeData)
            {
                output.Add(node);
            }
        }

        // ------------------------------------------------------------------ XML

        /// <summary>Settings for writing view XML: indented, deterministic, caller writes the root.</summary>
        public static XmlWriterSettings GetXmlWriterSettings()
        {
            var s = new XmlWriterSettings();
            s.Indent = true;
            s.IndentChars = "  ";
            s.ConformanceLevel = ConformanceLevel.Document;
            s.CloseOutput = false;
            return s;
        }

        /// <summary>Writes the view definition as one C1PivotEngine element.</summary>
        public void WriteXml(XmlWriter xw)
        {
            xw.WriteStartElement("C1PivotEngine");
            xw.WriteAttributeString("ShowZeros", XmlConvert.ToString(_showZeros));
            xw.WriteAttributeString("TotalsBeforeData", XmlConvert.ToString(_totalsBeforeData));
            xw.WriteAttributeString("ShowTotalsRows", TotalsName(_showTotalsRows));
            xw.WriteAttributeString("ShowTotalsColumns", TotalsName(_showTotalsColumns));
            xw.WriteStartElement("Fields");
            foreach (PivotField f in _fields)
            {
                if (!f.IsDefault)
                {
                    WriteField(xw, f);
                }
            }
            xw.WriteEndElement();
            WriteList(xw, "RowFields", _rowFields);
            WriteList(xw, "ColumnFields", _columnFields);
            WriteList(xw, "ValueFields", _valueFields);
            WriteList(xw, "FilterFields", _filterFields);
            xw.WriteEndElement();
        }

        /// <summary>Restores a view written by WriteXml (root C1PivotEngine or C1FlexPivotEngine).</summary>
        public void ReadXml(XmlReader xr)
        {
            XElement root = XElement.Load(xr);
            BeginUpdate();
            try
            {
                foreach (PivotField f in _fields)
                {
                    f.Reset();
                }
                _rowFields._items.Clear();
                _columnFields._items.Clear();
                _valueFields._items.Clear();
                _filterFields._items.Clear();
                _showZeros = Attr(root, "ShowZeros", true);
                _totalsBeforeData = Attr(root, "TotalsBeforeData", false);
                _showTotalsRows = ParseTotals((string)root.Attribute("ShowTotalsRows"));
                _showTotalsColumns = ParseTotals((string)root.Attribute("ShowTotalsColumns"));
                XElement fields = root.Element("Fields");
                if (fields != null)
                {
                    foreach (XElement fe in fields.Elements("Field"))
                    {
                        PivotField f = _fields[(string)fe.Attribute("Name")];
                        if (f != null)
                        {
                            ReadField(fe, f);
                        }
                    }
                }
                ReadList(root, "RowFields", _rowFields);
                ReadList(root, "ColumnFields", _columnFields);
                ReadList(root, "ValueFields", _valueFields);
                ReadList(root, "FilterFields", _filterFields);
                _dirty = true;
            }
            finally
            {
                // with a message loop, the recompute runs once the caller's whole read has ended
                SynchronizationContext loop = SynchronizationContext.Current;
                if (_updateCount == 1 && loop != null && loop.GetType() != typeof(SynchronizationContext))
                {
                    _updateCount--;
                    loop.Post(_ => { if (_updateCount == 0 && _dirty) Refresh(); }, null);
                }
                else
                {
                    EndUpdate();
                }
            }
        }

        private static void WriteField(XmlWriter xw, PivotField f)
        {
            xw.WriteStartElement("Field");
            xw.WriteAttributeString("Name", f.Name);
            if (f.Caption != f.Name)
            {
                xw.WriteAttributeString("Caption", f.Caption);
            }
            if (f.Subtotal != f.DefaultSubtotal)
            {
                xw.WriteAttributeString("Subtotal", f.Subtotal.ToString());
            }
            if (f.Format != null)
            {
                xw.WriteAttributeString("Format", f.Format);
            }
            if (f.Width >= 0)
            {
                xw.WriteAttributeString("Width", XmlConvert.ToString(f.Width));
            }
            PivotFilter flt = f.Filter;
            if (!flt.IsEmpty)
            {
                xw.WriteStartElement("Filter");
                if (!flt.AndConditions)
                {
                    xw.WriteAttributeString("AndConditions", "false");
                }
                if (flt.TopBottom != TopBottomFilterType.None)
                {
                    xw.WriteAttributeString("TopBottom", flt.TopBottom.ToString());
                }
                if (flt.TopBottomCount != 10)
                {
                    xw.WriteAttributeString("TopBottomCount", XmlConvert.ToString(flt.TopBottomCount));
                }
                if (flt.ShowValues != null)
                {
                    xw.WriteStartElement("ShowValues");
                    foreach (object v in flt.ShowValues)
                    {
                        xw.WriteStartElement("Value");
                        WriteTyped(xw, v);
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();
                }
                WriteCondition(xw, "Condition1", flt.Condition1);
                WriteCondition(xw, "Condition2", flt.Condition2);
                xw.WriteEndElement();
            }
            WriteStyle(xw, "Style", f.Style);
            WriteStyle(xw, "StyleHigh", f.StyleHigh);
            WriteStyle(xw, "StyleLow", f.StyleLow);
            xw.WriteEndElement();
        }

        private static void ReadField(XElement fe, PivotField f)
        {
            string caption = (string)fe.Attribute("Caption");
            if (caption != null)
            {
                f.Caption = caption;
            }
            string subtotal = (string)fe.Attribute("Subtotal");
            if (subtotal != null)
            {
                f.Subtotal = (Subtotal)Enum.Parse(typeof(Subtotal), subtotal);
            }
            f.Format = (string)fe.Attribute("Format");
            f.Width = Attr(fe, "Width", -1);
            XElement fl = fe.Element("Filter");
            if (fl != null)
            {
                PivotFilter flt = f.Filter;
                flt.AndConditions = Attr(fl, "AndConditions", true);
                string tb = (string)fl.Attribute("TopBottom");
                flt.TopBottom = tb == null ? TopBottomFilterType.None : (TopBottomFilterType)Enum.Parse(typeof(TopBottomFilterType), tb);
                flt.TopBottomCount = Attr(fl, "TopBottomCount", 10);
                XElement sv = fl.Element("ShowValues");
                if (sv != null)
                {
                    flt.SetShowValues(sv.Elements("Value").Select(ReadTyped).ToArray());
                }
                ReadCondition(fl.Element("Condition1"), flt.Condition1);
                ReadCondition(fl.Element("Condition2"), flt.Condition2);
            }
            ReadStyle(fe.Element("Style"), f.Style);
            ReadStyle(fe.Element("StyleHigh"), f.StyleHigh);
            ReadStyle(fe.Element("StyleLow"), f.StyleLow);
        }

        private static void WriteCondition(XmlWriter xw, string name, PivotFilterCondition c)
        {
            if (c.IsEmpty)
            {
                return;
            }
            xw.WriteStartElement(name);
            xw.WriteAttributeString("Operator", c.Operator.ToString());
            if (c.Parameter != null)
            {
                WriteTyped(xw, c.Parameter);
            }
            xw.WriteEndElement();
        }

        private static void ReadCondition(XElement e, PivotFilterCondition c)
        {
            if (e == null)
            {
                return;
            }
            c.Operator = (ConditionOperator)Enum.Parse(typeof(ConditionOperator), (string)e.Attribute("Operator") ?? "None");
            if (e.Attribute("Type") != null)
            {
                c.SetParameter(ReadTyped(e));
            }
        }

        private static void WriteStyle(XmlWriter xw, string name, PivotFieldStyle s)
        {
            if (s.IsDefault)
            {
                return;
            }
            xw.WriteStartElement(name);
            if (s.ConditionType != ConditionType.None)
            {
                xw.WriteAttributeString("ConditionType", s.ConditionType.ToString());
            }
            if (s.Value != 0)
            {
                xw.WriteAttributeString("Value", s.Value.ToString("R", CultureInfo.InvariantCulture));
            }
            if (s.BackColor.HasValue)
            {
                xw.WriteAttributeString("BackColor", s.BackColor.Value.ToArgb().ToString("X8", CultureInfo.InvariantCulture));
            }
            if (s.ForeColor.HasValue)
            {
                xw.WriteAttributeString("ForeColor", s.ForeColor.Value.ToArgb().ToString("X8", CultureInfo.InvariantCulture));
            }
            if (s.FontBold.HasValue)
            {
                xw.WriteAttributeString("FontBold", XmlConvert.ToString(s.FontBold.Value));
            }
            xw.WriteEndElement();
        }

        private static void ReadStyle(XElement e, PivotFieldStyle s)
        {
            if (e == null)
            {
                return;
            }
            string ct = (string)e.Attribute("ConditionType");
            s.ConditionType = ct == null ? ConditionType.None : (ConditionType)Enum.Parse(typeof(ConditionType), ct);
            string v = (string)e.Attribute("Value");
            s.Value = v == null ? 0 : double.Parse(v, CultureInfo.InvariantCulture);
            s.BackColor = ReadColor(e, "BackColor");
            s.ForeColor = ReadColor(e, "ForeColor");
            string b = (string)e.Attribute("FontBold");
            s.FontBold = b == null ? (bool?)null : XmlConvert.ToBoolean(b);
        }

        private static Color? ReadColor(XElement e, string name)
        {
            string s = (string)e.Attribute(name);
            return s == null ? (Color?)null : Color.FromArgb(int.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }

        private static void WriteTyped(XmlWriter xw, object value)
        {
            if (value == null || value is DBNull)
            {
                xw.WriteAttributeString("Type", "null");
                return;
            }
            Type t = value.GetType();
            string text;
            if (value is DateTime)
            {
                text = ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }
            else if (value is double)
            {
                text = ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (value is float)
            {
                text = ((float)value).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (value is IConvertible)
            {
                text = ((IConvertible)value).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                TypeConverter tc = TypeDescriptor.GetConverter(t);
                if (tc.CanConvertTo(typeof(string)) && tc.CanConvertFrom(typeof(string)))
                {
                    text = tc.ConvertToInvariantString(value);
                }
                else
                {
                    t = typeof(string);
                    text = value.ToString();
                }
            }
            xw.WriteAttributeString("Type", t.FullName);
            xw.WriteAttributeString("Text", text);
        }

        private static object ReadTyped(XElement e)
        {
            string typeName = (string)e.Attribute("Type");
            string text = (string)e.Attribute("Text") ?? string.Empty;
            if (typeName == null || typeName == "null")
            {
                return null;
            }
            Type t = Type.GetType(typeName) ?? typeof(string);
            try
            {
                if (t == typeof(DateTime))
                {
                    return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                }
                if (t == typeof(string))
                {
                    return text;
                }
                if (t.IsEnum)
                {
                    return Enum.Parse(t, text);
                }
                if (typeof(IConvertible).IsAssignableFrom(t))
                {
                    return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
                }
                return TypeDescriptor.GetConverter(t).ConvertFromInvariantString(text);
            }
            catch (Exception)
            {
                return text;
            }
        }

        private static void WriteList(XmlWriter xw, string name, PivotFieldList list)
        {
            xw.WriteStartElement(name);
            foreach (PivotField f in list)
            {
                xw.WriteStartElement("Field");
                xw.WriteAttributeString("Name", f.Name);
                xw.WriteEndElement();
            }
            xw.WriteEndElement();
        }

        private void ReadList(XElement root, string name, PivotFieldList list)
        {
            XElement e = root.Element(name);
            if (e == null)
            {
                return;
            }
            foreach (XElement fe in e.Elements("Field"))
            {
                PivotField f = _fields[(string)fe.Attribute("Name")];
                if (f != null && !list.Contains(f))
                {
                    if (list != _filterFields)
                    {
                        RemoveFromAxes(f, list);
                    }
                    list._items.Add(f);
                }
            }
        }

        private static bool Attr(XElement e, string name, bool defaultValue)
        {
            string s = (string)e.Attribute(name);
            return s == null ? defaultValue : XmlConvert.ToBoolean(s.ToLowerInvariant());
        }

        private static int Attr(XElement e, string name, int defaultValue)
        {
            string s = (string)e.Attribute(name);
            return s == null ? defaultValue : XmlConvert.ToInt32(s);
        }

        private static string TotalsName(ShowTotals value)
        {
            switch (value)
            {
                case ShowTotals.NoTotals:
                    return "NoTotals";
                case ShowTotals.Subtotals:
                    return "Subtotals";
                default:
                    return "Grand";
            }
        }

        private static ShowTotals ParseTotals(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return ShowTotals.Grand;
            }
            int i;
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
            {
                return (ShowTotals)i;
            }
            return (ShowTotals)Enum.Parse(typeof(ShowTotals), s, true);
        }
    }
}
