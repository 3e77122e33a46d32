using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Xml;
using System.IO;
using System.Drawing.Design;
using System.Globalization;
using System.Drawing.Imaging;

using C1.PivotEngine;
using C1.Win.FlexPivot.Localization;
using C1.Win.C1FlexGrid;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Represents a <see cref="PrintDocument"/> component that allows to render <see cref="FlexPivotGrid"/> and <see cref="FlexPivotChart"/>.
    /// </summary>
    [ToolboxBitmap(typeof(C1FlexPivotPrintDocument), "C1FlexPivotPrintDocument.png"), Designer(typeof(C1.Win.FlexPivot.Design.C1FlexPivotPrintDocumentDesigner))]
    [C1Description("C1FlexPivotPrintDocument", "Represents a PrintDocument component that allows to print FlexPivot views.")]
    public class C1FlexPivotPrintDocument : PrintDocument
    {
        #region ** fields

        // Controls
        C1FlexPivotGrid _grid;
        IFlexPivotChart _chart;
        C1.Win.C1FlexGrid.C1FlexGrid _rawDataGrid;

        // Options
        string _header, _footer;
        Font _headerFont, _footerFont;
        bool _headerSeparator, _footerSeparator;
        int _currentPage;
        bool _chartFillsPage;
        bool _chartRendered; // draw chart once, even if multiple pages

        // show/hide grid, chart, raw data
        bool _showGrid, _showChart, _showRawData;
        PrintGridFlags _gridFlags = PrintGridFlags.FitToPageWidth;
        PrintGridFlags _rawDataFlags = PrintGridFlags.FitToPageWidth;
        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowAboutBox()
        {
            C1.Util.Licensing.ProviderInfo.ShowAboutBox(this);
        }
        #region ** ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="C1FlexPivotPrintDocument"/> class.
        /// </summary>
        public C1FlexPivotPrintDocument()
        {
            Init();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="C1FlexPivotPrintDocument"/> class with the given page.
        /// </summary>
        /// <param name="page">The <see cref="C1FlexPivotPage"/> that contains the grid and chart to assign to the print document.</param>
        public C1FlexPivotPrintDocument(C1FlexPivotPage page)
        {
            Init();
            // A null page leaves all three sources unset, and nothing will print until they are
            // assigned.
            if (page != null)
            {
                FlexPivotGrid = page.FlexPivotGrid;
                FlexPivotChart = page.FlexPivotChart;
                RawDataGrid = page.RawDataGrid;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="C1FlexPivotPrintDocument"/> class with the given page.
        /// </summary>
        /// <param name="page">The <see cref="FlexPivotPage"/> that contains the grid and chart to assign to the print document.</param>
        public C1FlexPivotPrintDocument(FlexPivotPage page)
        {
            Init();
            if (page != null)
            {
                FlexPivotGrid = page.FlexPivotGrid;
                FlexPivotChart = page.FlexPivotChart;
                RawDataGrid = page.RawDataGrid;
            }
        }

        // initialize a new instance
        void Init()
        {
            // initialize document name
            DocumentName = Strings.DefaultDocumentName;

            // initialize default options
            HeaderText = Strings.DefaultHeader;
            // Both properties point to the same Font instance until one of them is set again.
            HeaderFont = FooterFont = new Font("Arial", 9);
            HeaderSeparator = true;
            FooterText = string.Empty;
            ShowGrid = true;
            ShowChart = true;
            ChartFillsPage = true;
        }
        #endregion

        #region ** public

        /// <summary>
        /// Gets or sets the C1FlexPivotGrid used to create the report. 
        /// </summary>
        [C1Description("C1FlexPivotPrintDocument.FlexPivotGrid", "Gets or sets the C1FlexPivotGrid used to create the report.")]
        [DefaultValue(null)]
        public C1FlexPivotGrid FlexPivotGrid
        {
            get { return _grid; }
            set { _grid = value; }
        }
        /// <summary>
        /// Gets or sets whether the FlexPivot data is included in the report. 
        /// </summary>
        [C1Description("C1FlexPivotPrintDocument.ShowGrid", "Gets or sets whether the FlexPivot data is included in the report.")]
        [DefaultValue(true)]
        public bool ShowGrid
        {
            get { return _showGrid; }
            set { _showGrid = value; }
        }
        /// <summary>
        /// Gets or sets options used to render the FlexPivot 
        /// data in the report.
        /// </summary>
        [C1Description("C1FlexPivotPrintDocument.GridOptions", "Gets or sets options used to render the FlexPivot data in the report.")]
        [DefaultValue(PrintGridFlags.FitToPageWidth)]
        public PrintGridFlags GridOptions
        {
            get { return _gridFlags; }
            set { _gridFlags = value; }
        }
        /// <summary>
        /// Gets or sets the chart that is included in the report.
        /// </summary>
        [C1Description("C1FlexPivotPrintDocument.FlexPivotChart", "Gets or sets the chart that is included in the report.")]
        [DefaultValue(null)]
        public IFlexPivotChart FlexPivotChart
        {
            get { return _chart; }
            set { _chart = value; }
        }
        /// <summary>
        /// Gets or sets whether the chart fills the page or keeps its aspect ratio. 
        /// </summary>
        [C1Description("C1FlexPivotPrintDocument.ChartFillsPage", "Gets or sets whether the chart fills the page or keeps its aspect ratio.")]
        [DefaultValue(true)]
        public bool ChartFillsPage
        {
            get { return _chartFillsPage; }
            set { _chartFillsPage = value; }
        }
        /// <summary>
        /// Gets or sets whether the chart is included in the report. 
        /// </summary>
        [C1Description("C1FlexPivotPrintDocument.ShowChart", "Gets or sets whether the chart is included in the report.")]
        [DefaultValue(true)]
        public bool ShowChart
        {
            get { return _showChart; }
            set { _showChart = value; }
        }
        /// <summary>
        /// Gets or sets the grid that contains the raw data for the report.
        /// </summary>
        [C1Description("C1FlexPivotPrintDocument.RawDataGrid", "Gets or sets the grid that contains the raw data for the report.")]
        [DefaultValue(null)]
        public C1.Win.C1FlexGrid.C1FlexGrid RawDataGrid
        {
            get { return _rawDataGrid; }
            set { _rawDataGrid = value; }
        }
        /// <summary>
        /// Gets or sets options used to render the raw data in the report.
        /// </summary>
        [C1Description("C1FlexPivotPrintDocument.RawDataOptions", "Gets or sets options used to render the raw data in the report.")]
        [DefaultValue(PrintGridFlags.FitToPageWidth)]
        public PrintGridFlags RawDataOptions
        {
            get { return _rawDataFlags; }
            set { _rawDataFlags = value; }
        }
        /// <summary>
        /// Gets or sets whether the raw data should be included in the report.
        /// </summary>
        [C1Description("C1FlexPivotPrintDocument.ShowRawData", "Gets or sets whether the raw data should be included in the report.")]
        [DefaultValue(false)]
        public bool ShowRawData
        {
            get { return _showRawData; }
            set { _showRawData = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="C1.FlexPivot.C1FlexPivotEngine"/> used by the print document.
        /// </summary>
        /// <remarks>
        /// This property is provided to simplify the assignment of our components to
        /// a report document where we add a datafield called "PivotEngine" and bound it to this object.
        /// </remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("Use the PivotEngine property.")]
        public C1.FlexPivot.C1FlexPivotEngine FlexPivotEngine
        {
            get
            {
                // This uses the same order as PivotEngine: the grid's data source first, then the
                // chart.
                if (FlexPivotGrid != null && FlexPivotGrid.DataSource != null)
                    return FlexPivotGrid.DataSource.FlexPivotEngine;
                return FlexPivotChart?.FlexPivotEngine;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="C1PivotEngine"/> used by the print document.
        /// </summary>
        /// <remarks>
        /// This property is provided to simplify the assignment of our components to
        /// a report document where we add a datafield called "PivotEngine" and bind it to this object.
        /// </remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1PivotEngine PivotEngine
        {
            get
            {
                // The grid's engine is preferred. The chart's engine is used only when there is no
                // grid or data source, and the result is null when neither exists.
                if (FlexPivotGrid != null && FlexPivotGrid.DataSource != null)
                    return FlexPivotGrid.DataSource.PivotEngine;
                return FlexPivotChart?.PivotEngine;
            }
        }
        
        #region ** header and footer

        /// <summary>
        /// Gets or sets the string used as a report header.
        /// </summary>
        [DefaultValue("&[ViewTitle]\t&[Date]\tPage &[Page]")]
        [C1Description("C1FlexPivotPrintDocument.HeaderText", "Gets or sets the string used as a report header.")]
        public string HeaderText
        {
            get { return _header; }
            set { _header = value; }
        }
        /// <summary>
        /// Gets or sets whether a separator is drawn below the header.
        /// </summary>
        [DefaultValue(true)]
        [C1Description("C1FlexPivotPrintDocument.HeaderSeparator", "Gets or sets whether a separator is drawn below the header.")]
        public bool HeaderSeparator
        {
            get { return _headerSeparator; }
            set { _headerSeparator = value; }
        }
        /// <summary>
        /// Gets or sets the font used to render the report header. 
        /// </summary>
        [DefaultValue(typeof(Font), "Arial, 9")]
        [C1Description("C1FlexPivotPrintDocument.HeaderFont", "Gets or sets the font used to render the report header.")]
        public Font HeaderFont
        {
            get { return _headerFont; }
            set { _headerFont = value; }
        }
        /// <summary>
        /// Gets or sets the string used as a report footer.
        /// </summary>
        [DefaultValue("")]
        [C1Description("C1FlexPivotPrintDocument.FooterText", "Gets or sets the string used as a report footer.")]
        public string FooterText
        {
            get { return _footer; }
            set { _footer = value; }
        }
        /// <summary>
        /// Gets or sets whether a separator is drawn above the footer.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("C1FlexPivotPrintDocument.FooterSeparator", "Gets or sets whether a separator is drawn above the footer.")]
        public bool FooterSeparator
        {
            get { return _footerSeparator; }
            set { _footerSeparator = value; }
        }
        /// <summary>
        /// Gets or sets the font used to render the report footer.
        /// </summary>
        [DefaultValue(typeof(Font), "Arial, 9")]
        [C1Description("C1FlexPivotPrintDocument.FooterFont", "Gets or sets the font used to render the report footer.")]
        public Font FooterFont
        {
            get { return _footerFont; }
            set { _footerFont = value; }
        }
        /// <summary>
        /// Gets the page number that is being printed.
        /// </summary>
        /// <returns>Page number.</returns>
        public int GetCurrentPage()
        {
            return _currentPage;
        }
        /// <summary>
        /// Gets the view title that will be used in the header.
        /// </summary>
        /// <returns>View title.</returns>
        public string GetViewTitle()
        {
            // With no engine, the "&[ViewTitle]" token turns into empty text.
            if (PivotEngine == null) return string.Empty;
            return PivotEngine.GetViewTitle(Strings.TitleBy, Strings.TitleAnd);
        }
        #endregion
        #region ** print dialog
        /// <summary>
        /// Lets the user change the printer options.
        /// </summary>
        public DialogResult ShowOptions(object theme)
        {
            using (var dlg = new PrintDocumentOptions())
            {
                // The dialog takes the raw data grid's font when there is one, so it matches that
                // grid.
                if (_rawDataGrid != null)
                {
                    dlg.Font = _rawDataGrid.Font;
                }
                dlg.Document = this;
                dlg.ApplyTheme(theme);
                return dlg.ShowDialog();
            }
        }
        #endregion
        #region ** persistence

        /// <summary>
        /// Saves print document settings to an XmlWriter.
        /// </summary>
        /// <param name="xw">Writer used to save settings.</param>
        public void WriteXml(XmlWriter xw)
        {
            xw.WriteStartElement("C1FlexPivotPrintDocument");
            SaveHeaderFooter(xw, "Header", HeaderText, HeaderFont, HeaderSeparator);
            SaveHeaderFooter(xw, "Footer", FooterText, FooterFont, FooterSeparator);
            xw.WriteStartElement("Grid");
            xw.WriteAttributeString("ShowGrid", ShowGrid.ToString());
            // The flags are stored as their integer value, and ReadXml casts the number straight
            // back.
            xw.WriteAttributeString("GridOptions", ((int)GridOptions).ToString());
            xw.WriteEndElement();
            xw.WriteStartElement("Chart");
            xw.WriteAttributeString("ShowChart", ShowChart.ToString());
            xw.WriteAttributeString("ChartFillsPage", ChartFillsPage.ToString());
            xw.WriteEndElement();
            xw.WriteStartElement("RawData");
            xw.WriteAttributeString("ShowRawData", ShowRawData.ToString());
            xw.WriteAttributeString("RawDataOptions", ((int)RawDataOptions).ToString());
            xw.WriteEndElement();
            var ps = DefaultPageSettings;
            var mgn = ps.Margins;
            xw.WriteStartElement("PageSettings");
            xw.WriteAttributeString("Landscape", ps.Landscape.ToString());
            // The invariant culture keeps the saved text the same on every machine, so ReadXml can
            // split it on commas.
            xw.WriteAttributeString("Margins", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
                mgn.Left, mgn.Right, mgn.Top, mgn.Bottom));
            xw.WriteEndElement();
            xw.WriteEndElement();
        }

        void SaveHeaderFooter(XmlWriter xw, string element, string text, Font font, bool separator)
        {
            xw.WriteStartElement(element);
            // A null text is written as an empty attribute, so reading it back gives an empty
            // string, not null.
            xw.WriteAttributeString("Text", string.IsNullOrEmpty(text) ? string.Empty : text);
            xw.WriteAttributeString("Separator", separator.ToString());
            // Without a font, no font attributes are written.
            if (font != null)
            {
                xw.WriteAttributeString("FontName", font.Name);
                xw.WriteAttributeString("FontSize", font.Size.ToString(CultureInfo.InvariantCulture));
                xw.WriteAttributeString("FontStyle", font.Style.ToString());
            }
            xw.WriteEndElement();
        }
        /// <summary>
        /// Saves print document settings to an XML file.
        /// </summary>
        /// <param name="path">The file path to save to.</param>
        public void WriteXml(string path)
        {
            // FileMode.Create overwrites any file that already exists at this path.
            using (var fs = new FileStream(path, FileMode.Create))
            using (var xw = XmlWriter.Create(fs, C1PivotEngine.GetXmlWriterSettings()))
            {
                WriteXml(xw);
            }
        }

        /// <summary>
        /// Loads print document settings from an XmlReader.
        /// </summary>
        /// <param name="xr">Reader used to load settings.</param>
        public void ReadXml(XmlReader xr)
        {
            // Reads forward through the reader, taking attributes from each known element. It
            // stops at the closing C1FlexPivotPrintDocument tag or at the end of the input.
            // Unknown elements are skipped.
            while (!xr.EOF)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.Name)
                    {
                        case "Header":
                            HeaderText = XmlHelper.GetStringAttribute(xr, "Text", string.Empty);
                            HeaderSeparator = XmlHelper.GetBoolAttribute(xr, "Separator", false);
                            HeaderFont = XmlHelper.GetFontAttribute(xr, "Font");
                            break;

                        case "Footer":
                            FooterText = XmlHelper.GetStringAttribute(xr, "Text", string.Empty);
                            FooterSeparator = XmlHelper.GetBoolAttribute(xr, "Separator", false);
                            FooterFont = XmlHelper.GetFontAttribute(xr, "Font");
                            break;

                        case "Grid":
                            ShowGrid = XmlHelper.GetBoolAttribute(xr, "ShowGrid", true);
                            GridOptions = (PrintGridFlags)XmlHelper.GetIntAttribute(xr, "GridOptions", (int)PrintGridFlags.FitToPageWidth);
                            break;

                        case "Chart":
                            ShowChart = XmlHelper.GetBoolAttribute(xr, "ShowChart", true);
                            ChartFillsPage = XmlHelper.GetBoolAttribute(xr, "ChartFillsPage", true);
                            break;

                        case "RawData":
                            ShowRawData = XmlHelper.GetBoolAttribute(xr, "ShowRawData", false);
                            RawDataOptions = (PrintGridFlags)XmlHelper.GetIntAttribute(xr, "RawDataOptions", (int)PrintGridFlags.FitToPageWidth);
                            break;

                        case "PageSettings":
                            var ps = DefaultPageSettings;
                            ps.Landscape = XmlHelper.GetBoolAttribute(xr, "Landscape", false);
                            // If the Margins attribute is missing or badly formed, the exception
                            // is swallowed and the margins already set are kept. The landscape
                            // value set above still applies.
                            try
                            {
                                string mgn = XmlHelper.GetStringAttribute(xr, "Margins", null);
                                string[] ms = mgn.Split(',');
                                // The order is left, right, top, bottom, which matches how
                                // WriteXml writes them.
                                ps.Margins = new Margins(int.Parse(ms[0]), int.Parse(ms[1]), int.Parse(ms[2]), int.Parse(ms[3]));
                            }
                            catch { }
                            break;
                    }
                }

                // exit when done
                if (xr.NodeType == XmlNodeType.EndElement &&
                    xr.Name == "C1FlexPivotPrintDocument")
                    break;
                xr.Read();
            }
        }
        /// <summary>
        /// Loads print document settings from an Xml file. 
        /// </summary>
        /// <param name="path">The file path to load from.</param>
        public void ReadXml(string path)
        {
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                var xr = XmlReader.Create(fs);
                ReadXml(xr);
            }
        }
        #endregion

        #endregion

        #region ** internal properties

        // helper property to decide whether we have a chart or not
        internal bool HasChart
        {
            // This only checks that a chart is assigned. Whether it prints also depends on
            // ShowChart.
            get { return FlexPivotChart != null; }
        }

        #endregion

        #region ** overrides
        PrintDocumentGridRenderer _gridPrinter = null, _rawDataPrinter = null;
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            // Everything is reset here so the same document can be printed or previewed again.
            // Without this the chart would be skipped and the page numbers would keep counting up.
            _currentPage = 0;
            _gridPrinter = _rawDataPrinter = null;
            _chartRendered = false;

            // A renderer is only built when its section is shown and has a grid. A null renderer
            // makes OnPrintPage skip that section.
            if (FlexPivotGrid != null && ShowGrid)
            {
                _gridPrinter = new PrintDocumentGridRenderer(FlexPivotGrid);
                _gridPrinter.Options = _gridFlags;
            }
            if (RawDataGrid != null && ShowRawData)
            {
                _rawDataPrinter = new PrintDocumentGridRenderer(RawDataGrid);
                _rawDataPrinter.Options = _rawDataFlags;
            }
            base.OnBeginPrint(e);
        }
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            // count pages
            _currentPage++;

            // render headers
            RenderHeader(e);
            RenderFooter(e);

            // render content
            if (ShowGrid && _gridPrinter != null && _gridPrinter.CurrentPage < _gridPrinter.PageCount)
            {
                _gridPrinter.PrintPage(e);
            }
            else if (ShowChart && HasChart && !_chartRendered)
            {
                var chart = FlexPivotChart;
                if (chart != null)
                {
                    // When ChartFillsPage is set the chart is stretched to the whole margin area.
                    // Otherwise it is fitted inside that area at its own aspect ratio.
                    var rc = (_chartFillsPage) ? e.MarginBounds : GetImageRectangle(e, chart.Size);
                    // The chart's fore colour is changed only for this draw and put back right
                    // after, so the control on screen keeps its own colours.
                    chart.SetForeColor();

                    chart.Update();
                    chart.Draw(e.Graphics, rc);

                    chart.ResetForeColor();
                }

                // This is set even when the chart is null, so the chart branch cannot claim a page
                // again and printing still ends.
                _chartRendered = true;
            }
            else if (ShowRawData && _rawDataPrinter != null && _rawDataPrinter.CurrentPage < _rawDataPrinter.PageCount)
            {
                _rawDataPrinter.PrintPage(e);
            }
            // This is worked out after the content is drawn, so the page just printed counts as
            // used. Printing stops once the grid and raw data renderers have run out of pages and
            // the chart, if shown, has been drawn.
            e.HasMorePages =
                ShowGrid && _gridPrinter != null && _gridPrinter.CurrentPage < _gridPrinter.PageCount ||
                ShowChart && HasChart && !_chartRendered ||
                ShowRawData && _rawDataPrinter != null && _rawDataPrinter.CurrentPage < _rawDataPrinter.PageCount;
            base.OnPrintPage(e);
        }

        /// <summary>
        /// Shrinks MarginBounds to the largest rectangle with the image's aspect ratio, kept at the
        /// top left. Example: margins 700x1000 and image 400x200 give an aspect of 2.0; 0.7 &lt;
        /// 2.0, so the result is 700x350.
        /// </summary>
        private Rectangle GetImageRectangle(PrintPageEventArgs e, Size imageSize)
        {
            var rc = e.MarginBounds;
            float imgAspect = (float)imageSize.Width / imageSize.Height;
            if ((float)rc.Width / rc.Height < imgAspect)
                rc.Height = (int)(rc.Width / imgAspect);
            else
                rc.Width = (int)(rc.Height * imgAspect);
            return rc;
        }

        #endregion

        #region ** rendering
        void RenderHeader(PrintPageEventArgs e)
        {
            Rectangle rc = e.MarginBounds;
            // The header band runs from the top edge of the paper down to the top margin, across
            // the width of the margin area.
            rc.Y = 0;
            rc.Height = e.PageSettings.Margins.Top;
            int cy = RenderHeaderFooter(e, rc, HeaderFont, HeaderText);
            if (HeaderSeparator)
            {
                // The text is centred in the band, so the line goes 2 units below its bottom edge.
                // Example: top margin 100 and text height 14 give 43 + 14 + 2 = 59.
                rc.Y += (rc.Height - cy) / 2 + cy + 2;
                e.Graphics.DrawLine(Pens.Black, rc.Left, rc.Y, rc.Right, rc.Y);
            }
        }
        void RenderFooter(PrintPageEventArgs e)
        {
            Rectangle rc = e.MarginBounds;
            // The footer band starts at the bottom of the margin area and is as tall as the bottom
            // margin.
            rc.Y = rc.Bottom;
            rc.Height = e.PageSettings.Margins.Bottom;
            int cy = RenderHeaderFooter(e, rc, FooterFont, FooterText);
            if (FooterSeparator)
            {
                // The line goes 2 units above the top of the centred text. Example: bottom margin
                // 100 and text height 14 give 43 - 2 = 41 below the band's top.
                rc.Y += (rc.Height - cy) / 2 - 2;
                e.Graphics.DrawLine(Pens.Black, rc.Left, rc.Y, rc.Right, rc.Y);
            }
        }
        
        /// <summary>
        /// Returns the tallest height measured among the drawn segments, or 0 when the content is
        /// null or empty. The separator position is based on this value.
        /// </summary>
        int RenderHeaderFooter(PrintPageEventArgs e, Rectangle rc, Font font, string content)
        {
            int height = 0;
            if (!string.IsNullOrEmpty(content))
            {
                // substitute tokens '&[name]'..
                content = content.Replace("&[Page]", GetCurrentPage().ToString());
                content = content.Replace("&[Date]", DateTime.Today.ToShortDateString());
                content = content.Replace("&[Time]", DateTime.Now.ToShortTimeString());
                content = content.Replace("&[DocName]", DocumentName);
                content = content.Replace("&[ViewTitle]", GetViewTitle());
                content = content.Replace("&[UserName]", Environment.UserName);
                // Without an engine, the item-count tokens are left in the text unreplaced.
                if (PivotEngine != null)
                {
                    content = content.Replace("&[ItemCount]", PivotEngine.ItemCount.ToString());
                    content = content.Replace("&[FilteredItemCount]", PivotEngine.FilteredItemCount.ToString());
                }

                // split into 3 blocks: left, center, right
                var parts = content.Split('\t');

                // render in the graphics
                var gr = e.Graphics;
                // A new format is used here so that changing its alignment does not change the
                // shared GenericTypographic instance.
                var fmt = new StringFormat(StringFormat.GenericTypographic);
                fmt.LineAlignment = StringAlignment.Center;
                if (!string.IsNullOrEmpty(parts[0]))
                {
                    fmt.Alignment = StringAlignment.Near;
                    gr.DrawString(parts[0], font, Brushes.Black, rc, fmt);
                    height = Math.Max(height, (int)gr.MeasureString(parts[0], font, rc.Width).Height);
                }
                if (parts.Length > 1 && !string.IsNullOrEmpty(parts[1]))
                {
                    fmt.Alignment = StringAlignment.Center;
                    gr.DrawString(parts[1], font, Brushes.Black, rc, fmt);
                    height = Math.Max(height, (int)gr.MeasureString(parts[1], font, rc.Width).Height);
                }
                if (parts.Length > 2 && !string.IsNullOrEmpty(parts[2]))
                {
                    fmt.Alignment = StringAlignment.Far;
                    gr.DrawString(parts[2], font, Brushes.Black, rc, fmt);
                    height = Math.Max(height, (int)gr.MeasureString(parts[2], font, rc.Width).Height);
                }
                fmt.Dispose();
            }
            return height;
        }

        #endregion
    }
}
