// Stand-in for the outside pivot engine that C1.Win.FlexPivot uses, written from the callers:
// fields, their filters and conditional styles, the field lists and the pivot keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace C1.PivotEngine
{
    /// <summary>One field (column or property) of the data source.</summary>
    public class PivotField
    {
        private readonly C1PivotEngine _engine;
        private readonly string _name;
        private readonly Type _type;
        private string _caption;
        private Subtotal _subtotal;
        private string _format;
        private int _width = -1;
        private readonly PivotFilter _filter;
        private readonly PivotFieldStyle _style;
        private readonly PivotFieldStyle _styleHigh;
        private readonly PivotFieldStyle _styleLow;
        private IList _uniqueValues;

        internal PivotField(C1PivotEngine engine, string name, Type type)
        {
            _engine = engine;
            _name = name;
            _type = type ?? typeof(object);
            _subtotal = DefaultSubtotal;
            _filter = new PivotFilter(this);
            _style = new PivotFieldStyle(this, 0);
            _styleHigh = new PivotFieldStyle(this, 1);
            _styleLow = new PivotFieldStyle(this, -1);
        }

        private void SetValue<T>(ref T storage, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(storage, value))
            {
                storage = value;
                Changed();
            }
        }

        /// <summary>The engine that owns this field.</summary>
        public C1PivotEngine Engine
        {
            get { return _engine; }
        }

        /// <summary>Name of the source column or property.</summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>Text shown for the field; the Name when not set.</summary>
        public string Caption
        {
            get { return string.IsNullOrEmpty(_caption) ? _name : _caption; }
            set
            {
                if (value == _name)
                {
                    value = null;
                }
                if (value != _caption)
                {
                    _caption = value;
                    Changed();
                }
            }
        }

        /// <summary>Aggregate used when the field is a value field.</summary>
        public Subtotal Subtotal
        {
            get { return _subtotal; }
            set { SetValue(ref _subtotal, value); }
        }

        /// <summary>.NET format string for values and group keys (null or empty: none).</summary>
        public string Format
        {
            get { return _format; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    value = null;
                }
                if (value != _format)
                {
                    _format = value;
                    Changed();
                }
            }
        }

        /// <summary>Column width in the grid; negative means not set.</summary>
        public int Width
        {
            get { return _width; }
            set { _width = value < 0 ? -1 : value; }
        }

        /// <summary>Data type of the source column or property.</summary>
        public Type Type
        {
            get { return _type; }
        }

        /// <summary>True when the field is in the row, column, value or filter list.</summary>
        public bool IsActive
        {
            get { return _engine != null && _engine.IsFieldActive(this); }
            set
            {
                if (_engine != null)
                {
                    _engine.SetFieldActive(this, value);
                }
            }
        }

        /// <summary>The field's filter (never null).</summary>
        public PivotFilter Filter
        {
            get { return _filter; }
        }

        /// <summary>Style applied to every value cell that no conditional style takes.</summary>
        public PivotFieldStyle Style
        {
            get { return _style; }
        }

        /// <summary>Style for values at or above its threshold.</summary>
        public PivotFieldStyle StyleHigh
        {
            get { return _styleHigh; }
        }

        /// <summary>Style for values at or below its threshold.</summary>
        public PivotFieldStyle StyleLow
        {
            get { return _styleLow; }
        }

        /// <summary>Returns Caption, or Name if there is no caption.</summary>
        public string GetCaption()
        {
            return Caption;
        }

        /// <summary>Fields of a bound source can always be edited.</summary>
        public bool GetReadOnly()
        {
            return false;
        }

        /// <summary>Sorted distinct values of the field over the whole unfiltered source, nulls excluded.</summary>
        public IList GetUniqueValues()
        {
            if (_uniqueValues == null)
            {
                var list = new List<object>();
                var seen = new HashSet<object>();
                if (_engine != null)
                {
                    foreach (object item in _engine.GetSourceItems())
                    {
                        object v = _engine.GetValue(item, this);
                        if (v != null && seen.Add(v))
                        {
                            list.Add(v);
                        }
                    }
                }
                list.Sort(ValueComparer.Instance);
                _uniqueValues = list.AsReadOnly();
            }
            return _uniqueValues;
        }

        /// <summary>Returns the field's name.</summary>
        public override string ToString()
        {
            return GetCaption();
        }

        internal Subtotal DefaultSubtotal
        {
            get { return C1.PivotEngine.Internal.Types.IsNumeric(_type) ? Subtotal.Sum : Subtotal.Count; }
        }

        internal bool IsDefault
        {
            get
            {
                return _caption == null && _subtotal == DefaultSubtotal && _format == null && _width < 0
                    && _filter.IsEmpty && _style.IsDefault && _styleHigh.IsDefault && _styleLow.IsDefault;
            }
        }

        internal void Reset()
        {
            _caption = null;
            _subtotal = DefaultSubtotal;
            _format = null;
            _width = -1;
            _filter.Reset();
            _style.Reset();
            _styleHigh.Reset();
            _styleLow.Reset();
        }

        internal void ClearCache()
        {
            _uniqueValues = null;
        }

        internal void Changed()
        {
            if (_engine != null)
            {
                _engine.OnViewChanged();
            }
        }

        /// <summary>Formats a value with this field's Format; "" for null.</summary>
        internal string FormatValue(object value)
        {
            if (value == null || value is DBNull)
            {
                return string.Empty;
            }
            if (_format != null && value is IFormattable)
            {
                try
                {
                    return ((IFormattable)value).ToString(_format, CultureInfo.CurrentCulture);
                }
                catch (FormatException)
                {
                }
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>Value used to group records: the formatted text when a Format is set.</summary>
        internal object GroupKey(object value)
        {
            if (value == null)
            {
                return null;
            }
            return _format != null && value is IFormattable ? FormatValue(value) : value;
        }
    }

    /// <summary>Colors and font of value cells, optionally conditional on a threshold.</summary>
    public class PivotFieldStyle
    {
        private readonly PivotField _field;
        private readonly int _kind; // 0 plain, 1 high, -1 low
        private ConditionType _conditionType;
        private double _value;
        private Color? _backColor;
        private Color? _foreColor;
        private bool? _fontBold;

        internal PivotFieldStyle(PivotField field, int kind)
        {
            _field = field;
            _kind = kind;
        }

        private void SetValue<T>(ref T storage, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(storage, value))
            {
                storage = value;
                _field.Changed();
            }
        }

        /// <summary>How Value is read: not set, an absolute value, or a percentage of the column range.</summary>
        public ConditionType ConditionType
        {
            get { return _conditionType; }
            set { SetValue(ref _conditionType, value); }
        }

        /// <summary>Threshold value (absolute, or percent when ConditionType is Percentage).</summary>
        public double Value
        {
            get { return _value; }
            set { SetValue(ref _value, value); }
        }

        /// <summary>Back color, or null to keep the cell's.</summary>
        public Color? BackColor
        {
            get { return _backColor; }
            set { SetValue(ref _backColor, value); }
        }

        /// <summary>Fore color, or null to keep the cell's.</summary>
        public Color? ForeColor
        {
            get { return _foreColor; }
            set { SetValue(ref _foreColor, value); }
        }

        /// <summary>Bold font, or null to keep the cell's.</summary>
        public bool? FontBold
        {
            get { return _fontBold; }
            set { SetValue(ref _fontBold, value); }
        }

        /// <summary>True when no color and no bold setting is given.</summary>
        public bool IsEmpty
        {
            get { return !_backColor.HasValue && !_foreColor.HasValue && !_fontBold.HasValue; }
        }

        /// <summary>
        /// True when this conditional style takes a value: the high style for values at or above
        /// the threshold, the low style for values at or below it. Percentage thresholds lie
        /// between min and max. The plain style and unset conditions never apply.
        /// </summary>
        public bool AppliesTo(double value, double min, double max)
        {
            if (_kind == 0 || IsEmpty || _conditionType == ConditionType.None)
            {
                return false;
            }
            double threshold = _conditionType == ConditionType.Percentage
                ? min + (max - min) * _value / 100.0
                : _value;
            return _kind > 0 ? value >= threshold : value <= threshold;
        }

        /// <summary>Removes every setting.</summary>
        public void Clear()
        {
            if (!IsDefault)
            {
                Reset();
                _field.Changed();
            }
        }

        internal bool IsDefault
        {
            get { return IsEmpty && _conditionType == ConditionType.None && _value == 0; }
        }

        internal void Reset()
        {
            _conditionType = ConditionType.None;
            _value = 0;
            _backColor = null;
            _foreColor = null;
            _fontBold = null;
        }
    }

    /// <summary>Filter of a field: value list, two conditions and Top/Bottom N.</summary>
    public class PivotFilter
    {
        private readonly PivotField _field;
        private object[] _showValues;
        private readonly PivotFilterCondition _condition1;
        private readonly PivotFilterCondition _condition2;
        private bool _andConditions = true;
        private TopBottomFilterType _topBottom;
        private int _topBottomCount = 10;
        private HashSet<object> _topBottomKeys;

        internal PivotFilter(PivotField field)
        {
            _field = field;
            _condition1 = new PivotFilterCondition(field);
            _condition2 = new PivotFilterCondition(field);
        }

        private void SetValue<T>(ref T storage, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(storage, value))
            {
                storage = value;
                _field.Changed();
            }
        }

        /// <summary>Values that pass (null: every value passes).</summary>
        public object[] ShowValues
        {
            get { return _showValues; }
            set
            {
                _showValues = value == null ? null : (object[])value.Clone();
                _field.Changed();
            }
        }

        /// <summary>First condition.</summary>
        public PivotFilterCondition Condition1
        {
            get { return _condition1; }
        }

        /// <summary>Second condition.</summary>
        public PivotFilterCondition Condition2
        {
            get { return _condition2; }
        }

        /// <summary>True: both active conditions must hold; false: either one.</summary>
        public bool AndConditions
        {
            get { return _andConditions; }
            set { SetValue(ref _andConditions, value); }
        }

        /// <summary>Keeps only the N groups with the largest or smallest sum of the first value field.</summary>
        public TopBottomFilterType TopBottom
        {
            get { return _topBottom; }
            set { SetValue(ref _topBottom, value); }
        }

        /// <summary>The N of Top N / Bottom N.</summary>
        public int TopBottomCount
        {
            get { return _topBottomCount; }
            set { SetValue(ref _topBottomCount, value); }
        }

        /// <summary>True when the filter excludes something.</summary>
        public bool IsActive
        {
            get
            {
                if (_condition1.IsActive || _condition2.IsActive || IsTopBottomActive)
                {
                    return true;
                }
                if (_showValues == null)
                {
                    return false;
                }
                foreach (object v in _field.GetUniqueValues())
                {
                    if (!InShowValues(v))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>Removes every setting.</summary>
        public void Clear()
        {
            if (!IsEmpty)
            {
                Reset();
                _field.Changed();
            }
        }

        /// <summary>True when a record with this field value passes the filter.</summary>
        public bool Apply(object value)
        {
            if (value is DBNull)
            {
                value = null;
            }
            if (_showValues != null && !InShowValues(value))
            {
                return false;
            }
            bool a1 = _condition1.IsActive, a2 = _condition2.IsActive;
            if (a1 || a2)
            {
                bool r1 = a1 && _condition1.Apply(value);
                bool r2 = a2 && _condition2.Apply(value);
                bool ok = a1 && a2 ? (_andConditions ? r1 && r2 : r1 || r2) : (a1 ? r1 : r2);
                if (!ok)
                {
                    return false;
                }
            }
            if (_topBottomKeys != null && IsTopBottomActive && !_topBottomKeys.Contains(_field.GroupKey(value) ?? DBNull.Value))
            {
                return false;
            }
            return true;
        }

        internal bool IsTopBottomActive
        {
            get { return _topBottom != TopBottomFilterType.None && _topBottomCount >= 0; }
        }

        internal HashSet<object> TopBottomKeys
        {
            get { return _topBottomKeys; }
            set { _topBottomKeys = value; }
        }

        internal bool IsEmpty
        {
            get
            {
                return _showValues == null && _condition1.IsEmpty && _condition2.IsEmpty && _andConditions
                    && _topBottom == TopBottomFilterType.None && _topBottomCount == 10;
            }
        }

        internal void Reset()
        {
            _showValues = null;
            _condition1.Reset();
            _condition2.Reset();
            _andConditions = true;
            _topBottom = TopBottomFilterType.None;
            _topBottomCount = 10;
            _topBottomKeys = null;
        }

        internal void SetShowValues(object[] values)
        {
            _showValues = values;
        }

        private bool InShowValues(object value)
        {
            foreach (object v in _showValues)
            {
                if (ValueComparer.AreEqual(v, value))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>One condition of a filter: operator and parameter.</summary>
    public class PivotFilterCondition
    {
        private readonly PivotField _field;
        private ConditionOperator _operator;
        private object _parameter;

        internal PivotFilterCondition(PivotField field)
        {
            _field = field;
        }

        private void SetValue<T>(ref T storage, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(storage, value))
            {
                storage = value;
                _field.Changed();
            }
        }

        /// <summary>Comparison operator (None: inactive).</summary>
        public ConditionOperator Operator
        {
            get { return _operator; }
            set { SetValue(ref _operator, value); }
        }

        /// <summary>Value compared with the field values.</summary>
        public object Parameter
        {
            get { return _parameter; }
            set
            {
                if (!Equals(value, _parameter))
                {
                    _parameter = value;
                    _field.Changed();
                }
            }
        }

        /// <summary>True when an operator is set.</summary>
        public bool IsActive
        {
            get { return _operator != ConditionOperator.None; }
        }

        internal bool IsEmpty
        {
            get { return _operator == ConditionOperator.None && _parameter == null; }
        }

        internal void Reset()
        {
            _operator = ConditionOperator.None;
            _parameter = null;
        }

        internal void SetParameter(object value)
        {
            _parameter = value;
        }

        internal bool Apply(object value)
        {
            object p = _parameter is DBNull ? null : _parameter;
            switch (_operator)
            {
                case ConditionOperator.None:
                    return true;
                case ConditionOperator.Equals:
                    return ValueComparer.AreEqual(value, p);
                case ConditionOperator.NotEquals:
                    return !ValueComparer.AreEqual(value, p);
                case ConditionOperator.Contains:
                case ConditionOperator.DoesNotContain:
                case ConditionOperator.BeginsWith:
                case ConditionOperator.EndsWith:
                    string text = _field.FormatValue(value);
                    string part = p == null ? string.Empty : Convert.ToString(p, CultureInfo.CurrentCulture);
                    var ci = CultureInfo.CurrentCulture.CompareInfo;
                    switch (_operator)
                    {
                        case ConditionOperator.Contains:
                            return value != null && ci.IndexOf(text, part, CompareOptions.IgnoreCase) >= 0;
                        case ConditionOperator.DoesNotContain:
                            return value == null || ci.IndexOf(text, part, CompareOptions.IgnoreCase) < 0;
                        case ConditionOperator.BeginsWith:
                            return value != null && ci.IsPrefix(text, part, CompareOptions.IgnoreCase);
                        default:
                            return value != null && ci.IsSuffix(text, part, CompareOptions.IgnoreCase);
                    }
            }
            if (value == null || p == null)
            {
                return false;
            }
            int c = ValueComparer.Instance.Compare(value, ValueComparer.ConvertTo(p, value.GetType()));
            switch (_operator)
            {
                case ConditionOperator.GreaterThan:
                    return c > 0;
                case ConditionOperator.LessThan:
                    return c < 0;
                case ConditionOperator.GreaterThanOrEqualTo:
                    return c >= 0;
                default:
                    return c <= 0;
            }
        }
    }

    /// <summary>Read-only list of fields (all fields of the source, or a key's fields).</summary>
    public class PivotFieldCollection : IList, IEnumerable<PivotField>
    {
        internal readonly List<PivotField> _items = new List<PivotField>();

        internal PivotFieldCollection()
        {
        }

        internal PivotFieldCollection(IEnumerable<PivotField> items)
        {
            _items.AddRange(items);
        }

        /// <summary>Number of fields.</summary>
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>Field at an index.</summary>
        public PivotField this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>Field with a name (null when there is none).</summary>
        public PivotField this[string name]
        {
            get
            {
                foreach (PivotField f in _items)
                {
                    if (f.Name == name)
                    {
                        return f;
                    }
                }
                foreach (PivotField f in _items)
                {
                    if (string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return f;
                    }
                }
                return null;
            }
        }

        /// <summary>Position of a field, or -1.</summary>
        public int IndexOf(PivotField field)
        {
            return _items.IndexOf(field);
        }

        /// <summary>True when the field is in the list.</summary>
        public bool Contains(PivotField field)
        {
            return _items.Contains(field);
        }

        /// <summary>Enumerates the fields.</summary>
        public IEnumerator<PivotField> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        object IList.this[int index]
        {
            get { return _items[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsReadOnly
        {
            get { return true; }
        }

        bool IList.IsFixedSize
        {
            get { return true; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return _items; }
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        void IList.Clear()
        {
            throw new NotSupportedException();
        }

        bool IList.Contains(object value)
        {
            return _items.Contains(value as PivotField);
        }

        int IList.IndexOf(object value)
        {
            return _items.IndexOf(value as PivotField);
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }
    }

    /// <summary>Row, column, value or filter field list of an engine.</summary>
    public class PivotFieldList : PivotFieldCollection
    {
        private readonly C1PivotEngine _engine;
        private readonly bool _exclusive;

        internal PivotFieldList(C1PivotEngine engine, bool exclusive)
        {
            _engine = engine;
            _exclusive = exclusive;
        }

        /// <summary>Appends a field (moves it to the end if present); removes it from the other axis lists.</summary>
        public void Add(PivotField field)
        {
            Insert(Count, field);
        }

        /// <summary>Appends the field with this name and returns it.</summary>
        public PivotField Add(string name)
        {
            PivotField field = _engine.Fields[name];
            if (field == null)
            {
                throw new ArgumentException("No field named '" + name + "'.", "name");
            }
            Add(field);
            return field;
        }

        /// <summary>Inserts a field at a position (moving it if present); removes it from the other axis lists.</summary>
        public void Insert(int index, PivotField field)
        {
            if (field == null || field.Engine != _engine)
            {
                throw new ArgumentException("The field does not belong to this engine.", "field");
            }
            _engine.BeginUpdate();
            try
            {
                int old = _items.IndexOf(field);
                if (old >= 0)
                {
                    _items.RemoveAt(old);
                    if (old < index)
                    {
                        index--;
                    }
                }
                if (_exclusive)
                {
                    _engine.RemoveFromAxes(field, this);
                }
                _items.Insert(Math.Max(0, Math.Min(index, _items.Count)), field);
                _engine.OnViewChanged();
            }
            finally
            {
                _engine.EndUpdate();
            }
        }

        /// <summary>Removes a field; returns false if it was not in the list.</summary>
        public bool Remove(PivotField field)
        {
            if (!_items.Remove(field))
            {
                return false;
            }
            _engine.OnViewChanged();
            return true;
        }

        /// <summary>Removes the field at a position.</summary>
        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
            _engine.OnViewChanged();
        }

        /// <summary>Removes every field.</summary>
        public void Clear()
        {
            if (_items.Count > 0)
            {
                _items.Clear();
                _engine.OnViewChanged();
            }
        }

        /// <summary>Moves the field at position from to position to.</summary>
        public void Move(int from, int to)
        {
            if (from == to)
            {
                return;
            }
            PivotField field = _items[from];
            _items.RemoveAt(from);
            _items.Insert(Math.Max(0, Math.Min(to, _items.Count)), field);
            _engine.OnViewChanged();
        }

        internal void RemoveSilently(PivotField field)
        {
            _items.Remove(field);
        }
    }

    /// <summary>Key of an output row or column: values of the axis fields (a prefix for totals).</summary>
    public class PivotKey
    {
        private readonly object[] _values;
        private readonly PivotFieldCollection _fields;
        private readonly PivotField _valueField;

        internal PivotKey(object[] values, PivotFieldCollection fields, PivotField valueField)
        {
            _values = values;
            _fields = fields;
            _valueField = valueField;
        }

        /// <summary>Values of the first Values.Length axis fields.</summary>
        public object[] Values
        {
            get { return _values; }
        }

        /// <summary>All fields of the axis.</summary>
        public PivotFieldCollection Fields
        {
            get { return _fields; }
        }

        /// <summary>Value field of a column key; null for row keys.</summary>
        public PivotField ValueField
        {
            get { return _valueField; }
        }

        /// <summary>Values[index] formatted with the Format of Fields[index].</summary>
        public string GetFormattedValue(int index)
        {
            if (index < 0 || index >= _values.Length)
            {
                return string.Empty;
            }
            return index < _fields.Count ? _fields[index].FormatValue(_values[index]) : Convert.ToString(_values[index]);
        }

        /// <summary>Formatted values joined with "; ".</summary>
        public override string ToString()
        {
            var parts = new string[_values.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = GetFormattedValue(i);
            }
            return string.Join("; ", parts);
        }
    }

    /// <summary>Orders and compares field values: nulls first, same types natively, else as text.</summary>
    internal sealed class ValueComparer : IComparer<object>, IComparer
    {
        public static readonly ValueComparer Instance = new ValueComparer();

        public int Compare(object x, object y)
        {
            if (x is DBNull)
            {
                x = null;
            }
            if (y is DBNull)
            {
                y = null;
            }
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }
            if (x.GetType() != y.GetType())
            {
                if (Internal.Types.IsNumeric(x.GetType()) && Internal.Types.IsNumeric(y.GetType()))
                {
                    return Convert.ToDecimal(x).CompareTo(Convert.ToDecimal(y));
                }
                return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
            }
            if (x is string)
            {
                return string.Compare((string)x, (string)y, StringComparison.CurrentCulture);
            }
            var c = x as IComparable;
            return c != null ? c.CompareTo(y) : string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
        }

        public static bool AreEqual(object x, object y)
        {
            if (x is DBNull)
            {
                x = null;
            }
            if (y is DBNull)
            {
                y = null;
            }
            if (x == null || y == null)
            {
                return x == null && y == null;
            }
            if (x.GetType() == y.GetType())
            {
                return x.Equals(y);
            }
            object y2 = ConvertTo(y, x.GetType());
            return y2 != null && y2.GetType() == x.GetType() ? x.Equals(y2) : Instance.Compare(x, y) == 0;
        }

        /// <summary>Converts a value (often text from a dialog or XML) to a type; returns it unchanged if it cannot.</summary>
        public static object ConvertTo(object value, Type type)
        {
            if (value == null || type == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            try
            {
                if (value is string)
                {
                    var tc = System.ComponentModel.TypeDescriptor.GetConverter(type);
                    if (tc.CanConvertFrom(typeof(string)))
                    {
                        return tc.ConvertFromString(null, CultureInfo.CurrentCulture, (string)value);
                    }
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                {
                    return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
                }
            }
            catch (Exception)
            {
            }
            return value;
        }
    }
}
