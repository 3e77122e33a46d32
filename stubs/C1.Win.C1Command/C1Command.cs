// Stand-in for the outside command/menu/toolbar/tab library that C1.Win.FlexPivot uses,
// written from its callers: commands, menus, links and the holder that owns them.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1Command
{
    /// <summary>Arguments of a command's Click event.</summary>
    public class ClickEventArgs : EventArgs
    {
        public ClickEventArgs(C1CommandLink callerLink)
        {
            CallerLink = callerLink;
        }

        /// <summary>The link the user clicked, or null when raised from code.</summary>
        public C1CommandLink CallerLink { get; }
    }

    public delegate void ClickEventHandler(object sender, ClickEventArgs e);

    public enum VisualStyle
    {
        System,
        Classic,
        Office2007Blue,
        Office2010Blue,
    }

    [Flags]
    public enum ButtonLookFlags
    {
        Default = 0,
        Text = 1,
        Image = 2,
    }

    public enum TabStyleEnum
    {
        Default,
        Classic,
        Rounded,
        Sloping,
        Office2003,
        Office2007,
    }

    /// <summary>A command: text, image and state shared by every UI item that shows it.</summary>
    [ToolboxItem(false)]
    public class C1Command : Component
    {
        private string _text = string.Empty;
        private Image _image;
        private string _toolTipText;
        private bool _enabled = true;
        private bool _visible = true;
        private bool _checked;
        private ClickEventHandler _click;

        /// <summary>Raised when a shown property changes; true when the UI must be rebuilt.</summary>
        internal event Action<bool> Changed;

        public string Name { get; set; }

        public object UserData { get; set; }

        public string Text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; OnChanged(false); }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; OnChanged(false); }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value; OnChanged(false); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; OnChanged(false); }
        }

        /// <summary>Kept here, not read back from the items (they read false while hidden).</summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; OnChanged(false); }
        }

        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; OnChanged(false); }
        }

        public event ClickEventHandler Click
        {
            add
            {
                bool had = _click != null;
                _click += value;
                OnChanged(had != (_click != null));
            }
            remove
            {
                bool had = _click != null;
                _click -= value;
                OnChanged(had != (_click != null));
            }
        }

        internal bool HasClickHandlers
        {
            get { return _click != null; }
        }

        /// <summary>Raises Click at once, with no caller link.</summary>
        public void PerformClick()
        {
            OnClick(new ClickEventArgs(null));
        }

        protected virtual void OnClick(ClickEventArgs e)
        {
            _click?.Invoke(this, e);
        }

        internal void RaiseClick(C1CommandLink link)
        {
            if (_enabled)
            {
                OnClick(new ClickEventArgs(link));
            }
        }

        private void OnChanged(bool structural)
        {
            Changed?.Invoke(structural);
        }
    }

    /// <summary>A command that opens a drop-down made from its links.</summary>
    [ToolboxItem(false)]
    public class C1CommandMenu : C1Command
    {
        private readonly C1CommandLinks _links = new C1CommandLinks();

        public C1CommandLinks CommandLinks
        {
            get { return _links; }
        }

        public bool HideNonRecentLinks { get; set; }

        public bool ShowToolTips { get; set; } = true;

        public VisualStyle VisualStyleBase { get; set; }

        /// <summary>Raised before the drop-down opens (and before it is built).</summary>
        public event EventHandler Popup;

        protected internal virtual void OnPopup(EventArgs e)
        {
            Popup?.Invoke(this, e);
        }
    }

    /// <summary>A menu shown at a point of a control.</summary>
    [ToolboxItem(false)]
    public class C1ContextMenu : C1CommandMenu
    {
        private ContextMenuStrip _strip;
        private Font _font;
        private object _theme;

        public Font Font
        {
            get { return _font ?? Control.DefaultFont; }
            set { _font = value; if (_strip != null && value != null) _strip.Font = value; }
        }

        /// <summary>Builds the menu from the links' current state and shows it at a client point.</summary>
        public void ShowContextMenu(Control control, Point point)
        {
            if (_strip == null)
            {
                _strip = new ContextMenuStrip();
                C1.Win.Themes.Theme.ApplyToStandIn(_strip, _theme);
            }
            OnPopup(EventArgs.Empty);
            CommandItems.Fill(_strip.Items, CommandLinks);
            _strip.ShowItemToolTips = ShowToolTips;
            if (_font != null)
            {
                _strip.Font = _font;
            }
            _strip.Show(control, point);
        }

        /// <summary>Colours the menu from a theme object; null resets it.</summary>
        public void ThemeChanged(object theme)
        {
            _theme = theme;
            if (_strip != null)
            {
                C1.Win.Themes.Theme.ApplyToStandIn(_strip, theme);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _strip != null)
            {
                CommandItems.Clear(_strip.Items);
                _strip.Dispose();
                _strip = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>Places a command in a toolbar or menu. Compared by reference.</summary>
    public class C1CommandLink
    {
        private C1Command _command;
        private bool _delimiter;
        private int _sortOrder;
        private ButtonLookFlags _buttonLook;

        /// <summary>Forwards the command's changes and raises its own; true = rebuild.</summary>
        internal event Action<bool> Changed;

        public C1CommandLink()
        {
        }

        public C1CommandLink(C1Command command)
        {
            Command = command;
        }

        public C1Command Command
        {
            get { return _command; }
            set
            {
                if (_command == value)
                {
                    return;
                }
                if (_command != null)
                {
                    _command.Changed -= OnCommandChanged;
                }
                _command = value;
                if (_command != null)
                {
                    _command.Changed += OnCommandChanged;
                }
                OnCommandChanged(true);
            }
        }

        /// <summary>A separator goes before the item.</summary>
        public bool Delimiter
        {
            get { return _delimiter; }
            set { _delimiter = value; OnCommandChanged(true); }
        }

        public int SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; OnCommandChanged(true); }
        }

        public ButtonLookFlags ButtonLook
        {
            get { return _buttonLook; }
            set { _buttonLook = value; OnCommandChanged(false); }
        }

        private void OnCommandChanged(bool structural)
        {
            Changed?.Invoke(structural);
        }
    }

    /// <summary>The links of a toolbar or menu.</summary>
    public class C1CommandLinks : Collection<C1CommandLink>
    {
        /// <summary>Raised when the list or a link's placement changes.</summary>
        internal event EventHandler Changed;

        public void AddRange(C1CommandLink[] links)
        {
            foreach (C1CommandLink link in links)
            {
                Add(link);
            }
        }

        protected override void InsertItem(int index, C1CommandLink item)
        {
            base.InsertItem(index, item);
            item.Changed += OnLinkChanged;
            OnLinkChanged(true);
        }

        protected override void SetItem(int index, C1CommandLink item)
        {
            this[index].Changed -= OnLinkChanged;
            base.SetItem(index, item);
            item.Changed += OnLinkChanged;
            OnLinkChanged(true);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Changed -= OnLinkChanged;
            base.RemoveItem(index);
            OnLinkChanged(true);
        }

        protected override void ClearItems()
        {
            foreach (C1CommandLink link in this)
            {
                link.Changed -= OnLinkChanged;
            }
            base.ClearItems();
            OnLinkChanged(true);
        }

        private void OnLinkChanged(bool structural)
        {
            if (structural)
            {
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>The commands of a holder.</summary>
    public class C1Commands : Collection<C1Command>
    {
    }

    /// <summary>Owns the commands of a form or control.</summary>
    [ToolboxItem(false)]
    public class C1CommandHolder : Component, ISupportInitialize
    {
        private readonly C1Commands _commands = new C1Commands();

        public C1Commands Commands
        {
            get { return _commands; }
        }

        public Control Owner { get; set; }

        public VisualStyle VisualStyle { get; set; }

        public static C1CommandHolder CreateCommandHolder(Control owner)
        {
            return new C1CommandHolder { Owner = owner };
        }

        /// <summary>Creates a command of the given type, registers it and returns it.</summary>
        public C1Command CreateCommand(Type commandType)
        {
            var command = (C1Command)Activator.CreateInstance(commandType);
            _commands.Add(command);
            return command;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
