/*
 * Builds a window that holds a FlexPivotPage bound to a generated sales table, then lays out the
 * pivot with Region as row field, Product as column field and Sales as value field before running
 * the form. The field names passed to the engine are the column names that CreateSales defines.
 */
using System;
using System.Data;
using System.Windows.Forms;
using C1.PivotEngine;
using C1.Win.FlexPivot;

namespace FlexPivotExample
{
    /// <summary>
    /// A form with a FlexPivotPage bound to a small sales table: Sales by Region (rows) and
    /// Product (columns).
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(CreateForm());
        }

        internal static Form CreateForm()
        {
            var form = new Form { Text = "FlexPivot example", Width = 1000, Height = 640 };
            var page = new FlexPivotPage { Dock = DockStyle.Fill };
            form.Controls.Add(page);
            page.DataSource = CreateSales();

            C1PivotEngine engine = page.PivotEngine;
            // BeginUpdate and EndUpdate bracket the three field additions, so the pivot is
            // recomputed once at EndUpdate rather than after each field is added.
            engine.BeginUpdate();
            engine.RowFields.Add("Region");
            engine.ColumnFields.Add("Product");
            engine.ValueFields.Add("Sales");
            engine.EndUpdate();
            return form;
        }

        // 20 sales: 3 regions, 3 products, the first months of 2024
        static DataTable CreateSales()
        {
            var table = new DataTable("Sales");
            table.Columns.Add("Region", typeof(string));
            table.Columns.Add("Product", typeof(string));
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add("Sales", typeof(double));
            string[] regions = { "East", "North", "West" };
            string[] products = { "Apples", "Pears", "Plums" };
            for (int i = 0; i < 20; i++)
            {
                // Row i takes its region from i % 3 and its product from i / 3 % 3, and its sales
                // from 100 + 25 * (i % 5), so sales stay between 100 and 200; for example, i = 7
                // gives North, Plums, April 8 and 150.
                table.Rows.Add(regions[i % 3], products[i / 3 % 3], new DateTime(2024, 1 + i % 4, 1 + i), 100 + 25 * (i % 5));
            }
            return table;
        }
    }
}
