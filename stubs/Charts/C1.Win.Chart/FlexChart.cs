// Stand-in for the outside chart library that C1.Win.FlexPivot uses, written from its callers.
// The newer chart: FlexChartBase, FlexChart (series on two axes) and FlexPie, with the plain
// helper objects the callers touch (styles, titles, legend, axes, series).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using C1.Chart;

namespace C1.Win.Chart
{
    /// <summary>
    /// Visual style of a chart element. StrokeColor is the text or line colour
    /// (Color.Empty when unset); setting it sets Stroke to a solid brush.
    /// </summary>
    public class ChartStyle
    {
        Brush _stroke;
        Color _strokeColor = Color.Empty;
        FlexChartBase _owner;

        internal ChartStyle(FlexChartBase owner)
        {
            _owner = owner;
            StrokeWidth = 1f;
        }

        public ChartStyle()
            : this(null)
        {
        }

        /// <summary>
        /// Gets or sets the brush used for lines and text; null means the default.
        /// </summary>
        public Brush Stroke
        {
            get { return _stroke; }
            set
            {
                _stroke = value;
                var solid = value as SolidBrush;
                _strokeColor = solid != null ? solid.Color : Color.Empty;
                _owner?.OnPartChanged();
            }
        }

        public Color StrokeColor
        {
            get { return _strokeColor; }
            set { Stroke = value.IsEmpty ? null : new SolidBrush(value); }
        }

        public float StrokeWidth { get; set; }

        public Font Font { get; set; }

        internal Color GetColor(Color fallback)
        {
            return _strokeColor.IsEmpty ? fallback : _strokeColor;
        }
    }

    /// <summary>
    /// A chart title (Header or Footer). A null or empty Content hides it.
    /// </summary>
    public class Title
    {
        string _content;
        FlexChartBase _owner;

        internal Title(FlexChartBase owner)
        {
            _owner = owner;
            Style = new ChartStyle(owner);
        }

        public string Content
        {
            get { return _content; }
            set
            {
                _content = value;
                _owner.OnPartChanged();
            }
        }

        public ChartStyle Style { get; private set; }
    }

    /// <summary>
    /// The chart legend. Position None hides it.
    /// </summary>
    public class Legend
    {
        Position _position = Position.Auto;
        FlexChartBase _owner;

        internal Legend(FlexChartBase owner)
        {
            _owner = owner;
            Style = new ChartStyle(owner);
        }

        public Position Position
        {
            get { return _position; }
            set
            {
                _position = value;
                _owner.OnPartChanged();
            }
        }

        public ChartStyle Style { get; private set; }
    }

    /// <summary>
    /// Data label settings (stored only).
    /// </summary>
    public class DataLabel
    {
        internal DataLabel(FlexChartBase owner)
        {
            Style = new ChartStyle(owner);
        }

        public ChartStyle Style { get; private set; }
    }

    /// <summary>
    /// Tooltip settings (stored only).
    /// </summary>
    public class ChartTooltipSettings
    {
        public string Content { get; set; }
    }

    /// <summary>
    /// A chart axis. AxisX is horizontal and AxisY vertical; in a Bar chart the categories
    /// run along AxisY.
    /// </summary>
    public class Axis
    {
        FlexChart _chart;
        object _dataSource;
        double _min = double.NaN;
        double _max = double.NaN;
        Position _position;
        IAxisGroupProvider _groupProvider;

        internal Axis(FlexChart chart, Position position)
        {
            _chart = chart;
            _position = position;
            Style = new ChartStyle(chart);
            MajorGridStyle = new ChartStyle(chart);
            MinorGridStyle = new ChartStyle(chart);
        }

        /// <summary>
        /// Gets the chart that owns the axis.
        /// </summary>
        public FlexChart Chart
        {
            get { return _chart; }
        }

        public double LabelAngle { get; set; }

        public bool MajorGrid { get; set; }

        public string Format { get; set; }

        public Position Position
        {
            get { return _position; }
            set
            {
                _position = value;
                _chart.OnPartChanged();
            }
        }

        /// <summary>
        /// Gets or sets the minimum shown value; NaN means automatic.
        /// </summary>
        public double Min
        {
            get { return _min; }
            set
            {
                _min = value;
                _chart.OnPartChanged();
            }
        }

        /// <summary>
        /// Gets or sets the maximum shown value; NaN means automatic.
        /// </summary>
        public double Max
        {
            get { return _max; }
            set
            {
                _max = value;
                _chart.OnPartChanged();
            }
        }

        /// <summary>
        /// Gets or sets the category labels (label i belongs to x = i). The getter returns the
        /// very object that was set.
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                _chart.OnPartChanged();
            }
        }

        public IAxisGroupProvider GroupProvider
        {
            get { return _groupProvider; }
            set
            {
                _groupProvider = value;
                _chart.OnPartChanged();
            }
        }

        public AxisGroupSeparator GroupSeparator { get; set; }

        public ChartStyle Style { get; private set; }

        public ChartStyle MajorGridStyle { get; private set; }

        public ChartStyle MinorGridStyle { get; private set; }

        internal PlotAxis ToPlotAxis(Color fore)
        {
            var axis = new PlotAxis
            {
                Angle = LabelAngle,
                Grid = MajorGrid,
                GridColor = MajorGridStyle.GetColor(Color.LightGray),
                Fore = Style.GetColor(fore),
                Format = Format,
                Visible = Position != Position.None,
                Min = Min,
                Max = Max
            };
            var items = _dataSource as IEnumerable;
            if (items != null && !(items is string))
            {
                int i = 0;
                foreach (var item in items)
                {
                    axis.Labels.Add(new KeyValuePair<double, string>(i++, Convert.ToString(item)));
                }
            }
            if (_groupProvider != null)
            {
                int levels = _groupProvider.GetLevels();
                for (int l = 0; l < levels; l++)
                {
                    axis.Groups.Add(ChartPainter.ToGroups(_groupProvider.GetRanges(l)));
                }
            }
            return axis;
        }
    }

    /// <summary>
    /// A data series. DataSource is a list of items; Binding and BindingX name the Y and X
    /// properties of each item.
    /// </summary>
    public class Series
    {
        public Series()
        {
            Style = new ChartStyle();
            Binding = "Y";
        }

        public string Name { get; set; }

        public string LegendGroup { get; set; }

        public object DataSource { get; set; }

        public string Binding { get; set; }

        public string BindingX { get; set; }

        public ChartStyle Style { get; private set; }

        /// <summary>
        /// Reads the points; on a category axis (one with labels) item i sits at label i,
        /// otherwise at its BindingX value.
        /// </summary>
        internal PlotSeries ToPlotSeries(bool byIndex)
        {
            var ps = new PlotSeries { Name = Name, Group = LegendGroup, StrokeWidth = Math.Max(1.5f, Style.StrokeWidth) };
            var items = DataSource as IEnumerable;
            if (items == null || items is string)
            {
                return ps;
            }
            int i = 0;
            foreach (var item in items)
            {
                ps.X.Add(byIndex || string.IsNullOrEmpty(BindingX) ? i : ChartPainter.ToDouble(ChartPainter.GetValue(item, BindingX)));
                ps.Y.Add(ChartPainter.ToDouble(string.IsNullOrEmpty(Binding) ? item : ChartPainter.GetValue(item, Binding)));
                i++;
            }
            return ps;
        }
    }

    /// <summary>
    /// The series of a FlexChart.
    /// </summary>
    public class SeriesCollection : Collection<Series>
    {
        FlexChart _chart;

        internal SeriesCollection(FlexChart chart)
        {
            _chart = chart;
        }

        protected override void InsertItem(int index, Series item)
        {
            base.InsertItem(index, item);
            _chart.OnPartChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _chart.OnPartChanged();
        }

        protected override void SetItem(int index, Series item)
        {
            base.SetItem(index, item);
            _chart.OnPartChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _chart.OnPartChanged();
        }
    }

    /// <summary>
    /// Base class of FlexChart and FlexPie: a control with a header, footer, legend and palette
    /// that paints itself and can draw onto any Graphics.
    /// </summary>
    public abstract class FlexChartBase : Control, ISupportInitialize
    {
        int _updateCount;
        Palette _palette = Palette.Standard;
        IList<Brush> _customPalette;

        protected FlexChartBase()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Header = new Title(this);
            Footer = new Title(this);
            Legend = new Legend(this);
            ToolTip = new ChartTooltipSettings();
        }

        public Title Header { get; private set; }

        public Title Footer { get; private set; }

        public Legend Legend { get; private set; }

        public ChartTooltipSettings ToolTip { get; private set; }

        [DefaultValue(Palette.Standard)]
        public Palette Palette
        {
            get { return _palette; }
            set
            {
                _palette = value;
                OnPartChanged();
            }
        }

        /// <summary>
        /// Gets or sets the brushes used when Palette is Custom.
        /// </summary>
        public IList<Brush> CustomPalette
        {
            get { return _customPalette; }
            set
            {
                _customPalette = value;
                OnPartChanged();
            }
        }

        public void BeginUpdate()
        {
            _updateCount++;
        }

        public void EndUpdate()
        {
            if (_updateCount > 0)
            {
                _updateCount--;
            }
            if (_updateCount == 0)
            {
                Invalidate();
            }
        }

        void ISupportInitialize.BeginInit()
        {
            BeginUpdate();
        }

        void ISupportInitialize.EndInit()
        {
            EndUpdate();
        }

        internal void OnPartChanged()
        {
            if (_updateCount == 0)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Draws the chart onto a Graphics (for printing).
        /// </summary>
        public void DrawChart(Graphics g, Point location, Size size)
        {
            ChartPainter.Paint(g, new RectangleF(location, size), BuildModel());
        }

        /// <summary>
        /// Copies an image of the chart, at its current size, to the clipboard.
        /// </summary>
        public void SaveImage()
        {
            SaveImage(Width, Height);
        }

        /// <summary>
        /// Copies an image of the chart with the given size to the clipboard.
        /// </summary>
        public void SaveImage(int width, int height)
        {
            // the clipboard may read the bitmap later, so it is not disposed here
            var bmp = new Bitmap(Math.Max(1, width), Math.Max(1, height));
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(BackColor.A == 255 ? BackColor : Color.White);
                DrawChart(g, Point.Empty, bmp.Size);
            }
            try
            {
                Clipboard.SetImage(bmp);
            }
            catch (ExternalException)
            {
                // the clipboard is busy: nothing is copied
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var rect = ClientRectangle;
            foreach (Control child in Controls)
            {
                if (!child.Visible)
                {
                    continue;
                }
                switch (child.Dock)
                {
                    case DockStyle.Bottom:
                        rect.Height -= child.Height;
                        break;
                    case DockStyle.Top:
                        rect.Y += child.Height;
                        rect.Height -= child.Height;
                        break;
                    case DockStyle.Left:
                        rect.X += child.Width;
                        rect.Width -= child.Width;
                        break;
                    case DockStyle.Right:
                        rect.Width -= child.Width;
                        break;
                }
            }
            ChartPainter.Paint(e.Graphics, rect, BuildModel());
        }

        internal Color[] GetColors()
        {
            if (_palette == Palette.Custom && _customPalette != null && _customPalette.Count > 0)
            {
                var colors = new Color[_customPalette.Count];
                for (int i = 0; i < colors.Length; i++)
                {
                    var brush = _customPalette[i];
                    var solid = brush as SolidBrush;
                    var linear = brush as LinearGradientBrush;
                    colors[i] = solid != null ? solid.Color : linear != null ? linear.LinearColors[0] : Color.Gray;
                }
                return colors;
            }
            return ChartPainter.GetPalette(_palette == Palette.Custom ? Palette.Standard : _palette);
        }

        internal PlotModel CreateModel()
        {
            var fore = ForeColor;
            var m = new PlotModel
            {
                Font = Font,
                Back = BackColor,
                Fore = fore,
                Title = Header.Content,
                TitleFont = Header.Style.Font ?? new Font(Font.FontFamily, Font.Size * 1.5f),
                TitleColor = Header.Style.GetColor(fore),
                Footer = Footer.Content,
                FooterFont = Footer.Style.Font,
                FooterColor = Footer.Style.GetColor(fore),
                LegendPosition = Legend.Position == Position.Auto ? Position.Right : Legend.Position,
                LegendFont = Legend.Style.Font,
                LegendColor = Legend.Style.GetColor(fore),
                Colors = GetColors()
            };
            return m;
        }

        internal abstract PlotModel BuildModel();
    }

    /// <summary>
    /// A chart of series drawn as columns, bars, lines, areas or points on two axes.
    /// </summary>
    public class FlexChart : FlexChartBase
    {
        C1.Chart.ChartType _chartType = C1.Chart.ChartType.Column;
        Stacking _stacking = Stacking.None;

        public FlexChart()
        {
            Series = new SeriesCollection(this);
            AxisX = new Axis(this, Position.Bottom);
            AxisY = new Axis(this, Position.Left);
            AxisY.MajorGrid = true;
            DataLabel = new DataLabel(this);
        }

        public SeriesCollection Series { get; private set; }

        public Axis AxisX { get; private set; }

        public Axis AxisY { get; private set; }

        public DataLabel DataLabel { get; private set; }

        [DefaultValue(C1.Chart.ChartType.Column)]
        public C1.Chart.ChartType ChartType
        {
            get { return _chartType; }
            set
            {
                _chartType = value;
                OnPartChanged();
            }
        }

        [DefaultValue(Stacking.None)]
        public Stacking Stacking
        {
            get { return _stacking; }
            set
            {
                _stacking = value;
                OnPartChanged();
            }
        }

        internal override PlotModel BuildModel()
        {
            var m = CreateModel();
            bool bar = _chartType == C1.Chart.ChartType.Bar;
            switch (_chartType)
            {
                case C1.Chart.ChartType.Bar: m.Kind = PlotKind.Bar; break;
                case C1.Chart.ChartType.Line: m.Kind = PlotKind.Line; break;
                case C1.Chart.ChartType.LineSymbols: m.Kind = PlotKind.LineSymbols; break;
                case C1.Chart.ChartType.Area: m.Kind = PlotKind.Area; break;
                case C1.Chart.ChartType.Scatter: m.Kind = PlotKind.Scatter; break;
                default: m.Kind = PlotKind.Column; break;
            }
            m.Stacked = _stacking == Stacking.Stacked;
            m.Category = (bar ? AxisY : AxisX).ToPlotAxis(m.Fore);
            m.Value = (bar ? AxisX : AxisY).ToPlotAxis(m.Fore);
            bool byIndex = (bar ? AxisY : AxisX).DataSource is IEnumerable;
            foreach (var s in Series)
            {
                m.Series.Add(s.ToPlotSeries(byIndex));
            }
            return m;
        }
    }

    /// <summary>
    /// A pie chart. DataSource is a list of items (ExpandoObject or plain objects); BindingName
    /// names the slice label and Binding is a comma-separated list of value names, one pie each.
    /// </summary>
    public class FlexPie : FlexChartBase
    {
        object _dataSource;
        string _binding;
        string _bindingName;

        public string Binding
        {
            get { return _binding; }
            set
            {
                _binding = value;
                OnPartChanged();
            }
        }

        public string BindingName
        {
            get { return _bindingName; }
            set
            {
                _bindingName = value;
                OnPartChanged();
            }
        }

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                OnPartChanged();
            }
        }

        internal override PlotModel BuildModel()
        {
            var m = CreateModel();
            m.Kind = PlotKind.Pie;
            var items = _dataSource as IEnumerable;
            if (items == null || items is string || string.IsNullOrEmpty(_binding))
            {
                return m;
            }
            // keys are not trimmed: a single space is a valid key
            var keys = _binding.Split(',');
            foreach (var key in keys)
            {
                m.Pies.Add(new PlotPie { Title = keys.Length > 1 ? key : null });
            }
            foreach (var item in items)
            {
                m.SliceNames.Add(Convert.ToString(ChartPainter.GetValue(item, _bindingName)));
                for (int k = 0; k < keys.Length; k++)
                {
                    m.Pies[k].Values.Add(ChartPainter.ToDouble(ChartPainter.GetValue(item, keys[k])));
                }
            }
            return m;
        }
    }
}
