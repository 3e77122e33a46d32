using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace C1.Win.FlexPivot
{

	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1FlexPivotFieldListPanel : UserControl
	{
		private C1FlexPivotFieldListBox _listBox;
		private Label _lblTitle;
		private Panel _panel;
		private PictureBox _img;
		private IContainer components;

		public C1FlexPivotFieldListPanel()
		{
			InitializeComponent();
			// The picture box is collapsed until an image is set. AutoSize then sizes it to the
			// image.
			_img.Width = 0; // no image at first
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true), DefaultValue("Title")]
		public override string Text
		{
			get { return _lblTitle.Text; }
			set { _lblTitle.Text = value; }
		}

		/// <summary>
		/// Gets or sets the image that is displayed next to the title.
		/// </summary>
		public Image Image
		{
			get { return _img.Image; }
			set { _img.Image = value; }
		}

		/// <summary>
		/// Gets a collection of items in the list.
		/// </summary>
		public ListBox.ObjectCollection Items
		{
			get { return _listBox.Items; }
		}

		/// <summary>
		/// Gets or sets the data source of the list.
		/// </summary>
		[Browsable(false)]
		public object DataSource
		{
			get { return _listBox.DataSource; }
			set { _listBox.DataSource = value; }
		}

		/// <summary>
		/// Indicates whether the C1FlexPivotFieldListPanel user control allows drag-and-drop operations and events.
		/// </summary>
		[DefaultValue(false)]
		public override bool AllowDrop
		{
			// Drops are accepted by the inner list, where the items are, not by the outer control.
			get { return _listBox.AllowDrop; }
			set { _listBox.AllowDrop = value; }
		}

		/// <summary>
		/// Indicates whether the items in the panel are allowed to be dragged.
		/// </summary>
		[DefaultValue(false)]
		public bool AllowDrag
		{
			get { return _listBox.AllowDrag; }
			set { _listBox.AllowDrag = value; }
		}

		/// <summary>
		/// Indicates whether to show the checkboxes.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowCheckBoxes
		{
			get { return _listBox.ShowCheckBoxes; }
			set { _listBox.ShowCheckBoxes = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether if the C1FlexPivotFieldListPanel control is a fields panel.
		/// </summary>
		[DefaultValue(false)]
		public bool IsFieldsBox
		{
			get { return _listBox.IsFieldsBox; }
			set { _listBox.IsFieldsBox = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether if the C1FlexPivotFieldListPanel control shows the subtotals of each fields.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowSubtotals
		{
			get { return _listBox.ShowSubtotals; }
			set { _listBox.ShowSubtotals = value; }
		}
		/// <summary>
		/// Gets the <see cref="C1.Win.FlexPivot.C1FlexPivotFieldListBox"/> control.
		/// </summary>
		[Browsable(false)]
		public C1FlexPivotFieldListBox ListBox
		{
			get { return _listBox; }
		}

		/// <summary>
		/// Gets or sets the shortcut menu associated with the control.
		/// </summary>
		public override ContextMenuStrip ContextMenuStrip
		{
			// The menu belongs to the inner list, so the title area gets none.
			get { return _listBox.ContextMenuStrip; }
			set { _listBox.ContextMenuStrip = value; }
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// position image/text to center depending on height
			_img.Location = new Point(0, (_panel.Height - _img.Height) / 2);
			// The caption starts right after the image's own width, or at 0 without one. With a
			// panel height of 18 and a label height of 13, the label's y is (18 - 13) / 2 = 2,
			// rounded down.
			_lblTitle.Location = new Point(_img.Image == null ? 0 : _img.Image.Width, (_panel.Height - _lblTitle.Height) / 2);
		}

		/// <summary>
		/// Releases all resources used by the <see cref="C1FlexPivotFieldListPanel"/> control.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// The list is added before the title panel, so the panel sits last in z-order and docks to
		/// the top first. The Fill list then takes the remaining space.
		/// </summary>
		private void InitializeComponent()
		{
			this._lblTitle = new System.Windows.Forms.Label();
			this._panel = new System.Windows.Forms.Panel();
			this._img = new System.Windows.Forms.PictureBox();
			this._listBox = new C1.Win.FlexPivot.C1FlexPivotFieldListBox();
			this._panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._img)).BeginInit();
			this.SuspendLayout();
			// 
			// _lblTitle
			// 
			this._lblTitle.AutoSize = true;
			this._lblTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._lblTitle.Location = new System.Drawing.Point(27, 0);
			this._lblTitle.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._lblTitle.Name = "_lblTitle";
			this._lblTitle.Size = new System.Drawing.Size(27, 13);
			this._lblTitle.TabIndex = 1;
			this._lblTitle.Text = "Title";
			this._lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _panel
			// 
			this._panel.AutoSize = true;
			this._panel.Controls.Add(this._img);
			this._panel.Controls.Add(this._lblTitle);
			this._panel.Dock = System.Windows.Forms.DockStyle.Top;
			this._panel.Location = new System.Drawing.Point(0, 0);
			this._panel.Margin = new System.Windows.Forms.Padding(2);
			this._panel.Name = "_panel";
			this._panel.Size = new System.Drawing.Size(145, 18);
			this._panel.TabIndex = 2;
			// 
			// _img
			// 
			this._img.Location = new System.Drawing.Point(0, 0);
			this._img.Margin = new System.Windows.Forms.Padding(2);
			this._img.MinimumSize = new System.Drawing.Size(0, 15);
			this._img.Name = "_img";
			this._img.Size = new System.Drawing.Size(16, 16);
			this._img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this._img.TabIndex = 2;
			this._img.TabStop = false;
			// 
			// _listBox
			// 
			this._listBox.BorderedItems = false;
			this._listBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._listBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._listBox.FormattingEnabled = true;
			this._listBox.HighlightSelectedItem = false;
			this._listBox.IntegralHeight = false;
			this._listBox.ItemHeight = 17;
			this._listBox.Location = new System.Drawing.Point(0, 18);
			this._listBox.Name = "_listBox";
			this._listBox.ShowSubtotals = false;
			this._listBox.Size = new System.Drawing.Size(145, 136);
			this._listBox.TabIndex = 0;
			// 
			// C1FlexPivotFieldListPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._listBox);
			this.Controls.Add(this._panel);
			this.Name = "C1FlexPivotFieldListPanel";
			this.Size = new System.Drawing.Size(145, 154);
			this._panel.ResumeLayout(false);
			this._panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._img)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}

	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1FlexPivotFieldTreePanel : UserControl
	{
		private C1FlexPivotFieldTreeView _treeView;
		private Label _lblTitle;
		private Panel _panel;
		private PictureBox _img;
		private IContainer components;

		public C1FlexPivotFieldTreePanel()
		{
			InitializeComponent();
			// The picture box is collapsed until an image is set. AutoSize then sizes it to the
			// image.
			_img.Width = 0; // no image at first
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true), DefaultValue("Title")]
		public override string Text
		{
			get { return _lblTitle.Text; }
			set { _lblTitle.Text = value; }
		}

		/// <summary>
		/// Gets or sets the image that is displayed next to the title.
		/// </summary>
		public Image Image
		{
			get { return _img.Image; }
			set { _img.Image = value; }
		}

		/// <summary>
		/// Gets or sets the data source of the tree.
		/// </summary>
		public IList DataSource
		{
			get { return _treeView.DataSource; }
			set { _treeView.DataSource = value; }
		}

		/// <summary>
		/// Indicates whether the C1FlexPivotFieldTreePanel user control allows drag-and-drop operations and events.
		/// </summary>
		[DefaultValue(false)]
		public override bool AllowDrop
		{
			// Drops are accepted by the inner tree, where the fields are, not by the outer
			// control.
			get { return _treeView.AllowDrop; }
			set { _treeView.AllowDrop = value; }
		}

		/// <summary>
		/// Gets the <see cref="C1.Win.FlexPivot.C1FlexPivotFieldTreeView"/> control.
		/// </summary>
		[Browsable(false)]
		public C1FlexPivotFieldTreeView TreeView
		{
			get { return _treeView; }
		}

		/// <summary>
		/// Gets or sets the shortcut menu associated with the control.
		/// </summary>
		public override ContextMenuStrip ContextMenuStrip
		{
			// The menu belongs to the inner tree, so the title area gets none.
			get { return _treeView.ContextMenuStrip; }
			set { _treeView.ContextMenuStrip = value; }
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// position image/text to center depending on height
			_img.Location = new Point(0, (_panel.Height - _img.Height) / 2);
			// The caption starts right after the image's own width, or at 0 without one. With a
			// panel height of 19 and a label height of 17, the label's y is (19 - 17) / 2 = 1.
			_lblTitle.Location = new Point(_img.Image == null ? 0 : _img.Image.Width, (_panel.Height - _lblTitle.Height) / 2);
		}

		/// <summary>
		/// Releases all resources used by the <see cref="C1FlexPivotFieldTreePanel"/> control.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// The tree is added before the title panel, so the panel sits last in z-order and docks to
		/// the top first. The Fill tree then takes the remaining space.
		/// </summary>
		private void InitializeComponent()
		{
			this._lblTitle = new System.Windows.Forms.Label();
			this._panel = new System.Windows.Forms.Panel();
			this._img = new System.Windows.Forms.PictureBox();
			this._treeView = new C1.Win.FlexPivot.C1FlexPivotFieldTreeView();
			this._panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._img)).BeginInit();
			this.SuspendLayout();
			// 
			// _lblTitle
			// 
			this._lblTitle.AutoSize = true;
			this._lblTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._lblTitle.Location = new System.Drawing.Point(36, 0);
			this._lblTitle.Name = "_lblTitle";
			this._lblTitle.Size = new System.Drawing.Size(35, 17);
			this._lblTitle.TabIndex = 1;
			this._lblTitle.Text = "Title";
			this._lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _panel
			// 
			this._panel.AutoSize = true;
			this._panel.Controls.Add(this._img);
			this._panel.Controls.Add(this._lblTitle);
			this._panel.Dock = System.Windows.Forms.DockStyle.Top;
			this._panel.Location = new System.Drawing.Point(0, 0);
			this._panel.Name = "_panel";
			this._panel.Size = new System.Drawing.Size(193, 19);
			this._panel.TabIndex = 2;
			// 
			// _img
			// 
			this._img.Location = new System.Drawing.Point(0, 0);
			this._img.MinimumSize = new System.Drawing.Size(0, 15);
			this._img.Name = "_img";
			this._img.Size = new System.Drawing.Size(16, 16);
			this._img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this._img.TabIndex = 2;
			this._img.TabStop = false;
			// 
			// _treeView
			// 
			this._treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this._treeView.ItemHeight = 17;
			this._treeView.Location = new System.Drawing.Point(0, 19);
			this._treeView.Margin = new System.Windows.Forms.Padding(4);
			this._treeView.Name = "_treeView";
			this._treeView.Size = new System.Drawing.Size(193, 171);
			this._treeView.TabIndex = 0;
			// 
			// C1FlexPivotFieldTreePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._treeView);
			this.Controls.Add(this._panel);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "C1FlexPivotFieldListPanel";
			this.Size = new System.Drawing.Size(193, 190);
			this._panel.ResumeLayout(false);
			this._panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._img)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}

	internal class C1FlexPivotFieldTreeView : C1TreeView
	{
		protected override CheckState GetObjectCheckState(object item)
		{
			// A field's check box mirrors its IsActive flag, so the tree shows only Checked or
			// Unchecked and never Indeterminate. Every item must be a PivotEngine.PivotField.
			if ((item as PivotEngine.PivotField).IsActive==false)
				return CheckState.Unchecked;
			else
				return CheckState.Checked;
		}
		/// <summary>
		/// Only Checked activates the field; Unchecked and Indeterminate both deactivate it.
		/// </summary>
		protected override void SetObjectCheckState(object item, CheckState state)
		{
			(item as PivotEngine.PivotField).IsActive = (state == CheckState.Checked);
		}
		protected override void OnDoubleClick(EventArgs e)
		{
			// Only leaf nodes toggle, because parent nodes group fields rather than hold one. A
			// leaf's Tag is a PivotEngine.PivotField, or null when it holds no field.
			if (this.SelectedNode != null && this.SelectedNode.Nodes.Count == 0 && this.SelectedNode.Tag != null)
			{
				PivotEngine.PivotField pf = this.SelectedNode.Tag as PivotEngine.PivotField;
				pf.IsActive = !pf.IsActive;

				// Repaint so the node's check box shows the new IsActive value.
				Invalidate();
			}
		}
	}
}
