using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.PivotEngine;
using C1.Util.Licensing;
using C1.Win.C1Themes.Shared;
using C1.Win.FlexPivot.Localization;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// The field panel: lists every field of the bound data and lets the user build the view by
    /// checking fields and dragging them between the Filter, Columns, Rows and Values areas. It owns
    /// the pivot engine that the grid and the charts bound to it show.
    /// </summary>
    [ToolboxBitmap(typeof(C1FlexPivotPanel), "C1FlexPivotPanel.png")]
    [Designer(typeof(Design.C1FlexPivotPanelDesigner))]
    [DefaultEvent("Updated")]
    public class C1FlexPivotPanel : UserControl, ISupportInitialize, IC1ThemeControl
    {
        private readonly C1.FlexPivot.C1FlexPivotEngine _engine;
        private C1FlexPivotFieldListPanel _fields;
        private C1FlexPivotFieldTreePanel _tree;
        private C1FlexPivotFieldListPanel _filter;
        private C1FlexPivotFieldListPanel _columns;
        private C1FlexPivotFieldListPanel _rows;
        private C1FlexPivotFieldListPanel _values;
        private ContextMenuStrip _menu;
        private object _theme;
        private int _rawViewLimit = 10000;

        /// <summary>
        /// Initializes a new instance of the <see cref="C1FlexPivotPanel"/> class.
        /// </summary>
        public C1FlexPivotPanel()
        {
            ProviderInfo.Validate(typeof(C1FlexPivotPanel), this);
#pragma warning disable 618
            _engine = new C1.FlexPivot.C1FlexPivotEngine();
#pragma warning restore 618
            InitializeComponent();
            _engine.Updating += (s, e) => OnUpdating(e);
            _engine.Updated += _engine_Updated;
            _engine.LoadedFields += (s, e) => RefreshLists();
        }

        #region ** object model

        /// <summary>Gets the engine that computes the view.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1PivotEngine PivotEngine
        {
            get { return _engine; }
        }

        /// <summary>Gets the engine under its former type.</summary>
        [Obsolete("Use PivotEngine instead.")]
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.FlexPivot.C1FlexPivotEngine FlexPivotEngine
        {
            get { return _engine; }
        }

        /// <summary>Gets the view of the pivot table that the grid and the charts show.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataView FlexPivotDefaultView
        {
            get { return _engine.PivotDefaultView; }
        }

        /// <summary>Gets or sets the object that contains the data to analyze.</summary>
        [C1Category("Data"), DefaultValue(null)]
        [AttributeProvider(typeof(IListSource))]
        public object DataSource
        {
            get { return _engine.DataSource; }
            set
            {
                if (value == _engine.DataSource)
                    return;
                _engine.DataSource = value;
                OnDataSourceChanged(EventArgs.Empty);
            }
        }

        /// <summary>Gets or sets the table of a DataSet source that is analyzed.</summary>
        [C1Category("Data"), DefaultValue(null)]
        public string DataMember
        {
            get { return _engine.DataMember; }
            set { _engine.DataMember = value; }
        }

        /// <summary>Gets or sets which totals rows the view shows.</summary>
        [Obsolete("Use ShowTotalsForRows instead.")]
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.FlexPivot.ShowTotals ShowTotalsRows
        {
            get { return (C1.FlexPivot.ShowTotals)_engine.ShowTotalsRows; }
            set { _engine.ShowTotalsRows = (ShowTotals)value; }
        }

        /// <summary>Gets or sets which totals columns the view shows.</summary>
        [Obsolete("Use ShowTotalsForColumns instead.")]
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1.FlexPivot.ShowTotals ShowTotalsColumns
        {
            get { return (C1.FlexPivot.ShowTotals)_engine.ShowTotalsColumns; }
            set { _engine.ShowTotalsColumns = (ShowTotals)value; }
        }

        /// <summary>Gets or sets which totals rows the view shows.</summary>
        [C1Category("Grid"), DefaultValue(ShowTotals.GrandTotals)]
        public ShowTotals ShowTotalsForRows
        {
            get { return _engine.ShowTotalsRows; }
            set { _engine.ShowTotalsRows = value; }
        }

        /// <summary>Gets or sets which totals columns the view shows.</summary>
        [C1Category("Grid"), DefaultValue(ShowTotals.GrandTotals)]
        public ShowTotals ShowTotalsForColumns
        {
            get { return _engine.ShowTotalsColumns; }
            set { _engine.ShowTotalsColumns = value; }
        }

        /// <summary>Gets or sets whether cells whose value is zero show it.</summary>
        [C1Category("Grid"), DefaultValue(true)]
        public bool ShowZeros
        {
            get { return _engine.ShowZeros; }
            set { _engine.ShowZeros = value; }
        }

        /// <summary>Gets or sets whether totals come before the data they sum.</summary>
        [C1Category("Grid"), DefaultValue(false)]
        public bool TotalsBeforeData
        {
            get { return _engine.TotalsBeforeData; }
            set { _engine.TotalsBeforeData = value; }
        }

        /// <summary>Gets or sets the most raw records shown when connected to a data engine.</summary>
        [C1Category("Data"), DefaultValue(10000)]
        public int RawViewLimit
        {
            get { return _rawViewLimit; }
            set { _rawViewLimit = value; }
        }

        #endregion

        #region ** events

        /// <summary>Occurs before the engine recomputes the view.</summary>
        public event EventHandler Updating;

        /// <summary>Occurs after the engine recomputed the view.</summary>
        public event EventHandler Updated;

        /// <summary>Occurs when the data source changes.</summary>
        public event EventHandler DataSourceChanged;

        /// <summary>Occurs when the view changes: a field moved, or a filter, format or option changed.</summary>
        public event EventHandler ViewDefinitionChanged;

        /// <summary>Occurs when a data engine connection opens or closes.</summary>
        public event EventHandler DataEngineConnectionChanged;

        protected virtual void OnUpdating(EventArgs e)
        {
            if (Updating != null)
                Updating(this, e);
        }

        protected virtual void OnUpdated(EventArgs e)
        {
            if (Updated != null)
                Updated(this, e);
        }

        protected virtual void OnDataSourceChanged(EventArgs e)
        {
            if (DataSourceChanged != null)
                DataSourceChanged(this, e);
        }

        protected virtual void OnViewDefinitionChanged(EventArgs e)
        {
            if (ViewDefinitionChanged != null)
                ViewDefinitionChanged(this, e);
        }

        protected virtual void OnDataEngineConnectionChanged(EventArgs e)
        {
            if (DataEngineConnectionChanged != null)
                DataEngineConnectionChanged(this, e);
        }

        private void _engine_Updated(object sender, EventArgs e)
        {
            RefreshLists();
            OnUpdated(e);
            OnViewDefinitionChanged(e);
        }

        #endregion

        #region ** public methods

        /// <summary>Shows the About box.</summary>
        public void ShowAboutBox()
        {
            ProviderInfo.ShowAboutBox(this);
        }

        /// <summary>
        /// Opens the field settings dialog for a field; OK applies the changes to the view. A null
        /// theme stands for the panel's own.
        /// </summary>
        public void ShowFieldSettings(PivotField field, object theme)
        {
            using (C1FlexPivotFieldDialog dlg = new C1FlexPivotFieldDialog(field))
            {
                dlg.Font = Font;
                dlg.ApplyTheme(theme ?? _theme);
                dlg.ShowDialog(this);
            }
        }

        /// <summary>Applies a theme object to the panel; null restores the defaults.</summary>
        public void ThemeChanged(object newTheme)
        {
            _theme = newTheme;
            BackColor = Color.Empty;
            ForeColor = Color.Empty;
            ResetFont();
            if (newTheme != null)
            {
                try
                {
                    C1ThemeProxy theme = new C1ThemeProxy(newTheme);
                    BackColor = theme.GetColor("WinForms\\Containers\\BackColor", SystemColors.Control);
                    ForeColor = theme.GetColor("WinForms\\Containers\\ForeColor", SystemColors.ControlText);
                    if (theme.HasValue("WinForms\\Containers\\Font"))
                        Font = theme.GetFont("WinForms\\Containers\\Font");
                }
                catch
                {
                    _theme = null;
                }
            }
        }

        void ISupportInitialize.BeginInit()
        {
            _engine.BeginUpdate();
        }

        void ISupportInitialize.EndInit()
        {
            _engine.EndUpdate();
        }

        #endregion

        #region ** field lists

        // Shows the engine's fields and areas in the lists.
        private void RefreshLists()
        {
            Fill(_fields, _engine.Fields);
            Fill(_filter, _engine.FilterFields);
            Fill(_columns, _engine.ColumnFields);
            Fill(_rows, _engine.RowFields);
            Fill(_values, _engine.ValueFields);
            _tree.Visible = _engine.isCubeConnected;
            _fields.Visible = !_tree.Visible;
        }

        private static void Fill(C1FlexPivotFieldListPanel panel, System.Collections.IEnumerable fields)
        {
            ListBox list = panel.ListBox;
            object selected = list.SelectedItem;
            list.BeginUpdate();
            list.Items.Clear();
            foreach (PivotField field in fields)
                list.Items.Add(field);
            if (selected != null && list.Items.Contains(selected))
                list.SelectedItem = selected;
            list.EndUpdate();
            list.Invalidate();
        }

        // The engine list an area panel shows; null for the field list.
        private PivotFieldList GetArea(C1FlexPivotFieldListPanel panel)
        {
            return panel == _filter ? _engine.FilterFields : panel == _columns ? _engine.ColumnFields :
                panel == _rows ? _engine.RowFields : panel == _values ? _engine.ValueFields : null;
        }

        /// <summary>
        /// Moves a field out of the area it was in (from; null for the field list) into an area
        /// (to; null for the field list, which removes it). A field new to the area goes before the
        /// item at index; one already there takes that item's place (dropped on itself: no change).
        /// </summary>
        internal void MoveField(PivotField field, PivotFieldList from, PivotFieldList to, int index)
        {
            int current = to == null ? -1 : to.IndexOf(field);
            _engine.BeginUpdate();
            try
            {
                if (from != null && from != to)
                    from.Remove(field);
                if (current >= 0)
                    to.Move(current, Math.Max(0, Math.Min(index, to.Count - 1)));
                else if (to != null)
                    to.Insert(Math.Max(0, Math.Min(index, to.Count)), field);
            }
            finally
            {
                _engine.EndUpdate();
            }
        }

        internal void List_DragDrop(object sender, DragEventArgs e)
        {
            PivotField field = e.Data.GetData(typeof(PivotField)) as PivotField;
            C1FlexPivotFieldListBox list = (C1FlexPivotFieldListBox)sender;
            if (field == null || field.Engine != _engine)
                return;
            PivotFieldList from = _dragSource == null ? null : GetArea(_dragSource);
            MoveField(field, from != null && from.Contains(field) ? from : null, GetArea((C1FlexPivotFieldListPanel)list.Parent), list.GetDropIndex(new Point(e.X, e.Y)));
        }

        private C1FlexPivotFieldListPanel _dragSource;

        private void List_MouseDown(object sender, MouseEventArgs e)
        {
            _dragSource = (C1FlexPivotFieldListPanel)((Control)sender).Parent;
        }

        private void List_DoubleClick(object sender, EventArgs e)
        {
            PivotField field = ((ListBox)sender).SelectedItem as PivotField;
            if (field != null && !field.GetReadOnly())
                ShowFieldSettings(field, null);
        }

        // The area context menu: its items act on the selected field of the list it opened on.
        private void Menu_Opening(object sender, CancelEventArgs e)
        {
            ListBox list = _menu.SourceControl as ListBox;
            PivotField field = list == null ? null : list.SelectedItem as PivotField;
            PivotFieldList area = list == null ? null : GetArea((C1FlexPivotFieldListPanel)list.Parent);
            if (field == null || area == null)
            {
                e.Cancel = true;
                return;
            }
            int index = area.IndexOf(field);
            _menu.Items.Clear();
            AddItem("Move Up", index > 0, () => area.Move(index, index - 1));
            AddItem("Move Down", index < area.Count - 1, () => area.Move(index, index + 1));
            _menu.Items.Add(new ToolStripSeparator());
            AddItem("Move to Report Filter", area != _engine.FilterFields, () => MoveField(field, area, _engine.FilterFields, int.MaxValue));
            AddItem("Move to Column Labels", area != _engine.ColumnFields, () => MoveField(field, area, _engine.ColumnFields, int.MaxValue));
            AddItem("Move to Row Labels", area != _engine.RowFields, () => MoveField(field, area, _engine.RowFields, int.MaxValue));
            AddItem("Move to Values", area != _engine.ValueFields, () => MoveField(field, area, _engine.ValueFields, int.MaxValue));
            _menu.Items.Add(new ToolStripSeparator());
            AddItem("Remove Field", true, () => MoveField(field, area, null, 0));
            _menu.Items.Add(new ToolStripSeparator());
            AddItem(Strings.FieldSettings, !field.GetReadOnly(), () => ShowFieldSettings(field, null));
            e.Cancel = false;
        }

        private void AddItem(string text, bool enabled, Action action)
        {
            ToolStripItem item = _menu.Items.Add(text, null, (s, e) => action());
            item.Enabled = enabled;
        }

        #endregion

        #region ** layout

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(C1FlexPivotPanel));
            _menu = new ContextMenuStrip();
            _menu.Opening += Menu_Opening;
            _fields = CreateList("_fields", "Choose fields to add to the view:", null, true);
            _tree = new C1FlexPivotFieldTreePanel { Name = "_tree", Text = "Choose fields to add to the view:", Dock = DockStyle.Fill, Visible = false };
            _filter = CreateList("_filter", "Filter", (Image)resources.GetObject("_filter.Image"), false);
            _columns = CreateList("_columns", "Columns", (Image)resources.GetObject("_columns.Image"), false);
            _rows = CreateList("_rows", "Rows", (Image)resources.GetObject("_rows.Image"), false);
            _values = CreateList("_values", "Values", (Image)resources.GetObject("_values.Image"), false);
            _values.ShowSubtotals = true;

            TableLayoutPanel areas = new TableLayoutPanel { Name = "_areas", Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            areas.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            areas.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            areas.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            areas.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            areas.Controls.Add(_filter, 0, 0);
            areas.Controls.Add(_columns, 1, 0);
            areas.Controls.Add(_rows, 0, 1);
            areas.Controls.Add(_values, 1, 1);

            SplitContainer split = new SplitContainer { Name = "_split", Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(_fields);
            split.Panel1.Controls.Add(_tree);
            split.Panel2.Controls.Add(areas);

            SuspendLayout();
            Controls.Add(split);
            Name = "C1FlexPivotPanel";
            Size = new Size(220, 400);
            ResumeLayout(false);
        }

        private C1FlexPivotFieldListPanel CreateList(string name, string text, Image image, bool isFields)
        {
            C1FlexPivotFieldListPanel panel = new C1FlexPivotFieldListPanel();
            panel.Name = name;
            panel.Text = text;
            panel.Image = image;
            panel.Dock = DockStyle.Fill;
            panel.AllowDrag = true;
            panel.AllowDrop = true;
            panel.IsFieldsBox = isFields;
            panel.ShowCheckBoxes = isFields;
            panel.ListBox.BorderedItems = !isFields;
            panel.ListBox.HighlightSelectedItem = true;
            panel.ListBox.DragDrop += List_DragDrop;
            panel.ListBox.MouseDown += List_MouseDown;
            if (!isFields)
            {
                panel.ContextMenuStrip = _menu;
                panel.ListBox.DoubleClick += List_DoubleClick;
            }
            return panel;
        }

        #endregion
    }
}
