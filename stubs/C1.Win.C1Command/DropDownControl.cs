// Stand-in for the outside command/menu/toolbar/tab library that C1.Win.FlexPivot uses,
// written from its callers: its input namespace, which only needs to exist; this one type
// is a base for the pivot's own picker.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1Input
{
    /// <summary>A text box with a drop-down button at its right.</summary>
    public class DropDownControl : UserControl
    {
        private readonly TextBox _textBox = new TextBox();
        private readonly Button _button = new Button();
        private ToolStripDropDown _dropDown;

        public DropDownControl()
        {
            _button.Text = "\u25BC";
            _button.Font = new Font(FontFamily.GenericSansSerif, 6f);
            _button.Dock = DockStyle.Right;
            _button.Width = 18;
            _button.TabStop = false;
            _button.Click += (s, e) => OnDropDown();
            _textBox.Dock = DockStyle.Fill;
            _textBox.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(_textBox);
            Controls.Add(_button);
            Height = _textBox.PreferredHeight;
        }

        /// <summary>The text shown in the box.</summary>
        public override string Text
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        protected TextBox TextBox
        {
            get { return _textBox; }
        }

        public bool DroppedDown
        {
            get { return _dropDown != null && _dropDown.Visible; }
        }

        /// <summary>The control shown under the box, made anew for each opening and owned by the
    /// drop-down (disposed with it); null shows nothing.</summary>
        protected virtual Control CreateDropDown()
        {
            return null;
        }

        /// <summary>Called by the button: shows the control made by CreateDropDown.</summary>
        protected virtual void OnDropDown()
        {
            Control content = CreateDropDown();
            if (content == null)
            {
                return;
            }
            DisposeDropDown();
            var host = new ToolStripControlHost(content) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = content.Size };
            _dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            _dropDown.Items.Add(host);
            _dropDown.Closed += (s, e) => OnDropDownClosed(EventArgs.Empty);
            _dropDown.Show(this, new Point(0, Height));
        }

        protected virtual void OnDropDownClosed(EventArgs e)
        {
        }

        public void CloseDropDown()
        {
            _dropDown?.Close();
        }

        private void DisposeDropDown()
        {
            if (_dropDown != null)
            {
                _dropDown.Close();
                _dropDown.Dispose();
                _dropDown = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeDropDown();
            }
            base.Dispose(disposing);
        }
    }
}
