/*
 * Displays a pivot panel's table as a chart and rebuilds it whenever the panel raises Updated or a
 * display property changes. Every setter funnels into UpdateChart, which marks the chart dirty and
 * runs BuildChart only when the control is visible or the rebuild is forced. A hidden chart is
 * rebuilt later from OnVisibleChanged. BuildChart clears the series, maps ChartType onto the base
 * chart, adds one series per chosen table column through AddSeries, labels axis X from the pivot
 * rows and then sizes the axis scroll bar. The nested ChartRepainter saves and restores text and
 * grid colors around SetForeColor and ResetForeColor, which must be called in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using C1.PivotEngine;
using C1.Util.Licensing;
using C1.Win.C1Chart;
using C1.Win.FlexPivot.Design;
using C1.Win.FlexPivot.Localization;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Represents a custom chart control for visualizing FlexPivot data.
    /// </summary>
    [ToolboxBitmap(typeof(C1FlexPivotChart), "C1FlexPivotChart.png")]
    [LicenseProvider]
    [DefaultProperty("DataSource")]
    [Designer(typeof(C1FlexPivotControlDesigner))]
    [C1Description("C1FlexPivotChart", "Represents a custom chart control for visualizing FlexPivot data.")]
    public class C1FlexPivotChart : C1Chart.C1Chart, IFlexPivotChart
    {
        #region ** fields

        /// <summary>
        /// The panel whose Updated event drives rebuilds; it is attached and detached only through
        /// DataSource and Dispose.
        /// </summary>
        C1FlexPivotPanel    _flexPivotPanel;
        ChartType           _chartType;
        ShowLegend          _showLegend;
        bool _showTitle;
        bool                _showGridlines;
        bool                _stacked;
        /// <summary>
        /// Set by every rebuild request and cleared as BuildChart starts, so a change made while
        /// the control is hidden stays recorded until OnVisibleChanged rebuilds it.
        /// </summary>
        bool                _dirty;
        bool                _totals;
        /// <summary>
        /// The palette chosen through ColorGeneration; BuildChart reapplies it to the base chart on
        /// every rebuild.
        /// </summary>
        C1Chart.ColorGeneration _palette;
        /// <summary>
        /// Explicit title from ChartTitle; null means the pivot view title is shown instead.
        /// </summary>
        string              _chartTitle;
        /// <summary>
        /// Color snapshot that exists only between IFlexPivotChart.SetForeColor and ResetForeColor.
        /// </summary>
        ChartRepainter      _repainter;

        #endregion

        #region ** ctor

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowAboutBox()
        {
            ProviderInfo.ShowAboutBox(this);
        }

        /// <summary>
        /// Creates a new <see cref="C1FlexPivotChart"/> object.
        /// </summary>
        public C1FlexPivotChart()
        {
            ProviderInfo.Validate(typeof(C1FlexPivotChart), this);

            // Each assignment goes through its property setter, so a value that differs from the
            // field's initial value also requests a rebuild; any rebuild that runs here finds no
            // DataSource and stops after clearing the series.
            ShowGridLines = true;
            ShowTitle = true;
            ChartType = ChartType.Bar;
            ShowLegend = ShowLegend.Automatic;
            Stacked = true;
            ColorGeneration = C1Chart.ColorGeneration.Warm1;

            // enable tooltips for individual series
            ToolTip.Enabled = true;

            // hide vertical gridlines
            ChartArea.AxisX.GridMajor.Visible = false;

            // Transparent by default, which the Ctrl+C handler in ProcessCmdKey replaces with a
            // temporary contrasting background.
            base.BackColor = Color.Transparent;
            // Keeps the axis X scroll bar proportional to the control size after every resize.
            SizeChanged += new EventHandler(Chart_SizeChanged);
        }

        /// <summary>
        /// Default caps: BuildChart stops adding series at MaxSeries, and both AddSeries and the
        /// axis X labels stop at MaxPoints. A value of zero or less leaves the chart with no series
        /// or no points, since the loop conditions fail at once.
        /// </summary>
        const int MAX_SERIES = 20;
        int _maxSeries = MAX_SERIES;
        const int MAX_POINTS = 300;
        int _maxPoints = MAX_POINTS;

        /// <summary>
        /// Sets the chart title.
        /// </summary>
        public string ChartTitle
        {
            set
            {
                // Stored so that BuildChart reapplies the same title on every later rebuild.
                _chartTitle = value;
                if (Header != null)
                {
                    // A null title falls back to the view title, or to no text without a DataSource.
                    Header.Text = _chartTitle ?? DataSource?.PivotEngine.GetViewTitle();
                }
            }
        }

        /// <summary>
        /// Gets or sets the chart type (Bar, Column, Line, Area, etc).
        /// </summary>
        [C1Description("C1FlexPivotChart.ChartType", "Gets or sets the chart type (Bar, Column, Line, Area, etc).")]
        [DefaultValue(ChartType.Bar)]
        public ChartType ChartType
        {
            get { return _chartType; }
            set
            {
                // Like the other display setters, the equality check skips the rebuild when the
                // value is unchanged.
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
        [C1Description("C1FlexPivotChart.Stacked", "Gets or sets whether series should be stacked or placed side-by-side.")]
        [DefaultValue(true)]
        public bool Stacked
        {
            get { return _stacked; }
            set
            {
                if (value != _stacked)
                {
                    _stacked = value;
                    UpdateChart();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the chart includes a legend describing each series.
        /// </summary>
        [C1Description("C1FlexPivotChart.ShowLegend", "Gets or sets whether the chart includes a legend describing each series.")]
        [DefaultValue(ShowLegend.Automatic)]
        public ShowLegend ShowLegend
        {
            get { return _showLegend; }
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
        [C1Description("C1FlexPivotChart.ShowTitle", "Gets or sets whether the chart contains a title above the data.")]
        [DefaultValue(true)]
        public bool ShowTitle
        {
            get { return _showTitle; }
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
        [C1Description("C1FlexPivotChart.ShowGridLines", "Gets or sets whether the chart includes gridlines along the X axis.")]
        [DefaultValue(true)]
        public bool ShowGridLines
        {
            get { return _showGridlines; }
            set
            {
                if (value != _showGridlines)
                {
                    _showGridlines = value;
                    UpdateChart();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color scheme used for the data series.
        /// </summary>
        [C1Description("C1FlexPivotChart.ColorGeneration", "Gets or sets the color scheme used for the data series.")]
        [DefaultValue(C1Chart.ColorGeneration.Warm1)]
        public C1Chart.ColorGeneration ColorGeneration
        {
            get { return _palette; }
            set
            {
                if (value != _palette)
                {
                    _palette = value;
                    UpdateChart();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string PropBag
        {
            get
            {
                return base.PropBag;
            }
        }

        /// <summary>
        /// Gets the chart ToolTip.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ChartToolTip ToolTip
        {
            get
            {
                return base.ToolTip;
            }
        }

        [DefaultValue(typeof(System.Drawing.Color), "Transparent")]
        public override System.Drawing.Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// Gets or sets the FlexPivotPanel that will provide the chart's data.
        /// </summary>
        [DefaultValue(null)]
        public C1FlexPivotPanel DataSource
        {
            get { return _flexPivotPanel; }
            set
            {
                // Detaching from the previous panel first means that reassigning the same panel
                // still leaves exactly one Updated handler. A replaced panel no longer triggers
                // rebuilds here.
                if (_flexPivotPanel != null)
                {
                    _flexPivotPanel.Updated -= _pivot_Updated;
                }
                _flexPivotPanel = value;
                if (_flexPivotPanel != null)
                {
                    _flexPivotPanel.Updated += _pivot_Updated;
                }
                // Runs even when the new value is null, which leaves the chart with its series
                // cleared.
                UpdateChart();
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of data series shown in the chart.
        /// </summary>
        [C1Description("C1FlexPivotChart.MaxSeries", "Gets or sets the maximum number of data series shown in the chart.")]
        [DefaultValue(MAX_SERIES)]
        public int MaxSeries
        {
            get { return _maxSeries; }
            set
            {
                if (value != _maxSeries)
                {
                    _maxSeries = value;
                    UpdateChart();
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of points shown in each series.
        /// </summary>
        [C1Description("C1FlexPivotChart.MaxPoints", "Gets or sets the maximum number of points shown in each series.")]
        [DefaultValue(MAX_POINTS)]
        public int MaxPoints
        {
            get { return _maxPoints; }
            set
            {
                if (value != _maxPoints)
                {
                    _maxPoints = value;
                    UpdateChart();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the chart should include only totals.
        /// </summary>
        [C1Description("C1FlexPivotChart.ChartTotals", "Gets or sets whether the chart should include only totals.")]
        [DefaultValue(false)]
        public bool ChartTotals
        {
            get { return _totals; }
            set
            {
                // Totals mode only takes effect when the pivot shows total columns; BuildChart
                // otherwise charts the non-total columns.
                if (value != _totals)
                {
                    _totals = value;
                    UpdateChart();
                }
            }
        }
        #endregion

        /// <summary>
        /// Updates the chart data.
        /// </summary>
        public new void Update()
        {
            // Forcing bypasses the visibility test in UpdateChart, so the data is rebuilt even
            // while the control is hidden.
            UpdateChart(true);
            base.Update();
        }

        #region ** IC1FlexPivotChart implementation
        /// <summary>
        /// Gets the underlying <see cref="C1.FlexPivot.C1FlexPivotEngine"/>.
        /// </summary>
        [Obsolete("Use PivotEngine instead.")]
        C1.FlexPivot.C1FlexPivotEngine IFlexPivotChart.FlexPivotEngine
        {
            get { return DataSource?.FlexPivotEngine; }
        }
        /// <summary>
        /// Gets the underlying <see cref="C1PivotEngine"/>.
        /// </summary>
        C1PivotEngine IFlexPivotChart.PivotEngine
        {
            get { return DataSource?.PivotEngine; }
        }
        void IFlexPivotChart.SetForeColor()
        {
            // The new repainter snapshots the current colors before overwriting them, so
            // ResetForeColor can put them back.
            _repainter = new ChartRepainter(this);
            _repainter.SetForeColor();
        }
        void IFlexPivotChart.ResetForeColor()
        {
            // Requires a preceding SetForeColor, the only place _repainter is created; the
            // snapshot is dropped once it has been restored.
            _repainter.ResetForeColor();
            _repainter = null;
        }
        #endregion

        #region ** C1Chart overrides
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="C1FlexPivotChart"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (_flexPivotPanel != null)
            {
                // Unsubscribing keeps the panel from calling back into a disposed chart.
                _flexPivotPanel.Updated -= _pivot_Updated;
            }
            base.Dispose(disposing);
        }
        
        void _pivot_Updated(object sender, EventArgs e)
        {
            UpdateChart();
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.VisibleChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Only a chart with pending changes is rebuilt here.
            if (Visible && _dirty)
            {
                UpdateChart();
            }
            base.OnVisibleChanged(e);
        }

        void Chart_SizeChanged(object sender, EventArgs e)
        {
            // Only rescales the existing axis X labels; no data is rebuilt.
            UpdateChartScale();
        }

        /// <summary>
        /// Processes a command key.
        /// </summary>
        /// <param name="msg">A <see cref="Message"/>, passed by reference, that represents the Win32 message to process.</param>
        /// <param name="keyData">One of the <see cref="Keys"/> values that represents the key to process.</param>
        /// <returns>
        /// true if the character was processed by the control; otherwise, false.
        /// </returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+C saves the chart as a PNG through SaveImage, on a background that contrasts
            // with the text color.
            if (keyData == (Keys.C | Keys.Control))
            {
                Color c = BackColor;
                if (c.IsEmpty || c == Color.Transparent)
                {
                    // Integer luma of ForeColor, weighted 299/587/114 per thousand: black text
                    // (0,0,0) gives 0, below 128, so the background becomes white; white text
                    // (255,255,255) gives 255, so it becomes black.
                    BackColor = (ForeColor.R * 299 + ForeColor.G * 587 + ForeColor.B * 114) / 1000 < 128 ? Color.White : Color.Black;
                }

                SaveImage(ImageFormat.Png);
                // Restores the original color, Transparent included, once the image is saved.
                BackColor = c;
            }

            // The key is still passed to the base class, so Ctrl+C is not consumed here.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region ** persistence

        /// <summary>
        /// Writes the <see cref="C1FlexPivotChart"/> current state to an XML file.
        /// </summary>
        /// <param name="path">XML file path.</param>
        public void WriteXml(string path)
        {
            // FileMode.Create replaces any existing file at path.
            using (var fs = new FileStream(path, FileMode.Create))
            using (var xw = XmlWriter.Create(fs, C1PivotEngine.GetXmlWriterSettings()))
            {
                WriteXml(xw);
            }
        }

        /// <summary>
        /// Writes the <see cref="C1FlexPivotChart"/> current state to an <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="xw">The <see cref="XmlWriter"/> to be used during serialization.</param>
        public void WriteXml(XmlWriter xw)
        {
            // Writes one element with seven attributes: enums by name and booleans as True or
            // False. MaxSeries, MaxPoints and ChartTitle are not part of this state.
            xw.WriteStartElement("C1FlexPivotChart");

            xw.WriteAttributeString("ChartType", ChartType.ToString());
            xw.WriteAttributeString("ColorGeneration", ColorGeneration.ToString());
            xw.WriteAttributeString("ShowTitle", ShowTitle.ToString());
            xw.WriteAttributeString("ShowLegend", ShowLegend.ToString());
            xw.WriteAttributeString("ShowGridLines", ShowGridLines.ToString());
            xw.WriteAttributeString("Stacked", Stacked.ToString());
            xw.WriteAttributeString("ChartTotals", ChartTotals.ToString());

            xw.WriteEndElement();
        }

        /// <summary>
        /// Reads the <see cref="C1FlexPivotChart"/> current state from an XML file.
        /// </summary>
        /// <param name="path">XML file path.</param>
        public void ReadXml(string path)
        {
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                XmlReader xr = XmlReader.Create(fs);
                ReadXml(xr);
            }
        }

        /// <summary>
        /// Reads the <see cref="C1FlexPivotChart"/> current state from an <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="xr">The <see cref="XmlReader"/> to be used during deserialization.</param>
        public void ReadXml(XmlReader xr)
        {
            // The current node is examined before the first Read, so a reader already positioned
            // on the element is used as it is; done becomes true once Read reports the end of
            // input.
            for (bool done = false; !done; done = !xr.Read())
            {
                if (xr.NodeType == XmlNodeType.Element && xr.Name == "C1FlexPivotChart")
                {
                    // Each missing attribute falls back to the constructor default. Each
                    // assignment goes through its setter, so up to seven rebuilds can run while
                    // reading.
                    ChartType = (ChartType)XmlHelper.GetEnumAttribute(xr, "ChartType", ChartType.Bar);
                    ColorGeneration = (C1.Win.C1Chart.ColorGeneration)XmlHelper.GetEnumAttribute(xr, "ColorGeneration", C1.Win.C1Chart.ColorGeneration.Warm1);
                    ShowTitle = XmlHelper.GetBoolAttribute(xr, "ShowTitle", true);
                    ShowLegend = (ShowLegend)XmlHelper.GetEnumAttribute(xr, "ShowLegend", ShowLegend.Automatic);
                    ShowGridLines = XmlHelper.GetBoolAttribute(xr, "ShowGridLines", true);
                    Stacked = XmlHelper.GetBoolAttribute(xr, "Stacked", true);
                    ChartTotals = XmlHelper.GetBoolAttribute(xr, "ChartTotals", false);
                    // The scan stops after the first matching element, and only its attributes are
                    // consumed.
                    break;
                }

                if (xr.NodeType == XmlNodeType.EndElement && xr.Name == "C1FlexPivotChart")
                {
                    // Meeting the closing tag first ends the scan without changing any property.
                    break;
                }
            }
        }

        #endregion

        #region ** implementation

        void UpdateChart()
        {
            UpdateChart(false);
        }
        void UpdateChart(bool forceUpdate)
        {
            // The chart is marked dirty even when the rebuild runs now; BuildChart clears the
            // flag, so only a hidden, unforced request stays dirty.
            _dirty = true;
            if (Visible || forceUpdate)
            {
                // Repaint stays off for all of BuildChart and is switched back on only after it
                // returns.
                this.Repaint = false;
                BuildChart();
                this.Repaint = true;
            }
        }
        void BuildChart()
        {
            // mark chart clean
            _dirty = false;

            // always clear chart data
            ChartGroups.Group0.ChartData.SeriesList.Clear();

            // reset palette
            base.ColorGeneration = (C1.Win.C1Chart.ColorGeneration)(-1);
            // Assigning an out-of-range value first makes the next assignment differ from the
            // current one, so the palette is applied afresh even when _palette is unchanged.
            base.ColorGeneration = _palette;

            // exit on misssing data
            if (_flexPivotPanel == null || _flexPivotPanel.PivotEngine.PivotTable == null)
            {
                // With no panel or no pivot table the chart stays empty, because the series were
                // already cleared above.
                return;
            }
            var pivot = _flexPivotPanel.PivotEngine;
            if (!pivot.IsViewDefined)
            {
                // The same applies to a pivot with no defined view.
                return;
            }

            // get local variables
            var chartData = ChartGroups.Group0.ChartData;
            ChartGroup chartGrp = ChartGroups.Group0;
            Area chartArea = ChartArea;

            // default properties
            chartGrp.Stacked = Stacked;
            chartArea.PlotArea.Boxed = true;

            // default 3D stuff
            chartGrp.Use3D = false;
            if (chartGrp.Use3D)
            {
                var v3d = ChartArea.PlotArea.View3D;
                if (v3d.Depth == 0)
                {
                    v3d.Depth = 5;
                }
                if (v3d.Elevation == 0)
                {
                    v3d.Elevation = 45;
                }
                if (v3d.Rotation == 0)
                {
                    v3d.Rotation = 45;
                }
            }

            // default: show labels in axis X
            chartArea.AxisX.Reversed = false;
            // Every type starts from these unrotated defaults; only Bar changes them below.
            chartArea.Inverted = false;
            chartArea.AxisX.AnnotationRotation = -45;
            switch (this.ChartType)
            {
                case ChartType.Bar:
                    chartGrp.ChartType = C1Chart.Chart2DTypeEnum.Bar;
                    // Bar uses the same base type as Column, with the plot area inverted and the
                    // category order on axis X reversed.
                    chartArea.Inverted = true;
                    chartArea.AxisX.Reversed = true;
                    chartArea.AxisX.AnnotationRotation = 0;
                    // Bar, Column and Pie get one tooltip per series, while Area, Line and Scatter
                    // get one per point; AddSeries picks the tooltip text from this setting.
                    ToolTip.PlotElement = PlotElementEnum.Series;
                    break;
                case ChartType.Column:
                    chartGrp.ChartType = C1Chart.Chart2DTypeEnum.Bar;
                    ToolTip.PlotElement = PlotElementEnum.Series;
                    break;
                case ChartType.Area:
                    chartGrp.ChartType = C1Chart.Chart2DTypeEnum.Area;
                    ToolTip.PlotElement = PlotElementEnum.Points;
                    break;
                case ChartType.Line:
                case ChartType.Scatter:
                    // Line and Scatter share XYPlot; AddSeries hides the connecting line for
                    // Scatter.
                    chartGrp.ChartType = C1Chart.Chart2DTypeEnum.XYPlot;
                    ToolTip.PlotElement = PlotElementEnum.Points;
                    break;
                case ChartType.Pie:
                    chartGrp.ChartType = C1Chart.Chart2DTypeEnum.Pie;
                    ToolTip.PlotElement = PlotElementEnum.Series;
                    break;
            }

            // get all table data
            var dt = pivot.PivotTable;

            // identify total rows and columns
            var totalRows = pivot.GetTotalRows();
            // Either map may be null, in which case no row or column is skipped as a total.
            var totalCols = pivot.GetTotalColumns();

            // calculate columns
            int cols = dt.Columns.Count;
            if (totalCols != null)
            {
                // For example, 7 table columns of which 2 are totals leave cols at 5.
                cols -= totalCols.Count;
            }

            // display current value fields only?
            bool showTotals = _totals && pivot.ShowTotalsColumns != ShowTotals.None && totalCols != null;
            // Totals mode needs ChartTotals set, the pivot showing total columns and a
            // total-column map. cols then becomes the number of value fields, and it is used only
            // for the Automatic legend decision.
            if (showTotals)
            {
                cols = pivot.ValueFields.Count;
            }

            switch (this.ShowLegend)
            {
                case ShowLegend.Automatic:
                    // Automatic shows the legend only when more than one series is expected: cols
                    // 5 shows it, cols 1 hides it.
                    Legend.Visible = cols > 1;
                    break;
                case ShowLegend.Always:
                    Legend.Visible = true;
                    break;
                case ShowLegend.Never:
                    Legend.Visible = false;
                    break;
            }

            // add series to chart
            for (int i = 0; i < dt.Columns.Count && chartData.SeriesList.Count < MaxSeries; i++)
            {
                var col = dt.Columns[i];
                if (showTotals)
                {
                    // In totals mode only total columns that map to a pivot key become series.
                    if (totalCols.ContainsKey(col) && pivot.GetPivotKey(col) != null)
                    {
                        AddSeries(col, totalRows);
                    }
                }
                else if (totalCols == null || !totalCols.ContainsKey(col))
                {
                    // Otherwise every non-total column becomes a series, or every column when
                    // there is no total map.
                    AddSeries(col, totalRows);
                }
            }

            // set axis X labels
            var axisX = ChartArea.AxisX;
            // Axis X shows text labels placed at integer positions instead of numeric annotations.
            axisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;
            axisX.ValueLabels.Clear();
            axisX.TickMinor = TickMarksEnum.None;
            axisX.GridMajor.Thickness = 0;
            var dv = _flexPivotPanel.FlexPivotDefaultView;
            var valLabels = axisX.ValueLabels;
            // Rows come from the panel's FlexPivotDefaultView, skipping total rows, with at most
            // MaxPoints labels.
            for (int ri = 0; ri < dv.Count && valLabels.Count < MaxPoints; ri++)
            {
                var row = dv[ri] as DataRowView;
                if (totalRows == null || !totalRows.ContainsKey(row.Row))
                {
                    var key = pivot.GetPivotKey(row.Row);
                    if (key != null)
                    {
                        // Each label's position is the number of labels already added, so label n
                        // sits at X = n. This matches AddSeries, which places each point at X
                        // equal to the number of points already in its series.
                        valLabels.Add(valLabels.Count, GetCaption(key));
                    }
                }
            }

            // configure axis Y
            var axisY = ChartArea.AxisY;
            axisY.TickMinor = TickMarksEnum.None;
            axisY.GridMajor.Thickness = 0;
            axisY.GridMajor.Visible = _showGridlines;
            axisY.ValueLabels.Clear();
            // An empty format leaves axis Y with whatever annotation format it already had.
            var fmt = pivot.ValueField.Format;
            if (!string.IsNullOrEmpty(fmt))
            {
                axisY.AnnoFormat = FormatEnum.NumericManual;
                axisY.AnnoFormatString = fmt;
            }

            // set chart title
            Header.Visible = _showTitle;
            Header.Text = _chartTitle ?? pivot.GetViewTitle();
            // The header font is the control font enlarged by 1.3 with the same family and style;
            // for example, 10 pt becomes 13 pt.
            Header.Style.Font = new Font(Font.Name, Font.Size * 1.3f, Font.Style);

            // scroll chart according to size
            UpdateChartScale();

            // refresh ToolTip
            if (ToolTip.Enabled)
            {
                // Switching Enabled off and on reapplies the tooltip to the newly built series.
                ToolTip.Enabled = false;
                ToolTip.Enabled = true;
            }
        }
        void AddSeries(DataColumn col, Dictionary<DataRow, bool> totalRows)
        {
            var pivot = _flexPivotPanel.PivotEngine;
            var chartData = ChartGroups.Group0.ChartData;
            var series = chartData.SeriesList.AddNewSeries();
            // Called only for columns BuildChart selected. The key is used directly here, while
            // its ValueField may be null.
            var key = pivot.GetPivotKey(col);
            var vf = key.ValueField;
            series.Label = GetCaption(key);

            // build series data
            var dv = pivot.PivotDefaultView;
            // Walks the pivot's default view, skipping total rows, and stops at MaxPoints points.
            for (int ri = 0; ri < dv.Count && series.PointData.Length < MaxPoints; ri++)
            {
                var row = (dv[ri] as DataRowView).Row;
                if (totalRows == null || !totalRows.ContainsKey(row))
                {
                    // X is the point's index in the series (the first non-total row gets 0, the
                    // next 1, and so on), which lines up with the axis X labels; Y comes from
                    // GetDouble.
                    var pt = new PointF(series.PointData.Length, (float)GetDouble(row[col], chartData));
                    series.PointData.Add(pt);
                }
            }

            // tooltips display current content
            if (ToolTip.PlotElement == PlotElementEnum.Series)
            {
                // The doubled braces emit literal braces, so label East with format n0 produces
                // East, a line break and {#YVAL:n0}. With no value field the format part is empty.
                series.TooltipText = string.Format("{0}\r\n{{#YVAL:{1}}}", series.Label, vf != null ? vf.Format : string.Empty);
            }
            else
            {
                // Per-point tooltips show only the series label.
                series.TooltipText = series.Label;
            }

            // for scatter plots, don't show the lines joining the points
            if (ChartType == ChartType.Scatter)
            {
                // Scatter hides the joining line by making it transparent; the other types draw
                // their lines at thickness 3.
                series.LineStyle.Color = Color.Transparent;
            }
            else
            {
                series.LineStyle.Thickness = 3;
            }
        }
        string GetCaption(PivotKey key)
        {
            var pivot = _flexPivotPanel.PivotEngine;
            var sb = new StringBuilder();
            switch (key.Values.Length)
            {
                case 0:
                    if (key.ValueField != null)
                    {
                        // With no key values the caption is the value field's caption, or empty
                        // when there is none.
                        sb.Append(key.ValueField.Caption);
                    }
                    break;
                case 1:
                    sb.Append(key.GetFormattedValue(0));
                    if (pivot.ValueFields.Count > 1 && key.ValueField != null)
                    {
                        // One key value gives its formatted text, followed by "; " and the value
                        // field caption only when the pivot has several value fields, e.g. East;
                        // Sales.
                        sb.AppendFormat("; {0}", key.ValueField.Caption);
                    }
                    break;
                default:
                    // Two or more values are joined with "; ", e.g. East; Q1, and no value field
                    // caption is added.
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
            return sb.ToString();
        }
        static double GetDouble(object value, ChartData cd)
        {
            if (value == null || value == DBNull.Value)
            {
                // Null and DBNull map to the chart data's Hole value rather than to zero.
                return cd.Hole;
            }
            if (value is double)
            {
                return (double)value;
            }
            if (value is DateTime)
            {
                // Dates are charted as OLE Automation dates, a day count held in a double.
                return ((DateTime)value).ToOADate();
            }
            // Other types go through Convert.ChangeType, which throws for values that cannot
            // become a double, such as a non-numeric string.
            return (double)Convert.ChangeType(value, typeof(double));
        }
        void UpdateChartScale()
        {
            // Without labels there is nothing to scroll, and the scroll bar is left as it is.
            if (ChartArea.AxisX.ValueLabels.Count == 0)
            {
                return;
            }

            // get graph height or width
            double docSize = 0;
            var g = CreateGraphics();
            // Each label is assumed to need 40 wide by 20 high. Bar charts lay labels out
            // vertically and compare against Height; the other types use Width.
            SizeF sz = new SizeF(40, 20);
            var cnt = ChartArea.AxisX.ValueLabels.Count;
            double dataSize = 0;
            if (ChartType == ChartType.Bar)
            {
                docSize = Height;
                dataSize = sz.Height * cnt;
            }
            else
            {
                docSize = Width;
                dataSize = sz.Width * cnt;
            }

            // update scroll bar
            if (dataSize > docSize)
            {
                // For example, 30 labels on an 800-wide Column chart need 1200, so Scale becomes
                // 800/1200, about 0.67, and the scroll bar appears. Min -0.5 and Max cnt - 0.5 put
                // each label index in the middle of its slot.
                ChartArea.AxisX.ScrollBar.Min = -.5;
                ChartArea.AxisX.ScrollBar.Max = cnt - .5;
                ChartArea.AxisX.ScrollBar.Scale = docSize / dataSize;
                ChartArea.AxisX.ScrollBar.Visible = true;
            }
            else
            {
                // When every label fits, the same range is used at full scale and the scroll bar
                // is hidden.
                ChartArea.AxisX.ScrollBar.Min = -.5;
                ChartArea.AxisX.ScrollBar.Max = cnt - .5;
                ChartArea.AxisX.ScrollBar.Scale = 1;
                ChartArea.AxisX.ScrollBar.Visible = false;
            }
            g.Dispose();
        }
        #endregion

        #region ** ChartRepainter

        /// <summary>
        /// Holds the chart's text and grid colors so that SetForeColor can force black text and
        /// gray grids, and ResetForeColor can restore the prior state.
        /// </summary>
        class ChartRepainter
        {
            C1FlexPivotChart _chart;
            Color? _color;
            Color? _legendColor;
            Color? _headerColor;
            Color? _footerColor;
            Color? _labelColor;
            Color? _chartAreaColor;
            Color? _xColor;
            /// <summary>
            /// Grid colors are stored as plain values and are always written back on restore.
            /// </summary>
            Color _xMajorColor;
            Color _xMinorColor;
            Color? _yColor;
            Color _yMajorColor;
            Color _yMinorColor;
            Color? _y2Color;
            Color _y2MajorColor;
            Color _y2MinorColor;

            public ChartRepainter(C1FlexPivotChart chart)
            {
                _chart = chart;
                SaveDefaults();
            }

            private void SaveDefaults()
            {
                // ShouldSerializeForeColor reports an explicitly set color, and only such colors
                // are saved. null records that ResetForeColor should return that element to its
                // default instead.
                if (_chart.Style.ShouldSerializeForeColor())
                {
                    _color = _chart.Style.ForeColor;
                }
                else
                {
                    _color = null;
                }

                if (_chart.Legend.Style.ShouldSerializeForeColor())
                {
                    _legendColor = _chart.Legend.Style.ForeColor;
                }
                else
                {
                    _legendColor = null;
                }

                if (_chart.Header.Style.ShouldSerializeForeColor())
                {
                    _headerColor = _chart.Header.Style.ForeColor;
                }
                else
                {
                    _headerColor = null;
                }

                if (_chart.Footer.Style.ShouldSerializeForeColor())
                {
                    _footerColor = _chart.Footer.Style.ForeColor;
                }
                else
                {
                    _footerColor = null;
                }

                if (_chart.ChartLabels.DefaultLabelStyle.ShouldSerializeForeColor())
                {
                    _labelColor = _chart.ChartLabels.DefaultLabelStyle.ForeColor;
                }
                else
                {
                    _labelColor = null;
                }

                if (_chart.ChartArea.Style.ShouldSerializeForeColor())
                {
                    _chartAreaColor = _chart.ChartArea.Style.ForeColor;
                }
                else
                {
                    _chartAreaColor = null;
                }

                if (_chart.ChartArea.AxisX.ShouldSerializeForeColor())
                {
                    _xColor = _chart.ChartArea.AxisX.ForeColor;
                }
                else
                {
                    _xColor = null;
                }

                _xMajorColor = _chart.ChartArea.AxisX.GridMajor.Color;
                _xMinorColor = _chart.ChartArea.AxisX.GridMinor.Color;

                if (_chart.ChartArea.AxisY.ShouldSerializeForeColor())
                {
                    _yColor = _chart.ChartArea.AxisY.ForeColor;
                }
                else
                {
                    _yColor = null;
                }

                _yMajorColor = _chart.ChartArea.AxisY.GridMajor.Color;
                _yMinorColor = _chart.ChartArea.AxisY.GridMinor.Color;

                if (_chart.ChartArea.AxisY2.ShouldSerializeForeColor())
                {
                    _y2Color = _chart.ChartArea.AxisY2.ForeColor;
                }
                else
                {
                    _y2Color = null;
                }

                _y2MajorColor = _chart.ChartArea.AxisY2.GridMajor.Color;
                _y2MinorColor = _chart.ChartArea.AxisY2.GridMinor.Color;
            }

            public void SetForeColor()
            {
                // All text turns black and all grid lines gray, whatever was saved; BeginUpdate
                // and EndUpdate bracket the changes as a single batch.
                Color color = Color.Black;
                Color gridcolor = Color.Gray;

                _chart.BeginUpdate();
                _chart.Style.ForeColor = color;
                _chart.Legend.Style.ForeColor = color;
                _chart.Header.Style.ForeColor = color;
                _chart.Footer.Style.ForeColor = color;
                _chart.ChartLabels.DefaultLabelStyle.ForeColor = color;
                _chart.ChartArea.Style.ForeColor = color;
                _chart.ChartArea.AxisX.ForeColor = color;
                _chart.ChartArea.AxisX.GridMajor.Color = gridcolor;
                _chart.ChartArea.AxisX.GridMinor.Color = gridcolor;
                _chart.ChartArea.AxisY.ForeColor = color;
                _chart.ChartArea.AxisY.GridMajor.Color = gridcolor;
                _chart.ChartArea.AxisY.GridMinor.Color = gridcolor;
                _chart.ChartArea.AxisY2.ForeColor = color;
                _chart.ChartArea.AxisY2.GridMajor.Color = gridcolor;
                _chart.ChartArea.AxisY2.GridMinor.Color = gridcolor;
                _chart.EndUpdate();
            }

            public void ResetForeColor()
            {
                _chart.BeginUpdate();
                // Explicit colors are reassigned; a null snapshot resets the element, so a default
                // color is not pinned to the forced black.
                if (_color != null)
                {
                    _chart.Style.ForeColor = _color.Value;
                }
                else
                {
                    _chart.Style.ResetForeColor();
                }
                if (_legendColor != null)
                {
                    _chart.Legend.Style.ForeColor = _legendColor.Value;
                }
                else
                {
                    _chart.Legend.Style.ResetForeColor();
                }
                if (_headerColor != null)
                {
                    _chart.Header.Style.ForeColor = _headerColor.Value;
                }
                else
                {
                    _chart.Header.Style.ResetForeColor();
                }
                if (_footerColor != null)
                {
                    _chart.Footer.Style.ForeColor = _footerColor.Value;
                }
                else
                {
                    _chart.Footer.Style.ResetForeColor();
                }
                if (_labelColor != null)
                {
                    _chart.ChartLabels.DefaultLabelStyle.ForeColor = _labelColor.Value;
                }
                else
                {
                    _chart.ChartLabels.DefaultLabelStyle.ResetForeColor();
                }
                if (_chartAreaColor != null)
                {
                    _chart.ChartArea.Style.ForeColor = _chartAreaColor.Value;
                }
                else
                {
                    _chart.ChartArea.Style.ResetForeColor();
                }

                if (_xColor != null)
                {
                    _chart.ChartArea.AxisX.ForeColor = _xColor.Value;
                }
                else
                {
                    _chart.ChartArea.AxisX.ResetForeColor();
                }
                _chart.ChartArea.AxisX.GridMajor.Color = _xMajorColor;
                _chart.ChartArea.AxisX.GridMinor.Color = _xMinorColor;

                if (_yColor != null)
                {
                    _chart.ChartArea.AxisY.ForeColor = _yColor.Value;
                }
                else
                {
                    _chart.ChartArea.AxisY.ResetForeColor();
                }
                _chart.ChartArea.AxisY.GridMajor.Color = _yMajorColor;
                _chart.ChartArea.AxisY.GridMinor.Color = _yMinorColor;

                if (_y2Color != null)
                {
                    _chart.ChartArea.AxisY2.ForeColor = _y2Color.Value;
                }
                else
                {
                    _chart.ChartArea.AxisY2.ResetForeColor();
                }
                _chart.ChartArea.AxisY2.GridMajor.Color = _y2MajorColor;
                _chart.ChartArea.AxisY2.GridMinor.Color = _y2MinorColor;
                _chart.EndUpdate();
            }
        }
        #endregion
    }
}
