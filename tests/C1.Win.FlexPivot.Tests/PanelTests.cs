/*
 * Tests for the pivot field panel and its field dialog. Each test drives the panel's own handlers
 * against a real form: mouse presses go through the list box's protected mouse methods, drops
 * through List_DragDrop, and menu opening through WndProc. Each test then checks the engine's
 * field areas, the panel's events and the text of the bound grid. Private fields are read by name
 * through reflection. All control work runs on the single UI thread that TestData.Ui provides.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.PivotEngine;
using Xunit;

namespace C1.Win.FlexPivot.Tests
{
    /// <summary>
    /// The field panel driven through its own handlers (the list box's mouse handler, the panel's
    /// drop handler, its context menu and the field dialog's OK path), with a pivot grid bound to it.
    /// </summary>
    public class PanelTests
    {
        /// <summary>
        /// Reaches both the protected Control handlers invoked below and the private fields that
        /// Get reads.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        // A shown form with a panel on the sales table and a grid bound to the panel.
        private static void WithPanel(Action<C1FlexPivotPanel, C1FlexPivotGrid> test)
        {
            // The whole test body runs on the shared STA thread, and the form is disposed when the
            // action returns, even when an assertion throws.
            TestData.Ui(() =>
            {
                using (var form = new Form { Width = 800, Height = 500, ShowInTaskbar = false })
                {
                    var panel = new C1FlexPivotPanel { Dock = DockStyle.Left, Width = 260 };
                    // The grid takes the panel itself as its data source before the panel has any
                    // data, so every grid cell in these tests comes through the panel's engine.
                    var grid = new C1FlexPivotGrid { Dock = DockStyle.Fill, DataSource = panel };
                    // Adding the Fill grid before the Left panel lets the panel keep its 260
                    // pixels and the grid take the rest.
                    form.Controls.Add(grid);
                    form.Controls.Add(panel);
                    panel.DataSource = TestData.Sales();
                    // Showing the form lays out the lists before the tests read item rectangles
                    // and convert points to screen coordinates.
                    form.Show();
                    test(panel, grid);
                }
            });
        }

        private static T Get<T>(object owner, string name)
        {
            // GetField with NonPublic and Instance finds only fields declared on the object's own
            // runtime type; a wrong name makes GetField return null and the call fails.
            return (T)owner.GetType().GetField(name, Private).GetValue(owner);
        }

        private static C1FlexPivotFieldListBox List(C1FlexPivotPanel panel, string name)
        {
            // The names used are "_fields", "_rows", "_columns", "_values" and "_filter", each a
            // field-list panel whose ListBox the tests press and drop on.
            return Get<C1FlexPivotFieldListPanel>(panel, name).ListBox;
        }

        // The grid's cells, one line per row, cells joined with '|'.
        private static string Cells(C1FlexPivotGrid grid)
        {
            // The first line holds the fixed header cells, so tests that split on '\n' and take
            // [0] are checking the header row.
            return string.Join("\n", Enumerable.Range(0, grid.Rows.Count).Select(r =>
                string.Join("|", Enumerable.Range(0, grid.Cols.Count).Select(c => grid.GetDataDisplay(r, c)))));
        }

        // A mouse press on an item of a list, at x (a press on the check box when x is small), or
        // below the last item when item is the count.
        private static void Press(C1FlexPivotFieldListBox list, int item, int x = 60, MouseButtons button = MouseButtons.Left)
        {
            // For an existing item the press lands at the middle of its rectangle. Otherwise it
            // lands 5 pixels below the last item: with ItemHeight 16 and 2 items, item 2 gives y =
            // 37.
            int y = item < list.Items.Count ? list.GetItemRectangle(item).Y + list.ItemHeight / 2 : list.ItemHeight * list.Items.Count + 5;
            var args = new object[] { new MouseEventArgs(button, 1, x, y, 0) };
            // Down and up are both sent with the same arguments, so the list sees a complete click
            // at one point.
            typeof(Control).GetMethod("OnMouseDown", Private).Invoke(list, args);
            typeof(Control).GetMethod("OnMouseUp", Private).Invoke(list, args);
        }

        // A user's drag: a press on the item of one list, then the drop on a list on its item at
        // index (below the last item when index is the count).
        private static void Drag(C1FlexPivotPanel panel, C1FlexPivotFieldListBox source, int item, C1FlexPivotFieldListBox target, int index)
        {
            // The field is taken before the press, so the item index still refers to the list as
            // it stood before the drag.
            var field = (PivotField)source.Items[item];
            Press(source, item);
            // The drop point is 3 pixels into the target item, near its top, or 5 pixels past the
            // last item when index equals the count.
            int y = index < target.Items.Count ? target.GetItemRectangle(index).Y + 3 : target.ItemHeight * target.Items.Count + 5;
            // DragEventArgs carries screen coordinates, so the client point is converted and the
            // handler maps it back onto the target list.
            Point pt = target.PointToScreen(new Point(20, y));
            // The handler is called with the target list as sender, and the dragged field is
            // wrapped in a DataObject as a real drag would carry it.
            panel.List_DragDrop(target, new DragEventArgs(new DataObject(field), 0, pt.X, pt.Y, DragDropEffects.Move, DragDropEffects.Move));
        }

        private static string Names(PivotFieldList list)
        {
            return string.Join(",", list.Select(f => f.Name));
        }

        private static void ShowView(C1FlexPivotPanel panel, string rows, string columns, string values)
        {
            C1PivotEngine engine = panel.PivotEngine;
            // BeginUpdate and EndUpdate group all the additions into one view rebuild. An empty
            // area string splits to one empty name, and the Length filter drops it.
            engine.BeginUpdate();
            foreach (var area in new[] { Tuple.Create(engine.RowFields, rows), Tuple.Create(engine.ColumnFields, columns), Tuple.Create(engine.ValueFields, values) })
                foreach (string name in area.Item2.Split(',').Where(n => n.Length > 0))
                    area.Item1.Add(name);
            engine.EndUpdate();
        }

        [Fact]
        public void CheckingAFieldAddsItToTheViewAndUncheckingRemovesIt()
        {
            WithPanel((panel, grid) =>
            {
                var table = (DataTable)panel.DataSource;
                var fields = List(panel, "_fields");
                int changes = 0;
                panel.ViewDefinitionChanged += (s, e) => changes++;
                Assert.Equal(new[] { "Region", "Product", "Date", "Sales" }, fields.Items.Cast<PivotField>().Select(f => f.Name));

                // The default x of 60 hits the caption, and x of 8 hits the check box.
                Press(fields, 0);                       // on the caption: selects, no toggle
                Assert.Empty(panel.PivotEngine.RowFields);
                Press(fields, 0, 8);                    // on the check box: a text field joins the rows
                // Sales is item 3, a double column, and a checked number goes to the values area
                // rather than the rows.
                Press(fields, 3, 8);                    // a number joins the values
                Assert.True(panel.PivotEngine.Fields["Region"].IsActive);
                Assert.Equal("Region", Names(panel.PivotEngine.RowFields));
                Assert.Equal("Sales", Names(panel.PivotEngine.ValueFields));
                Assert.Equal(new[] { "Region" }, List(panel, "_rows").Items.Cast<PivotField>().Select(f => f.Name));
                // One ViewDefinitionChanged per check box click.
                Assert.Equal(2, changes);
                // From TestData the sums are East 10+40+70+100 = 220, North 20+50+80+110 = 260,
                // West 30+60+90+120 = 300, Total 780, with regions listed in sorted order.
                Assert.Equal(string.Format("Region|Sales\nEast|{0}\nNorth|{1}\nWest|{2}\nTotal|{3}",
                    TestData.Sum(table, "East", null), TestData.Sum(table, "North", null), TestData.Sum(table, "West", null), TestData.Sum(table, null, null)), Cells(grid));

                Press(fields, 0, 8);                    // unchecked: it leaves the view
                Assert.False(panel.PivotEngine.Fields["Region"].IsActive);
                Assert.Empty(List(panel, "_rows").Items);
                // With no row field left the header keeps a blank first cell and one Total row.
                Assert.Equal(string.Format(" |Sales\nTotal|{0}", TestData.Sum(table, null, null)), Cells(grid));
            });
        }

        [Fact]
        public void DraggingMovesAFieldToAnotherAreaAndTheGridFollows()
        {
            WithPanel((panel, grid) =>
            {
                var table = (DataTable)panel.DataSource;
                ShowView(panel, "Region,Product", "", "Sales");
                int updated = 0;
                panel.Updated += (s, e) => updated++;

                // Product, at index 1 of the rows, goes to the columns; the whole move counts as
                // one Updated.
                Drag(panel, List(panel, "_rows"), 1, List(panel, "_columns"), 0);
                Assert.Equal("Region", Names(panel.PivotEngine.RowFields));
                Assert.Equal("Product", Names(panel.PivotEngine.ColumnFields));
                Assert.Equal(1, updated);
                Assert.Equal("Region|Apples|Pears|Plums|Total", Cells(grid).Split('\n')[0]);
                // The second data row is North and the second data column is Pears; North's Pears
                // rows are i = 4 and 7, so the cell shows 50 + 80 = 130.
                Assert.Equal(TestData.Sum(table, "North", "Pears").ToString(), grid.GetDataDisplay(grid.Rows.Fixed + 1, grid.Cols.Fixed + 1));

                // a field of the field list joins the area it is dropped on, before the item there
                Drag(panel, List(panel, "_fields"), 2, List(panel, "_columns"), 0);
                // Date, item 2 of the field list, is dropped on Product at column index 0 and
                // lands before it.
                Assert.Equal("Date,Product", Names(panel.PivotEngine.ColumnFields));
                // an area field dropped on the field list leaves the view
                Drag(panel, List(panel, "_columns"), 0, List(panel, "_fields"), 1);
                // Dropping on the field list takes Date out of every area and leaves it inactive.
                Assert.Equal("Product", Names(panel.PivotEngine.ColumnFields));
                Assert.False(panel.PivotEngine.Fields["Date"].IsActive);
                // the filter area keeps a field that a row, column or value area holds too
                Drag(panel, List(panel, "_fields"), 0, List(panel, "_filter"), 0);
                Assert.Equal("Region", Names(panel.PivotEngine.FilterFields));
                Assert.Equal("Region", Names(panel.PivotEngine.RowFields));
                // A move out of the rows into the values removes Region from the rows, yet the
                // filter copy stays.
                Drag(panel, List(panel, "_rows"), 0, List(panel, "_values"), 1);
                Assert.Equal("Sales,Region", Names(panel.PivotEngine.ValueFields));
                Assert.Equal("Region", Names(panel.PivotEngine.FilterFields));
                Assert.Empty(panel.PivotEngine.RowFields);
            });
        }

        [Fact]
        public void ReorderingInsideAnAreaAndDroppingAFieldWhereItStands()
        {
            WithPanel((panel, grid) =>
            {
                ShowView(panel, "Region,Product,Date", "", "Sales");
                var rows = List(panel, "_rows");
                int changes = 0;
                panel.ViewDefinitionChanged += (s, e) => changes++;

                // dropped on itself, or past the end when it is last, or from the field list on
                // its place in the area: nothing changes and the view is not rebuilt
                Drag(panel, rows, 1, rows, 1);
                Drag(panel, rows, 2, rows, 3);
                Drag(panel, List(panel, "_fields"), 0, rows, 0);
                // The three no-op drops are on itself, past the end while already last, and from
                // the field list onto the field's own place. All of them leave the order and the
                // change count untouched.
                Assert.Equal("Region,Product,Date", Names(panel.PivotEngine.RowFields));
                Assert.Equal(0, changes);
                // a field of another panel is refused
                var other = new C1FlexPivotPanel { DataSource = TestData.Sales() };
                Point pt = rows.PointToScreen(Point.Empty);
                // The dropped field belongs to another panel's engine, so the drop is ignored even
                // though the point lies on the list.
                panel.List_DragDrop(rows, new DragEventArgs(new DataObject(other.PivotEngine.Fields[0]), 0, pt.X, pt.Y, DragDropEffects.Move, DragDropEffects.Move));
                Assert.Equal(0, changes);

                // Date moves up from 2 to 0, giving Date,Region,Product.
                Drag(panel, rows, 2, rows, 0);          // up: it takes the place of the item it is dropped on
                Assert.Equal("Date,Region,Product", Names(panel.PivotEngine.RowFields));
                // Moving down onto the next item swaps the two: Region moves from 0 to 1.
                Drag(panel, rows, 0, rows, 1);          // down on the next item: the two swap
                Assert.Equal("Region,Date,Product", Names(panel.PivotEngine.RowFields));
                // Past the end with index 3 on three items, Region goes last.
                Drag(panel, rows, 0, rows, 3);          // past the end
                Assert.Equal("Date,Product,Region", Names(panel.PivotEngine.RowFields));
                // Only the three real moves count as changes, and the grid's header row follows
                // the final order.
                Assert.Equal(3, changes);
                Assert.Equal("Date|Product|Region|Sales", Cells(grid).Split('\n')[0]);
            });
        }

        // A right press on an item of an area list, then the context menu opened on the list: the
        // enabled items' texts, after clicking the item with the text given (if any); null when
        // no menu opens.
        private static string Menu(C1FlexPivotPanel panel, C1FlexPivotFieldListBox list, int item, string click)
        {
            var menu = Get<ContextMenuStrip>(panel, "_menu");
            // The right press selects the item under the mouse before the menu opens.
            Press(list, item, 60, MouseButtons.Right);
            // WM_CONTEXTMENU from the keyboard (lParam -1): the list opens its menu, as on a right click
            typeof(Control).GetMethod("WndProc", Private).Invoke(list, new object[] { Message.Create(list.Handle, 0x7B, list.Handle, (IntPtr)(-1)) });
            // A menu that stays hidden means the list opened none, and the caller gets null.
            if (!menu.Visible)
                return null;
            // The enabled texts are read before the click, so they describe the menu as it opened.
            string enabled = string.Join(",", menu.Items.OfType<ToolStripMenuItem>().Where(i => i.Enabled).Select(i => i.Text));
            if (click != null)
                menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == click).PerformClick();
            menu.Close();
            return enabled;
        }

        [Fact]
        public void ContextMenuMovesAndRemovesTheFieldUnderTheMouse()
        {
            WithPanel((panel, grid) =>
            {
                ShowView(panel, "Region,Product,Date", "", "Sales");
                var rows = List(panel, "_rows");
                // Item 2 is selected first, so the expected texts prove the menu follows the item
                // pressed (item 0, which lacks Move Up) and not the earlier selection.
                rows.SelectedIndex = 2;
                Assert.Equal("Move Down,Move to Report Filter,Move to Column Labels,Move to Values,Remove Field,Field Settings...",
                    Menu(panel, rows, 0, "Move Down"));
                Assert.Equal("Product,Region,Date", Names(panel.PivotEngine.RowFields));
                Assert.Equal("Move Up,Move to Report Filter,Move to Column Labels,Move to Values,Remove Field,Field Settings...",
                    Menu(panel, rows, 2, "Move Up"));
                Assert.Equal("Product,Date,Region", Names(panel.PivotEngine.RowFields));
                // Item 1 is Date at this point, and it alone leaves for the columns.
                Menu(panel, rows, 1, "Move to Column Labels");
                Assert.Equal("Product,Region", Names(panel.PivotEngine.RowFields));
                Assert.Equal("Date", Names(panel.PivotEngine.ColumnFields));
                // Remove Field takes Date out of the view altogether and leaves it inactive.
                Menu(panel, List(panel, "_columns"), 0, "Remove Field");
                Assert.Empty(panel.PivotEngine.ColumnFields);
                Assert.False(panel.PivotEngine.Fields["Date"].IsActive);
                Assert.Equal("Product|Region|Sales", Cells(grid).Split('\n')[0]);
            });
        }

        [Fact]
        public void RightClickBelowTheLastFieldOpensNoMenu()
        {
            WithPanel((panel, grid) =>
            {
                ShowView(panel, "Region,Product", "", "Sales");
                var rows = List(panel, "_rows");
                // Product is selected, so a Remove Field acting on the selection would change the
                // rows; the null shows that no menu opened at all.
                rows.SelectedIndex = 1;
                Assert.Null(Menu(panel, rows, 2, "Remove Field"));
                Assert.Equal("Region,Product", Names(panel.PivotEngine.RowFields));
            });
        }

        // The value list of a field dialog with the entry that has the text given unchecked.
        private static void Uncheck(C1FlexPivotFieldDialog dialog, string text)
        {
            var values = Get<CheckedListBox>(dialog, "_values");
            // The entry is found by its text. A text that is absent yields index -1, which
            // SetItemChecked rejects.
            values.SetItemChecked(values.Items.Cast<object>().Select(Convert.ToString).ToList().IndexOf(text), false);
        }

        [Fact]
        public void FieldSettingsOkAppliesCaptionFilterSubtotalFormatAndStyleOnce()
        {
            WithPanel((panel, grid) =>
            {
                ShowView(panel, "Region", "", "Sales");
                int updated = 0;
                panel.Updated += (s, e) => updated++;
                var region = panel.PivotEngine.Fields["Region"];
                using (var dialog = new C1FlexPivotFieldDialog(region))
                {
                    Get<TextBox>(dialog, "_caption").Text = "Area";
                    Uncheck(dialog, "North");
                    // With one value unchecked, the first entry of the list shows an indeterminate
                    // state.
                    Assert.Equal(CheckState.Indeterminate, Get<CheckedListBox>(dialog, "_values").GetItemCheckState(0));
                    // Apply commits caption and filter together as one Updated, checked just
                    // below.
                    dialog.Apply();
                }
                Assert.Equal(1, updated);
                Assert.True(region.Filter.IsActive);
                using (var dialog = new C1FlexPivotFieldDialog(panel.PivotEngine.Fields["Sales"]))
                {
                    Get<ListBox>(dialog, "_subtotal").SelectedIndex = 2;       // Average
                    Get<ListBox>(dialog, "_format").SelectedIndex = 2;         // Currency
                    // Index 1 of the dialog's style editors is the one whose settings appear later
                    // as StyleHigh.
                    var high = ((Array)Get<object>(dialog, "_styles")).GetValue(1);
                    Get<ComboBox>(high, "_condition").SelectedIndex = 1;       // Absolute
                    Get<NumericUpDown>(high, "_value").Value = 70;
                    Get<NullableColorPicker>(high, "_backColor").Value = Color.Red;
                    dialog.Apply();
                }
                Assert.Equal(2, updated);
                var sales = panel.PivotEngine.Fields["Sales"];
                Assert.Equal(Subtotal.Average, sales.Subtotal);
                Assert.Equal("C2", sales.Format);
                Assert.Equal(ConditionType.Absolute, sales.StyleHigh.ConditionType);
                Assert.Equal(Color.Red, sales.StyleHigh.BackColor);
                // With an Absolute condition at 70, a value of 75 on a 0 to 100 range gets the
                // style.
                Assert.True(sales.StyleHigh.AppliesTo(75, 0, 100));
                // North is still filtered out by the first dialog. East averages 220/4 = 55, West
                // 300/4 = 75, and the Total averages the 8 remaining rows, 520/8 = 65, all in
                // currency format.
                Assert.Equal(string.Format("Area|Sales\nEast|{0:C2}\nWest|{1:C2}\nTotal|{2:C2}", 220 / 4.0, 300 / 4.0, 520 / 8.0), Cells(grid));
            });
        }

        [Fact]
        public void FieldSettingsCancelChangesNothingAndOkApplies()
        {
            WithPanel((panel, grid) =>
            {
                ShowView(panel, "Region", "", "Sales");
                var region = panel.PivotEngine.Fields["Region"];
                string before = Cells(grid);
                int changes = 0;
                panel.ViewDefinitionChanged += (s, e) => changes++;
                // Cancel runs first, so the OK pass starts from the unchanged field.
                foreach (bool ok in new[] { false, true })
                {
                    // the modal dialog is edited, then closed with Cancel or OK, from a timer
                    Exception error = null;
                    // ShowFieldSettings blocks in a modal loop. The WinForms timer ticks inside
                    // that loop and does the editing there.
                    var timer = new Timer { Interval = 100 };
                    timer.Tick += (s, e) =>
                    {
                        // The timer is stopped at once so only one tick touches the dialog.
                        timer.Stop();
                        var dialog = Application.OpenForms.OfType<C1FlexPivotFieldDialog>().Single();
                        try
                        {
                            Get<TextBox>(dialog, "_caption").Text = "Area";
                            Uncheck(dialog, "East");
                            // Index 1 of the top/bottom choice is TopN, checked after the OK pass.
                            Get<ComboBox>(dialog, "_topBottom").SelectedIndex = 1;
                            (ok ? dialog.AcceptButton : dialog.CancelButton).PerformClick();
                        }
                        catch (Exception x)
                        {
                            // A failure is kept and the dialog closed, so the modal call returns
                            // and the error is rethrown outside it.
                            error = x;
                            dialog.Close();
                        }
                    };
                    timer.Start();
                    panel.ShowFieldSettings(region, null);
                    timer.Dispose();
                    if (error != null)
                        throw error;
                    if (!ok)
                    {
                        Assert.Equal(0, changes);
                        Assert.Equal("Region", region.Caption);
                        Assert.False(region.Filter.IsActive);
                        Assert.Equal(before, Cells(grid));
                    }
                }
                // Only the OK pass makes a change, and it keeps the unchecked East out of
                // ShowValues.
                Assert.Equal(1, changes);
                Assert.Equal("Area", region.Caption);
                Assert.Equal(new object[] { "North", "West" }, region.Filter.ShowValues);
                Assert.Equal(TopBottomFilterType.TopN, region.Filter.TopBottom);
            });
        }

        [Fact]
        public void FilterThatHidesEveryValueOrHasTooManyValues()
        {
            WithPanel((panel, grid) =>
            {
                ShowView(panel, "Region", "Product", "Sales");
                var region = panel.PivotEngine.Fields["Region"];
                using (var dialog = new C1FlexPivotFieldDialog(region))
                {
                    // Unchecking the entry with this localized text clears every value at once, so
                    // no item stays checked.
                    Uncheck(dialog, Localization.Strings.C1FlexPivotFilterEditorListValuesItems);
                    Assert.Empty(Get<CheckedListBox>(dialog, "_values").CheckedItems);
                    dialog.Apply();
                }
                Assert.Empty(region.Filter.ShowValues);
                // Every row is filtered out, so the grid keeps only its header and an empty total.
                Assert.Equal(0, panel.PivotEngine.FilteredItemCount);
                Assert.Equal("Region|Total\nTotal|", Cells(grid));       // no data rows

                var table = new DataTable();
                table.Columns.Add("Id", typeof(int));
                // The <= bound writes MaxValues + 1 distinct ids, one more than the dialog lists.
                for (int i = 0; i <= C1FlexPivotFieldDialog.MaxValues; i++)
                    table.Rows.Add(i);
                panel.DataSource = table;
                var id = panel.PivotEngine.Fields["Id"];
                using (var dialog = new C1FlexPivotFieldDialog(id))
                {
                    // Past the limit the value list is disabled and a note gives the limit
                    // instead.
                    Assert.False(Get<CheckedListBox>(dialog, "_values").Enabled);
                    Assert.Equal(string.Format(Localization.Strings.TooManyValues, C1FlexPivotFieldDialog.MaxValues), Get<Label>(dialog, "_valuesNote").Text);
                    dialog.Apply();
                }
                // Apply then sets no value filter, so ShowValues stays null rather than empty.
                Assert.Null(id.Filter.ShowValues);
            });
        }

        [Fact]
        public void FieldTreeRebuildsItsNodesAndLeavesANodeWithoutAFieldAlone()
        {
            TestData.Ui(() =>
            {
                var tree = new C1FlexPivotFieldTreePanel().TreeView;
                tree.DataSource = new[] { "a", "b" };
                // The second data source replaces the first, so one node, for "c", remains.
                tree.DataSource = new[] { "c" };
                tree.SelectedNode = Assert.Single(tree.Nodes.Cast<TreeNode>());
                // a node whose item is no field has no check box: Space and a double-click pass it by
                typeof(TreeView).GetMethod("OnKeyPress", Private).Invoke(tree, new object[] { new KeyPressEventArgs(' ') });
                typeof(TreeView).GetMethod("OnDoubleClick", Private).Invoke(tree, new object[] { EventArgs.Empty });
                Assert.Null(tree.SelectedNode.Tag);
            });
        }
    }
}
