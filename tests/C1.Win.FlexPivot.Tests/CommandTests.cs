/*
 * Drives the commands of FlexPivotPage and C1FlexPivotPage through their toolbars, menus, shortcut
 * keys and undo stack, running every test once for each page. Pg hides which page is in use: it
 * reaches properties, private command fields and ViewDefinitionChanged through reflection and
 * finds toolbar items by their text. Run builds the page in a shown form, binds the sales table
 * inside BeginInit/EndInit, and only then starts counting view changes, so Changes counts just the
 * test's own steps. Modal and FileDialog answer dialogs from a timer, while the command that
 * opened them waits in its modal loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using C1.PivotEngine;
using C1.Win.C1Command;
using C1.Win.FlexPivot.Localization;
using DocumentFormat.OpenXml.Packaging;
using Xunit;

namespace C1.Win.FlexPivot.Tests
{
    /// <summary>
    /// Toolbar, menus, undo, tabs and status bar of both pages, through the toolbar's items; dialogs
    /// (Mono's managed forms) are answered from a timer.
    /// </summary>
    public class CommandTests
    {
        /// <summary>
        /// Lets Pg send keys to either subclass; each subclass derives from its own page type to
        /// reach the protected ProcessCmdKey.
        /// </summary>
        private interface IKeys { void Key(Keys k); }

        private class NewPage : FlexPivotPage, IKeys
        {
            /// <summary>
            /// An empty Message is passed, as only the keys are under test.
            /// </summary>
            public void Key(Keys k) { var m = new Message(); ProcessCmdKey(ref m, k); }
        }

        private class OldPage : C1FlexPivotPage, IKeys
        {
            public void Key(Keys k) { var m = new Message(); ProcessCmdKey(ref m, k); }
        }

        /// <summary>Either page, with the members the tests use.</summary>
        private sealed class Pg
        {
            public readonly Control Page;
            public readonly DataTable Table = TestData.Sales();
            /// <summary>
            /// Counts ViewDefinitionChanged events; Run adds the handler only after setup.
            /// </summary>
            public int Changes;

            public Pg(bool old) => Page = old ? (Control)new OldPage() : new NewPage();

            /// <summary>
            /// Gets or sets a page property by name through reflection, so one code path works for
            /// both page types; an unknown name fails on the null PropertyInfo.
            /// </summary>
            public object this[string name]
            {
                get => Page.GetType().GetProperty(name).GetValue(Page);
                set => Page.GetType().GetProperty(name).SetValue(Page, value);
            }

            public C1PivotEngine Engine => (C1PivotEngine)this["PivotEngine"];
            public C1ToolBar ToolBar => (C1ToolBar)this["ToolBar"];
            public C1DockingTab Tab => (C1DockingTab)this["TabControl"];
            public C1FlexPivotGrid Grid => (C1FlexPivotGrid)this["FlexPivotGrid"];
            public string Status => ((ToolStripStatusLabel)this["LabelSelection"]).Text;
            public string View { get => (string)this["ViewDefinition"]; set => this["ViewDefinition"] = value; }
            /// <summary>
            /// Reads a private field declared on the page's base type, FlexPivotPage or
            /// C1FlexPivotPage, since the test subclasses declare no fields of their own.
            /// </summary>
            public C1.Win.C1Command.C1Command Command(string field) =>
                (C1.Win.C1Command.C1Command)Page.GetType().BaseType.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Page);
            public void Key(Keys k) => ((IKeys)Page).Key(k);

            /// <summary>
            /// Items are matched on their text with mnemonic ampersands removed; First throws when
            /// no item matches.
            /// </summary>
            public ToolStripItem Button(string text) => ToolBar.Items.Cast<ToolStripItem>().First(i => i.Text.Replace("&", "") == text);

            /// <summary>Opens a toolbar menu (raising its Popup) and its submenus, and returns the last item.</summary>
            public ToolStripMenuItem Open(string menu, params string[] path)
            {
                var dropDown = (ToolStripDropDownItem)Button(menu);
                // Hiding first makes ShowDropDown open the menu afresh every time, so its opening
                // code runs and the check marks are refreshed before they are read.
                dropDown.HideDropDown();
                dropDown.ShowDropDown();
                foreach (string text in path)
                {
                    // Each level of the path is found by its text among the menu items only,
                    // skipping separators.
                    dropDown = dropDown.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text.Replace("&", "") == text);
                    dropDown.ShowDropDown();
                }
                return (ToolStripMenuItem)dropDown;
            }

            public List<ToolStripMenuItem> Items(string menu, params string[] path) => Open(menu, path).DropDownItems.OfType<ToolStripMenuItem>().ToList();

            public void Click(string menu, params string[] path)
            {
                // The top menu is closed after the click, so the next Open starts from a closed
                // menu.
                Open(menu, path).PerformClick();
                ((ToolStripDropDownItem)Button(menu)).HideDropDown();
            }
        }

        /// <summary>Runs a test on each page, hosted in a shown form, bound and laid out inside BeginInit/EndInit.</summary>
        private static void Run(Action<Pg> test)
        {
            TestData.Ui(() =>
            {
                // false runs the FlexPivotPage subclass and true the C1FlexPivotPage one, each in
                // its own form.
                foreach (bool old in new[] { false, true })
                {
                    var pg = new Pg(old);
                    using (var form = new Form { Width = 1000, Height = 640 })
                    {
                        pg.Page.Dock = DockStyle.Fill;
                        form.Controls.Add(pg.Page);
                        // The data source and the three fields are set between BeginInit and
                        // EndInit; EndInit also leaves the undo history empty, as the undo test
                        // checks.
                        var init = (ISupportInitialize)pg.Page;
                        init.BeginInit();
                        pg["DataSource"] = pg.Table;
                        pg.Engine.RowFields.Add("Region");
                        pg.Engine.ColumnFields.Add("Product");
                        pg.Engine.ValueFields.Add("Sales");
                        init.EndInit();
                        form.Show();
                        // DoEvents lets the shown form finish its pending work before the test
                        // starts counting.
                        Application.DoEvents();
                        // The handler is added through reflection, after setup, so binding and
                        // field changes are not counted.
                        pg.Page.GetType().GetEvent("ViewDefinitionChanged").AddEventHandler(pg.Page, new EventHandler((s, e) => pg.Changes++));
                        try
                        {
                            test(pg);
                        }
                        catch (Exception e)
                        {
                            // The page's base type name is put in front of the message to show
                            // which of the two pages failed.
                            throw new Exception(pg.Page.GetType().BaseType.Name + ": " + e.Message, e);
                        }
                    }
                }
            });
        }

        /// <summary>Runs start; a timer hands each new form (newest first) to answer until start returns.</summary>
        private static void Modal(Action start, Action<Form> answer)
        {
            // Forms already open before start are never answered.
            var before = Application.OpenForms.Cast<Form>().ToList();
            // Dialogs still open after 20 seconds are closed, so a hung command cannot block the
            // test run.
            DateTime deadline = DateTime.Now.AddSeconds(20);
            bool late = false;
            // A WinForms Timer ticks on the UI thread, so it keeps firing inside the modal loop
            // that start enters.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Only new visible forms are considered; the one answered is the last in
                    // Application.OpenForms.
                    var open = Application.OpenForms.Cast<Form>().Where(f => !before.Contains(f) && f.Visible).ToList();
                    if (DateTime.Now > deadline)
                    {
                        // Closing every new form lets start return, and the flag then fails the
                        // test.
                        late = true;
                        open.ForEach(f => f.Close());
                    }
                    // the preview's progress form is left alone until the pages are made
                    else if (open.Count > 0 && !open.Any(f => f.GetType().Name == "PrintingDialog"))
                        answer(open.Last());
                };
                // The timer must run before start is called, as start blocks until its dialog
                // closes.
                timer.Start();
                start();
            }
            Assert.False(late, "a dialog was left open");
        }

        /// <summary>Answers a file dialog with a path, or closes the form (noting a message box's text and each title).</summary>
        private static Action<Form> FileDialog(string path, List<string> notes = null)
        {
            return f =>
            {
                // The file name box is an editable ComboBox of exactly that type, not a subclass;
                // a form without one is handled as a message box.
                var name = f.Controls.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                if (name == null || path == null)
                {
                    // The private msgbox_text field is read through reflection; the ?. leaves text
                    // null on forms without it.
                    object text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f);
                    // A message box adds its text and its title to notes; any other form adds only
                    // its title.
                    notes?.AddRange(text != null ? new[] { (string)text, f.Text } : new[] { f.Text });
                    f.Close();
                    return;
                }
                name.Text = path;
                // The path is typed in, then the dialog's Save or Open button confirms it.
                f.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            };
        }

        /// <summary>
        /// A GUID prefix keeps each test's files apart.
        /// </summary>
        private static string TempFile(string name) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);

        [Fact]
        public void GridMenuSetsTotalsZerosAndTotalsFirstAndRefreshesItsChecks()
        {
            Run(pg =>
            {
                int cols = pg.Grid.Cols.Count, rows = pg.Grid.Rows.Count;
                pg.Click("Grid", "Total Columns", "None");
                pg.Click("Grid", "Total Rows", "Subtotals");
                pg.Click("Grid", "Show Zeros");
                pg.Click("Grid", "Totals Before Data");
                var e = pg.Engine;
                // Each menu item set its engine option: NoTotals for columns, Subtotals for rows,
                // zeros hidden, totals first.
                Assert.Equal(new object[] { ShowTotals.NoTotals, ShowTotals.Subtotals, false, true }, new object[] { e.ShowTotalsColumns, e.ShowTotalsRows, e.ShowZeros, e.TotalsBeforeData });
                // With no total columns the grid has one column fewer.
                Assert.Equal(cols - 1, pg.Grid.Cols.Count);
                // Four clicks raise four view changes, one each.
                Assert.Equal(4, pg.Changes);

                // the checks follow values set in code when the menu opens
                pg.Engine.ShowTotalsRows = ShowTotals.NoTotals;
                pg.Engine.ShowZeros = true;
                // Total Rows has three entries, and after NoTotals is set in code only the third
                // is checked.
                Assert.Equal(new[] { false, false, true }, pg.Items("Grid", "Total Rows").Select(i => i.Checked));
                Assert.True(pg.Open("Grid", "Show Zeros").Checked);
                Assert.True(pg.Open("Grid", "Totals Before Data").Checked);
                Assert.True(pg.Open("Grid", "Total Columns", "None").Checked);
                pg.Click("Grid", "Total Rows", "Grand Totals");
                pg.Click("Grid", "Total Columns", "Grand Totals");
                // Grand totals on both axes bring back the starting row and column counts.
                Assert.Equal(rows, pg.Grid.Rows.Count);
                // totals first: the grand total row and column come before East and Apples
                Assert.Equal("Total", pg.Grid[pg.Grid.Rows.Fixed, 0]);
                // The first data cell is the grand total, as TotalsBeforeData is still on.
                Assert.Equal(TestData.Sum(pg.Table, null, null), pg.Grid[pg.Grid.Rows.Fixed, pg.Grid.Cols.Fixed]);
                Assert.Equal(cols, pg.Grid.Cols.Count);
            });
        }

        [Fact]
        public void ChartMenuSetsTypePaletteAndOptionsAndRefreshesItsChecks()
        {
            Run(pg =>
            {
                // The submenu lists the first six names of the '|'-separated Strings.ChartTypes,
                // in that order.
                Assert.Equal(Strings.ChartTypes.Split('|').Take(6), pg.Items("Chart", "Chart Type").Select(i => i.Text));
                pg.Click("Chart", "Chart Type", "Pie");
                Assert.Equal(ChartType.Pie, pg["ChartType"]);
                Assert.Equal(1, pg.Changes);
                // Clicking the type already chosen changes nothing, so the count stays at one.
                pg.Click("Chart", "Chart Type", "Pie");
                Assert.Equal(1, pg.Changes);
                Assert.Equal(new[] { "Pie" }, pg.Items("Chart", "Chart Type").Where(i => i.Checked).Select(i => i.Text));

                // The third palette entry is chosen; its text must equal the Palette value's name.
                var palette = pg.Items("Chart", "Palette")[2];
                string name = palette.Text;
                palette.PerformClick();
                Assert.Equal(name, pg["Palette"].ToString());
                Assert.Equal(new[] { name }, pg.Items("Chart", "Palette").Where(i => i.Checked).Select(i => i.Text));

                foreach (string option in new[] { "Show Title", "Show Gridlines", "Stacked", "Totals Only" })
                    pg.Click("Chart", option);
                // The three options that start on are toggled off, and Totals Only, which starts
                // off, is toggled on.
                Assert.Equal(new object[] { false, false, false, true }, new[] { "ShowTitle", "ShowGridLines", "Stacked", "ChartTotals" }.Select(n => pg[n]));

                // the checks follow values set in code when the menu opens
                pg["ChartType"] = ChartType.Line;
                pg["Stacked"] = true;
                Assert.Equal(new[] { "Line" }, pg.Items("Chart", "Chart Type").Where(i => i.Checked).Select(i => i.Text));
                Assert.True(pg.Open("Chart", "Stacked").Checked);
                Assert.True(pg.Open("Chart", "Totals Only").Checked);
            });
        }

        [Fact]
        public void ReportButtonAndItemsReachPreviewPrintAndOptions()
        {
            Run(pg =>
            {
                var seen = new List<string>();
                Action<Form> close = f =>
                {
                    var preview = f as PrintPreviewDialog;
                    // Previews are told apart by whether they print the page's own Document; other
                    // forms are noted by their title.
                    seen.Add(preview != null ? (preview.Document == pg["Document"] ? "preview of the page" : "other preview") : f.Text);
                    f.Close();
                };
                var report = (ToolStripSplitButton)pg.Button("Report");
                // The main part of the split button opens the same preview as Print Preview.
                Modal(() => report.PerformButtonClick(), close);
                Modal(() => pg.Click("Report", "Print Preview..."), close);
                Modal(() => pg.Click("Report", "Print..."), close);
                Modal(() => pg.Click("Report", "Options..."), close);
                Assert.Equal(new[] { "preview of the page", "preview of the page", "Print", "Report Options" }, seen);
                // Opening and closing these dialogs must leave the view untouched.
                Assert.Equal(0, pg.Changes);
            });
        }

        [Fact]
        public void SavedViewReloadsIntoTheSameViewAsOneUndoStep()
        {
            Run(pg =>
            {
                string path = TempFile("view.olapx");
                pg.Click("Chart", "Chart Type", "Area");
                pg.Click("Grid", "Show Zeros");
                string saved = pg.View;
                // The save dialog is answered with the temp path.
                Modal(() => pg.Button("Save View").PerformClick(), FileDialog(path));
                var doc = new XmlDocument();
                doc.Load(path);
                // The saved file holds the engine, print document and chart sections, in this
                // order.
                Assert.Equal(new[] { "C1PivotEngine", "C1FlexPivotPrintDocument", "C1FlexPivotChart" },
                    doc.DocumentElement.ChildNodes.OfType<XmlElement>().Select(e => e.Name));

                // Three changes made in code, so the load has something to undo.
                pg.Engine.ColumnFields.Clear();
                pg["ChartType"] = ChartType.Bar;
                pg["ShowZeros"] = true;
                string before = pg.View;
                int changes = pg.Changes;
                // the file is open for reading elsewhere, as a read-only file would be
                Action load = () => { using (File.OpenRead(path)) Modal(() => pg.Button("Load View").PerformClick(), FileDialog(path)); Application.DoEvents(); };
                load();
                Assert.Equal(saved, pg.View);
                // The whole load counts as a single view change.
                Assert.Equal(changes + 1, pg.Changes);
                // The first data cell is East and Apples again, as the saved view still had
                // Product on its columns.
                Assert.Equal(TestData.Sum(pg.Table, "East", "Apples"), pg.Grid[pg.Grid.Rows.Fixed, pg.Grid.Cols.Fixed]);
                pg.Button("Undo").PerformClick();
                Application.DoEvents();
                Assert.Equal(before, pg.View);
                pg.Button("Redo").PerformClick();
                Application.DoEvents();
                Assert.Equal(saved, pg.View);

                // a file that differs only in its chart is a step too
                pg.Click("Chart", "Chart Type", "Bar");
                string bar = pg.View;
                load();
                pg.Button("Undo").PerformClick();
                // Undoing the load brings back the bar chart, so a load that changes only the
                // chart is recorded too.
                Assert.Equal(bar, pg.View);
                File.Delete(path);
            });
        }

        [Fact]
        public void LoadingAFileThatIsNotAViewShowsItsMessageAndKeepsTheView()
        {
            Run(pg =>
            {
                string path = TempFile("bad.olapx");
                File.WriteAllText(path, "not a view");
                string view = pg.View;
                var messages = new List<string>();
                Modal(() => pg.Button("Load View").PerformClick(), FileDialog(path, messages));
                string expected = null;
                // The expected message is taken by calling ReadXml(string) directly, unwrapping
                // the reflection exception.
                try { pg.Page.GetType().GetMethod("ReadXml", new[] { typeof(string) }).Invoke(pg.Page, new object[] { path }); }
                catch (TargetInvocationException e) { expected = e.InnerException.Message; }
                // The page shows the reader's own message, with "Error" as the box's title.
                Assert.Equal(new[] { expected, "Error" }, messages);
                Assert.Equal(view, pg.View);
                Assert.Equal(0, pg.Changes);
                File.Delete(path);
            });
        }

        [Fact]
        public void ExportWritesEachFormatWithTheGridNumbers()
        {
            Run(pg =>
            {
                foreach (string ext in new[] { ".xlsx", ".csv", ".txt" })
                {
                    string path = TempFile("export" + ext);
                    Modal(() => pg.Button("Export").PerformClick(), FileDialog(path));
                    // CSV splits on commas, the others on tabs; for .xlsx these lines are replaced
                    // below.
                    List<string[]> rows = File.ReadAllLines(path).Select(l => l.Split(ext == ".csv" ? ',' : '\t')).ToList();
                    if (ext == ".xlsx")
                    {
                        using (var book = SpreadsheetDocument.Open(path, false))
                            rows = book.WorkbookPart.WorksheetParts.First().Worksheet.Descendants<DocumentFormat.OpenXml.Spreadsheet.Row>()
                                .Select(r => r.Elements<DocumentFormat.OpenXml.Spreadsheet.Cell>().Select(c => c.CellValue?.Text ?? c.InnerText).ToArray()).ToList();
                    }
                    // The header row is the one holding "Apples"; each product's column is its
                    // index in that row.
                    string[] header = rows.First(r => r.Contains("Apples"));
                    foreach (string region in TestData.Regions)
                    {
                        // Each region's row is the one whose first cell is the region's name.
                        string[] row = rows.First(r => r[0] == region);
                        foreach (string product in TestData.Products)
                            Assert.Equal(TestData.Sum(pg.Table, region, product), double.Parse(row[Array.IndexOf(header, product)]));
                    }
                    // The last cell of the Total row must hold the grand total.
                    Assert.Equal(TestData.Sum(pg.Table, null, null), double.Parse(rows.First(r => r[0] == "Total").Last()));
                    File.Delete(path);
                }
            });
        }

        [Fact]
        public void UndoAndRedoRestoreTheViewsBeforeAndAfter()
        {
            Run(pg =>
            {
                ToolStripItem undo = pg.Button("Undo"), redo = pg.Button("Redo");
                // Two letters: U when Undo is enabled and R when Redo is enabled, a dash
                // otherwise.
                Func<string> state = () => (undo.Enabled ? "U" : "-") + (redo.Enabled ? "R" : "-");
                Assert.Equal("--", state());
                string v0 = pg.View;
                // one step changing both sections, restored as a whole
                pg["Stacked"] = false;
                pg.Click("Grid", "Show Zeros");
                string v1 = pg.View;
                pg.Click("Chart", "Show Title");
                string v2 = pg.View;
                Assert.Equal("U-", state());

                undo.PerformClick();
                Assert.Equal(v1, pg.View);
                // After one undo both buttons are on.
                Assert.Equal("UR", state());
                undo.PerformClick();
                Assert.Equal(v0, pg.View);
                // the restores pushed no steps of their own
                Assert.Equal("-R", state());
                redo.PerformClick();
                redo.PerformClick();
                Assert.Equal(v2, pg.View);
                Assert.Equal("U-", state());

                // a new step drops the redo steps; EndInit forgets them all
                undo.PerformClick();
                // A new step after an undo drops the redo step, so Redo is off again.
                pg.Click("Chart", "Stacked");
                Assert.Equal("U-", state());
                ((ISupportInitialize)pg.Page).BeginInit();
                ((ISupportInitialize)pg.Page).EndInit();
                // EndInit clears both stacks.
                Assert.Equal("--", state());

                // with nothing to undo the command itself changes nothing
                string view = pg.View;
                // The private commands are run directly, getting past the disabled buttons.
                pg.Command("_cmdUndo").PerformClick();
                pg.Command("_cmdRedo").PerformClick();
                Assert.Equal(view, pg.View);
                Assert.Equal("--", state());
            });
        }

        [Fact]
        public void ShortcutKeysRunTheirCommandsWhileShownAndEnabled()
        {
            Run(pg =>
            {
                string v0 = pg.View;
                // Ctrl+Z with nothing to undo leaves the view as it is.
                pg.Key(Keys.Control | Keys.Z);
                Assert.Equal(v0, pg.View);
                pg.Click("Grid", "Totals Before Data");
                string v1 = pg.View;
                pg.Key(Keys.Control | Keys.Z);
                Assert.Equal(v0, pg.View);
                pg.Key(Keys.Control | Keys.Y);
                Assert.Equal(v1, pg.View);

                var titles = new List<string>();
                // Ctrl+O and Ctrl+S open dialogs that are closed unanswered, keeping only their
                // titles.
                Modal(() => pg.Key(Keys.Control | Keys.O), FileDialog(null, titles));
                Modal(() => pg.Key(Keys.Control | Keys.S), FileDialog(null, titles));
                Assert.Equal(new[] { "Open", "Save As" }, titles);

                pg["ShortcutsEnabled"] = false;
                // With shortcuts off, Ctrl+Z is ignored.
                pg.Key(Keys.Control | Keys.Z);
                Assert.Equal(v1, pg.View);
                pg["ShortcutsEnabled"] = true;
                pg["ShowUndoRedo"] = false;
                Assert.False(pg.Button("Undo").Available || pg.Button("Redo").Available);
                // Hiding the Undo and Redo buttons also stops Ctrl+Z.
                pg.Key(Keys.Control | Keys.Z);
                Assert.Equal(v1, pg.View);
                pg["ShowUndoRedo"] = true;
                Assert.True(pg.Button("Undo").Available);
            });
        }

        [Fact]
        public void ShowRawDataAddsAndRemovesTheRawDataTab()
        {
            Run(pg =>
            {
                Func<string> tabs = () => string.Join(",", pg.Tab.TabPages.Cast<TabPage>().Select(t => t.Text));
                // The raw data tab is on by default, after Grid and Chart.
                Assert.Equal("Grid,Chart,Raw Data", tabs());
                pg["ShowRawData"] = false;
                Assert.Equal("Grid,Chart", tabs());
                pg["ShowRawData"] = true;
                Assert.Equal("Grid,Chart,Raw Data", tabs());
                // Index 2 is the raw data tab, and its first control is the raw grid.
                pg.Tab.SelectedIndex = 2;
                var raw = (C1.Win.C1FlexGrid.C1FlexGrid)pg["RawDataGrid"];
                Assert.Same(raw, pg.Tab.SelectedTab.Controls[0]);
                // The raw grid shows one row per table row below its fixed rows, with the table's
                // values in place.
                Assert.Equal(pg.Table.Rows.Count, raw.Rows.Count - raw.Rows.Fixed);
                Assert.Equal(pg.Table.Rows[5]["Sales"], raw[raw.Rows.Fixed + 5, raw.Cols["Sales"].Index]);
            });
        }

        [Fact]
        public void StatusBarShowsRecordCountAndSumOfSeveralCellsOnTheGridTab()
        {
            Run(pg =>
            {
                // the count is given for list sources (a DataView of the table)
                pg["DataSource"] = pg.Table.DefaultView;
                // The status starts with the record count in the Strings.RecordCount format.
                string count = string.Format(Strings.RecordCount, pg.Table.Rows.Count);
                Assert.Equal(count, pg.Status);
                var grid = pg.Grid;
                int r = grid.Rows.Fixed, c = grid.Cols.Fixed;
                // A 2×2 block from the first data cell: East and North rows, Apples and Pears
                // columns.
                grid.Select(grid.GetCellRange(r, c, r + 1, c + 1), false);
                double sum = TestData.Sum(pg.Table, "East", "Apples") + TestData.Sum(pg.Table, "East", "Pears")
                    + TestData.Sum(pg.Table, "North", "Apples") + TestData.Sum(pg.Table, "North", "Pears");
                // Selecting several cells appends their sum, formatted with the value field's
                // Format.
                Assert.Equal(count + string.Format(Strings.SelectionSum, sum.ToString(pg.Engine.ValueFields[0].Format)), pg.Status);
                pg.Tab.SelectedIndex = 1;
                // On the chart tab only the count is shown.
                Assert.Equal(count, pg.Status);
                pg.Tab.SelectedIndex = 0;
                // A single selected cell shows no sum.
                grid.Select(r, c);
                Assert.Equal(count, pg.Status);
            });
        }

        [Fact]
        public void ViewDefinitionSetsTheViewAndItsEventFollowsTheText()
        {
            Run(pg =>
            {
                string v0 = pg.View;
                // Setting the same text raises no change.
                pg.View = v0;
                Assert.Equal(0, pg.Changes);
                pg.Engine.RowFields.Clear();
                pg["ChartType"] = ChartType.Column;
                pg["ShowTitle"] = false;
                // The test expects the three changes made in code to have raised the event just
                // once by now.
                Assert.Equal(1, pg.Changes);
                pg.View = v0;
                Application.DoEvents();
                // Setting the old text back raises the event once more after DoEvents and restores
                // the view.
                Assert.Equal(2, pg.Changes);
                Assert.Equal(v0, pg.View);
                // Broken text throws, and the reflection setter wraps the exception in
                // TargetInvocationException.
                Assert.Throws<TargetInvocationException>(() => pg.View = "<C1FlexPivotPage><C1PivotEngine>");
            });
        }
    }
}
