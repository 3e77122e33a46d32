// Stand-in for the outside grid control that C1.Win.FlexPivot uses, written from its callers:
// Aggregate over the selection, clipboard copy and SaveGrid (tab/comma text and .xlsx).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace C1.Win.C1FlexGrid
{
    public partial class C1FlexGrid
    {
        /// <summary>Aggregates the numeric values of the visible cells in the selection (0 when none).</summary>
        public double Aggregate(AggregateEnum function)
        {
            CellRange rg = _sel.Normalized();
            if (!rg.IsValid) return 0;
            double sum = 0, min = double.MaxValue, max = double.MinValue;
            int count = 0;
            for (int r = rg.TopRow; r <= rg.BottomRow; r++)
            {
                if (!_rows[r].Visible) continue;
                for (int c = rg.LeftCol; c <= rg.RightCol; c++)
                {
                    if (!_cols[c].Visible) continue;
                    double d;
                    if (!TryNumber(GetData(r, c), out d)) continue;
                    sum += d;
                    min = Math.Min(min, d);
                    max = Math.Max(max, d);
                    count++;
                }
            }
            switch (function)
            {
                case AggregateEnum.Sum: return sum;
                case AggregateEnum.Count: return count;
                case AggregateEnum.Average: return count == 0 ? 0 : sum / count;
                case AggregateEnum.Max: return count == 0 ? 0 : max;
                case AggregateEnum.Min: return count == 0 ? 0 : min;
                default: return 0;
            }
        }

        private static bool TryNumber(object value, out double d)
        {
            d = 0;
            if (value == null || value is string || value is bool || value is char || value is DateTime || value is DBNull) return false;
            IConvertible cv = value as IConvertible;
            if (cv == null) return false;
            try
            {
                d = cv.ToDouble(CultureInfo.InvariantCulture);
                return !double.IsNaN(d);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Copies the selection to the clipboard as tab-delimited text (headers as ClipboardCopyMode says).</summary>
        public void Copy()
        {
            string text = GetClipString();
            if (string.IsNullOrEmpty(text)) return;
            try
            {
                Clipboard.SetText(text);
            }
            catch (ExternalException)
            {
            }
        }

        /// <summary>The text Copy puts on the clipboard.</summary>
        public string GetClipString()
        {
            CellRange rg = _sel.Normalized();
            if (!rg.IsValid) return string.Empty;
            bool colHeaders = ClipboardCopyMode == ClipboardCopyModeEnum.DataAndAllHeaders || ClipboardCopyMode == ClipboardCopyModeEnum.DataAndColumnHeaders;
            bool rowHeaders = ClipboardCopyMode == ClipboardCopyModeEnum.DataAndAllHeaders || ClipboardCopyMode == ClipboardCopyModeEnum.DataAndRowHeaders;
            var rows = new List<int>();
            var cols = new List<int>();
            if (colHeaders) for (int r = 0; r < Math.Min(_rows.Fixed, rg.TopRow); r++) rows.Add(r);
            for (int r = rg.TopRow; r <= rg.BottomRow; r++) rows.Add(r);
            if (rowHeaders) for (int c = 0; c < Math.Min(_cols.Fixed, rg.LeftCol); c++) cols.Add(c);
            for (int c = rg.LeftCol; c <= rg.RightCol; c++) cols.Add(c);
            StringBuilder sb = new StringBuilder();
            foreach (int r in rows)
            {
                if (!_rows[r].Visible) continue;
                bool first = true;
                foreach (int c in cols)
                {
                    if (!_cols[c].Visible) continue;
                    if (!first) sb.Append('\t');
                    first = false;
                    sb.Append(GetDataDisplay(r, c).Replace('\t', ' ').Replace("\r", string.Empty).Replace('\n', ' '));
                }
                sb.Append("\r\n");
            }
            return sb.ToString();
        }

        /// <summary>Saves the grid as tab or comma delimited text, or as an .xlsx workbook (even for a .xls name).</summary>
        public void SaveGrid(string fileName, FileFormatEnum format, FileFlags flags, Encoding encoding)
        {
            bool includeFixed = (flags & FileFlags.IncludeFixed) != 0;
            bool visibleOnly = (flags & FileFlags.VisibleOnly) != 0;
            var rows = new List<int>();
            var cols = new List<int>();
            for (int r = includeFixed ? 0 : _rows.Fixed; r < _rows.Count; r++) if (!visibleOnly || _rows[r].Visible) rows.Add(r);
            for (int c = includeFixed ? 0 : _cols.Fixed; c < _cols.Count; c++) if (!visibleOnly || _cols[c].Visible) cols.Add(c);
            if (format == FileFormatEnum.Excel)
            {
                SaveExcel(fileName, rows, cols, (flags & FileFlags.SaveMergedRanges) != 0);
                return;
            }
            char sep = format == FileFormatEnum.TextTab ? '\t' : ',';
            using (StreamWriter w = new StreamWriter(fileName, false, encoding ?? Encoding.UTF8))
            {
                foreach (int r in rows)
                {
                    w.WriteLine(string.Join(sep.ToString(), cols.Select(c => Quote(GetDataDisplay(r, c), sep))));
                }
            }
        }

        private static string Quote(string s, char sep)
        {
            if (sep == '\t')
            {
                return s.Replace('\t', ' ').Replace("\r", string.Empty).Replace('\n', ' ');
            }
            if (s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + s.Replace("\"", "\"\"") + "\"";
            }
            return s;
        }

        private void SaveExcel(string fileName, List<int> rows, List<int> cols, bool merge)
        {
            if (File.Exists(fileName)) File.Delete(fileName);
            using (SpreadsheetDocument doc = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart wb = doc.AddWorkbookPart();
                wb.Workbook = new Workbook();
                WorksheetPart ws = wb.AddNewPart<WorksheetPart>();
                var sheetData = new SheetData();
                var columns = new Columns();
                for (int i = 0; i < cols.Count; i++)
                {
                    double chars = Math.Max(1, _cols[cols[i]].WidthDisplay / 7.0);
                    columns.Append(new DocumentFormat.OpenXml.Spreadsheet.Column
                    {
                        Min = (uint)(i + 1),
                        Max = (uint)(i + 1),
                        Width = chars,
                        CustomWidth = true,
                        Hidden = _cols[cols[i]].Visible ? null : (BooleanValue)true,
                    });
                }
                for (int i = 0; i < rows.Count; i++)
                {
                    int r = rows[i];
                    var xr = new DocumentFormat.OpenXml.Spreadsheet.Row { RowIndex = (uint)(i + 1) };
                    if (!_rows[r].Visible) xr.Hidden = true;
                    for (int j = 0; j < cols.Count; j++)
                    {
                        int c = cols[j];
                        object v = GetData(r, c);
                        if (v == null || v is DBNull) continue;
                        var cell = new Cell { CellReference = CellName(i, j) };
                        double d;
                        if (r >= _rows.Fixed && c >= _cols.Fixed && TryNumber(v, out d) && !double.IsInfinity(d))
                        {
                            cell.DataType = CellValues.Number;
                            cell.CellValue = new CellValue(d.ToString("R", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            string text = GetDataDisplay(r, c);
                            if (text.Length == 0) continue;
                            cell.DataType = CellValues.InlineString;
                            cell.InlineString = new InlineString(new Text(text) { Space = SpaceProcessingModeValues.Preserve });
                        }
                        xr.Append(cell);
                    }
                    sheetData.Append(xr);
                }
                var worksheet = new Worksheet();
                if (cols.Count > 0) worksheet.Append(columns);
                worksheet.Append(sheetData);
                if (merge)
                {
                    var mergeCells = new MergeCells();
                    foreach (CellRange mr in _mergedRanges)
                    {
                        int top = rows.IndexOf(mr.TopRow), bottom = rows.IndexOf(mr.BottomRow);
                        int left = cols.IndexOf(mr.LeftCol), right = cols.IndexOf(mr.RightCol);
                        if (top < 0 || bottom < 0 || left < 0 || right < 0 || (top == bottom && left == right)) continue;
                        mergeCells.Append(new MergeCell { Reference = CellName(top, left) + ":" + CellName(bottom, right) });
                    }
                    if (mergeCells.HasChildren) worksheet.Append(mergeCells);
                }
                ws.Worksheet = worksheet;
                Sheets sheets = wb.Workbook.AppendChild(new Sheets());
                sheets.Append(new Sheet { Id = wb.GetIdOfPart(ws), SheetId = 1, Name = "Sheet1" });
                wb.Workbook.Save();
            }
        }

        private static string CellName(int row, int col)
        {
            string letters = string.Empty;
            for (int n = col + 1; n > 0; n = (n - 1) / 26)
            {
                letters = (char)('A' + (n - 1) % 26) + letters;
            }
            return letters + (row + 1).ToString(CultureInfo.InvariantCulture);
        }
    }
}
