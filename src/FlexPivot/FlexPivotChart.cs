/*
 * Hosts either a FlexChart or a FlexPie inside a panel and rebuilds it from the pivot table of a
 * C1FlexPivotPanel. Setting changes, the panel's Updated event and the control becoming visible
 * all lead into UpdateChart. UpdateChart swaps the displayed chart in Controls and calls
 * BuildChart or BuildPieChart. Those methods read the engine's PivotTable and skip total rows and,
 * unless totals-only is on, total columns; they turn columns into series and rows into categories,
 * capped by MaxSeries and MaxPoints. Rebuilds are deferred while the control is hidden or while
 * ReadXml loads settings, with _dirty recording the skipped work. Axis scrollbars are sized after
 * each cartesian build and on resize, and a context menu mirrors the main settings.
 */
using System;
using C1.PivotEngine;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Drawing;
using C1.Win.Chart;
using C1.Win.Chart.Interaction;
using System.IO;
using C1.Util.Licensing;
using System.ComponentModel;
using C1.Win.C1Themes.Shared;
using System.Windows.Forms;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Represents a custom chart control, used for visualizing <see cref="C1.PivotEngine.C1PivotEngine"/> data.
    /// </summary>
    [ToolboxBitmap(typeof(FlexPivotChart), "FlexPivotChart.png")]
    [LicenseProvider()]
    [DefaultProperty("DataSource")]
    [Designer(typeof(C1.Win.FlexPivot.Design.C1FlexPivotControlDesigner))]
    [C1.Win.FlexPivot.Localization.C1Description("C1FlexPivotChart", "Represents a custom chart control for visualizing FlexPivot data.")]
    public class FlexPivotChart : Panel, ISupportInitialize, IFlexPivotChart, IC1ThemeControl
    {
        #region Object Model

        /// <summary>
        /// The panel whose Updated event drives rebuilds; its PivotEngine supplies the pivot table,
        /// total rows and columns, value fields and the view title used by every build.
        /// </summary>
        private C1FlexPivotPanel _flexPivotPanel;
        private ChartType _chartType;
        private ShowLegend _showLegend;
        private bool _showTitle;
        private bool _showGridlines;
        private bool _stacked;
        /// <summary>
        /// Set by every UpdateChart call and cleared only when BuildChart or BuildPieChart starts,
        /// so it records that a rebuild was requested but skipped; OnVisibleChanged uses it to
        /// catch up.
        /// </summary>
        private bool _dirty;
        private bool _totals;
        /// <summary>
        /// Created in the constructor and never replaced, so it always exists; it remains the owner
        /// of Palette and CustomPalette even while the pie is the chart on show.
        /// </summary>
        private FlexChart _chart;
        /// <summary>
        /// Created lazily, either by the Chart getter or by UpdateChart, the first time ChartType
        /// is Pie; null until then.
        /// </summary>
        private FlexPie _pieChart;
        /// <summary>
        /// While true, UpdateChart only marks the chart dirty unless forced; ReadXml sets it around
        /// its property assignments and _pivot_Updated clears it before rebuilding.
        /// </summary>
        private bool _isPivotUpdating;
        /// <summary>
        /// Null means the header falls back to the pivot engine's view title.
        /// </summary>
        private string _chartTitle;

        // fields: prevent charts from creating too many series/points:
        private const int MAX_SERIES = 20;
        /// <summary>
        /// Defaults for MaxSeries and MaxPoints; the build code reads the properties, not these
        /// constants.
        /// </summary>
        private const int MAX_POINTS = 300;

        #endregion Object Model

        #region Constructor

        /// <summary>
        /// Hidden from the editor; shows the licensing provider's about box for this control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowAboutBox()
        {
            ProviderInfo.ShowAboutBox(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1.Win.FlexPivot.FlexPivotChart"/> class.
        /// </summary>
        public FlexPivotChart()
        {
            // The licensing check runs before any child control is created.
            ProviderInfo.Validate(typeof(FlexPivotChart), this);

            // Start with the cartesian chart docked to fill the panel; the pie replaces it in
            // Controls only while ChartType is Pie.
            _chart = new FlexChart
            {
                Dock = DockStyle.Fill
            };
            Controls.Add(_chart);
            // Each of these setters calls UpdateChart when the value changes, so construction may
            // already attempt a build; with no DataSource that build returns early and leaves an
            // empty chart.
            ShowGridLines = true;
            ShowTitle = true;
            ChartType = ChartType.Bar;
            ShowLegend = ShowLegend.Automatic;
            Stacked = true;
            BackColor = Color.Transparent;
            // Resizing the panel recomputes the axis scrollbar window, since how many labels fit
            // depends on Width or Height.
            SizeChanged += Chart_SizeChanged;

            // The menu is built after the setters above have already run UpdateChart, which is why
            // UpateContextMenu checks every menu field for null.
            InitializeContextMenu();
        }

        /// <summary>
        /// Defines the title to show above the chart. This is a shortcut for setting the Header.Content
        /// property of the underlying <see cref="FlexChart"/> or <see cref="FlexPie"/> object.
        /// </summary>
        public string ChartTitle
        {
            set
            {
                _chartTitle = value;
                // Applies the title at once to whichever chart is current, without a full rebuild;
                // later builds read _chartTitle again. A null title falls back to the view title,
                // and ShowTitle false clears the header.
                if (Chart.Header != null)
                {
                    Chart.Header.Content = !ShowTitle ? null : _chartTitle ?? DataSource.PivotEngine.GetViewTitle();
                }
            }
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Gets or sets the chart type (Bar, Column, Line, Area, etc).
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("C1FlexPivotChart.ChartType", "Gets or sets the chart type (Bar, Column, Line, Area, etc).")]
        [DefaultValue(ChartType.Bar)]
        public ChartType ChartType
        {
            get
            {
                return _chartType;
            }
            set
            {
                // Only a real change triggers a rebuild, so assigning the current value does
                // nothing; the other settings below follow the same pattern.
                if (value != _chartType)
                {
                    _chartType = value;
                    UpdateChart();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether series should be stacked or placed side-by-side.
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("C1FlexPivotChart.Stacked", "Gets or sets whether series should be stacked or placed side-by-side.")]
        [DefaultValue(true)]
        public bool Stacked
        {
            get
            {
                return _stacked;
            }
            set
            {
                if (value != _stacked)
                {
                    _stacked = value;
                    // BuildChart maps this to the chart's Stacking; BuildPieChart does not read
                    // it.
                    UpdateChart();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the chart includes a legend describing each series.
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("C1FlexPivotChart.ShowLegend", "Gets or sets whether the chart includes a legend describing each series.")]
        [DefaultValue(ShowLegend.Automatic)]
        public ShowLegend ShowLegend
        {
            get
            {
                return _showLegend;
            }
            set
            {
                if (value != _showLegend)
                {
                    _showLegend = value;
                    UpdateChart();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the chart contains a title above the data.
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("C1FlexPivotChart.ShowTitle", "Gets or sets whether the chart contains a title above the data.")]
        [DefaultValue(true)]
        public bool ShowTitle
        {
            get
            {
                return _showTitle;
            }
            set
            {
                if (value != _showTitle)
                {
                    _showTitle = value;
                    UpdateChart();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the chart includes gridlines along the X axis.
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("C1FlexPivotChart.ShowGridLines", "Gets or sets whether the chart includes gridlines along the X axis.")]
        [DefaultValue(true)]
        public bool ShowGridLines
        {
            get
            {
                return _showGridlines;
            }
            set
            {
                if (value != _showGridlines)
                {
                    _showGridlines = value;
                    // Controls MajorGrid on the value axis only; SetupAxes always turns the
                    // category axis grid off.
                    UpdateChart();
                }
            }
        }

        /// <summary>
        /// Returns or sets the background color for the <see cref="FlexPivotChart"/>.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the data source that defines the pivot table and/or chart.
        /// </summary>
        [DefaultValue(null)]
        public C1FlexPivotPanel DataSource
        {
            get
            {
                return _flexPivotPanel;
            }
            set
            {
                // Detach from the old panel before attaching to the new one, so a panel never
                // keeps this control's handler after it is replaced.
                if (_flexPivotPanel != null)
                    _flexPivotPanel.Updated -= _pivot_Updated;
                _flexPivotPanel = value;

                if (_flexPivotPanel != null)
                    _flexPivotPanel.Updated += _pivot_Updated;

                // The rebuild runs even when the same panel is assigned again, because there is no
                // equality check in this setter.
                UpdateChart();
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of data series shown in the chart.
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("C1FlexPivotChart.MaxSeries", "Gets or sets the maximum number of data series shown in the chart.")]
        [DefaultValue(MAX_SERIES)]
        public int MaxSeries
        {
            get
            {
                return _maxSeries;
            }
            set
            {
                // Compared with Series.Count in BuildChart, so it limits series actually added
                // rather than columns scanned; 0 gives an empty chart with both axes hidden.
                if (value != _maxSeries)
                {
                    _maxSeries = value;
                    UpdateChart();
                }
            }
        }
        private int _maxSeries = MAX_SERIES;

        /// <summary>
        /// Gets or sets the maximum number of points shown in each series.
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("C1FlexPivotChart.MaxPoints", "Gets or sets the maximum number of points shown in each series.")]
        [DefaultValue(MAX_POINTS)]
        public int MaxPoints
        {
            get
            {
                return _maxPoints;
            }
            set
            {
                // Caps the number of view rows scanned, total rows included, so a series can end
                // up with fewer points than this value.
                if (value != _maxPoints)
                {
                    _maxPoints = value;
                    UpdateChart();
                }
            }
        }
        private int _maxPoints = MAX_POINTS;

        /// <summary>
        /// Gets or sets whether the chart should include only totals.
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("C1FlexPivotChart.ChartTotals", "Gets or sets whether the chart should include only totals.")]
        [DefaultValue(false)]
        public bool ChartTotals
        {
            get
            {
                return _totals;
            }
            set
            {
                // When on, and the engine shows total columns, only total columns become series.
                if (value != _totals)
                {
                    _totals = value;
                    UpdateChart();
                }
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Forces the chart to update itself immediately.
        /// </summary>
        public new void Update()
        {
            // A forced build ignores visibility and _isPivotUpdating, unlike the
            // UpdateChart(false) calls made by the setters.
            UpdateChart(true);
            // Then let the base control paint any areas still invalid.
            base.Update();
        }

        /// <summary>
        /// Gets or sets the color palette to use for the chart. 
        /// </summary>
        public C1.Chart.Palette Palette
        {
            get
            {
                return _chart.Palette;
            }
            set
            {
                // The cartesian chart holds the palette; BuildPieChart copies it to the pie on
                // each build, so a value set before the pie exists still reaches it.
                _chart.Palette = value;
                if (_pieChart != null)
                {
                    _pieChart.Palette = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets an alternative list of colors for consecutive data series.
        /// </summary>
        public IList<Brush> CustomPalette
        {
            get
            {
                return _chart.CustomPalette;
            }
            set
            {
                // Same split as Palette: _chart keeps the value and the pie receives a copy now
                // and on every pie build.
                _chart.CustomPalette = value;
                if (_pieChart != null)
                {
                    _pieChart.CustomPalette = value;
                }
            }
        }

        /// <summary>
        /// Gets the FlexChartBase instance inside the control.
        /// </summary>
        public FlexChartBase Chart
        {
            get
            {
                // Callers always get the chart that is currently displayed. For Pie the pie is
                // created here if it has not been built yet.
                if (ChartType == ChartType.Pie)
                {
                    // Creating the pie here lets callers such as ISupportInitialize or the color
                    // repainter reach it before UpdateChart has added it to Controls.
                    return _pieChart ?? (_pieChart = new FlexPie { Dock = DockStyle.Fill });
                }
                else
                {
                    return _chart;
                }
            }
        }

        /// <summary>
        /// Get or sets the value indicating whether to use axis scrollbart when number of labels is large.
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("FlexPivotChart.UseAxisScrollbar", "Gets or sets the value indicating whether to use axis scrollbart when number of labels is large.")]
        [DefaultValue(false)]
        public bool UseAxisScrollbar
        {
            get
            {
                return _useAxisScrollbar;
            }
            set
            {
                if (_useAxisScrollbar != value)
                {
                    _useAxisScrollbar = value;
                    // Uses the forced Update, so the scrollbar state is recomputed through
                    // BuildChart even while the control is hidden.
                    Update();
                }
            }
        }
        private bool _useAxisScrollbar = false;
        /// <summary>
        /// Scrollbars for the horizontal and vertical axis; each is non-null only while a scrollbar
        /// is attached, and RemoveScrollbar clears it.
        /// </summary>
        private AxisScrollbar _sbarX;
        private AxisScrollbar _sbarY;

        /// <summary>
        /// Gets or sets a value that determines whether the chart should group axis annotations for grouped data.
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("FlexPivotChart.ShowHierarchicalAxes", "Gets or sets a value that determines whether the chart should group axis annotations for grouped data.")]
        [DefaultValue(false)]
        public bool ShowHierarchicalAxes
        {
            get
            {
                return _showHierarchicalAxes;
            }
            set
            {
                if (_showHierarchicalAxes != value)
                {
                    // Takes effect only when the engine has more than one row field; SetupAxes
                    // otherwise keeps flat labels.
                    _showHierarchicalAxes = value;
                    Update();
                }
            }
        }
        private bool _showHierarchicalAxes = false;

        /// <summary>
        /// Gets or sets a value that determine whether to show groups in chart legend.
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("FlexPivotChart.LegendGroups", "Gets or sets a value that determine whether to show groups in chart legend.")]
        [DefaultValue(false)]
        public bool LegendGroups
        {
            get
            {
                return _legendGroups;
            }
            set
            {
                if (_legendGroups != value)
                {
                    // When on, AddSeries splits a series caption at its first semicolon into
                    // legend group and series name.
                    _legendGroups = value;
                    Update();
                }
            }
        }
        private bool _legendGroups = false;

        #endregion

        #region Events

        /// <summary>
        /// Occurs before the chart is updated
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("FlexPivotChart.Updating", "Occurs before the chart is updated")]
        public event EventHandler Updating;

        /// <summary>
        /// Raises the <see cref="Updating"/> event.
        /// </summary>
        protected virtual void OnUpdating()
        {
            if (Updating != null)
            {
                Updating(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs after the chart has been updated
        /// </summary>
        [C1.Win.FlexPivot.Localization.C1Description("FlexPivotChart.Updated", "Occurs after the chart has been updated")]
        public event EventHandler Updated;

        /// <summary>
        /// Raises the <see cref="Updated"/> event.
        /// </summary>
        protected virtual void OnUpdated()
        {
            if (Updated != null)
            {
                Updated(this, EventArgs.Empty);
            }
        }

        #endregion Events

        #region Internal Properties

        /// <summary>
        /// These explicit interface members expose the data source's engines and return null while
        /// no DataSource is set.
        /// </summary>
        [Obsolete("Use PivotEngine instead.")]
        C1.FlexPivot.C1FlexPivotEngine IFlexPivotChart.FlexPivotEngine => DataSource?.FlexPivotEngine;

        C1PivotEngine IFlexPivotChart.PivotEngine => DataSource?.PivotEngine;

        void IFlexPivotChart.Draw(Graphics g, Rectangle r)
        {
            // Renders whichever chart is current into the given rectangle of an outside Graphics
            // object.
            Chart?.DrawChart(g, r.Location, r.Size);
        }

        void IFlexPivotChart.SetForeColor()
        {
            // A new repainter snapshots the current chart's colors before forcing black text and
            // gray grid lines.
            _repainter = new ChartRepainter(this);
            _repainter.SetForeColor();
        }

        void IFlexPivotChart.ResetForeColor()
        {
            // Must follow SetForeColor, because the repainter created there holds the saved
            // colors; the field is cleared once they are restored.
            _repainter.ResetForeColor();
            _repainter = null;
        }

        #endregion Internal Properties

        #region Event Handlers

        /// <summary>
        /// Holds the color snapshot between SetForeColor and ResetForeColor; null at all other
        /// times.
        /// </summary>
        private ChartRepainter _repainter;

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing happens for both disposing and finalizing calls, so the panel no
            // longer holds this control's handler.
            if (_flexPivotPanel != null)
            {
                _flexPivotPanel.Updated -= _pivot_Updated;
            }
            if (disposing)
            {
                // Only the chart on show is in Controls, so both are disposed here.
                _chart.Dispose();
                _pieChart?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void _pivot_Updated(object sender, System.EventArgs e)
        {
            // A pivot update ends any suspension set by ReadXml, then rebuilds.
            _isPivotUpdating = false;
            UpdateChart();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Builds skipped while hidden are caught up when the control becomes visible again.
            if (Visible && _dirty)
            {
                UpdateChart();
            }
            base.OnVisibleChanged(e);
        }

        private void Chart_SizeChanged(object sender, EventArgs e)
        {
            UpdateChartScale();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+C saves an image of the current chart; the key is still passed to the base
            // handler afterwards.
            if (keyData == (Keys.C | Keys.Control))
            {
                if (_chart != null)
                {
                    this.Chart.SaveImage();
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region XML

        /// <summary>
        /// Writes the configuration of the control to a file.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        public void WriteXml(string path)
        {
            // FileMode.Create overwrites any existing file at the path.
            using (var stream = new FileStream(path, FileMode.Create))
            using (var xw = System.Xml.XmlWriter.Create(stream, C1PivotEngine.GetXmlWriterSettings()))
            {
                WriteXml(xw);
            }
        }

        /// <summary>
        /// Writes the configuration of the control to an XmlWriter.
        /// </summary>
        /// <param name="xw">XmlWriter object.</param>
        public void WriteXml(System.Xml.XmlWriter xw)
        {
            // Only these six settings are written, as string attributes of one element; ReadXml
            // reads back the same attribute names.
            xw.WriteStartElement("C1FlexPivotChart");

            xw.WriteAttributeString("ChartType", ChartType.ToString());
            xw.WriteAttributeString("ShowTitle", ShowTitle.ToString());
            xw.WriteAttributeString("ShowLegend", ShowLegend.ToString());
            xw.WriteAttributeString("ShowGridLines", ShowGridLines.ToString());
            xw.WriteAttributeString("Stacked", Stacked.ToString());
            xw.WriteAttributeString("ChartTotals", ChartTotals.ToString());

            xw.WriteEndElement();
        }

        /// <summary>
        /// Reads the configuration of the control from a file.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        public void ReadXml(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // The reader starts before the first node; ReadXml(XmlReader) advances it.
                var xr = System.Xml.XmlReader.Create(stream);
                ReadXml(xr);
            }
        }

        /// <summary>
        /// Reads the configuration of the control from an XmlReader.
        /// </summary>
        /// <param name="xr">XmlReader object.</param>
        public void ReadXml(System.Xml.XmlReader xr)
        {
            // Suppresses rebuilds while six setters run; each still sets _dirty, so the chart
            // rebuilds on the next pivot Updated event, forced Update or visibility change instead
            // of six times here.
            _isPivotUpdating = true;
            // The current node is examined before the first Read, so a reader already positioned
            // on the element works; the loop also ends at the end of input.
            for (bool done = false; !done; done = !xr.Read())
            {
                if (xr.NodeType == System.Xml.XmlNodeType.Element && xr.Name == "C1FlexPivotChart")
                {
                    // A missing attribute falls back to the same default the constructor sets.
                    ChartType = (ChartType)XmlHelper.GetEnumAttribute(xr, "ChartType", ChartType.Bar);
                    ShowTitle = XmlHelper.GetBoolAttribute(xr, "ShowTitle", true);
                    ShowLegend = (ShowLegend)XmlHelper.GetEnumAttribute(xr, "ShowLegend", ShowLegend.Automatic);
                    ShowGridLines = XmlHelper.GetBoolAttribute(xr, "ShowGridLines", true);
                    Stacked = XmlHelper.GetBoolAttribute(xr, "Stacked", true);
                    ChartTotals = XmlHelper.GetBoolAttribute(xr, "ChartTotals", false);
                    break;
                }
                // Stopping at the element's end tag keeps the loop from reading past it.
                if (xr.NodeType == System.Xml.XmlNodeType.EndElement && xr.Name == "C1FlexPivotChart")
                {
                    break;
                }
            }
            _isPivotUpdating = false;
        }

        #endregion

        #region Implementation

        private void UpdateChart()
        {
            UpdateChart(false);
        }

        private void UpdateChart(bool forceUpdate)
        {
            _dirty = true;
            // Every call sets _dirty first; by operator precedence the test is (Visible &&
            // !_isPivotUpdating) || forceUpdate, so a forced build always runs.
            if (Visible && !_isPivotUpdating || forceUpdate)
            {
                // build chart - raise changing event to allow client code to modify chart
                OnUpdating();

                // build the new chart
                if (ChartType == ChartType.Pie)
                {
                    // Only one chart is in Controls at a time: remove the other one, add the one
                    // to show if missing, then build it.
                    if (_pieChart == null)
                    {
                        _pieChart = new FlexPie
                        {
                            Dock = DockStyle.Fill
                        };
                    }

                    if (Controls.Contains(_chart))
                    {
                        Controls.Remove(_chart);
                    }

                    if (!Controls.Contains(_pieChart))
                    {
                        Controls.Add(_pieChart);
                    }

                    BuildPieChart();
                }
                else
                {
                    if (Controls.Contains(_pieChart))
                    {
                        Controls.Remove(_pieChart);
                    }

                    if (!Controls.Contains(_chart))
                    {
                        Controls.Add(_chart);
                    }

                    BuildChart();
                }

                // Context menu checks and visibility follow the settings after every build that
                // runs.
                UpateContextMenu();

                // done - raise chart updated event
                OnUpdated();
            }
        }

        private void BuildChart()
        {
            // Cleared first, so an early return for missing data still counts as built.
            _dirty = false;

            // Series are cleared before the null checks, so a missing panel, table or view leaves
            // an empty chart rather than stale series.
            _chart.Series.Clear();
            if (_flexPivotPanel == null
                || _flexPivotPanel.PivotEngine.PivotTable == null)
            {
                return;
            }

            var eng = _flexPivotPanel.PivotEngine;
            if (!eng.IsViewDefined)
            {
                return;
            }

            _chart.BeginUpdate();

            _chart.Stacking = Stacked ? C1.Chart.Stacking.Stacked : C1.Chart.Stacking.None;

            // Line maps to LineSymbols and Scatter to Line; Pie never reaches here, and any other
            // value leaves the previous chart type in place.
            switch (ChartType)
            {
                case ChartType.Bar:
                    _chart.ChartType = C1.Chart.ChartType.Bar;
                    break;
                case ChartType.Column:
                    _chart.ChartType = C1.Chart.ChartType.Column;
                    break;
                case ChartType.Area:
                    _chart.ChartType = C1.Chart.ChartType.Area;
                    break;
                case ChartType.Line:
                    _chart.ChartType = C1.Chart.ChartType.LineSymbols;
                    break;
                case ChartType.Scatter:
                    _chart.ChartType = C1.Chart.ChartType.Line;
                    break;
            }

            // get total rows and columns
            DataTable dt = eng.PivotTable;
            // Total rows and columns come back as dictionaries keyed by DataRow and DataColumn;
            // either may be null, meaning there are none.
            var totalRows = eng.GetTotalRows();
            var totalCols = eng.GetTotalColumns();
            // colCount only decides the automatic legend: 5 columns with 2 totals gives 3 and
            // shows the legend; totals-only with one value field gives 1 and hides it.
            int colCount = dt.Columns.Count;
            if (totalCols != null)
            {
                colCount -= totalCols.Count;
            }
            // Totals-only mode needs the setting, total columns shown by the engine and a non-null
            // totals dictionary.
            bool totalsOnly = _totals && eng.ShowTotalsColumns != ShowTotals.None && totalCols != null;
            if (totalsOnly)
            {
                colCount = eng.ValueFields.Count;
            }

            // show legend automatically only for multiple series
            switch (ShowLegend)
            {
                case ShowLegend.Automatic:
                    _chart.Legend.Position = colCount > 1 ? C1.Chart.Position.Bottom : C1.Chart.Position.None;
                    break;
                case ShowLegend.Always:
                    _chart.Legend.Position = C1.Chart.Position.Bottom;
                    break;
                case ShowLegend.Never:
                    _chart.Legend.Position = C1.Chart.Position.None;
                    break;
            }

            // add the chart series
            for (int i = 0; i < dt.Columns.Count && _chart.Series.Count < MaxSeries; i++)
            {
                var col = dt.Columns[i];

                if (totalsOnly)
                {
                    if (totalCols.ContainsKey(col) && eng.GetPivotKey(col) != null)
                    {
                        AddSeries(col, totalRows);
                    }
                }
                else if (totalCols == null || !totalCols.ContainsKey(col))
                {
                    AddSeries(col, totalRows);
                }
            }

            // setup axes
            SetupAxes(totalRows);

            _chart.Header.Content = !ShowTitle ? null : _chartTitle ?? eng.GetViewTitle();
            // The header font is the control's font scaled by 1.3, e.g. 10 pt becomes 13 pt.
            _chart.Header.Style.Font = new Font(Font.Name, Font.Size * 1.3f, Font.Style);
            _chart.EndUpdate();

            // Scrollbar sizing reads the category list that SetupAxes just assigned.
            UpdateChartScale();
        }

        private void SetupAxes(Dictionary<DataRow, bool> totalRows)
        {
            var eng = _flexPivotPanel.PivotEngine;
            // For Bar the chart's axes are swapped: categories sit on AxisY and values on AxisX,
            // so xAxis and yAxis here name the category and value roles.
            bool barChart = ChartType == ChartType.Bar;
            Axis xAxis = barChart ? _chart.AxisY : _chart.AxisX;
            Axis yAxis = barChart ? _chart.AxisX : _chart.AxisY;
            // Only non-bar category labels are tilted by 45 degrees.
            xAxis.LabelAngle = barChart ? 0 : 45;
            yAxis.LabelAngle = 0;
            xAxis.MajorGrid = false;
            yAxis.MajorGrid = ShowGridLines;
            // Drop any group provider from an earlier build before deciding whether to set one.
            xAxis.GroupProvider = yAxis.GroupProvider = null;

            // Hierarchical mode needs at least two row fields; labels then hold only the innermost
            // field's formatted value, and AxisGroupProvider is given the engine and the axis.
            if (eng.RowFields.Count > 1 && ShowHierarchicalAxes)
            {
                var list = new List<string>();
                var view = _flexPivotPanel.FlexPivotDefaultView;
                // Labels come from the first MaxPoints view rows, skipping total rows and rows
                // without a pivot key.
                for (int i = 0; i < view.Count && i < MaxPoints; i++)
                {
                    DataRowView rdv = view[i] as DataRowView;
                    if (totalRows == null || !totalRows.ContainsKey(rdv.Row))
                    {
                        var key = eng.GetPivotKey(rdv.Row);
                        if (key != null)
                        {
                            list.Add(key.GetFormattedValue(key.Fields.Count - 1));
                        }
                    }
                }

                if (barChart)
                {
                    // Bar labels are reversed, as AddSeries reverses bar data.
                    list.Reverse();
                }
                xAxis.DataSource = list;
                xAxis.GroupProvider = new AxisGroupProvider(eng, xAxis.Chart, xAxis);
                xAxis.GroupSeparator = barChart ? C1.Chart.AxisGroupSeparator.Vertical : C1.Chart.AxisGroupSeparator.Horizontal;
            }
            else
            {
                var list = new List<string>();
                var view = _flexPivotPanel.FlexPivotDefaultView;
                for (int i = 0; i < view.Count && i < MaxPoints; i++)
                {
                    DataRowView rdv = view[i] as DataRowView;
                    if (totalRows == null || !totalRows.ContainsKey(rdv.Row))
                    {
                        var key = eng.GetPivotKey(rdv.Row);
                        if (key != null)
                        {
                            // Flat mode uses the full caption, e.g. "East; Q1" for a two-field
                            // key.
                            list.Add(GetCaption(key));
                        }
                    }
                }

                if (barChart)
                {
                    list.Reverse();
                }
                xAxis.DataSource = list;
            }
            // The value axis takes its number format from the engine's value field.
            yAxis.DataSource = null;
            yAxis.Format = eng.ValueField.Format;
            // With no series added, both axes are hidden.
            xAxis.Position = yAxis.Position = _chart.Series.Count > 0 ? C1.Chart.Position.Auto : C1.Chart.Position.None;
        }

        private void AddSeries(DataColumn col, Dictionary<DataRow, bool> totalRows)
        {
            var eng = _flexPivotPanel.PivotEngine;
            var serie = new Series();
            serie.Style.StrokeWidth = 1f;
            var key = eng.GetPivotKey(col);
            string caption = GetCaption(key);
            int i;

            // The split needs a semicolon past index 0: "East; Sales" gives group "East" and name
            // " Sales", with the leading space kept.
            if (LegendGroups && (i = caption.IndexOf(';')) > 0)
            {
                serie.LegendGroup = caption.Substring(0, i);
                serie.Name = caption.Substring(i + 1);
            }
            else
            {
                serie.Name = caption;
            }
            var rdv = eng.PivotDefaultView;
            List<PointF> data = new List<PointF>();
            // X is a running index j over kept rows: with a total row at view index 2, the row at
            // index 3 gets X = 2. The MaxPoints cap counts skipped rows too.
            for (int i2 = 0, j = 0; i2 < rdv.Count && i2 < MaxPoints; i2++)
            {
                DataRow row = (rdv[i2] as DataRowView).Row;
                if (totalRows == null || !totalRows.ContainsKey(row))
                {
                    // Missing values become NaN through GetDouble.
                    data.Add(new PointF(j++, (float)GetDouble(row[col])));
                }
            }
            if (ChartType == ChartType.Bar)
            {
                // Reversed for Bar, as the labels are in SetupAxes.
                data.Reverse();
            }
            serie.DataSource = data;
            serie.Binding = "Y";
            serie.BindingX = "X";
            // An empty name is replaced by a single space before the series is added.
            if (string.IsNullOrEmpty(serie.Name))
            {
                serie.Name = " ";
            }
            _chart.Series.Add(serie);
        }

        /// <summary>
        /// Builds a series or category caption from a pivot key; escape replaces commas with spaces
        /// for use in the comma-separated pie binding.
        /// </summary>
        private string GetCaption(PivotKey key, bool escape = false)
        {
            var eng = _flexPivotPanel.PivotEngine;

            // start with field values
            StringBuilder sb = new StringBuilder();
            // No values gives the value field caption alone, e.g. "Sales"; one value gives that
            // value plus "; Sales" when the engine has several value fields; more values are
            // joined by "; ", e.g. "East; Q1".
            switch (key.Values.Length)
            {
                case 0:
                    if (key.ValueField != null)
                    {
                        sb.Append(key.ValueField.Caption);
                    }
                    break;
                case 1:
                    sb.Append(key.GetFormattedValue(0));
                    if (eng.ValueFields.Count > 1 && key.ValueField != null)
                    {
                        sb.AppendFormat("; {0}", key.ValueField.Caption);
                    }
                    break;
                default:
                    for (int i = 0; i < key.Values.Length; i++)
                    {
                        if (i > 0)
                        {
                            sb.Append("; ");
                        }
                        sb.Append(key.GetFormattedValue(i));
                    }
                    break;
            }

            // escape commas so we can use them as separators
            if (escape)
            {
                // For example "1,000" becomes "1 000".
                return sb.ToString().Replace(',', ' ');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Null and DBNull give NaN, doubles pass through, DateTime becomes its OLE Automation
        /// date, and any other value goes through Convert.ChangeType, which throws when it cannot
        /// convert.
        /// </summary>
        private static double GetDouble(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return double.NaN;
            }
            if (value is double)
            {
                return (double)value;
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToOADate();
            }
            return (double)System.Convert.ChangeType(value, typeof(double));
        }

        private void UpdateChartScale()
        {
            // The category axis, chosen with the same swap as SetupAxes.
            bool barChart = ChartType == ChartType.Bar;
            Axis xAxis = barChart ? _chart.AxisY : _chart.AxisX;
            var categories = xAxis.DataSource as List<string>;

            // no scrollbar - no sense
            if (categories == null || categories.Count == 0 || !UseAxisScrollbar)
            {
                // Without categories, or with the option off, remove both scrollbars.
                RemoveScrollbar(false);
                RemoveScrollbar(true);
                return;
            }

            // generate the scrollbar if needed
            double dim = 0;
            // Label sizes are fixed guesses, not measured from text.
            Graphics g = CreateGraphics();
            // Each label is assumed to need 40 by 20 pixels.
            SizeF txtSz = new SizeF(40, 20);
            double txtSzTotal = 0;
            // Bar categories stack vertically, so height is compared; other types lay labels out
            // along the width.
            switch (ChartType)
            {
                case ChartType.Bar:
                    dim = Height;
                    txtSzTotal = txtSz.Height * categories.Count;
                    break;
                default:
                    dim = Width;
                    txtSzTotal = txtSz.Width * categories.Count;
                    break;
            }
            // Scroll only when the labels overflow: a Column chart 400 wide with 25 categories
            // needs 25 × 40 = 1000, which exceeds 400.
            if (txtSzTotal > dim)
            {
                var sbar = barChart ? _sbarY : _sbarX;
                if (sbar == null)
                {
                    // A bar chart's category scrollbar goes on AxisY, which is moved to the left
                    // first.
                    if (barChart)
                    {
                        xAxis.Position = C1.Chart.Position.Left;
                        _sbarY = sbar = new AxisScrollbar(xAxis) { Width = 20, BackColor = SystemColors.ScrollBar };
                    }
                    else
                    {
                        _sbarX = sbar = new AxisScrollbar(xAxis) { Height = 20, BackColor = SystemColors.ScrollBar };
                    }
                    // A theme set earlier through ThemeChanged is applied to each new scrollbar.
                    _themeProxy?.ApplyThemeToObject(sbar);
                }
                // The range spans category centers 0 to n-1 with half a category of margin on each
                // side.
                sbar.Minimum = -0.5;
                sbar.Maximum = categories.Count - 0.5;
                if (barChart)
                {
                    sbar.UpperValue = sbar.Maximum;
                    // The bar window is anchored at the top: height 300 and 25 categories (500
                    // needed) give a lower value of 24.5 - 25 × 300 / 500 = 9.5, showing 15
                    // categories.
                    sbar.LowerValue = sbar.Maximum - categories.Count * dim / txtSzTotal;
                }
                else
                {
                    sbar.LowerValue = -0.5;
                    // The non-bar window is anchored at the left: width 400 and 25 categories give
                    // an upper value of 25 × 400 / 1000 = 10.
                    sbar.UpperValue = categories.Count * dim / txtSzTotal;
                }
                // Then remove any scrollbar left on the other axis, e.g. after switching between
                // Bar and another type.
                RemoveScrollbar(!barChart);
            }
            else
            {
                RemoveScrollbar(false);
                RemoveScrollbar(true);
            }
            g.Dispose();
        }

        /// <summary>
        /// y selects the vertical axis scrollbar (_sbarY); otherwise the horizontal one.
        /// </summary>
        private void RemoveScrollbar(bool y)
        {
            var sbar = y ? _sbarY : _sbarX;
            if (sbar != null)
            {
                sbar.Remove();
                sbar.Visible = false;
                if (y)
                {
                    _sbarY = null;
                    // Setting Min and Max to NaN drops the range the scrollbar imposed on that
                    // axis.
                    _chart.AxisY.Min = _chart.AxisY.Max = double.NaN;
                }
                else
                {
                    _sbarX = null;
                    _chart.AxisX.Min = _chart.AxisX.Max = double.NaN;
                }
                // Repaint so the removed scrollbar and the restored axis range show.
                Refresh();
            }
        }

        /// <summary>
        /// Protected so derived classes can adjust the items; UpateContextMenu refreshes their
        /// state after each build.
        /// </summary>
        protected ToolStripMenuItem miCopy;
        protected ToolStripMenuItem miStacked;
        protected ToolStripMenuItem miShowTitle;
        protected ToolStripMenuItem miShowGridLines;
        protected ToolStripMenuItem miShowLegend;
        protected ToolStripMenuItem miChartTypes;

        // build the chart
        private void BuildPieChart()
        {
            // Same early-return pattern as BuildChart; clearing DataSource first means a build
            // with missing data shows nothing.
            _dirty = false;
            _pieChart.DataSource = null;
            if (_flexPivotPanel == null
                || _flexPivotPanel.PivotEngine.PivotTable == null)
            {
                return;
            }

            var eng = _flexPivotPanel.PivotEngine;
            if (!eng.IsViewDefined)
            {
                return;
            }

            _pieChart.BeginUpdate();

            // get total rows and columns
            DataTable dt = eng.PivotTable;
            var totalRows = eng.GetTotalRows();
            var totalCols = eng.GetTotalColumns();
            int colCount = dt.Columns.Count;
            if (totalCols != null)
            {
                colCount -= totalCols.Count;
            }
            bool totalsOnly = _totals && eng.ShowTotalsColumns != ShowTotals.None && totalCols != null;
            if (totalsOnly)
            {
                colCount = eng.ValueFields.Count;
            }

            // show legend automatically only for multiple series
            switch (ShowLegend)
            {
                case ShowLegend.Automatic:
                    _pieChart.Legend.Position = colCount > 1 ? C1.Chart.Position.Bottom : C1.Chart.Position.None;
                    break;
                case ShowLegend.Always:
                    _pieChart.Legend.Position = C1.Chart.Position.Bottom;
                    break;
                case ShowLegend.Never:
                    _pieChart.Legend.Position = C1.Chart.Position.None;
                    break;
            }

            // fix headers
            var list = new List<dynamic>();
            // One dynamic item per kept row: "Name" holds the row caption, and each column with a
            // pivot key adds a property named by its escaped caption, total columns included.
            var view = _flexPivotPanel.FlexPivotDefaultView;
            for (int i = 0; i < view.Count && i < MaxPoints; i++)
            {
                DataRowView rdv = view[i] as DataRowView;
                if (totalRows == null || !totalRows.ContainsKey(rdv.Row))
                {
                    var key = eng.GetPivotKey(rdv.Row);
                    if (key != null)
                    {
                        var item = (IDictionary<string, object>)new System.Dynamic.ExpandoObject();
                        item.Add("Name", GetCaption(key));
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            var col = dt.Columns[j];
                            var key2 = eng.GetPivotKey(col);
                            if (key2 != null)
                            {
                                var caption = GetCaption(key2, true); // escape commas
                                // chart throws an exception if a binding string includes repeated commas,
                                // leaves empty caption and data 
                                if (string.IsNullOrEmpty(caption))
                                {
                                    caption = " ";                                    
                                }
                                // Stored under the escaped caption so property names match the
                                // names in the binding string built below.
                                item.Add(caption, GetDouble(rdv.Row[col]));
                            }
                        }
                        list.Add(item);
                    }
                }
            }

            // add the chart series
            var binding = "";
            // Binding lists the captions of the columns to plot, comma separated, e.g.
            // "East,West"; commas inside captions were already replaced by spaces, so they cannot
            // split a name.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                var col = dt.Columns[i];

                if (totalsOnly)
                {
                    if (totalCols.ContainsKey(col) && eng.GetPivotKey(col) != null)
                    {
                        if (!string.IsNullOrEmpty(binding)) binding += ",";
                        binding += GetCaption(eng.GetPivotKey(col), true); // escape commas
                    }
                }
                else if (totalCols == null || !totalCols.ContainsKey(col))
                {
                    if (!string.IsNullOrEmpty(binding)) binding += ",";

                    // chart throws an exception if a binding string includes repeated commas,
                    // leaves empty caption and data 
                    var caption = GetCaption(eng.GetPivotKey(col), true); // escape commas
                    if (string.IsNullOrEmpty(caption))
                    {
                        caption = " ";
                    }

                    binding += caption;
                }
            }

            _pieChart.Binding = binding;
            _pieChart.BindingName = "Name";
            _pieChart.DataSource = list;
            // The tooltip shows slice name and value in the value field's format, e.g. format n0
            // gives "{name}:{value:n0}".
            _pieChart.ToolTip.Content = "{name}:{value:" + eng.ValueField.Format + "}";
            _pieChart.Header.Content = !ShowTitle ? null : _chartTitle ?? eng.GetViewTitle();
            _pieChart.Header.Style.Font = new Font(Font.Name, Font.Size * 1.3f, Font.Style);
            // The pie takes its palette from _chart, which the Palette and CustomPalette setters
            // always update.
            _pieChart.Palette = _chart.Palette;
            _pieChart.CustomPalette = _chart.CustomPalette;
            _pieChart.EndUpdate();
        }
        /// <summary>
        /// Forwards initialization to whichever chart is current; if ChartType is already Pie, the
        /// Chart getter creates the pie here.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            var c = this.Chart as ISupportInitialize;
            if (c != null) c.BeginInit();
        }
        void ISupportInitialize.EndInit()
        {
            var c = this.Chart as ISupportInitialize;
            if (c != null) c.EndInit();
        }

        #endregion

        #region Initialize context menu

        /// <summary>
        /// Initializes context menu.
        /// </summary>
        protected virtual void InitializeContextMenu()
        {
            // Items toggle or set the public properties, so each click goes through the normal
            // rebuild path.
            ContextMenuStrip cms = new ContextMenuStrip();

            // Copy:
            miCopy = new ToolStripMenuItem(C1.Win.FlexPivot.Localization.Strings.Copy, null, (s, e) => { Chart.SaveImage(_chart.Width, _chart.Height); });
            // CheckOnClick flips the check mark on click; UpateContextMenu then sets it again from
            // the property after the rebuild.
            miStacked = new ToolStripMenuItem(C1.Win.FlexPivot.Localization.Strings.Stacked, null, (s, e) => { Stacked = !Stacked; }) { CheckOnClick = true };
            miShowTitle = new ToolStripMenuItem(C1.Win.FlexPivot.Localization.Strings.ShowTitle, null, (s, e) => { ShowTitle = !ShowTitle; }) { CheckOnClick = true };
            miShowGridLines = new ToolStripMenuItem(C1.Win.FlexPivot.Localization.Strings.ShowGridLines, null, (s, e) => { ShowGridLines = !ShowGridLines; }) { CheckOnClick = true };
            // Localized names form a '|'-separated list, indexed by enum value in
            // MenuItemFromEnum.
            string[] showLegendOptions = C1.Win.FlexPivot.Localization.Strings.ShowLegendOptions.Split('|');
            miShowLegend = MenuItemFromEnum<ShowLegend>(C1.Win.FlexPivot.Localization.Strings.ShowLegend, showLegendOptions, val => ShowLegend = val);
            string[] chartTypes = C1.Win.FlexPivot.Localization.Strings.ChartTypes.Split('|');
            miChartTypes = MenuItemFromEnum<ChartType>(C1.Win.FlexPivot.Localization.Strings.ChartType, chartTypes, val => ChartType = val);

            cms.Items.Add(miChartTypes);
            cms.Items.Add(miShowLegend);
            cms.Items.Add(new ToolStripSeparator());
            cms.Items.Add(miShowTitle);
            cms.Items.Add(miShowGridLines);
            cms.Items.Add(miStacked);
            cms.Items.Add(new ToolStripSeparator());
            cms.Items.Add(miCopy);

            // Assigning ContextMenuStrip attaches the menu to this panel.
            ContextMenuStrip = cms;
        }

        #endregion

        #region Implement context menu

        /// <summary>
        /// Update UI. Control Item status in control's context menu.
        /// </summary>
        protected virtual void UpateContextMenu()
        {
            if (miStacked != null)
            {
                // The Stacked and gridline items are hidden for Pie, whose build reads neither
                // setting.
                miStacked.Visible = ChartType != ChartType.Pie;
                miStacked.Checked = Stacked;
            }
            if (miShowGridLines != null)
            {
                miShowGridLines.Visible = ChartType != ChartType.Pie;
                miShowGridLines.Checked = ShowGridLines;
            }
            if (miShowTitle != null)
            {
                miShowTitle.Checked = ShowTitle;
            }
            if (miChartTypes != null)
            {
                // Submenu items carry their enum value in Tag, set by MenuItemFromEnum.
                foreach (ToolStripMenuItem item in miChartTypes.DropDownItems)
                {
                    item.Checked = (ChartType)item.Tag == ChartType;
                }
            }
            if (miShowLegend != null)
            {
                foreach (ToolStripMenuItem item in miShowLegend.DropDownItems)
                {
                    item.Checked = (ShowLegend)item.Tag == ShowLegend;
                }
            }
        }

        /// <summary>
        /// Builds a submenu with one item per enum value; its text is names[value] when that entry
        /// exists, otherwise the enum's own name.
        /// </summary>
        private ToolStripMenuItem MenuItemFromEnum<T>(string text, string[] names, Action<T> action)
            where T : Enum
        {
            var m = new ToolStripMenuItem(text);
            foreach (T item in Enum.GetValues(typeof(T)))
            {
                // The enum's integer value indexes names, so names must be ordered like the
                // numeric values.
                int i = Convert.ToInt32(item);
                var miItem = new ToolStripMenuItem((names != null && i < names.Length ? names[i] : item.ToString()), null,
                    (s, e) =>
                    {
                        // A click checks only the clicked item before running the action.
                        foreach (ToolStripMenuItem m1 in m.DropDownItems)
                        {
                            m1.Checked = m1 == s;
                        }
                        action?.Invoke(item);
                    }) { Tag = item };
                m.DropDownItems.Add(miItem);
            }
            return m;
        }
        #endregion

        #region C1ThemeProxy

        /// <summary>
        /// Set only by ThemeChanged with a non-null theme; used when new scrollbars are created.
        /// </summary>
        internal C1ThemeProxy _themeProxy { get; set; }

        /// <summary>
        /// Invoked when the theme ChangeTheme of the control is changed.
        /// </summary>
        /// <param name="theme">
        /// Actually C1Theme. Declared as object because of the nothing need to do in WinForms app and
        /// the unity of API for WinForms and Silverlight
        /// </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ThemeChanged(object theme)
        {
            // A null theme keeps the earlier proxy but is still passed on to existing scrollbars.
            if (theme != null)
            {
                _themeProxy = new C1ThemeProxy(theme);
            }
            _sbarX?.ThemeChanged(theme);
            _sbarY?.ThemeChanged(theme);
        }
        Size IFlexPivotChart.Size => Size;
        #endregion

        #region Helper classes

        /// <summary>
        /// Snapshots the current chart's text, legend, header, footer, label, axis and grid colors,
        /// forces black text and gray grids, and restores the snapshot afterwards.
        /// </summary>
        class ChartRepainter
        {
            FlexPivotChart _chart;
            /// <summary>
            /// Nullable so an empty color can be restored as unset rather than as Color.Empty.
            /// </summary>
            Color? _color, _legendColor, _headerColor, _footerColor, _labelColor,
                _xColor, _yColor;
            /// <summary>
            /// Grid colors are stored as they are and restored directly.
            /// </summary>
            Color _xMajorColor, _xMinorColor, _yMajorColor, _yMinorColor;

            public ChartRepainter(FlexPivotChart chart)
            {
                _chart = chart;
                SaveDefaults();
            }

            private void SaveDefaults()
            {
                // Reads whichever chart is current; label and axis colors exist only on FlexChart,
                // so they are skipped for the pie.
                var chart = _chart.Chart;
                var fc = chart as FlexChart;
                _color = chart.ForeColor.IsEmpty ? default(Color?) : chart.ForeColor;
                _legendColor = chart.Legend.Style.StrokeColor.IsEmpty ? default(Color?) : chart.Legend.Style.StrokeColor;
                _headerColor = chart.Header.Style.StrokeColor.IsEmpty ? default(Color?) : chart.Header.Style.StrokeColor;
                _footerColor = chart.Footer.Style.StrokeColor.IsEmpty ? default(Color?) : chart.Footer.Style.StrokeColor;
                if (fc != null)
                {
                    _labelColor = fc.DataLabel.Style.StrokeColor.IsEmpty ? default(Color?) : fc.DataLabel.Style.StrokeColor;
                    _xColor = fc.AxisX.Style.StrokeColor.IsEmpty ? default(Color?) : fc.AxisX.Style.StrokeColor;
                    _xMajorColor = fc.AxisX.MajorGridStyle.StrokeColor;
                    _xMinorColor = fc.AxisX.MinorGridStyle.StrokeColor;
                    _yColor = fc.AxisY.Style.StrokeColor.IsEmpty ? default(Color?) : fc.AxisY.Style.StrokeColor;
                    _yMajorColor = fc.AxisY.MajorGridStyle.StrokeColor;
                    _yMinorColor = fc.AxisY.MinorGridStyle.StrokeColor;
                }
            }

            public void SetForeColor()
            {
                // Fixed colors: black for text and axes, gray for grid lines.
                var color = Color.Black;
                var gridColor = Color.Gray;

                var chart = _chart.Chart;
                var fc = _chart.Chart as FlexChart;
                chart.BeginUpdate();
                chart.ForeColor = color;
                chart.Legend.Style.StrokeColor = color;
                chart.Header.Style.StrokeColor = color;
                chart.Footer.Style.StrokeColor = color;
                if (fc != null)
                {
                    fc.DataLabel.Style.StrokeColor = color;
                    fc.AxisX.Style.StrokeColor = color;
                    fc.AxisX.MajorGridStyle.StrokeColor = gridColor;
                    fc.AxisX.MinorGridStyle.StrokeColor = gridColor;
                    fc.AxisY.Style.StrokeColor = color;
                    fc.AxisY.MajorGridStyle.StrokeColor = gridColor;
                    fc.AxisY.MinorGridStyle.StrokeColor = gridColor;
                }
                chart.EndUpdate();
            }

            public void ResetForeColor()
            {
                var chart = _chart.Chart;
                var fc = _chart.Chart as FlexChart;
                chart.BeginUpdate();

                // An unset original is restored by resetting ForeColor or clearing Stroke, rather
                // than by assigning Color.Empty.
                if (_color.HasValue) chart.ForeColor = _color.Value; else chart.ResetForeColor();
                if (_legendColor.HasValue) chart.Legend.Style.StrokeColor = _legendColor.Value; else chart.Legend.Style.Stroke = null;
                if (_headerColor.HasValue) chart.Header.Style.StrokeColor = _headerColor.Value; else chart.Header.Style.Stroke = null;
                if (_footerColor.HasValue) chart.Footer.Style.StrokeColor = _footerColor.Value; else chart.Footer.Style.Stroke = null;
                if (fc != null)
                {
                    if (_labelColor.HasValue) fc.DataLabel.Style.StrokeColor = _labelColor.Value; else fc.DataLabel.Style.Stroke = null;
                    if (_xColor.HasValue) fc.AxisX.Style.StrokeColor = _xColor.Value; else fc.AxisX.Style.Stroke = null;
                    fc.AxisX.MajorGridStyle.StrokeColor = _xMajorColor;
                    fc.AxisX.MinorGridStyle.StrokeColor = _xMinorColor;
                    if (_yColor.HasValue) fc.AxisY.Style.StrokeColor = _yColor.Value; else fc.AxisY.Style.Stroke = null;
                    fc.AxisY.MajorGridStyle.StrokeColor = _yMajorColor;
                    fc.AxisY.MinorGridStyle.StrokeColor = _yMinorColor;
                }

                _chart.Chart.EndUpdate();
            }
        }

        #endregion
    }
}
