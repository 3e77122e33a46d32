/*
 * A tree view that turns a list of cube fields into nodes, draws its own checkboxes beside leaf
 * nodes, and keeps checked state in a dictionary keyed by each node's Tag rather than in the
 * nodes. Assigning DataSource rebuilds the nodes recursively from each field's SubFields and gives
 * parent nodes an icon from a shared static image list, chosen by dimension type. Owner drawing
 * paints the checkbox, the text beside it and a filter icon when the field's filter is active.
 * Clicks on the checkbox and the space key toggle state through SetItemChecked, which updates the
 * dictionary and repaints only the checkbox area. Expanding and collapsing swap the closed and
 * open folder images.
 */
using System;
using System.Collections;
using C1.PivotEngine.Internal;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using C1.PivotEngine;

namespace C1.Win.FlexPivot
{
    internal class C1TreeView : TreeView
    {
        /// <summary>
        /// OwnerDrawText leaves lines, expanders and icons to the control and routes only the text
        /// area through OnDrawNode; the flags keep the text on one line, centered vertically in the
        /// row.
        /// </summary>
        public C1TreeView()
        {
            _fmt = TextFormatFlags.Default;
            _fmt |= TextFormatFlags.VerticalCenter;
            _fmt |= TextFormatFlags.SingleLine;
            ImageList = _imageList;
            this.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.TreeViewAfterExpand);
            this.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.TreeViewAfterCollapse);
        }

        /// <summary>
        /// Setting a list rebuilds the nodes from it; setting null clears them.
        /// </summary>
        public IList DataSource
        {
            get
            {
                return _dataSource;
            }

            set
            {
                _dataSource = value;
                // Check states are not cleared here, so field objects that were checked before the
                // rebuild still show as checked.
                Nodes.Clear();

                if (_dataSource == null)
                {
                    return;
                }

                CreateNodes(Nodes, _dataSource);
            }
        }
        /// <summary>
        /// The order of these adds fixes the indices used elsewhere: 0 dimension, 1 values, 2 KPI,
        /// 3 closed folder, 4 open folder, 5 filter marker.
        /// </summary>
        internal static ImageList InitImageList()
        {
            ImageList list = new ImageList();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(C1FlexPivotPanel));
            list.Images.Add((System.Drawing.Image)resources.GetObject("_schCubedim.Image"));
            list.Images.Add((System.Drawing.Image)resources.GetObject("_values.Image"));
            list.Images.Add((System.Drawing.Image)resources.GetObject("_schKpi.Image"));
            list.Images.Add((System.Drawing.Image)resources.GetObject("_schFolderClosed.Image")); // Folder closed
            list.Images.Add((System.Drawing.Image)resources.GetObject("_schFolderOpen.Image"));
            list.Images.Add((System.Drawing.Image)resources.GetObject("_filter.Image"));
            return list;
        }

        /// <summary>
        /// Assumes the target collection starts empty, so nodes[ind] is the node just added;
        /// DataSource clears the root and each child collection is new. Items that are not
        /// CubeField get a blank node with no Tag, which is drawn by default and cannot be checked.
        /// </summary>
        private void CreateNodes(TreeNodeCollection nodes, IList dataSource)
        {
            for (int ind = 0; ind < dataSource.Count; ++ind)
            {
                nodes.Add(new TreeNode());

                if (dataSource[ind] is CubeField)
                {
                    if ((dataSource[ind] as CubeField).SubFields.Count > 0)
                    {
                        // Children are built before the icon is chosen, so the Nodes.Count test
                        // below reflects the subfields.
                        CreateNodes(nodes[ind].Nodes, (dataSource[ind] as CubeField).SubFields);
                    }

                    nodes[ind].Tag = dataSource[ind];
                    nodes[ind].Text = (dataSource[ind] as C1.PivotEngine.PivotField).Caption;

                    if (nodes[ind].Nodes.Count > 0)
                    {
                        // Example: a Measure field with three subfields gets image 1; a
                        // TimeIntelligence parent starts as the closed folder (3), which the
                        // expand handler turns into 4.
                        switch ((dataSource[ind] as CubeField).DimensionType)
                        {
                            case DimensionType.Dimension:
                                {
                                    nodes[ind].ImageIndex = nodes[ind].SelectedImageIndex = 0;
                                    break;
                                }
                            case DimensionType.Measure:
                                {
                                    nodes[ind].ImageIndex = nodes[ind].SelectedImageIndex = 1;
                                    break;
                                }
                            case DimensionType.Kpi:
                                {
                                    nodes[ind].ImageIndex = nodes[ind].SelectedImageIndex = 2;
                                    break;
                                }
                            case DimensionType.TimeIntelligence:
                                {
                                    nodes[ind].ImageIndex = nodes[ind].SelectedImageIndex = 3;
                                    break;
                                }
                            default:
                                {
                                    // NOIMAGE is an index past the six images in the list.
                                    nodes[ind].ImageIndex = nodes[ind].SelectedImageIndex = NOIMAGE;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        nodes[ind].ImageIndex = nodes[ind].SelectedImageIndex = NOIMAGE;
                    }
                }
            }
        }

        public void SetItemChecked(TreeNode node, bool check)
        {
            this.SetItemCheckState(node, check ? CheckState.Checked : CheckState.Unchecked);
        }

        /// <summary>
        /// Repaints only the checkbox rectangle, margins included, not the whole row.
        /// </summary>
        public void SetItemCheckState(TreeNode node, CheckState state)
        {
            this.SetObjectCheckState(node.Tag, state);
            Rectangle rc = this.GetCheckBoxRectangle(node.Bounds, true);
            this.Invalidate(rc);
        }

        /// <summary>
        /// Keys that are absent read as Unchecked, so a new field starts unchecked.
        /// </summary>
        protected virtual CheckState GetObjectCheckState(object item)
        {
            if (_checkStates == null)
            {
                _checkStates = new Dictionary<object, CheckState>();
            }

            // just return from the dictionary
            CheckState state = CheckState.Unchecked;
            _checkStates.TryGetValue(item, out state);
            return state;
        }
        /// <summary>
        /// Unchecked entries are removed rather than stored, so the dictionary holds only Checked
        /// and Indeterminate items.
        /// </summary>
        protected virtual void SetObjectCheckState(object item, CheckState state)
        {
            if (_checkStates == null)
            {
                _checkStates = new Dictionary<object, CheckState>();
            }

            if (state != CheckState.Unchecked)
            {
                _checkStates[item] = state;
            }
            else if (_checkStates.ContainsKey(item))
            {
                _checkStates.Remove(item);
            }
        }

        /// <summary>
        /// The selection hit area is widened to the left by the checkbox width, so a click on the
        /// checkbox also selects the node before the base handling runs.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeNode node = GetNodeAt(e.X, e.Y);
            if (node != null)
            {
                Rectangle r = node.Bounds;
                Rectangle chkRect = GetCheckBoxRectangle(node.Bounds, true);
                r.X -= chkRect.Width;
                r.Width += chkRect.Width;
                if (r.Contains(e.X, e.Y))
                {
                    SelectedNode = node;
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Space toggles the selected leaf only, if it holds a field; parents have no checkbox.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (e.KeyChar == ' ' && SelectedNode != null &&
                SelectedNode.Nodes.Count == 0 && SelectedNode.Tag != null)
            {
                // Indeterminate counts as not checked, so space turns it into Checked.
                bool check = (this.GetObjectCheckState(SelectedNode.Tag)
                    == CheckState.Checked);
                this.SetItemChecked(SelectedNode, !check);
            }
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // Parents and nodes without a field fall back to default drawing, which is why they
            // show no checkbox or filter marker.
            if (e.Node.Nodes.Count > 0 || e.Node.Tag == null)
            {
                e.DrawDefault = true;
                return;
            }

            string text = e.Node.Text;
            CubeField cubeField = e.Node.Tag as CubeField;
            // draw the checkbox
            CheckState cs = GetObjectCheckState(cubeField);
            // Drawing uses the rectangle with margins, so the glyph is centered in the same area
            // that SetItemCheckState invalidates.
            Rectangle chkRect = GetCheckBoxRectangle(e.Node.Bounds, true);
            DrawCheckBox(e.Graphics, chkRect, cs);

            // draw the node text
            Rectangle rc = e.Node.Bounds;
            // Example: a 13-pixel glyph plus 3-pixel margins gives a width of 19, so the text
            // starts one pixel right of the node bounds; the width is widened to the control so
            // the text is not clipped to the node.
            rc.X += chkRect.Width - 18; //+ 18 is TreeNode, then it can show the treeview in middle
            rc.Width = this.Width;
            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                Rectangle r = e.Bounds;
                r.Width += 2;
                e.Graphics.FillRectangle(SystemBrushes.Highlight, r);
                ControlPaint.DrawFocusRectangle(e.Graphics, r);
                TextRenderer.DrawText(e.Graphics, text, this.Font, rc, SystemColors.HighlightText, _fmt);
            }
            else
            {
                TextRenderer.DrawText(e.Graphics, text, this.Font, rc, this.ForeColor, _fmt);
            }

            // The filter icon sits at the node's top, its right edge 20 pixels from the control's
            // right edge.
            if (cubeField != null && cubeField.Filter.IsActive)
            {
                Point pt = new Point();
                pt.X = this.Width - _imageList.Images[5].Width - 20;
                pt.Y = e.Node.Bounds.Y;
                e.Graphics.DrawImage(_imageList.Images[5], pt);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            // Keeps each row tall enough for the glyph plus both 3-pixel margins; example: a
            // 13-pixel glyph and a 15-pixel font give max(15, 19) = 19.
            ItemHeight = Math.Max(this.Font.Height, GetCheckSize().Height + 6);
            base.OnFontChanged(e);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Not sure why we get this event when dragging. See 34225.
                if (e.Node.Nodes.Count == 0 && e.Node.Tag != null)
                {
                    var p = new Point(e.X, e.Y);
                    // The rectangle without margins is used here, so the click must land on the
                    // glyph itself; any state other than Checked becomes Checked. The base handler
                    // is not called.
                    if (this.GetCheckBoxRectangle(e.Node.Bounds, false).Contains(p))
                    {
                        SetItemChecked(e.Node, this.GetObjectCheckState(e.Node.Tag) !=
                            CheckState.Checked);
                    }
                }
            }
        }

        /// <summary>
        /// Only the closed folder icon (3) is swapped; other icons stay. The whole control is
        /// repainted afterwards.
        /// </summary>
        public void TreeViewAfterExpand(object sender, TreeViewEventArgs e)
        {
            if (e.Node.ImageIndex == 3)
            {
                e.Node.ImageIndex = 4;
                e.Node.SelectedImageIndex = 4;
            }
            Invalidate();
        }

        public void TreeViewAfterCollapse(object sender, TreeViewEventArgs e)
        {
            if (e.Node.ImageIndex == 4)
            {
                e.Node.ImageIndex = 3;
                e.Node.SelectedImageIndex = 3;
            }
        }
        #region Drawing

        /// <summary>
        /// The size is measured once through a throwaway 1x1 bitmap and cached in a static field
        /// shared by all instances; without visual styles it is fixed at 13x13.
        /// </summary>
        internal static Size GetCheckSize()
        {
            if (_chkSize.IsEmpty)
            {
                if (Application.RenderWithVisualStyles)
                {
                    using (Bitmap bitmap = new Bitmap(1, 1))
                    {
                        using (Graphics g = Graphics.FromImage(bitmap))
                        {
                            _chkSize = CheckBoxRenderer.GetGlyphSize(g, System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);
                        }
                    }
                }
                else 
                {
                    _chkSize = new Size(13, 13);
                }
            }

            return _chkSize;
        }

        /// <summary>
        /// The visual-style branch reads _chkSize directly, so GetCheckSize must already have run;
        /// GetCheckBoxRectangle ensures this when drawing goes through OnDrawNode.
        /// </summary>
        internal static void DrawCheckBox(Graphics g, Rectangle rc, CheckState cs)
        {
            System.Windows.Forms.VisualStyles.CheckBoxState state;
            if (Application.RenderWithVisualStyles)
            {
                state = (cs== CheckState.Checked) 
                    ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal
                    : (cs==CheckState.Unchecked) 
                    ? System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal 
                    : System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal;

                //center the Rectangle.
                rc.Offset((rc.Width - _chkSize.Width) / 2, (rc.Height - _chkSize.Height) / 2);
                // The renderer draws at the glyph's own size, so the offset above centers it
                // inside the larger rectangle with margins.
                CheckBoxRenderer.DrawCheckBox(g, rc.Location, state);
            }
            else
            {
                ButtonState btnState = ButtonState.Normal;
                if (cs == CheckState.Checked) btnState |= ButtonState.Checked;
                // Without visual styles, Indeterminate is shown as an inactive box, and the box
                // fills the whole rectangle, margins included.
                if (cs == CheckState.Indeterminate) btnState |= ButtonState.Inactive;
                ControlPaint.DrawCheckBox(g, rc, btnState);
            }
        }

        /// <summary>
        /// The box sits a fixed 20 pixels left of the node bounds and is centered vertically;
        /// example: bounds Y=40 with height 19 and a 13-pixel glyph give a 19x19 rectangle at Y=40,
        /// or 13x13 at Y=43 without margins.
        /// </summary>
        private Rectangle GetCheckBoxRectangle(Rectangle bounds, bool includeMargins)
        {
            Rectangle chkRect = new Rectangle(Point.Empty, GetCheckSize());
            chkRect.Inflate(CHECKBOX_MARGIN, CHECKBOX_MARGIN);
            chkRect.X = bounds.X-20;
            chkRect.Y = bounds.Y + (bounds.Height - chkRect.Height) / 2;

            if (!includeMargins)
                chkRect.Inflate(-CHECKBOX_MARGIN, -CHECKBOX_MARGIN);

            return chkRect;
        }
        #endregion
        #region Fields
        private TextFormatFlags _fmt;
        IList _dataSource;
        private const int CHECKBOX_MARGIN = 3;
        /// <summary>
        /// Empty until the first GetCheckSize call fills it.
        /// </summary>
        private static Size _chkSize = Size.Empty;
        private const int NOIMAGE = 99;
        /// <summary>
        /// Created lazily by both accessors; keyed by field object, so the same field shares one
        /// state wherever it appears.
        /// </summary>
        private Dictionary<object, CheckState> _checkStates;
        /// <summary>
        /// Built once when the type is initialized and shared by every instance.
        /// </summary>
        static readonly ImageList _imageList = InitImageList();
        #endregion
    }
}
