/*
 * Tests theming, design-time support, localization and about boxes for the pivot pages, panel,
 * grid, charts and print document. Pages are created by type, and their inner controls are found
 * with a recursive walk over the control tree. Theme tests check both properties and a pixel
 * sampled from the grid's grand-total row. Designer tests create components in a DesignSurface,
 * take the first smart-tag list, and read and write its property items by reflection, expecting
 * the component's TypeDescriptor properties to follow. Localization swaps in dictionary-backed
 * resource managers and resets them to null afterwards. The about-box test closes each modal box
 * from a timer and records its title.
 */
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
using C1.Win.C1Themes.Shared;
using C1.Win.FlexPivot.Design;
using C1.Win.FlexPivot.Localization;
using C1.Win.Themes;
using Xunit;

namespace C1.Win.FlexPivot.Tests
{
    // themes, designers, localization and about boxes
    public class ThemeDesignTests
    {
        /// <summary>
        /// These are theme paths for the grid's first subtotal style. The tests expect them to
        /// drive SubtotalBackground and SubtotalForeground.
        /// </summary>
        const string SubBack = @"C1FlexGrid\Styles\Subtotal1\Background", SubFore = @"C1FlexGrid\Styles\Subtotal1\ForeColor";
        /// <summary>
        /// The colours are distinct from one another, so each assertion can tell which setting took
        /// effect.
        /// </summary>
        static readonly Color Dark = Color.FromArgb(30, 30, 36), Light = Color.FromArgb(230, 230, 160), TotalBack = Color.FromArgb(90, 20, 20);

        // a page of either kind showing Sales by Region
        static Control NewPage(Type type)
        {
            // The type needs a public parameterless constructor. The walk below expects exactly
            // one C1FlexPivotPanel, because Single throws otherwise.
            var page = (Control)Activator.CreateInstance(type);
            page.Size = new Size(900, 600);
            var panel = Controls(page).OfType<C1FlexPivotPanel>().Single();
            panel.DataSource = TestData.Sales();
            panel.PivotEngine.BeginUpdate();
            panel.PivotEngine.RowFields.Add("Region");
            panel.PivotEngine.ValueFields.Add("Sales");
            panel.PivotEngine.EndUpdate();
            return page;
        }

        // the colour the grid paints at the left of its grand-total row (last row, first data column)
        static Color TotalPixel(C1FlexPivotGrid grid)
        {
            // The image covers the last row's first non-fixed cell. The pixel at x = 1, halfway
            // down, sits just inside the cell's left edge.
            using (var bmp = (Bitmap)grid.CreateImage(grid.GetCellRange(grid.Rows.Count - 1, grid.Cols.Fixed)))
                return bmp.GetPixel(1, bmp.Height / 2);
        }

        [Fact]
        public void ThemeColoursReachPageAndGridTotalsAndNullRestoresDefaults()
        {
            TestData.Ui(() =>
            {
                var font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
                var image = new Bitmap(8, 8);
                // The using statement sits inside the foreach, so each page is disposed at the end
                // of its own iteration.
                foreach (Type type in new[] { typeof(FlexPivotPage), typeof(C1FlexPivotPage) })
                using (var page = NewPage(type))
                {
                    var theming = (IC1ThemeControl)page;
                    var grid = Controls(page).OfType<C1FlexPivotGrid>().Single();
                    // (read as a Control: Mono's ToolStrip hides BackColor with a colour of its own)
                    Control status = Controls(page).OfType<StatusStrip>().Single();
                    // The defaults are captured before any theme is applied, so that
                    // ThemeChanged(null) can be checked for restoring them.
                    Color defaultBack = page.BackColor, defaultStatus = status.BackColor, defaultTotal = TotalPixel(grid);
                    Font defaultFont = page.Font;
                    theming.ThemeChanged(new Theme { { Theme.BackColorPath, Dark }, { Theme.ForeColorPath, Light }, { Theme.FontPath, font },
                        { @"WinForms\Containers\BackgroundImage", image }, { @"WinForms\Containers\BackgroundImageLayout", ImageLayout.Center },
                        { SubBack, TotalBack }, { SubFore, Color.Orange } });
                    Assert.Equal(Dark, page.BackColor);
                    Assert.Equal(Light, page.ForeColor);
                    Assert.Equal(font, page.Font);
                    Assert.Same(image, page.BackgroundImage);
                    Assert.Equal(ImageLayout.Center, page.BackgroundImageLayout);
                    Assert.Equal(Dark, status.BackColor);
                    Assert.Equal(Dark, Controls(page).OfType<C1FlexPivotPanel>().Single().BackColor);
                    Assert.Equal(Dark, grid.BackColor);
                    // Colours are compared through ToArgb because Color equality also compares
                    // name state, which can differ between colours with the same ARGB value.
                    Assert.Equal(TotalBack.ToArgb(), grid.SubtotalBackground.ToArgb());
                    Assert.Equal(Color.Orange, grid.SubtotalForeground);
                    // The painted pixel confirms that the grid actually draws the total row with
                    // the themed background.
                    Assert.Equal(TotalBack.ToArgb(), TotalPixel(grid).ToArgb());

                    // a colour the caller set survives the next theme; the theme's own colour follows it
                    grid.SubtotalForeground = Color.Lime;
                    // The subtotal background arrives as an encoded solid-brush string. The
                    // assertion that follows expects it to become ARGB 16, 32, 48.
                    theming.ThemeChanged(new Theme { { Theme.BackColorPath, Color.Navy }, { SubBack, "ThemeSolidBrush;FF102030" }, { SubFore, Color.Red } });
                    Assert.Equal(Color.Navy, page.BackColor);
                    // This theme has no image or font entry, so the background image is cleared
                    // and the font goes back to its default.
                    Assert.Null(page.BackgroundImage);
                    Assert.Equal(Color.FromArgb(16, 32, 48).ToArgb(), grid.SubtotalBackground.ToArgb());
                    // Lime was set by the caller, so it wins over the theme's Red.
                    Assert.Equal(Color.Lime, grid.SubtotalForeground);
                    Assert.Equal(defaultFont, page.Font);

                    // A null theme restores every captured default but still keeps the caller's
                    // Lime foreground.
                    theming.ThemeChanged(null);
                    Assert.Equal(defaultBack, page.BackColor);
                    Assert.Equal(defaultStatus, status.BackColor);
                    Assert.Equal(ImageLayout.None, page.BackgroundImageLayout);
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
                    // A gradient, a solid brush with invalid hex, an unknown brush name and an
                    // empty string each leave SubtotalBackground as Color.Empty.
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

        // a theme type with only some of the methods the proxy looks for
        class PartialTheme
        {
            /// <summary>
            /// HasValue claims only paths ending in "Color". GetColor returns Dark for back-colour
            /// paths and Light for all others. The type has no font, brush or image methods.
            /// </summary>
            public bool HasValue(string path) { return path.EndsWith("Color"); }
            public Color GetColor(string path) { return path.EndsWith("BackColor") ? Dark : Light; }
        }

        [Fact]
        public void ThemeLackingMethodsAppliesWhatItHas()
        {
            TestData.Ui(() =>
            {
                using (var page = (FlexPivotPage)NewPage(typeof(FlexPivotPage)))
                {
                    page.ThemeChanged(new PartialTheme());
                    Assert.Equal(Dark, page.BackColor);
                    Assert.Equal(Light, page.ForeColor);
                    // With no layout value available, the page keeps Tile, which is the WinForms
                    // default for BackgroundImageLayout.
                    Assert.Equal(ImageLayout.Tile, page.BackgroundImageLayout);
                    // Without a brush method, the background stays empty. The foreground path ends
                    // in "ForeColor", so it receives Light.
                    Assert.Equal(Color.Empty, page.FlexPivotGrid.SubtotalBackground);
                    Assert.Equal(Light, page.FlexPivotGrid.SubtotalForeground);

                    var proxy = new C1ThemeProxy(new PartialTheme());
                    // A theme with no version information reports the initial format version.
                    Assert.Equal(ThemeVersions.InitialFormatVersion, proxy.FormatVersion);
                    Assert.False(proxy.ApplyThemeToObject(page));
                    Assert.Null(proxy.GetBrush(SubBack, null));
                    // GetFont on a theme that lacks the method throws NullReferenceException
                    // rather than returning null.
                    Assert.Throws<NullReferenceException>(() => proxy.GetFont(Theme.FontPath));
                }
            });
        }

        // the component's designer in a design surface, its smart-tag list and the list's property items by name
        static DesignerActionList SmartTag(IDesignerHost host, IComponent component, Type designerType, out Dictionary<string, PropertyInfo> items)
        {
            // The designer must be of the expected type, and its first verb must read "About <type
            // name>...".
            var designer = (ComponentDesigner)host.GetDesigner(component);
            Assert.IsType(designerType, designer);
            Assert.Equal("About " + component.GetType().Name + "...", designer.Verbs[0].Text);
            var list = designer.ActionLists.Count == 0 ? null : designer.ActionLists[0];
            // Each property item's MemberName is mapped to the matching property on the action
            // list's own type, so the test can get and set values the way the smart-tag panel
            // does. When there are no action lists, both the list and the dictionary are null.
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
                        // Every item must start equal to the page property it stands for. Names
                        // are mapped so that Palette1 becomes Palette and ShowTotalsRows becomes
                        // ShowTotalsForRows.
                        foreach (var item in items)
                            Assert.Equal(props[item.Key.Replace("Palette1", "Palette").Replace("ShowTotals", "ShowTotalsFor")].GetValue(page), item.Value.GetValue(list));

                        items["ShowTotalsRows"].SetValue(list, ShowTotals.Subtotals);
                        items["ShowTotalsColumns"].SetValue(list, ShowTotals.NoTotals);
                        items["ShowZeros"].SetValue(list, false);
                        items["ChartType"].SetValue(list, ChartType.Pie);
                        // The palette item is set to the last value of its enum type, whichever
                        // enum that type is.
                        object last = Enum.GetValues(items[palette].PropertyType).Cast<object>().Last();
                        items[palette].SetValue(list, last);
                        items["DataSource"].SetValue(list, table);
                        // Each write made through the list must show up in the page's
                        // TypeDescriptor properties.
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
                    // Reading the item back gives the panel's new value.
                    Assert.Equal(ShowTotals.Subtotals, items["ShowTotalsColumns"].GetValue(list));
                    Assert.True(panel.TotalsBeforeData);
                    Assert.Same(table, panel.DataSource);

                    foreach (Type type in new[] { typeof(C1FlexPivotGrid), typeof(FlexPivotChart), typeof(C1FlexPivotChart) })
                    {
                        var control = host.CreateComponent(type);
                        list = SmartTag(host, control, typeof(C1FlexPivotControlDesigner), out items);
                        // The grid and chart designers expose only DataSource. Setting it to the
                        // panel binds the control to that panel.
                        Assert.Equal(new[] { "DataSource" }, items.Keys);
                        items["DataSource"].SetValue(list, panel);
                        Assert.Same(panel, TypeDescriptor.GetProperties(control)["DataSource"].GetValue(control));
                    }

                    var doc = host.CreateComponent(typeof(C1FlexPivotPrintDocument));
                    // The print-document designer has verbs but no action list, so SmartTag
                    // returns null.
                    Assert.Null(SmartTag(host, doc, typeof(C1FlexPivotPrintDocumentDesigner), out items));
                }
            });
        }

        // translations held in a dictionary
        class Translations : ResourceManager
        {
            readonly Dictionary<string, string> _texts;
            public Translations(Dictionary<string, string> texts) { _texts = texts; }
            /// <summary>
            /// Names missing from the dictionary yield null.
            /// </summary>
            public override string GetString(string name, CultureInfo culture) { string t; return _texts.TryGetValue(name, out t) ? t : null; }
        }

        /// <summary>
        /// This is a depth-first walk: each item comes first, then the items of its drop-down.
        /// </summary>
        static IEnumerable<ToolStripItem> Items(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                yield return item;
                if (item is ToolStripDropDownItem)
                    foreach (var sub in Items(((ToolStripDropDownItem)item).DropDownItems)) yield return sub;
            }
        }

        /// <summary>
        /// This is a depth-first walk over the control tree, yielding each child before its
        /// descendants.
        /// </summary>
        static IEnumerable<Control> Controls(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (var sub in Controls(c)) yield return sub;
            }
        }

        // the texts of a page's toolbar items and their menus (opened once, as a user would)
        static string[] ToolbarTexts(Control page)
        {
            foreach (var item in Controls(page).OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripDropDownItem>()))
            {
                // Each drop-down is shown and hidden once, so any items filled in when a drop-down
                // opens are included in the texts.
                item.ShowDropDown();
                item.HideDropDown();
            }
            return Controls(page).OfType<ToolStrip>().SelectMany(t => Items(t.Items)).Select(i => i.Text).ToArray();
        }

        static string Description(Type type, string property)
        {
            // The text comes from the property's C1Description attribute. The ShowZeros check
            // expects it to reflect the current resource manager.
            return type.GetProperty(property).GetCustomAttribute<C1DescriptionAttribute>().Description;
        }

        [Fact]
        public void TranslationReachesToolbarAndMenuTexts()
        {
            TestData.Ui(() =>
            {
                // ChartTypes is a single "|"-separated string. The test expects "Torte" to appear
                // in the menus and "Pie" to be absent.
                Strings.ResourceManager = new Translations(new Dictionary<string, string>
                {
                    { "Forms.C1FlexPivotPage._cmdOpen.Text", "Ansicht laden" },
                    { "Forms.C1FlexPivotPage._cmChartType.Text", "Diagrammtyp" },
                    { "ChartTypes", "Balken|Saeulen|Flaeche|Linie|Punkte|Torte" },
                    { "C1FlexPivotPage.ShowZeros", "Nullen zeigen" },
                    { "About", "Ueber {0}" },
                });
                // The finally block sets both managers back to null whatever the asserts do, so
                // later tests on the shared thread are not left with these translations.
                try
                {
                    foreach (Control page in new Control[] { new FlexPivotPage(), new C1FlexPivotPage() })
                    {
                        string[] texts = ToolbarTexts(page);
                        Assert.Contains("Ansicht laden", texts);
                        Assert.Contains("Diagrammtyp", texts);
                        Assert.Contains("Torte", texts);
                        Assert.DoesNotContain("Pie", texts);
                        Assert.Equal("Nullen zeigen", Description(page.GetType(), "ShowZeros"));
                        page.Dispose();
                    }
                    // the designers' strings have their own resource manager
                    Assert.Equal("About {0}...", DesignStrings.About);
                    // Until it is given a manager of its own, DesignStrings keeps its English text
                    // while Strings is translated.
                    DesignStrings.ResourceManager = Strings.ResourceManager;
                    Assert.Equal("Ueber {0}", DesignStrings.About);
                }
                finally
                {
                    Strings.ResourceManager = null;
                    DesignStrings.ResourceManager = null;
                }
            });
        }

        [Fact]
        public void AboutBoxOpensForEachComponentWhileTheLicenceIsRefused()
        {
            TestData.Ui(() =>
            {
                var titles = new List<string>();
                var expected = new List<string>();
                // This is the Windows Forms Timer. Its Tick runs on this thread through the
                // message loop that a modal about box pumps, which is what lets a box be closed
                // while ShowAboutBox is still blocked.
                using (var timer = new Timer { Interval = 50 })
                using (var surface = new DesignSurface(typeof(UserControl)))
                {
                    // the about box is modal: it is closed as soon as it shows
                    timer.Tick += (s, e) =>
                    {
                        // The matching forms are copied with ToArray before any is closed, because
                        // Close changes Application.OpenForms.
                        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Text.StartsWith("About ")).ToArray())
                        {
                            titles.Add(f.Text);
                            f.Close();
                        }
                    };
                    timer.Start();
                    var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                    foreach (Type type in new[] { typeof(FlexPivotPage), typeof(C1FlexPivotPage), typeof(C1FlexPivotPanel), typeof(C1FlexPivotGrid),
                        typeof(FlexPivotChart), typeof(C1FlexPivotChart), typeof(C1FlexPivotPrintDocument) })
                    {
                        var component = host.CreateComponent(type);
                        // ShowAboutBox is found by name on each type and invoked through
                        // reflection.
                        type.GetMethod("ShowAboutBox").Invoke(component, null);
                        // the designer's About verb, and its smart-tag item where it has one
                        var designer = (ComponentDesigner)host.GetDesigner(component);
                        // Verb 0 is the designer's About verb, as SmartTag checks.
                        designer.Verbs[0].Invoke();
                        var list = designer.ActionLists.Count == 0 ? null : designer.ActionLists[0];
                        var items = list == null ? new DesignerActionMethodItem[0] : list.GetSortedActionItems().OfType<DesignerActionMethodItem>().ToArray();
                        foreach (var item in items) // (Mono's DesignerActionMethodItem.Invoke is not implemented)
                            list.GetType().GetMethod(item.MemberName, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, null);
                        // Each component should open 2 + n about boxes: one from ShowAboutBox, one
                        // from the verb, and one per smart-tag method item.
                        expected.AddRange(Enumerable.Repeat("About " + type.Name, 2 + items.Length));
                    }
                }
                // The titles must match in count and in order, so every box must open and be
                // closed before the next call returns.
                Assert.Equal(expected, titles);
            });
        }
    }
}
