/*
 * Hosts a complete pivot-analysis screen in a single control. A field panel sits in the fixed left
 * pane of a split container, and a tab control beside it shows the pivot grid, a chart and a
 * raw-data grid, with a command toolbar above and a status strip below. Most public properties
 * forward to the panel, grid or chart, and events from the pivot engine and panel are raised again
 * as this control's own events. The whole view is serialized as XML made of the engine, print
 * document and chart subtrees. ViewDefinition exposes that XML as a string, and change
 * notification compares it with the last string seen. An ISupportInitialize counter holds back
 * raw-grid binding until initialization ends, and ThemeChanged styles the page and passes the
 * theme on to every child control.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;
using C1.Win.C1Chart;
using C1.Win.C1Command;
using C1.PivotEngine;
using C1.Win.FlexPivot.Localization;
using C1.Win.Localization;
using C1.Util.Licensing;
using SmartAssembly.Attributes;
using System.Drawing.Design;
using System.Security.Permissions;
using C1.Win.C1Themes.Shared;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Provides a complete user interface for FlexPivot applications.
    /// </summary>
    /// <remarks>
    /// <para>The <see cref="C1FlexPivotPage"/> control provides a graphical user interface for data 
    /// analysis based on the C1 FlexPivot engine.</para>
    /// 
    /// <para>Use the <see cref="DataSource"/> property to bind the control to a <see cref="DataTable"/>, 
    /// a <see cref="DataView"/>, or a custom object.</para>
    /// 
    /// <para>Use other properties such as <see cref="ShowTotalsForRows"/>,<see cref="ShowTotalsForColumns "/>,
    /// and <see cref="ShowZeros"/> to change how the data is presented.</para>
    /// 
    /// <para>Use the <see cref="PivotEngine"/> property to gain access to <see cref="C1PivotEngine"/> 
    /// instance, and all its <see cref="C1PivotField"/> collections.</para>
    /// </remarks>
    [C1Description("C1FlexPivotPage", "Provides a complete user interface for FlexPivot applications.")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1FlexPivotPage), "C1FlexPivotPage.png")]
    [DefaultProperty("DataSource")]
    [ComplexBindingProperties("DataSource", "DataMember")]
    [Docking(DockingBehavior.AutoDock)]
    [LicenseProvider]
    [DoNotObfuscateType]
    [ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
    [Designer(typeof(C1.Win.FlexPivot.Design.C1FlexPivotPageDesigner))]
    public class C1FlexPivotPage : C1BasePanel, ISupportInitialize, IC1ThemeControl
    {
        /// <summary>
        /// Created in the constructor and returned by Document. It is written into and read from
        /// the view XML, and the preview, print and report-options commands all use this same
        /// instance.
        /// </summary>
        C1FlexPivotPrintDocument _doc;                                // print document
        /// <summary>
        /// Built with the undo and redo commands so it can drive them. EndInit clears it, so
        /// property values set during initialization do not appear in the undo history.
        /// </summary>
        FlexPivotPageUndoStack _undo;                               // undo stack
        /// <summary>
        /// A counter rather than a flag, so nested BeginInit/EndInit pairs are allowed. Raw-grid
        /// binding is skipped while it is above zero and happens once it drops back to zero or
        /// below.
        /// </summary>
        int _initializing;                                          // suspend refresh/update

        /// <summary>
        /// The view XML string from the last time OnViewDefinitionChanged ran with a changed value.
        /// It starts as null, so the first call always finds a difference and raises the event.
        /// </summary>
        private string _lastViewDefinition;

        // theming support
        private object _theme;
        /// <summary>
        /// Key paths that ThemeChanged looks up in the theme to style the page itself. Each lookup
        /// passes its own default value, for example SystemColors.Control for the back color.
        /// </summary>
        const string c_BackColor = "WinForms\\Containers\\BackColor";
        const string c_ForeColor = "WinForms\\Containers\\ForeColor";
        const string c_Font = "WinForms\\Containers\\Font";
        const string c_BackgroundImage = "WinForms\\Containers\\BackgroundImage";
        const string c_BackgroundImageLayout = "WinForms\\Containers\\BackgroundImageLayout";

        /// <summary>
        /// Shows the About box.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowAboutBox()
        {
            ProviderInfo.ShowAboutBox(this);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="C1FlexPivotPage"/> class.
        /// </summary>
        public C1FlexPivotPage()
        {
            // Runs the license check for this type before InitializeComponent creates any child
            // control.
            ProviderInfo.Validate(typeof(C1FlexPivotPage), this);
            InitializeComponent();
            // Runs after InitializeComponent, so the child controls already exist when their texts
            // are replaced with localized strings.
            StringsManager.LocalizeControl(typeof(Strings), this, typeof(C1FlexPivotPage));

            //  set unique tab style
            _tab.TabStyle = TabStyleEnum.Rounded;

            // set grid style as with the FlexPivotGrid
            _rawDataGrid.VisualStyle = _fpGrid.VisualStyle;

            // create printing document
            _doc = new C1FlexPivotPrintDocument(this);

            // create undo stack
            _undo = new FlexPivotPageUndoStack(this, _cmdUndo, _cmdRedo);

            // initialize chart types menu
            string[] chartTypes = Strings.ChartTypes.Split('|');
            // Builds one menu command for each ChartType value. The localized Strings.ChartTypes
            // list is split on '|' and indexed by the enum's integer value, so the list must
            // follow the enum's order. For example, if the list has three entries, any chart type
            // whose integer value is 3 or higher shows its enum name instead.
            foreach (ChartType chartType in Enum.GetValues(typeof(ChartType)))
            {
                // This bounds check is what lets a shorter localized list work without throwing an
                // index error.
                string text = (int)chartType < chartTypes.Length ? chartTypes[(int)chartType] : chartType.ToString();
                // UserData holds the enum value, which both cmdChartType_Click and UpdateMenus
                // cast back to ChartType. The initial check mark mirrors the chart's current type.
                var cmd = new C1.Win.C1Command.C1Command
                {
                    Text = text,
                    UserData = chartType,
                    Checked = FlexPivotChart.ChartType == chartType
                };
                // The command is added to the holder before its link goes into the Chart Type
                // submenu, which has no links from the designer and gets them only here.
                cmd.Click += cmdChartType_Click;
                _commandHolder.Commands.Add(cmd);
                var link = new C1CommandLink(cmd);
                _cmChartType.CommandLinks.Add(link);
            }

            // initialize chart palette menu
            foreach (ColorGeneration colorGeneration in Enum.GetValues(typeof(ColorGeneration)))
            {
                // Custom and Default are left out, so the palette menu lists only the named color
                // generations. Their text is the enum name and is not localized.
                if (colorGeneration == ColorGeneration.Custom || colorGeneration == ColorGeneration.Default)
                    continue;
                // As with chart types, UserData carries the enum value that cmdPallete_Click and
                // UpdateMenus read back.
                var cmd = new C1.Win.C1Command.C1Command
                {
                    Text = colorGeneration.ToString(),
                    UserData = colorGeneration,
                    Checked = FlexPivotChart.ColorGeneration == colorGeneration,
                };
                // Every palette command shares one handler, which tells the commands apart by the
                // clicked link's UserData.
                cmd.Click += cmdPallete_Click;
                _commandHolder.Commands.Add(cmd);
                var link = new C1CommandLink(cmd);
                _cmChartPalette.CommandLinks.Add(link);
            }

            // re-raise C1PivotEngine events
            var eng = PivotEngine;
            // Dispose removes these three engine subscriptions. Any handler added here needs a
            // matching removal there.
            eng.Updating += _fp_Updating;
            eng.Updated += _fp_Updated;
            eng.LoadedFields += _fp_LoadedFields;

            // re-raise FlexPivotPanel events
            FlexPivotPanel.DataSourceChanged += FlexPivotPanel_DataSourceChanged;
            // Panel view-definition changes go through OnViewDefinitionChanged, which raises the
            // page event only when the serialized XML has actually changed.
            FlexPivotPanel.ViewDefinitionChanged += FlexPivotPanel_ViewDefinitionChanged;
            // Dispose detaches this handler together with the two panel handlers before it.
            FlexPivotPanel.DataEngineConnectionChanged += FlexPivotPanel_DataEngineConnectionChanged;

            // bind data to controls
            _pgRawData.BindingContext = BindingContext;

            // extra events
            FlexPivotGrid.AfterSort += FlexPivotGrid_AfterSort;
            // A column resize is treated as a possible view change. The string comparison in
            // OnViewDefinitionChanged filters out resizes that leave the XML unchanged.
            FlexPivotGrid.AfterResizeColumn += FlexPivotGrid_AfterResizeColumn;
        }
        void _fp_Updating(object sender, EventArgs e)
        {
            OnUpdating(e);
        }
        /// <summary>
        /// The selection label is refreshed before Updated is raised, so subscribers already see
        /// the new record count and sum.
        /// </summary>
        void _fp_Updated(object sender, EventArgs e)
        {
            if (ShowSelectionStatus)
                _labelSelection.Text = GetSelectionMessage();
            OnUpdated(e);
        }
        void _fp_LoadedFields(object sender, EventArgs e)
        {
            OnLoadedFields(e);
        }
        void FlexPivotPanel_ViewDefinitionChanged(object sender, EventArgs e)
        {
            OnViewDefinitionChanged(e);
        }
        void FlexPivotPanel_DataSourceChanged(object sender, EventArgs e)
        {
            OnDataSourceChanged(e);
        }
        /// <summary>
        /// When a DataEngine table is connected, the raw grid binds to the engine's DataEngineView
        /// instead of the panel's DataSource. During initialization the binding is skipped, and
        /// EndInit later binds to DataSource and DataMember instead.
        /// </summary>
        void FlexPivotPanel_DataEngineConnectionChanged(object sender, EventArgs e)
        {
            if (_initializing <= 0)
                RawDataGrid.SetDataBinding(FlexPivotPanel.PivotEngine.DataEngineView, string.Empty);
            OnDataEngineConnectionChanged(e);
        }
        /// <summary>
        /// Resizing a pivot grid column may change the view XML, so it goes through the same
        /// compare-and-raise path as other view changes.
        /// </summary>
        void FlexPivotGrid_AfterResizeColumn(object sender, RowColEventArgs e)
        {
            OnViewDefinitionChanged(e);
        }
        void FlexPivotGrid_AfterSort(object sender, SortColEventArgs e)
        {
            // After the user sorts the grid, the chart is updated so that the order of its series
            // follows the grid.
            FlexPivotChart.Update();
        }

        //--------------------------------------------------------------------
        #region ** ISupportInitialize

        void ISupportInitialize.BeginInit()
        {
            // The counter is raised first, then the engine stops updating, and then the panel
            // starts its own initialization. EndInit undoes these steps in a matching order.
            _initializing++;
            PivotEngine.BeginUpdate();
            ((ISupportInitialize)FlexPivotPanel).BeginInit();
        }
        void ISupportInitialize.EndInit()
        {
            // Decrements first, lets the panel finish, and resumes the engine before any binding.
            // With two nested BeginInit calls, the first EndInit leaves the counter at 1 and skips
            // the raw-grid binding. Only the outermost call binds it. The undo history is cleared
            // on every call.
            _initializing--;
            ((ISupportInitialize)FlexPivotPanel).EndInit();
            PivotEngine.EndUpdate();
            // The raw grid reads DataSource and DataMember back from the panel, so it binds to the
            // values the panel actually kept.
            if (_initializing <= 0)
                RawDataGrid.SetDataBinding(FlexPivotPanel.DataSource, FlexPivotPanel.DataMember);

            // clear undo/redo
            _undo.Clear();
        }
        #endregion
        #region ** public interface

        /// <summary>
        /// Gets or sets the object that contains data to be analyzed.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1FlexPivotPage.DataSource", "Gets or sets the object that contains the data to be analyzed.")]
        [DefaultValue(null)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [AttributeProvider(typeof(IListSource))]
        [TypeConverter("System.Windows.Forms.Design.DataSourceConverter, System.Design")]
        public object DataSource
        {
            // Reads straight from the panel, which holds the data source for the page, the pivot
            // grid and the chart.
            get { return FlexPivotPanel.DataSource; }
            set
            {
                // The panel is set first, so the raw grid below binds to the panel's resulting
                // DataSource and DataMember rather than the raw argument. While initializing,
                // binding waits for EndInit.
                FlexPivotPanel.DataSource = value;
                if (_initializing <= 0)
                    RawDataGrid.SetDataBinding(FlexPivotPanel.DataSource, FlexPivotPanel.DataMember);
            }
        }
        /// <summary>
        /// Gets or sets the specific list in a <see cref="C1FlexPivotPage.DataSource"/> object to be analayzed.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1FlexPivotPage.DataMember", "Gets or sets the specific list in a DataSource object to be analyzed.")]
        [DefaultValue("")]
        [Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", "System.Drawing.Design.UITypeEditor")]
        public string DataMember
        {
            get { return FlexPivotPanel.DataMember; }
            set
            {
                // Same order as DataSource: update the panel, then rebind the raw grid from the
                // panel's pair of values unless initialization is in progress.
                FlexPivotPanel.DataMember = value;
                if (_initializing <= 0)
                    RawDataGrid.SetDataBinding(FlexPivotPanel.DataSource, FlexPivotPanel.DataMember);
            }
        }
        /// <summary>
        /// Gets or sets the type of row totals to include in the output table.
        /// </summary>
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.ShowTotalsRows", "Gets or sets the type of total rows to include in the output table.")]
        [DefaultValue(ShowTotals.GrandTotals)]
        [System.Obsolete("Use ShowTotalsForRows instead.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.FlexPivot.ShowTotals ShowTotalsRows
        {
            // Obsolete pass-through kept beside ShowTotalsForRows. Both forward to the panel.
            get { return FlexPivotPanel.ShowTotalsRows; }
            set { FlexPivotPanel.ShowTotalsRows = value; }
        }
        /// <summary>
        /// Gets or sets the type of column totals to include in the output table.
        /// </summary>
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.ShowTotalsColumns", "Gets or sets the type of total columns to include in the output table.")]
        [DefaultValue(ShowTotals.GrandTotals)]
        [System.Obsolete("Use ShowTotalsForColumns instead.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.FlexPivot.ShowTotals ShowTotalsColumns
        {
            // Obsolete pass-through to the panel's column-totals setting, superseded by
            // ShowTotalsForColumns.
            get { return FlexPivotPanel.ShowTotalsColumns; }
            set { FlexPivotPanel.ShowTotalsColumns = value; }
        }
        /// <summary>
        /// Gets or sets the type of row totals to include in the output table.
        /// </summary>
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.ShowTotalsRows", "Gets or sets the type of total rows to include in the output table.")]
        [DefaultValue(ShowTotals.GrandTotals)]
        public ShowTotals ShowTotalsForRows
        {
            // Also changed by the three row-total commands, whose check marks UpdateMenus
            // refreshes when the Grid menu opens.
            get { return FlexPivotPanel.ShowTotalsForRows; }
            set { FlexPivotPanel.ShowTotalsForRows = value; }
        }
        /// <summary>
        /// Gets or sets the type of column totals to include in the output table.
        /// </summary>
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.ShowTotalsColumns", "Gets or sets the type of total columns to include in the output table.")]
        [DefaultValue(ShowTotals.GrandTotals)]
        public ShowTotals ShowTotalsForColumns
        {
            // The column-total commands and UpdateMenus read and write this same panel setting.
            get { return FlexPivotPanel.ShowTotalsForColumns; }
            set { FlexPivotPanel.ShowTotalsForColumns = value; }
        }
        /// <summary>
        /// Whether to display zero values or leave the cells empty.
        /// </summary>
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.ShowZeros", "Whether to display zero values or leave the cells empty.")]
        [DefaultValue(true)]
        public bool ShowZeros
        {
            // Toggled by the Show Zeros command, whose check mark mirrors it through UpdateMenus.
            get { return FlexPivotPanel.ShowZeros; }
            set { FlexPivotPanel.ShowZeros = value; }
        }
        /// <summary>
        /// Whether to display row and column totals before regular data rows and columns.
        /// </summary>
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.TotalsBeforeData", "Whether to display row and column totals before regular data rows and columns.")]
        [DefaultValue(false)]
        public bool TotalsBeforeData
        {
            // Toggled by the Totals Before Data command. UpdateMenus syncs that command's check
            // mark from this value.
            get { return FlexPivotPanel.TotalsBeforeData; }
            set { FlexPivotPanel.TotalsBeforeData = value; }
        }
        /// <summary>
        /// Whether the page should include a tab showing the raw data.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1FlexPivotPage.ShowRawData", "Whether the page should include a tab showing the raw data.")]
        [DefaultValue(true)]
        public bool ShowRawData
        {
            get { return _showRawData; }
            set
            {
                // The flag is stored before the tab collection changes. The Contains checks make
                // setting the same value twice a no-op, so the raw data page is never added twice
                // or removed when it is absent.
                _showRawData = value;
                if (value)
                {
                    if (!_tab.TabPages.Contains(_pgRawData)) _tab.TabPages.Add(_pgRawData);
                }
                else
                {
                    if (_tab.TabPages.Contains(_pgRawData)) _tab.TabPages.Remove(_pgRawData);
                }
            }
        }
        /// <summary>
        /// Backing field for ShowRawData. Its initial true matches the declared default, since
        /// InitializeComponent puts the raw data page in the tab control.
        /// </summary>
        bool _showRawData = true;
        /// <summary>
        /// Caps the raw rows shown when connected to a DataEngine. The value lives in the panel's
        /// RawViewLimit, so this property keeps no state of its own.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1FlexPivotPage.RawGridLimit", "Maximum raw data rows to show when connected to C1 DataEngine.")]
        [DefaultValue(10000)]
        public int RawGridLimit
        {
            get { return FlexPivotPanel.RawViewLimit; }
            set
            {
                // Setting the current value returns before touching the panel.
                if (RawGridLimit == value) return;
                FlexPivotPanel.RawViewLimit = value;
            }
        }
        /// <summary>
        /// Whether to show the detail records when the user right-clicks a cell.
        /// </summary>
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.ShowDetailOnRightClick", "Whether to show the detail records when the user right-clicks a cell.")]
        [DefaultValue(false)]
        public bool ShowDetailOnRightClick
        {
            // Forwards to the pivot grid, which decides what a right-click on a cell shows.
            get { return FlexPivotGrid.ShowDetailOnRightClick; }
            set { FlexPivotGrid.ShowDetailOnRightClick = value; }
        }
        /// <summary>
        /// Gets or sets a value that determines the appearance of the grid.
        /// </summary>
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.VisualStyle", "Gets or sets a value that determines the appearance of the grid.")]
        [DefaultValue(C1.Win.C1FlexGrid.VisualStyle.Office2007Blue)]
        public C1.Win.C1FlexGrid.VisualStyle VisualStyle
        {
            get { return FlexPivotGrid.VisualStyle; }
            set
            {
                // Sets both grids so the raw data grid keeps matching the pivot grid, just as the
                // constructor arranges. The getter reads only the pivot grid.
                FlexPivotGrid.VisualStyle = value;
                RawDataGrid.VisualStyle = value;
            }
        }
        /// <summary>
        /// Chart type.
        /// </summary>
        [C1Category("Chart")]
        [C1Description("C1FlexPivotPage.ChartType", "Determines the type of chart to create.")]
        [DefaultValue(ChartType.Bar)]
        public ChartType ChartType
        {
            // Also changed from the Chart Type submenu, which checks the matching command.
            get { return FlexPivotChart.ChartType; }
            set { FlexPivotChart.ChartType = value; }
        }
        /// <summary>
        /// Color scheme for the chart.
        /// </summary>
        [C1Category("Chart")]
        [C1Description("C1FlexPivotPage.Palette", "Determines the color scheme for the chart.")]
        [DefaultValue(ColorGeneration.Office)]
        public ColorGeneration Palette
        {
            // Also set from the Palette submenu. The submenu leaves out Custom and Default, but
            // this property can still set them.
            get { return FlexPivotChart.ColorGeneration; }
            set { FlexPivotChart.ColorGeneration = value; }
        }
        /// <summary>
        /// Whether the chart should include a title.
        /// </summary>
        [C1Category("Chart")]
        [C1Description("C1FlexPivotPage.ShowTitle", "Whether the chart should include a title.")]
        [DefaultValue(true)]
        public bool ShowTitle
        {
            // Also toggled by the Show Title command, which additionally raises the view-change
            // check.
            get { return FlexPivotChart.ShowTitle; }
            set { FlexPivotChart.ShowTitle = value; }
        }
        /// <summary>
        /// Whether the chart should include a legend.
        /// </summary>
        [C1Category("Chart")]
        [C1Description("C1FlexPivotPage.ShowLegend", "Whether the chart should include a legend.")]
        [DefaultValue(ShowLegend.Automatic)]
        public ShowLegend ShowLegend
        {
            // Forwards to the chart. No menu command changes the legend setting.
            get { return FlexPivotChart.ShowLegend; }
            set { FlexPivotChart.ShowLegend = value; }
        }
        /// <summary>
        /// Whether the chart should include gridlines along the X axis.
        /// </summary>
        [C1Category("Chart")]
        [C1Description("C1FlexPivotPage.ShowGridLines", "Whether the chart should include gridlines along the X axis.")]
        [DefaultValue(true)]
        public bool ShowGridLines
        {
            // Also toggled by the Show Gridlines command.
            get { return FlexPivotChart.ShowGridLines; }
            set { FlexPivotChart.ShowGridLines = value; }
        }
        /// <summary>
        /// Whether the chart series should be stacked or placed side-by-side.
        /// </summary>
        [C1Category("Chart")]
        [C1Description("C1FlexPivotPage.Stacked", "Whether the chart series should be stacked or placed side-by-side.")]
        [DefaultValue(true)]
        public bool Stacked
        {
            // Also toggled by the Stacked command.
            get { return FlexPivotChart.Stacked; }
            set { FlexPivotChart.Stacked = value; }
        }
        /// <summary>
        /// Whether the chart should display only totals.
        /// </summary>
        [C1Category("Chart")]
        [C1Description("C1FlexPivotPage.ChartTotals", "Whether the chart should display only totals.")]
        [DefaultValue(false)]
        public bool ChartTotals
        {
            get { return FlexPivotChart.ChartTotals; }
            set
            {
                // A totals-only chart depends on column totals. If the engine has none, turning
                // this on switches the engine to grand totals. Turning it off leaves the totals
                // setting unchanged.
                FlexPivotChart.ChartTotals = value;
                if (value && PivotEngine.ShowTotalsColumns == ShowTotals.NoTotals)
                    PivotEngine.ShowTotalsColumns = ShowTotals.GrandTotals;
            }
        }
        /// <summary>
        /// Gets the <see cref="C1FlexPivotPrintDocument"/> object used to print and preview the output.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1FlexPivotPrintDocument Document
        {
            // The same instance for the page's whole lifetime. Nothing in this class replaces it.
            get { return _doc; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the page should handle shortcut keys (open/save/undo/redo).
        /// </summary>
        [C1Description("C1FlexPivotPage.ShortcutsEnabled", "Whether the page should handle shortcut keys (open/save/undo/redo).")]
        [DefaultValue(true)]
        public bool ShortcutsEnabled
        {
            // Read by ProcessCmdKey. When false, Ctrl+Z, Ctrl+Y, Ctrl+S and Ctrl+O go to the base
            // handler untouched.
            get { return _shortcutsEnabled; }
            set { _shortcutsEnabled = value; }
        }
        private bool _shortcutsEnabled = true;
        /// <summary>
        /// Gets or sets a value whether the toolbar should include undo/redo buttons.
        /// </summary>
        [C1Description("C1FlexPivotPage.ShowUndoRedo", "Whether the toolbar should include undo/redo buttons.")]
        [DefaultValue(true)]
        public bool ShowUndoRedo
        {
            // Reports the undo button's visibility. The setter changes undo and redo together, so
            // they stay in step whenever they are set through this property.
            get { return _cmdUndo.Visible; }
            set
            {
                if (value != ShowUndoRedo)
                    _cmdUndo.Visible = _cmdRedo.Visible = value;
            }
        }
        /// <summary>
        /// Occurs before the output table is updated
        /// </summary>
        [C1Description("C1FlexPivotPage.Updating", "Occurs before the output table is updated")]
        public event EventHandler Updating;

        /// <summary>
        /// Raises the <see cref="Updating" /> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
        protected virtual void OnUpdating(EventArgs e)
        {
            // Raised from the engine's Updating event, with this page as the sender.
            if (Updating != null)
                Updating(this, e);
        }
        /// <summary>
        /// Occurs after the output table has been updated
        /// </summary>
        [C1Description("C1FlexPivotPage.Updated", "Occurs after the output table has been updated")]
        public event EventHandler Updated;

        /// <summary>
        /// Raises the <see cref="Updated" /> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
        protected virtual void OnUpdated(EventArgs e)
        {
            // Raised from the engine's Updated event, after _fp_Updated has refreshed the
            // selection label.
            if (Updated != null)
                Updated(this, e);
        }
        /// <summary>
        /// Occurs after the fields have been loaded
        /// </summary>
        [C1Description("C1FlexPivotPage.LoadedFields", "Occurs after the fields have been loaded")]
        public event EventHandler LoadedFields;
        /// <summary>
        /// Raises the <see cref="LoadedFields" /> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
        protected virtual void OnLoadedFields(EventArgs e)
        {
            // Raised when the engine reports that its fields were loaded.
            if (this.LoadedFields != null)
                this.LoadedFields(this, e);
        }

        /// <summary>
        /// Occurs when the value of the <see cref="ViewDefinition" /> property changes.
        /// </summary>
        [C1Description("C1FlexPivotPage.ViewDefinitionChanged", "Occurs when the value of the ViewDefinition property changes.")]
        public event EventHandler ViewDefinitionChanged;

        /// <summary>
        /// Raises the <see cref="ViewDefinitionChanged" /> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
        protected virtual void OnViewDefinitionChanged(EventArgs e)
        {
            // Serializes the whole view on every call and raises the event only when the text
            // differs from the last one recorded. Callers such as chart toggles, column resizes
            // and report options can therefore call it freely, but each call costs a full XML
            // write of the engine, document and chart.
            string viewDefinition = ViewDefinition;
            if (viewDefinition != _lastViewDefinition)
            {
                _lastViewDefinition = viewDefinition;
                if (this.ViewDefinitionChanged != null)
                    this.ViewDefinitionChanged(this, e);
            }
        }
        /// <summary>
        /// Occurs when the value of the <see cref="DataSource" /> property changes.
        /// </summary>
        [C1Description("C1FlexPivotPage.DataSourceChanged", "Occurs when the data source changes.")]
        public event EventHandler DataSourceChanged;
        /// <summary>
        /// Raises the <see cref="DataSourceChanged" /> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
        protected virtual void OnDataSourceChanged(EventArgs e)
        {
            // Relays the panel's DataSourceChanged with this page as the sender.
            if (this.DataSourceChanged != null)
                this.DataSourceChanged(this, e);
        }
        /// <summary>
        /// Occurs when a DataEngine table is connected
        /// </summary>
        [C1Description("C1FlexPivotPage.DataEngineConnectionChanged", "Occurs when a DataEngine table is connected.")]
        public event EventHandler DataEngineConnectionChanged;
        protected virtual void OnDataEngineConnectionChanged(EventArgs e)
        {
            // Called after the raw grid has been rebound in
            // FlexPivotPanel_DataEngineConnectionChanged.
            if (this.DataEngineConnectionChanged != null)
                this.DataEngineConnectionChanged(this, e);
        }
        /// <summary>
        /// Override onFont change to update Toolbar Height and StatusStrip Font value.
        /// </summary>
        /// <param name="e">Event Arguments</param>
        protected override void OnFontChanged(EventArgs e)
        {
            // The toolbar height grows with the font but never drops below 26 pixels. A font
            // height of 13 gives Max(26, 23) = 26, and a height of 20 gives 30. The status strip
            // takes the same font.
            _toolbar.Height = Math.Max(26, this.Font.Height + 10);
            _statusStrip.Font = this.Font;
            base.OnFontChanged(e);
        }
        #endregion

        //--------------------------------------------------------------------
        #region ** private interface

        /// <summary>
        ///  Gets the embedded <see cref="C1FlexPivotPanel"/> control that provides the data layout user interface.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1FlexPivotPanel FlexPivotPanel
        {
            // Every pass-through property in this class eventually reads from or writes to this
            // panel, its engine, the grid or the chart.
            get { return _fpPanel; }
        }
        /// <summary>
        /// Gets the embedded <see cref="C1.FlexPivot.C1FlexPivotEngine"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.Obsolete("Use PivotEngine instead.")]
        public C1.FlexPivot.C1FlexPivotEngine FlexPivotEngine
        {
            // Obsolete accessor, kept alongside PivotEngine.
            get { return FlexPivotPanel.FlexPivotEngine; }
        }
        /// <summary>
        ///  Gets the embedded <see cref="C1PivotEngine"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1PivotEngine PivotEngine
        {
            // The engine belongs to the panel. Reading it through the panel means the page always
            // works with the panel's current engine.
            get { return FlexPivotPanel.PivotEngine; }
        }
        /// <summary>
        ///  Gets the embedded <see cref="C1DockingTab"/> control.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1DockingTab TabControl
        {
            get { return _tab;  }
        }
        /// <summary>
        ///  Gets the top <see cref="C1ToolBar"/> control.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1ToolBar ToolBar
        {
            get { return _toolbar; }
        }
        /// <summary>
        ///  Gets the Open/Load command.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.Win.C1Command.C1Command CommandOpen
        {
            get { return _cmdOpen; }
        }
        /// <summary>
        ///  Gets the Save command.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.Win.C1Command.C1Command CommandSave
        {
            get { return _cmdSave; }
        }
        /// <summary>
        ///  Gets the Grid menu.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1CommandMenu MenuGrid
        {
            get { return _cmGrid; }
        }
        /// <summary>
        ///  Gets the Chart menu.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1CommandMenu MenuChart
        {
            get { return _cmChart; }
        }
        /// <summary>
        ///  Gets the Report menu.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1CommandMenu MenuReport
        {
            get { return _cmReport; }
        }
        /// <summary>
        ///  Gets the bottom <see cref="ToolStripStatusLabel"/> control.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStripStatusLabel LabelStatus
        {
            get { return _labelStatus; }
        }
        /// <summary>
        ///  Gets the right side <see cref="ToolStripStatusLabel"/> control.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStripStatusLabel LabelSelection
        {
            get { return _labelSelection; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the control should show the sum of the selected cells in the status bar.
        /// </summary>
        [C1Category("Grid")]
        [DefaultValue(true)]
        [C1Description("C1FlexPivotPage.ShowSelectionStatus", "Gets or sets whether the control should show the sum of the selected cells in the status bar.")]
        public bool ShowSelectionStatus
        {
            get { return _showSelectionStatus; }
            set { _showSelectionStatus = value; }
        }
        bool _showSelectionStatus = true;
        /// <summary>
        /// Gets the embedded <see cref="C1FlexPivotGrid"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1FlexPivotGrid FlexPivotGrid
        {
            get { return _fpGrid;}
        }

        /// <summary>
        /// Gets the embedded <see cref="C1FlexPivotChart"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1FlexPivotChart FlexPivotChart
        {
            get { return _fpChart; }
        }
        /// <summary>
        /// Gets the embedded flex grid that shows the raw data.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.Win.C1FlexGrid.C1FlexGrid RawDataGrid
        {
            get { return _rawDataGrid; }
        }
        protected override void Dispose(bool disposing)
        {
            // Detaches the engine, panel and grid handlers that the constructor attached. Each
            // owner is checked for null before its handlers are removed.
            if (FlexPivotPanel != null)
            {
                if (this.PivotEngine != null)
                {
                    var eng = this.PivotEngine;
                    eng.Updating -= _fp_Updating;
                    eng.Updated -= _fp_Updated;
                    eng.LoadedFields -= _fp_LoadedFields;
                }
                FlexPivotPanel.DataSourceChanged -= FlexPivotPanel_DataSourceChanged;
                FlexPivotPanel.ViewDefinitionChanged -= FlexPivotPanel_ViewDefinitionChanged;
                FlexPivotPanel.DataEngineConnectionChanged -= FlexPivotPanel_DataEngineConnectionChanged;
            }
            if (FlexPivotGrid != null)
            {
                FlexPivotGrid.AfterSort -= FlexPivotGrid_AfterSort;
                FlexPivotGrid.AfterResizeColumn -= FlexPivotGrid_AfterResizeColumn;
            }
            // The designer container is disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        //--------------------------------------------------------------------
        #region ** event handlers
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only the four exact combinations below match. Because keyData includes the
            // modifiers, Ctrl+Shift+Z matches no case and goes to the base handler.
            if (ShortcutsEnabled)
            {
                // get command associated with this shortcut key
                C1.Win.C1Command.C1Command cmd = null;
                // Maps the shortcut to the same command object the toolbar uses, so it goes
                // through the same click handler and enabled state.
                switch (keyData)
                {
                    case Keys.Control | Keys.Z:
                        cmd = _cmdUndo;
                        break;
                    case Keys.Control | Keys.Y:
                        cmd = _cmdRedo;
                        break;
                    case Keys.Control | Keys.S:
                        cmd = _cmdSave;
                        break;
                    case Keys.Control | Keys.O:
                        cmd = _cmdOpen;
                        break;
                }

                // Only a command the user could click is fired, so hiding the buttons or disabling
                // undo also disables the shortcut. A fired key is handled; any other goes to the
                // base handler, and its result is returned.
                if (cmd != null && cmd.Visible && cmd.Enabled)
                {
                    // PerformClick raises the command's Click event, so the shortcut runs the
                    // toolbar's handler. Undo and redo work only through the handlers the undo
                    // stack wires up.
                    cmd.PerformClick();
                    return true;
                }
            }

            // base
            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// Loads a view file chosen by the user. Any exception from ReadXml is shown in a message
        /// box, and subtrees applied before the failure stay applied.
        /// </summary>
        void _cmdOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                // The filter and default extension come from localized strings that Save also
                // uses, so both dialogs offer the same file type.
                dlg.Filter = Strings.FileDialogFilter;
                dlg.DefaultExt = Strings.FileDialogDefaultExt;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        ReadXml(dlg.FileName);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        /// <summary>
        /// Writes the current view through WriteXml(string), which overwrites an existing file.
        /// Errors are reported in a message box.
        /// </summary>
        void _cmdSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = Strings.FileDialogFilter;
                dlg.DefaultExt = Strings.FileDialogDefaultExt;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        WriteXml(dlg.FileName);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        /// <summary>
        /// Exports the pivot grid, chosen by the file extension. The extension is lowercased, so
        /// "Sales.CSV" matches ".csv".
        /// </summary>
        void _cmdExport_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = Strings.ExportDialogFilter;
                dlg.DefaultExt = ".xlsx";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Both .xlsx and .xls go to the Excel branch. Any other extension,
                        // including .txt or none, writes tab-delimited text.
                        switch (Path.GetExtension(dlg.FileName).ToLower())
                        {
                            case ".xlsx":
                            case ".xls":
                                // Fixed cells are included so the exported sheet keeps the row and
                                // column headers, and merged ranges keep the grouped header
                                // layout.
                                FlexPivotGrid.SaveGrid(dlg.FileName, FileFormatEnum.Excel, FileFlags.IncludeFixedCells | FileFlags.SaveMergedRanges | FileFlags.OpenXml, Encoding.UTF8);
                                break;
                            case ".csv":
                                // CSV and tab-text exports keep the fixed header cells but pass no
                                // merge flag.
                                FlexPivotGrid.SaveGrid(dlg.FileName, FileFormatEnum.TextComma, FileFlags.IncludeFixedCells, Encoding.UTF8);
                                break;
                            default: // .txt
                                FlexPivotGrid.SaveGrid(dlg.FileName, FileFormatEnum.TextTab, FileFlags.IncludeFixedCells, Encoding.UTF8);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        /// <summary>
        /// These six handlers set the panel directly. Their check marks are refreshed by
        /// UpdateMenus the next time the Grid menu opens.
        /// </summary>
        void _cmdRowGrandTotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowTotalsForRows = ShowTotals.GrandTotals;
        }
        void _cmdRowSubtotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowTotalsForRows = ShowTotals.Subtotals;
        }
        void _cmdRowNoTotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowTotalsForRows = ShowTotals.NoTotals;
        }
        void _cmdColGrandTotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowTotalsForColumns = ShowTotals.GrandTotals;
        }
        void _cmdColSubtotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowTotalsForColumns = ShowTotals.Subtotals;
        }
        void _cmdColNoTotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowTotalsForColumns = ShowTotals.NoTotals;
        }
        void _cmdShowZeros_Click(object sender, ClickEventArgs e)
        {
            // Flips the panel's setting. The check mark follows through UpdateMenus on the next
            // popup.
            FlexPivotPanel.ShowZeros = !FlexPivotPanel.ShowZeros;
        }
        void _cmdTotalsBeforeData_Click(object sender, ClickEventArgs e)
        {
            // Flips the panel's totals placement, and UpdateMenus later mirrors the new value.
            FlexPivotPanel.TotalsBeforeData = !FlexPivotPanel.TotalsBeforeData;
        }
        void _cmdShowTitle_Click(object sender, ClickEventArgs e)
        {
            // Chart settings are part of the view XML (the chart writes its own subtree), so each
            // chart toggle asks OnViewDefinitionChanged to compare and notify.
            FlexPivotChart.ShowTitle = !FlexPivotChart.ShowTitle;
            OnViewDefinitionChanged(EventArgs.Empty);
        }
        void _cmdShowGridLines_Click(object sender, ClickEventArgs e)
        {
            // Same pattern as Show Title: toggle, then run the view-change check.
            FlexPivotChart.ShowGridLines = !FlexPivotChart.ShowGridLines;
            OnViewDefinitionChanged(EventArgs.Empty);
        }
        void _cmdStacked_Click(object sender, ClickEventArgs e)
        {
            // Toggles stacking and lets OnViewDefinitionChanged decide whether listeners need to
            // hear about it.
            FlexPivotChart.Stacked = !FlexPivotChart.Stacked;
            OnViewDefinitionChanged(EventArgs.Empty);
        }
        void _cmdChartTotals_Click(object sender, ClickEventArgs e)
        {
            // Changes the chart directly, so it skips the engine adjustment that the ChartTotals
            // property setter makes.
            FlexPivotChart.ChartTotals = !FlexPivotChart.ChartTotals;
            OnViewDefinitionChanged(EventArgs.Empty);
        }
        /// <summary>
        /// The clicked command's UserData holds the ChartType chosen in the constructor. The chart
        /// changes and the view-change check runs only when the type actually differs.
        /// </summary>
        void cmdChartType_Click(object sender, ClickEventArgs e)
        {
            if (FlexPivotChart.ChartType != (ChartType)e.CallerLink.Command.UserData)
            {
                FlexPivotChart.ChartType = (ChartType)e.CallerLink.Command.UserData;
                OnViewDefinitionChanged(EventArgs.Empty);
            }
            // Radio-style check marks: only the clicked link stays checked, even when the type did
            // not change.
            foreach (C1CommandLink link in _cmChartType.CommandLinks)
            {
                link.Command.Checked = link == e.CallerLink;
            }
        }
        void cmdPallete_Click(object sender, ClickEventArgs e)
        {
            // Mirrors cmdChartType_Click for palettes. The color generation is compared, assigned
            // only when different, and then announced.
            if (FlexPivotChart.ColorGeneration != (ColorGeneration)e.CallerLink.Command.UserData)
            {
                FlexPivotChart.ColorGeneration = (ColorGeneration)e.CallerLink.Command.UserData;
                OnViewDefinitionChanged(EventArgs.Empty);
            }
            // Unchecks every palette command except the one whose link was clicked.
            foreach (C1CommandLink link in _cmChartPalette.CommandLinks)
            {
                link.Command.Checked = link == e.CallerLink;
            }
        }
        /// <summary>
        /// The menu refreshes its check marks every time it opens, so changes made through
        /// properties, handlers or a loaded view are shown correctly.
        /// </summary>
        void _cmGrid_Popup(object sender, EventArgs e)
        {
            UpdateMenus();
        }
        /// <summary>
        /// The Chart menu uses the same refresh, which also covers the chart-type and palette
        /// submenus.
        /// </summary>
        void _cmChart_Popup(object sender, EventArgs e)
        {
            UpdateMenus();
        }
        /// <summary>
        /// Clicking the Report button itself, rather than one of its items, opens the print
        /// preview.
        /// </summary>
        void _cmReport_Click(object sender, ClickEventArgs e)
        {
            _cmdPreview_Click(sender, e);
        }
        void _cmdPreview_Click(object sender, ClickEventArgs e)
        {
            // The preview dialog is owned by the top-level control and takes the page's font and
            // current theme. Its Document is cleared after the dialog closes and before the using
            // block disposes it.
            using (C1FlexPivotPrintPreviewDialog dlg = new C1FlexPivotPrintPreviewDialog(this.TopLevelControl))
            {
                dlg.Font = this.Font;
                dlg.Document = Document;
                if (_theme != null)
                    dlg.ApplyTheme(_theme);
                dlg.ShowDialog(this);
                dlg.Document = null;
            }
        }
        /// <summary>
        /// Print runs only when the user confirms the dialog, and it prints the same document used
        /// for preview.
        /// </summary>
        void _cmdPrint_Click(object sender, ClickEventArgs e)
        {
            using (PrintDialog dlg = new PrintDialog())
            {
                dlg.Document = Document;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    dlg.Document.Print();
                }
            }
        }
        void _cmdReportOptions_Click(object sender, ClickEventArgs e)
        {
            // Report options belong to the print document, which is part of the view XML, so a
            // confirmed dialog runs the view-change check.
            if (Document.ShowOptions(_theme) == DialogResult.OK)
            {
                OnViewDefinitionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The selection sum is shown only while the Grid tab is selected, so switching tabs
        /// recomputes the message.
        /// </summary>
        void _tab_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ShowSelectionStatus)
                _labelSelection.Text = GetSelectionMessage();
        }
        /// <summary>
        /// Recomputes the record count and the sum of the selected cells whenever the grid
        /// selection changes, unless ShowSelectionStatus is false.
        /// </summary>
        void _fpGrid_SelChange(object sender, EventArgs e)
        {
            if (ShowSelectionStatus) 
                _labelSelection.Text = GetSelectionMessage();
        }
        void _splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // After the user drags the splitter, focus goes back to the field panel.
            _fpPanel.Focus();
        }
        #endregion

        //--------------------------------------------------------------------
        #region ** XML serialization

        /// <summary>
        /// Writes the current view to a file.
        /// </summary>
        /// <param name="path">The file to write to.</param>
        public void WriteXml(string path)
        {
            // FileMode.Create replaces the contents of an existing file. The XML is written with
            // the engine's writer settings.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                // Uses the same writer settings as the ViewDefinition getter, so a saved file and
                // the string form have the same layout.
                using (XmlWriter xw = XmlWriter.Create(fs, C1PivotEngine.GetXmlWriterSettings()))
                {
                    WriteXml(xw);
                }
            }
        }
        /// <summary>
        /// Writes the current view to an <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="xw">The destination <see cref="XmlWriter"/>.</param>
        public void WriteXml(XmlWriter xw)
        {
            // write root element
            xw.WriteStartElement("C1FlexPivotPage");

            // write subitems
            this.PivotEngine.WriteXml(xw);
            // Written in the order engine, print document, chart, all inside the C1FlexPivotPage
            // root. ReadXml matches subtrees by name, so it does not depend on this order.
            this.Document.WriteXml(xw);
            this.FlexPivotChart.WriteXml(xw);

            // close root element
            xw.WriteEndElement();
        }
        /// <summary>
        /// Reads a view from a file.
        /// </summary>
        /// <param name="path">The file to read from.</param>
        public void ReadXml(string path)
        {
            // Opened read-only. ReadXml(XmlReader) does the actual parsing.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                XmlReader xr = XmlReader.Create(fs);
                ReadXml(xr);
            }
        }
        /// <summary>
        /// Reads a view from an <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="xr">The source <see cref="XmlReader"/>.</param>
        public void ReadXml(XmlReader xr)
        {
            // Scans nodes from the reader's current position. Each recognized element is handed to
            // its owner as a subtree, while the root and unknown elements are stepped over. Both
            // engine element names are accepted, so files with either name load into the current
            // engine.
            bool done = false;
            while (!done)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.Name)
                    {
                        case "C1FlexPivotEngine":
                        case "C1PivotEngine":
                            this.PivotEngine.ReadXml(xr.ReadSubtree());
                            break;
                        case "C1FlexPivotPrintDocument":
                            Document.ReadXml(xr.ReadSubtree());
                            break;
                        case "C1FlexPivotChart":
                            this.FlexPivotChart.ReadXml(xr.ReadSubtree());
                            break;
                        default:
                            break;
                    }
                }
                // Stops on the closing root tag so that no content after the page element is
                // consumed. The reader is left positioned on that end tag.
                if (xr.NodeType == XmlNodeType.EndElement && xr.Name == "C1FlexPivotPage")
                {
                    break;
                }
                // Read returns false at the end of input, which also ends the loop when no closing
                // root tag is found.
                done = !xr.Read();
            }
        }
        /// <summary>
        /// Gets or sets a string containing the current view definition.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ViewDefinition
        {
            get
            {
                // Builds a new XML string from the current state on every get.
                // OnViewDefinitionChanged calls this getter too.
                var sb = new System.Text.StringBuilder();
                using (var xw = XmlWriter.Create(sb, C1PivotEngine.GetXmlWriterSettings()))
                {
                    WriteXml(xw);
                }
                return sb.ToString();
            }
            set
            {
                // A null value makes the StringReader constructor throw ArgumentNullException
                // before anything is read.
                var xr = XmlReader.Create(new System.IO.StringReader(value));
                ReadXml(xr);
                // The event fires only if the view serialized after loading differs from the last
                // recorded string, so assigning the current definition again raises nothing.
                OnViewDefinitionChanged(EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Returns the status text. First comes a record count, taken from an IList source or from
        /// the DataEngine view size. Then, while the Grid tab shows a multi-cell selection and
        /// value fields exist, a non-zero sum is appended. For example, 1200 rows and a selection
        /// summing 345.5 under format "N2" give the record text followed by the sum text showing
        /// 345.50. Without an engine or source, the result is empty.
        /// </summary>
        string GetSelectionMessage()
        {
            var eng = this.PivotEngine;
            string s = string.Empty;
            if (eng != null)
            {
                if (eng.DataSource != null || eng.IsDataEngineConnected)
                {
                    // A source that is not an IList gives no record count here, for example a
                    // DataTable, which exposes its rows only through IListSource. The sum can
                    // still be appended below.
                    if (eng.DataSource is IList list)
                        s = string.Format(Strings.RecordCount, list.Count);
                    else if (eng.IsDataEngineConnected)
                        s = string.Format(Strings.RecordCount, eng.DataEngineView.Size);

                    // Sums are limited to the pivot grid tab, because the chart and raw-data tabs
                    // do not use this grid's selection.
                    if (_tab.SelectedTab == _pgFlexPivotGrid && eng.ValueFields.Count > 0)
                    {
                        if (!FlexPivotGrid.Selection.IsSingleCell)
                        {
                            // A single selected cell is skipped, and a sum of exactly zero adds no
                            // text.
                            double sum = FlexPivotGrid.Aggregate(AggregateEnum.Sum);
                            if (sum != 0)
                            {
                                // Uses the format of the engine's ValueField only when that
                                // field's type is numeric. Otherwise a null format gives the
                                // default double text.
                                var format = C1.PivotEngine.Internal.Types.IsNumeric(eng.ValueField.Type) ? eng.ValueField.Format : null;
                                s = s + string.Format(Strings.SelectionSum, sum.ToString(format));
                            }
                        }
                    }
                }
            }            
            return s;
        }
        /// <summary>
        /// Copies the current property values into every menu check mark. It runs whenever the Grid
        /// or Chart menu opens.
        /// </summary>
        void UpdateMenus()
        {
            // rows/cols totals
            _cmdRowGrandTotals.Checked = ShowTotalsForRows == ShowTotals.GrandTotals;
            _cmdRowSubtotals.Checked = ShowTotalsForRows == ShowTotals.Subtotals;
            _cmdRowNoTotals.Checked = ShowTotalsForRows == ShowTotals.NoTotals;
            _cmdColGrandTotals.Checked = ShowTotalsForColumns == ShowTotals.GrandTotals;
            _cmdColSubtotals.Checked = ShowTotalsForColumns == ShowTotals.Subtotals;
            _cmdColNoTotals.Checked = ShowTotalsForColumns == ShowTotals.NoTotals;

            // other options
            _cmdShowZeros.Checked = ShowZeros;
            _cmdTotalsBeforeData.Checked = TotalsBeforeData;
            _cmdShowTitle.Checked = ShowTitle;
            _cmdStacked.Checked = Stacked;
            _cmdShowGridLines.Checked = ShowGridLines;
            _cmdChartTotals.Checked = ChartTotals;

            // chart type
            foreach (C1CommandLink link in _cmChartType.CommandLinks)
            {
                // Matches each link's UserData against the chart's current type, so exactly the
                // matching entry is checked, or none if no entry matches.
                link.Command.Checked = FlexPivotChart.ChartType == (ChartType)link.Command.UserData;
            }
            // chart palette
            foreach (C1CommandLink link in _cmChartPalette.CommandLinks)
            {
                // Same matching for palettes. A chart set to Custom or Default leaves every
                // palette entry unchecked, since neither has a command.
                link.Command.Checked = FlexPivotChart.ColorGeneration == (ColorGeneration)link.Command.UserData;
            }
        }

        /// <summary>
        /// Called when the theme changed.
        /// </summary>
        /// <param name="newTheme">New theme.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ThemeChanged(object newTheme)
        {
            // The raw theme is kept for the preview and report-options dialogs. If wrapping it in
            // a proxy throws, both the proxy and the stored theme become null, and the page falls
            // back to resetting its own look.
            _theme = newTheme;
            C1ThemeProxy theme = null;
            if (newTheme != null)
            {
                try
                {
                    theme = new C1ThemeProxy(newTheme);
                }
                catch
                {
                    theme = null;
                    _theme = null;
                }
            }

            // Without a usable theme, the page, status strip and both status labels go back to
            // their default colors, font and background.
            if (theme == null)
            {
                ResetControlTheme(this);
                ResetControlTheme(_statusStrip);
                ResetControlTheme(_labelSelection);
                ResetControlTheme(_labelStatus);
            }
            else
            {
                // Each property is set in its own try block, so one failing lookup leaves the
                // other properties to be applied.
                try { BackColor = theme.GetColor(c_BackColor, SystemColors.Control); } catch { }
                try { ForeColor = theme.GetColor(c_ForeColor, SystemColors.ControlText); } catch { }
                // The font is taken from the theme only when the theme defines it. Otherwise it is
                // reset. Either change may trigger OnFontChanged, which resizes the toolbar.
                try { if (theme.HasValue(c_Font)) Font = theme.GetFont(c_Font); else ResetFont(); } catch { }
                try { BackgroundImage = theme.GetImage(c_BackgroundImage, null); } catch { }
                try { BackgroundImageLayout = theme.GetEnum<ImageLayout>(c_BackgroundImageLayout, ImageLayout.Tile); } catch { }

                // The status strip and its labels are styled through the proxy and are not passed
                // newTheme directly.
                theme.ApplyThemeToObject(_statusStrip);
                theme.ApplyThemeToObject(_labelSelection);
                theme.ApplyThemeToObject(_labelStatus);
            }

            // Child controls receive newTheme itself, even when the proxy could not be created, so
            // each child handles the value on its own.
            _tab.ThemeChanged(newTheme);
            _toolbar.ThemeChanged(newTheme);

            _tab.ThemeChanged(newTheme);
            _fpPanel.ThemeChanged(newTheme);
            _fpGrid.ThemeChanged(newTheme);
            _fpChart.ThemeChanged(newTheme);
            _rawDataGrid.ThemeChanged(newTheme);

        }
        /// <summary>
        /// Puts a control back to its default colors, font and background. Each step has its own
        /// try block so a failure in one does not stop the rest.
        /// </summary>
        void ResetControlTheme(Control control)
        {
            try { control.ResetForeColor(); } catch { }
            try { control.BackgroundImage = null; } catch { }
            try { control.BackgroundImageLayout = ImageLayout.None; } catch { }
            try { control.ResetBackColor(); } catch { }
            try { control.ResetFont(); } catch { }
        }
        /// <summary>
        /// The ToolStripItem version of the same reset, used for the status labels, which are not
        /// Controls.
        /// </summary>
        void ResetControlTheme(ToolStripItem item)
        {
            try { item.ResetForeColor(); } catch { }
            try { item.BackgroundImage = null; } catch { }
            try { item.BackgroundImageLayout = ImageLayout.None; } catch { }
            try { item.ResetBackColor(); } catch { }
            try { item.ResetFont(); } catch { }
        }

        #region ** designer generated code
        /// <summary>
        /// Disposed in Dispose only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;   // required by designer

        // ** main layout components
        private StatusStrip _statusStrip;                 // provides status & output totals
        /// <summary>
        /// Holds the Grid, Chart and Raw Data pages. Its selection change updates the status sum.
        /// </summary>
        private C1DockingTab _tab;                        // tab panel below toolbar
        private C1DockingTabPage _pgFlexPivotGrid;        // embedded flex control
        private C1DockingTabPage _pgFlexPivotChart;       // embedded chart
        /// <summary>
        /// Added to or removed from the tab control by ShowRawData.
        /// </summary>
        private C1DockingTabPage _pgRawData;              // raw data grid
        private SplitContainer _splitContainer;             // fixed pane - scrolling pane
        /// <summary>
        /// Its DataSource is the panel. It raises SelChange, AfterSort and AfterResizeColumn, which
        /// this page handles.
        /// </summary>
        private C1FlexPivotGrid _fpGrid;                        // grid host
        private C1FlexPivotChart _fpChart;                      // chart host
        private C1.Win.C1FlexGrid.C1FlexGrid _rawDataGrid;      // raw grid host
        private C1FlexPivotPanel _fpPanel;                        // fixed panel content
        /// <summary>
        /// Its text comes from GetSelectionMessage.
        /// </summary>
        private ToolStripStatusLabel _labelSelection;     // labels for status and output summary
        private ToolStripStatusLabel _labelStatus;

        // ** toolbar elements
        private C1ToolBar _toolbar;                                 // top toolbar
        /// <summary>
        /// Besides the commands registered in InitializeComponent, the constructor adds one command
        /// for each chart type and each listed palette.
        /// </summary>
        private C1CommandHolder _commandHolder;
        // ** top toolbar elements
        private C1CommandLink _cmlOpen;
        private C1.Win.C1Command.C1Command _cmdOpen;
        private C1CommandLink _cmlSave;
        private C1.Win.C1Command.C1Command _cmdSave;
        private C1CommandLink _cmlExport;
        private C1.Win.C1Command.C1Command _cmdExport;
        private C1CommandLink _cmlUndo;
        /// <summary>
        /// Undo and redo start disabled. Their enabled state and clicks are left to the undo stack
        /// that receives them in the constructor.
        /// </summary>
        private C1.Win.C1Command.C1Command _cmdUndo;
        private C1CommandLink _cmlRedo;
        private C1.Win.C1Command.C1Command _cmdRedo;
        // grid menu
        private C1CommandMenu _cmGrid;
        /// <summary>
        /// The toolbar link for the Grid menu.
        /// </summary>
        private C1CommandLink cmlGrid;
        private C1CommandLink _cmlSubotalRows;
        private C1CommandMenu _cmSubotalRows;
        private C1CommandLink _cmlRowGrandTotals;
        private C1.Win.C1Command.C1Command _cmdRowGrandTotals;
        private C1CommandLink _cmlRowSubtotals;
        private C1.Win.C1Command.C1Command _cmdRowSubtotals;
        private C1CommandLink _cmlRowNoTotals;
        private C1.Win.C1Command.C1Command _cmdRowNoTotals;
        private C1CommandLink _cmlSubotalCols;
        private C1CommandMenu _cmSubotalCols;
        private C1CommandLink _cmlColGrandTotals;
        private C1.Win.C1Command.C1Command _cmdColGrandTotals;
        private C1CommandLink _cmlColSubtotals;
        private C1.Win.C1Command.C1Command _cmdColSubtotals;
        private C1CommandLink _cmlColNoTotals;
        private C1.Win.C1Command.C1Command _cmdColNoTotals;
        private C1CommandLink _cmlShowZeros;
        private C1.Win.C1Command.C1Command _cmdShowZeros;
        private C1CommandLink _cmlTotalsBeforeData;
        private C1.Win.C1Command.C1Command _cmdTotalsBeforeData;

        // chart menu
        private C1CommandMenu _cmChart;
        private C1CommandLink _cmlChart;
        private C1CommandLink _cmlChartType;
        /// <summary>
        /// Has no links from InitializeComponent. The constructor fills it with one link per
        /// ChartType value.
        /// </summary>
        private C1CommandMenu _cmChartType;
        private C1CommandLink _cmlChartPalette;
        /// <summary>
        /// Filled by the constructor with one link per color generation except Custom and Default.
        /// </summary>
        private C1CommandMenu _cmChartPalette;
        private C1CommandLink _cmlShowTitle;
        private C1.Win.C1Command.C1Command _cmdShowTitle;
        private C1CommandLink _cmlShowGridLines;
        private C1.Win.C1Command.C1Command _cmdShowGridLines;
        private C1CommandLink _cmlStacked;
        private C1.Win.C1Command.C1Command _cmdStacked;
        private C1CommandLink _cmlChartTotals;
        private C1.Win.C1Command.C1Command _cmdChartTotals;

        // report menu
        private C1CommandMenu _cmReport;
        private C1CommandLink _cmlReport;
        private C1CommandLink _cmlPreview;
        /// <summary>
        /// Also reached by clicking the Report button itself, through _cmReport_Click.
        /// </summary>
        private C1.Win.C1Command.C1Command _cmdPreview;
        private C1CommandLink _cmlPrint;
        private C1.Win.C1Command.C1Command _cmdPrint;
        private C1CommandLink _cmlReportOptions;
        /// <summary>
        /// Its handler runs the view-change check after the dialog is confirmed.
        /// </summary>
        private C1.Win.C1Command.C1Command _cmdReportOptions;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(C1FlexPivotPage));
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._fpPanel = new C1.Win.FlexPivot.C1FlexPivotPanel();
            this._tab = new C1.Win.C1Command.C1DockingTab();
            this._pgFlexPivotGrid = new C1.Win.C1Command.C1DockingTabPage();
            this._fpGrid = new C1.Win.FlexPivot.C1FlexPivotGrid();
            this._pgFlexPivotChart = new C1.Win.C1Command.C1DockingTabPage();
            this._fpChart = new C1.Win.FlexPivot.C1FlexPivotChart();
            this._pgRawData = new C1.Win.C1Command.C1DockingTabPage();
            this._rawDataGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._labelStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this._labelSelection = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolbar = new C1.Win.C1Command.C1ToolBar();
            this._commandHolder = new C1.Win.C1Command.C1CommandHolder();
            this._cmdOpen = new C1.Win.C1Command.C1Command();
            this._cmdSave = new C1.Win.C1Command.C1Command();
            this._cmdExport = new C1.Win.C1Command.C1Command();
            this._cmdUndo = new C1.Win.C1Command.C1Command();
            this._cmdRedo = new C1.Win.C1Command.C1Command();
            this._cmGrid = new C1.Win.C1Command.C1CommandMenu();
            this._cmlSubotalRows = new C1.Win.C1Command.C1CommandLink();
            this._cmSubotalRows = new C1.Win.C1Command.C1CommandMenu();
            this._cmlRowGrandTotals = new C1.Win.C1Command.C1CommandLink();
            this._cmdRowGrandTotals = new C1.Win.C1Command.C1Command();
            this._cmlRowSubtotals = new C1.Win.C1Command.C1CommandLink();
            this._cmdRowSubtotals = new C1.Win.C1Command.C1Command();
            this._cmlRowNoTotals = new C1.Win.C1Command.C1CommandLink();
            this._cmdRowNoTotals = new C1.Win.C1Command.C1Command();
            this._cmlSubotalCols = new C1.Win.C1Command.C1CommandLink();
            this._cmSubotalCols = new C1.Win.C1Command.C1CommandMenu();
            this._cmlColGrandTotals = new C1.Win.C1Command.C1CommandLink();
            this._cmdColGrandTotals = new C1.Win.C1Command.C1Command();
            this._cmlColSubtotals = new C1.Win.C1Command.C1CommandLink();
            this._cmdColSubtotals = new C1.Win.C1Command.C1Command();
            this._cmlColNoTotals = new C1.Win.C1Command.C1CommandLink();
            this._cmdColNoTotals = new C1.Win.C1Command.C1Command();
            this._cmlShowZeros = new C1.Win.C1Command.C1CommandLink();
            this._cmdShowZeros = new C1.Win.C1Command.C1Command();
            this._cmlTotalsBeforeData = new C1.Win.C1Command.C1CommandLink();
            this._cmdTotalsBeforeData = new C1.Win.C1Command.C1Command();
            this._cmChart = new C1.Win.C1Command.C1CommandMenu();
            this._cmlChartType = new C1.Win.C1Command.C1CommandLink();
            this._cmChartType = new C1.Win.C1Command.C1CommandMenu();
            this._cmlChartPalette = new C1.Win.C1Command.C1CommandLink();
            this._cmChartPalette = new C1.Win.C1Command.C1CommandMenu();
            this._cmlShowTitle = new C1.Win.C1Command.C1CommandLink();
            this._cmdShowTitle = new C1.Win.C1Command.C1Command();
            this._cmlShowGridLines = new C1.Win.C1Command.C1CommandLink();
            this._cmdShowGridLines = new C1.Win.C1Command.C1Command();
            this._cmlStacked = new C1.Win.C1Command.C1CommandLink();
            this._cmdStacked = new C1.Win.C1Command.C1Command();
            this._cmlChartTotals = new C1.Win.C1Command.C1CommandLink();
            this._cmdChartTotals = new C1.Win.C1Command.C1Command();
            this._cmReport = new C1.Win.C1Command.C1CommandMenu();
            this._cmlPreview = new C1.Win.C1Command.C1CommandLink();
            this._cmdPreview = new C1.Win.C1Command.C1Command();
            this._cmlPrint = new C1.Win.C1Command.C1CommandLink();
            this._cmdPrint = new C1.Win.C1Command.C1Command();
            this._cmlReportOptions = new C1.Win.C1Command.C1CommandLink();
            this._cmdReportOptions = new C1.Win.C1Command.C1Command();
            this._cmlOpen = new C1.Win.C1Command.C1CommandLink();
            this._cmlSave = new C1.Win.C1Command.C1CommandLink();
            this._cmlExport = new C1.Win.C1Command.C1CommandLink();
            this._cmlUndo = new C1.Win.C1Command.C1CommandLink();
            this._cmlRedo = new C1.Win.C1Command.C1CommandLink();
            this.cmlGrid = new C1.Win.C1Command.C1CommandLink();
            this._cmlChart = new C1.Win.C1Command.C1CommandLink();
            this._cmlReport = new C1.Win.C1Command.C1CommandLink();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fpPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tab)).BeginInit();
            this._tab.SuspendLayout();
            this._pgFlexPivotGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fpGrid)).BeginInit();
            this._pgFlexPivotChart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fpChart)).BeginInit();
            this._pgRawData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._rawDataGrid)).BeginInit();
            this._statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._commandHolder)).BeginInit();
            this.SuspendLayout();
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this._fpPanel);
            resources.ApplyResources(this._splitContainer.Panel1, "_splitContainer.Panel1");
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._tab);
            this._splitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this._splitContainer_SplitterMoved);
            // 
            // _fpPanel
            // 
            resources.ApplyResources(this._fpPanel, "_fpPanel");
            this._fpPanel.Name = "_fpPanel";
            // 
            // _tab
            // 
            this._tab.Controls.Add(this._pgFlexPivotGrid);
            this._tab.Controls.Add(this._pgFlexPivotChart);
            this._tab.Controls.Add(this._pgRawData);
            resources.ApplyResources(this._tab, "_tab");
            this._tab.Name = "_tab";
            this._tab.TabsShowFocusCues = false;
            this._tab.TabsSpacing = 0;
            this._tab.SelectedIndexChanged += new System.EventHandler(this._tab_SelectedIndexChanged);
            // 
            // _pgFlexPivotGrid
            // 
            this._pgFlexPivotGrid.Controls.Add(this._fpGrid);
            resources.ApplyResources(this._pgFlexPivotGrid, "_pgFlexPivotGrid");
            this._pgFlexPivotGrid.Name = "_pgFlexPivotGrid";
            this._pgFlexPivotGrid.Text = "Grid";
            // 
            // _fpGrid
            // 
            this._fpGrid.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.FixedOnly;
            this._fpGrid.AllowMergingFixed = ((C1.Win.C1FlexGrid.AllowMergingEnum)((C1.Win.C1FlexGrid.AllowMergingEnum.Custom | C1.Win.C1FlexGrid.AllowMergingEnum.Free)));
            this._fpGrid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            resources.ApplyResources(this._fpGrid, "_fpGrid");
            this._fpGrid.DataSource = this._fpPanel;
            this._fpGrid.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this._fpGrid.Name = "_fpGrid";
            this._fpGrid.Rows.Count = 1;
            this._fpGrid.StyleInfo = resources.GetString("_fpGrid.StyleInfo");
            this._fpGrid.SubtotalBackground = System.Drawing.Color.Empty;
            this._fpGrid.SelChange += new System.EventHandler(this._fpGrid_SelChange);
            // 
            // _pgFlexPivotChart
            // 
            this._pgFlexPivotChart.Controls.Add(this._fpChart);
            resources.ApplyResources(this._pgFlexPivotChart, "_pgFlexPivotChart");
            this._pgFlexPivotChart.Name = "_pgFlexPivotChart";
            this._pgFlexPivotChart.Text = "Chart";
            // 
            // _fpChart
            // 
            this._fpChart.DataSource = this._fpPanel;
            resources.ApplyResources(this._fpChart, "_fpChart");
            this._fpChart.Name = "_fpChart";
            // 
            // _pgRawData
            // 
            this._pgRawData.Controls.Add(this._rawDataGrid);
            resources.ApplyResources(this._pgRawData, "_pgRawData");
            this._pgRawData.Name = "_pgRawData";
            this._pgRawData.Text = "Raw Data";
            // 
            // _rawDataGrid
            // 
            this._rawDataGrid.AllowEditing = false;
            this._rawDataGrid.AutoClipboard = true;
            this._rawDataGrid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            this._rawDataGrid.ClipboardCopyMode = C1.Win.C1FlexGrid.ClipboardCopyModeEnum.DataOnly;
            resources.ApplyResources(this._rawDataGrid, "_rawDataGrid");
            this._rawDataGrid.Name = "_rawDataGrid";
            // 
            // _statusStrip
            // 
            this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._labelStatus,
            this._labelSelection});
            resources.ApplyResources(this._statusStrip, "_statusStrip");
            this._statusStrip.Name = "_statusStrip";
            this._statusStrip.SizingGrip = false;
            // 
            // _labelStatus
            // 
            this._labelStatus.Name = "_labelStatus";
            resources.ApplyResources(this._labelStatus, "_labelStatus");
            this._labelStatus.Spring = true;
            // 
            // _labelSelection
            // 
            this._labelSelection.Name = "_labelSelection";
            resources.ApplyResources(this._labelSelection, "_labelSelection");
            // 
            // _toolbar
            // 
            resources.ApplyResources(this._toolbar, "_toolbar");
            this._toolbar.CommandHolder = this._commandHolder;
            this._toolbar.CommandLinks.AddRange(new C1.Win.C1Command.C1CommandLink[] {
            this._cmlOpen,
            this._cmlSave,
            this._cmlExport,
            this._cmlUndo,
            this._cmlRedo,
            this.cmlGrid,
            this._cmlChart,
            this._cmlReport});
            this._toolbar.Movable = false;
            this._toolbar.Name = "_toolbar";
            this._toolbar.Text = "FlexPivot";
            this._toolbar.VisualStyle = C1.Win.C1Command.VisualStyle.System;
            this._toolbar.VisualStyleBase = C1.Win.C1Command.VisualStyle.System;
            // 
            // _commandHolder
            // 
            this._commandHolder.Commands.Add(this._cmdOpen);
            this._commandHolder.Commands.Add(this._cmdSave);
            this._commandHolder.Commands.Add(this._cmdExport);
            this._commandHolder.Commands.Add(this._cmdUndo);
            this._commandHolder.Commands.Add(this._cmdRedo);
            this._commandHolder.Commands.Add(this._cmGrid);
            this._commandHolder.Commands.Add(this._cmChart);
            this._commandHolder.Commands.Add(this._cmReport);
            this._commandHolder.Commands.Add(this._cmSubotalRows);
            this._commandHolder.Commands.Add(this._cmSubotalCols);
            this._commandHolder.Commands.Add(this._cmdShowZeros);
            this._commandHolder.Commands.Add(this._cmdTotalsBeforeData);
            this._commandHolder.Commands.Add(this._cmChartType);
            this._commandHolder.Commands.Add(this._cmChartPalette);
            this._commandHolder.Commands.Add(this._cmdShowTitle);
            this._commandHolder.Commands.Add(this._cmdShowGridLines);
            this._commandHolder.Commands.Add(this._cmdStacked);
            this._commandHolder.Commands.Add(this._cmdChartTotals);
            this._commandHolder.Commands.Add(this._cmdPreview);
            this._commandHolder.Commands.Add(this._cmdPrint);
            this._commandHolder.Commands.Add(this._cmdReportOptions);
            this._commandHolder.Commands.Add(this._cmdRowGrandTotals);
            this._commandHolder.Commands.Add(this._cmdRowSubtotals);
            this._commandHolder.Commands.Add(this._cmdRowNoTotals);
            this._commandHolder.Commands.Add(this._cmdColGrandTotals);
            this._commandHolder.Commands.Add(this._cmdColSubtotals);
            this._commandHolder.Commands.Add(this._cmdColNoTotals);
            this._commandHolder.Owner = this;
            this._commandHolder.VisualStyle = C1.Win.C1Command.VisualStyle.System;
            // 
            // _cmdOpen
            // 
            this._cmdOpen.Image = ((System.Drawing.Image)(resources.GetObject("_cmdOpen.Image")));
            this._cmdOpen.Name = "_cmdOpen";
            this._cmdOpen.Text = "Load View";
            this._cmdOpen.ToolTipText = "Load FlexPivot view from a file.";
            this._cmdOpen.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdOpen_Click);
            resources.ApplyResources(this._cmdOpen, "_cmdOpen");
            // 
            // _cmdSave
            // 
            this._cmdSave.Image = ((System.Drawing.Image)(resources.GetObject("_cmdSave.Image")));
            this._cmdSave.Name = "_cmdSave";
            this._cmdSave.Text = "Save View";
            this._cmdSave.ToolTipText = "Save current FlexPivot view to a file.";
            this._cmdSave.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdSave_Click);
            resources.ApplyResources(this._cmdSave, "_cmdSave");
            // 
            // _cmdExport
            // 
            this._cmdExport.Image = ((System.Drawing.Image)(resources.GetObject("_cmdExport.Image")));
            this._cmdExport.Name = "_cmdExport";
            this._cmdExport.Text = "Export";
            this._cmdExport.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdExport_Click);
            resources.ApplyResources(this._cmdExport, "_cmdExport");
            // 
            // _cmdUndo
            // 
            this._cmdUndo.Enabled = false;
            this._cmdUndo.Image = ((System.Drawing.Image)(resources.GetObject("_cmdUndo.Image")));
            this._cmdUndo.Name = "_cmdUndo";
            this._cmdUndo.Text = "&Undo";
            resources.ApplyResources(this._cmdUndo, "_cmdUndo");
            // 
            // _cmdRedo
            // 
            this._cmdRedo.Enabled = false;
            this._cmdRedo.Image = ((System.Drawing.Image)(resources.GetObject("_cmdRedo.Image")));
            this._cmdRedo.Name = "_cmdRedo";
            this._cmdRedo.Text = "&Redo";
            resources.ApplyResources(this._cmdRedo, "_cmdRedo");
            // 
            // _cmGrid
            // 
            this._cmGrid.CommandLinks.AddRange(new C1.Win.C1Command.C1CommandLink[] {
            this._cmlSubotalRows,
            this._cmlSubotalCols,
            this._cmlShowZeros,
            this._cmlTotalsBeforeData});
            this._cmGrid.HideNonRecentLinks = false;
            this._cmGrid.Image = ((System.Drawing.Image)(resources.GetObject("_cmGrid.Image")));
            this._cmGrid.Name = "_cmGrid";
            this._cmGrid.Text = "Grid";
            this._cmGrid.ToolTipText = "Customize grid view.";
            this._cmGrid.ShowToolTips = true;
            this._cmGrid.VisualStyleBase = C1.Win.C1Command.VisualStyle.System;
            this._cmGrid.Popup += new System.EventHandler(this._cmGrid_Popup);
            resources.ApplyResources(this._cmGrid, "_cmGrid");
            // 
            // _cmlSubotalRows
            // 
            this._cmlSubotalRows.Command = this._cmSubotalRows;
            // 
            // _cmSubotalRows
            // 
            this._cmSubotalRows.CommandLinks.AddRange(new C1.Win.C1Command.C1CommandLink[] {
            this._cmlRowGrandTotals,
            this._cmlRowSubtotals,
            this._cmlRowNoTotals});
            this._cmSubotalRows.HideNonRecentLinks = false;
            this._cmSubotalRows.Image = ((System.Drawing.Image)(resources.GetObject("_cmSubotalRows.Image")));
            this._cmSubotalRows.Name = "_cmSubotalRows";
            this._cmSubotalRows.Text = "Total Rows";
            this._cmSubotalRows.ShowToolTips = true;
            this._cmSubotalRows.VisualStyleBase = C1.Win.C1Command.VisualStyle.System;
            resources.ApplyResources(this._cmSubotalRows, "_cmSubotalRows");
            // 
            // _cmlRowGrandTotals
            // 
            this._cmlRowGrandTotals.Command = this._cmdRowGrandTotals;
            // 
            // _cmdRowGrandTotals
            // 
            this._cmdRowGrandTotals.Checked = true;
            this._cmdRowGrandTotals.Name = "_cmdRowGrandTotals";
            this._cmdRowGrandTotals.Text = "Grand Totals";
            this._cmdRowGrandTotals.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdRowGrandTotals_Click);
            resources.ApplyResources(this._cmdRowGrandTotals, "_cmdRowGrandTotals");
            // 
            // _cmlRowSubtotals
            // 
            this._cmlRowSubtotals.Command = this._cmdRowSubtotals;
            this._cmlRowSubtotals.SortOrder = 1;
            // 
            // _cmdRowSubtotals
            // 
            this._cmdRowSubtotals.Name = "_cmdRowSubtotals";
            this._cmdRowSubtotals.Text = "Subtotals";
            this._cmdRowSubtotals.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdRowSubtotals_Click);
            resources.ApplyResources(this._cmdRowSubtotals, "_cmdRowSubtotals");
            // 
            // _cmlRowNoTotals
            // 
            this._cmlRowNoTotals.Command = this._cmdRowNoTotals;
            this._cmlRowNoTotals.SortOrder = 2;
            // 
            // _cmdRowNoTotals
            // 
            this._cmdRowNoTotals.Name = "_cmdRowNoTotals";
            this._cmdRowNoTotals.Text = "None";
            this._cmdRowNoTotals.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdRowNoTotals_Click);
            resources.ApplyResources(this._cmdRowNoTotals, "_cmdRowNoTotals");
            // 
            // _cmlSubotalCols
            // 
            this._cmlSubotalCols.Command = this._cmSubotalCols;
            this._cmlSubotalCols.SortOrder = 1;
            // 
            // _cmSubotalCols
            // 
            this._cmSubotalCols.CommandLinks.AddRange(new C1.Win.C1Command.C1CommandLink[] {
            this._cmlColGrandTotals,
            this._cmlColSubtotals,
            this._cmlColNoTotals});
            this._cmSubotalCols.HideNonRecentLinks = false;
            this._cmSubotalCols.Image = ((System.Drawing.Image)(resources.GetObject("_cmSubotalCols.Image")));
            this._cmSubotalCols.Name = "_cmSubotalCols";
            this._cmSubotalCols.Text = "Total Columns";
            this._cmSubotalCols.ShowToolTips = true;
            this._cmSubotalCols.VisualStyleBase = C1.Win.C1Command.VisualStyle.System;
            resources.ApplyResources(this._cmSubotalCols, "_cmSubotalCols");
            // 
            // _cmlColGrandTotals
            // 
            this._cmlColGrandTotals.Command = this._cmdColGrandTotals;
            // 
            // _cmdColGrandTotals
            // 
            this._cmdColGrandTotals.Checked = true;
            this._cmdColGrandTotals.Name = "_cmdColGrandTotals";
            this._cmdColGrandTotals.Text = "Grand Totals";
            this._cmdColGrandTotals.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdColGrandTotals_Click);
            resources.ApplyResources(this._cmdColGrandTotals, "_cmdColGrandTotals");
            // 
            // _cmlColSubtotals
            // 
            this._cmlColSubtotals.Command = this._cmdColSubtotals;
            this._cmlColSubtotals.SortOrder = 1;
            // 
            // _cmdColSubtotals
            // 
            this._cmdColSubtotals.Name = "_cmdColSubtotals";
            this._cmdColSubtotals.Text = "Subtotals";
            this._cmdColSubtotals.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdColSubtotals_Click);
            resources.ApplyResources(this._cmdColSubtotals, "_cmdColSubtotals");
            // 
            // _cmlColNoTotals
            // 
            this._cmlColNoTotals.Command = this._cmdColNoTotals;
            this._cmlColNoTotals.SortOrder = 2;
            // 
            // _cmdColNoTotals
            // 
            this._cmdColNoTotals.Name = "_cmdColNoTotals";
            this._cmdColNoTotals.Text = "None";
            this._cmdColNoTotals.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdColNoTotals_Click);
            resources.ApplyResources(this._cmdColNoTotals, "_cmdColNoTotals");
            // 
            // _cmlShowZeros
            // 
            this._cmlShowZeros.Command = this._cmdShowZeros;
            this._cmlShowZeros.Delimiter = true;
            this._cmlShowZeros.SortOrder = 2;
            // 
            // _cmdShowZeros
            // 
            this._cmdShowZeros.Checked = true;
            this._cmdShowZeros.Name = "_cmdShowZeros";
            this._cmdShowZeros.Text = "Show Zeros";
            this._cmdShowZeros.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdShowZeros_Click);
            resources.ApplyResources(this._cmdShowZeros, "_cmdShowZeros");
            // 
            // _cmlTotalsBeforeData
            // 
            this._cmlTotalsBeforeData.Command = this._cmdTotalsBeforeData;
            this._cmlTotalsBeforeData.SortOrder = 3;
            // 
            // _cmdTotalsBeforeData
            // 
            this._cmdTotalsBeforeData.Checked = true;
            this._cmdTotalsBeforeData.Name = "_cmdTotalsBeforeData";
            this._cmdTotalsBeforeData.Text = "Totals Before Data";
            this._cmdTotalsBeforeData.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdTotalsBeforeData_Click);
            resources.ApplyResources(this._cmdTotalsBeforeData, "_cmdTotalsBeforeData");
            // 
            // _cmChart
            // 
            this._cmChart.CommandLinks.AddRange(new C1.Win.C1Command.C1CommandLink[] {
            this._cmlChartType,
            this._cmlChartPalette,
            this._cmlShowTitle,
            this._cmlShowGridLines,
            this._cmlStacked,
            this._cmlChartTotals});
            this._cmChart.HideNonRecentLinks = false;
            this._cmChart.Image = ((System.Drawing.Image)(resources.GetObject("_cmChart.Image")));
            this._cmChart.Name = "_cmChart";
            this._cmChart.Text = "Chart";
            this._cmChart.ToolTipText = "Customize Chart view.";
            this._cmChart.ShowToolTips = true;
            this._cmChart.VisualStyleBase = C1.Win.C1Command.VisualStyle.System;
            this._cmChart.Popup += new System.EventHandler(this._cmChart_Popup);
            resources.ApplyResources(this._cmChart, "_cmChart");
            // 
            // _cmlChartType
            // 
            this._cmlChartType.Command = this._cmChartType;
            // 
            // _cmChartType
            // 
            this._cmChartType.HideNonRecentLinks = false;
            this._cmChartType.Name = "_cmChartType";
            this._cmChartType.Text = "Chart Type";
            this._cmChartType.ShowToolTips = true;
            this._cmChartType.VisualStyleBase = C1.Win.C1Command.VisualStyle.System;
            resources.ApplyResources(this._cmChartType, "_cmChartType");
            // 
            // _cmlChartPalette
            // 
            this._cmlChartPalette.Command = this._cmChartPalette;
            this._cmlChartPalette.SortOrder = 1;
            // 
            // _cmChartPalette
            // 
            this._cmChartPalette.HideNonRecentLinks = false;
            this._cmChartPalette.Name = "_cmChartPalette";
            this._cmChartPalette.Text = "Palette";
            this._cmChartPalette.ShowToolTips = true;
            this._cmChartPalette.VisualStyleBase = C1.Win.C1Command.VisualStyle.System;
            resources.ApplyResources(this._cmChartPalette, "_cmChartPalette");
            // 
            // _cmlShowTitle
            // 
            this._cmlShowTitle.Command = this._cmdShowTitle;
            this._cmlShowTitle.Delimiter = true;
            this._cmlShowTitle.SortOrder = 2;
            // 
            // _cmdShowTitle
            // 
            this._cmdShowTitle.Checked = true;
            this._cmdShowTitle.Name = "_cmdShowTitle";
            this._cmdShowTitle.Text = "Show Title";
            this._cmdShowTitle.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdShowTitle_Click);
            resources.ApplyResources(this._cmdShowTitle, "_cmdShowTitle");
            // 
            // _cmlShowGridLines
            // 
            this._cmlShowGridLines.Command = this._cmdShowGridLines;
            this._cmlShowGridLines.SortOrder = 3;
            // 
            // _cmdShowGridLines
            // 
            this._cmdShowGridLines.Checked = true;
            this._cmdShowGridLines.Name = "_cmdShowGridLines";
            this._cmdShowGridLines.Text = "Show Gridlines";
            this._cmdShowGridLines.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdShowGridLines_Click);
            resources.ApplyResources(this._cmdShowGridLines, "_cmdShowGridLines");
            // 
            // _cmlStacked
            // 
            this._cmlStacked.Command = this._cmdStacked;
            this._cmlStacked.SortOrder = 4;
            // 
            // _cmdStacked
            // 
            this._cmdStacked.Checked = true;
            this._cmdStacked.Name = "_cmdStacked";
            this._cmdStacked.Text = "Stacked";
            this._cmdStacked.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdStacked_Click);
            resources.ApplyResources(this._cmdStacked, "_cmdStacked");
            // 
            // _cmlChartTotals
            // 
            this._cmlChartTotals.Command = this._cmdChartTotals;
            this._cmlChartTotals.SortOrder = 5;
            // 
            // _cmdChartTotals
            // 
            this._cmdChartTotals.Name = "_cmdChartTotals";
            this._cmdChartTotals.Text = "Totals Only";
            this._cmdChartTotals.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdChartTotals_Click);
            resources.ApplyResources(this._cmdChartTotals, "_cmdChartTotals");
            // 
            // _cmReport
            // 
            this._cmReport.CommandLinks.AddRange(new C1.Win.C1Command.C1CommandLink[] {
            this._cmlPreview,
            this._cmlPrint,
            this._cmlReportOptions});
            this._cmReport.HideNonRecentLinks = false;
            this._cmReport.Image = ((System.Drawing.Image)(resources.GetObject("_cmReport.Image")));
            this._cmReport.Name = "_cmReport";
            this._cmReport.Text = "Report";
            this._cmReport.ToolTipText = "Generate reports based on the current view.";
            this._cmReport.ShowToolTips = true;
            this._cmReport.VisualStyleBase = C1.Win.C1Command.VisualStyle.System;
            this._cmReport.Click += new C1.Win.C1Command.ClickEventHandler(this._cmReport_Click);
            resources.ApplyResources(this._cmReport, "_cmReport");
            // 
            // _cmlPreview
            // 
            this._cmlPreview.Command = this._cmdPreview;
            // 
            // _cmdPreview
            // 
            this._cmdPreview.Image = ((System.Drawing.Image)(resources.GetObject("_cmdPreview.Image")));
            this._cmdPreview.Name = "_cmdPreview";
            this._cmdPreview.Text = "Print Pre&view...";
            this._cmdPreview.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdPreview_Click);
            resources.ApplyResources(this._cmdPreview, "_cmdPreview");
            // 
            // _cmlPrint
            // 
            this._cmlPrint.Command = this._cmdPrint;
            this._cmlPrint.SortOrder = 1;
            // 
            // _cmdPrint
            // 
            this._cmdPrint.Image = ((System.Drawing.Image)(resources.GetObject("_cmdPrint.Image")));
            this._cmdPrint.Name = "_cmdPrint";
            this._cmdPrint.Text = "&Print...";
            this._cmdPrint.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdPrint_Click);
            resources.ApplyResources(this._cmdPrint, "_cmdPrint");
            // 
            // _cmlReportOptions
            // 
            this._cmlReportOptions.Command = this._cmdReportOptions;
            this._cmlReportOptions.Delimiter = true;
            this._cmlReportOptions.SortOrder = 2;
            // 
            // _cmdReportOptions
            // 
            this._cmdReportOptions.Image = ((System.Drawing.Image)(resources.GetObject("_cmdReportOptions.Image")));
            this._cmdReportOptions.Name = "_cmdReportOptions";
            this._cmdReportOptions.Text = "&Options...";
            this._cmdReportOptions.Click += new C1.Win.C1Command.ClickEventHandler(this._cmdReportOptions_Click);
            resources.ApplyResources(this._cmdReportOptions, "_cmdReportOptions");
            // 
            // _cmlOpen
            // 
            this._cmlOpen.Command = this._cmdOpen;
            // 
            // _cmlSave
            // 
            this._cmlSave.Command = this._cmdSave;
            this._cmlSave.SortOrder = 1;
            // 
            // _cmlExport
            // 
            this._cmlExport.Command = this._cmdExport;
            this._cmlExport.SortOrder = 2;
            // 
            // _cmlUndo
            // 
            this._cmlUndo.Command = this._cmdUndo;
            this._cmlUndo.Delimiter = true;
            this._cmlUndo.SortOrder = 3;
            // 
            // _cmlRedo
            // 
            this._cmlRedo.Command = this._cmdRedo;
            this._cmlRedo.SortOrder = 4;
            // 
            // cmlGrid
            // 
            this.cmlGrid.ButtonLook = ((C1.Win.C1Command.ButtonLookFlags)((C1.Win.C1Command.ButtonLookFlags.Text | C1.Win.C1Command.ButtonLookFlags.Image)));
            this.cmlGrid.Command = this._cmGrid;
            this.cmlGrid.Delimiter = true;
            this.cmlGrid.SortOrder = 5;
            // 
            // _cmlChart
            // 
            this._cmlChart.ButtonLook = ((C1.Win.C1Command.ButtonLookFlags)((C1.Win.C1Command.ButtonLookFlags.Text | C1.Win.C1Command.ButtonLookFlags.Image)));
            this._cmlChart.Command = this._cmChart;
            this._cmlChart.SortOrder = 6;
            // 
            // _cmlReport
            // 
            this._cmlReport.ButtonLook = ((C1.Win.C1Command.ButtonLookFlags)((C1.Win.C1Command.ButtonLookFlags.Text | C1.Win.C1Command.ButtonLookFlags.Image)));
            this._cmlReport.Command = this._cmReport;
            this._cmlReport.SortOrder = 7;
            // 
            // C1FlexPivotPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._splitContainer);
            this.Controls.Add(this._statusStrip);
            this.Controls.Add(this._toolbar);
            this.Name = "C1FlexPivotPage";
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._fpPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tab)).EndInit();
            this._tab.ResumeLayout(false);
            this._pgFlexPivotGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._fpGrid)).EndInit();
            this._pgFlexPivotChart.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._fpChart)).EndInit();
            this._pgRawData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._rawDataGrid)).EndInit();
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._commandHolder)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
