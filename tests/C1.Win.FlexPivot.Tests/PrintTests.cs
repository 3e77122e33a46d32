/*
 * Tests the pivot print document by building a page whose engine has Region rows, Product columns
 * and Sales values, printing it through a preview controller, and comparing pixel bands of the
 * page images that come back. Header tokens are checked without reading any text: the same
 * document prints the expected header as a literal string, and the two top-margin bands must match
 * byte for byte. Page counts test how the grid, chart and raw data are split across pages for
 * given margins and grid flags. Other tests cover the options dialog, XML round trips of the print
 * settings, and a document with nothing bound to it. Every test body runs through TestData.Ui on
 * one shared STA thread.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using C1.PivotEngine;
using C1.Win.C1FlexGrid;
using C1.Win.FlexPivot.Localization;
using Xunit;

namespace C1.Win.FlexPivot.Tests
{
    public class PrintTests
    {
        // a page bound to the sales table: Sales by Region (rows) and Product (columns)
        static T NewPage<T>(DataTable table) where T : Control, new()
        {
            var page = new T { Size = new Size(900, 600) };
            var fp = page as FlexPivotPage;
            var c1 = page as C1FlexPivotPage;
            // T must be FlexPivotPage or C1FlexPivotPage, because the two casts cover only those
            // types. The data source and the engine are reached through whichever cast succeeded.
            if (fp != null) fp.DataSource = table; else c1.DataSource = table;
            C1PivotEngine engine = fp != null ? fp.PivotEngine : c1.PivotEngine;
            // The three field additions are grouped between BeginUpdate and EndUpdate, so the
            // engine takes Region, Product and Sales together as a single change.
            engine.BeginUpdate();
            engine.RowFields.Add("Region");
            engine.ColumnFields.Add("Product");
            engine.ValueFields.Add("Sales");
            engine.EndUpdate();
            return page;
        }

        static C1FlexPivotPrintDocument DocOf(Control page)
        {
            // This has the same precondition as NewPage: the page is one of the two page types,
            // and the other branch's cast throws for anything else.
            return page is FlexPivotPage ? ((FlexPivotPage)page).Document : ((C1FlexPivotPage)page).Document;
        }

        // prints through a preview controller and returns the page images
        static Bitmap[] Preview(PrintDocument doc)
        {
            // PreviewPrintController renders each printed page to an image instead of sending it
            // to a printer. GetPreviewPageInfo then yields one entry per page, in print order.
            var pc = new PreviewPrintController();
            doc.PrintController = pc;
            doc.Print();
            // Each entry's Image is cast to Bitmap, so the array length is the number of pages the
            // document printed.
            return pc.GetPreviewPageInfo().Select(p => (Bitmap)p.Image).ToArray();
        }

        // the pixels of a horizontal band of a page image
        static byte[] Band(Bitmap img, int top, int height)
        {
            // Cloning to 24bpp gives three bytes per pixel whatever the source format, so bands
            // taken from different previews can be compared byte for byte. The rectangle must lie
            // inside the image, or Clone throws.
            using (var band = img.Clone(new Rectangle(0, top, img.Width, height), PixelFormat.Format24bppRgb))
            {
                var data = band.LockBits(new Rectangle(0, 0, band.Width, band.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                // A row is Width * 3 bytes, but Stride is padded to a multiple of 4. For example,
                // a width of 827 gives a row of 2481 bytes and a stride of 2484. Copying each scan
                // line on its own leaves the padding out, so only pixel bytes are compared.
                int row = band.Width * 3;
                var bytes = new byte[row * band.Height];
                for (int y = 0; y < band.Height; y++)
                    System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, bytes, y * row, row);
                band.UnlockBits(data);
                return bytes;
            }
        }

        static bool Blank(Bitmap img, int top, int height)
        {
            // A band counts as blank only when every channel of every pixel is 255, that is, pure
            // white.
            return Band(img, top, height).All(b => b == 255);
        }

        // the header band of page 'index' printed with a literal header text
        static byte[] LiteralHeader(C1FlexPivotPrintDocument doc, string text, int index)
        {
            // HeaderText is put back after the preview, so the caller's document is left as it
            // was. Only the top-margin band of the chosen page is returned.
            string saved = doc.HeaderText;
            doc.HeaderText = text;
            var pages = Preview(doc);
            doc.HeaderText = saved;
            return Band(pages[index], 0, doc.DefaultPageSettings.Margins.Top);
        }

        [Fact]
        public void PreviewOfBothPagesPrintsGridChartAndRawDataWithHeaderTokensReplaced()
        {
            TestData.Ui(() =>
            {
                var table = TestData.Sales();
                // Both page kinds are built on the same table and go through identical checks.
                foreach (Control page in new Control[] { NewPage<FlexPivotPage>(table), NewPage<C1FlexPivotPage>(table) })
                {
                    var doc = DocOf(page);
                    Assert.Equal(2, Preview(doc).Length); // the grid, then the chart
                    doc.ShowRawData = true;
                    doc.DocumentName = "Q1";
                    // Tabs split the header into three parts. The test expects ViewTitle to become
                    // "Sales by Region and Product", DocName the DocumentName, Date today's short
                    // date, UserName Environment.UserName, Page the page number, and both item
                    // counts 12, since all 12 rows pass with no filter.
                    doc.HeaderText = "&[ViewTitle]\t&[DocName] &[Date] &[UserName]\tPage &[Page]: &[FilteredItemCount]/&[ItemCount]";
                    doc.FooterText = "&[Page]";
                    doc.FooterSeparator = true;
                    var pages = Preview(doc);
                    // Turning on ShowRawData adds a third page after the grid and the chart.
                    Assert.Equal(3, pages.Length);
                    int top = doc.DefaultPageSettings.Margins.Top;
                    string fixedPart = "Sales by Region and Product\tQ1 " + DateTime.Today.ToShortDateString() + " " + Environment.UserName + "\tPage ";
                    for (int i = 0; i < pages.Length; i++)
                    {
                        // Page i is compared against the literal header for that page. For
                        // example, the second page must match a render of fixedPart + "2: 12/12".
                        // LiteralHeader runs a fresh preview on each call.
                        Assert.Equal(LiteralHeader(doc, fixedPart + (i + 1) + ": 12/12", i), Band(pages[i], 0, top));
                        // Starting 5 pixels below the top margin, the next 100 pixel rows must
                        // contain at least one non-white pixel.
                        Assert.False(Blank(pages[i], top + 5, 100)); // the content under the header
                    }
                    // Different page numbers must produce different header pixels, which shows the
                    // band comparison is not trivially equal.
                    Assert.NotEqual(Band(pages[0], 0, top), Band(pages[1], 0, top));
                    page.Dispose();
                }
            });
        }

        [Fact]
        public void DocumentAlonePagesGridByItsFlagsAndSizesTheChart()
        {
            TestData.Ui(() =>
            {
                var page = NewPage<FlexPivotPage>(TestData.Sales());
                // This document is wired straight to the page's grid, chart and raw-data grid.
                // ShowChart is false, so only grid pages are counted at first.
                var doc = new C1FlexPivotPrintDocument { FlexPivotGrid = page.FlexPivotGrid, FlexPivotChart = page.FlexPivotChart, RawDataGrid = page.RawDataGrid, ShowChart = false };
                var grid = page.FlexPivotGrid;
                // width is the right edge of the last column, which is the full width of the grid.
                int width = grid.Cols[grid.Cols.Count - 1].Right;
                // a margin area as wide as the fixed column plus one more: one column per strip
                int strip = grid.Cols[grid.Cols.Fixed].Right + 5;
                // The test treats the page as 827 by 1169. A right margin of 827 - 100 - strip
                // leaves a margin area exactly strip wide.
                doc.DefaultPageSettings.Margins = new Margins(100, 827 - 100 - strip, 100, 100);
                doc.GridOptions = PrintGridFlags.None;
                // With no flags, the grid is split into strips that each hold the fixed column
                // plus one data column. The page count therefore equals the number of non-fixed
                // columns.
                Assert.Equal(grid.Cols.Count - grid.Cols.Fixed, Preview(doc).Length);
                doc.GridOptions = PrintGridFlags.FitToPageWidth;
                // FitToPageWidth scales the grid onto a single page. The following assert confirms
                // the grid really was wider than one strip.
                Assert.Equal(1, Preview(doc).Length);
                Assert.True(width > strip);

                // the raw data follows the grid on pages of its own, 4 rows a page under the headers
                var raw = page.RawDataGrid;
                // height ends 5 pixels below the fourth data row, since that row's index is Fixed
                // + 3. The bottom margin then leaves a margin area exactly height tall.
                int height = raw.Rows[raw.Rows.Fixed + 3].Bottom + 5;
                doc.DefaultPageSettings.Margins = new Margins(100, 100, 100, 1169 - 100 - height);
                doc.ShowRawData = true;
                // GridOptions is still FitToPageWidth, so the grid takes one page. The 12 raw rows
                // at 4 per page add 3 more, for 4 pages in total.
                Assert.Equal(1 + 12 / 4, Preview(doc).Length);

                // the chart fills the margin area, or keeps its own aspect at the top
                doc.DefaultPageSettings.Margins = new Margins(100, 100, 100, 100);
                doc.ShowGrid = doc.ShowRawData = false;
                doc.ShowChart = true;
                var filled = Preview(doc);
                Assert.Equal(1, filled.Length);
                // The band examined is the 40 pixel rows just above the bottom margin, from 1029
                // to 1069.
                Assert.False(Blank(filled[0], 1169 - 100 - 40, 40));
                doc.ChartFillsPage = false;
                var kept = Preview(doc)[0];
                // With ChartFillsPage false, the chart keeps its own aspect ratio at the top. The
                // band at the top of the margin area has content, while the bottom band stays
                // white.
                Assert.True(Blank(kept, 1169 - 100 - 40, 40));
                Assert.False(Blank(kept, 100, 40));
                page.Dispose();
            });
        }

        // records the margin area of each page it prints
        class ProbeDocument : C1FlexPivotPrintDocument
        {
            /// <summary>
            /// One entry is added per printed page, holding that page's MarginBounds. The list is
            /// cleared in OnBeginPrint, so after a preview index 0 is that print's first page.
            /// </summary>
            public readonly System.Collections.Generic.List<Rectangle> Margins = new System.Collections.Generic.List<Rectangle>();
            protected override void OnBeginPrint(PrintEventArgs e) { Margins.Clear(); base.OnBeginPrint(e); }
            protected override void OnPrintPage(PrintPageEventArgs e) { Margins.Add(e.MarginBounds); base.OnPrintPage(e); }
        }

        // a theme that records the control tree handed to it
        class TreeTheme
        {
            public Control Root;
            /// <summary>
            /// TreeTheme implements no interface, so the dialog's ApplyTheme has to reach this
            /// method by its name and signature for the root assertion to pass.
            /// </summary>
            public void ApplyThemeToControlTree(Control root, Predicate<Control> filter) { Root = root; }
        }

        [Fact]
        public void OptionsOkChangesTheNextPrintAndCancelDoesNot()
        {
            TestData.Ui(() =>
            {
                var page = NewPage<FlexPivotPage>(TestData.Sales());
                var doc = new ProbeDocument { FlexPivotGrid = page.FlexPivotGrid, FlexPivotChart = page.FlexPivotChart, RawDataGrid = page.RawDataGrid };
                using (var dlg = new PrintDocumentOptions())
                {
                    dlg.Document = doc;
                    // A null theme must be accepted without throwing.
                    dlg.ApplyTheme(null);
                    var theme = new TreeTheme();
                    dlg.ApplyTheme(theme);
                    Assert.Same(dlg, theme.Root);
                    var controls = dlg.Controls.Cast<Control>().ToList();
                    // The header combo box is located by its text, which still shows the
                    // document's current header, Strings.DefaultHeader.
                    var header = (ComboBox)controls.First(c => c is ComboBox && c.Text == Strings.DefaultHeader);
                    Assert.Contains(Strings.PresetConfidential, header.Items.Cast<string>());
                    header.Text = Strings.PresetPageNo;
                    ((CheckBox)controls.First(c => c.Text == "Print chart")).Checked = false;
                    ((CheckBox)controls.First(c => c.Text == "Print raw data")).Checked = true;
                    ((CheckBox)controls.First(c => c.Text == "Landscape")).Checked = true;
                    // The first NumericUpDown in control order is taken to be the left margin.
                    controls.OfType<NumericUpDown>().First().Value = 50; // left margin

                    // not applied (Cancel): the next print is as before
                    var pages = Preview(doc);
                    Assert.Equal(2, pages.Length);
                    // Until Apply is called, the document keeps its default 100 margins. That
                    // gives a margin area of 827 - 200 by 1169 - 200, which is 627 by 969.
                    Assert.Equal(new Rectangle(100, 100, 627, 969), doc.Margins[0]);
                    Assert.Equal(Strings.DefaultHeader, doc.HeaderText);

                    // Apply copies the dialog's values into the document, just before the using
                    // block disposes the dialog.
                    dlg.Apply(); // OK
                }
                var after = Preview(doc);
                // The chart is now off and the raw data is on, so the print is again two pages.
                Assert.Equal(2, after.Length); // the grid, then the raw data
                // Margins[1] is the raw-data page. Its X equals the new left margin.
                Assert.Equal(50, doc.Margins[1].X);
                Assert.True(doc.Margins[1].Width > doc.Margins[1].Height); // landscape
                Assert.Equal(Strings.PresetPageNo, doc.HeaderText);
                Assert.True(doc.ShowRawData && !doc.ShowChart && doc.DefaultPageSettings.Landscape);
                page.Dispose();
            });
        }

        [Fact]
        public void SettingsRoundTripThroughXmlAndThePageView()
        {
            TestData.Ui(() =>
            {
                var table = TestData.Sales();
                var source = NewPage<FlexPivotPage>(table);
                // The source document is changed on text, separator, font, grid-flag, chart,
                // raw-data and page settings, so the round trip covers each kind of value.
                var doc = source.Document;
                doc.HeaderText = "Left\t&[Date]\tPage &[Page]";
                doc.FooterText = "&[UserName]";
                doc.HeaderSeparator = false;
                doc.FooterSeparator = true;
                doc.HeaderFont = new Font("Arial", 12.5f, FontStyle.Bold | FontStyle.Italic);
                doc.ShowGrid = false;
                doc.GridOptions = PrintGridFlags.ZoomToFit | PrintGridFlags.ExpandLastColumn;
                doc.ShowChart = false;
                doc.ChartFillsPage = false;
                doc.ShowRawData = true;
                doc.RawDataOptions = PrintGridFlags.None;
                doc.DefaultPageSettings.Landscape = true;
                doc.DefaultPageSettings.Margins = new Margins(10, 20, 30, 40);

                var target = NewPage<FlexPivotPage>(table);
                // Assigning ViewDefinition from one page to another carries the print settings
                // along, as the XML comparison that follows requires.
                target.ViewDefinition = source.ViewDefinition;
                var copy = target.Document;
                Assert.Equal(Xml(doc), Xml(copy));
                Assert.Equal(doc.HeaderText, copy.HeaderText);
                Assert.Equal(new Font("Arial", 12.5f, FontStyle.Bold | FontStyle.Italic), copy.HeaderFont);
                Assert.Equal(PrintGridFlags.ZoomToFit | PrintGridFlags.ExpandLastColumn, copy.GridOptions);
                Assert.True(copy.FooterSeparator && !copy.HeaderSeparator && copy.ShowRawData && !copy.ShowGrid && !copy.ChartFillsPage);
                Assert.True(copy.DefaultPageSettings.Landscape);
                Assert.Equal(new Margins(10, 20, 30, 40), copy.DefaultPageSettings.Margins);

                // and through a file
                string path = Path.Combine(Path.GetTempPath(), "PrintTests.xml");
                doc.WriteXml(path);
                var loaded = new C1FlexPivotPrintDocument();
                // The file is held open for reading while ReadXml reads the same path, so ReadXml
                // must open it without demanding exclusive access.
                using (File.OpenRead(path))
                    loaded.ReadXml(path);
                File.Delete(path);
                Assert.Equal(Xml(doc), Xml(loaded));
                source.Dispose();
                target.Dispose();
            });
        }

        static string Xml(C1FlexPivotPrintDocument doc)
        {
            // The document is written to a string, so two documents can be compared as plain text.
            var sw = new StringWriter();
            using (var xw = XmlWriter.Create(sw))
                doc.WriteXml(xw);
            return sw.ToString();
        }

        [Fact]
        public void DocumentWithNothingToPrintGivesOneHeaderPage()
        {
            TestData.Ui(() =>
            {
                var doc = new C1FlexPivotPrintDocument();
                // Only tabs split the header into parts, so the "|" stays inside the first part as
                // written.
                doc.HeaderText = "&[ViewTitle]|&[ItemCount]\t&[DocName]\tPage &[Page]";
                var pages = Preview(doc);
                Assert.Single(pages);
                int top = doc.DefaultPageSettings.Margins.Top;
                // with no engine the view title is empty and the item count stays as written
                Assert.Equal(LiteralHeader(doc, "|&[ItemCount]\t" + Strings.DefaultDocumentName + "\tPage 1", 0), Band(pages[0], 0, top));
                Assert.False(Blank(pages[0], 0, top));
                // The band runs from 5 pixels below the top margin to 5 pixels above the bottom
                // one, and it must be entirely white.
                Assert.True(Blank(pages[0], top + 5, 1169 - 2 * top - 10));
                // a second print starts again at page 1
                Assert.Equal(Band(pages[0], 0, top), Band(Preview(doc)[0], 0, top));
            });
        }
    }
}
