/*
 * Shows a pivot table built by a FlexPivot panel's pivot engine as a FlexGrid and keeps the grid
 * in step with that engine. Assigning DataSource binds the grid to the panel's default view and
 * subscribes to its Updating and Updated events. Updating saves the scroll position and selection
 * and suspends painting. Updated rebuilds the header captions, styles and merged header ranges,
 * then restores the view. Merged header ranges carry expanded or collapsed glyph images, which
 * mouse clicks and the public expand/collapse methods read to show or hide groups. Owner drawing
 * adds conditional cell styles and KPI icons, and a context menu built at construction offers
 * copy, a detail dialog and field settings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;
using C1.Win.C1Command;
using C1.Win.C1FlexGrid;
using C1.PivotEngine;
using C1.Win.C1Input;
using C1.DataEngine;
using System.Security.Cryptography;
using C1.Util.Licensing;
using System.Collections.Generic;
using C1.Win.FlexPivot.Design;
using C1.Win.FlexPivot.Localization;
using VisualStyle = C1.Win.C1FlexGrid.VisualStyle;


namespace C1.Win.FlexPivot
{
    /// <summary>Specialized <b>FlexGrid</b> control optimized to visualize pivot table.</summary>
    [ToolboxBitmap(typeof(C1FlexPivotGrid), "C1FlexPivotGrid.png")]
    [DefaultProperty("DataSource")]
    [Designer(typeof(C1FlexPivotControlDesigner))]
    [C1Description("C1FlexPivotGrid", "Represents a custom grid control for visualizing FlexPivot data.")]
    [System.ComponentModel.LicenseProvider]
    public class C1FlexPivotGrid : C1.Win.C1FlexGrid.C1FlexGrid
    {
        /// <summary>
        /// The panel whose PivotEngine supplies all pivot data; while it is null most handlers
        /// below return early and the grid acts as a plain FlexGrid.
        /// </summary>
        private C1FlexPivotPanel _fpPanel;
        private bool _showDetailOnRightClick;
        /// <summary>
        /// Scroll position and selection are captured in _pivot_Updating and restored in
        /// _pivot_Updated, so a pivot refresh does not move the user's view.
        /// </summary>
        private Point _scrollPosition;

        private CellRange _selection;

        /// <summary>
        /// Created by CreateSubtotalStyles: _styleTot is merged into total rows, _styleColHdr into
        /// ordinary value-column headers, and _styleColHdrTot (based on _styleColHdr) into total
        /// columns.
        /// </summary>
        private CellStyle _styleTot;
        private CellStyle _styleColHdr;
        private CellStyle _styleColHdrTot;

        /// <summary>
        /// Taken from the base glyphs at construction and later compared by reference to tell a
        /// collapsed range from an expanded one, so these exact instances must be used wherever a
        /// range image is set.
        /// </summary>
        private Image _imgExpanded;
        private Image _imgCollapsed;

        /// <summary>
        /// Last theme passed to ThemeChanged; the detail dialog applies it to its own controls.
        /// </summary>
        private object _theme;

        /// <summary>
        /// Written into every header cell before captions are filled in, and used as the text of
        /// KPI cells so only the icon shows.
        /// </summary>
        private const string EMPTYCELL = " ";

        private bool _collapsibleSubtotals = true;

        /// <summary>
        /// User-set colors and the colors the current theme last supplied; ThemeChanged compares
        /// the two to decide whether the visible color came from the theme or from the user.
        /// </summary>
        private Color _subTotalBackground = Color.Empty;
        private Color _subTotalForeground = Color.Empty;
        private Color _themeSubtotalBackground = Color.Empty;
        private Color _themeSubtotalForeground = Color.Empty;

        /// <summary>
        /// One CellStyle per conditional PivotFieldStyle, reused by every owner-drawn cell; cleared
        /// on each pivot update.
        /// </summary>
        private Dictionary<PivotFieldStyle, CellStyle> _conditionalCellStyles =
            new Dictionary<PivotFieldStyle, CellStyle>();
        /// <summary>
        /// Per pivot column tally of non-total values, used for min and max in percentage
        /// conditions; cleared on each pivot update because the pivot table's columns change.
        /// </summary>
        private Dictionary<DataColumn, C1.PivotEngine.Internal.PivotTally> _conditionalRanges =
            new Dictionary<DataColumn, C1.PivotEngine.Internal.PivotTally>();
        /// <summary>
        /// Name of the resource folder the KPI icons were loaded from, and a table mapping each
        /// KpiGraphics value to its three images.
        /// </summary>
        string _kpiTheme;
        Hashtable _icons;
        private C1.Win.C1Command.C1Command _cCopy;
        private C1.Win.C1Command.C1Command _cShowDetails;
        private C1.Win.C1Command.C1Command _cFieldSettings;
        private C1ContextMenu _c1ContextMenu;
        private C1CommandHolder _commandHolder;

        /// <summary>Shows the about box of the control.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowAboutBox()
        {
            ProviderInfo.ShowAboutBox(this);
        }

        /// <summary>Instantiates a new instance of the <see cref="C1FlexPivotGrid"/> class.</summary>
        public C1FlexPivotGrid()
        {
            // Loads the light icon set first; _kpiTheme is still null here, so SetKpiIcons always
            // builds the table on this call.
            SetKpiIcons("kpiLight");
            ProviderInfo.Validate(typeof(C1FlexPivotGrid), this);
           
            // Read before the sort glyphs are replaced, so these are the grid's own expand and
            // collapse images.
            _imgExpanded = Glyphs[GlyphEnum.Expanded];
            _imgCollapsed = Glyphs[GlyphEnum.Collapsed];

            Glyphs[GlyphEnum.Ascending] = Properties.Resources.Ascending;
            Glyphs[GlyphEnum.Descending] = Properties.Resources.Descending;

            // Styles must exist before VisualStyle is set below, because that setter recolors
            // _styleTot.
            CreateSubtotalStyles();

            Cols[0].Width = Cols.DefaultSizeDisplay;
            AutoResize = false;
            AllowSorting = true;
            AllowDragging = AllowDraggingEnum.None;
            AutoSearch = AutoSearchEnum.FromCursor;
            AllowEditing = false;
            AutoClipboard = true;
            VisualStyle = VisualStyle.Office2010Blue;
            ClipboardCopyMode = ClipboardCopyModeEnum.DataAndAllHeaders;// c1-37466
            // Merging applies to fixed cells only; the ranges themselves come from MergedRanges,
            // filled by MergeHeaders, and AllowMergingFixed is set to Custom after each pivot
            // update.
            AllowMerging = AllowMergingEnum.FixedOnly;
            // Owner drawing routes every cell through OnOwnerDrawCell, which is where KPI icons
            // and conditional styles are applied.
            DrawMode = DrawModeEnum.OwnerDraw;

            // ThemeChanged and OnFontChanged use _c1ContextMenu directly, so the menu is created
            // as part of construction.
            InitContextMenu();
        }

        #region Pivot-support interface

        /// <summary>Gets or sets the <see cref="C1FlexPivotPanel"/> that will supply data for the grid.</summary>
        /// <remarks>
        /// The <see cref="DataSource"/> property is where you tell the grid which <see cref="C1FlexPivotPanel"/>
        /// contains the data that you want to display on the grid. The data view will be displayed by the grid.
        /// </remarks>
        [DefaultValue((string)null)]
        public C1FlexPivotPanel DataSource
        {
            get
            {
                return _fpPanel;
            }
            set
            {
                //Detach pivot refresh events
                if (_fpPanel != null)
                {
                    base.DataSource = null;

                    _fpPanel.Updating -= _pivot_Updating;
                    _fpPanel.Updated -= _pivot_Updated;
                }

                _fpPanel = value;

                if (_fpPanel != null)
                {
                    // The grid binds to the panel's default view, so its data rows are
                    // DataRowViews over the engine's pivot table.
                    base.DataSource = _fpPanel.FlexPivotDefaultView;
                    //Attach pivot refresh events
                    _fpPanel.Updating += _pivot_Updating;
                    _fpPanel.Updated += _pivot_Updated;
                }
            }
        }

        /// <summary>Gets or sets the name of the list of data that the control is to display.</summary>
        /// <remarks>
        /// The <see cref="DataMember"/> property is where you tell the grid
        /// which data list to display from a multiple-member data source, such as a <see cref="DataSet"/>.
        /// </remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string DataMember
        {
            get { return base.DataMember; }
            set { base.DataMember = value; }
        }

        /// <summary>
        /// Returns the source records behind one data cell, or null without a panel. The row must
        /// be a data row, since its DataSource is cast to DataRowView, and the column is looked up
        /// in the pivot table by the grid column's name.
        /// </summary>
        public DataTable GetDetail(int row, int col)
        {
            if (_fpPanel != null)
            {
                C1PivotEngine pe = _fpPanel.PivotEngine;

                DataRowView drv = (DataRowView)Rows[row].DataSource;
                DataColumn dc = pe.PivotTable.Columns[Cols[col].Name];

                //Return directly if possible
                DataView dv = pe.GetDetail(drv.Row, dc) as DataView;
                // When the engine returns a DataView, a table of the rows in that view is returned.
                // Otherwise a table is built row by row from the detail items.
                if (dv != null) return dv.ToTable();

                // When the engine gives no DataView, a table built by the engine receives one row
                // per detail item, each made by GetDataRow.
                DataTable table = pe.GetDataTable(false);
                foreach (object o in pe.GetDetail(drv.Row, dc))
                {
                    table.Rows.Add(pe.GetDataRow(table, o));
                }
                return table;
            }
            return null;
        }

        /// <summary>
        /// The four public collapse and expand methods only delegate; they change nothing unless
        /// CollapsibleSubtotals is on, a panel is set, the axis has more than one field and
        /// subtotals are shown on it.
        /// </summary>
        public void CollapseAllCols()
        {
            CollapseExpandAllCols(false);
        }

        public void CollapseAllRows()
        {
            CollapseExpandAllRows(false);
        }

        public void ExpandAllCols()
        {
            CollapseExpandAllCols(true);
        }

        public void ExpandAllRows()
        {
            CollapseExpandAllRows(true);
        }
        #endregion

        #region Pivot-extensions interface
        /// <summary>
        /// Gets or sets a value indicating whether the grid shows detail records
        /// when the user right clicks a cell.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("C1FlexPivotGrid.ShowDetailOnRightClick", "Whether the grid should show detail records when users right-click a cell.")]
        public bool ShowDetailOnRightClick
        {
            get { return _showDetailOnRightClick; }
            set { _showDetailOnRightClick = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user is allowed to collapse
        /// and expand groups by clicking their subtotal cells.
        /// </summary>
        [DefaultValue(true)]
        [C1Description("C1FlexPivotGrid.CollapsibleSubtotals", "Whether the grid should allow users to collapse and expand subtotal groups.")]
        public bool CollapsibleSubtotals
        {
            get { return _collapsibleSubtotals; }
            set
            {
                // Only a real change rebuilds the grid, and the rebuild adds or drops the glyphs
                // on merged ranges.
                if (value != this.CollapsibleSubtotals)
                {
                    _collapsibleSubtotals = value;
                    UpdateGrid();
                }
            }
        }

        /// <summary>Gets the color of subtotal's background.</summary>
        [DefaultValue(typeof(Color), "Empty")]
        [C1Description("C1FlexPivotGrid.SubtotalBackground", "Gets or sets the color used to paint the background of cells that contain totals.")]
        public Color SubtotalBackground
        {
            get { return _subTotalBackground; }
            set
            {
                if (_subTotalBackground != value)
                {
                    // The color is pushed into _styleTot, then the grid is rebuilt so total rows
                    // merge the updated style again.
                    _subTotalBackground = value;
                    UpdateSubtotalBackground();
                    UpdateGrid();
                }
            }
        }
        /// <summary>
        /// Color.Empty means use the default for the current visual style; for example
        /// Office2007Blue gives (214, 227, 244) and any style not listed gives ControlLight. Does
        /// nothing before the styles exist.
        /// </summary>
        private void UpdateSubtotalBackground()
        {
            if (_styleTot != null)
            {
                if (_subTotalBackground != Color.Empty)
                {
                    _styleTot.BackColor = _subTotalBackground;
                } 
                else
                {
                    switch (VisualStyle)
                    {
                        case VisualStyle.Office2007Black:
                        case VisualStyle.Office2007Silver:
                            _styleTot.BackColor = Color.FromArgb(221, 221, 221);
                            break;
                        case VisualStyle.Office2007Blue:
                            _styleTot.BackColor = Color.FromArgb(214, 227, 244);
                            break;
                        default:
                            _styleTot.BackColor = SystemColors.ControlLight;
                            break;
                    }
                }
            }
        }

        /// <summary>Gets the color of subtotal's foreground.</summary>
        [DefaultValue(typeof(Color), "Empty")]
        [C1Description("C1FlexPivotGrid.SubtotalForeground", "Gets or sets the color used to paint the foreground of cells that contain totals.")]
        public Color SubtotalForeground
        {
            get { return _subTotalForeground; }
            set
            {
                // Unlike SubtotalBackground there is no equality check, so every assignment
                // recolors and rebuilds the grid.
                _subTotalForeground = value;
                UpdateSubtotalForeground();
                UpdateGrid();
            }
        }
        /// <summary>
        /// Color.Empty again selects a default: black for the three Office2007 styles, WindowText
        /// for all others.
        /// </summary>
        private void UpdateSubtotalForeground()
        {
            if (_styleTot != null)
            {
                if (_subTotalForeground != Color.Empty)
                {
                    _styleTot.ForeColor = _subTotalForeground;
                }
                else
                {
                    switch (VisualStyle)
                    {
                        case VisualStyle.Office2007Blue:
                        case VisualStyle.Office2007Black:
                        case VisualStyle.Office2007Silver:
                            _styleTot.ForeColor = Color.Black;
                            break;
                        default:
                            _styleTot.ForeColor = SystemColors.WindowText; ;
                            break;
                    }
                }
            }
        }
        #endregion
        #region private command context menu
        /// <summary>
        /// Occurs when the grid is about to display the detail records
        /// in a dialog box (the user has clicked a grid cell).
        /// </summary>
        /// <remarks>
        /// This event provides a way for your application to modify the
        /// detail records being displayed on the grid.
        /// </remarks>
        [C1Description("ShowDetails", "Fires on Show Details... click in context menu.")]
        public event RowColEventHandler ShowDetails;

        /// <summary>
        /// Raises the <see cref="ShowDetails" /> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="RowColEventArgs" /> that contains the event data.
        /// </param>
        protected virtual void OnShowDetails(RowColEventArgs e)
        {
            // Handlers may set Cancel on the arguments; ShowDetailsForm checks it after this call
            // and stops.
            if (ShowDetails != null)
                ShowDetails(this, e);
        }
        #endregion
        #region Theming Support

        /// <summary>
        /// Changes the current theme.
        /// </summary>
        /// <param name="newTheme">
        /// The theme to apply, or null to remove the theme from the control.
        /// </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ThemeChanged(object newTheme)
        {
            base.ThemeChanged(newTheme);

            // The context menu is themed along with the grid.
            this._c1ContextMenu.ThemeChanged(newTheme);

            _theme = newTheme;
            if (newTheme != null)
            {
                C1.Win.C1Themes.Shared.C1ThemeProxy theme = new C1.Win.C1Themes.Shared.C1ThemeProxy(newTheme);

                Color newSubtotalBackground = Color.Empty;
                // If the theme gives no solid brush here, the new color stays Empty, which falls
                // back to the visual-style default.
                C1.Win.C1Themes.Shared.ThemeSolidBrush css = theme.GetBrush(@"C1FlexGrid\Styles\Subtotal1\Background", null) as
                                                            C1.Win.C1Themes.Shared.ThemeSolidBrush;
                if (css != null)
                    newSubtotalBackground = css.Color;

                // Only a color still equal to what the previous theme set is replaced; a user-set
                // color differs and is kept. Example: theme A set blue, the user chose red, theme
                // B arrives: red is kept and B's color is remembered. Both values start Empty, so
                // the first theme applies.
                if (_themeSubtotalBackground == this.SubtotalBackground)
                    this.SubtotalBackground = newSubtotalBackground;
                _themeSubtotalBackground = newSubtotalBackground;


                Color newSubtotalForeground = theme.GetColor(@"C1FlexGrid\Styles\Subtotal1\ForeColor", Color.Empty);
                if (_themeSubtotalForeground == this.SubtotalForeground)
                    this.SubtotalForeground = newSubtotalForeground;
                _themeSubtotalForeground = newSubtotalForeground;
            }
            else
            {
                // Removing the theme resets theme-set colors to Empty (visual-style defaults) and
                // keeps user-set ones.
                if (_themeSubtotalBackground == this.SubtotalBackground)
                    this.SubtotalBackground = Color.Empty;
                if (_themeSubtotalForeground == this.SubtotalForeground)
                    this.SubtotalForeground = Color.Empty;
                _themeSubtotalBackground = Color.Empty;
                _themeSubtotalForeground = Color.Empty;
            }
            // The icon set follows the grid's BackColor; SetKpiIcons returns at once when the set
            // name has not changed.
            SetKpiIcons(isDarkColor(BackColor)?"kpiDark":"kpiLight");
        }
        /// <summary>
        /// Used only by ThemeChanged to pick the KPI icon set.
        /// </summary>
        private bool isDarkColor(Color color)
        {
           // A color counts as dark if its brightness is at most one half, or its alpha at most
           // 128. For example, pure red (255,0,0) counts as dark, light yellow (255,255,128) not.
           return (color.GetBrightness() <= 0.5f || color.A <= 128)?true:false;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Releases the unmanaged resources used by the control and optionally releases the managed
        /// resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged
        /// resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribing drops the panel's references to this grid, so a later panel refresh
            // does not reach a disposed control.
            if (_fpPanel != null)
            {
                _fpPanel.Updating -= _pivot_Updating;
                _fpPanel.Updated -= _pivot_Updated;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Draws the images for KPI fields.
        /// </summary>
        protected override void OnOwnerDrawCell(OwnerDrawCellEventArgs e)
        {
            base.OnOwnerDrawCell(e);

            // Exit if it's not a valid cell.
            if (e.Row < this.Rows.Fixed || e.Col < this.Cols.Fixed || _fpPanel == null) return;

            DataRowView dataRow = this.Rows[e.Row].DataSource as DataRowView;
            if (dataRow == null) return;

            C1PivotEngine pivotEngine = _fpPanel.PivotEngine;

            // The pivot column is found by position: grid column minus fixed columns, so grid
            // column 3 with 2 fixed columns maps to pivot column 1. This relies on the data
            // columns following the pivot table's column order.
            DataColumn dataColumn = pivotEngine.PivotTable.Columns[e.Col - this.Cols.Fixed];
            // Columns without a pivot key give a null value field, which makes the later style
            // check return.
            PivotField valueField = pivotEngine.GetPivotKey(dataColumn)?.ValueField;
            if (valueField is C1.PivotEngine.Internal.KpiField)
            {
                //Draw the KPI icons
                C1.PivotEngine.Internal.KpiField field = valueField as C1.PivotEngine.Internal.KpiField;
                // Non-double values read as 0, so they show the middle icon.
                double data = GetDouble(this.GetData(e.Row, e.Col));
                
                e.Text = EMPTYCELL;

                Image[] images = (Image[])_icons[field.KpiGraphics];
                // The sign of the value picks the icon: negative uses image 0, zero image 1,
                // positive image 2; for example -3.5 shows the first image. A graphic with no
                // loaded array shows none.
                e.Image = images == null ? null : data < 0 ? images[0] : data == 0 ? images[1] : images[2];
                
                // The base handler runs a second time with the blank text and chosen image.
                base.OnOwnerDrawCell(e);
                return;
            }
            // Exit if we don't have any values, or extra fields are present
            PivotKey rowPivotKey = pivotEngine.GetPivotKey(dataRow.Row);
            // A key with fewer values than there are row fields belongs to a subtotal or total
            // row; conditional styles are applied only to full-detail cells, on both axes.
            if (rowPivotKey == null ||
                rowPivotKey.Values.Length < pivotEngine.RowFields.Count)
            {
                return;
            }
            PivotKey colPivotKey = pivotEngine.GetPivotKey(dataColumn);
            if (colPivotKey == null ||
                colPivotKey.Values.Length < pivotEngine.ColumnFields.Count)
            {
                return;
            }

            // Exit if we don't have any style
            if (valueField == null ||
                valueField.StyleHigh.IsEmpty &&
                valueField.StyleLow.IsEmpty &&
                valueField.Style.IsEmpty)
            {
                return;
            }

            // Calculate min and max if they are needed
            double min = 0.0, max = 0.0;
            // Min and max are computed only when a percentage condition needs them; otherwise both
            // stay 0.
            if (valueField.StyleHigh.ConditionType == ConditionType.Percentage ||
                valueField.StyleLow.ConditionType == ConditionType.Percentage)
            {
                // The tally is built once per column and skips total rows, so subtotals do not
                // widen the range.
                var pivotTally = GetColumnTally(dataColumn);
                min = pivotTally.GetAggregate(Subtotal.Minimum);
                max = pivotTally.GetAggregate(Subtotal.Maximum);
            }

            // Conditions are tried in order high, low, plain, and the first that applies wins, so
            // a value that meets both the high and low tests gets the high style.
            var value = GetDouble(this[e.Row, e.Col]);
            if (valueField.StyleHigh.AppliesTo(value, min, max))
            {
                e.Style = GetCellStyle(valueField.StyleHigh);
                return;
            }
            if (valueField.StyleLow.AppliesTo(value, min, max))
            {
                e.Style = GetCellStyle(valueField.StyleLow);
                return;
            }
            if (!valueField.Style.IsEmpty)
            {
                e.Style = GetCellStyle(valueField.Style);
                return;
            }
        }

        /// <summary>
        /// Reinitializes the styles of the subtotals.
        /// </summary>
        public override void EndInit()
        {
            // Rebuilding after initialization makes the bold fonts use the Font set during
            // initialization.
            base.EndInit();
            CreateSubtotalStyles();
        }

        /// <summary>
        /// Gets or sets whether the user can sort the grid by clicking on column headers.
        /// </summary>
        /// <remarks>
        /// This property is <b>True</b> by default. When this property is <b>True</b>,
        /// the user can sort the grid by clicking on a column header.
        /// </remarks>
        [DefaultValue(true)]
        [C1Description("C1FlexPivotGrid.AllowSorting", "Gets or sets whether the grid can be sorted by clicking the column headers.")]
        public new bool AllowSorting 
        {
            get
            {
                // Any base mode other than None reads as true; setting true always selects
                // single-column sorting.
                return base.AllowSorting != 0;
            }
            set
            {
                base.AllowSorting = value ? AllowSortingEnum.SingleColumn : AllowSortingEnum.None;
            }
        }

        /// <summary>Gets or sets a value indicating whether to resize to fit all contents.</summary>
        /// <remarks>
        /// If <para />
        /// <b>True</b> then the grid first resizes the headers to fit their contents.
        /// Any remaining space goes to scrollable part of the grid.<para />
        /// <b>False</b> then the grid resizes to fit available space.
        /// </remarks>
        [Browsable(false)]
        [DefaultValue(false)]
        public new bool AutoResize
        {
            // This property and the ones below only re-declare base members with different
            // designer attributes; the values stay in the base grid.
            get { return base.AutoResize; }
            set { base.AutoResize = value; }
        }

        [Browsable(false)]
        [DefaultValue(AllowMergingEnum.Custom)]
        public new AllowMergingEnum AllowMergingFixed
        {
            // Switched to None while the pivot table is refreshing and back to Custom after it, by
            // the update handlers.
            get { return base.AllowMergingFixed; }
            set { base.AllowMergingFixed = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating what rows and columns can be reordered
        /// using drag and drop operations, and whether this process should move
        /// or copy the rows and columns.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(AllowDraggingEnum.None)]
        public new AllowDraggingEnum AllowDragging
        {
            get { return base.AllowDragging; }
            set { base.AllowDragging = value; }
        }

        /// <summary>
        /// Gets or sets a value that specifies if and how to provide incremental search
        /// of the grid rows.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(AutoSearchEnum.FromCursor)]
        public new AutoSearchEnum AutoSearch
        {
            get { return base.AutoSearch; }
            set { base.AutoSearch = value; }
        }

        /// <summary>Gets or sets a value determining whether the user can edit the cells of the grid.</summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public new bool AllowEditing
        {
            get { return base.AllowEditing; }
            set { base.AllowEditing = value; }
        }

        /// <summary>Gets or sets a value that affects the behavior of the grid when the user starts to enter text.</summary>
        [Browsable(false)]
        public new EditFlags EditOptions
        {
            get { return base.EditOptions; }
            set { base.EditOptions = value; }
        }

        /// <summary>
        /// Gets or sets a value determining whether the grid should automatically handle
        /// clipboard copy and paste operations.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(true)]
        public new bool AutoClipboard
        {
            get { return base.AutoClipboard; }
            set { base.AutoClipboard = value; }
        }

        /// <summary>
        /// Gets or sets a value determining what region to copy to the clipboard
        /// when the user does a copy operation.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(ClipboardCopyModeEnum.DataAndAllHeaders)]
        public new ClipboardCopyModeEnum ClipboardCopyMode
        {
            get { return base.ClipboardCopyMode; }
            set { base.ClipboardCopyMode = value; }
        }

        /// <summary>Gets or sets a value determining whether the grid accepts new rows from users.</summary>
        [Browsable(false)]
        public new bool AllowAddNew
        {
            get { return base.AllowAddNew; }
            set { base.AllowAddNew = value; }
        }

        /// <summary>Gets or sets a value determining whether the user can delete rows from the grid.</summary>
        [Browsable(false)]
        public new bool AllowDelete
        {
            get { return base.AllowDelete; }
            set { base.AllowDelete = value; }
        }

        /// <summary>
        /// Gets or sets a value determining whether the user can freeze row and column splits
        /// by dragging the carets inside the scroll bar buttons.
        /// </summary>
        [Browsable(false)]
        public new AllowFreezingEnum AllowFreezing
        {
            get { return base.AllowFreezing; }
            set { base.AllowFreezing = value; }
        }

        /// <summary>Gets or sets the visual style of the grid.</summary>
        [DefaultValue(VisualStyle.Office2010Blue)]
        public new VisualStyle VisualStyle
        {
            get
            {
                return base.VisualStyle;
            }
            set
            {
                // Subtotal defaults depend on the visual style, so they are re-derived after every
                // change; before CreateSubtotalStyles both helpers do nothing.
                base.VisualStyle = value;

                UpdateSubtotalBackground();
                UpdateSubtotalForeground();
            }
        }

        #endregion

        #region Pivot-support Implementation
        
        /// <summary>
        /// BeginUpdate here is balanced by EndUpdate in _pivot_Updated, so the two events must come
        /// in pairs. Merging is turned off and both caches cleared because the rows and columns are
        /// about to be replaced.
        /// </summary>
        private void _pivot_Updating(object sender, EventArgs e)
        {
            _scrollPosition = ScrollPosition;
            _selection = this.Selection;
            this.BeginUpdate();

            AllowMergingFixed = AllowMergingEnum.None;
            _conditionalCellStyles.Clear();
            _conditionalRanges.Clear();
        }

        private void _pivot_Updated(object sender, EventArgs e)
        {
            // Headers and merges are rebuilt before merging is turned back on and the view
            // restored.
            UpdateGrid();

            AllowMergingFixed = AllowMergingEnum.Custom;
            ScrollPosition = _scrollPosition;
            // The saved selection is re-applied only if it is still a valid range.
            if (_selection.IsValid)
            {
                Select(_selection, false);
            }
            this.EndUpdate();
        }

        protected override void OnDataRefresh(ListChangedEventArgs e)
        {
            base.OnDataRefresh(e);

            // A Reset means the whole list was rebuilt; while Redraw is off the rebuild is
            // skipped, as _pivot_Updated performs it.
            if (Redraw && e.ListChangedType == ListChangedType.Reset) UpdateGrid();
        }

        protected override void OnBeforeSort(SortColEventArgs e)
        {
            // Each header click moves the column one step through Ascending, Descending and None;
            // an unsorted column becomes Ascending.
            switch (Cols[e.Col].Sort)
            {
                case SortFlags.Ascending:
                    e.Order = SortFlags.Descending;
                    break;
                case SortFlags.Descending:
                    e.Order = SortFlags.None;
                    break;
                default:
                    e.Order = SortFlags.Ascending;
                    break;
            }

            base.OnBeforeSort(e);
        }

        protected override void OnAfterSort(SortColEventArgs e)
        {
            // Sorting reorders the data rows, so row captions and merges must be recomputed.
            UpdateGrid();

            base.OnAfterSort(e);
        }

        /// <summary>
        /// Widths are saved back to the pivot fields, because UpdateHeaders reapplies field widths
        /// on every rebuild.
        /// </summary>
        protected override void OnAfterResizeColumn(RowColEventArgs e)
        {
            if (_fpPanel == null) return;

            int width = Cols[e.Col].Width;
            C1PivotEngine pivotEngine = _fpPanel.PivotEngine;
            DataTable dataTable = pivotEngine.PivotTable;
            if (e.Col < Cols.Fixed)
            {
                // A fixed column's index is its row field's index; fixed columns past the last row
                // field are ignored.
                if (pivotEngine.RowFields.Count > e.Col)
                    pivotEngine.RowFields[e.Col].Width = width;
            }
            else
            {
                DataColumn dataColumn = dataTable.Columns[e.Col - Cols.Fixed];
                PivotKey key = pivotEngine.GetPivotKey(dataColumn);
                if (key != null)
                {
                    PivotField valueField = key.ValueField;
                    if (valueField == null) return; 
                    valueField.Width = width;

                    BeginUpdate();

                    // Every column showing the same value field gets the new width, for example
                    // each Sales column under each column-field value.
                    for (int i = Cols.Fixed; i < Cols.Count; i++)
            {
                        DataColumn dc = dataTable.Columns[i - Cols.Fixed];
                        key = pivotEngine.GetPivotKey(dc);
                        if (key != null && key.ValueField.Equals(valueField))
                        {
                            Cols[i].Width = width;
                        }
                    }

                    // Header rows are re-measured because column headers word-wrap, so a width
                    // change can change their height.
                    this.AutoSizeRows(0, 0, Rows.Fixed - 1, Cols.Count - 1, 0, AutoSizeFlags.None);

                    EndUpdate();
                }
            }

            base.OnAfterResizeColumn(e);
        }
        #endregion

        #region Pivot-extensions Implementation
        /// <summary>
        /// Browse detail records or expand/collapse grid groups when the user clicks a cell.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Tracks whether this handler consumed the click; only unconsumed clicks reach the
            // base grid.
            bool handled = false;
            if (_fpPanel != null)
            {
                // show detail if the user right-clicks
                if (this.ShowDetailOnRightClick && e.Button == MouseButtons.Right)
                {
                    // With ShowDetailOnRightClick on, a right click never opens the context menu
                    // from here; outside a data cell it goes to the base handler.
                    HitTestInfo ht = this.HitTest();
                    if (this.CanShowDetail(ht))
                    {
                        Select(ht.Row, ht.Column);
                        ShowDetailsForm(ht.Row, ht.Column);
                        handled = true;
                    }
                }

                // show context menu if the user right-clicks
                else if (e.Button == MouseButtons.Right && e.Clicks == 1 && this.ContextMenuStrip == null)
                {
                    ShowContextMenu(e.Location);
                    handled = true;
                }

                // expand/collapse groups if the user clicks an expand/collapse glyph
                else if (e.Button == MouseButtons.Left)
                {
                    HitTestInfo ht = this.HitTest();
                    if (ht.Type == HitTestTypeEnum.RowHeader ||
                        ht.Type == HitTestTypeEnum.ColumnHeader)
                    {
                        // Only header cells carrying a glyph image can be toggled; MergeHeaders
                        // and the collapse code set those images.
                        Image img = this.GetCellImage(ht.Row, ht.Column);
                        if (img != null)
                        {
                            // The hit area is the glyph's width at the cell's leading edge (right
                            // edge in right-to-left layout), centred vertically: a 40-pixel cell
                            // with a 16-pixel glyph is inset 12 pixels top and bottom.
                            Rectangle rc = this.GetCellRectDisplay(ht.Row, ht.Column, true, true);
                            if (this.RightToLeft == RightToLeft.Yes)
                            {
                                rc.X = rc.Right - img.Width;
                            }
                            rc.Width = img.Width;
                            rc.Inflate(0, -(rc.Height - img.Height) / 2);
                            if (rc.Contains(ht.Point))
                            {
                                this.BeginUpdate();
                                CellRange rg = GetMergedRange(ht.Row, ht.Column);
                                // Clicking a collapsed glyph expands the group, any other glyph
                                // collapses it.
                                bool expand = object.ReferenceEquals(img, _imgCollapsed);
                                if (ht.Type == HitTestTypeEnum.RowHeader)
                                    CollapseExpandRows(rg, expand);
                                else
                                    CollapseExpandCols(rg, expand);

                                EndUpdate();
                                Select(ht.Row, ht.Column);
                                handled = true;
                            }
                        }
                        if (!handled)
                        {
                            // A click elsewhere on a merged header selects every data cell under
                            // it, as built by BuildSelectionRange.
                            CellRange rng = this.GetMergedRange(ht.Row, ht.Column);
                            if (rng.IsValid && !rng.IsSingleCell && Select(ht))
                            {
                                handled = true;
                            }
                        }
                    }
                }
            }

            if (!handled) base.OnMouseDown(e);
        }

        /// <summary>
        /// Changes the styles when the font changes.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            if (_styleTot != null)
            {
                // Total styles take a bold copy of the new font, and headers are refilled so they
                // pick up the change.
                _styleTot.Font = new Font(this.Font, FontStyle.Bold);
                _styleColHdrTot.Font = new Font(this.Font, FontStyle.Bold);

                if (_fpPanel != null) UpdateHeaders();
            }
            _c1ContextMenu.Font = this.Font;
        }
        #endregion

        /// <summary>
        /// Only a boxed double is read; null, DBNull and every other type, boxed integers included,
        /// count as 0.
        /// </summary>
        private static double GetDouble(object value)
        {
            if (value is double)
                return (double)value;
            return 0;
        }

        #region Private aggregate and sub total
        private void CreateSubtotalStyles()
        {
            // These three named styles are merged into rows and columns by UpdateHeaders.
            _styleTot = this.Styles.Add("Totals");
            _styleTot.Font = new Font(this.Font, FontStyle.Bold);
            _styleTot.BackColor = SystemColors.ControlLight;

            _styleColHdr = this.Styles.Add("ColumnHeaders");
            _styleColHdr.TextAlign = TextAlignEnum.CenterCenter;
            _styleColHdr.WordWrap = true;

            // Based on _styleColHdr, so total column headers inherit its centering and word wrap
            // and add bold.
            _styleColHdrTot = this.Styles.Add("ColumnHeaderTotals", _styleColHdr);
            _styleColHdrTot.Font = new Font(this.Font, FontStyle.Bold);

            // Apply either the user's colors or the visual-style defaults to the new totals style.
            UpdateSubtotalBackground();
            UpdateSubtotalForeground();


        }

        /// <summary>
        /// Does nothing until a panel is bound. The order matters: SetupHeaders sizes the fixed
        /// area, UpdateHeaders writes captions, and MergeHeaders merges cells by comparing those
        /// captions.
        /// </summary>
        private void UpdateGrid()
        {
            if (_fpPanel == null || base.DataSource == null)
                return;

            this.BeginUpdate();
            try
            {
                SetupHeaders();
                UpdateHeaders();
                MergeHeaders();
            }
            finally
            {
                this.EndUpdate();
            }
        }

        private void SetupHeaders()
        {
            C1PivotEngine pivotEngine = _fpPanel.PivotEngine;

            // One header row per column field, plus one for value-field captions when there are
            // several value fields, and at least one row and column: 2 column fields and 3 value
            // fields give 3 fixed rows, while 0 row fields still give 1 fixed column.
            int rowsFixed = pivotEngine.ColumnFields.Count;

            // note: we make one more row for value field headers in this case
            if (pivotEngine.ValueFields.Count > 1) rowsFixed++;
            this.Rows.Fixed = Math.Max(1, rowsFixed);
            this.Cols.Fixed = Math.Max(1, pivotEngine.RowFields.Count);

            //Set empty values in grid header cells
            for (int r = 0; r < Rows.Fixed; r++)
            {
                for (int c = 0; c < Cols.Fixed; c++)
                {
                    this.SetData(r, c, EMPTYCELL);
                }
            }
            // setting rowsFixed, colsFixed = 1  
            // hide first row and column to preserve grid looks
            // if cube view is loaded
            if (pivotEngine.isCubeConnected && pivotEngine.IsCubeViewDefined)
            {
                Rows[0].Visible = true;
                Cols[0].Visible = true;
                if (pivotEngine.ColumnFields.Count == 0 && pivotEngine.ValueFields.Count == 0)
                {
                    Rows[0].Visible = false;
                    if (Cols.Count > pivotEngine.RowFields.Count)
                        Cols[pivotEngine.RowFields.Count].Visible = false; //Actual row field headers
                    return;
                }

                if (pivotEngine.RowFields.Count == 0 && pivotEngine.ValueFields.Count == 0)
                {
                    Cols[0].Visible = false;
                    if (Rows.Count > pivotEngine.ColumnFields.Count)
                        Rows[pivotEngine.ColumnFields.Count].Visible = false; //Actual column field headers
                    return;
                }
                if (pivotEngine.RowFields.Count == 0 && pivotEngine.ColumnFields.Count == 0)
                {
                    Cols[0].Visible = false;
                    return;
                }
                if (pivotEngine.RowFields.Count == 0)
                    Cols[0].Visible = false;
            }
        }

        private void UpdateHeaders()
        {
            C1PivotEngine pivotEngine = _fpPanel.PivotEngine;
            DataTable dataTable = pivotEngine.PivotTable;
            Dictionary<DataRow, bool> totalRows = pivotEngine.GetTotalRows();
            Dictionary<DataColumn, bool> totalColumns = pivotEngine.GetTotalColumns();

            // Adjust row field column widths if they've been set
            for (int i = 0; i < pivotEngine.RowFields.Count; i++)
            {
                int width = pivotEngine.RowFields[i].Width;
                Cols[i].Width = width < 0 ? Cols.DefaultSizeDisplay : width;
            }

            for (int c = 0; c < Cols.Count; c++)
            {
                Column col = Cols[c];
                // Columns are matched by name; grid columns with no pivot-table column of that
                // name keep their settings.
                DataColumn dc = dataTable.Columns[col.Name];
                if (dc != null)
                {
                    bool isTotalCol = totalColumns.ContainsKey(dc);
                    PivotKey pk = pivotEngine.GetPivotKey(dc);
                    if (pk != null)
                    {
                        PivotField field = pivotEngine.GetPivotKey(dc).ValueField;
                        // For a cube connection the grid keeps its own widths and formats.
                        if (!pivotEngine.isCubeConnected)
                        {
                            col.Width = field.Width;
                            col.Format = field.Format;
                        }
                        if (isTotalCol)
                        {
                            // Total columns are bold in the header and in the data cells; other
                            // columns only restyle their header.
                            col.StyleFixedNew.MergeWith(_styleColHdrTot);
                            col.Style.MergeWith(_styleColHdrTot);
                        }
                        else
                        {
                            col.StyleFixedNew.MergeWith(_styleColHdr);
                        }

                        // report each item of the pivot key in the column headers
                        for (int r = 0; r < Rows.Fixed; r++)
                        {
                            this[r, c] = GetKeyCaption(pk, r);
                        }
                    }
                }
            }
            for (int r = 0; r < dataTable.Rows.Count; r++)
            {
                // Pivot row r sits at grid row r + Rows.Fixed, and each such row is expected to be
                // bound to a DataRowView.
                Row row = Rows[r + Rows.Fixed];
                DataRowView dataRow = row.DataSource as DataRowView;
                bool isTotalRow = totalRows.ContainsKey(dataRow.Row);
                if (isTotalRow)
                {
                    row.StyleFixedNew.MergeWith(_styleTot);
                    row.StyleNew.MergeWith(_styleTot);
                }

                PivotKey pivotKey = pivotEngine.GetPivotKey(dataRow.Row);
                for (int c = 0; c < Cols.Fixed; c++)
                {
                    row[c] = GetKeyCaption(pivotKey, c);
                }
            }

            // Field headers are shown under the value headers in FP
            if (Rows.Fixed > 0)
            {
                // Rows.Fixed is at least 1 after SetupHeaders, so the last header row always
                // exists and its leftmost cells show the row-field captions.
                Row fieldRow = Rows[Rows.Fixed - 1];
                for (int i = 0; i < pivotEngine.RowFields.Count; i++)
                {
                    fieldRow[i] = pivotEngine.RowFields[i].GetCaption();
                }
            }
        }

        /// <summary>
        /// Built on first use per column and cached until the next pivot update. Each non-total row
        /// adds its value once, with non-double values counted as 0.
        /// </summary>
        private C1.PivotEngine.Internal.PivotTally GetColumnTally(DataColumn dataColumn)
        {
            var totalRows = _fpPanel.PivotEngine.GetTotalRows();
            C1.PivotEngine.Internal.PivotTally tally = null;
            if (!_conditionalRanges.TryGetValue(dataColumn, out tally))
            {
                tally = new C1.PivotEngine.Internal.PivotTally();

                foreach(DataRow row in dataColumn.Table.Rows)
                {
                    if (!totalRows.ContainsKey(row))
                        tally.AddValue(GetDouble(row[dataColumn]), 1);
                }
                _conditionalRanges[dataColumn] = tally;
            }

            return tally;
        }

        /// <summary>
        /// One style is created per PivotFieldStyle and shared by every cell that uses it until the
        /// cache is cleared.
        /// </summary>
        private CellStyle GetCellStyle(PivotFieldStyle fs)
        {
            CellStyle cs = null;
            if (!_conditionalCellStyles.TryGetValue(fs, out cs))
            {
                cs = Styles.Add(string.Empty);
                ApplyFieldStyle(cs, fs);
                _conditionalCellStyles[fs] = cs;
            }
            return cs;
        }

        /// <summary>
        /// Only settings that have values are copied; FontBold false leaves the font alone, true
        /// uses a bold copy of the grid font.
        /// </summary>
        private void ApplyFieldStyle(CellStyle cs, PivotFieldStyle fs)
        {
            if (fs.BackColor.HasValue)
                cs.BackColor = fs.BackColor.Value;
            if (fs.ForeColor.HasValue)
                cs.ForeColor = fs.ForeColor.Value;
            if (fs.FontBold.HasValue)
            {
                if (fs.FontBold.Value)
                {
                    cs.Font = new Font(this.Font,
                        this.Font.Style | FontStyle.Bold);
                }
            }
        }


        /// <summary>
        /// Gets the element with the given index from the list of keys.
        /// </summary>
        private string GetKeyCaption(PivotKey key, int index)
        {
            // Positions inside the key's values give formatted values; the position equal to the
            // field count gives the value-field caption; any other position gives Subtotal when
            // the key has values, else Total. Example: values ["East"] with 2 fields: index 0
            // gives East, index 1 Subtotal, index 2 the value-field caption.
            if (index < key.Values.Length)
            {
                return key.GetFormattedValue(index);
            }
            if (index == key.Fields.Count && key.ValueField != null)
            {
                return key.ValueField.GetCaption();
            }
            if (key.Values.Length > 0)
            {
                return Strings.Subtotal;
            }
            return Strings.Total;
        }

        private void MergeHeaders()
        {
            C1PivotEngine pivotEngine = _fpPanel.PivotEngine;
            Dictionary<DataRow, bool> totalRows = pivotEngine.GetTotalRows();
            Dictionary<DataColumn, bool> totalColumns = pivotEngine.GetTotalColumns();
            // All ranges are rebuilt from scratch on every call.
            MergedRanges.Clear();
            int maxRow;
            // First merge the row headers
            for (int r = this.Rows.Fixed; r < this.Rows.Count; r++)
            {
                // Don't merge subtotals, which are right aligned by default
                DataRowView dr = this.Rows[r].DataSource as DataRowView;
                // Total rows merge across the row-header columns so their label spans them; other
                // rows merge down over equal consecutive captions.
                bool isTotalRow = (dr == null) ? false : totalRows.ContainsKey(dr.Row);

                // mergeRow keeps the starting row because r is moved forward inside the inner
                // loop.
                int mergeRow = r;
                int maxCell = this.Rows.Count - 1;
                // The last row-header column is never merged.
                for (int c = 0; c < this.Cols.Fixed - 1; c++)
                {
                    CellRange rg;
                    if (isTotalRow)
                        rg = GetHorizontalRange(mergeRow, c, this.Cols.Count - 1);
                    else
                        rg = GetVerticalRange(mergeRow, c, maxCell);
                    if (!rg.IsSingleCell)
                    {
                        rg.Image = null;
                        // A glyph is shown only when collapsing is enabled, row subtotals are
                        // shown and the range spans more than one row.
                        if (this.CollapsibleSubtotals &&
                            pivotEngine.ShowTotalsRows == ShowTotals.Subtotals &&
                            rg.r1 != rg.r2)
                        {
                            if (RangeHasCollapsedRows(rg))
                                rg.Image = _imgCollapsed;
                            else
                                rg.Image = _imgExpanded;
                        }
                        MergedRanges.Add(rg);
                    }
                    // A child column cannot merge past its parent's range: if column 0 merges rows
                    // 5 to 9, column 1 may merge at most to row 9.
                    maxCell = Math.Min(maxCell, rg.r2);
                    // Skip the rows covered by the merged range
                    r = maxCell;
                }
            }

            // Glyphs go only above this row: with 2 column fields and 2 value fields there are 3
            // header rows, maxRow is 1, and only row 0 gets glyphs.
            maxRow = this.Rows.Fixed - 1; //this is done to collapse grand total also while collapsing the row groups
            if (pivotEngine.ValueFields.Count > 1)
                maxRow--;

            // Now merge the co headers
            for (int r = 0; r < this.Rows.Fixed; r++)
            {
                for (int c = this.Cols.Fixed; c < this.Cols.Count; c++)
                {
                    if (pivotEngine.PivotTable.Columns.Count == 0)
                        break;
                    DataColumn dc = pivotEngine.PivotTable.Columns[c - this.Cols.Fixed];
                    bool isTotalColumn = totalColumns.ContainsKey(dc);

                    // Make sure we only merge inside row subtotals
                    int mergedIndex = r > 0 ? MergedRanges.IndexOf(r - 1, c) : -1;
                    CellRange mr = mergedIndex < 0 ? new CellRange() : MergedRanges[mergedIndex];
                    int c2 = mr.IsValid ? mr.c2 : this.Cols.Count - 1;

                    // Don't merge grand totals
                    CellRange rg;
                    // Total columns merge downwards; other cells merge right up to the parent's
                    // right edge, or the last column in row 0, and stay single where no parent
                    // range covers them.
                    if (isTotalColumn)
                        rg = GetVerticalRange(r, c, this.Rows.Count - 1);
                    else
                        rg = GetHorizontalRange(r, c, (mr.IsValid || r == 0) ? c2 : c);

                    // Single cell here means that this column is a vertical subtotal.
                    // Merge the column horizontally too. c1-35052
                    if (rg.IsSingleCell && isTotalColumn && pivotEngine.ValueFields.Count > 1)
                        rg = GetHorizontalRange(r, c, this.Cols.Count - 1);

                    if (!rg.IsSingleCell)
                    {
                        rg.Image = null;

                        if (this.CollapsibleSubtotals &&
                            pivotEngine.ShowTotalsColumns == ShowTotals.Subtotals &&
                            rg.c1 != rg.c2 &&
                            r < maxRow)
                        {
                            // The glyph reflects whether any column in the range is already
                            // hidden.
                            if (RangeHasCollapsedCols(rg))
                                rg.Image = _imgCollapsed;
                            else
                                rg.Image = _imgExpanded;
                        }

                        MergedRanges.Add(rg);
                        // Skip the columns just merged.
                        c = rg.c2;
                    }
                }
            }
        }

        /// <summary>
        /// A range counts as collapsed if any of its rows is hidden.
        /// </summary>
        private bool RangeHasCollapsedRows(CellRange rg)
        {
            for (int r = rg.r1; r <= rg.r2; r++)
            {
                if (!Rows[r].Visible)
                    return true;
            }

            return false;
        }

        private bool RangeHasCollapsedCols(CellRange rg)
        {
            for (int c = rg.c1; c <= rg.c2; c++)
            {
                if (!Cols[c].Visible)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Grows the range down while captions equal the first one: captions East, East, West from
        /// row r give rows r to r + 1.
        /// </summary>
        private CellRange GetVerticalRange(int r, int c, int maxRow)
        {
            CellRange rng = GetCellRange(r, c);
            object val = this[r, c];
            for (int i = r + 1; i <= maxRow; i++)
            {
                if (!object.Equals(val, this[i, c]))
                    break;
                rng.r2 = i;
            }
            return rng;
        }

        /// <summary>
        /// Same as GetVerticalRange, growing to the right up to maxCol.
        /// </summary>
        private CellRange GetHorizontalRange(int r, int c, int maxCol)
        {
            CellRange rng = GetCellRange(r, c);
            object val = this[r, c];
            for (int j = c + 1; j <= maxCol; j++)
            {
                if (!object.Equals(val, this[r, j]))
                    break;
                rng.c2 = j;
            }
            return rng;
        }

        /// <summary>
        /// Collapse/expand all grid groups.
        /// </summary>
        private void CollapseExpandAllCols(bool expand)
        {
            if (this.CollapsibleSubtotals &&
                _fpPanel != null &&
                _fpPanel.PivotEngine.ColumnFields.Count > 1 &&
                _fpPanel.PivotEngine.ShowTotalsColumns == ShowTotals.Subtotals)
            {
                this.BeginUpdate();
                // Every column-field header row but the last is walked left to right, one merged
                // range at a time, until the next range is not valid.
                for (int r = 0; r < _fpPanel.PivotEngine.ColumnFields.Count - 1; r++)
                {
                    CellRange range = this.GetMergedRange(r, this.Cols.Fixed);
                    while (range.IsValid)
                    {
                        CollapseExpandColsInternal(range, expand);
                        range = this.GetMergedRange(range.r1, range.RightCol + 1);
                    }
                }
                this.EndUpdate();
            }
        }

        private void CollapseExpandAllRows(bool expand)
        {
            if (this.CollapsibleSubtotals &&
                _fpPanel != null &&
                _fpPanel.PivotEngine.RowFields.Count > 1 &&
                _fpPanel.PivotEngine.ShowTotalsRows == ShowTotals.Subtotals)
            {
                this.BeginUpdate();
                // The row-header counterpart: each row-header column but the last is walked top to
                // bottom through its merged ranges.
                for (int c = 0; c < _fpPanel.PivotEngine.RowFields.Count - 1; c++)
                {
                    CellRange range = this.GetMergedRange(this.Rows.Fixed, c);
                    while (range.IsValid)
                    {
                        CollapseExpandRowsInternal(range, expand);
                        range = this.GetMergedRange(range.BottomRow + 1, range.c1);
                    }
                }
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Collapse/expand a group of rows.
        /// </summary>
        private void CollapseExpandRows(CellRange range, bool expand)
        {
            // With Ctrl held, the click applies to every group in that header column, starting
            // from the first data row.
            if ((Control.ModifierKeys & Keys.Control) != 0)
            {
                range = this.GetMergedRange(this.Rows.Fixed, range.c1);
                while (range.IsValid)
                {
                    CollapseExpandRowsInternal(range, expand);
                    range = this.GetMergedRange(range.BottomRow + 1, range.c1);
                }
            }
            else
            {
                CollapseExpandRowsInternal(range, expand);
            }
        }

        /// <summary>
        /// Collapse/expand a group of rows.
        /// </summary>
        private void CollapseExpandRowsInternal(CellRange range, bool expand)
        {
            // fix bug caused by clicks on value fields (VS2008 BR # 38113)
            if (range.TopRow >= range.BottomRow)
                return;

            // set image
            Image img = expand ? _imgExpanded : _imgCollapsed;
            // The glyph is set first, so later clicks and nested expands read the new state.
            range.Image = img;

            // show/hide rows
            for (int r = range.TopRow; r < range.BottomRow; r++)
            {
                this.Rows[r].Visible = expand;
            }

            // if expanding, collapse descendant groups
            if (expand && range.LeftCol < this.Cols.Fixed - 1)
            {
                int max = range.BottomRow;
                int col = range.LeftCol + 1;
                for (int r = range.TopRow; r <= max; r++)
                {
                    img = this.GetCellImage(r, col);
                    if (img != null)
                    {
                        range = this.GetMergedRange(r, col);
                        CollapseExpandRowsInternal(range, object.ReferenceEquals(img, _imgExpanded));
                        // Continue after the child group just handled.
                        r = range.BottomRow;
                    }
                }
            }
        }

        /// <summary>
        /// Collapse/expand a group of columns.
        /// </summary>
        private void CollapseExpandCols(CellRange range, bool expand)
        {
            // With Ctrl held, every group in that header row is toggled, starting from the first
            // data column.
            if ((Control.ModifierKeys & Keys.Control) != 0)
            {
                range = this.GetMergedRange(range.r1, this.Cols.Fixed);
                while (range.IsValid)
                {
                    CollapseExpandColsInternal(range, expand);
                    range = this.GetMergedRange(range.r1, range.RightCol + 1);
                }
            }
            else
            {
                CollapseExpandColsInternal(range, expand);
            }
        }

        /// <summary>
        /// Collapse/expand a range of columns.
        /// </summary>
        private void CollapseExpandColsInternal(CellRange range, bool expand)
        {
            // fix bug caused by clicks on value fields (VS2008 BR # 38113)
            if (range.LeftCol < range.RightCol)
            {
                C1PivotEngine pivotEngine = _fpPanel.PivotEngine;
                int valuesCount = pivotEngine.ValueFields.Count;

                // set image
                Image img = expand ? _imgExpanded : _imgCollapsed;
                range.Image = img;

                // show/hide columns
                int max = range.RightCol - valuesCount;
                for (int c = range.LeftCol; c <= max; c++)
                {
                    this.Cols[c].Visible = expand;
                }

                // if expanding, collapse descendant groups
                if (expand && range.TopRow < this.Rows.Fixed - 1)
                {
                    int cMax = range.RightCol;
                    int row = range.TopRow + 1;
                    // Expanding reapplies each child group in the next header row by its own
                    // glyph, just as with rows.
                    for (int c = range.LeftCol; c <= cMax; c++)
                    {
                        img = this.GetCellImage(row, c);
                        if (img != null)
                        {
                            range = this.GetMergedRange(row, c);
                            CollapseExpandColsInternal(range, object.ReferenceEquals(img, _imgExpanded));
                            c = range.RightCol;
                        }
                    }
                }
            }
        }

        private void ShowDetailsForm(int row, int col)
        {
            // raise ShowDetails event, exit if cancelled
            RowColEventArgs e = new RowColEventArgs(row, col);
            // The event runs before any data is read, so a handler can cancel the dialog.
            this.OnShowDetails(e);
            if (e.Cancel) return;

            // get DataTable with detail records
            DataTable dt = this.GetDetail(row, col);
            // Nothing is shown when the cell has no detail records.
            if (dt.Rows.Count == 0) return;

            // load detail records into child grid
            C1.Win.C1FlexGrid.C1FlexGrid grid = new C1.Win.C1FlexGrid.C1FlexGrid();

            grid.Font = this.Font;
            grid.VisualStyle = this.VisualStyle;
            grid.DataSource = dt;
            grid.Dock = DockStyle.Fill;
            grid.AllowEditing = false;
            grid.AutoClipboard = true;
            grid.ClipboardCopyMode = ClipboardCopyModeEnum.DataOnly; //c1-37466
            // The first column is made as wide as a row is high.
            grid.Cols[0].Width = grid.Rows[0].HeightDisplay;

            //display detail records in modal dialog
            Form form = new Form();
            // The dialog is twice as wide as its default height and its title includes the record
            // count.
            form.Width = form.Height * 2;
            form.StartPosition = FormStartPosition.CenterParent;
            form.Text = string.Format(Strings.DetailView, dt.Rows.Count);
            form.ShowIcon = false;
            form.Controls.Add(grid);

            if (_theme != null)
            {
                C1.Win.C1Themes.Shared.C1ThemeProxy theme = new C1.Win.C1Themes.Shared.C1ThemeProxy(_theme);
                theme.ApplyThemeToControlTree(form);
            }

            // The dialog is modal; disposing the form also disposes the grid it contains.
            form.ShowDialog(this);
            form.Dispose();
        }
        #endregion

        #region private context menu implementation

        private void InitContextMenu()
        {
            _cCopy = new C1.Win.C1Command.C1Command();
            _cShowDetails = new C1.Win.C1Command.C1Command();
            _cFieldSettings = new C1.Win.C1Command.C1Command();

            _cCopy.Text = Localization.Strings.Copy;
            _cShowDetails.Text = Localization.Strings.ShowDetail;
            _cFieldSettings.Text = Localization.Strings.FieldSettings;

            _cCopy.Image = Properties.Resources.copy_16x16;
            _cShowDetails.Image = Properties.Resources.search_16x16;
            _cFieldSettings.Image = Properties.Resources.fieldsettings_16x16;

            _cCopy.Click += new ClickEventHandler(_cCopy_Click);
            _cShowDetails.Click += new ClickEventHandler(_cShowDetails_Click);
            _cFieldSettings.Click += new ClickEventHandler(_cFieldSettings_Click);

            // The command holder belongs to this control and hosts the menu and its three
            // commands.
            _commandHolder = C1CommandHolder.CreateCommandHolder(this);

            _c1ContextMenu = _commandHolder.CreateCommand(typeof(C1.Win.C1Command.C1ContextMenu)) as C1ContextMenu;
            _c1ContextMenu.CommandLinks.AddRange(new C1CommandLink[]
            {
                new C1CommandLink(_cCopy),
                new C1CommandLink(_cShowDetails),
                new C1CommandLink(_cFieldSettings)
            });
        }

        private void ShowContextMenu(Point location)
        {
            // A right click outside the current selection first selects what was clicked, then the
            // test is repeated so Copy reflects the new selection.
            HitTestInfo hi = this.HitTest(location);
            bool inSel = InSelection(hi);
            if (!inSel)
            {
                Select(hi);
            }
            inSel = InSelection(hi);
            PivotField field = GetField(hi);

            // Copy needs the clicked area to be selected, details also need a data cell, and field
            // settings need a field that is not read-only.
            _cCopy.Enabled = inSel;
            _cShowDetails.Enabled = inSel && CanShowDetail(hi);
            _cFieldSettings.Enabled = field != null && !field.GetReadOnly();
            // The field is stored on the command for _cFieldSettings_Click to read.
            _cFieldSettings.UserData = field;

            _c1ContextMenu.ShowContextMenu(this, location);
        }

        /// <summary>
        /// True only when both corners of the clicked area lie inside the current selection.
        /// </summary>
        private bool InSelection(HitTestInfo ht)
        {
            if (!Selection.IsValid)
                return false;
            CellRange cr = BuildSelectionRange(ht);
            if (!cr.IsValid)
                return false;
            if (Selection.Contains(cr.r1, cr.c1))
            {
                return Selection.Contains(cr.r2, cr.c2);
            }
            return false;
        }

        /// <summary>
        /// Selects the data area for a hit; returns false, changing nothing, when the hit maps to
        /// no range.
        /// </summary>
        private bool Select(HitTestInfo ht)
        {
            CellRange rg = BuildSelectionRange(ht);
            if (!rg.IsValid)
                return false;
            Select(rg, false);
            return true;
        }

        /// <summary>
        /// Maps a hit to data cells: the top-left header block selects all data, a cell itself, a
        /// row header all columns of its merged rows, a column header all rows of its merged
        /// columns; other hits give an invalid range.
        /// </summary>
        private CellRange BuildSelectionRange(HitTestInfo ht)
        {
            if (ht.Row < Rows.Fixed && ht.Column < Cols.Fixed)
            {
                return GetCellRange(Rows.Fixed, Cols.Fixed, Rows.Count - 1, Cols.Count - 1);
            }
            if (ht.Type == HitTestTypeEnum.Cell)
            {
                return GetCellRange(ht.Row, ht.Column);
            }
            if (ht.Type == HitTestTypeEnum.RowHeader)
            {
                CellRange rg = GetMergedRange(ht.Row, ht.Column);
                if (rg.IsValid)
                {
                    return GetCellRange(rg.TopRow, Cols.Fixed, rg.BottomRow, Cols.Count - 1);
                }
                return GetCellRange(ht.Row, Cols.Fixed, ht.Row, Cols.Count - 1);
            }
            if (ht.Type == HitTestTypeEnum.ColumnHeader)
            {
                CellRange rg = GetMergedRange(ht.Row, ht.Column);
                if (rg.IsValid)
                {
                    return GetCellRange(Rows.Fixed, rg.LeftCol, Rows.Count - 1, rg.RightCol);
                }
                return GetCellRange(Rows.Fixed, ht.Column, Rows.Count - 1, ht.Column);
            }
            return new CellRange();
        }

        /// <summary>
        /// Details are offered only for data cells of a non-cube engine.
        /// </summary>
        private bool CanShowDetail(HitTestInfo ht)
        {
            if (_fpPanel == null) return false;
            if (_fpPanel.PivotEngine.isCubeConnected) return false;
            if (ht.Type != HitTestTypeEnum.Cell) return false;

            return true;
        }

        private PivotField GetField(HitTestInfo ht)
        {
            if (_fpPanel == null) return null;
            C1PivotEngine peng = _fpPanel.PivotEngine;
            if (peng.isCubeConnected) return null;

            // With key columns shown, the row-header area is twice as wide: for 2 row fields,
            // columns 0 to 3 map to fields 0, 1, 0, 1.
            int rowTotals = peng.ShowKeyColumns ? peng.RowFields.Count : 0;
            // Over row heading
            if (ht.Column < peng.RowFields.Count + rowTotals)
            {
                // True for header rows above the field-caption row: with 2 column fields that is
                // row 0 for one value field, and rows 0 and 1 for several.
                bool colFieldCaptionRow = ht.Row < peng.ColumnFields.Count + (peng.ValueFields.Count > 1 ? 0 : -1);
                // IF hovering over "_colFields" in the colFieldCaptionRow - or "_valFields / (Data)" in colFieldCaptionRow - 1
                if (colFieldCaptionRow && ht.Column < peng.RowFields.Count) return null;
                CellRange rge = GetMergedRange(ht.Row, ht.Column);
                // Headers merged across columns are not tied to a single field.
                if (rge.IsValid && rge.LeftCol != rge.RightCol) return null;
                if (ht.Column == -1) return null;    //TFS ID: 161552;
                return peng.RowFields[(ht.Column < rowTotals ? ht.Column : ht.Column - rowTotals)];
            }
            if (ht.Type == HitTestTypeEnum.ColumnHeader)
            {
                if (ht.Row < peng.ColumnFields.Count)
                {
                    CellRange rge = GetMergedRange(ht.Row, ht.Column);
                    // A column-field header row maps to the field of the same index, unless that
                    // header is merged down several rows.
                    if (rge.IsValid && rge.TopRow != rge.BottomRow) return null;
                    return peng.ColumnFields[ht.Row];
                }
                // Lower header rows and data cells map to the value field of their column.
                return GetValueField(ht);
            }
            if (ht.Type == HitTestTypeEnum.Cell)
            {
                return GetValueField(ht);
            }
            return null;
        }

        private PivotField GetValueField(HitTestInfo ht)
        {
            // The value field is found through the pivot key of the pivot-table column named like
            // the grid column; any missing link returns null.
            C1PivotEngine peng = _fpPanel.PivotEngine;
            string colName = Cols[ht.Column].Name;
            if (!peng.PivotTable.Columns.Contains(colName)) return null;
            DataColumn colBndCol = peng.PivotTable.Columns[colName];
            if (colBndCol == null) return null;
            PivotKey key = peng.GetPivotKey(colBndCol);
            if (key == null) return null;
            return key.ValueField;
        }

        #endregion

        

        #region KPI support
        /// <summary>
        /// Returns at once if the set is already loaded; otherwise builds a new table and swaps it
        /// in at the end. Each array holds the images for negative, zero and positive values in
        /// that order.
        /// </summary>
        private void SetKpiIcons(string kpiTheme)
        {
            if (_kpiTheme == kpiTheme)
                return;
            _kpiTheme = kpiTheme;
            Hashtable icons = new Hashtable();
            icons.Add(C1.PivotEngine.Internal.KpiGraphics.RoadSigns, new Image[] { GetKpiImage("kpi_roadsign1"), GetKpiImage("kpi_roadsign2"), GetKpiImage("kpi_roadsign3") });
            icons.Add(C1.PivotEngine.Internal.KpiGraphics.TrafficLights, new Image[] { GetKpiImage("kpi_trafficlight_1"), GetKpiImage("kpi_trafficlight_2"), GetKpiImage("kpi_trafficlight_3") });
            icons.Add(C1.PivotEngine.Internal.KpiGraphics.Cylinder, new Image[] { GetKpiImage("kpi_cylinder1"), GetKpiImage("kpi_cylinder2"), GetKpiImage("kpi_cylinder3") });
            icons.Add(C1.PivotEngine.Internal.KpiGraphics.VarianceArrow, new Image[] { GetKpiImage("kpi_variancearrow1"), GetKpiImage("kpi_variancearrow2"), GetKpiImage("kpi_variancearrow3") });
            icons.Add(C1.PivotEngine.Internal.KpiGraphics.Gauge, new Image[] { GetKpiImage("kpi_gauge1"), GetKpiImage("kpi_gauge2"), GetKpiImage("kpi_gauge3") });
            icons.Add(C1.PivotEngine.Internal.KpiGraphics.StandardArrow, new Image[] { GetKpiImage("kpi_standardarrow1"), GetKpiImage("kpi_standardarrow2"), GetKpiImage("kpi_standardarrow3") });
            icons.Add(C1.PivotEngine.Internal.KpiGraphics.StatusArrowAscending, new Image[] { GetKpiImage("kpi_statusarrowascending1"), GetKpiImage("kpi_statusarrowascending2"), GetKpiImage("kpi_statusarrowascending3") });
            icons.Add(C1.PivotEngine.Internal.KpiGraphics.StatusArrowDescending, new Image[] { GetKpiImage("kpi_statusarrowdescending1"), GetKpiImage("kpi_statusarrowdescending2"), GetKpiImage("kpi_statusarrowdescending3") });
            _icons = icons;
        }

        private Image GetKpiImage(string res)
        {
            // Resources are found as "C1.Win.FlexPivot.Resources.", then the set name, the image
            // name and ".png".
            using (System.IO.Stream imgStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "C1.Win.FlexPivot.Resources." + _kpiTheme + "." + res + ".png"))
            {
                // A missing resource yields a null image in that slot, and no icon is drawn for
                // that sign. The image is copied, as one read from a stream needs the stream open.
                if (imgStream == null) return null;
                using (Image img = Image.FromStream(imgStream)) return new Bitmap(img);
            }            
        }
        #endregion

        #region context item handler

        private void _cCopy_Click(object sender, ClickEventArgs e)
        {
            this.Copy();
        }

        private void _cShowDetails_Click(object sender, ClickEventArgs e)
        {
            // Details are shown for the selection's top row and rightmost column.
            ShowDetailsForm(Selection.TopRow, Selection.RightCol);
        }

        private void _cFieldSettings_Click(object sender, ClickEventArgs e)
        {
            // UserData is set each time the menu opens and is null when no field was under the
            // pointer.
            PivotField prop = _cFieldSettings.UserData as PivotField;
            if (prop != null)
            {
                _fpPanel.ShowFieldSettings(prop, null);
            }
        }


        #endregion

    }
}
