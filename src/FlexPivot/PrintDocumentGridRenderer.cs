/*
 * Prints a C1FlexGrid across pages by splitting it into bands of rows and columns and drawing each
 * cell range as a metafile image. PrintPage is called once per page. On the first call it works
 * out a zoom factor and the row and column break lists, and these stay fixed until Reset clears
 * them. Pages walk down every row band of one column band before moving to the next column band.
 * Each image is scaled back by the zoom to fit the margin bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Drawing.Printing;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util.BaseControls;

namespace C1.Win.FlexPivot 
{
	// helper class for printing without using C1PrintDocument at runtime
	internal class PrintDocumentGridRenderer
	{
		C1.Win.C1FlexGrid.C1FlexGrid _flex;
		PrintGridFlags _options;
		/// <summary>
		/// Each entry is the index of the last row in a page band. Bands start after the fixed and
		/// frozen rows.
		/// </summary>
		List<int> _rowBreaks = new List<int>();
		List<int> _colBreaks = new List<int>();
		int _currentPage;
		int _firstY;
		double _zoom;

		public PrintDocumentGridRenderer(C1.Win.C1FlexGrid.C1FlexGrid flex)
		{
			_flex = flex;
		}

		public PrintGridFlags Options
		{
			get { return _options; }
			set { _options = value; }
		}
		public int CurrentPage
		{
			get { return _currentPage; }
		}
		public int PageCount
		{
			// Pages are row bands times column bands, so 3 row bands and 2 column bands give 6.
			// Max keeps the count at 1 or more before Setup has run.
			get { return Math.Max(1, _rowBreaks.Count * _colBreaks.Count); }
		}
		public int FirstPageY
		{
			get { return _firstY; }
			set { _firstY = value; }
		}
		
		public void Reset()
		{
			// Setup runs only when _currentPage is 0, so Reset is needed before printing again.
			_currentPage = _firstY = 0;
			_rowBreaks.Clear();
			_colBreaks.Clear();
		}
		public void PrintPage(PrintPageEventArgs e)
		{
			// setup page breaks
			if (_currentPage == 0)
			{
				Setup(e);
			}

			// print current page
			Image img = GetCurrentPageImage(e);
			if (img != null)
			{
				Rectangle r = GetRenderRectangle(e, img);
				e.Graphics.DrawImage(img, r);
				img.Dispose();
			}

			// advance to next page
			_currentPage++;
		}

		void Setup(PrintPageEventArgs e)
		{
			GetZoom(e);
			GetPageBreaks(e);
		}
		void GetZoom(PrintPageEventArgs e)
		{
			Rectangle rcMargins = e.MarginBounds;
			if (_firstY > 0)
			{
				// With FirstPageY set, only the space from that offset to the bottom margin counts
				// when fitting.
				rcMargins.Height = rcMargins.Bottom - _firstY;
			}

			_zoom = 1;

			// sanity
			int c = _flex.Cols.Count;
			int r = _flex.Rows.Count;
			if (c == 0 || r == 0)
				return;

			// calculate zoom
			if ((_options & PrintGridFlags.ZoomToFit) != 0) {
				double width = _flex.Cols[c - 1].Right;
				double height = _flex.Rows[r - 1].Bottom;
				// A 1600x900 grid in 800x1000 margins gives max(2, 0.9) = 2. Only values above 1
				// are kept, so the grid is never enlarged.
				double zoom = Math.Max(width / rcMargins.Width, height / rcMargins.Height);
				if (zoom > 1)
				{
					_zoom = zoom;
					return;
				}
			} 
			else if ((_options & PrintGridFlags.FitToPageWidth) != 0) {
				double width = _flex.Cols[c - 1].Right;
				if (width > rcMargins.Width)
				{
					_zoom = width / rcMargins.Width;
				}
			}
		}
		void GetPageBreaks(PrintPageEventArgs e)
		{
			// columns
			ColumnCollection cols = _flex.Cols;
			if (cols.Count == 0)
				return;
			// Fixed and frozen columns repeat on each page, so their width is counted at the start
			// of every band.
			int cFixed = cols.Fixed + cols.Frozen;
			int width = cFixed == 0 ? 0 : cols[cFixed - 1].Right;

			// rows
			RowCollection rows = _flex.Rows;
			if (rows.Count == 0)
				return;
			int rFixed = rows.Fixed + rows.Frozen;
			int height = rFixed == 0 ? 0 : rows[rFixed - 1].Bottom;

			// page breaks
			bool breakCols = (_options & PrintGridFlags.ZoomToFit) == 0 && (_options & PrintGridFlags.FitToPageWidth) == 0;
			bool breakRows = (_options & PrintGridFlags.ZoomToFit) == 0;
			// The page size is in unzoomed grid pixels, so it can be compared directly with
			// display sizes.
			Rectangle rcZoom = GetZoomedPageSize(e);

			_rowBreaks.Clear();
			int pageStart = rFixed;
			for (int rw = rFixed; breakRows && rw < rows.Count; rw++)
			{
				int h = rcZoom.Height;
				if (_rowBreaks.Count == 0 && _firstY > 0)
				{
					// The first row band only gets the space below FirstPageY, scaled into grid
					// units.
					h = rcZoom.Bottom - (int)(_firstY * _zoom);
				}
				// The rw > pageStart test makes every band take at least one row, even one taller
				// than the page.
				if (rw > pageStart && height + rows[rw].HeightDisplay > h)
				{
					_rowBreaks.Add(rw - 1);
					pageStart = rw;
					height = (rFixed == 0 ? 0 : rows[rFixed - 1].Bottom);
				}
				height += rows[rw].HeightDisplay;
			}
			// The last band is only closed if it holds a visible row, so trailing hidden rows add
			// no blank page.
			for (int i = pageStart; i < rows.Count; i++)
			{
				if (rows[i].HeightDisplay > 0)
				{
					_rowBreaks.Add(rows.Count - 1);
					break;
				}
			}
			if (_rowBreaks.Count == 0)
			{
				_rowBreaks.Add(rows.Count - 1);
			}

			_colBreaks.Clear();
			pageStart = cFixed;
			for (int col = cFixed; breakCols && col < cols.Count; col++)
			{
				if (col > pageStart && width + cols[col].WidthDisplay > rcZoom.Width)
				{
					_colBreaks.Add(col - 1);
					pageStart = col;
					width = (cFixed == 0 ? 0 : cols[cFixed - 1].Right);
				}
				width += cols[col].WidthDisplay;
			}
			for (int i = pageStart; i < cols.Count; i++)
			{
				if (cols[i].WidthDisplay > 0)
				{
					_colBreaks.Add(cols.Count - 1);
					break;
				}
			}
			if (_colBreaks.Count == 0)
			{
				_colBreaks.Add(cols.Count - 1);
			}
		}

		Rectangle GetRenderRectangle(PrintPageEventArgs e, Image img)
		{
			Rectangle r = e.MarginBounds;
			// The image has the grid's pixel size. Dividing by the zoom maps it to page units, so
			// 1600 px at zoom 2 becomes 800.
			r.Width = (int)(img.Width / _zoom);
			r.Height = (int)(img.Height / _zoom);

			// resize if too big
			float newZoom = Math.Min((float)e.MarginBounds.Width / r.Width,
									(float)e.MarginBounds.Height / r.Height);
			if (newZoom < 1)
			{
				r.Width = (int)(r.Width * newZoom);
				r.Height = (int)(r.Height * newZoom);
			}

			// adjust for first Y
			if (_currentPage % _rowBreaks.Count == 0 && _firstY > 0)
			{
				// This applies only to the first row band of each column band.
				r.Y = _firstY;
			}

			// done
			return r;
		}
		Rectangle GetZoomedPageSize(PrintPageEventArgs e)
		{
			Rectangle r = e.MarginBounds;
			r.Width = (int)(r.Width * _zoom);
			r.Height = (int)(r.Height * _zoom);
			return r;
		}
		Image GetCurrentPageImage(PrintPageEventArgs e)
		{
			int page = _currentPage;

			CellRange rg = _flex.GetCellRange(0,0);
			// The first column band starts just after the fixed and frozen columns.
			rg.c2 = _flex.Cols.Fixed + _flex.Cols.Frozen - 1;
			for (int c = 0; c < _colBreaks.Count; c++)
			{
				rg.c1 = rg.c2 + 1;
				rg.c2 = _colBreaks[c];

				rg.r2 = _flex.Rows.Fixed + _flex.Rows.Frozen - 1;
				for (int r = 0; r < _rowBreaks.Count; r++)
				{
					rg.r1 = rg.r2 + 1;
					rg.r2 = _rowBreaks[r];

					// create image of current page
					if (page == 0)
					{
						// sanity (occurs when expanding/collapsing outline)
						rg.r1 = Math.Min(rg.r1, _flex.Rows.Count - 1);
						rg.c1 = Math.Min(rg.c1, _flex.Cols.Count - 1);

						// if allowed, resize the last column to fit page width
						if ((_options & PrintGridFlags.ExpandLastColumn) != 0)
						{
							// get page size and show grid image showing the whole column
							Rectangle rcZoom = GetZoomedPageSize(e);
							int width = _flex.Cols[rg.c2].Width;
							int availableWidth = rcZoom.Width;
							// The last column is widened to fill what is left of the page after
							// the band's other columns and the fixed columns. Its width is
							// restored in finally.
							availableWidth -= _flex.Cols[rg.c2].Left - _flex.Cols[rg.c1].Left;
							if (_flex.Cols.Fixed > 0) availableWidth -= _flex.Cols[_flex.Cols.Fixed - 1].Right;
							Image img = null;
							try
							{
								_flex.BeginUpdate();
								_flex.Cols[rg.c2].Width = availableWidth;
								img = CreateImage(rg);
							}
							finally
							{
								_flex.Cols[rg.c2].Width = width;
								_flex.EndUpdate();
							}
							return img;
						}
						else
						{
							return CreateImage(rg);
						}
					}
					// The page counts down once per band until it reaches the wanted one. Pages
					// past the end give null.
					page--;
				}
			}
			return null;
		}
		Image CreateImage(CellRange rg)
		{
			HighLightEnum hl = _flex.HighLight;
			// Selection highlighting is hidden unless HighLightSelection is set, and the previous
			// mode is put back afterwards.
			if ((_options & PrintGridFlags.HighLightSelection) == 0)
			{
				_flex.HighLight = HighLightEnum.Never;
			}
			Image img = _flex.CreateImage(rg, EmfType.EmfPlusDual);
			_flex.HighLight = hl;
			return img;
		}
	}
}
