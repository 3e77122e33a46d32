using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using C1.PivotEngine;
using C1.Util.Licensing;
using C1.Win.C1Themes.Shared;
using C1.Win.FlexPivot.Design;
using C1.Win.FlexPivot.Localization;
using C1.Win.Themes;
using Xunit;

namespace C1.Win.FlexPivot.Tests
{
    /// <summary>
    /// Themes, designers, localization and about boxes (issue 8).
    /// </summary>
    public class ThemeDesignTests
    {
        const string SubBack = @"C1FlexGrid\Styles\Subtotal1\Background", SubFore = @"C1FlexGrid\Styles\Subtotal1\ForeColor";
        static readonly Color Dark = Color.FromArgb(30, 30, 36), Light = Color.FromArgb(230, 230, 160), TotalBack = Color.FromArgb(90, 20, 20);

        static FlexPivotPage NewPage()
        {
            var page = new FlexPivotPage { Size = new Size(900, 600) };
            page.DataSource = TestData.Sales();
            page.PivotEngine.BeginUpdate();
            page.PivotEngine.RowFields.Add("Region");
            page.PivotEngine.ValueFields.Add("Sales");
            page.PivotEngine.EndUpdate();
            return page;
        }

        // the colour the grid paints at the left of its grand-total row (last row, first data column)
        static Color TotalPixel(C1FlexPivotGrid grid)
        {
            using (var bmp = (Bitmap)grid.CreateImage(grid.GetCellRange(grid.Rows.Count - 1, grid.Cols.Fixed)))
                return bmp.GetPixel(1, bmp.Height / 2);
        }

        [Fact]
        public void ThemeColoursReachPageAndGridTotalsAndNullRestoresDefaults()
        {
            TestData.Ui(() =>
            {
                var font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
                using (var page = NewPage())
                {
                    var grid = page.FlexPivotGrid;
                    Color defaultBack = page.BackColor, defaultTotal = TotalPixel(grid);
                    Font defaultFont = page.Font;
                    page.ThemeChanged(new Theme { { Theme.BackColorPath, Dark }, { Theme.ForeColorPath, Light }, { Theme.FontPath, font },
                        { SubBack, TotalBack }, { SubFore, Color.Orange } });
                    Assert.Equal(Dark, page.BackColor);
                    Assert.Equal(Light, page.ForeColor);
                    Assert.Equal(font, page.Font);
                    Assert.Equal(Dark, grid.BackColor);
                    Assert.Equal(TotalBack.ToArgb(), grid.SubtotalBackground.ToArgb());
                    Assert.Equal(Color.Orange, grid.SubtotalForeground);
                    Assert.Equal(TotalBack.ToArgb(), TotalPixel(grid).ToArgb());

                    // a colour the caller set survives the next theme; the theme's own colour follows it
                    grid.SubtotalForeground = Color.Lime;
                    page.ThemeChanged(new Theme { { Theme.BackColorPath, Color.Navy }, { SubBack, "ThemeSolidBrush;FF102030" }, { SubFore, Color.Red } });
                    Assert.Equal(Color.Navy, page.BackColor);
                    Assert.Equal(Color.FromArgb(16, 32, 48).ToArgb(), grid.SubtotalBackground.ToArgb());
                    Assert.Equal(Color.Lime, grid.SubtotalForeground);
                    Assert.Equal(defaultFont, page.Font);

                    page.ThemeChanged(null);
                    Assert.Equal(defaultBack, page.BackColor);
                    Assert.NotEqual(Color.Navy, grid.BackColor);
                    Assert.Equal(Color.Empty, grid.SubtotalBackground);
                    Assert.Equal(Color.Lime, grid.SubtotalForeground);
                    Assert.Equal(defaultTotal, TotalPixel(grid));
                }
            });
        }

        [Fact]
        public void SubtotalBackgroundTakesOnlyASolidBrush()
        {
            TestData.Ui(() =>
            {
                using (var grid = new C1FlexPivotGrid())
                {
                    var gradient = new ThemeTwoColorLinearBrush();
                    gradient.SetColors(new[] { Color.Red, Color.Blue }, new[] { 0f, 1f });
                    foreach (string brush in new[] { gradient.EncodeToString(), "ThemeSolidBrush;nothex", "NoSuchBrush;FF000000", "" })
                    {
                        grid.ThemeChanged(new Theme { { SubBack, brush } });
                        Assert.Equal(Color.Empty, grid.SubtotalBackground);
                    }
                    grid.ThemeChanged(new Theme { { SubBack, new ThemeSolidBrush(TotalBack).EncodeToString() } });
                    Assert.Equal(TotalBack.ToArgb(), grid.SubtotalBackground.ToArgb());
                }
            });
        }

        /// <summary>A theme type with only some of the methods the proxy looks for.</summary>
        class PartialTheme
        {
            public bool HasValue(string path) { return path.EndsWith("Color"); }
            public Color GetColor(string path) { return path.EndsWith("BackColor") ? Dark : Light; }
        }

        [Fact]
        public void ThemeLackingMethodsAppliesWhatItHas()
        {
            TestData.Ui(() =>
            {
                using (var page = NewPage())
                {
                    page.ThemeChanged(new PartialTheme());
                    Assert.Equal(Dark, page.BackColor);
                    Assert.Equal(Light, page.ForeColor);
                    Assert.Equal(ImageLayout.Tile, page.BackgroundImageLayout);
                    Assert.Equal(Color.Empty, page.FlexPivotGrid.SubtotalBackground);
                    Assert.Equal(Light, page.FlexPivotGrid.SubtotalForeground);

                    var proxy = new C1ThemeProxy(new PartialTheme());
                    Assert.Equal(ThemeVersions.InitialFormatVersion, proxy.FormatVersion);
                    Assert.False(proxy.ApplyThemeToObject(page));
                    Assert.Null(proxy.GetBrush(SubBack, null));
                    Assert.Throws<NullReferenceException>(() => proxy.GetFont(Theme.FontPath));
                }
            });
        }

        // the component's designer in a design surface, its smart-tag list and the list's property items by name
        static DesignerActionList SmartTag(IDesignerHost host, IComponent component, Type designerType, out Dictionary<string, PropertyInfo> items)
        {
            var designer = (ComponentDesigner)host.GetDesigner(component);
            Assert.IsType(designerType, designer);
            Assert.Equal("About " + component.GetType().Name + "...", designer.Verbs[0].Text);
            var list = designer.ActionLists.Count == 0 ? null : designer.ActionLists[0];
            items = list == null ? null : list.GetSortedActionItems().OfType<DesignerActionPropertyItem>().ToDictionary(i => i.MemberName, i => list.GetType().GetProperty(i.MemberName));
            return list;
        }

        [Fact]
        public void SmartTagWritesChangeBothPagesInDesignSurface()
        {
            TestData.Ui(() =>
            {
                using (var surface = new DesignSurface(typeof(UserControl)))
                {
                    var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                    var table = TestData.Sales();
                    foreach (Type type in new[] { typeof(FlexPivotPage), typeof(C1FlexPivotPage) })
                    {
                        var page = (Control)host.CreateComponent(type);
                        var props = TypeDescriptor.GetProperties(page);
                        Dictionary<string, PropertyInfo> items;
                        var list = SmartTag(host, page, typeof(C1FlexPivotPageDesigner), out items);
                        // FlexPivotPage's palette is a C1.Chart.Palette (item Palette1), the other's a ColorGeneration
                        string palette = page is FlexPivotPage ? "Palette1" : "Palette";
                        Assert.Contains(palette, items.Keys);
                        Assert.DoesNotContain(page is FlexPivotPage ? "Palette" : "Palette1", items.Keys);
                        foreach (var item in items)
                            Assert.Equal(props[item.Key.Replace("Palette1", "Palette").Replace("ShowTotals", "ShowTotalsFor")].GetValue(page), item.Value.GetValue(list));

                        items["ShowTotalsRows"].SetValue(list, ShowTotals.Subtotals);
                        items["ShowTotalsColumns"].SetValue(list, ShowTotals.NoTotals);
                        items["ShowZeros"].SetValue(list, false);
                        items["ChartType"].SetValue(list, ChartType.Pie);
                        object last = Enum.GetValues(items[palette].PropertyType).Cast<object>().Last();
                        items[palette].SetValue(list, last);
                        items["DataSource"].SetValue(list, table);
                        Assert.Equal(ShowTotals.Subtotals, props["ShowTotalsForRows"].GetValue(page));
                        Assert.Equal(ShowTotals.NoTotals, props["ShowTotalsForColumns"].GetValue(page));
                        Assert.Equal(false, props["ShowZeros"].GetValue(page));
                        Assert.Equal(ChartType.Pie, props["ChartType"].GetValue(page));
                        Assert.Equal(last, props["Palette"].GetValue(page));
                        Assert.Same(table, props["DataSource"].GetValue(page));
                    }
                }
            });
        }

        [Fact]
        public void PanelControlAndPrintDocumentDesignersInDesignSurface()
        {
            TestData.Ui(() =>
            {
                using (var surface = new DesignSurface(typeof(UserControl)))
                {
                    var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                    var panel = (C1FlexPivotPanel)host.CreateComponent(typeof(C1FlexPivotPanel));
                    Dictionary<string, PropertyInfo> items;
                    var list = SmartTag(host, panel, typeof(C1FlexPivotPanelDesigner), out items);
                    items["ShowTotalsColumns"].SetValue(list, ShowTotals.Subtotals);
                    items["TotalsBeforeData"].SetValue(list, true);
                    var table = TestData.Sales();
                    items["DataSource"].SetValue(list, table);
                    Assert.Equal(ShowTotals.Subtotals, panel.ShowTotalsForColumns);
                    Assert.Equal(ShowTotals.Subtotals, items["ShowTotalsColumns"].GetValue(list));
                    Assert.True(panel.TotalsBeforeData);
                    Assert.Same(table, panel.DataSource);

                    foreach (Type type in new[] { typeof(C1FlexPivotGrid), typeof(FlexPivotChart), typeof(C1FlexPivotChart) })
                    {
                        var control = host.CreateComponent(type);
                        list = SmartTag(host, control, typeof(C1FlexPivotControlDesigner), out items);
                        Assert.Equal(new[] { "DataSource" }, items.Keys);
                        items["DataSource"].SetValue(list, panel);
                        Assert.Same(panel, TypeDescriptor.GetProperties(control)["DataSource"].GetValue(control));
                    }

                    var doc = host.CreateComponent(typeof(C1FlexPivotPrintDocument));
                    Assert.Null(SmartTag(host, doc, typeof(C1FlexPivotPrintDocumentDesigner), out items));
                }
            });
        }
    }
}
