/*
 * A read-only text box that shows a colour by name or by "R, G, B" values, paints its background
 * in that colour and picks black or white text for contrast. The drop-down is built in
 * CreateDropDown: a grid of swatches, a "(None)" button for nullable pickers, and "More..." for
 * the system colour dialog. Every pick closes the drop-down and then sets Value, and the setter
 * updates the display and raises ValueChanged. Whether an empty value is allowed is fixed once,
 * from the value type given to the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.FlexPivot.Localization;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// A text box that shows a colour value, with a drop-down of colours to pick from. The value
    /// type is Color, or Color? when the picker may be left empty ("(None)").
    /// </summary>
    internal class PickerBase : C1.Win.C1Input.DropDownControl
    {
        /// <summary>
        /// 24 swatches, which make three rows of eight at the panel's width limit.
        /// </summary>
        private static readonly Color[] s_colors =
        {
            Color.Black, Color.DimGray, Color.Gray, Color.Silver, Color.White, Color.Maroon, Color.Red, Color.Orange,
            Color.Gold, Color.Yellow, Color.Olive, Color.Green, Color.LimeGreen, Color.Teal, Color.Cyan, Color.Navy,
            Color.Blue, Color.SteelBlue, Color.Purple, Color.Magenta, Color.Brown, Color.Tan, Color.Pink, Color.LightBlue
        };
        /// <summary>
        /// True only for a Nullable type such as Color?; a plain Color gives false, and then no
        /// "(None)" button is offered.
        /// </summary>
        private readonly bool _nullable;
        private object _value;

        protected PickerBase(Type valueType)
        {
            _nullable = Nullable.GetUnderlyingType(valueType) != null;
            // Typing is blocked, so the value changes only through the drop-down or the Value
            // setter.
            TextBox.ReadOnly = true;
        }

        /// <summary>Occurs when the value changes.</summary>
        public event EventHandler ValueChanged;

        /// <summary>Gets or sets the value: a Color, or null in a picker that may be empty.</summary>
        public object Value
        {
            get { return _value; }
            set
            {
                // There is no equality check: setting the same colour again still raises
                // ValueChanged.
                _value = value;
                Text = value == null ? Strings.None : ColorText((Color)value);
                TextBox.BackColor = value == null ? SystemColors.Window : (Color)value;
                // Brightness above 0.5 gets black text and anything else white; for example Silver
                // (0.75) is black on silver, Navy (about 0.25) is white on navy, and an empty
                // value is black on the window colour.
                TextBox.ForeColor = value == null || ((Color)value).GetBrightness() > 0.5f ? Color.Black : Color.White;
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        private static string ColorText(Color c)
        {
            // A colour from the dialog is not named, so it shows as, for example, "10, 20, 30".
            return c.IsNamedColor ? c.Name : string.Format("{0}, {1}, {2}", c.R, c.G, c.B);
        }

        protected override Control CreateDropDown()
        {
            // The width limit is eight swatches of 22 px (18 plus 2 px margin each side) plus 8
            // px, which wraps the flow into rows of eight.
            FlowLayoutPanel panel = new FlowLayoutPanel { AutoSize = true, MaximumSize = new Size(8 * 22 + 8, 0), Padding = new Padding(2) };
            foreach (Color c in s_colors)
            {
                // Each click handler captures its own copy of the colour.
                Color color = c;
                Button b = new Button { BackColor = color, Size = new Size(18, 18), Margin = new Padding(2), FlatStyle = FlatStyle.Flat };
                b.Click += (s, e) => Pick(color);
                panel.Controls.Add(b);
            }
            if (_nullable)
                AddButton(panel, Strings.None, () => { CloseDropDown(); Value = null; });
            AddButton(panel, "More...", () =>
            {
                CloseDropDown();
                using (ColorDialog dlg = new ColorDialog())
                {
                    // The dialog opens on the current colour, or on white when the value is empty.
                    dlg.Color = _value is Color ? (Color)_value : Color.White;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                        Value = dlg.Color;
                }
            });
            return panel;
        }

        private void Pick(Color color)
        {
            CloseDropDown();
            Value = color;
        }

        private static void AddButton(FlowLayoutPanel panel, string text, Action action)
        {
            Button b = new Button { Text = text, AutoSize = true, Margin = new Padding(2) };
            b.Click += (s, e) => action();
            // A flow break after the last control starts each text button on a new row; the
            // swatches added earlier keep the panel from being empty here.
            panel.SetFlowBreak(panel.Controls[panel.Controls.Count - 1], true);
            panel.Controls.Add(b);
        }
    }
}
