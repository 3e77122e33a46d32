// Stand-in for the outside command/menu/toolbar/tab library that C1.Win.FlexPivot uses,
// written from its callers: the toolbar and the ToolStrip items made from command links.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.C1Command
{
    /// <summary>A ToolStrip that shows command links as buttons and drop-down menus.</summary>
    public class C1ToolBar : ToolStrip
    {
        private readonly C1CommandLinks _links = new C1CommandLinks();
        private VisualStyle _visualStyle;
        private bool _movable = true;

        public C1ToolBar()
        {
            _links.Changed += (s, e) => Rebuild();
            ShowItemToolTips = true;
            RenderMode = ToolStripRenderMode.System;
        }

        public C1CommandHolder CommandHolder { get; set; }

        public C1CommandLinks CommandLinks
        {
            get { return _links; }
        }

        public bool Movable
        {
            get { return _movable; }
            set { _movable = value; GripStyle = value ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden; }
        }

        public VisualStyle VisualStyle
        {
            get { return _visualStyle; }
            set
            {
                _visualStyle = value;
                // In this stub a visual style only chooses between the system and the professional
                // ToolStrip renderer, with System and Classic giving the system one, whereas the
                // library paints each visual style in its own colours.
                RenderMode = value == VisualStyle.System || value == VisualStyle.Classic
                    ? ToolStripRenderMode.System : ToolStripRenderMode.Professional;
            }
        }

        public VisualStyle VisualStyleBase { get; set; }

        /// <summary>Colours the toolbar from a theme object; null resets it.</summary>
        public void ThemeChanged(object theme)
        {
            C1.Win.Themes.Theme.ApplyToStandIn(this, theme);
        }

        private void Rebuild()
        {
            SuspendLayout();
            CommandItems.Fill(Items, _links, true);
            ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Mono: a strip disposed under an open drop-down takes the next form down with it
                foreach (ToolStripDropDownItem item in Items.OfType<ToolStripDropDownItem>())
                {
                    item.HideDropDown();
                }
                CommandItems.Clear(Items);
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>Builds ToolStrip items from links and keeps them in step with their commands.</summary>
    internal static class CommandItems
    {
        /// <summary>Replaces the items with one per link (and a separator before delimited ones).</summary>
        internal static void Fill(ToolStripItemCollection items, C1CommandLinks links, bool onToolBar = false)
        {
            Clear(items);
            var list = new List<ToolStripItem>();
            foreach (C1CommandLink link in links.OrderBy(l => l.SortOrder))
            {
                if (link.Command == null)
                {
                    continue;
                }
                ToolStripSeparator separator = null;
                if (link.Delimiter && list.Count > 0)
                {
                    separator = new ToolStripSeparator();
                    list.Add(separator);
                }
                list.Add(Create(link, separator, onToolBar));
            }
            items.AddRange(list.ToArray());
        }

        /// <summary>Unhooks and disposes the items (and their drop-downs).</summary>
        internal static void Clear(ToolStripItemCollection items)
        {
            var old = items.Cast<ToolStripItem>().ToArray();
            items.Clear();
            foreach (ToolStripItem item in old)
            {
                (item.Tag as Binding)?.Unbind();
                var dropDown = item as ToolStripDropDownItem;
                if (dropDown != null)
                {
                    Clear(dropDown.DropDownItems);
                }
                item.Dispose();
            }
        }

        private static ToolStripItem Create(C1CommandLink link, ToolStripSeparator separator, bool onToolBar)
        {
            ToolStripItem item;
            var menu = link.Command as C1CommandMenu;
            if (menu != null)
            {
                ToolStripDropDownItem dropDown;
                if (!onToolBar)
                {
                    dropDown = new ToolStripMenuItem();
                }
                else if (menu.HasClickHandlers)
                {
                    // the button part runs the menu's own command, the arrow opens it
                    var split = new ToolStripSplitButton();
                    split.ButtonClick += (s, e) => link.Command?.RaiseClick(link);
                    dropDown = split;
                }
                else
                {
                    dropDown = new ToolStripDropDownButton();
                }
                // filled now so that hovering can open it, and again on each opening
                Fill(dropDown.DropDownItems, menu.CommandLinks);
                dropDown.DropDownOpening += (s, e) =>
                {
                    var m = link.Command as C1CommandMenu;
                    if (m != null)
                    {
                        m.OnPopup(EventArgs.Empty);
                        Fill(dropDown.DropDownItems, m.CommandLinks);
                        dropDown.DropDown.ShowItemToolTips = m.ShowToolTips;
                    }
                };
                item = dropDown;
            }
            else
            {
                item = onToolBar ? (ToolStripItem)new ToolStripButton() : new ToolStripMenuItem();
                item.Click += (s, e) => link.Command?.RaiseClick(link);
            }
            var binding = new Binding(item, separator, link, onToolBar);
            item.Tag = binding;
            binding.Update(false);
            return item;
        }

        /// <summary>Copies a link's command state to its item whenever it changes.</summary>
        private sealed class Binding
        {
            private readonly ToolStripItem _item;
            private readonly ToolStripSeparator _separator;
            private readonly C1CommandLink _link;
            private readonly bool _onToolBar;
            private bool _unbound;

            internal Binding(ToolStripItem item, ToolStripSeparator separator, C1CommandLink link, bool onToolBar)
            {
                _item = item;
                _separator = separator;
                _link = link;
                _onToolBar = onToolBar;
                _link.Changed += Update;
            }

            internal void Unbind()
            {
                _link.Changed -= Update;
                _unbound = true;
            }

            internal void Update(bool structural)
            {
                if (_unbound)
                {
                    return;
                }
                C1Command cmd = _link.Command;
                bool visible = cmd != null && cmd.Visible;
                _item.Available = visible;
                if (_separator != null)
                {
                    _separator.Available = visible;
                }
                if (cmd == null)
                {
                    return;
                }
                _item.Text = cmd.Text;
                _item.Image = cmd.Image;
                // a toolbar button is named by its text where its command has no tooltip
                _item.ToolTipText = string.IsNullOrEmpty(cmd.ToolTipText) && _onToolBar ? cmd.Text.Replace("&", "") : cmd.ToolTipText;
                _item.Enabled = cmd.Enabled;
                if (_onToolBar)
                {
                    bool both = (_link.ButtonLook & (ButtonLookFlags.Text | ButtonLookFlags.Image)) == (ButtonLookFlags.Text | ButtonLookFlags.Image);
                    _item.DisplayStyle = both ? ToolStripItemDisplayStyle.ImageAndText
                        : cmd.Image != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
                }
                var button = _item as ToolStripButton;
                if (button != null)
                {
                    button.Checked = cmd.Checked;
                }
                var menuItem = _item as ToolStripMenuItem;
                if (menuItem != null)
                {
                    menuItem.Checked = cmd.Checked;
                }
            }
        }
    }
}
