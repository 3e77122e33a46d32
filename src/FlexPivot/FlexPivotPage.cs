/*
 * A composite WinForms page that puts a pivot field panel beside a tabbed view of the pivot grid,
 * the chart and the raw data, with a toolbar of command menus and a status strip. The data
 * properties forward to the panel's pivot engine and rebind the raw-data grid, except while an
 * ISupportInitialize block is open, when EndInit does the rebinding. Engine and panel events are
 * re-raised as page events, and ViewDefinitionChanged fires only when the serialized page XML
 * differs from the last value seen. Toolbar commands change panel or chart settings, and menu
 * check marks are rebuilt from the live state each time a menu pops up. Load, save, the view
 * definition and the theme are all applied to the engine, print document, chart and child controls
 * in turn.
 */
#region ** imports

using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.FlexPivot.Localization;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;

using System.Text;
using System.IO;
using C1.Win;
using C1.PivotEngine;
using C1.Util.Licensing;
using C1.Win.C1Command;
using System.Xml;
using System.ComponentModel;
using C1.Win.C1Themes.Shared;
using SmartAssembly.Attributes;
using C1.Win.FlexPivot.Design;
#endregion

namespace C1.Win.FlexPivot
{
    using C1Command = global::C1.Win.C1Command.C1Command;

    /// <summary>
    /// Provides an all-in-one user interface that lets users browse, analyze, report, and chart
    /// data and summaries extracted from a series of underlying table objects.
    /// </summary>
    [C1Description("PivotPage", "Provides a complete user interface for FlexPivot applications.")]
    [DefaultProperty("DataSource")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(FlexPivotPage), "FlexPivotPage.png")]
    [ComplexBindingProperties("DataSource", "DataMember")]
    [Docking(DockingBehavior.AutoDock)]
    [LicenseProvider]
    [Designer(typeof(C1FlexPivotPageDesigner))]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType]
    public class FlexPivotPage : C1BasePanel, ISupportInitialize, IC1ThemeControl
    {
        #region ** fields
        /// <summary>
        /// Print document built in the constructor with this page as its argument; preview, print,
        /// report options and the XML load/save paths all share this one instance.
        /// </summary>
        private C1FlexPivotPrintDocument _doc;
        /// <summary>
        /// Undo/redo history, given the undo and redo commands in the constructor; it is emptied at
        /// the end of every EndInit call.
        /// </summary>
        private PivotPageUndoStack _undo;
        /// <summary>
        /// Nesting depth of ISupportInitialize blocks: BeginInit adds one and EndInit removes one.
        /// While it is above zero, the DataSource and DataMember setters and the data-engine
        /// handler skip rebinding the raw-data grid.
        /// </summary>
        private int _initializing;
        /// <summary>
        /// Backing flag for ShowSelectionStatus; when false, the status label keeps its last text,
        /// because no handler rewrites it.
        /// </summary>
        private bool _showSelectionStatus = true;
        /// <summary>
        /// Backing flag for ShowRawData; the setter keeps the raw-data tab's presence in the tab
        /// control in line with it.
        /// </summary>
        private bool _showRawData = true;
        /// <summary>
        /// Backing flag for ShortcutsEnabled, read by ProcessCmdKey before any shortcut matching.
        /// </summary>
        private bool _shortcutsEnabled = true;

        /// <summary>
        /// Container that Dispose disposes when disposing is true and the container is not null.
        /// </summary>
        private IContainer components;
        private StatusStrip _statusStrip;
        /// <summary>
        /// Tab control in the right pane that holds the grid, chart and raw-data pages; the
        /// raw-data page can be taken out and put back through ShowRawData.
        /// </summary>
        private C1DockingTab _tab;
        private C1DockingTabPage _pgFlexPivotGrid;
        private C1DockingTabPage _pgFlexPivotChart;
        private C1DockingTabPage _pgRawData;
        private SplitContainer _splitContainer;
        /// <summary>
        /// Pivot result grid; InitializeComponent sets its DataSource to the field panel, so it
        /// shows the panel's output table.
        /// </summary>
        private C1FlexPivotGrid _fpGrid;
        /// <summary>
        /// Chart bound to the same field panel as the grid; it is refreshed after grid sorts and
        /// toggled by the chart menu commands.
        /// </summary>
        private FlexPivotChart _fpChart;
        /// <summary>
        /// Read-only grid for the source rows, bound either to the panel's DataSource/DataMember or
        /// to the engine's DataEngineView.
        /// </summary>
        private C1.Win.C1FlexGrid.C1FlexGrid _rawDataGrid;
        /// <summary>
        /// Field panel in the fixed left pane of the split container; it owns the pivot engine
        /// every other part of the page reaches through PivotEngine.
        /// </summary>
        private C1FlexPivotPanel _fpPanel;
        /// <summary>
        /// Status label that shows the record count and selection sum built by GetSelectionMessage.
        /// </summary>
        private ToolStripStatusLabel _labelSelection;
        private ToolStripStatusLabel _labelStatus;
        private C1ToolBar _toolbar;
        /// <summary>
        /// Holds every command on the page, both the designer-created ones and the chart type and
        /// palette commands added in the constructor.
        /// </summary>
        private C1CommandHolder _commandHolder;
        private C1CommandLink _cmlOpen;
        private C1Command _cmdOpen;
        private C1Command _cmdSave;
        private C1Command _cmdExport;
        private C1Command _cmdUndo;
        private C1Command _cmdRedo;
        /// <summary>
        /// Grid settings menu; its Popup event calls UpdateMenus so that its check marks follow the
        /// current totals, zeros and ordering settings.
        /// </summary>
        private C1CommandMenu _cmGrid;
        private C1CommandLink _cmlSubotalRows;
        private C1CommandMenu _cmSubotalRows;
        private C1CommandLink _cmlRowGrandTotals;
        private C1CommandLink _cmlSubotalCols;
        private C1CommandMenu _cmSubotalCols;
        private C1CommandLink _cmlColGrandTotals;
        private C1CommandMenu _cmChart;
        private C1CommandLink _cmlChartType;
        private C1CommandMenu _cmReport;
        private C1CommandLink _cmlPreview;
        private C1Command _cmdShowZeros;
        private C1Command _cmdTotalsBeforeData;
        /// <summary>
        /// Chart type submenu, designed empty; the constructor fills it with one command per
        /// ChartType value.
        /// </summary>
        private C1CommandMenu _cmChartType;
        /// <summary>
        /// Palette submenu, designed empty and filled by the constructor; it never holds the Custom
        /// palette.
        /// </summary>
        private C1CommandMenu _cmChartPalette;
        private C1Command _cmdShowTitle;
        private C1Command _cmdShowGridLines;
        private C1Command _cmdStacked;
        private C1Command _cmdChartTotals;
        private C1Command _cmdPreview;
        private C1Command _cmdPrint;
        private C1Command _cmdReportOptions;
        private C1CommandLink _cmlSave;
        private C1CommandLink _cmlExport;
        private C1CommandLink _cmlUndo;
        private C1CommandLink _cmlRedo;
        private C1CommandLink cmlGrid;
        private C1CommandLink _cmlShowZeros;
        private C1CommandLink _cmlTotalsBeforeData;
        private C1CommandLink _cmlChart;
        private C1CommandLink _cmlReport;
        private C1CommandLink _cmlChartPalette;
        private C1CommandLink _cmlShowTitle;
        private C1CommandLink _cmlShowGridLines;
        private C1CommandLink _cmlStacked;
        private C1CommandLink _cmlChartTotals;
        private C1Command _cmdRowGrandTotals;
        private C1CommandLink _cmlPrint;
        private C1CommandLink _cmlReportOptions;
        private C1Command _cmdRowSubtotals;
        private C1Command _cmdRowNoTotals;
        private C1Command _cmdColGrandTotals;
        private C1Command _cmdColSubtotals;
        private C1Command _cmdColNoTotals;
        private C1CommandLink _cmlRowSubtotals;
        private C1CommandLink _cmlRowNoTotals;
        private C1CommandLink _cmlColSubtotals;
        private C1CommandLink _cmlColNoTotals;
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FlexPivotPage"/> class.
        /// </summary>
        public FlexPivotPage()
        {
            // Runs ProviderInfo.Validate for this type as the first step, before any child control
            // is created.
            ProviderInfo.Validate(typeof(FlexPivotPage), this);

            // Creates every child control and command; all later constructor lines read these
            // fields and would hit null without this call.
            InitializeComponent();
            _tab.TabStyle = TabStyleEnum.Office2003;
            // The raw grid takes the result grid's style once here; after that the VisualStyle
            // setter keeps the two in step.
            _rawDataGrid.VisualStyle = _fpGrid.VisualStyle;
            // Applies the localized strings to this page's controls, under the
            // "Forms.C1FlexPivotPage" key.
            Win.Localization.StringsManager.LocalizeControl(typeof(Localization.Strings), this, "Forms.C1FlexPivotPage");
            // The print document and the undo stack both take the page itself, so they must be
            // built after InitializeComponent has filled in the fields they read.
            _doc = new C1FlexPivotPrintDocument(this);
            _undo = new PivotPageUndoStack(this, _cmdUndo, _cmdRedo);

            // update chart type menus
            string[] sChartTypes = Strings.ChartTypes.Split('|');
            // One menu command per ChartType value. The localized names come from a '|' separated
            // string, and the enum's integer value is the index into it.
            foreach (ChartType t in Enum.GetValues(typeof(ChartType)))
            {
                // Falls back to the enum name when the localized list is short. For example, with
                // three localized names, a ChartType whose integer value is 5 fails the 5 < 3 test
                // and shows t.ToString().
                string sName = (int)t < sChartTypes.Length ? sChartTypes[(int)t] : t.ToString();
                C1Command cmd = new C1Command();
                cmd.Text = sName;
                // UserData keeps the enum value, which cmdChartType_Click and UpdateMenus cast
                // back to ChartType to tell which command is which.
                cmd.UserData = t;
                // Only the command that matches the chart's current type starts checked.
                cmd.Checked = FlexPivotChart.ChartType == t;
                cmd.Click += cmdChartType_Click;
                // Registered with the same command holder as the designer commands before a link
                // is made for the submenu.
                _commandHolder.Commands.Add(cmd);

                C1CommandLink cml = new C1CommandLink(cmd);
                _cmChartType.CommandLinks.Add(cml);
            }

            // update palette type menus
            foreach (C1.Chart.Palette t in Enum.GetValues(typeof(C1.Chart.Palette)))
            {
                // The Custom palette gets no menu command, so users can choose only among the
                // predefined palettes.
                if (t == C1.Chart.Palette.Custom)
                    continue;
                C1Command cmd = new C1Command();
                cmd.Text = t.ToString();
                cmd.UserData = t;
                cmd.Checked = FlexPivotChart.Palette == t;
                cmd.Click += cmdPallete_Click;
                _commandHolder.Commands.Add(cmd);

                C1CommandLink cml = new C1CommandLink(cmd);
                _cmChartPalette.CommandLinks.Add(cml);
            }

            // wire FlexPivotPanel
            C1PivotEngine pe = PivotEngine;
            // Relays the engine's Updating, Updated and LoadedFields events through page handlers;
            // Dispose removes these same handlers.
            pe.Updating += new EventHandler(_fp_Updating);
            pe.Updated += new EventHandler(_fp_Updated);
            pe.LoadedFields += new EventHandler(_fp_LoadedFields);
            // Panel-level changes are re-raised as page events; the data-engine handler also
            // rebinds the raw grid first.
            FlexPivotPanel.DataSourceChanged += FlexPivotPanel_DataSourceChanged;
            FlexPivotPanel.ViewDefinitionChanged += FlexPivotPanel_ViewDefinitionChanged;
            // Later wiring shares the page's BindingContext with the raw-data page, refreshes the
            // chart after grid sorts and treats column resizes as possible view changes.
            FlexPivotPanel.DataEngineConnectionChanged += FlexPivotPanel_DataEngineConnectionChanged;

            // share the binding context with the raw data page
            _pgRawData.BindingContext = BindingContext;

            // refresh chart after sorting in the output grid
            FlexPivotGrid.AfterSort += FlexPivotGrid_AfterSort;

            // raise viewchanged after columns resized
            FlexPivotGrid.AfterResizeColumn += FlexPivotGrid_AfterResizeColumn;
        }
        /// <summary>
        /// Forwards the engine's Updating notification unchanged to the page's Updating
        /// subscribers.
        /// </summary>
        void _fp_Updating(object sender, EventArgs e)
        {
            OnUpdating(e);
        }
        void _fp_Updated(object sender, EventArgs e)
        {
            // The output table has just been rebuilt, so the record count and selection sum are
            // recomputed before Updated subscribers run.
            if (ShowSelectionStatus)
            {
                _labelSelection.Text = GetSelectionMessage();
            }
            OnUpdated(e);
        }
        /// <summary>
        /// Forwards the engine's LoadedFields notification as the page's LoadedFields event.
        /// </summary>
        void _fp_LoadedFields(object sender, EventArgs e)
        {
            OnLoadedFields(e);
        }
        /// <summary>
        /// Goes through OnViewDefinitionChanged, so the page event is dropped when the serialized
        /// page XML has not changed since the last time it fired.
        /// </summary>
        void FlexPivotPanel_ViewDefinitionChanged(object sender, EventArgs e)
        {
            OnViewDefinitionChanged(e);
        }
        void FlexPivotPanel_DataSourceChanged(object sender, EventArgs e)
        {
            OnDataSourceChanged(e);
        }
        /// <summary>
        /// For a data-engine connection, the raw grid is bound to the engine's DataEngineView
        /// rather than to DataSource/DataMember. The binding is skipped during initialization, and
        /// the event is raised in either case.
        /// </summary>
        void FlexPivotPanel_DataEngineConnectionChanged(object sender, EventArgs e)
        {
            // bind raw data grid to the data engine view if not initializing
            if (_initializing <= 0)
                RawDataGrid.SetDataBinding(FlexPivotPanel.PivotEngine.DataEngineView, string.Empty);

            // raise events
            OnDataEngineConnectionChanged(e);
        }
        /// <summary>
        /// Column widths can be part of the serialized view, so a resize asks
        /// OnViewDefinitionChanged to compare the new XML; nothing fires if it is unchanged.
        /// </summary>
        void FlexPivotGrid_AfterResizeColumn(object sender, RowColEventArgs e)
        {
            OnViewDefinitionChanged(e);
        }
        /// <summary>
        /// Sorting reorders the grid's rows, so the chart is updated to match the new order.
        /// </summary>
        void FlexPivotGrid_AfterSort(object sender, SortColEventArgs e)
        {
            FlexPivotChart.Update();
        }
        #endregion

        #region ** full ISupportInitialize
        /// <summary>
        /// Opens an initialization block: the counter goes up first, and engine updates are
        /// suspended before the panel's own BeginInit runs.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            _initializing++;
            PivotEngine.BeginUpdate();
            ((ISupportInitialize)FlexPivotPanel).BeginInit();
        }
        /// <summary>
        /// Closes the block in reverse order: the panel's EndInit runs before the engine resumes
        /// updating, so the engine rebuilds only once, with the panel's final settings.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            _initializing--;
            ((ISupportInitialize)FlexPivotPanel).EndInit();
            PivotEngine.EndUpdate();

            // Only the outermost EndInit rebinds the raw grid. With two nested BeginInit calls the
            // counter goes 2, then 1 (no rebind), then 0 (rebind). The undo history below is
            // cleared on every EndInit, nested or not.
            if (_initializing <= 0)
                RawDataGrid.SetDataBinding(FlexPivotPanel.DataSource, FlexPivotPanel.DataMember);

            // clean-up undo data
            _undo.Clear();
        }
        #endregion

        #region ** properties
        /// <summary>
        /// Gets or sets the object that contains the data to be analyzed.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1FlexPivotPage.DataSource", "Gets or sets the object that contains the data to be analyzed.")]
        [DefaultValue((string)null)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [AttributeProvider(typeof(IListSource))]
        [TypeConverter("System.Windows.Forms.Design.DataSourceConverter, System.Design")]
        public object DataSource
        {
            // The page keeps no copy of the data source; reads and writes go straight to the field
            // panel.
            get { return FlexPivotPanel.DataSource; }
            set
            {
                // Sets the panel first, so the raw grid is rebound using the panel's values after
                // it has applied the change.
                FlexPivotPanel.DataSource = value;
                // During initialization the rebind is left to EndInit, which uses the final
                // DataSource and DataMember together.
                if (_initializing <= 0)
                    RawDataGrid.SetDataBinding(FlexPivotPanel.DataSource, FlexPivotPanel.DataMember);
            }
        }
        /// <summary>
        /// Gets or sets the specific list in a DataSource object to be analyzed.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1FlexPivotPage.DataMember", "Gets or sets the specific list in a DataSource object to be analyzed.")]
        [DefaultValue("")]
        [Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
        public string DataMember
        {
            get { return FlexPivotPanel.DataMember; }
            set
            {
                // Same order as DataSource: update the panel, then rebind the raw grid outside
                // initialization, so a DataMember change alone also refreshes the raw view.
                FlexPivotPanel.DataMember = value;
                if (_initializing <= 0)
                    RawDataGrid.SetDataBinding(FlexPivotPanel.DataSource, FlexPivotPanel.DataMember);
            }
        }
        /// <summary>
        /// Gets or sets the type of total rows to include in the output table.
        /// </summary>
        [Obsolete("Use ShowTotalsForRows instead.")]
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.ShowTotalsRows", "Gets or sets the type of total rows to include in the output table.")]
        [DefaultValue(ShowTotals.Grand)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.FlexPivot.ShowTotals ShowTotalsRows
        {
            // Obsolete, hidden passthrough to the panel's older ShowTotalsRows setting.
            get { return FlexPivotPanel.ShowTotalsRows; }
            set { FlexPivotPanel.ShowTotalsRows = value; }
        }
        /// <summary>
        /// Gets or sets the type of total columns to include in the output table.
        /// </summary>
        [Obsolete("Use ShowTotalsForColumns instead.")]
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.ShowTotalsColumns", "Gets or sets the type of total columns to include in the output table.")]
        [DefaultValue(ShowTotals.Grand)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.FlexPivot.ShowTotals ShowTotalsColumns
        {
            // Obsolete, hidden passthrough to the panel's older ShowTotalsColumns setting.
            get { return FlexPivotPanel.ShowTotalsColumns; }
            set { FlexPivotPanel.ShowTotalsColumns = value; }
        }

        /// <summary>
        /// Gets or sets the type of total rows to include in the output table.
        /// </summary>
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.ShowTotalsRows", "Gets or sets the type of total rows to include in the output table.")]
        [DefaultValue(ShowTotals.Grand)]
        public C1.PivotEngine.ShowTotals ShowTotalsForRows
        {
            // Row totals mode, forwarded to the panel; the row total menu commands set this same
            // panel property.
            get { return FlexPivotPanel.ShowTotalsForRows; }
            set { FlexPivotPanel.ShowTotalsForRows = value; }
        }

        /// <summary>
        /// Gets or sets the type of total columns to include in the output table.
        /// </summary>
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.ShowTotalsColumns", "Gets or sets the type of total columns to include in the output table.")]
        [DefaultValue(ShowTotals.Grand)]
        public C1.PivotEngine.ShowTotals ShowTotalsForColumns
        {
            // Column totals mode, forwarded to the panel; setting ChartTotals to true can change
            // it from NoTotals to Grand.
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
            // Stored on the panel; the Show Zeros menu command flips this same value.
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
            // Stored on the panel; the menu command toggles it, and UpdateMenus copies it into the
            // command's check mark.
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
            // Returns the flag, not a live check of the tab collection.
            get { return _showRawData; }
            set
            {
                _showRawData = value;
                // The Contains checks make repeated sets harmless: showing an already shown page
                // or hiding an already hidden one changes nothing.
                if (value)
                {
                    if (!_tab.TabPages.Contains(_pgRawData))
                        _tab.TabPages.Add(_pgRawData);
                }
                else
                {
                    if (_tab.TabPages.Contains(_pgRawData))
                        _tab.TabPages.Remove(_pgRawData);
                }
            }
        }
        /// <summary>
        /// Maximum raw data rows to show when connected to C1 DataEngine.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1FlexPivotPage.RawGridLimit", "Maximum raw data rows to show when connected to C1 DataEngine.")]
        [DefaultValue(10000)]
        public int RawGridLimit
        {
            // Stored on the panel as RawViewLimit; the page only passes it through.
            get { return FlexPivotPanel.RawViewLimit; }
            set
            {
                // Writes to the panel only when the value differs, so assigning the current limit
                // again does nothing.
                if (RawGridLimit != value)
                {
                    FlexPivotPanel.RawViewLimit = value;
                }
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
            // Stored on the result grid, which acts on right-clicks itself.
            get { return FlexPivotGrid.ShowDetailOnRightClick; }
            set { FlexPivotGrid.ShowDetailOnRightClick = value; }
        }
        /// <summary>
        /// Gets or sets a value that determines the appearance of the grid.
        /// </summary>
        [C1Category("Grid")]
        [C1Description("C1FlexPivotPage.VisualStyle", "Gets or sets a value that determines the appearance of the grid.")]
        [DefaultValue(C1.Win.C1FlexGrid.VisualStyle.Office2010Blue)]
        public C1.Win.C1FlexGrid.VisualStyle VisualStyle
        {
            // The getter reads only the pivot grid; the setter writes to both grids so they keep
            // the same look.
            get { return FlexPivotGrid.VisualStyle; }
            set
            {
                FlexPivotGrid.VisualStyle = value;
                RawDataGrid.VisualStyle = value;
            }
        }
        /// <summary>
        /// Determines the type of chart to create.
        /// </summary>
        [C1Category("Chart")]
        [C1Description("C1FlexPivotPage.ChartType", "Determines the type of chart to create.")]
        [DefaultValue(ChartType.Bar)]
        public ChartType ChartType
        {
            // Chart type lives on the chart; setting it here does not update the menu check marks
            // until UpdateMenus runs on the next popup.
            get { return FlexPivotChart.ChartType; }
            set { FlexPivotChart.ChartType = value; }
        }
        /// <summary>
        /// Determines the color scheme for the chart.
        /// </summary>
        [C1Category("Chart")]
        [C1Description("C1FlexPivotPage.Palette", "Determines the color scheme for the chart.")]
        [DefaultValue(C1.Chart.Palette.Standard)]
        public C1.Chart.Palette Palette
        {
            // Palette lives on the chart; like ChartType, the menu catches up at the next popup.
            get { return FlexPivotChart.Palette; }
            set { FlexPivotChart.Palette = value; }
        }
        /// <summary>
        /// Whether the chart should include a title.
        /// </summary>
        [C1Category("Chart")]
        [C1Description("C1FlexPivotPage.ShowTitle", "Whether the chart should include a title.")]
        [DefaultValue(true)]
        public bool ShowTitle
        {
            // Chart title flag, stored on the chart and also toggled by the Show Title command.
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
            // Stacking flag, stored on the chart and also toggled by the Stacked command.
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
            // The getter reads the chart; the setter may also change the engine's column totals.
            get { return FlexPivotChart.ChartTotals; }
            set
            {
                // Turning on totals-only charting while the engine has no column totals switches
                // column totals to Grand, so total columns exist; turning it off leaves the totals
                // setting alone.
                FlexPivotChart.ChartTotals = value;
                if (value && PivotEngine.ShowTotalsColumns == ShowTotals.NoTotals)
                    PivotEngine.ShowTotalsColumns = ShowTotals.Grand;
            }
        }

        /// <summary>
        /// Gets the print document associated with this control.
        /// </summary>
        /// <remarks>
        /// The print document lets applications customize the look and feel of the reports and the print layout.
        /// </remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1FlexPivotPrintDocument Document
        {
            // The same instance built in the constructor; it is never replaced.
            get { return _doc; }
        }
        /// <summary>
        /// Whether the page should handle shortcut keys (open/save/undo/redo).
        /// </summary>
        [C1Description("C1FlexPivotPage.ShortcutsEnabled", "Whether the page should handle shortcut keys (open/save/undo/redo).")]
        [DefaultValue(true)]
        public bool ShortcutsEnabled
        {
            // Checked at the start of ProcessCmdKey; when false, every key goes to default
            // processing.
            get { return _shortcutsEnabled; }
            set { _shortcutsEnabled = value; }
        }
        /// <summary>
        /// Whether the toolbar should include undo/redo buttons.
        /// </summary>
        [C1Description("C1FlexPivotPage.ShowUndoRedo", "Whether the toolbar should include undo/redo buttons.")]
        [DefaultValue(true)]
        public bool ShowUndoRedo
        {
            // Visibility is read from the undo command alone, since the setter always changes both
            // commands together.
            get { return _cmdUndo.Visible; }
            set
            {
                // Hiding the commands also turns off Ctrl+Z and Ctrl+Y, because ProcessCmdKey acts
                // only on visible commands.
                if (value != ShowUndoRedo)
                {
                    _cmdUndo.Visible = _cmdRedo.Visible = value;
                }
            }
        }
        #endregion

        #region ** events
        /// <summary>
        /// Occurs before the output table is updated
        /// </summary>
        [C1Description("C1FlexPivotPage.Updating", "Occurs before the output table is updated")]
        public event EventHandler Updating;
        /// <summary>
        /// Raises the <see cref="E:Updating"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnUpdating(EventArgs e)
        {
            // Each On... method raises its event only when a handler is attached, passing the page
            // as sender and the caller's args unchanged.
            if (Updating != null)
            {
                Updating(this, e);
            }
        }
        /// <summary>
        /// Occurs after the output table has been updated
        /// </summary>
        [C1Description("C1FlexPivotPage.Updated", "Occurs after the output table has been updated")]
        public event EventHandler Updated;
        /// <summary>
        /// Raises the <see cref="E:Updated"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnUpdated(EventArgs e)
        {
            // Raised after the selection status label has been refreshed by _fp_Updated.
            if (Updated != null)
            {
                Updated(this, e);
            }
        }
        /// <summary>
        /// Occurs after the fields have been loaded
        /// </summary>
        [C1Description("C1FlexPivotPage.LoadedFields", "Occurs after the fields have been loaded")]
        public event EventHandler LoadedFields;
        /// <summary>
        /// Raises the <see cref="E:LoadedFields"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnLoadedFields(EventArgs e)
        {
            // Raised from the engine's LoadedFields through _fp_LoadedFields.
            if (LoadedFields != null)
            {
                LoadedFields(this, e);
            }
        }
        /// <summary>
        /// Occurs when the value of the ViewDefinition property changes.
        /// </summary>
        /// <remarks>
        /// FlexPivot applications can save/restore the view definition to persist user settings between runs.
        /// </remarks>
        [C1Description("C1FlexPivotPage.ViewDefinitionChanged", "Occurs when the value of the ViewDefinition property changes.")]
        public event EventHandler ViewDefinitionChanged;
        /// <summary>
        /// Serialized page XML at the last time the event fired. It starts null and ViewDefinition
        /// never returns null, so the first check always fires.
        /// </summary>
        string _lastViewDefinition;
        /// <summary>
        /// Raises the <see cref="E:ViewDefinitionChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnViewDefinitionChanged(EventArgs e)
        {
            // only fire event if value has changed
            string vd = ViewDefinition;
            // Compares the whole XML string, so any change to the engine, print document or chart
            // sections counts, while setting a value that produces the same XML does not.
            if (vd != _lastViewDefinition)
            {
                _lastViewDefinition = vd;
                if (ViewDefinitionChanged != null)
                {
                    ViewDefinitionChanged(this, e);
                }
            }
        }
        /// <summary>
        /// Occurs when the data source changes.
        /// </summary>
        [C1Description("C1FlexPivotPage.DataSourceChanged", "Occurs when the data source changes.")]
        public event EventHandler DataSourceChanged;
        /// <summary>
        /// Raises the <see cref="E:DataSourceChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnDataSourceChanged(EventArgs e)
        {
            // Raised from the panel's DataSourceChanged relay.
            if (DataSourceChanged != null)
            {
                DataSourceChanged(this, e);
            }
        }
        /// <summary>
        /// Occurs when a DataEngine table is connected.
        /// </summary>
        [C1Description("C1FlexPivotPage.DataEngineConnectionChanged", "Occurs when a DataEngine table is connected.")]
        public event EventHandler DataEngineConnectionChanged;
        /// <summary>
        /// Raises the <see cref="E:DataEngineConnectionChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnDataEngineConnectionChanged(EventArgs e)
        {
            // Raised after the raw grid has been rebound, or after the rebind was skipped during
            // initialization.
            if (DataEngineConnectionChanged != null)
            {
                DataEngineConnectionChanged(this, e);
            }
        }
        #endregion
        #region ** object model

        #region FontChanged
        /// <summary>
        /// Makes the toolbar at least 26 pixels tall, or the font height plus 10 if that is larger.
        /// A 12-pixel font gives 22, so 26 is used; a 20-pixel font gives 30. The status strip
        /// takes the page font before the base class raises the event.
        /// </summary>
        protected override void OnFontChanged(EventArgs e) {
            _toolbar.Height = Math.Max(26, Font.Height + 10);
            _statusStrip.Font = this.Font;
            base.OnFontChanged(e);
        }
        #endregion

        #region ** public object model extensions

        /// <summary>
        /// Gets a reference to the underlying <see cref="FlexPivotPanel"/> object.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1FlexPivotPanel FlexPivotPanel
        {
            // Field panel from InitializeComponent; PivotEngine and most settings on the page are
            // reached through it.
            get { return _fpPanel; }
        }
        /// <summary>
        /// Gets a reference to the underlying <see cref="FlexPivotEngine"/> object.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("Use PivotEngine instead.")]
        public C1.FlexPivot.C1FlexPivotEngine FlexPivotEngine
        {
            // Obsolete passthrough to the panel's older engine object.
            get { return FlexPivotPanel.FlexPivotEngine; }
        }
        /// <summary>
        /// Gets a reference to the underlying <see cref="C1PivotEngine"/> object.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1PivotEngine PivotEngine
        {
            // Read again on each access rather than cached; the constructor and Dispose both use
            // it to attach and detach the engine handlers.
            get { return FlexPivotPanel.PivotEngine; }
        }
        /// <summary>
        /// Gets a reference to the <see cref="C1DockingTab"/> control that provides tabbed access to the grid, chart, and raw data.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1DockingTab TabControl
        {
            // Exposes the inner tab control, so callers can add or reorder pages themselves.
            get { return _tab; }
        }
        /// <summary>
        /// Gets a reference to the <see cref="C1ToolBar"/> control that provides easy access to the main commands.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1ToolBar ToolBar
        {
            get { return _toolbar; }
        }
        /// <summary>
        /// Gets a reference to the <see cref="C1Command"/> object that opens datasets.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1Command CommandOpen
        {
            get { return _cmdOpen; }
        }
        /// <summary>
        /// Gets a reference to the <see cref="C1Command"/> object that saves datasets.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1Command CommandSave
        {
            get { return _cmdSave; }
        }
        /// <summary>
        /// Gets a reference to the <see cref="C1CommandMenu"/> object used to manage commands related to the <see cref="C1FlexGrid"/>.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1CommandMenu MenuGrid
        {
            get { return _cmGrid; }
        }
        /// <summary>
        /// Gets a reference to the <see cref="C1CommandMenu"/> object used to manage commands related to the chart.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1CommandMenu MenuChart
        {
            get { return _cmChart; }
        }
        /// <summary>
        /// Gets a reference to the <see cref="C1CommandMenu"/> object used to manage commands related to the reporting features.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1CommandMenu MenuReport
        {
            get { return _cmReport; }
        }
        /// <summary>
        /// Gets a reference to the <see cref="ToolStripStatusLabel"/> used to show status messages.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStripStatusLabel LabelStatus
        {
            get { return _labelStatus; }
        }
        /// <summary>
        /// Gets a reference to the <see cref="ToolStripStatusLabel"/> used to show the selection sum.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStripStatusLabel LabelSelection
        {
            // The label GetSelectionMessage writes to after updates, tab switches and selection
            // changes.
            get { return _labelSelection; }
        }
        /// <summary>
        /// Whether the control should show the sum of the selected cells in the status bar.
        /// </summary>
        [C1Category("Grid")]
        [DefaultValue(true)]
        [C1Description("C1FlexPivotPage.ShowSelectionStatus", "Gets or sets whether the control should show the sum of the selected cells in the status bar.")]
        public bool ShowSelectionStatus
        {
            // Read by each handler that updates the selection label; changing it does not clear
            // the current text.
            get { return _showSelectionStatus; }
            set { _showSelectionStatus = value; }
        }
        /// <summary>
        /// Gets a reference to the <see cref="C1FlexPivotGrid"/> control that shows the pivot results.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1FlexPivotGrid FlexPivotGrid
        {
            get { return _fpGrid; }
        }
        /// <summary>
        /// Gets a reference to the <see cref="FlexPivotChart"/> control that shows the pivot results.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FlexPivotChart FlexPivotChart
        {
            get { return _fpChart; }
        }
        /// <summary>
        /// Gets a reference to the <see cref="C1FlexGrid"/> control that shows the pivot raw data.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.Win.C1FlexGrid.C1FlexGrid RawDataGrid
        {
            get { return _rawDataGrid; }
        }
        #endregion

        #region ** dispose overrides
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Detaches every handler the constructor attached, using the same handler methods,
            // before child components are disposed. The null checks guard the engine, panel and
            // grid lookups.
            if (FlexPivotPanel != null)
            {
                if (PivotEngine != null)
                {
                    PivotEngine.Updating -= new EventHandler(_fp_Updating);
                    PivotEngine.Updated -= new EventHandler(_fp_Updated);
                    PivotEngine.LoadedFields -= new EventHandler(_fp_LoadedFields);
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
            // The components container is disposed only on explicit disposal, not from a finalizer
            // path.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ** command key processing
        /// <summary>
        /// Overrides <see cref="Control.ProcessCmdKey"/> to implement <see cref="ShortcutsEnabled"/>.
        /// </summary>
        /// <param name="msg">A <see cref="System.Windows.Forms.Message"/>, passed by reference, that represents the Windows message to process.</param>
        /// <param name="keyData">One of the <see cref="Keys"/> values that represents the key to process.</param>
        /// <returns>true if the character was processed by the control; otherwise, false.</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // if shortcuts are enabled, handle them now
            if (ShortcutsEnabled)
            {
                C1Command cmd = null;
                // Matches only the exact key combinations, so Ctrl+Shift+Z or Alt+S fall through
                // to default processing.
                switch (keyData)
                {
                    case Keys.Z | Keys.Control:
                        cmd = _cmdUndo;
                        break;
                    case Keys.Y | Keys.Control:
                        cmd = _cmdRedo;
                        break;
                    case Keys.S | Keys.Control:
                        cmd = _cmdSave;
                        break;
                    case Keys.O | Keys.Control:
                        cmd = _cmdOpen;
                        break;
                }
                // Acts only on a visible, enabled command. Undo and redo start disabled in
                // InitializeComponent, so their shortcuts do nothing until those commands are
                // enabled.
                if (cmd != null && cmd.Visible && cmd.Enabled)
                {
                    cmd.PerformClick();
                    // Returning true marks the key as handled, so neither the parent form nor the
                    // focused child control sees it.
                    return true;
                }
            }

            // perform default processing
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        #region ** toolbar

        #region ** lookup buttons

        #region ** open/save
        /// <summary>
        /// Runs ReadXml on the chosen file; any exception, such as an unreadable file or bad XML,
        /// is shown in an error box instead of being passed on.
        /// </summary>
        void _cmdOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = Strings.FileDialogFilter;
                dlg.DefaultExt = Strings.FileDialogDefaultExt;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        ReadXml(dlg.FileName);
                    }
                    catch (Exception x)
                    {
                        MessageBox.Show(x.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        /// <summary>
        /// Saves through WriteXml, using the same localized filter and default extension as Open,
        /// so saved files show up in the Open dialog.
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
                    catch (Exception x)
                    {
                        MessageBox.Show(x.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Exports the pivot grid in a format chosen from the file name's extension.
        /// </summary>
        void _cmdExport_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = Strings.ExportDialogFilter;
                sfd.DefaultExt = ".xlsx";
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Lowercasing makes the choice case-insensitive; "REPORT.XLSX" is treated
                        // as ".xlsx".
                        string ext = System.IO.Path.GetExtension(sfd.FileName).ToLower();
                        switch (ext)
                        {
                            case ".xlsx":
                            case ".xls":
                                {
                                    // Both Excel extensions go through the same call. IncludeFixed
                                    // exports the header rows and columns, and SaveMergedRanges
                                    // keeps the merged header cells.
                                    FlexPivotGrid.SaveGrid(sfd.FileName, FileFormatEnum.Excel,
                                        FileFlags.IncludeFixed | FileFlags.SaveMergedRanges | FileFlags.OpenXml, Encoding.UTF8);
                                    break;
                                }
                            case ".csv":
                                {
                                    // Comma-separated text, with fixed rows and columns included.
                                    FlexPivotGrid.SaveGrid(sfd.FileName, FileFormatEnum.TextComma,
                                        FileFlags.IncludeFixed, Encoding.UTF8);
                                    break;
                                }
                            case ".txt":
                            default:
                                {
                                    // ".txt" and any unmatched extension, such as ".dat" or none
                                    // at all, give tab-separated text.
                                    FlexPivotGrid.SaveGrid(sfd.FileName, FileFormatEnum.TextTab,
                                        FileFlags.IncludeFixed, Encoding.UTF8);
                                    break;
                                }
                        }
                    }
                    catch (Exception x)
                    {
                        MessageBox.Show(x.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        #endregion
        #region ** grid: totals for rows

        /// <summary>
        /// The three row total commands set the panel mode directly; their check marks are
        /// refreshed by UpdateMenus on the next grid menu popup.
        /// </summary>
        void _cmdRowGrandTotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowTotalsForRows = ShowTotals.Grand;
        }
        void _cmdRowSubtotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowTotalsForRows = ShowTotals.Subtotals;
        }
        void _cmdRowNoTotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowTotalsForRows = ShowTotals.NoTotals;
        }
        #endregion
        #region ** grid: totals for columns
        /// <summary>
        /// The column total commands mirror the row ones, writing ShowTotalsForColumns on the
        /// panel.
        /// </summary>
        void _cmdColGrandTotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowTotalsForColumns = ShowTotals.Grand;
        }
        void _cmdColSubtotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowTotalsForColumns = ShowTotals.Subtotals;
        }
        void _cmdColNoTotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowTotalsForColumns = ShowTotals.NoTotals;
        }
        #endregion
        #region ** grid: other settings

        /// <summary>
        /// Flips the panel's current value rather than reading the command's check state, so the
        /// result holds even if the check mark is out of date.
        /// </summary>
        void _cmdShowZeros_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.ShowZeros = !FlexPivotPanel.ShowZeros;
        }
        void _cmdTotalsBeforeData_Click(object sender, ClickEventArgs e)
        {
            FlexPivotPanel.TotalsBeforeData = !FlexPivotPanel.TotalsBeforeData;
        }
        #endregion
        #region ** chart settings
        /// <summary>
        /// Chart options are written into the page XML through the chart's WriteXml, so each chart
        /// toggle asks OnViewDefinitionChanged to compare and possibly raise the event.
        /// </summary>
        void _cmdShowTitle_Click(object sender, ClickEventArgs e)
        {
            FlexPivotChart.ShowTitle = !FlexPivotChart.ShowTitle;
            OnViewDefinitionChanged(EventArgs.Empty);
        }
        void _cmdShowGridLines_Click(object sender, ClickEventArgs e)
        {
            FlexPivotChart.ShowGridLines = !FlexPivotChart.ShowGridLines;
            OnViewDefinitionChanged(EventArgs.Empty);
        }
        void _cmdStacked_Click(object sender, ClickEventArgs e)
        {
            FlexPivotChart.Stacked = !FlexPivotChart.Stacked;
            OnViewDefinitionChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Flips the chart's flag directly, so the engine's column totals are left as they are
        /// here, unlike the page's ChartTotals setter.
        /// </summary>
        void _cmdChartTotals_Click(object sender, ClickEventArgs e)
        {
            FlexPivotChart.ChartTotals = !FlexPivotChart.ChartTotals;
            OnViewDefinitionChanged(EventArgs.Empty);
        }
        /// <summary>
        /// The clicked link's command carries the ChartType in UserData; the view check runs only
        /// when the type really changes.
        /// </summary>
        void cmdChartType_Click(object sender, ClickEventArgs e)
        {
            if (FlexPivotChart.ChartType != (ChartType)e.CallerLink.Command.UserData)
            {
                FlexPivotChart.ChartType = (ChartType)e.CallerLink.Command.UserData;
                OnViewDefinitionChanged(EventArgs.Empty);
            }
            // Radio-style checking: the clicked link is checked and every other chart type link is
            // unchecked, even when the type was already selected.
            foreach (C1CommandLink cml in _cmChartType.CommandLinks)
            {
                cml.Command.Checked = cml == e.CallerLink;
            }
        }
        /// <summary>
        /// Same pattern as chart type, for the palette stored in UserData.
        /// </summary>
        void cmdPallete_Click(object sender, ClickEventArgs e)
        {
            if (FlexPivotChart.Palette != (C1.Chart.Palette)e.CallerLink.Command.UserData)
            {
                FlexPivotChart.Palette = (C1.Chart.Palette)e.CallerLink.Command.UserData;
                OnViewDefinitionChanged(EventArgs.Empty);
            }
            foreach (C1CommandLink cml in _cmChartPalette.CommandLinks)
            {
                cml.Command.Checked = cml == e.CallerLink;
            }
        }
        #endregion

        #region ** update menus
        /// <summary>
        /// Check marks are recomputed from live settings each time a menu opens, so changes made
        /// through properties, undo or loaded XML are shown.
        /// </summary>
        void _cmGrid_Popup(object sender, EventArgs e)
        {
            UpdateMenus();
        }
        void _cmChart_Popup(object sender, EventArgs e)
        {
            UpdateMenus();
        }

        #endregion

        #region ** report settings
        /// <summary>
        /// Clicking the Report menu button itself opens the print preview, the same as the Preview
        /// command.
        /// </summary>
        void _cmReport_Click(object sender, ClickEventArgs e)
        {
            _cmdPreview_Click(sender, e);
        }

        void _cmdPreview_Click(object sender, ClickEventArgs e)
        {
            // The dialog is owned by the top-level form and uses the page's font and print
            // document.
            using (C1FlexPivotPrintPreviewDialog dlg = new C1FlexPivotPrintPreviewDialog(TopLevelControl))
            {
                dlg.Font = this.Font;
                dlg.Document = Document;
                // Uses the raw theme object stored by ThemeChanged; the field is null when no
                // theme is set or the proxy could not be created.
                if (_theme != null) {
                    dlg.ApplyTheme(_theme);
                }
                dlg.ShowDialog(this);
                // Detaches the shared print document before the using block disposes the dialog.
                dlg.Document = null;
            }
        }
        void _cmdPrint_Click(object sender, ClickEventArgs e)
        {
            using (PrintDialog dlg = new PrintDialog())
            {
                // Prints only if the user confirms; the same print document used for preview
                // supplies the pages.
                dlg.Document = Document;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    dlg.Document.Print();
                }
            }
        }
        void _cmdReportOptions_Click(object sender, ClickEventArgs e)
        {
            // Report options belong to the serialized print document section, so a confirmed
            // options dialog leads to a view-definition comparison; Cancel skips it.
            if (Document.ShowOptions(_theme) == DialogResult.OK)
            {
                OnViewDefinitionChanged(EventArgs.Empty);
            }
        }
        #endregion
        #endregion

        #region ** status bar events
        /// <summary>
        /// The selection sum is shown only while the grid tab is selected, so switching tabs
        /// rebuilds the message to add or drop it.
        /// </summary>
        void _tab_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ShowSelectionStatus)
            {
                _labelSelection.Text = GetSelectionMessage();
            }
        }
        /// <summary>
        /// Rebuilds the status text on each grid selection change, so the sum follows the selected
        /// range.
        /// </summary>
        void _fpGrid_SelChange(object sender, EventArgs e)
        {
            if (ShowSelectionStatus)
            {
                _labelSelection.Text = GetSelectionMessage();
            }
        }
        #endregion

        #region ** set focus to the panel after moving the splitter
        /// <summary>
        /// Gives focus back to the field panel once the user has dragged the splitter.
        /// </summary>
        void _splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            _fpPanel.Focus();
        }
        #endregion
        #endregion
        #endregion

        #region ** load/save
        /// <summary>
        /// Saves the current configuration and view definition to an XML file.
        /// </summary>
        /// <param name="path">A string containing the path to the XML file to create.</param>
        public void WriteXml(string path)
        {
            // FileMode.Create replaces any existing file. The writer is disposed inside the
            // stream's using block, so its output is written out before the stream closes.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                using (XmlWriter xw = XmlWriter.Create(fs, C1PivotEngine.GetXmlWriterSettings()))
                {
                    WriteXml(xw);
                };
            }
        }
        /// <summary>
        /// Saves the current configuration and view definition to an XmlWriter.
        /// </summary>
        /// <param name="xw">The XmlWriter to use.</param>
        public void WriteXml(XmlWriter xw)
        {
            // Writes one root element holding the engine, print document and chart sections in
            // that order; ReadXml picks sections by element name, not by position.
            xw.WriteStartElement("C1FlexPivotPage");
            PivotEngine.WriteXml(xw);
            Document.WriteXml(xw);
            FlexPivotChart.WriteXml(xw);
            xw.WriteEndElement();
        }
        /// <summary>
        /// Loads a configuration and view definition from an XML file.
        /// </summary>
        /// <param name="path">A string containing the path to the XML fileto load.</param>
        public void ReadXml(string path)
        {
            // Opens the file read-only and passes it on to the reader overload.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                XmlReader xr = XmlReader.Create(fs);
                ReadXml(xr);
            }
        }
        /// <summary>
        /// Loads a configuration and view definition from an XmlReader.
        /// </summary>
        /// <param name="xr">The XmlReader to use.</param>
        public void ReadXml(XmlReader xr)
        {
            // Reads until Read reports end of input, or until the C1FlexPivotPage end element is
            // reached. The first pass looks at the reader before any Read call; for a new reader
            // that node is not an element, so nothing is dispatched.
            for (bool done = false; !done; done = !xr.Read())
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch (xr.Name)
                    {
                        // Both engine element names are accepted, and each recognised section is
                        // passed on as a subtree reader.
                        case "C1FlexPivotEngine":
                        case "C1PivotEngine":
                            PivotEngine.ReadXml(xr.ReadSubtree());
                            break;
                        case "C1FlexPivotPrintDocument":
                            // The print document section is skipped if there is no document.
                            if (Document != null)
                                Document.ReadXml(xr.ReadSubtree());
                            break;
                        case "C1FlexPivotChart":
                            FlexPivotChart.ReadXml(xr.ReadSubtree());
                            break;
                    }
                }
                // Stops at the page's closing element, so content after the page element in the
                // stream is not read.
                if (xr.NodeType == XmlNodeType.EndElement && xr.Name == "C1FlexPivotPage")
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Gets or sets a string that contains the report's view definition (layout and aggregates only, no data source or formatting information).
        /// </summary>
        /// <remarks>
        /// FlexPivot applications can save/restore the view definition to persist user settings between runs.
        /// </remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ViewDefinition
        {
            // Serializes the full page into a string on every read. OnViewDefinitionChanged calls
            // this getter, so every change check pays for a complete serialization.
            get
            {
                StringBuilder sb = new StringBuilder();
                using (XmlWriter xw = XmlWriter.Create(sb, C1PivotEngine.GetXmlWriterSettings()))
                {
                    WriteXml(xw);
                }
                return sb.ToString();
            }
            set
            {
                // Loads the string through the same dispatch as ReadXml, then compares the result
                // with the last fired value, so restoring the current definition raises no event.
                XmlReader xr = XmlReader.Create(new StringReader(value));
                ReadXml(xr);
                OnViewDefinitionChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Builds the selection message for the status bar.
        /// </summary>
        string GetSelectionMessage()
        {
            // Builds the status text in two parts. The record count comes from the list size when
            // DataSource is an IList, or else from DataEngineView.Size when connected. Nothing is
            // shown without a data source or connection.
            C1PivotEngine pe = PivotEngine;
            string text = string.Empty;
            if (pe != null)
            {
                if ((pe.DataSource != null) || pe.IsDataEngineConnected)
                {
                    IList list = pe.DataSource as IList;
                    if (list != null)
                    {
                        text = string.Format(Strings.RecordCount, list.Count);
                    }
                    else if (pe.IsDataEngineConnected)
                    {
                        text = string.Format(Strings.RecordCount, pe.DataEngineView.Size);
                    }

                    // add the sum of the selected cells
                    if (_tab.SelectedTab == _pgFlexPivotGrid)
                    {
                        // The selection sum is added only on the grid tab, with at least one value
                        // field and a multi-cell selection. For example, 500 records and three
                        // selected cells summing 1234.5 with format "n2" give the RecordCount text
                        // followed by SelectionSum with "1,234.50" in an English culture.
                        if (pe.ValueFields.Count > 0)
                        {
                            if (!FlexPivotGrid.Selection.IsSingleCell)
                            {
                                double sum = FlexPivotGrid.Aggregate(AggregateEnum.Sum);
                                // A zero sum is left out, so selections of empty or cancelling
                                // cells show only the record count.
                                if (sum != 0.0)
                                {
                                    // The format is taken from pe.ValueField only when its type is
                                    // numeric; otherwise a null format gives double's default
                                    // text.
                                    string format = C1.PivotEngine.Internal.Types.IsNumeric(pe.ValueField.Type) ? pe.ValueField.Format : null;
                                    text += string.Format(Strings.SelectionSum, sum.ToString(format));
                                }
                            }
                        }
                    }
                }
            }
            return text;
        }

        #endregion

        #region ** update menus
        /// <summary>
        /// Sets every grid and chart check mark from the current property values. Each totals group
        /// compares one enum value against each option in turn.
        /// </summary>
        void UpdateMenus()
        {
            _cmdRowGrandTotals.Checked = ShowTotalsForRows == ShowTotals.Grand;
            _cmdRowSubtotals.Checked = ShowTotalsForRows == ShowTotals.Subtotals;
            _cmdRowNoTotals.Checked = ShowTotalsForRows == ShowTotals.NoTotals;
            _cmdColGrandTotals.Checked = ShowTotalsForColumns == ShowTotals.Grand;
            _cmdColSubtotals.Checked = ShowTotalsForColumns == ShowTotals.Subtotals;
            _cmdColNoTotals.Checked = ShowTotalsForColumns == ShowTotals.NoTotals;
            _cmdShowZeros.Checked = ShowZeros;
            _cmdTotalsBeforeData.Checked = TotalsBeforeData;
            _cmdShowTitle.Checked = ShowTitle;
            _cmdStacked.Checked = Stacked;
            _cmdShowGridLines.Checked = ShowGridLines;
            _cmdChartTotals.Checked = ChartTotals;
            // Chart type and palette commands are checked by comparing the chart's value with the
            // enum kept in each command's UserData.
            foreach (C1CommandLink cml in _cmChartType.CommandLinks)
            {
                cml.Command.Checked = FlexPivotChart.ChartType == (ChartType)cml.Command.UserData;
            }
            foreach (C1CommandLink cml in _cmChartPalette.CommandLinks)
            {
                cml.Command.Checked = FlexPivotChart.Palette == (C1.Chart.Palette)cml.Command.UserData;
            }
        }

        #endregion

        #region ** IThemeControl Members
        /// <summary>
        /// Raw theme object kept for the preview dialog and report options; set to null when no
        /// proxy can be built for it.
        /// </summary>
        private object _theme;
        /// <summary>
        /// Keys looked up in the theme proxy for the page's own colors, font and background.
        /// </summary>
        private const string c_BackColor = "WinForms\\Containers\\BackColor";
        private const string c_ForeColor = "WinForms\\Containers\\ForeColor";
        private const string c_Font = "WinForms\\Containers\\Font";
        private const string c_BackgroundImage = "WinForms\\Containers\\BackgroundImage";
        private const string c_BackgroundImageLayout = "WinForms\\Containers\\BackgroundImageLayout";
        /// <summary>
        /// Apply a new theme
        /// </summary>
        /// <param name="newTheme">C1.Win.C1Themes.Theme object</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ThemeChanged(object newTheme)
        {
            // Stores the theme before building the proxy; a failed proxy build clears the stored
            // value and continues as if no theme were given.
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

            if (theme == null)
            {
                // With no usable theme, the page, status strip and both labels return to their
                // default appearance.
                ResetControlTheme(this);
                ResetControlTheme(this._statusStrip);
                ResetControlTheme(this._labelSelection);
                ResetControlTheme(this._labelStatus);
            }
            else
            {
                // Each property is set in its own try block, so one bad theme entry does not stop
                // the rest. The defaults shown are used when the theme lacks an entry.
                try { this.BackColor = theme.GetColor(c_BackColor, SystemColors.Control); }
                catch { };
                try { this.ForeColor = theme.GetColor(c_ForeColor, SystemColors.ControlText); }
                catch { };
                // A theme without a font entry resets the page font; OnFontChanged then resizes
                // the toolbar and restyles the status strip.
                try { if (theme.HasValue(c_Font)) this.Font = theme.GetFont(c_Font); else this.ResetFont(); }
                catch { };
                try { BackgroundImage = theme.GetImage(c_BackgroundImage, null); }
                catch { };
                try { BackgroundImageLayout = theme.GetEnum<ImageLayout>(c_BackgroundImageLayout, ImageLayout.Tile); }
                catch { };

                // The status strip and labels are styled by the proxy itself rather than by
                // copying the page properties.
                theme.ApplyThemeToObject(this._statusStrip);
                theme.ApplyThemeToObject(this._labelSelection);
                theme.ApplyThemeToObject(this._labelStatus);
            }
            // Every child control gets the original newTheme argument, not the proxy, and applies
            // or clears it on its own.
            _tab.ThemeChanged(newTheme);
            _toolbar.ThemeChanged(newTheme);
            _tab.ThemeChanged(newTheme);
            _fpPanel.ThemeChanged(newTheme);
            _fpGrid.ThemeChanged(newTheme);
            _fpChart.ThemeChanged(newTheme);
            _rawDataGrid.ThemeChanged(newTheme);
        }

        /// <summary>
        /// Resets colors, background image, layout and font one at a time, each in its own try
        /// block, so a failure on one property leaves the others reset.
        /// </summary>
        private void ResetControlTheme(Control control)
        {
            try { control.ResetForeColor(); }
            catch { }
            try { control.BackgroundImage = null; }
            catch { }
            try { control.BackgroundImageLayout = ImageLayout.None; }
            catch { }
            try { control.ResetBackColor(); }
            catch { }
            try { control.ResetFont(); }
            catch { }
        }
        /// <summary>
        /// Separate overload for status labels: ToolStripItem does not derive from Control, but it
        /// offers the same reset calls.
        /// </summary>
        private void ResetControlTheme(ToolStripItem item)
        {
            try { item.ResetForeColor(); }
            catch { }
            try { item.BackgroundImage = null; }
            catch { }
            try { item.BackgroundImageLayout = ImageLayout.None; }
            catch { }
            try { item.ResetBackColor(); }
            catch { }
            try { item.ResetFont(); }
            catch { }
        }
        #endregion

        #region ** about box
        /// <summary>
        /// Shows a splash screen with product information about the WinForms edition and some usage hints.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowAboutBox()
        {
            // Shows the about box through the licensing ProviderInfo helper, owned by this page.
            C1.Util.Licensing.ProviderInfo.ShowAboutBox(this);
        }
        #endregion

        #region ** component designer layout
        /// <summary>
        /// Designer layout. The field panel sits in the fixed left pane and the tabs in the right
        /// pane, and both the grid and the chart use the panel as DataSource. Toolbar links follow
        /// their SortOrder values, and menu popups call UpdateMenus. Layout and initialization are
        /// suspended on each child before setup and resumed afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(C1FlexPivotPage));
            this._splitContainer = new SplitContainer();
            this._fpPanel = new C1FlexPivotPanel();
            this._tab = new C1DockingTab();
            this._pgFlexPivotGrid = new C1DockingTabPage();
            this._fpGrid = new C1FlexPivotGrid();
            this._pgFlexPivotChart = new C1DockingTabPage();
            this._fpChart = new FlexPivotChart();
            this._pgRawData = new C1DockingTabPage();
            this._rawDataGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
            this._statusStrip = new StatusStrip();
            this._labelStatus = new ToolStripStatusLabel();
            this._labelSelection = new ToolStripStatusLabel();
            this._toolbar = new C1ToolBar();
            this._commandHolder = new C1CommandHolder();
            this._cmdOpen = new C1Command();
            this._cmdSave = new C1Command();
            this._cmdExport = new C1Command();
            this._cmdUndo = new C1Command();
            this._cmdRedo = new C1Command();
            this._cmGrid = new C1CommandMenu();
            this._cmlSubotalRows = new C1CommandLink();
            this._cmSubotalRows = new C1CommandMenu();
            this._cmlRowGrandTotals = new C1CommandLink();
            this._cmdRowGrandTotals = new C1Command();
            this._cmlRowSubtotals = new C1CommandLink();
            this._cmdRowSubtotals = new C1Command();
            this._cmlRowNoTotals = new C1CommandLink();
            this._cmdRowNoTotals = new C1Command();
            this._cmlSubotalCols = new C1CommandLink();
            this._cmSubotalCols = new C1CommandMenu();
            this._cmlColGrandTotals = new C1CommandLink();
            this._cmdColGrandTotals = new C1Command();
            this._cmlColSubtotals = new C1CommandLink();
            this._cmdColSubtotals = new C1Command();
            this._cmlColNoTotals = new C1CommandLink();
            this._cmdColNoTotals = new C1Command();
            this._cmlShowZeros = new C1CommandLink();
            this._cmdShowZeros = new C1Command();
            this._cmlTotalsBeforeData = new C1CommandLink();
            this._cmdTotalsBeforeData = new C1Command();
            this._cmChart = new C1CommandMenu();
            this._cmlChartType = new C1CommandLink();
            this._cmChartType = new C1CommandMenu();
            this._cmlChartPalette = new C1CommandLink();
            this._cmChartPalette = new C1CommandMenu();
            this._cmlShowTitle = new C1CommandLink();
            this._cmdShowTitle = new C1Command();
            this._cmlShowGridLines = new C1CommandLink();
            this._cmdShowGridLines = new C1Command();
            this._cmlStacked = new C1CommandLink();
            this._cmdStacked = new C1Command();
            this._cmlChartTotals = new C1CommandLink();
            this._cmdChartTotals = new C1Command();
            this._cmReport = new C1CommandMenu();
            this._cmlPreview = new C1CommandLink();
            this._cmdPreview = new C1Command();
            this._cmlPrint = new C1CommandLink();
            this._cmdPrint = new C1Command();
            this._cmlReportOptions = new C1CommandLink();
            this._cmdReportOptions = new C1Command();
            this._cmlOpen = new C1CommandLink();
            this._cmlSave = new C1CommandLink();
            this._cmlExport = new C1CommandLink();
            this._cmlUndo = new C1CommandLink();
            this._cmlRedo = new C1CommandLink();
            this.cmlGrid = new C1CommandLink();
            this._cmlChart = new C1CommandLink();
            this._cmlReport = new C1CommandLink();
            ((ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            ((ISupportInitialize)(this._fpPanel)).BeginInit();
            ((ISupportInitialize)(this._tab)).BeginInit();
            this._tab.SuspendLayout();
            this._pgFlexPivotGrid.SuspendLayout();
            ((ISupportInitialize)(this._fpGrid)).BeginInit();
            this._pgFlexPivotChart.SuspendLayout();
            this._pgRawData.SuspendLayout();
            ((ISupportInitialize)(this._rawDataGrid)).BeginInit();
            this._statusStrip.SuspendLayout();
            ((ISupportInitialize)(this._commandHolder)).BeginInit();
            this.SuspendLayout();
            //
            // _splitContainer
            //
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.FixedPanel = FixedPanel.Panel1;
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Panel1.Controls.Add(this._fpPanel);
            resources.ApplyResources(this._splitContainer.Panel1, "_splitContainer.Panel1");
            this._splitContainer.Panel2.Controls.Add(this._tab);
            this._splitContainer.SplitterMoved += new SplitterEventHandler(this._splitContainer_SplitterMoved);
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
            this._tab.SelectedIndexChanged += new EventHandler(this._tab_SelectedIndexChanged);
            //
            // _pgFlexPivotGrid
            //
            this._pgFlexPivotGrid.Controls.Add(this._fpGrid);
            resources.ApplyResources(this._pgFlexPivotGrid, "_pgFlexPivotGrid");
            this._pgFlexPivotGrid.Name = "_pgFlexPivotGrid";
            //
            // _fpGrid
            //
            this._fpGrid.AllowMerging = AllowMergingEnum.FixedOnly;
            this._fpGrid.AllowMergingFixed = AllowMergingEnum.Default;
            this._fpGrid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            resources.ApplyResources(this._fpGrid, "_fpGrid");
            this._fpGrid.DataSource = this._fpPanel;
            this._fpGrid.DrawMode = DrawModeEnum.OwnerDraw;
            this._fpGrid.Name = "_fpGrid";
            this._fpGrid.Rows.Count = 1;
            this._fpGrid.Rows.DefaultSize = 21;
            this._fpGrid.StyleInfo = resources.GetString("_fpGrid.StyleInfo");
            this._fpGrid.SubtotalBackground = Color.Empty;
            this._fpGrid.SelChange += new EventHandler(this._fpGrid_SelChange);
            //
            // _pgFlexPivotChart
            //
            this._pgFlexPivotChart.Controls.Add(this._fpChart);
            resources.ApplyResources(this._pgFlexPivotChart, "_pgFlexPivotChart");
            this._pgFlexPivotChart.Name = "_pgFlexPivotChart";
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
            //
            // _rawDataGrid
            //
            this._rawDataGrid.AllowEditing = false;
            this._rawDataGrid.AutoClipboard = true;
            this._rawDataGrid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            this._rawDataGrid.ClipboardCopyMode = ClipboardCopyModeEnum.DataOnly;
            resources.ApplyResources(this._rawDataGrid, "_rawDataGrid");
            this._rawDataGrid.Name = "_rawDataGrid";
            this._rawDataGrid.Rows.DefaultSize = 21;
            //
            // _statusStrip
            //
            this._statusStrip.Items.AddRange(new ToolStripItem[] {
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
            this._toolbar.CommandLinks.AddRange(new C1CommandLink[] {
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
            this._toolbar.VisualStyle = C1.Win.C1Command.VisualStyle.Classic;
            this._toolbar.VisualStyleBase = C1.Win.C1Command.VisualStyle.Classic;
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
            this._commandHolder.VisualStyle = C1.Win.C1Command.VisualStyle.Classic;
            //
            // _cmdOpen
            //
            this._cmdOpen.Image = (Image)resources.GetObject("_cmdOpen.Image");
            this._cmdOpen.Name = "_cmdOpen";
            resources.ApplyResources(this._cmdOpen, "_cmdOpen");
            this._cmdOpen.Click += new ClickEventHandler(this._cmdOpen_Click);
            //
            // _cmdSave
            //
            this._cmdSave.Image = (Image)resources.GetObject("_cmdSave.Image");
            this._cmdSave.Name = "_cmdSave";
            resources.ApplyResources(this._cmdSave, "_cmdSave");
            this._cmdSave.Click += new ClickEventHandler(this._cmdSave_Click);
            //
            // _cmdExport
            //
            this._cmdExport.Image = (Image)resources.GetObject("_cmdExport.Image");
            this._cmdExport.Name = "_cmdExport";
            resources.ApplyResources(this._cmdExport, "_cmdExport");
            this._cmdExport.Click += new ClickEventHandler(this._cmdExport_Click);
            //
            // _cmdUndo
            //
            this._cmdUndo.Enabled = false;
            this._cmdUndo.Image = (Image)resources.GetObject("_cmdUndo.Image");
            this._cmdUndo.Name = "_cmdUndo";
            resources.ApplyResources(this._cmdUndo, "_cmdUndo");
            //
            // _cmdRedo
            //
            this._cmdRedo.Enabled = false;
            this._cmdRedo.Image = (Image)resources.GetObject("_cmdRedo.Image");
            this._cmdRedo.Name = "_cmdRedo";
            resources.ApplyResources(this._cmdRedo, "_cmdRedo");
            //
            // _cmGrid
            //
            this._cmGrid.CommandLinks.AddRange(new C1CommandLink[] {
                this._cmlSubotalRows,
                this._cmlSubotalCols,
                this._cmlShowZeros,
                this._cmlTotalsBeforeData});
            this._cmGrid.HideNonRecentLinks = false;
            this._cmGrid.Image = (Image)resources.GetObject("_cmGrid.Image");
            this._cmGrid.Name = "_cmGrid";
            resources.ApplyResources(this._cmGrid, "_cmGrid");
            this._cmGrid.ShowToolTips = true;
            this._cmGrid.VisualStyleBase = C1.Win.C1Command.VisualStyle.Classic;
            this._cmGrid.Popup += new EventHandler(this._cmGrid_Popup);
            //
            // _cmlSubotalRows
            //
            this._cmlSubotalRows.Command = this._cmSubotalRows;
            //
            // _cmSubotalRows
            //
            this._cmSubotalRows.CommandLinks.AddRange(new C1CommandLink[] {
                this._cmlRowGrandTotals,
                this._cmlRowSubtotals,
                this._cmlRowNoTotals});
            this._cmSubotalRows.HideNonRecentLinks = false;
            this._cmSubotalRows.Image = (Image)resources.GetObject("_cmSubotalRows.Image");
            this._cmSubotalRows.Name = "_cmSubotalRows";
            resources.ApplyResources(this._cmSubotalRows, "_cmSubotalRows");
            this._cmSubotalRows.ShowToolTips = true;
            this._cmSubotalRows.VisualStyleBase = C1.Win.C1Command.VisualStyle.Classic;
            //
            // _cmlRowGrandTotals
            //
            this._cmlRowGrandTotals.Command = this._cmdRowGrandTotals;
            //
            // _cmdRowGrandTotals
            //
            this._cmdRowGrandTotals.Checked = true;
            this._cmdRowGrandTotals.Name = "_cmdRowGrandTotals";
            resources.ApplyResources(this._cmdRowGrandTotals, "_cmdRowGrandTotals");
            this._cmdRowGrandTotals.Click += new ClickEventHandler(this._cmdRowGrandTotals_Click);
            //
            // _cmlRowSubtotals
            //
            this._cmlRowSubtotals.Command = this._cmdRowSubtotals;
            this._cmlRowSubtotals.SortOrder = 1;
            //
            // _cmdRowSubtotals
            //
            this._cmdRowSubtotals.Name = "_cmdRowSubtotals";
            resources.ApplyResources(this._cmdRowSubtotals, "_cmdRowSubtotals");
            this._cmdRowSubtotals.Click += new ClickEventHandler(this._cmdRowSubtotals_Click);
            //
            // _cmlRowNoTotals
            //
            this._cmlRowNoTotals.Command = this._cmdRowNoTotals;
            this._cmlRowNoTotals.SortOrder = 2;
            //
            // _cmdRowNoTotals
            //
            this._cmdRowNoTotals.Name = "_cmdRowNoTotals";
            resources.ApplyResources(this._cmdRowNoTotals, "_cmdRowNoTotals");
            this._cmdRowNoTotals.Click += new ClickEventHandler(this._cmdRowNoTotals_Click);
            //
            // _cmlSubotalCols
            //
            this._cmlSubotalCols.Command = this._cmSubotalCols;
            this._cmlSubotalCols.SortOrder = 1;
            //
            // _cmSubotalCols
            //
            this._cmSubotalCols.CommandLinks.AddRange(new C1CommandLink[] {
                this._cmlColGrandTotals,
                this._cmlColSubtotals,
                this._cmlColNoTotals});
            this._cmSubotalCols.HideNonRecentLinks = false;
            this._cmSubotalCols.Image = (Image)resources.GetObject("_cmSubotalCols.Image");
            this._cmSubotalCols.Name = "_cmSubotalCols";
            resources.ApplyResources(this._cmSubotalCols, "_cmSubotalCols");
            this._cmSubotalCols.ShowToolTips = true;
            this._cmSubotalCols.VisualStyleBase = C1.Win.C1Command.VisualStyle.Classic;
            //
            // _cmlColGrandTotals
            //
            this._cmlColGrandTotals.Command = this._cmdColGrandTotals;
            //
            // _cmdColGrandTotals
            //
            this._cmdColGrandTotals.Checked = true;
            this._cmdColGrandTotals.Name = "_cmdColGrandTotals";
            resources.ApplyResources(this._cmdColGrandTotals, "_cmdColGrandTotals");
            this._cmdColGrandTotals.Click += new ClickEventHandler(this._cmdColGrandTotals_Click);
            //
            // _cmlColSubtotals
            //
            this._cmlColSubtotals.Command = this._cmdColSubtotals;
            this._cmlColSubtotals.SortOrder = 1;
            //
            // _cmdColSubtotals
            //
            this._cmdColSubtotals.Name = "_cmdColSubtotals";
            resources.ApplyResources(this._cmdColSubtotals, "_cmdColSubtotals");
            this._cmdColSubtotals.Click += new ClickEventHandler(this._cmdColSubtotals_Click);
            //
            // _cmlColNoTotals
            //
            this._cmlColNoTotals.Command = this._cmdColNoTotals;
            this._cmlColNoTotals.SortOrder = 2;
            //
            // _cmdColNoTotals
            //
            this._cmdColNoTotals.Name = "_cmdColNoTotals";
            resources.ApplyResources(this._cmdColNoTotals, "_cmdColNoTotals");
            this._cmdColNoTotals.Click += new ClickEventHandler(this._cmdColNoTotals_Click);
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
            resources.ApplyResources(this._cmdShowZeros, "_cmdShowZeros");
            this._cmdShowZeros.Click += new ClickEventHandler(this._cmdShowZeros_Click);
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
            resources.ApplyResources(this._cmdTotalsBeforeData, "_cmdTotalsBeforeData");
            this._cmdTotalsBeforeData.Click += new ClickEventHandler(this._cmdTotalsBeforeData_Click);
            //
            // _cmChart
            //
            this._cmChart.CommandLinks.AddRange(new C1CommandLink[] {
                this._cmlChartType,
                this._cmlChartPalette,
                this._cmlShowTitle,
                this._cmlShowGridLines,
                this._cmlStacked,
                this._cmlChartTotals});
            this._cmChart.HideNonRecentLinks = false;
            this._cmChart.Image = (Image)resources.GetObject("_cmChart.Image");
            this._cmChart.Name = "_cmChart";
            resources.ApplyResources(this._cmChart, "_cmChart");
            this._cmChart.ShowToolTips = true;
            this._cmChart.VisualStyleBase = C1.Win.C1Command.VisualStyle.Classic;
            this._cmChart.Popup += new EventHandler(this._cmChart_Popup);
            //
            // _cmlChartType
            //
            this._cmlChartType.Command = this._cmChartType;
            //
            // _cmChartType
            //
            this._cmChartType.HideNonRecentLinks = false;
            this._cmChartType.Name = "_cmChartType";
            resources.ApplyResources(this._cmChartType, "_cmChartType");
            this._cmChartType.ShowToolTips = true;
            this._cmChartType.VisualStyleBase = C1.Win.C1Command.VisualStyle.Classic;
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
            resources.ApplyResources(this._cmChartPalette, "_cmChartPalette");
            this._cmChartPalette.ShowToolTips = true;
            this._cmChartPalette.VisualStyleBase = C1.Win.C1Command.VisualStyle.Classic;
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
            resources.ApplyResources(this._cmdShowTitle, "_cmdShowTitle");
            this._cmdShowTitle.Click += new ClickEventHandler(this._cmdShowTitle_Click);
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
            resources.ApplyResources(this._cmdShowGridLines, "_cmdShowGridLines");
            this._cmdShowGridLines.Click += new ClickEventHandler(this._cmdShowGridLines_Click);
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
            resources.ApplyResources(this._cmdStacked, "_cmdStacked");
            this._cmdStacked.Click += new ClickEventHandler(this._cmdStacked_Click);
            //
            // _cmlChartTotals
            //
            this._cmlChartTotals.Command = this._cmdChartTotals;
            this._cmlChartTotals.SortOrder = 5;
            //
            // _cmdChartTotals
            //
            this._cmdChartTotals.Name = "_cmdChartTotals";
            resources.ApplyResources(this._cmdChartTotals, "_cmdChartTotals");
            this._cmdChartTotals.Click += new ClickEventHandler(this._cmdChartTotals_Click);
            //
            // _cmReport
            //
            this._cmReport.CommandLinks.AddRange(new C1CommandLink[] {
                this._cmlPreview,
                this._cmlPrint,
                this._cmlReportOptions});
            this._cmReport.HideNonRecentLinks = false;
            this._cmReport.Image = (Image)resources.GetObject("_cmReport.Image");
            this._cmReport.Name = "_cmReport";
            resources.ApplyResources(this._cmReport, "_cmReport");
            this._cmReport.ShowToolTips = true;
            this._cmReport.VisualStyleBase = C1.Win.C1Command.VisualStyle.Classic;
            this._cmReport.Click += new ClickEventHandler(this._cmReport_Click);
            //
            // _cmlPreview
            //
            this._cmlPreview.Command = this._cmdPreview;
            //
            // _cmdPreview
            //
            this._cmdPreview.Image = (Image)resources.GetObject("_cmdPreview.Image");
            this._cmdPreview.Name = "_cmdPreview";
            resources.ApplyResources(this._cmdPreview, "_cmdPreview");
            this._cmdPreview.Click += new ClickEventHandler(this._cmdPreview_Click);
            //
            // _cmlPrint
            //
            this._cmlPrint.Command = this._cmdPrint;
            this._cmlPrint.SortOrder = 1;
            //
            // _cmdPrint
            //
            this._cmdPrint.Image = (Image)resources.GetObject("_cmdPrint.Image");
            this._cmdPrint.Name = "_cmdPrint";
            resources.ApplyResources(this._cmdPrint, "_cmdPrint");
            this._cmdPrint.Click += new ClickEventHandler(this._cmdPrint_Click);
            //
            // _cmlReportOptions
            //
            this._cmlReportOptions.Command = this._cmdReportOptions;
            this._cmlReportOptions.Delimiter = true;
            this._cmlReportOptions.SortOrder = 2;
            //
            // _cmdReportOptions
            //
            this._cmdReportOptions.Image = (Image)resources.GetObject("_cmdReportOptions.Image");
            this._cmdReportOptions.Name = "_cmdReportOptions";
            resources.ApplyResources(this._cmdReportOptions, "_cmdReportOptions");
            this._cmdReportOptions.Click += new ClickEventHandler(this._cmdReportOptions_Click);
            //
            // toolbar links
            //
            this._cmlOpen.Command = this._cmdOpen;
            this._cmlSave.Command = this._cmdSave;
            this._cmlSave.SortOrder = 1;
            this._cmlExport.Command = this._cmdExport;
            this._cmlExport.SortOrder = 2;
            this._cmlUndo.Command = this._cmdUndo;
            this._cmlUndo.Delimiter = true;
            this._cmlUndo.SortOrder = 3;
            this._cmlRedo.Command = this._cmdRedo;
            this._cmlRedo.SortOrder = 4;
            this.cmlGrid.ButtonLook = ButtonLookFlags.Text | ButtonLookFlags.Image;
            this.cmlGrid.Command = this._cmGrid;
            this.cmlGrid.Delimiter = true;
            this.cmlGrid.SortOrder = 5;
            this._cmlChart.ButtonLook = ButtonLookFlags.Text | ButtonLookFlags.Image;
            this._cmlChart.Command = this._cmChart;
            this._cmlChart.SortOrder = 6;
            this._cmlReport.ButtonLook = ButtonLookFlags.Text | ButtonLookFlags.Image;
            this._cmlReport.Command = this._cmReport;
            this._cmlReport.SortOrder = 7;
            //
            // FlexPivotPage
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this._splitContainer);
            this.Controls.Add(this._statusStrip);
            this.Controls.Add(this._toolbar);
            this.Name = "PivotPage";
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            ((ISupportInitialize)(this._fpPanel)).EndInit();
            ((ISupportInitialize)(this._tab)).EndInit();
            this._tab.ResumeLayout(false);
            this._pgFlexPivotGrid.ResumeLayout(false);
            ((ISupportInitialize)(this._fpGrid)).EndInit();
            this._pgFlexPivotChart.ResumeLayout(false);
            this._pgRawData.ResumeLayout(false);
            ((ISupportInitialize)(this._rawDataGrid)).EndInit();
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            ((ISupportInitialize)(this._commandHolder)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
