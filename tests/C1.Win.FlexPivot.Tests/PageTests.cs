using System.Data;
using System.Windows.Forms;
using Xunit;

namespace C1.Win.FlexPivot.Tests
{
    public class PageTests
    {
        [Fact]
        public void DataSourceBindsRawDataGridOfBothPages()
        {
            TestData.Ui(() =>
            {
                var table = TestData.Sales();
                foreach (Control page in new Control[] { new FlexPivotPage(), new C1FlexPivotPage() })
                {
                    var grid = page is FlexPivotPage ? ((FlexPivotPage)page).RawDataGrid : ((C1FlexPivotPage)page).RawDataGrid;
                    if (page is FlexPivotPage) ((FlexPivotPage)page).DataSource = table; else ((C1FlexPivotPage)page).DataSource = table;
                    Assert.Equal(table.Rows.Count, grid.Rows.Count - grid.Rows.Fixed);
                    Assert.Equal(table.Columns.Count, grid.Cols.Count - grid.Cols.Fixed);
                    Assert.Equal("Region", grid.Cols[grid.Cols.Fixed].Name);
                    Assert.Equal(table.Rows[3]["Sales"], grid[grid.Rows.Fixed + 3, grid.Cols.Fixed + 3]);
                    page.Dispose();
                }
            });
        }
    }
}
