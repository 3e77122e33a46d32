using System;
using System.Data;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C1.Win.FlexPivot.Tests
{
    /// <summary>
    /// The tests' sales table, and a single STA thread on which every test touches controls.
    /// </summary>
    internal static class TestData
    {
        public static readonly string[] Regions = { "East", "North", "West" };
        public static readonly string[] Products = { "Apples", "Pears", "Plums" };

        /// <summary>
        /// 12 sales: region i % 3, product i * 2 % 3 (wrapping by 4), sales 10 * (i + 1).
        /// </summary>
        public static DataTable Sales()
        {
            var table = new DataTable("Sales");
            table.Columns.Add("Region", typeof(string));
            table.Columns.Add("Product", typeof(string));
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add("Sales", typeof(double));
            for (int i = 0; i < 12; i++)
                table.Rows.Add(Regions[i % 3], Products[i / 4], new DateTime(2024, 1 + i % 6, 1), 10.0 * (i + 1));
            return table;
        }

        /// <summary>
        /// Sum of Sales over the rows matching a region and a product (null matches any).
        /// </summary>
        public static double Sum(DataTable table, string region, string product)
        {
            double sum = 0;
            foreach (DataRow row in table.Rows)
            {
                if ((region == null || (string)row["Region"] == region) && (product == null || (string)row["Product"] == product))
                    sum += (double)row["Sales"];
            }
            return sum;
        }

        private static Thread s_thread;
        private static readonly System.Collections.Concurrent.BlockingCollection<Action> s_queue = new System.Collections.Concurrent.BlockingCollection<Action>();

        /// <summary>
        /// Runs an action on the tests' UI thread and rethrows what it throws.
        /// </summary>
        public static void Ui(Action action)
        {
            lock (s_queue)
            {
                if (s_thread == null)
                {
                    s_thread = new Thread(() => { foreach (Action a in s_queue.GetConsumingEnumerable()) a(); });
                    s_thread.IsBackground = true;
                    s_thread.SetApartmentState(ApartmentState.STA);
                    s_thread.Start();
                }
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                s_queue.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new Exception(error.Message, error);
        }
    }
}
