/*
 * Checks FlexPivotChart and C1FlexPivotChart against the same pivot views of the TestData sales
 * table, with every test run through TestData.Ui. Panel binds a C1FlexPivotPanel to the table, and
 * View fills in its row, column and Sales value fields. Each chart takes the panel, or the other
 * chart's DataSource. Small helpers read categories, series names and points out of either chart
 * into the same lists, so one AssertPivot checks every point of both controls against
 * TestData.Sum. The later tests cover options, XML persistence, limits, axis scrollbars,
 * hierarchical axes, menu and keys, hidden rebuilds, printing and the chart tabs of both pivot
 * pages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using C1.Win.Chart;
using C1.Win.Chart.Interaction;
using Xunit;
using CC = C1.Win.C1Chart;
using FT = C1.Chart.ChartType;
using Pos = C1.Chart.Position;

namespace C1.Win.FlexPivot.Tests;

public class ChartTests
{
    // ** a panel over the sales table, and what the charts hand their stand-ins
    static C1FlexPivotPanel Panel(DataTable table, string rows = "Region", string cols = "Product")
    {
        var panel = new C1FlexPivotPanel { DataSource = table };
        View(panel.PivotEngine, rows, cols);
        return panel;
    }

    static void View(C1.PivotEngine.C1PivotEngine eng, string rows, string cols)
    {
        eng.BeginUpdate();
        // Field lists are comma-separated; the Where drops the empty entry Split gives for "", so
        // an empty list adds no fields (the scrollbar test passes "" for columns).
        foreach (var f in rows.Split(',').Where(f => f != ""))
            eng.RowFields.Add(f);
        foreach (var f in cols.Split(',').Where(f => f != ""))
            eng.ColumnFields.Add(f);
        // Sales is always the one value field, so each chart plots sums of Sales.
        eng.ValueFields.Add("Sales");
        eng.EndUpdate();
    }

    static FlexChart Fc(FlexPivotChart c) => (FlexChart)c.Chart;
    static List<PointF> Pts(Series s) => (List<PointF>)s.DataSource;
    /// <summary>
    /// A bar chart puts its categories on AxisY and its values on AxisX; every other FlexChart type
    /// keeps categories on AxisX, so the category helpers must ask the chart type first.
    /// </summary>
    static Axis CatAxis(FlexChart fc) => fc.ChartType == FT.Bar ? fc.AxisY : fc.AxisX;
    static List<string> Cats(FlexPivotChart c) => (List<string>)CatAxis(Fc(c)).DataSource;
    /// <summary>
    /// The older chart keeps its series in ChartGroups.Group0; these overloads read its labels,
    /// point data and AxisX value labels so they line up with the FlexChart helpers above.
    /// </summary>
    static List<CC.ChartDataSeries> Cs(C1FlexPivotChart c) => c.ChartGroups.Group0.ChartData.SeriesList.Cast<CC.ChartDataSeries>().ToList();
    static List<PointF> Pts(CC.ChartDataSeries s) => s.PointData.Cast<PointF>().ToList();
    static List<string> Cats(C1FlexPivotChart c) => c.ChartArea.AxisX.ValueLabels.Cast<CC.ValueLabel>().Select(l => l.Text).ToList();

    // one series per product, point i holding the sum of category i
    static void AssertPivot(DataTable table, List<string> cats, List<string> names, List<List<PointF>> series)
    {
        // Series must carry the product names in TestData.Products order, one series per product.
        Assert.Equal(TestData.Products, names);
        for (int k = 0; k < names.Count; k++)
        {
            // Each series has one point per category, and point i of series k must hold the Sales
            // sum for category i and product k.
            Assert.Equal(cats.Count, series[k].Count);
            for (int i = 0; i < cats.Count; i++)
                Assert.Equal(TestData.Sum(table, cats[i], names[k]), series[k][i].Y);
        }
    }
    /// <summary>
    /// Both overloads reduce a chart to category labels, series names and point lists, so the same
    /// check serves both controls.
    /// </summary>
    static void AssertPivot(DataTable t, FlexPivotChart c) => AssertPivot(t, Cats(c), Fc(c).Series.Select(s => s.Name).ToList(), Fc(c).Series.Select(Pts).ToList());
    static void AssertPivot(DataTable t, C1FlexPivotChart c) => AssertPivot(t, Cats(c), Cs(c).Select(s => s.Label).ToList(), Cs(c).Select(Pts).ToList());

    [Fact]
    public void BarChartPlotsOneSeriesPerValueColumnOnBothCharts() => TestData.Ui(() =>
    {
        var table = TestData.Sales();
        var fpc = new FlexPivotChart { DataSource = Panel(table) };
        var cc = new C1FlexPivotChart { DataSource = fpc.DataSource };
        // the new chart lists the bars bottom-up, so the first row key is on top
        Assert.True(Fc(fpc).ChartType == FT.Bar && Fc(fpc).Stacking == C1.Chart.Stacking.Stacked);
        // FlexChart lists the regions reversed, while the older chart keeps them in order but
        // inverts the area and reverses AxisX instead; both end with the first region on top.
        Assert.Equal(Enumerable.Reverse(TestData.Regions), Cats(fpc));
        AssertPivot(table, fpc);
        Assert.True(cc.ChartGroups.Group0.ChartType == CC.Chart2DTypeEnum.Bar && cc.ChartArea.Inverted && cc.ChartArea.AxisX.Reversed && cc.ChartGroups.Group0.Stacked);
        Assert.Equal(TestData.Regions, Cats(cc));
        AssertPivot(table, cc);
    });

    [Fact]
    public void PieChartPlotsThePivotOnBothCharts() => TestData.Ui(() =>
    {
        var table = TestData.Sales();
        // Palette and ChartType set in the initializer must reach the FlexPie that takes the
        // FlexChart's place as Chart.
        var fpc = new FlexPivotChart { DataSource = Panel(table), Palette = C1.Chart.Palette.Dark, ChartType = ChartType.Pie };
        var pie = Assert.IsType<FlexPie>(fpc.Chart);
        Assert.True(pie.Palette == C1.Chart.Palette.Dark && pie.Parent == fpc && pie.Binding == "Apples,Pears,Plums");
        // The pie's DataSource holds one dictionary per region, keyed by BindingName for the
        // region's name and by each product name for that product's sum.
        var items = ((IEnumerable<object>)pie.DataSource).Cast<IDictionary<string, object>>().ToList();
        Assert.Equal(TestData.Regions, items.Select(d => (string)d[pie.BindingName]));
        foreach (var d in items)
            foreach (var product in TestData.Products)
                Assert.Equal(TestData.Sum(table, (string)d["Name"], product), d[product]);

        // The older chart stays one control and only switches Group0 to Pie, so the same pivot
        // check applies.
        var cc = new C1FlexPivotChart { DataSource = fpc.DataSource, ChartType = ChartType.Pie };
        Assert.Equal(CC.Chart2DTypeEnum.Pie, cc.ChartGroups.Group0.ChartType);
        AssertPivot(table, cc);
    });

    [Fact]
    public void ChartTotalsPlotsOnlyTheTotalColumnsWhenThePivotHasThem() => TestData.Ui(() =>
    {
        var table = TestData.Sales();
        var panel = Panel(table);
        // Both charts share one panel here, so the later engine change reaches both.
        var fpc = new FlexPivotChart { DataSource = panel, ChartType = ChartType.Column, ChartTotals = true };
        var cc = new C1FlexPivotChart { DataSource = panel, ChartType = ChartType.Column, ChartTotals = true };
        var fs = Assert.Single(Fc(fpc).Series);
        var cs = Assert.Single(Cs(cc));
        Assert.True(fs.Name == "Sales" && cs.Label == "Sales");
        // Each expected point is a region's total over all products (TestData.Sum with a null
        // product), cast to float to match PointF.Y.
        var totals = TestData.Regions.Select(r => (float)TestData.Sum(table, r, null));
        Assert.Equal(totals, Pts(fs).Select(p => p.Y));
        Assert.Equal(totals, Pts(cs).Select(p => p.Y));
        // without total columns the flag is ignored
        panel.PivotEngine.ShowTotalsColumns = C1.PivotEngine.ShowTotals.None;
        // With ShowTotals.None the pivot has no total columns, so both charts go back to the three
        // product series.
        Assert.Equal(new[] { 3, 3 }, new[] { Fc(fpc).Series.Count, Cs(cc).Count });
    });

    [Fact]
    public void ChartTypeAndStackedMapOntoBothCharts() => TestData.Ui(() =>
    {
        var fpc = new FlexPivotChart { DataSource = Panel(TestData.Sales()), Stacked = false };
        var cc = new C1FlexPivotChart { DataSource = fpc.DataSource, Stacked = false };
        // The three arrays are read in step: Column maps to the older chart's Bar type without
        // inversion, and Scatter becomes a plain Line on FlexChart but an XYPlot on the older
        // chart.
        var types = new[] { ChartType.Column, ChartType.Area, ChartType.Line, ChartType.Scatter };
        var fcTypes = new[] { FT.Column, FT.Area, FT.LineSymbols, FT.Line };
        var ccTypes = new[] { CC.Chart2DTypeEnum.Bar, CC.Chart2DTypeEnum.Area, CC.Chart2DTypeEnum.XYPlot, CC.Chart2DTypeEnum.XYPlot };
        for (int i = 0; i < types.Length; i++)
        {
            fpc.ChartType = cc.ChartType = types[i];
            Assert.True(Fc(fpc).ChartType == fcTypes[i] && Fc(fpc).Stacking == C1.Chart.Stacking.None);
            Assert.Equal(TestData.Regions, Cats(fpc));
            Assert.Equal(ccTypes[i], cc.ChartGroups.Group0.ChartType);
            Assert.False(cc.ChartArea.Inverted || cc.ChartGroups.Group0.Stacked);
            // scatter is the line plot without its lines
            Assert.Equal(types[i] == ChartType.Scatter, Cs(cc)[0].LineStyle.Color == Color.Transparent);
        }
    });

    [Fact]
    public void LegendTitleAndGridLinesFollowTheOptionsOnBothCharts() => TestData.Ui(() =>
    {
        var fpc = new FlexPivotChart { DataSource = Panel(TestData.Sales()) };
        var cc = new C1FlexPivotChart { DataSource = fpc.DataSource };
        var fc = Fc(fpc);
        // With no ChartTitle set, both headers show the engine's view title.
        string view = fpc.DataSource.PivotEngine.GetViewTitle();
        Assert.Equal(view, fc.Header.Content);
        Assert.True(cc.Header.Visible && cc.Header.Text == view);
        // automatic: a legend for three series, none for one
        Assert.True(fc.Legend.Position == Pos.Bottom && cc.Legend.Visible);
        fpc.ChartTotals = cc.ChartTotals = true;
        Assert.False(fc.Legend.Position != Pos.None || cc.Legend.Visible);
        // Always keeps the legend even with the single totals series.
        fpc.ShowLegend = cc.ShowLegend = ShowLegend.Always;
        Assert.True(fc.Legend.Position == Pos.Bottom && cc.Legend.Visible);
        fpc.ChartTotals = cc.ChartTotals = false;
        fpc.ShowLegend = cc.ShowLegend = ShowLegend.Never;
        Assert.False(fc.Legend.Position != Pos.None || cc.Legend.Visible);

        fpc.ChartTitle = cc.ChartTitle = "Mine";
        Assert.True(fc.Header.Content == "Mine" && cc.Header.Text == "Mine");
        fpc.ShowGridLines = cc.ShowGridLines = false;
        // Grid lines are read from FlexChart's AxisX but from the older chart's AxisY.
        Assert.False(fc.AxisX.MajorGrid || cc.ChartArea.AxisY.GridMajor.Visible);
        fpc.ShowTitle = cc.ShowTitle = false;
        Assert.False(fc.Header.Content != null || cc.Header.Visible);
        // the title goes to the chart on show: the pie, and back to the view title
        fpc.ShowTitle = true;
        fpc.ChartType = ChartType.Pie;
        fpc.ChartTitle = null;
        Assert.Equal(view, fpc.Chart.Header.Content);
    });

    [Fact]
    public void PieLegendFollowsShowLegend() => TestData.Ui(() =>
    {
        var fpc = new FlexPivotChart { DataSource = Panel(TestData.Sales()), ChartType = ChartType.Pie };
        var pie = (FlexPie)fpc.Chart;
        // automatic: a legend for three series, none for the single totals series
        Assert.Equal(Pos.Bottom, pie.Legend.Position);
        fpc.ChartTotals = true;
        Assert.Equal(Pos.None, pie.Legend.Position);
        fpc.ShowLegend = ShowLegend.Always;
        Assert.Equal(Pos.Bottom, pie.Legend.Position);
        fpc.ChartTotals = false;
        fpc.ShowLegend = ShowLegend.Never;
        Assert.Equal(Pos.None, pie.Legend.Position);
    });

    [Fact]
    public void MaxSeriesAndMaxPointsLimitBothCharts() => TestData.Ui(() =>
    {
        // Date rows with Region and Product columns give 9 series (3 regions by 3 products) over 6
        // date categories on both charts.
        var fpc = new FlexPivotChart { DataSource = Panel(TestData.Sales(), "Date", "Region,Product"), ChartType = ChartType.Column };
        var cc = new C1FlexPivotChart { DataSource = fpc.DataSource, ChartType = ChartType.Column };
        Assert.Equal(new[] { 9, 9, 6 }, new[] { Fc(fpc).Series.Count, Cs(cc).Count, Cats(cc).Count });
        // The limits cut both charts to 2 series and to 3 points and 3 categories each.
        fpc.MaxSeries = cc.MaxSeries = 2;
        fpc.MaxPoints = cc.MaxPoints = 3;
        Assert.Equal(new[] { 2, 3, 3 }, new[] { Fc(fpc).Series.Count, Pts(Fc(fpc).Series[1]).Count, Cats(fpc).Count });
        Assert.Equal(new[] { 2, 3, 3 }, new[] { Cs(cc).Count, Cs(cc)[1].PointData.Length, Cats(cc).Count });
    });

    /// <summary>
    /// Runs a WriteXml callback into a string, so two charts' XML can be compared as text;
    /// disposing the writer flushes it before ToString.
    /// </summary>
    static string Xml(Action<XmlWriter> write)
    {
        var sb = new StringBuilder();
        using (var xw = XmlWriter.Create(sb))
            write(xw);
        return sb.ToString();
    }

    [Fact]
    public void XmlRoundTripRestoresAndRebuildsBothCharts() => TestData.Ui(() =>
    {
        var panel = Panel(TestData.Sales());
        // The settings come from a chart with no data source, so the text carries only its
        // options.
        var xml = Xml(new FlexPivotChart { ChartType = ChartType.Column, ShowTitle = false, ShowLegend = ShowLegend.Always, ShowGridLines = false, Stacked = false, ChartTotals = true }.WriteXml);
        var fpc = new FlexPivotChart { DataSource = panel };
        fpc.ReadXml(XmlReader.Create(new StringReader(xml)));
        // Reading into the bound chart and writing again must give the same text back.
        Assert.Equal(xml, Xml(fpc.WriteXml));
        // the read leaves the rebuild to the next Update call
        fpc.Update();
        var fc = Fc(fpc);
        // The read options show up only after Update: no header from ShowTitle false, one series
        // from ChartTotals, no Y grid lines.
        Assert.True(fc.ChartType == FT.Column && fc.Stacking == C1.Chart.Stacking.None && fc.Header.Content == null);
        Assert.True(fc.Legend.Position == Pos.Bottom && fc.Series.Count == 1 && !fc.AxisY.MajorGrid);

        // A fixed name under the temp folder; the file is deleted once it has been read.
        string path = Path.Combine(Path.GetTempPath(), "issue6-chart.xml");
        var src = new C1FlexPivotChart { ChartType = ChartType.Scatter, ColorGeneration = CC.ColorGeneration.Ocean, ShowTitle = false, ShowLegend = ShowLegend.Never, ShowGridLines = false, Stacked = false, ChartTotals = true };
        src.WriteXml(path);
        var cc = new C1FlexPivotChart { DataSource = panel };
        // the file may be open for reading elsewhere
        using (File.OpenRead(path))
            cc.ReadXml(path);
        File.Delete(path);
        Assert.Equal(Xml(src.WriteXml), Xml(cc.WriteXml));
        // ColorGeneration is read through the C1Chart base type, checking that the read set the
        // base chart's value.
        Assert.Equal(CC.ColorGeneration.Ocean, ((CC.C1Chart)cc).ColorGeneration);
        // Scatter leaves the single totals series with a transparent line.
        Assert.Equal(Color.Transparent, Assert.Single(Cs(cc)).LineStyle.Color);
        Assert.False(cc.Header.Visible || cc.Legend.Visible || cc.ChartArea.AxisY.GridMajor.Visible);

        // in a larger document each read stops at its chart's element and leaves the rest to the caller
        string el = xml.Substring(xml.IndexOf("<C1FlexPivotChart"));
        // The first copy has Column replaced by Area, so each chart's read can be told apart by
        // its chart type.
        var xr = XmlReader.Create(new StringReader("<Charts>" + el.Replace("Column", "Area") + el + "</Charts>"));
        fpc.ReadXml(xr);
        // Moves the reader on from where the first read stopped to the second chart element.
        xr.Read();
        cc.ReadXml(xr);
        Assert.Equal(new[] { ChartType.Area, ChartType.Column }, new[] { fpc.ChartType, cc.ChartType });
        // The closing Charts tag is still unread, so neither read consumed more than its own
        // element.
        Assert.False(xr.EOF);
    });

    [Fact]
    public void NoValueFieldGivesAnEmptyChart() => TestData.Ui(() =>
    {
        var panel = Panel(TestData.Sales());
        var bar = new FlexPivotChart { DataSource = panel };
        var pie = new FlexPivotChart { DataSource = panel, ChartType = ChartType.Pie };
        var cc = new C1FlexPivotChart { DataSource = panel };
        var ccPie = new C1FlexPivotChart { DataSource = panel, ChartType = ChartType.Pie };
        // The pie has data before the change, so the later null comes from clearing the value
        // fields.
        Assert.NotNull(((FlexPie)pie.Chart).DataSource);
        // No Update is called: clearing the value fields must empty all four charts at once, and
        // the pie drops its DataSource to null rather than to an empty list.
        panel.PivotEngine.ValueFields.Clear();
        Assert.Empty(Fc(bar).Series);
        Assert.Null(((FlexPie)pie.Chart).DataSource);
        Assert.Empty(Cs(cc));
        Assert.Empty(Cs(ccPie));
    });

    /// <summary>
    /// Records every object the chart passes to ApplyThemeToObject and answers true, so the test
    /// can see which controls were themed.
    /// </summary>
    class Theme : List<object>
    {
        public bool ApplyThemeToObject(object obj) { Add(obj); return true; }
    }

    [Fact]
    public void AxisScrollbarShowsAWindowOfManyCategoriesAndTakesTheTheme() => TestData.Ui(() =>
    {
        // six dates need 6 x 40 px across, or 6 x 20 px down
        var fpc = new FlexPivotChart { DataSource = Panel(TestData.Sales(), "Date", ""), ChartType = ChartType.Column, Size = new Size(150, 100) };
        var theme = new Theme();
        // The theme is given before the scrollbar exists; turning UseAxisScrollbar on must still
        // pass the new AxisScrollbar to it.
        fpc.ThemeChanged(theme);
        fpc.UseAxisScrollbar = true;
        var fc = Fc(fpc);
        Assert.Contains(Assert.Single(fc.Controls.OfType<AxisScrollbar>()), theme);
        // 150 px of the 240 needed are shown, so the window ends at 6 × 150 / 240 = 3.75, starting
        // half a slot before the first date.
        Assert.Equal(new[] { -0.5, 6 * 150 / 240.0 }, new[] { fc.AxisX.Min, fc.AxisX.Max });
        // a bar chart scrolls its categories down from the top
        fpc.ChartType = ChartType.Bar;
        // Height 100 of the 120 needed: the window ends at the last date, 5.5, and starts at 5.5 −
        // 6 × 100 / 120 = 0.5, while AxisX goes back to its automatic NaN limits.
        Assert.Equal(new[] { 5.5 - 6 * 100 / 120.0, 5.5, double.NaN }, new[] { fc.AxisY.Min, fc.AxisY.Max, fc.AxisX.Min });
        fpc.UseAxisScrollbar = false;
        Assert.Empty(fc.Controls.OfType<AxisScrollbar>());
        // Turning the scrollbar off removes it and leaves AxisY automatic again.
        Assert.Equal(new[] { double.NaN, double.NaN }, new[] { fc.AxisY.Min, fc.AxisY.Max });

        var cc = new C1FlexPivotChart { DataSource = fpc.DataSource, ChartType = ChartType.Column, Size = new Size(150, 100) };
        var sb = cc.ChartArea.AxisX.ScrollBar;
        Assert.True(sb.Visible);
        // The older chart's own scrollbar spans all six dates, from −0.5 to 5.5, with Scale 150 /
        // 240 = 0.625 as the shown part.
        Assert.Equal(new[] { -0.5, 5.5, 150 / 240.0 }, new[] { sb.Min, sb.Max, sb.Scale });
    });

    [Fact]
    public void HierarchicalAxesGroupTheInnerRowKeysUnderTheOuterOnes() => TestData.Ui(() =>
    {
        var table = TestData.Sales();
        // Region and Product both on rows, with no column fields, give one series of nine points.
        var fpc = new FlexPivotChart { DataSource = Panel(table, "Region,Product", ""), ShowHierarchicalAxes = true };
        foreach (var bar in new[] { false, true })
        {
            fpc.ChartType = bar ? ChartType.Bar : ChartType.Column;
            var axis = CatAxis(Fc(fpc));
            var labels = (List<string>)axis.DataSource;
            var points = Pts(Assert.Single(Fc(fpc).Series));
            // GetRanges(0) returns the groups of the single outer level, one per region.
            var groups = axis.GroupProvider.GetRanges(0).Cast<C1.Chart.AxisGroup>().ToList();
            // One level, 9 labels (3 regions by 3 products) and 3 region groups.
            Assert.Equal(new[] { 1, 9, 3 }, new[] { axis.GroupProvider.GetLevels(), labels.Count, groups.Count });
            // label i, point i and the group holding i belong to the same row key
            for (int i = 0; i < 9; i++)
                Assert.Equal(TestData.Sum(table, groups.Single(g => g.Start <= i && i <= g.End).Name, labels[i]), points[i].Y);
            // The bar chart lists its keys bottom-up, so its first group is West, while the column
            // chart starts with East.
            Assert.Equal(bar ? "West" : "East", groups.Single(g => g.Start == 0).Name);
        }
        fpc.ShowHierarchicalAxes = false;
        Assert.Null(Fc(fpc).AxisY.GroupProvider);
        // Without grouping, the first bar label joins region and product with "; ", and the
        // reversed order puts West; Plums first.
        Assert.Equal("West; Plums", Cats(fpc)[0]);
    });

    [Fact]
    public void LegendGroupsSplitTheSeriesCaptions() => TestData.Ui(() =>
    {
        var fpc = new FlexPivotChart { DataSource = Panel(TestData.Sales(), "Date", "Region,Product") };
        // Without legend groups a series caption joins its region and product with "; ".
        Assert.Equal("East; Apples", Fc(fpc).Series[0].Name);
        fpc.LegendGroups = true;
        var s = Fc(fpc).Series;
        // LegendGroup takes the outer region, repeated for each of its three products.
        Assert.Equal(TestData.Regions.SelectMany(r => Enumerable.Repeat(r, 3)), s.Select(x => x.LegendGroup));
        // Only the product is left in the series name, compared after trimming spaces.
        Assert.Equal("Apples", s[0].Name.Trim());
    });

    class KeyChart : FlexPivotChart
    {
        /// <summary>
        /// Exposes the protected ProcessCmdKey, so a test can send a shortcut without focus or a
        /// real window message; an empty Message is passed, as only the keys are under test.
        /// </summary>
        public void Key(Keys keys) { var m = new Message(); ProcessCmdKey(ref m, keys); }
    }

    [Fact]
    public void ContextMenuAndCtrlCDriveTheChart() => TestData.Ui(() =>
    {
        var fpc = new KeyChart { DataSource = Panel(TestData.Sales()) };
        // Items are used by position: the chart type submenu, the legend submenu, three toggles
        // (title, grid lines, stacked) and Copy.
        var items = fpc.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().ToList();
        // Submenu entries are indexed by enum value, so their order must follow ChartType and
        // ShowLegend.
        items[0].DropDownItems[(int)ChartType.Column].PerformClick();
        Assert.Equal(FT.Column, Fc(fpc).ChartType);
        items[1].DropDownItems[(int)ShowLegend.Never].PerformClick();
        Assert.Equal(Pos.None, Fc(fpc).Legend.Position);
        foreach (var i in new[] { 2, 3, 4 })
            items[i].PerformClick();
        Assert.False(fpc.ShowTitle || fpc.ShowGridLines || fpc.Stacked);
        Assert.False(items[2].Checked || items[3].Checked || items[4].Checked || Fc(fpc).Header.Content != null);
        // Ctrl+C and Copy put an image on the clipboard
        Clipboard.SetText("before");
        // The clipboard held known text first, so any change shows that Ctrl+C replaced it.
        fpc.Key(Keys.Control | Keys.C);
        Assert.NotEqual("before", Clipboard.GetText());
        Clipboard.SetText("before");
        items[5].PerformClick();
        Assert.NotEqual("before", Clipboard.GetText());
    });

    [Fact]
    public void HiddenChartRebuildsOnUpdateAndRaisesUpdatingUpdated() => TestData.Ui(() =>
    {
        var panel = Panel(TestData.Sales());
        var fpc = new FlexPivotChart { DataSource = panel };
        var cc = new C1FlexPivotChart { DataSource = panel };
        // Inside a hidden panel neither chart is shown, so pivot changes wait for an explicit
        // Update.
        new Panel { Visible = false }.Controls.AddRange(new Control[] { fpc, cc });
        var events = new List<int>();
        // Updating adds the series count before the rebuild and Updated adds it negated after, so
        // [3, −1] means three product series were rebuilt into the single Sales series.
        fpc.Updating += (s, e) => events.Add(Fc(fpc).Series.Count);
        fpc.Updated += (s, e) => events.Add(-Fc(fpc).Series.Count);

        panel.PivotEngine.ColumnFields.Clear();
        Assert.Empty(events);
        // Both charts still hold the old three series, as nothing has rebuilt them yet.
        Assert.Equal(new[] { 3, 3 }, new[] { Fc(fpc).Series.Count, Cs(cc).Count });
        fpc.Update();
        cc.Update();
        Assert.Equal(new[] { 3, -1 }, events);
        Assert.Single(Cs(cc));
        // hiding either chart raises its VisibleChanged
        var hidden = new List<object>();
        fpc.VisibleChanged += (s, e) => hidden.Add(s);
        cc.VisibleChanged += (s, e) => hidden.Add(s);
        fpc.Visible = cc.Visible = false;
        // The chained assignment sets cc.Visible first, so cc's event comes first.
        Assert.Equal(new object[] { cc, fpc }, hidden);
    });

    [Fact]
    public void PrintingDrawsEitherChartInBlackAndPutsItsColoursBack() => TestData.Ui(() =>
    {
        var fpc = new FlexPivotChart { DataSource = Panel(TestData.Sales()), ChartTotals = true, Size = new Size(300, 200) };
        var cc = new C1FlexPivotChart { DataSource = fpc.DataSource, ChartTotals = true, Size = new Size(300, 200) };
        var charts = new IFlexPivotChart[] { fpc, cc };
        // SetForeColor turns the axis stroke black for printing; ResetForeColor must bring back
        // the empty colour.
        charts[0].SetForeColor();
        var black = Fc(fpc).AxisX.Style.StrokeColor;
        charts[0].ResetForeColor();
        Assert.Equal(new[] { Color.Black, Color.Empty }, new[] { black, Fc(fpc).AxisX.Style.StrokeColor });

        // a pie never shown is printed through the print document
        new Panel { Visible = false }.Controls.AddRange(new Control[] { fpc, cc });
        fpc.ChartType = cc.ChartType = ChartType.Pie;
        foreach (var chart in charts)
        {
            var preview = new PreviewPrintController();
            // PreviewPrintController renders the pages without a printer, and ShowGrid false
            // leaves the chart alone, so the preview must hold a single page.
            new C1FlexPivotPrintDocument { ShowGrid = false, FlexPivotChart = chart, PrintController = preview }.Print();
            Assert.Single(preview.GetPreviewPageInfo());
        }
        // After printing, the pie still holds its three region items, and the older chart is still
        // a pie.
        Assert.Equal(3, ((IEnumerable<object>)((FlexPie)fpc.Chart).DataSource).Count());
        Assert.Equal(CC.Chart2DTypeEnum.Pie, cc.ChartGroups.Group0.ChartType);
        // ShouldSerializeForeColor false shows the older chart's print colours were undone too.
        Assert.False(cc.Style.ShouldSerializeForeColor() || cc.ChartArea.AxisX.ShouldSerializeForeColor());
    });

    [Fact]
    public void ChartTabOfBothPagesPlotsThePivot() => TestData.Ui(() =>
    {
        var table = TestData.Sales();
        // Both pages sit side by side on one form and are shown before the fields are added.
        var fp = new FlexPivotPage { DataSource = table, Dock = DockStyle.Left, Width = 600 };
        var cp = new C1FlexPivotPage { DataSource = table, Dock = DockStyle.Fill };
        var form = new Form { Width = 1200, Height = 500 };
        form.Controls.AddRange(new Control[] { cp, fp });
        form.Show();
        View(fp.PivotEngine, "Region", "Product");
        View(cp.PivotEngine, "Region", "Product");
        // the chart of the hidden tab waits until the tab is chosen
        Assert.Empty(Fc(fp.FlexPivotChart).Series);
        Assert.Empty(Cs(cp.FlexPivotChart));
        // Index 1 is the chart tab on both pages.
        fp.TabControl.SelectedIndex = cp.TabControl.SelectedIndex = 1;
        // DoEvents lets the charts handle the tab change before they are checked.
        Application.DoEvents();
        AssertPivot(table, fp.FlexPivotChart);
        AssertPivot(table, cp.FlexPivotChart);
        // a view loaded while the chart is on show reaches the chart
        fp.ChartType = ChartType.Column;
        // The page's view text is edited to swap the chart type from Column to Area and set back
        // while the chart tab is on show.
        fp.ViewDefinition = fp.ViewDefinition.Replace("ChartType=\"Column\"", "ChartType=\"Area\"");
        Application.DoEvents();
        Assert.Equal(FT.Area, Fc(fp.FlexPivotChart).ChartType);
        // Disposing the form also disposes both pages and their charts.
        form.Dispose();
    });
}
