// Stand-in for the outside chart library that C1.Win.FlexPivot uses, written from its callers.
// The older chart control: it keeps the groups, series, axes and titles the code hands it and
// paints them with the shared painter.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using C1.Chart;

namespace C1.Win.C1Chart
{
    /// <summary>
    /// A plain chart control: bars/columns, lines, points, areas or pies from
    /// ChartGroups.Group0, category labels from ChartArea.AxisX.ValueLabels.
    /// </summary>
    public class C1Chart : Control, ISupportInitialize
    {
        const int ScrollStrip = 14;

        int _updateCount;
        bool _repaint = true;
        ColorGeneration _colorGeneration = ColorGeneration.Default;
        double _scrollPos;

        public C1Chart()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);

            // every sub-object exists before a derived constructor runs
            Style = new Style(this, null);
            ChartGroups = new ChartGroups(this);
            ChartArea = new Area(this);
            Header = new Title(this, true);
            Footer = new Title(this, false);
            Legend = new Legend(this);
            ChartLabels = new ChartLabels(this);
            ToolTip = new ChartToolTip();
        }

        [Browsable(false)]
        public ChartGroups ChartGroups { get; private set; }

        [Browsable(false)]
        public Area ChartArea { get; private set; }

        [Browsable(false)]
        public Title Header { get; private set; }

        [Browsable(false)]
        public Title Footer { get; private set; }

        [Browsable(false)]
        public Legend Legend { get; private set; }

        [Browsable(false)]
        public ChartLabels ChartLabels { get; private set; }

        [Browsable(false)]
        public Style Style { get; private set; }

        [Browsable(false)]
        public ChartToolTip ToolTip { get; private set; }

        /// <summary>
        /// Gets or sets the colour scheme of the series. Any value is accepted; values that are
        /// not named schemes use the default colours. Setting it re-colours the series.
        /// </summary>
        public ColorGeneration ColorGeneration
        {
            get { return _colorGeneration; }
            set
            {
                _colorGeneration = value;
                OnPartChanged();
            }
        }

        /// <summary>
        /// Gets or sets whether changes repaint the chart; setting it back to true repaints.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(true)]
        public bool Repaint
        {
            get { return _repaint; }
            set
            {
                _repaint = value;
                if (value)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets a short text describing the chart settings.
        /// </summary>
        [Browsable(false)]
        public virtual string PropBag
        {
            get
            {
                var group = ChartGroups.Group0;
                var sb = new StringBuilder();
                sb.AppendFormat("<Chart ChartType=\"{0}\" Stacked=\"{1}\" Inverted=\"{2}\" ColorGeneration=\"{3}\" Series=\"{4}\" />",
                    group.ChartType, group.Stacked, ChartArea.Inverted, _colorGeneration, group.ChartData.SeriesList.Count);
                return sb.ToString();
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

        /// <summary>
        /// Applies a theme object to the control's colours and font; null resets them.
        /// </summary>
        public void ThemeChanged(object theme)
        {
            C1.Win.Themes.Theme.ApplyToStandIn(this, theme);
            Invalidate();
        }

        /// <summary>
        /// Draws the chart into the given rectangle of any Graphics (for printing).
        /// </summary>
        public void Draw(Graphics g, Rectangle r)
        {
            ChartPainter.Paint(g, r, BuildModel(false));
        }

        /// <summary>
        /// Copies an image of the chart to the clipboard.
        /// </summary>
        public void SaveImage(ImageFormat format)
        {
            var bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(BackColor.A == 255 ? BackColor : Color.White);
                Draw(g, new Rectangle(Point.Empty, bmp.Size));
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

        internal void OnPartChanged()
        {
            if (_updateCount == 0 && _repaint)
            {
                Invalidate();
            }
        }

        // ** painting

        bool IsScrolling
        {
            get
            {
                var sb = ChartArea.AxisX.ScrollBar;
                return sb.Visible && sb.Scale > 0 && sb.Scale < 1 && sb.Max > sb.Min && ChartGroups.Group0.ChartType != Chart2DTypeEnum.Pie;
            }
        }

        Rectangle GetStripRect()
        {
            var r = ClientRectangle;
            return ChartArea.Inverted
                ? new Rectangle(r.Right - ScrollStrip, r.Y, ScrollStrip, r.Height)
                : new Rectangle(r.X, r.Bottom - ScrollStrip, r.Width, ScrollStrip);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var rect = ClientRectangle;
            if (IsScrolling)
            {
                var strip = GetStripRect();
                if (ChartArea.Inverted)
                {
                    rect.Width -= ScrollStrip;
                }
                else
                {
                    rect.Height -= ScrollStrip;
                }
                var sb = ChartArea.AxisX.ScrollBar;
                e.Graphics.FillRectangle(SystemBrushes.ScrollBar, strip);
                var thumb = ChartArea.Inverted
                    ? new RectangleF(strip.X + 2, (float)(strip.Y + _scrollPos * (1 - sb.Scale) * strip.Height), strip.Width - 4, (float)(sb.Scale * strip.Height))
                    : new RectangleF((float)(strip.X + _scrollPos * (1 - sb.Scale) * strip.Width), strip.Y + 2, (float)(sb.Scale * strip.Width), strip.Height - 4);
                e.Graphics.FillRectangle(SystemBrushes.ControlDark, thumb);
            }
            ChartPainter.Paint(e.Graphics, rect, BuildModel(true));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            ScrollTo(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
            {
                ScrollTo(e);
            }
        }

        void ScrollTo(MouseEventArgs e)
        {
            if (!IsScrolling)
            {
                return;
            }
            var strip = GetStripRect();
            if (e.Button != MouseButtons.Left || !RectangleF.Inflate(strip, 0, ScrollStrip * 2).Contains(e.Location) && !strip.Contains(e.Location))
            {
                return;
            }
            var sb = ChartArea.AxisX.ScrollBar;
            double f = ChartArea.Inverted ? (e.Y - strip.Y) / (double)strip.Height : (e.X - strip.X) / (double)strip.Width;
            _scrollPos = Math.Max(0, Math.Min(1, (f - sb.Scale / 2) / (1 - sb.Scale)));
            Invalidate();
        }

        Color[] GetColors()
        {
            switch (_colorGeneration)
            {
                case ColorGeneration.Office: return ChartPainter.GetPalette(Palette.Modern);
                case ColorGeneration.Pastel: return ChartPainter.GetPalette(Palette.Light);
                case ColorGeneration.Bright: return ChartPainter.GetPalette(Palette.Highcontrast);
                case ColorGeneration.Earth: return ChartPainter.GetPalette(Palette.Organic);
                case ColorGeneration.Ocean: return ChartPainter.GetPalette(Palette.Midnight);
                case ColorGeneration.Warm2: return ChartPainter.GetPalette(Palette.Coral);
                case ColorGeneration.Cool1: return ChartPainter.GetPalette(Palette.Cerulean);
                case ColorGeneration.Cool2: return ChartPainter.GetPalette(Palette.Slate);
                case ColorGeneration.GrayScale:
                    return new[] { Color.FromArgb(64, 64, 64), Color.FromArgb(128, 128, 128), Color.FromArgb(96, 96, 96), Color.FromArgb(176, 176, 176), Color.FromArgb(32, 32, 32), Color.FromArgb(208, 208, 208) };
                case ColorGeneration.Warm1:
                    return new[] { Color.FromArgb(204, 68, 34), Color.FromArgb(238, 153, 34), Color.FromArgb(153, 34, 34), Color.FromArgb(255, 204, 68), Color.FromArgb(221, 102, 85), Color.FromArgb(170, 102, 34), Color.FromArgb(255, 136, 102), Color.FromArgb(119, 51, 17) };
                default: return ChartPainter.GetPalette(Palette.Standard);
            }
        }

        PlotModel BuildModel(bool scrolled)
        {
            var group = ChartGroups.Group0;
            var data = group.ChartData;
            var m = new PlotModel
            {
                Font = Font,
                Back = BackColor,
                Fore = Style.ForeColor,
                Title = Header.Visible ? Header.Text : null,
                TitleFont = Header.Style.Font,
                TitleColor = Header.Style.ForeColor,
                Footer = Footer.Visible ? Footer.Text : null,
                FooterFont = Footer.Style.Font,
                FooterColor = Footer.Style.ForeColor,
                LegendPosition = Legend.Visible ? Position.Right : Position.None,
                LegendFont = Legend.Style.Font,
                LegendColor = Legend.Style.ForeColor,
                Boxed = ChartArea.PlotArea.Boxed,
                Stacked = group.Stacked,
                Colors = GetColors()
            };

            // axes
            var ax = ChartArea.AxisX;
            var ay = ChartArea.AxisY;
            m.Category.Angle = ax.AnnotationRotation;
            m.Category.Grid = ax.GridMajor.Visible;
            m.Category.GridColor = ax.GridMajor.Color;
            m.Category.Fore = ax.ForeColor;
            m.Category.Reversed = ax.Reversed;
            foreach (ValueLabel label in ax.ValueLabels)
            {
                m.Category.Labels.Add(new System.Collections.Generic.KeyValuePair<double, string>(label.NumericValue, label.Text));
            }
            if (scrolled && IsScrolling)
            {
                var sb = ax.ScrollBar;
                double window = (sb.Max - sb.Min) * sb.Scale;
                m.Category.Min = sb.Min + _scrollPos * (sb.Max - sb.Min - window);
                m.Category.Max = m.Category.Min + window;
            }
            m.Value.Grid = ay.GridMajor.Visible;
            m.Value.GridColor = ay.GridMajor.Color;
            m.Value.Fore = ay.ForeColor;
            m.Value.Format = ay.AnnoFormat == FormatEnum.NumericManual ? ay.AnnoFormatString : null;

            // series
            bool allHidden = data.SeriesList.Count > 0;
            int points = 0;
            foreach (ChartDataSeries s in data.SeriesList)
            {
                var ps = new PlotSeries { Name = s.Label, StrokeWidth = Math.Max(1, s.LineStyle.Thickness) };
                foreach (PointF p in s.PointData)
                {
                    ps.X.Add(p.X);
                    ps.Y.Add(data.IsHole(p.Y) ? double.NaN : p.Y);
                }
                points = Math.Max(points, s.PointData.Length);
                allHidden &= s.LineStyle.Color == Color.Transparent;
                m.Series.Add(ps);
            }
            switch (group.ChartType)
            {
                case Chart2DTypeEnum.Bar:
                    m.Kind = ChartArea.Inverted ? PlotKind.Bar : PlotKind.Column;
                    break;
                case Chart2DTypeEnum.Area:
                    m.Kind = PlotKind.Area;
                    break;
                case Chart2DTypeEnum.Pie:
                    m.Kind = PlotKind.Pie;
                    break;
                default:
                    m.Kind = allHidden ? PlotKind.Scatter : PlotKind.Line;
                    break;
            }

            // pies: one per point index, one slice per series
            if (m.Kind == PlotKind.Pie)
            {
                foreach (var s in m.Series)
                {
                    m.SliceNames.Add(s.Name);
                }
                for (int p = 0; p < points && p < 36; p++)
                {
                    var pie = new PlotPie();
                    if (points > 1)
                    {
                        pie.Title = p.ToString();
                        foreach (var label in m.Category.Labels)
                        {
                            if (label.Key == p)
                            {
                                pie.Title = label.Value;
                                break;
                            }
                        }
                    }
                    foreach (var s in m.Series)
                    {
                        pie.Values.Add(p < s.Y.Count ? s.Y[p] : double.NaN);
                    }
                    m.Pies.Add(pie);
                }
            }
            return m;
        }
    }
}
