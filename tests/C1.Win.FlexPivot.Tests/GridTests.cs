/*
 * Tests of the pivot grid run against a real form. Run builds either a page, or a panel with a
 * grid bound to it, over the sample sales table or a given source. It applies a field layout in
 * one engine update, shows the form, pumps messages and then hands the grid and engine to the
 * check. The helpers simulate input by moving the cursor and invoking the control's protected
 * mouse handlers, read header text, sample painted pixels from a rendered image, and close modal
 * dialogs from a timer. Each test asserts the concrete values the grid shows for the sample data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.PivotEngine;
using C1.Win.C1FlexGrid;
using Xunit;

namespace C1.Win.FlexPivot.Tests
{
    public class GridTests
    {
        // Shows a form at the screen's top left with a page (or a panel and a grid bound to it) over
        // the data, applies the layout in one engine update, then runs the check.
        private static void Run(Action<C1PivotEngine> layout, Action<C1FlexPivotGrid, C1PivotEngine> check, object data = null, bool panel = false)
        {
            // The whole body, from building the form to the check, runs inside the one delegate
            // given to TestData.Ui.
            TestData.Ui(() =>
            {
                // The fixed size and top-left placement keep cell rectangles and screen points the
                // same from run to run; disposing the form when the check returns also disposes
                // its child controls.
                using (var form = new Form { Width = 1000, Height = 640, StartPosition = FormStartPosition.Manual, Location = Point.Empty })
                {
                    var page = panel ? null : new FlexPivotPage { Dock = DockStyle.Fill };
                    // Both modes end with p and grid sharing one engine: in page mode they are the
                    // page's own controls, and in panel mode the grid binds to the standalone
                    // panel through DataSource.
                    var p = panel ? new C1FlexPivotPanel { Dock = DockStyle.Left } : page.FlexPivotPanel;
                    var grid = panel ? new C1FlexPivotGrid { Dock = DockStyle.Fill, DataSource = p } : page.FlexPivotGrid;
                    form.Controls.AddRange(panel ? new Control[] { grid, p } : new Control[] { page });
                    // A null data argument falls back to TestData.Sales(); the source is set only
                    // after the controls are on the form.
                    if (panel)
                        p.DataSource = data ?? TestData.Sales();
                    else
                        page.DataSource = data ?? TestData.Sales();
                    // The layout runs between BeginUpdate and EndUpdate, so the engine builds the
                    // view for the finished layout rather than after each field is added.
                    p.PivotEngine.BeginUpdate();
                    layout(p.PivotEngine);
                    p.PivotEngine.EndUpdate();
                    // DoEvents after Show lets pending creation and layout messages finish before
                    // the check measures cell rectangles or renders pixels.
                    form.Show();
                    Application.DoEvents();
                    check(grid, p.PivotEngine);
                }
            });
        }

        /// <summary>
        /// With the sample data this gives three regions by three products, plus a Total row and a
        /// Total column.
        /// </summary>
        private static void RegionByProduct(C1PivotEngine e)
        {
            e.RowFields.Add("Region");
            e.ColumnFields.Add("Product");
            e.ValueFields.Add("Sales");
        }

        // Moves the pointer to a client point of the grid and sends the grid a mouse event there.
        private static void Mouse(C1FlexPivotGrid g, string what, MouseButtons button, Point pt)
        {
            // The real cursor is moved as well, so any code that reads Cursor.Position agrees with
            // the coordinates in the event args.
            Cursor.Position = g.PointToScreen(pt);
            // The handlers are protected members of Control, so they are found with NonPublic and
            // Instance flags; the "what" argument must be exactly "Down" or "Up" to form the
            // method name.
            typeof(Control).GetMethod("OnMouse" + what, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(g, new object[] { new MouseEventArgs(button, 1, pt.X, pt.Y, 0) });
        }

        // Clicks a cell in its middle, or on the glyph at its left edge.
        private static void Click(C1FlexPivotGrid g, int row, int col, bool glyph = false, MouseButtons button = MouseButtons.Left)
        {
            // The rectangle is in grid client coordinates, which is what Mouse expects. For a cell
            // at X=50 that is 100 wide, the glyph point is X=54 and the middle is X=100.
            Rectangle rc = g.GetCellRectDisplay(row, col, true, true);
            var pt = new Point(glyph ? rc.X + 4 : rc.X + rc.Width / 2, rc.Y + rc.Height / 2);
            // Down and Up land on the same point, so the grid sees a click and not a drag; the
            // resize test moves the point between the two.
            Mouse(g, "Down", button, pt);
            Mouse(g, "Up", button, pt);
        }

        private static string[] Column(C1FlexPivotGrid g, int col)
        {
            // Row 0 is included, so the first element is the header text; Convert.ToString turns
            // null into an empty string.
            return Enumerable.Range(0, g.Rows.Count).Select(r => Convert.ToString(g[r, col])).ToArray();
        }

        private static string[] HeaderRow(C1FlexPivotGrid g, int row)
        {
            return Enumerable.Range(0, g.Cols.Count).Select(c => Convert.ToString(g[row, c])).ToArray();
        }

        // Background colour the grid paints in a cell.
        private static int Pixel(C1FlexPivotGrid g, int row, int col)
        {
            // Turning highlighting off keeps a selected cell's highlight colour from replacing the
            // background being sampled; the setting stays off for the rest of the test.
            g.HighLight = HighLightEnum.Never;
            // The image covers every cell from (0,0), fixed ones included, so column Left and row
            // Top serve directly as image coordinates. The offset of 6 by 5 samples just inside
            // the cell's top-left corner.
            var bmp = (Bitmap)g.CreateImage(g.GetCellRange(0, 0, g.Rows.Count - 1, g.Cols.Count - 1), EmfType.EmfPlusDual);
            return bmp.GetPixel(g.Cols[col].Left + 6, g.Rows[row].Top + 5).ToArgb();
        }

        // Runs the action and at once closes any modal form it opens, after handing it to look;
        // tells whether one opened.
        private static bool OpensDialog(Action action, Action<Form> look = null)
        {
            bool opened = false;
            // When the action blocks in a modal dialog, this Windows Forms timer still ticks
            // inside the dialog's message loop and closes it, which lets the action return. If no
            // dialog opens, the timer is disposed and opened stays false.
            using (var timer = new Timer { Interval = 300 })
            {
                // ToList takes a snapshot before closing anything, because closing a form changes
                // OpenForms during enumeration. Each form is handed to look before Close, while
                // its controls still exist.
                timer.Tick += (s, a) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => { opened = true; look?.Invoke(f); f.Close(); });
                timer.Start();
                action();
            }
            return opened;
        }

        [Fact]
        public void PageGridShowsTheSumsWithHeadersAndBoldTotals()
        {
            Run(RegionByProduct, (g, e) =>
            {
                // Row 0 holds the row field's caption in the fixed column, then the products, then
                // Total.
                Assert.Equal(new[] { "Region", "Apples", "Pears", "Plums", "Total" }, HeaderRow(g, 0));
                Assert.Equal(new[] { "Region", "East", "North", "West", "Total" }, Column(g, 0));
                // Every value cell is checked against TestData.Sum, with null standing for the
                // Total row (r=4) or Total column (c=4). For example, (4,1) is the sum of Apples
                // over all regions.
                for (int r = 1; r < 5; r++)
                    for (int c = 1; c < 5; c++)
                        Assert.Equal(TestData.Sum((DataTable)e.DataSource, r < 4 ? (string)g[r, 0] : null, c < 4 ? (string)g[0, c] : null), g[r, c]);
                // Total bolding is set on the Total row's StyleNew and the Total column's Style,
                // while an ordinary row such as West (3) is not bold.
                Assert.True(g.Rows[4].StyleNew.Font.Bold);
                Assert.True(g.Cols[4].Style.Font.Bold);
                Assert.False(g.Rows[3].StyleNew.Font.Bold);
                Assert.Equal("Sales by Region and Product", e.GetViewTitle());
            });
        }

        [Fact]
        public void TwoRowLevelsOfAListShowMergedGroupsWithSubtotalsInSubtotalColours()
        {
            // The table is projected into a list of anonymous objects, so this test binds the
            // panel to a source that is not a DataTable.
            var list = TestData.Sales().Rows.Cast<DataRow>()
                .Select(r => new { Region = (string)r["Region"], Product = (string)r["Product"], Sales = (double)r["Sales"] }).ToList();
            Run(e =>
            {
                e.RowFields.Add("Region");
                e.RowFields.Add("Product");
                e.ValueFields.Add("Sales");
                e.ShowTotalsRows = ShowTotals.Subtotals;
            }, (g, e) =>
            {
                // The 14 rows are one header row, three regions each with three products plus a
                // Subtotal row, and a grand Total row; the two fixed columns hold region and
                // product.
                Assert.Equal(new[] { 14, 2 }, new[] { g.Rows.Count, g.Cols.Fixed });
                Assert.Equal(new[] { "Region", "Product", "Sales" }, HeaderRow(g, 0));
                Assert.Equal(new[] { "Apples", "Pears", "Plums", "Subtotal", "Apples" }, Column(g, 1).Skip(1).Take(5));
                Assert.Equal(new[] { "East", "East", "East", "East", "North" }, Column(g, 0).Skip(1).Take(5));
                // Worked numbers: East is Apples 50 + Pears 70 + Plums 100 = 220 at row 4; the
                // North and West subtotals at rows 8 and 12 are 260 and 300; 220 + 260 + 300 = 780
                // at row 13.
                Assert.Equal(new object[] { 50.0, 70.0, 100.0, 220.0, 260.0, 300.0, 780.0 }, new[] { 1, 2, 3, 4, 8, 12, 13 }.Select(r => g[r, 2]));
                // A region cell merges over its product rows and its subtotal row; North spans
                // rows 5 to 8, and its merged cell carries the Expanded glyph.
                Assert.Equal(g.GetCellRange(5, 0, 8, 0), g.GetMergedRange(6, 0));
                Assert.Same(g.Glyphs[GlyphEnum.Expanded], g.GetCellImage(5, 0));
                Assert.Equal(new[] { "Total", "Total" }, HeaderRow(g, 13).Take(2));
                // The grand total row merges across both fixed columns, while a plain product cell
                // such as (3,1) stays a single-cell range.
                Assert.Equal(g.GetCellRange(13, 0, 13, 1), g.GetMergedRange(13, 1));
                Assert.Equal(g.GetCellRange(3, 1), g.GetMergedRange(3, 1));

                g.SubtotalBackground = Color.Lime;
                g.SubtotalForeground = Color.Red;
                // Subtotal rows 4 and 13 paint in the subtotal background while row 3 stays white;
                // the later change to yellow shows up in the next render of row 8.
                Assert.Equal(new[] { Color.Lime, Color.Lime, Color.White }.Select(c => c.ToArgb()), new[] { 4, 13, 3 }.Select(r => Pixel(g, r, 2)));
                Assert.Equal(Color.Red, g.Rows[8].StyleNew.ForeColor);
                g.SubtotalBackground = Color.Yellow;
                Assert.Equal(Color.Yellow.ToArgb(), Pixel(g, 8, 2));
            }, list, true);
        }

        [Fact]
        public void ColumnHeadersShowKeysSubtotalsAndValueCaptionsMerged()
        {
            var table = TestData.Sales();
            // Units is an expression column fixed at 1, so each Units total counts source records;
            // the grand total is 12.
            table.Columns.Add("Units", typeof(int), "1");
            Run(e =>
            {
                e.RowFields.Add("Region");
                e.ColumnFields.Add("Product");
                e.ColumnFields.Add("Date").Format = "MMM";
                e.ValueFields.Add("Sales");
                e.ValueFields.Add("Units");
                e.ShowTotalsColumns = ShowTotals.Subtotals;
            }, (g, e) =>
            {
                int last = g.Cols.Count - 1;
                // With two value fields and subtotals, each product spans four months times two
                // values plus two subtotal columns, so Apples covers columns 1 to 10 and Pears
                // starts at 11.
                Assert.Equal(Enumerable.Repeat("Apples", 10).Concat(new[] { "Pears" }), HeaderRow(g, 0).Skip(1).Take(11));
                Assert.Equal(new[] { "Jan", "Jan", "Feb", "Feb", "Mar", "Mar", "Apr", "Apr", "Subtotal", "Subtotal" }, HeaderRow(g, 1).Skip(1).Take(10));
                Assert.Equal(new[] { "Region", "Sales", "Units" }, HeaderRow(g, 2).Take(3));
                // The last column is the grand total for Units; its cells in header rows 0 and 1
                // merge vertically.
                Assert.Equal(new[] { "Total", "Total", "Units" }, Column(g, last).Take(3));
                Assert.Equal(g.GetCellRange(0, 1, 0, 10), g.GetMergedRange(0, 4));
                Assert.Equal(g.GetCellRange(1, 9, 1, 10), g.GetMergedRange(1, 9));
                Assert.Equal(g.GetCellRange(0, last, 1, last), g.GetMergedRange(1, last));
                // Row 3 is East, the first data row under three header rows: East Apples in the
                // first month is 10 from 1 record, and its subtotal is 50 from 2 records.
                Assert.Equal(new object[] { 10.0, 1.0, 50.0, 2.0 }, new[] { 1, 2, 9, 10 }.Select(c => g[3, c]));
                Assert.Equal(new object[] { "Total", 780.0, 12.0 }, new[] { 0, last - 1, last }.Select(c => g[6, c]));
                // Reformatting a field after the view is built relabels the headers; every month
                // falls into one year, so each product now has one year pair before its subtotal
                // pair.
                e.Fields["Date"].Format = "yyyy";
                Assert.Equal(new[] { "2024", "2024", "Subtotal", "Subtotal", "2024" }, HeaderRow(g, 1).Skip(1).Take(5));
            }, table);
        }

        [Fact]
        public void GlyphClicksAndCollapseAllHideAndShowRowAndColumnGroups()
        {
            Run(e =>
            {
                e.RowFields.Add("Region");
                e.RowFields.Add("Product");
                e.ValueFields.Add("Sales");
                e.ShowTotalsRows = ShowTotals.Subtotals;
            }, (g, e) =>
            {
                Func<int[]> hiddenRows = () => Enumerable.Range(0, g.Rows.Count).Where(r => !g.Rows[r].Visible).ToArray();
                Func<int[]> hiddenCols = () => Enumerable.Range(0, g.Cols.Count).Where(c => !g.Cols[c].Visible).ToArray();
                // A glyph click on East's merged cell hides product rows 1 to 3 and leaves
                // subtotal row 4 showing the Collapsed glyph; clicking row 4's glyph expands the
                // group again.
                Click(g, 1, 0, true);
                Assert.Equal(new[] { 1, 2, 3 }, hiddenRows());
                Assert.Same(g.Glyphs[GlyphEnum.Collapsed], g.GetCellImage(4, 0));
                Click(g, 4, 0, true);
                Assert.Empty(hiddenRows());
                Assert.Same(g.Glyphs[GlyphEnum.Expanded], g.GetCellImage(1, 0));
                // A click away from the glyph selects North's value cells, rows 5 to 8. The sum is
                // 520 because the subtotal of 260 lies inside the selection along with its items,
                // which add up to 260.
                Click(g, 5, 0);
                Assert.Equal(g.GetCellRange(5, 2, 8, 2), g.Selection);
                Assert.Equal(520.0, g.Aggregate(AggregateEnum.Sum));
                g.CollapseAllRows();
                // Collapsing all rows keeps subtotal rows 4, 8 and 12 and the total row 13
                // visible.
                Assert.Equal(new[] { 1, 2, 3, 5, 6, 7, 9, 10, 11 }, hiddenRows());
                g.ExpandAllRows();
                Assert.Empty(hiddenRows());

                // With a second update pair the columns become four months plus a Subtotal per
                // product: Apples 1 to 4 and 5, Pears 6 to 9 and 10, Plums 11 to 14 and 15.
                e.BeginUpdate();
                e.ColumnFields.Add("Product");
                e.ColumnFields.Add("Date").Format = "MMM";
                e.ShowTotalsColumns = ShowTotals.Subtotals;
                e.EndUpdate();
                Click(g, 0, 1, true);
                Assert.Equal(new[] { 1, 2, 3, 4 }, hiddenCols());
                Click(g, 0, 5, true);
                Assert.Empty(hiddenCols());
                g.CollapseAllCols();
                Assert.Equal(new[] { 1, 2, 3, 4, 6, 7, 8, 9, 11, 12, 13, 14 }, hiddenCols());
                g.ExpandAllCols();
                Assert.Empty(hiddenCols());

                // Once subtotals are not collapsible, the header has no glyph and CollapseAllCols
                // hides nothing.
                g.CollapsibleSubtotals = false;
                Assert.Null(g.GetCellImage(0, 1));
                g.CollapseAllCols();
                Assert.Empty(hiddenCols());
            });
        }

        [Fact]
        public void HeaderClicksSortAscendingThenDescendingThenUnsorted()
        {
            Run(RegionByProduct, (g, e) =>
            {
                string orders = "";
                // Logging each order checks the three-step cycle the clicks go through.
                g.AfterSort += (s, a) => orders += a.Order + " ";
                // Ascending by Apples orders North 20, West 30, East 50 with Total kept last;
                // descending puts Total first, so the bold style follows the Total row to row 1.
                Click(g, 0, 1);
                Assert.Equal(new[] { "Region", "North", "West", "East", "Total" }, Column(g, 0));
                Click(g, 0, 1);
                Assert.Equal(new[] { "Region", "Total", "East", "West", "North" }, Column(g, 0));
                Assert.Equal(SortFlags.Descending, g.Cols[1].Sort);
                Assert.True(g.Rows[1].StyleNew.Font.Bold);
                Click(g, 0, 1);
                Assert.Equal(new[] { "Region", "East", "North", "West", "Total" }, Column(g, 0));
                Assert.Equal("Ascending Descending None ", orders);
            });
        }

        [Fact]
        public void DraggingAHeaderEdgeWritesTheWidthToItsFieldAndKeepsIt()
        {
            Run(RegionByProduct, (g, e) =>
            {
                int resized = 0;
                g.AfterResizeColumn += (s, a) => resized++;
                // The press lands 1 px inside the header cell's right edge and the release dx
                // further right, with no move event in between.
                Action<int, int> drag = (col, dx) =>
                {
                    Rectangle rc = g.GetCellRectDisplay(0, col, true, true);
                    Mouse(g, "Down", MouseButtons.Left, new Point(rc.Right - 1, rc.Y + 5));
                    Mouse(g, "Up", MouseButtons.Left, new Point(rc.Right - 1 + dx, rc.Y + 5));
                };
                // Expected widths are taken before dragging.
                int width = g.Cols[2].WidthDisplay + 30, rowWidth = g.Cols[0].WidthDisplay + 20;
                drag(2, 30);
                // The width from dragging one value column is written to the value field, and all
                // four value columns, Total included, take it.
                Assert.Equal(width, e.ValueFields[0].Width);
                Assert.Equal(new[] { width, width, width, width }, Enumerable.Range(1, 4).Select(c => g.Cols[c].Width));
                drag(0, 20);
                // The row header drag writes to the row field, and each drag raises
                // AfterResizeColumn once.
                Assert.Equal(new[] { rowWidth, 2 }, new[] { e.RowFields[0].Width, resized });

                // With totals off the view is rebuilt into four columns, and the widths stored on
                // the fields are applied again.
                e.ShowTotalsColumns = ShowTotals.NoTotals;
                Assert.Equal(new[] { rowWidth, width, width, width }, Enumerable.Range(0, g.Cols.Count).Select(c => g.Cols[c].Width));
            });
        }

        [Fact]
        public void ConditionalStylesColourLeafCellsOnly()
        {
            Run(e =>
            {
                RegionByProduct(e);
                PivotField f = e.ValueFields[0];
                // High uses a percentage of the column's range, Low an absolute value of 30, and
                // every other leaf value gets the blue Style.
                f.StyleHigh.ConditionType = ConditionType.Percentage;
                f.StyleHigh.Value = 80;
                f.StyleHigh.BackColor = Color.Red;
                f.StyleLow.ConditionType = ConditionType.Absolute;
                f.StyleLow.Value = 30;
                f.StyleLow.BackColor = Color.Yellow;
                f.Style.BackColor = Color.Blue;
            }, (g, e) =>
            {
                // Apples 50/20/30: high from 44; Pears 70/130/60: high from 116; totals are never styled
                var colours = new[] { Color.Red, Color.Yellow, Color.Yellow, Color.Blue, Color.Red, Color.Blue }.Select(c => c.ToArgb());
                // Cells are read column by column: Apples rows 1 to 3, then Pears. Apples 30
                // paints yellow, so a value equal to the Low bound counts as low.
                Assert.Equal(colours, new[] { 1, 2, 3 }.SelectMany(c => new[] { 1, 2, 3 }.Select(r => Pixel(g, r, c))).Take(6));
                // Neither the Total column nor the Total row takes any of the three condition
                // colours.
                Assert.Empty(colours.Intersect(new[] { Pixel(g, 1, 4), Pixel(g, 4, 1) }));
            }, panel: true);
        }

        [Fact]
        public void ContextMenuCopiesShowsDetailsAndOpensFieldSettingsOfTheClickedCell()
        {
            Run(RegionByProduct, (g, e) =>
            {
                // The "0000" format shows North by Pears, 50 + 80 = 130, as 0130 in the copied
                // text.
                e.ValueFields[0].Format = "0000";
                // The helper right-clicks the cell, reaches the grid's private menu and its strip
                // through reflection, closes the strip, and returns the item with the given text,
                // which PerformClick can still trigger.
                Func<int, int, string, ToolStripItem> item = (row, col, text) =>
                {
                    Click(g, row, col, false, MouseButtons.Right);
                    object menu = typeof(C1FlexPivotGrid).GetField("_c1ContextMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g);
                    var strip = (ContextMenuStrip)menu.GetType().GetField("_strip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
                    strip.Close();
                    return strip.Items.Cast<ToolStripItem>().Single(i => i.Text == text);
                };
                // North x Pears: 50 and 80
                item(2, 2, "Copy").PerformClick();
                // Copy writes the header row and the clicked cell's row, separated by tabs and
                // ending in CRLF.
                Assert.Equal("Region\tPears\r\nNorth\t0130\r\n", Clipboard.GetText());
                var records = new List<object>();
                // Show Details opens a modal dialog; look reads Region, Product and Sales by
                // column name from each non-fixed row of the detail grid before the dialog closes.
                Assert.True(OpensDialog(() => item(2, 2, "Show Details...").PerformClick(), f =>
                {
                    var detail = f.Controls.OfType<C1.Win.C1FlexGrid.C1FlexGrid>().Single();
                    for (int r = detail.Rows.Fixed; r < detail.Rows.Count; r++)
                        records.AddRange(new[] { "Region", "Product", "Sales" }.Select(c => detail[r, detail.Cols[c].Index]));
                }));
                Assert.Equal(new object[] { "North", "Pears", 50.0, "North", "Pears", 80.0 }, records);
                PivotField field = null;
                // Right-clicking a row header cell offers Field Settings for the Region field,
                // which is confirmed through the dialog's private _field.
                Assert.True(OpensDialog(() => item(2, 0, "Field Settings...").PerformClick(),
                    f => field = (PivotField)f.GetType().GetField("_field", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)));
                Assert.Same(e.Fields["Region"], field);
            });
        }

        [Fact]
        public void RightClickRaisesShowDetailsAndGetDetailReturnsTheCellsRecords()
        {
            Run(RegionByProduct, (g, e) =>
            {
                RowColEventArgs shown = null;
                // Setting Cancel in ShowDetails stops the dialog, so OpensDialog returns false;
                // the event args carry the clicked cell, and the right-click also selects it.
                g.ShowDetailOnRightClick = true;
                g.ShowDetails += (s, a) => { shown = a; a.Cancel = true; };
                Assert.False(OpensDialog(() => Click(g, 2, 2, false, MouseButtons.Right)));
                Assert.Equal(new[] { 2, 2 }, new[] { shown.Row, shown.Col });
                Assert.Equal(g.GetCellRange(2, 2), g.Selection);

                // GetDetail returns whole source records, including Date, which is in no pivot
                // area.
                DataTable detail = g.GetDetail(2, 2);
                Assert.Equal(new[] { "Region", "Product", "Date", "Sales" }, detail.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Equal(new object[] { "North", "Pears", 50.0, "North", "Pears", 80.0 }, detail.Rows.Cast<DataRow>().SelectMany(r => new[] { r[0], r[1], r[3] }));
                // The grand total cell covers all 12 records, and East's total cell (1,4) covers
                // 4.
                Assert.Equal(new[] { 12, 4 }, new[] { g.GetDetail(4, 4).Rows.Count, g.GetDetail(1, 4).Rows.Count });
                e.Fields["Sales"].Filter.Condition1.Operator = ConditionOperator.GreaterThanOrEqualTo;
                e.Fields["Sales"].Filter.Condition1.Parameter = 60.0;
                // The count of 7 is taken after the Sales filter changes, so GetDetail reflects
                // the filtered view at that cell.
                Assert.Equal(7, g.GetDetail(4, 3).Rows.Count);
            });
        }

        [Fact]
        public void NoValueFieldAndEmptyTableShowNoCellsAndNoDetailDialog()
        {
            Run(e =>
            {
                e.RowFields.Add("Region");
                e.ColumnFields.Add("Product");
            }, (g, e) =>
            {
                // Without a value field the view is not defined, yet the row keys still show; the
                // grid has one column and no merged ranges.
                Assert.False(e.IsViewDefined);
                Assert.Equal(new[] { "Region", "East", "North", "West", "Total" }, Column(g, 0));
                Assert.Equal(new[] { 1, 0 }, new[] { g.Cols.Count, g.MergedRanges.Count });
            });
            // Clone copies only the schema, so the engine has no items: the last cell is DBNull,
            // the right-click still raises ShowDetails once but opens no dialog, and GetDetail
            // returns no rows.
            Run(RegionByProduct, (g, e) =>
            {
                int raised = 0, r = g.Rows.Count - 1, c = g.Cols.Count - 1;
                Assert.Equal(new object[] { 0, DBNull.Value }, new[] { e.FilteredItemCount, g[r, c] });
                g.ShowDetailOnRightClick = true;
                g.ShowDetails += (s, a) => raised++;
                Assert.False(OpensDialog(() => Click(g, r, c, false, MouseButtons.Right)));
                Assert.Equal(new[] { 1, 0 }, new[] { raised, g.GetDetail(r, c).Rows.Count });
            }, TestData.Sales().Clone());
        }
    }
}
