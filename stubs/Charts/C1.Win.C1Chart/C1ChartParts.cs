// Stand-in for the outside chart library that C1.Win.FlexPivot uses, written from its callers.
// The older chart's enums and the plain objects hanging off C1Chart (groups, data, area, axes,
// styles, titles, legend, tooltip).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.C1Chart
{
    public enum Chart2DTypeEnum
    {
        XYPlot,
        Pie,
        Bar,
        Area
    }

    public enum PlotElementEnum
    {
        Series,
        Points
    }

    public enum AnnotationMethodEnum
    {
        Values,
        ValueLabels
    }

    public enum TickMarksEnum
    {
        None,
        Inside,
        Outside,
        Cross
    }

    public enum FormatEnum
    {
        NumericGeneral,
        NumericManual
    }

    /// <summary>
    /// Colour schemes for the series. Custom and Default are not named schemes.
    /// </summary>
    public enum ColorGeneration
    {
        Default,
        Custom,
        Standard,
        Office,
        GrayScale,
        Pastel,
        Bright,
        Earth,
        Ocean,
        Warm1,
        Warm2,
        Cool1,
        Cool2
    }

    /// <summary>
    /// Text style: ForeColor and Font fall back to the parent style (or the control) until set.
    /// </summary>
    public class Style
    {
        C1Chart _owner;
        Style _parent;
        Color _foreColor = Color.Empty;
        Font _font;

        internal Style(C1Chart owner, Style parent)
        {
            _owner = owner;
            _parent = parent;
        }

        public Color ForeColor
        {
            get
            {
                if (!_foreColor.IsEmpty)
                {
                    return _foreColor;
                }
                return _parent != null ? _parent.ForeColor : _owner.ForeColor;
            }
            set { _foreColor = value; }
        }

        public Font Font
        {
            get { return _font ?? (_parent != null ? _parent.Font : _owner.Font); }
            set { _font = value; }
        }

        public bool ShouldSerializeForeColor()
        {
            return !_foreColor.IsEmpty;
        }

        public void ResetForeColor()
        {
            _foreColor = Color.Empty;
        }
    }

    /// <summary>
    /// Header or footer of the chart.
    /// </summary>
    public class Title
    {
        C1Chart _owner;
        string _text;
        bool _visible;

        internal Title(C1Chart owner, bool visible)
        {
            _owner = owner;
            _visible = visible;
            Style = new Style(owner, owner.Style);
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                _owner.OnPartChanged();
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                _owner.OnPartChanged();
            }
        }

        public Style Style { get; private set; }
    }

    public class Legend
    {
        C1Chart _owner;
        bool _visible;

        internal Legend(C1Chart owner)
        {
            _owner = owner;
            Style = new Style(owner, owner.Style);
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                _owner.OnPartChanged();
            }
        }

        public Style Style { get; private set; }
    }

    public class ChartLabels
    {
        internal ChartLabels(C1Chart owner)
        {
            DefaultLabelStyle = new Style(owner, owner.Style);
        }

        public Style DefaultLabelStyle { get; private set; }
    }

    /// <summary>
    /// Tooltip settings (stored only).
    /// </summary>
    public class ChartToolTip
    {
        public bool Enabled { get; set; }

        public PlotElementEnum PlotElement { get; set; }
    }

    public class ChartGroups
    {
        internal ChartGroups(C1Chart owner)
        {
            Group0 = new ChartGroup();
        }

        /// <summary>
        /// Only Group0 exists in this stub. The library's ChartGroups also has Group1, the group
        /// plotted against AxisY2.
        /// </summary>
        public ChartGroup Group0 { get; private set; }
    }

    public class ChartGroup
    {
        internal ChartGroup()
        {
            ChartData = new ChartData();
            ChartType = Chart2DTypeEnum.XYPlot;
        }

        public bool Stacked { get; set; }

        public bool Use3D { get; set; }

        public Chart2DTypeEnum ChartType { get; set; }

        public ChartData ChartData { get; private set; }
    }

    public class ChartData
    {
        internal ChartData()
        {
            SeriesList = new ChartDataSeriesCollection();
            Hole = double.MaxValue;
        }

        public ChartDataSeriesCollection SeriesList { get; private set; }

        /// <summary>
        /// Gets or sets the value that marks a missing point (drawn as a gap).
        /// </summary>
        public double Hole { get; set; }

        internal bool IsHole(double y)
        {
            return double.IsNaN(y) || double.IsInfinity(y) || y == Hole || y == (float)Hole;
        }
    }

    public class ChartDataSeriesCollection : IEnumerable
    {
        List<ChartDataSeries> _list = new List<ChartDataSeries>();

        public int Count
        {
            get { return _list.Count; }
        }

        public ChartDataSeries this[int index]
        {
            get { return _list[index]; }
        }

        public ChartDataSeries AddNewSeries()
        {
            var series = new ChartDataSeries();
            _list.Add(series);
            return series;
        }

        public void Clear()
        {
            _list.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }

    public class ChartDataSeries
    {
        internal ChartDataSeries()
        {
            LineStyle = new LineStyle();
            PointData = new ChartDataArray();
        }

        public string Label { get; set; }

        public string TooltipText { get; set; }

        public LineStyle LineStyle { get; private set; }

        public ChartDataArray PointData { get; private set; }
    }

    /// <summary>
    /// Line settings of a series. An empty Color means the palette colour; Transparent hides
    /// the line (points only).
    /// </summary>
    public class LineStyle
    {
        public LineStyle()
        {
            Thickness = 1;
        }

        public Color Color { get; set; }

        public int Thickness { get; set; }
    }

    public class ChartDataArray : IEnumerable
    {
        List<PointF> _points = new List<PointF>();

        public int Length
        {
            get { return _points.Count; }
        }

        public PointF this[int index]
        {
            get { return _points[index]; }
        }

        public void Add(PointF point)
        {
            _points.Add(point);
        }

        public IEnumerator GetEnumerator()
        {
            return _points.GetEnumerator();
        }
    }

    public class Area
    {
        internal Area(C1Chart owner)
        {
            Style = new Style(owner, owner.Style);
            PlotArea = new PlotArea();
            AxisX = new Axis(owner, this);
            AxisY = new Axis(owner, this);
            AxisY2 = new Axis(owner, this);
        }

        public bool Inverted { get; set; }

        public PlotArea PlotArea { get; private set; }

        public Axis AxisX { get; private set; }

        public Axis AxisY { get; private set; }

        public Axis AxisY2 { get; private set; }

        public Style Style { get; private set; }
    }

    public class PlotArea
    {
        internal PlotArea()
        {
            View3D = new View3D();
        }

        public bool Boxed { get; set; }

        public View3D View3D { get; private set; }
    }

    public class View3D
    {
        public int Depth { get; set; }

        public int Elevation { get; set; }

        public int Rotation { get; set; }
    }

    public class Axis
    {
        Area _area;
        Color _foreColor = Color.Empty;

        internal Axis(C1Chart owner, Area area)
        {
            _area = area;
            ValueLabels = new ValueLabelsCollection();
            GridMajor = new ChartGridStyle { Color = Color.LightGray };
            GridMinor = new ChartGridStyle { Color = Color.Gainsboro };
            ScrollBar = new AxisScrollBarSettings();
        }

        public bool Reversed { get; set; }

        /// <summary>
        /// Gets or sets the angle of the annotation text in degrees.
        /// </summary>
        public int AnnotationRotation { get; set; }

        public AnnotationMethodEnum AnnoMethod { get; set; }

        public ValueLabelsCollection ValueLabels { get; private set; }

        public TickMarksEnum TickMinor { get; set; }

        public ChartGridStyle GridMajor { get; private set; }

        public ChartGridStyle GridMinor { get; private set; }

        public FormatEnum AnnoFormat { get; set; }

        /// <summary>
        /// Gets or sets the .NET format string of the annotations (with FormatEnum.NumericManual).
        /// </summary>
        public string AnnoFormatString { get; set; }

        public AxisScrollBarSettings ScrollBar { get; private set; }

        public Color ForeColor
        {
            get { return _foreColor.IsEmpty ? _area.Style.ForeColor : _foreColor; }
            set { _foreColor = value; }
        }

        public bool ShouldSerializeForeColor()
        {
            return !_foreColor.IsEmpty;
        }

        public void ResetForeColor()
        {
            _foreColor = Color.Empty;
        }
    }

    public class ChartGridStyle
    {
        public ChartGridStyle()
        {
            Thickness = 1;
        }

        public bool Visible { get; set; }

        public Color Color { get; set; }

        public int Thickness { get; set; }
    }

    /// <summary>
    /// Axis scrolling: when Visible, a window of Scale * (Max - Min) is shown.
    /// </summary>
    public class AxisScrollBarSettings
    {
        public AxisScrollBarSettings()
        {
            Scale = 1;
        }

        public double Min { get; set; }

        public double Max { get; set; }

        public double Scale { get; set; }

        public bool Visible { get; set; }
    }

    public class ValueLabel
    {
        public ValueLabel(double value, string text)
        {
            NumericValue = value;
            Text = text;
        }

        public double NumericValue { get; set; }

        public string Text { get; set; }
    }

    public class ValueLabelsCollection : IEnumerable
    {
        List<ValueLabel> _list = new List<ValueLabel>();

        public int Count
        {
            get { return _list.Count; }
        }

        public ValueLabel this[int index]
        {
            get { return _list[index]; }
        }

        public ValueLabel Add(double value, string text)
        {
            var label = new ValueLabel(value, text);
            _list.Add(label);
            return label;
        }

        public void Clear()
        {
            _list.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
