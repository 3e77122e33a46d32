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

namespace C1.Win.FlexPivot.Tests
{
    public class ChartTests
    {
        // ** helpers: a panel over the sales table, and the series the charts hand their stand-ins

        static C1FlexPivotPanel Panel(DataTable table, string rows = "Region", string cols = "Product")
        {
            var panel = new C1FlexPivotPanel { DataSource = table };
            var eng = panel.PivotEngine;
            eng.BeginUpdate();
            foreach (var f in rows.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                eng.RowFields.Add(f);
            foreach (var f in cols.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                eng.ColumnFields.Add(f);
            eng.ValueFields.Add("Sales");
            eng.EndUpdate();
            return panel;
        }

        static FlexChart Fc(FlexPivotChart c) => (FlexChart)c.Chart;
        static List<PointF> Pts(Series s) => (List<PointF>)s.DataSource;
        static Axis CatAxis(FlexChart fc) => fc.ChartType == C1.Chart.ChartType.Bar ? fc.AxisY : fc.AxisX;
        static List<string> Cats(FlexPivotChart c) => (List<string>)CatAxis(Fc(c)).DataSource;
        static List<CC.ChartDataSeries> Cs(C1FlexPivotChart c) => c.ChartGroups.Group0.ChartData.SeriesList.Cast<CC.ChartDataSeries>().ToList();
        static List<PointF> Pts(CC.ChartDataSeries s) => s.PointData.Cast<PointF>().ToList();
        static List<string> Cats(C1FlexPivotChart c) => c.ChartArea.AxisX.ValueLabels.Cast<CC.ValueLabel>().Select(l => l.Text).ToList();

        static void AssertPivot(DataTable table, List<string> cats, IEnumerable<string> names, Func<int, List<PointF>> points)
        {
            Assert.Equal(TestData.Products, names.ToArray());
            int k = 0;
            foreach (var product in names)
            {
                var p = points(k++);
                Assert.Equal(cats.Count, p.Count);
                for (int i = 0; i < p.Count; i++)
                    Assert.Equal(TestData.Sum(table, cats[i], product), p[i].Y);
            }
        }

        [Fact]
        public void BarChartPlotsOneSeriesPerValueColumnOnBothCharts()
        {
            TestData.Ui(() =>
            {
                var table = TestData.Sales();
                var panel = Panel(table);
                var fpc = new FlexPivotChart { DataSource = panel };
                var cc = new C1FlexPivotChart { DataSource = panel };

                // the new chart lists the bars bottom-up, so the first row key is on top
                Assert.Equal(C1.Chart.ChartType.Bar, Fc(fpc).ChartType);
                Assert.Equal(C1.Chart.Stacking.Stacked, Fc(fpc).Stacking);
                Assert.Equal(Enumerable.Reverse(TestData.Regions), Cats(fpc));
                AssertPivot(table, Cats(fpc), Fc(fpc).Series.Select(s => s.Name), k => Pts(Fc(fpc).Series[k]));

                Assert.Equal(CC.Chart2DTypeEnum.Bar, cc.ChartGroups.Group0.ChartType);
                Assert.True(cc.ChartArea.Inverted && cc.ChartArea.AxisX.Reversed && cc.ChartGroups.Group0.Stacked);
                Assert.Equal(TestData.Regions, Cats(cc));
                AssertPivot(table, Cats(cc), Cs(cc).Select(s => s.Label), k => Pts(Cs(cc)[k]));
            });
        }

        [Fact]
        public void PieChartPlotsThePivotOnBothCharts()
        {
            TestData.Ui(() =>
            {
                var table = TestData.Sales();
                var panel = Panel(table);
                var fpc = new FlexPivotChart { DataSource = panel, ChartType = ChartType.Pie };
                var pie = Assert.IsType<FlexPie>(fpc.Chart);
                Assert.Contains(pie, fpc.Controls.Cast<Control>());
                Assert.Equal("Apples,Pears,Plums", pie.Binding);
                var items = ((IEnumerable<object>)pie.DataSource).Cast<IDictionary<string, object>>().ToList();
                Assert.Equal(TestData.Regions, items.Select(d => (string)d[pie.BindingName]));
                foreach (var d in items)
                    foreach (var product in TestData.Products)
                        Assert.Equal(TestData.Sum(table, (string)d["Name"], product), d[product]);

                var cc = new C1FlexPivotChart { DataSource = panel, ChartType = ChartType.Pie };
                Assert.Equal(CC.Chart2DTypeEnum.Pie, cc.ChartGroups.Group0.ChartType);
                AssertPivot(table, Cats(cc), Cs(cc).Select(s => s.Label), k => Pts(Cs(cc)[k]));
            });
        }

        [Fact]
        public void ChartTotalsPlotsOnlyTheTotalColumnsWhenThePivotHasThem()
        {
            TestData.Ui(() =>
            {
                var table = TestData.Sales();
                var panel = Panel(table);
                var fpc = new FlexPivotChart { DataSource = panel, ChartType = ChartType.Column, ChartTotals = true };
                var cc = new C1FlexPivotChart { DataSource = panel, ChartType = ChartType.Column, ChartTotals = true };
                var fs = Assert.Single(Fc(fpc).Series);
                var cs = Assert.Single(Cs(cc));
                Assert.Equal("Sales", fs.Name);
                Assert.Equal("Sales", cs.Label);
                for (int i = 0; i < 3; i++)
                {
                    Assert.Equal(TestData.Sum(table, TestData.Regions[i], null), Pts(fs)[i].Y);
                    Assert.Equal(TestData.Sum(table, TestData.Regions[i], null), Pts(cs)[i].Y);
                }

                // without total columns the flag is ignored
                panel.PivotEngine.ShowTotalsColumns = C1.PivotEngine.ShowTotals.None;
                Assert.Equal(3, Fc(fpc).Series.Count);
                Assert.Equal(3, Cs(cc).Count);
            });
        }

        [Fact]
        public void ChartTypeAndStackedMapOntoBothCharts()
        {
            TestData.Ui(() =>
            {
                var panel = Panel(TestData.Sales());
                var fpc = new FlexPivotChart { DataSource = panel, Stacked = false };
                var cc = new C1FlexPivotChart { DataSource = panel, Stacked = false };
                var fcTypes = new[] { C1.Chart.ChartType.Column, C1.Chart.ChartType.Area, C1.Chart.ChartType.LineSymbols, C1.Chart.ChartType.Line };
                var ccTypes = new[] { CC.Chart2DTypeEnum.Bar, CC.Chart2DTypeEnum.Area, CC.Chart2DTypeEnum.XYPlot, CC.Chart2DTypeEnum.XYPlot };
                var types = new[] { ChartType.Column, ChartType.Area, ChartType.Line, ChartType.Scatter };
                for (int i = 0; i < types.Length; i++)
                {
                    fpc.ChartType = cc.ChartType = types[i];
                    Assert.Equal(fcTypes[i], Fc(fpc).ChartType);
                    Assert.Equal(C1.Chart.Stacking.None, Fc(fpc).Stacking);
                    Assert.Equal(TestData.Regions, Cats(fpc));
                    Assert.Equal(ccTypes[i], cc.ChartGroups.Group0.ChartType);
                    Assert.False(cc.ChartArea.Inverted || cc.ChartGroups.Group0.Stacked);
                    // scatter is the line plot without its lines
                    Assert.Equal(types[i] == ChartType.Scatter, Cs(cc)[0].LineStyle.Color == Color.Transparent);
                }
            });
        }

        [Fact]
        public void LegendTitleAndGridLinesFollowTheOptionsOnBothCharts()
        {
            TestData.Ui(() =>
            {
                var panel = Panel(TestData.Sales());
                var fpc = new FlexPivotChart { DataSource = panel };
                var cc = new C1FlexPivotChart { DataSource = panel };
                var fc = Fc(fpc);
                string view = panel.PivotEngine.GetViewTitle();
                Assert.Equal(view, fc.Header.Content);
                Assert.True(cc.Header.Visible && cc.Header.Text == view);
                Assert.True(fc.AxisX.MajorGrid && cc.ChartArea.AxisY.GridMajor.Visible);
                // automatic: a legend for three series, none for one
                Assert.Equal(C1.Chart.Position.Bottom, fc.Legend.Position);
                Assert.True(cc.Legend.Visible);
                fpc.ChartTotals = cc.ChartTotals = true;
                Assert.Equal(C1.Chart.Position.None, fc.Legend.Position);
                Assert.False(cc.Legend.Visible);
                fpc.ShowLegend = cc.ShowLegend = ShowLegend.Always;
                Assert.Equal(C1.Chart.Position.Bottom, fc.Legend.Position);
                Assert.True(cc.Legend.Visible);
                fpc.ChartTotals = cc.ChartTotals = false;
                fpc.ShowLegend = cc.ShowLegend = ShowLegend.Never;
                Assert.Equal(C1.Chart.Position.None, fc.Legend.Position);
                Assert.False(cc.Legend.Visible);

                fpc.ChartTitle = cc.ChartTitle = "Mine";
                Assert.Equal("Mine", fc.Header.Content);
                Assert.Equal("Mine", cc.Header.Text);
                fpc.ShowGridLines = cc.ShowGridLines = false;
                Assert.False(fc.AxisX.MajorGrid || cc.ChartArea.AxisY.GridMajor.Visible);
                fpc.ShowTitle = cc.ShowTitle = false;
                Assert.Null(fc.Header.Content);
                Assert.False(cc.Header.Visible);

                // the title goes to the chart on show: the pie, and back to the view title
                fpc.ShowTitle = true;
                fpc.ChartType = ChartType.Pie;
                fpc.ChartTitle = null;
                Assert.Equal(view, ((FlexPie)fpc.Chart).Header.Content);
            });
        }

        [Fact]
        public void MaxSeriesAndMaxPointsLimitBothCharts()
        {
            TestData.Ui(() =>
            {
                var panel = Panel(TestData.Sales(), "Date", "Region,Product");
                var fpc = new FlexPivotChart { DataSource = panel, ChartType = ChartType.Column };
                var cc = new C1FlexPivotChart { DataSource = panel, ChartType = ChartType.Column };
                Assert.Equal(9, Fc(fpc).Series.Count);
                Assert.Equal(9, Cs(cc).Count);
                Assert.Equal(6, Cats(cc).Count);
                fpc.MaxSeries = cc.MaxSeries = 2;
                fpc.MaxPoints = cc.MaxPoints = 3;
                Assert.Equal(2, Fc(fpc).Series.Count);
                Assert.All(Fc(fpc).Series, s => Assert.Equal(3, Pts(s).Count));
                Assert.Equal(3, Cats(fpc).Count);
                Assert.Equal(2, Cs(cc).Count);
                Assert.All(Cs(cc), s => Assert.Equal(3, s.PointData.Length));
                Assert.Equal(3, Cats(cc).Count);
            });
        }

        [Fact]
        public void XmlRoundTripRestoresAndRebuildsBothCharts()
        {
            TestData.Ui(() =>
            {
                var panel = Panel(TestData.Sales());
                var sb = new StringBuilder();
                using (var xw = XmlWriter.Create(sb))
                    new FlexPivotChart { ChartType = ChartType.Column, ShowTitle = false, ShowLegend = ShowLegend.Always, ShowGridLines = false, Stacked = false, ChartTotals = true }.WriteXml(xw);
                var fpc = new FlexPivotChart { DataSource = panel };
                fpc.ReadXml(XmlReader.Create(new StringReader(sb.ToString())));
                Assert.Equal(new object[] { ChartType.Column, false, ShowLegend.Always, false, false, true },
                    new object[] { fpc.ChartType, fpc.ShowTitle, fpc.ShowLegend, fpc.ShowGridLines, fpc.Stacked, fpc.ChartTotals });
                // the chart on show is rebuilt once the read ends
                var fc = Fc(fpc);
                Assert.Equal(C1.Chart.ChartType.Column, fc.ChartType);
                Assert.Equal(C1.Chart.Stacking.None, fc.Stacking);
                Assert.Null(fc.Header.Content);
                Assert.Equal(C1.Chart.Position.Bottom, fc.Legend.Position);
                Assert.Single(fc.Series);

                string path = Path.Combine(Path.GetTempPath(), "issue6-chart.xml");
                new C1FlexPivotChart { ChartType = ChartType.Scatter, ColorGeneration = CC.ColorGeneration.Ocean, ShowTitle = false, ShowLegend = ShowLegend.Never, Stacked = false, ChartTotals = true }.WriteXml(path);
                var cc = new C1FlexPivotChart { DataSource = panel };
                cc.ReadXml(path);
                File.Delete(path);
                Assert.Equal(new object[] { ChartType.Scatter, CC.ColorGeneration.Ocean, false, ShowLegend.Never, true, false, true },
                    new object[] { cc.ChartType, cc.ColorGeneration, cc.ShowTitle, cc.ShowLegend, cc.ShowGridLines, cc.Stacked, cc.ChartTotals });
                Assert.Equal(CC.ColorGeneration.Ocean, ((CC.C1Chart)cc).ColorGeneration);
                Assert.Equal(Color.Transparent, Assert.Single(Cs(cc)).LineStyle.Color);
                Assert.False(cc.Header.Visible || cc.Legend.Visible);
            });
        }

        [Fact]
        public void NoValueFieldGivesAnEmptyChart()
        {
            TestData.Ui(() =>
            {
                var panel = Panel(TestData.Sales());
                var bar = new FlexPivotChart { DataSource = panel };
                var pie = new FlexPivotChart { DataSource = panel, ChartType = ChartType.Pie };
                var cc = new C1FlexPivotChart { DataSource = panel };
                var ccPie = new C1FlexPivotChart { DataSource = panel, ChartType = ChartType.Pie };
                Assert.NotNull(((FlexPie)pie.Chart).DataSource);

                panel.PivotEngine.ValueFields.Clear();
                Assert.Empty(Fc(bar).Series);
                Assert.Null(((FlexPie)pie.Chart).DataSource);
                Assert.Empty(Cs(cc));
                Assert.Empty(Cs(ccPie));

                // and without a panel at all
                foreach (var c in new IFlexPivotChart[] { new FlexPivotChart { ChartTitle = null }, new C1FlexPivotChart { ChartTitle = null } })
                {
                    c.Update();
                    Assert.Null(c.PivotEngine);
                }
            });
        }

        [Fact]
        public void PaletteReachesThePieAndColorGenerationTheOlderChart()
        {
            TestData.Ui(() =>
            {
                var panel = Panel(TestData.Sales());
                var brushes = new List<Brush> { Brushes.Red, Brushes.Green };
                var fpc = new FlexPivotChart { DataSource = panel, Palette = C1.Chart.Palette.Custom, CustomPalette = brushes };
                Assert.Equal(C1.Chart.Palette.Custom, Fc(fpc).Palette);
                fpc.ChartType = ChartType.Pie;
                Assert.Equal(C1.Chart.Palette.Custom, fpc.Chart.Palette);
                Assert.Same(brushes, fpc.Chart.CustomPalette);
                fpc.Palette = C1.Chart.Palette.Dark;
                Assert.Equal(C1.Chart.Palette.Dark, fpc.Chart.Palette);

                var cc = new C1FlexPivotChart { DataSource = panel };
                Assert.Equal(CC.ColorGeneration.Warm1, ((CC.C1Chart)cc).ColorGeneration);
                cc.ColorGeneration = CC.ColorGeneration.Earth;
                Assert.Equal(CC.ColorGeneration.Earth, ((CC.C1Chart)cc).ColorGeneration);
            });
        }

        class Theme
        {
            public readonly List<object> Applied = new List<object>();
            public bool ApplyThemeToObject(object obj) { Applied.Add(obj); return true; }
        }

        [Fact]
        public void AxisScrollbarShowsAWindowOfManyCategoriesAndTakesTheTheme()
        {
            TestData.Ui(() =>
            {
                // six dates need 6 x 40 px across, or 6 x 20 px down
                var panel = Panel(TestData.Sales(), "Date", "");
                var fpc = new FlexPivotChart { DataSource = panel, ChartType = ChartType.Column, Size = new Size(150, 100) };
                var theme = new Theme();
                fpc.ThemeChanged(theme);
                fpc.UseAxisScrollbar = true;
                var fc = Fc(fpc);
                var bar = Assert.Single(fc.Controls.OfType<AxisScrollbar>());
                Assert.Contains(bar, theme.Applied);
                Assert.Equal(new[] { -0.5, 6 * 150 / 240.0 }, new[] { fc.AxisX.Min, fc.AxisX.Max });
                // a bar chart scrolls its categories down from the top
                fpc.ChartType = ChartType.Bar;
                Assert.Equal(new[] { 5.5 - 6 * 100 / 120.0, 5.5 }, new[] { fc.AxisY.Min, fc.AxisY.Max });
                Assert.True(double.IsNaN(fc.AxisX.Min));
                fpc.UseAxisScrollbar = false;
                Assert.Empty(fc.Controls.OfType<AxisScrollbar>());
                Assert.True(double.IsNaN(fc.AxisY.Min) && double.IsNaN(fc.AxisY.Max));

                var cc = new C1FlexPivotChart { DataSource = panel, ChartType = ChartType.Column, Size = new Size(150, 100) };
                var sb = cc.ChartArea.AxisX.ScrollBar;
                Assert.True(sb.Visible);
                Assert.Equal(new[] { -0.5, 5.5, 150 / 240.0 }, new[] { sb.Min, sb.Max, sb.Scale });
            });
        }

        [Fact]
        public void HierarchicalAxesGroupTheInnerRowKeysUnderTheOuterOnes()
        {
            TestData.Ui(() =>
            {
                var table = TestData.Sales();
                var fpc = new FlexPivotChart { DataSource = Panel(table, "Region,Product", ""), ChartType = ChartType.Column, ShowHierarchicalAxes = true };
                foreach (var bar in new[] { false, true })
                {
                    fpc.ChartType = bar ? ChartType.Bar : ChartType.Column;
                    var axis = CatAxis(Fc(fpc));
                    var labels = (List<string>)axis.DataSource;
                    var points = Pts(Assert.Single(Fc(fpc).Series));
                    var groups = axis.GroupProvider.GetRanges(0).Cast<C1.Chart.AxisGroup>().ToList();
                    Assert.Equal(1, axis.GroupProvider.GetLevels());
                    Assert.Equal(9, labels.Count);
                    Assert.Equal(3, groups.Count);
                    // label i, point i and the group holding i belong to the same row key
                    for (int i = 0; i < 9; i++)
                    {
                        var region = groups.Single(g => g.Start <= i && i <= g.End).Name;
                        Assert.Equal(TestData.Sum(table, region, labels[i]), points[i].Y);
                    }
                    Assert.Equal(bar ? "West" : "East", groups.Single(g => g.Start == 0).Name);
                }
                fpc.ShowHierarchicalAxes = false;
                Assert.Null(Fc(fpc).AxisY.GroupProvider);
                Assert.Equal("West; Plums", Cats(fpc)[0]);
            });
        }

        [Fact]
        public void LegendGroupsSplitTheSeriesCaptions()
        {
            TestData.Ui(() =>
            {
                var fpc = new FlexPivotChart { DataSource = Panel(TestData.Sales(), "Date", "Region,Product") };
                Assert.Equal("East; Apples", Fc(fpc).Series[0].Name);
                fpc.LegendGroups = true;
                var s = Fc(fpc).Series;
                Assert.Equal(TestData.Regions.SelectMany(r => Enumerable.Repeat(r, 3)), s.Select(x => x.LegendGroup));
                Assert.Equal("Apples", s[0].Name.Trim());
            });
        }

        class KeyChart : FlexPivotChart
        {
            public void Key(Keys keys) { var m = new Message(); ProcessCmdKey(ref m, keys); }
        }

        [Fact]
        public void ContextMenuAndCtrlCDriveTheChart()
        {
            TestData.Ui(() =>
            {
                var fpc = new KeyChart { DataSource = Panel(TestData.Sales()) };
                var items = fpc.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().ToList();
                items[0].DropDownItems[(int)ChartType.Column].PerformClick();
                Assert.Equal(ChartType.Column, fpc.ChartType);
                Assert.Equal(C1.Chart.ChartType.Column, Fc(fpc).ChartType);
                items[1].DropDownItems[(int)ShowLegend.Never].PerformClick();
                Assert.Equal(C1.Chart.Position.None, Fc(fpc).Legend.Position);
                Assert.True(((ToolStripMenuItem)items[1].DropDownItems[(int)ShowLegend.Never]).Checked);
                foreach (var i in new[] { 2, 3, 4 })
                    items[i].PerformClick();
                Assert.False(fpc.ShowTitle || fpc.ShowGridLines || fpc.Stacked);
                Assert.False(items[2].Checked || items[3].Checked || items[4].Checked);
                Assert.Null(Fc(fpc).Header.Content);

                Clipboard.SetText("before");
                fpc.Key(Keys.Control | Keys.C);
                Assert.NotEqual("before", Clipboard.GetText());
                Clipboard.SetText("before");
                items[5].PerformClick();
                Assert.NotEqual("before", Clipboard.GetText());
            });
        }

        [Fact]
        public void HiddenChartRebuildsWhenShownOrUpdatedAndRaisesUpdatingUpdated()
        {
            TestData.Ui(() =>
            {
                var panel = Panel(TestData.Sales());
                var host = new Panel { Visible = false };
                var fpc = new FlexPivotChart { DataSource = panel };
                var cc = new C1FlexPivotChart { DataSource = panel };
                host.Controls.Add(fpc);
                host.Controls.Add(cc);
                var events = new List<string>();
                fpc.Updating += (s, e) => events.Add("Updating:" + Fc(fpc).Series.Count);
                fpc.Updated += (s, e) => events.Add("Updated:" + Fc(fpc).Series.Count);

                panel.PivotEngine.ColumnFields.Clear();
                Assert.Empty(events);
                Assert.Equal(3, Fc(fpc).Series.Count);
                Assert.Equal(3, Cs(cc).Count);
                fpc.Update();
                cc.Update();
                Assert.Equal(new[] { "Updating:3", "Updated:1" }, events);
                Assert.Single(Cs(cc));

                panel.PivotEngine.ColumnFields.Add("Product");
                host.Visible = true;
                Assert.Equal(3, Fc(fpc).Series.Count);
                Assert.Equal(3, Cs(cc).Count);
            });
        }

        static int[] BarLengths(IFlexPivotChart chart)
        {
            // the coloured pixels of the top and the bottom bar row
            using (var bmp = new Bitmap(300, 200))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    chart.Draw(g, new Rectangle(0, 0, 300, 200));
                }
                var rows = Enumerable.Range(0, 200).Select(y => Enumerable.Range(0, 300).Count(x =>
                {
                    var c = bmp.GetPixel(x, y);
                    return Math.Abs(c.R - c.G) + Math.Abs(c.G - c.B) > 80;
                })).Where(n => n > 0).ToList();
                return new[] { rows.First(), rows.Last() };
            }
        }

        [Fact]
        public void PrintingDrawsEitherChartInBlackAndPutsItsColoursBack()
        {
            TestData.Ui(() =>
            {
                var panel = Panel(TestData.Sales());
                var fpc = new FlexPivotChart { DataSource = panel, ChartTotals = true, Size = new Size(300, 200) };
                var cc = new C1FlexPivotChart { DataSource = panel, ChartTotals = true, Size = new Size(300, 200) };
                // East (220) is the top bar, West (300) the bottom one
                foreach (var chart in new IFlexPivotChart[] { fpc, cc })
                {
                    var bars = BarLengths(chart);
                    Assert.True(bars[0] < bars[1] * 0.85 && bars[0] > bars[1] * 0.6, string.Join(",", bars));
                }

                ((IFlexPivotChart)fpc).SetForeColor();
                Assert.Equal(Color.Black, Fc(fpc).AxisX.Style.StrokeColor);
                ((IFlexPivotChart)fpc).ResetForeColor();
                Assert.Equal(Color.Empty, Fc(fpc).AxisX.Style.StrokeColor);

                // a pie never shown is printed through the print document
                var host = new Panel { Visible = false };
                host.Controls.Add(fpc);
                host.Controls.Add(cc);
                fpc.ChartType = cc.ChartType = ChartType.Pie;
                foreach (var chart in new IFlexPivotChart[] { fpc, cc })
                {
                    var doc = new C1FlexPivotPrintDocument { ShowGrid = false, FlexPivotChart = chart };
                    var preview = new PreviewPrintController();
                    doc.PrintController = preview;
                    doc.Print();
                    Assert.Single(preview.GetPreviewPageInfo());
                }
                Assert.Equal(3, ((IEnumerable<object>)((FlexPie)fpc.Chart).DataSource).Count());
                Assert.Equal(CC.Chart2DTypeEnum.Pie, cc.ChartGroups.Group0.ChartType);
                Assert.False(cc.Style.ShouldSerializeForeColor() || cc.ChartArea.AxisX.ShouldSerializeForeColor());
            });
        }

        [Fact]
        public void ChartTabOfBothPagesPlotsThePivot()
        {
            TestData.Ui(() =>
            {
                var table = TestData.Sales();
                var fp = new FlexPivotPage { DataSource = table, Dock = DockStyle.Left, Width = 600 };
                var cp = new C1FlexPivotPage { DataSource = table, Dock = DockStyle.Fill };
                var form = new Form { Width = 1200, Height = 500 };
                form.Controls.Add(cp);
                form.Controls.Add(fp);
                form.Show();
                foreach (var eng in new[] { fp.PivotEngine, cp.PivotEngine })
                {
                    eng.BeginUpdate();
                    eng.RowFields.Add("Region");
                    eng.ColumnFields.Add("Product");
                    eng.ValueFields.Add("Sales");
                    eng.EndUpdate();
                }
                // the chart of the hidden tab waits until the tab is chosen
                Assert.Empty(Fc(fp.FlexPivotChart).Series);
                Assert.Empty(Cs(cp.FlexPivotChart));
                fp.TabControl.SelectedIndex = 1;
                cp.TabControl.SelectedIndex = 1;
                Application.DoEvents();
                AssertPivot(table, Cats(fp.FlexPivotChart), Fc(fp.FlexPivotChart).Series.Select(s => s.Name), k => Pts(Fc(fp.FlexPivotChart).Series[k]));
                AssertPivot(table, Cats(cp.FlexPivotChart), Cs(cp.FlexPivotChart).Select(s => s.Label), k => Pts(Cs(cp.FlexPivotChart)[k]));

                // a view loaded while the chart is on show reaches the chart
                fp.ChartType = ChartType.Column;
                var xml = fp.ViewDefinition.Replace("ChartType=\"Column\"", "ChartType=\"Area\"");
                fp.ViewDefinition = xml;
                Assert.Equal(C1.Chart.ChartType.Area, Fc(fp.FlexPivotChart).ChartType);
                form.Dispose();
            });
        }
    }
}
