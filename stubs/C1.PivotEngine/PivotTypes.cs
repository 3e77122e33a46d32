// Stand-in for the outside pivot engine that C1.Win.FlexPivot uses, written from the callers:
// enums, the internal helper types (tally, type test, cube/KPI field shapes), the legacy
// C1.FlexPivot names and the C1.DataEngine view type. No cube or DataEngine connection exists here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.PivotEngine
{
    /// <summary>Which totals the pivot table shows along an axis.</summary>
    public enum ShowTotals
    {
        /// <summary>No totals.</summary>
        NoTotals = 0,
        /// <summary>Same as NoTotals.</summary>
        None = NoTotals,
        /// <summary>Grand totals only.</summary>
        Grand = 1,
        /// <summary>Same as Grand.</summary>
        GrandTotals = Grand,
        /// <summary>Subtotals and grand totals.</summary>
        Subtotals = 2
    }

    /// <summary>Aggregate computed for a value field.</summary>
    public enum Subtotal
    {
        Sum = 0,
        Count,
        Average,
        Maximum,
        Minimum,
        First,
        Last,
        Variance,
        StandardDeviation,
        VariancePopulation,
        StandardDeviationPopulation
    }

    /// <summary>How the threshold of a conditional style is read.</summary>
    public enum ConditionType
    {
        None = 0,
        Absolute,
        Percentage
    }

    /// <summary>Comparison used by a filter condition.</summary>
    public enum ConditionOperator
    {
        None = 0,
        Equals,
        NotEquals,
        GreaterThan,
        LessThan,
        GreaterThanOrEqualTo,
        LessThanOrEqualTo,
        Contains,
        DoesNotContain,
        BeginsWith,
        EndsWith
    }

    /// <summary>Top N / Bottom N filtering of a field's groups.</summary>
    public enum TopBottomFilterType
    {
        None = 0,
        TopN,
        BottomN
    }
}

namespace C1.PivotEngine.Internal
{
    /// <summary>Kind of a cube field (cube mode never happens here).</summary>
    public enum DimensionType
    {
        Dimension,
        Measure,
        Kpi,
        TimeIntelligence,
        Folder
    }

    /// <summary>Icon set of a KPI field.</summary>
    public enum KpiGraphics
    {
        None,
        RoadSigns,
        TrafficLights,
        Cylinder,
        VarianceArrow,
        Gauge,
        StandardArrow,
        StatusArrowAscending,
        StatusArrowDescending
    }

    /// <summary>A cube field; this engine never creates one.</summary>
    public class CubeField : C1.PivotEngine.PivotField
    {
        private readonly List<CubeField> _subFields = new List<CubeField>();

        internal CubeField(C1.PivotEngine.C1PivotEngine engine, string name, Type type)
            : base(engine, name, type)
        {
        }

        /// <summary>Child fields of this cube node.</summary>
        public IList SubFields
        {
            get { return _subFields; }
        }

        /// <summary>Kind of this cube node.</summary>
        public DimensionType DimensionType
        {
            get { return DimensionType.Dimension; }
        }
    }

    /// <summary>A KPI field; this engine never creates one.</summary>
    public class KpiField : CubeField
    {
        internal KpiField(C1.PivotEngine.C1PivotEngine engine, string name, Type type)
            : base(engine, name, type)
        {
        }

        /// <summary>Icon set used to draw the KPI.</summary>
        public KpiGraphics KpiGraphics
        {
            get { return KpiGraphics.None; }
        }
    }

    /// <summary>Type tests used by the engine and its callers.</summary>
    public static class Types
    {
        /// <summary>True for integral, floating and decimal types and their Nullable forms.</summary>
        public static bool IsNumeric(Type t)
        {
            if (t == null)
            {
                return false;
            }
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t.IsEnum)
            {
                return false;
            }
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
            }
            return false;
        }
    }

    /// <summary>Accumulates values and computes every Subtotal kind over them.</summary>
    public class PivotTally
    {
        private int _count;
        private double _weight;
        private double _sum;
        private double _sumSq;
        private double _min;
        private double _max;
        private double _first;
        private double _last;

        /// <summary>Creates an empty tally.</summary>
        public PivotTally()
        {
        }

        /// <summary>Number of non-null values added (numeric or not).</summary>
        internal int Count
        {
            get { return _count; }
        }

        /// <summary>True when at least one numeric value was added.</summary>
        internal bool HasNumbers
        {
            get { return _weight > 0; }
        }

        /// <summary>Adds a numeric value with a weight.</summary>
        public void AddValue(double value, int weight)
        {
            if (weight <= 0)
            {
                return;
            }
            if (_weight == 0)
            {
                _min = _max = _first = value;
            }
            else
            {
                if (value < _min)
                {
                    _min = value;
                }
                if (value > _max)
                {
                    _max = value;
                }
            }
            _last = value;
            _count += weight;
            _weight += weight;
            _sum += value * weight;
            _sumSq += value * value * weight;
        }

        /// <summary>Adds a source value: counted always, aggregated when it is a number.</summary>
        internal void AddObject(object value)
        {
            if (value == null || value is DBNull)
            {
                return;
            }
            if (value is IConvertible && Types.IsNumeric(value.GetType()))
            {
                AddValue(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture), 1);
            }
            else
            {
                _count++;
            }
        }

        /// <summary>Returns the aggregate of the given kind (0 when empty).</summary>
        public double GetAggregate(C1.PivotEngine.Subtotal kind)
        {
            if (kind == C1.PivotEngine.Subtotal.Count)
            {
                return _count;
            }
            if (_weight == 0)
            {
                return 0;
            }
            double n = _weight;
            double mean = _sum / n;
            double ss = Math.Max(0, _sumSq - _sum * mean);
            switch (kind)
            {
                case C1.PivotEngine.Subtotal.Sum:
                    return _sum;
                case C1.PivotEngine.Subtotal.Average:
                    return mean;
                case C1.PivotEngine.Subtotal.Maximum:
                    return _max;
                case C1.PivotEngine.Subtotal.Minimum:
                    return _min;
                case C1.PivotEngine.Subtotal.First:
                    return _first;
                case C1.PivotEngine.Subtotal.Last:
                    return _last;
                case C1.PivotEngine.Subtotal.Variance:
                    return n > 1 ? ss / (n - 1) : 0;
                case C1.PivotEngine.Subtotal.StandardDeviation:
                    return n > 1 ? Math.Sqrt(ss / (n - 1)) : 0;
                case C1.PivotEngine.Subtotal.VariancePopulation:
                    return ss / n;
                case C1.PivotEngine.Subtotal.StandardDeviationPopulation:
                    return Math.Sqrt(ss / n);
            }
            return 0;
        }
    }
}

namespace C1.FlexPivot
{
    /// <summary>Legacy name of the totals option; same names and values as C1.PivotEngine.ShowTotals.</summary>
    public enum ShowTotals
    {
        NoTotals = 0,
        None = NoTotals,
        Grand = 1,
        GrandTotals = Grand,
        Subtotals = 2
    }

    /// <summary>Legacy name of the pivot engine.</summary>
    public class C1FlexPivotEngine : C1.PivotEngine.C1PivotEngine
    {
        /// <summary>Creates an engine with no data source.</summary>
        public C1FlexPivotEngine()
        {
        }
    }
}

namespace C1.DataEngine
{
    /// <summary>Raw view of a DataEngine table; never created, no connection is made here.</summary>
    public class DataEngineView : System.ComponentModel.BindingList<object>
    {
        /// <summary>Number of records in the view.</summary>
        public long Size
        {
            get { return Count; }
        }
    }
}
