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
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        // A shown form with a panel on the sales table and a grid bound to the panel.
        private static void WithPanel(Action<C1FlexPivotPanel, C1FlexPivotGrid> test)
        {
            TestData.Ui(() =>
            {
                using (var form = new Form { Width = 800, Height = 500, ShowInTaskbar = false })
                {
                    var panel = new C1FlexPivotPanel { Dock = DockStyle.Left, Width = 260 };
                    var grid = new C1FlexPivotGrid { Dock = DockStyle.Fill, DataSource = panel };
                    form.Controls.Add(grid);
                    form.Controls.Add(panel);
                    panel.DataSource = TestData.Sales();
                    form.Show();
                    test(panel, grid);
                }
            });
        }

        private static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Private).GetValue(owner);
        }

        private static C1FlexPivotFieldListBox List(C1FlexPivotPanel panel, string name)
        {
            return Get<C1FlexPivotFieldListPanel>(panel, name).ListBox;
        }

        // The grid's cells, one line per row, cells joined with '|'.
        private static string Cells(C1FlexPivotGrid grid)
        {
            return string.Join("\n", Enumerable.Range(0, grid.Rows.Count).Select(r =>
                string.Join("|", Enumerable.Range(0, grid.Cols.Count).Select(c => grid.GetDataDisplay(r, c)))));
        }

        // A mouse press on an item of a list, at x (a press on the check box when x is small).
        private static void Press(C1FlexPivotFieldListBox list, int item, int x = 60, MouseButtons button = MouseButtons.Left)
        {
            Rectangle r = list.GetItemRectangle(item);
            typeof(Control).GetMethod("OnMouseDown", Private).Invoke(list, new object[] { new MouseEventArgs(button, 1, x, r.Y + r.Height / 2, 0) });
            typeof(Control).GetMethod("OnMouseUp", Private).Invoke(list, new object[] { new MouseEventArgs(button, 1, x, r.Y + r.Height / 2, 0) });
        }

        // A user's drag: a press on the item of one list, then the drop on another list before its
        // item at index (past the last item when index is the count).
        private static void Drag(C1FlexPivotPanel panel, C1FlexPivotFieldListBox source, int item, C1FlexPivotFieldListBox target, int index)
        {
            var field = (PivotField)source.Items[item];
            Press(source, item);
            int y = index < target.Items.Count ? target.GetItemRectangle(index).Y + 3 : target.ItemHeight * target.Items.Count + 5;
            Point pt = target.PointToScreen(new Point(20, y));
            panel.List_DragDrop(target, new DragEventArgs(new DataObject(field), 0, pt.X, pt.Y, DragDropEffects.Move, DragDropEffects.Move));
        }

        private static string Names(PivotFieldList list)
        {
            return string.Join(",", list.Select(f => f.Name));
        }

        private static void ShowView(C1FlexPivotPanel panel, string rows, string columns, string values)
        {
            C1PivotEngine engine = panel.PivotEngine;
            engine.BeginUpdate();
            foreach (string name in rows.Split(',').Where(n => n.Length > 0)) engine.RowFields.Add(name);
            foreach (string name in columns.Split(',').Where(n => n.Length > 0)) engine.ColumnFields.Add(name);
            foreach (string name in values.Split(',').Where(n => n.Length > 0)) engine.ValueFields.Add(name);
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

                Press(fields, 0);                       // on the caption: selects, no toggle
                Assert.Empty(panel.PivotEngine.RowFields);
                Press(fields, 0, 8);                    // on the check box: a text field joins the rows
                Press(fields, 3, 8);                    // a number joins the values
                Assert.True(panel.PivotEngine.Fields["Region"].IsActive);
                Assert.Equal("Region", Names(panel.PivotEngine.RowFields));
                Assert.Equal("Sales", Names(panel.PivotEngine.ValueFields));
                Assert.Equal(new[] { "Region" }, List(panel, "_rows").Items.Cast<PivotField>().Select(f => f.Name));
                Assert.Equal(2, changes);
                Assert.Equal(string.Format("Region|Sales\nEast|{0}\nNorth|{1}\nWest|{2}\nTotal|{3}",
                    TestData.Sum(table, "East", null), TestData.Sum(table, "North", null), TestData.Sum(table, "West", null), TestData.Sum(table, null, null)), Cells(grid));

                Press(fields, 0, 8);                    // unchecked: it leaves the view
                Assert.False(panel.PivotEngine.Fields["Region"].IsActive);
                Assert.Empty(List(panel, "_rows").Items);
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

                Drag(panel, List(panel, "_rows"), 1, List(panel, "_columns"), 0);
                Assert.Equal("Region", Names(panel.PivotEngine.RowFields));
                Assert.Equal("Product", Names(panel.PivotEngine.ColumnFields));
                Assert.Equal(new[] { "Product" }, List(panel, "_columns").Items.Cast<PivotField>().Select(f => f.Name));
                Assert.Equal(1, updated);
                Assert.Equal("Region|Apples|Pears|Plums|Total", Cells(grid).Split('\n')[0]);
                Assert.Equal(TestData.Sum(table, "North", "Pears").ToString(), grid.GetDataDisplay(grid.Rows.Fixed + 1, grid.Cols.Fixed + 1));

                // a field of the field list joins the area it is dropped on, before the item there
                Drag(panel, List(panel, "_fields"), 2, List(panel, "_columns"), 0);
                Assert.Equal("Date,Product", Names(panel.PivotEngine.ColumnFields));
                // an area field dropped on the field list leaves the view
                Drag(panel, List(panel, "_columns"), 0, List(panel, "_fields"), 1);
                Assert.Equal("Product", Names(panel.PivotEngine.ColumnFields));
                Assert.False(panel.PivotEngine.Fields["Date"].IsActive);
                // the filter area keeps a field that a row, column or value area holds too
                Drag(panel, List(panel, "_fields"), 0, List(panel, "_filter"), 0);
                Assert.Equal("Region", Names(panel.PivotEngine.FilterFields));
                Assert.Equal("Region", Names(panel.PivotEngine.RowFields));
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

                // dropped on the item it is on, on the next one, or past the end when it is last:
                // it stands there already, so nothing changes and the view is not rebuilt
                Drag(panel, rows, 1, rows, 1);
                Drag(panel, rows, 1, rows, 2);
                Drag(panel, rows, 2, rows, 3);
                Drag(panel, List(panel, "_fields"), 0, rows, 0);
                Assert.Equal("Region,Product,Date", Names(panel.PivotEngine.RowFields));
                Assert.Equal(0, changes);
                // a field of another panel is refused
                var other = new C1FlexPivotPanel { DataSource = TestData.Sales() };
                Point pt = rows.PointToScreen(Point.Empty);
                panel.List_DragDrop(rows, new DragEventArgs(new DataObject(other.PivotEngine.Fields[0]), 0, pt.X, pt.Y, DragDropEffects.Move, DragDropEffects.Move));
                Assert.Equal(0, changes);

                Drag(panel, rows, 2, rows, 0);          // up: before the first item
                Assert.Equal("Date,Region,Product", Names(panel.PivotEngine.RowFields));
                Drag(panel, rows, 0, rows, 2);          // down: before the third item
                Assert.Equal("Region,Date,Product", Names(panel.PivotEngine.RowFields));
                Drag(panel, rows, 0, rows, 3);          // past the end
                Assert.Equal("Date,Product,Region", Names(panel.PivotEngine.RowFields));
                Assert.Equal(3, changes);
                Assert.Equal("Date|Product|Region|Sales", Cells(grid).Split('\n')[0]);
                Assert.Equal(new[] { "Date", "Product", "Region" }, rows.Items.Cast<PivotField>().Select(f => f.Name));
            });
        }
    }
}
