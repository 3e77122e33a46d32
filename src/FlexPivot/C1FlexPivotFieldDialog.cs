/*
 * Shows a modal editor for one pivot field. The constructor fills a caption box and four tab pages
 * (subtotal, filter, format, styles) from the field's current settings, and nothing is written
 * back until the OK button's Click runs Apply. Apply sets every setting inside one engine update
 * batch. Two parallel lists keep the format page consistent: the visible _format items and the
 * format strings in _formats, both indexed the same way. In the filter's value list, item 0 is a
 * select-all entry kept in step with the others by Values_ItemCheck and UpdateSelectAll, with
 * _checking guarding against re-entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using C1.PivotEngine;
using C1.Win.C1Themes.Shared;
using C1.Win.FlexPivot.Localization;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Edits a field's caption, subtotal, format, filter and conditional styles. OK applies the
    /// changes to the field and the view updates once; Cancel leaves the field as it was.
    /// </summary>
    public class C1FlexPivotFieldDialog : Form
    {
        /// <summary>The most distinct values the filter's value list shows.</summary>
        internal const int MaxValues = 1000;
        /// <summary>
        /// These patterns pair by index with the leading names in Strings.NumberFormats.
        /// </summary>
        private static readonly string[] s_numberFormats = { "N2", "C2", "P2", "E3" };

        private readonly PivotField _field;
        private readonly TextBox _caption = new TextBox();
        private readonly ListBox _subtotal = new ListBox();
        private readonly ListBox _format = new ListBox();
        private readonly TextBox _customFormat = new TextBox();
        private readonly CheckedListBox _values = new CheckedListBox();
        private readonly Label _valuesNote = new Label();
        /// <summary>
        /// Index 0 edits filter.Condition1 and index 1 edits filter.Condition2.
        /// </summary>
        private readonly ComboBox[] _conditions = { new ComboBox(), new ComboBox() };
        private readonly TextBox[] _parameters = { new TextBox(), new TextBox() };
        private readonly RadioButton _and = new RadioButton();
        private readonly RadioButton _or = new RadioButton();
        private readonly ComboBox _topBottom = new ComboBox();
        private readonly NumericUpDown _topCount = new NumericUpDown();
        /// <summary>
        /// This list runs parallel to the _format items: entry 0 is null for None, and the last
        /// entry is null for Custom, whose text is taken from _customFormat.
        /// </summary>
        private readonly List<string> _formats = new List<string>();
        private readonly StyleEditor[] _styles = new StyleEditor[3];
        /// <summary>
        /// Set while the code itself changes check states, because SetItemChecked raises ItemCheck
        /// again and Values_ItemCheck must then return at once.
        /// </summary>
        private bool _checking;

        public C1FlexPivotFieldDialog(PivotField field)
        {
            _field = field;
            // TrimEnd removes any trailing '.' characters from the localized text used as the
            // window title.
            Text = Strings.FieldSettings.TrimEnd('.');
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(430, 440);

            Controls.Add(new Label { Text = "Caption:", AutoSize = true, Location = new Point(12, 15) });
            _caption.SetBounds(80, 12, 338, 21);
            _caption.Text = field.Caption;
            Controls.Add(_caption);

            TabControl tabs = new TabControl();
            tabs.SetBounds(12, 44, 406, 350);
            tabs.TabPages.Add(CreateSubtotalPage());
            tabs.TabPages.Add(CreateFilterPage());
            tabs.TabPages.Add(CreateFormatPage());
            tabs.TabPages.Add(CreateStylesPage());
            Controls.Add(tabs);

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(262, 404), Size = new Size(75, 25) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(343, 404), Size = new Size(75, 25) };
            // Click runs Apply before the form closes with DialogResult.OK; the Cancel button has
            // no handler, so closing through it writes nothing.
            ok.Click += (s, e) => Apply();
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Gets the field the dialog edits.</summary>
        public PivotField Field
        {
            get { return _field; }
        }

        /// <summary>Applies a theme object to the dialog's controls.</summary>
        public void ApplyTheme(object theme)
        {
            if (theme != null)
                new C1ThemeProxy(theme).ApplyThemeToControlTree(this);
        }

        #region ** pages

        private TabPage CreateSubtotalPage()
        {
            TabPage page = new TabPage(Strings.Subtotal);
            _subtotal.Items.AddRange(Lines(Strings.Subtotals));
            _subtotal.SetBounds(8, 8, 380, 300);
            // The Subtotal enum value is used as the list index and clamped to the last line, so
            // an enum value beyond the localized lines still selects an item.
            _subtotal.SelectedIndex = Math.Min((int)_field.Subtotal, _subtotal.Items.Count - 1);
            page.Controls.Add(_subtotal);
            return page;
        }

        private TabPage CreateFilterPage()
        {
            TabPage page = new TabPage("Filter");
            PivotFilter filter = _field.Filter;
            IList values = _field.GetUniqueValues();
            _values.CheckOnClick = true;
            _values.SetBounds(8, 8, 380, 150);
            _valuesNote.SetBounds(8, 160, 380, 16);
            // With more than MaxValues values, the list stays empty and disabled, and Apply then
            // leaves filter.ShowValues untouched.
            if (values.Count > MaxValues)
            {
                _valuesNote.Text = string.Format(Strings.TooManyValues, MaxValues);
                _values.Enabled = false;
            }
            else
            {
                // Item 0 is the select-all entry, and field values start at index 1.
                _values.Items.Add(Strings.C1FlexPivotFilterEditorListValuesItems);
                foreach (object value in values)
                    _values.Items.Add(value, filter.ShowValues == null || Array.IndexOf(filter.ShowValues, value) >= 0);
                // The select-all state is set before the handler is attached, so this first update
                // does not go through Values_ItemCheck.
                UpdateSelectAll();
                _values.ItemCheck += Values_ItemCheck;
            }
            page.Controls.Add(_values);
            page.Controls.Add(_valuesNote);

            string[] operators = Lines(Strings.Conditions);
            PivotFilterCondition[] conditions = { filter.Condition1, filter.Condition2 };
            for (int i = 0; i < 2; i++)
            {
                _conditions[i].DropDownStyle = ComboBoxStyle.DropDownList;
                _conditions[i].Items.AddRange(operators);
                // The operator enum value is used directly as an index into the localized lines,
                // so the two must stay in the same order.
                _conditions[i].SelectedIndex = (int)conditions[i].Operator;
                _conditions[i].SetBounds(8, 184 + i * 52, 200, 21);
                _parameters[i].SetBounds(216, 184 + i * 52, 172, 21);
                // The parameter is shown with the current culture, the same culture ParseParameter
                // reads it back with; a null parameter shows as an empty box.
                _parameters[i].Text = Convert.ToString(conditions[i].Parameter, CultureInfo.CurrentCulture);
                page.Controls.Add(_conditions[i]);
                page.Controls.Add(_parameters[i]);
            }
            _and.Text = Strings.TitleAnd;
            _and.SetBounds(8, 210, 60, 20);
            _or.Text = "or";
            _or.SetBounds(80, 210, 60, 20);
            (filter.AndConditions ? _and : _or).Checked = true;
            page.Controls.Add(_and);
            page.Controls.Add(_or);

            _topBottom.DropDownStyle = ComboBoxStyle.DropDownList;
            _topBottom.Items.AddRange(new object[] { Strings.None, Strings.TopN, Strings.BottomN });
            _topBottom.SelectedIndex = (int)filter.TopBottom;
            _topBottom.SetBounds(8, 276, 200, 21);
            _topCount.SetBounds(216, 276, 80, 21);
            _topCount.Maximum = 100000;
            // The count is clamped to 0 through 100000 because setting Value outside the control's
            // Minimum and Maximum throws ArgumentOutOfRangeException.
            _topCount.Value = Math.Max(0, Math.Min(100000, filter.TopBottomCount));
            page.Controls.Add(_topBottom);
            page.Controls.Add(_topCount);
            return page;
        }

        private TabPage CreateFormatPage()
        {
            TabPage page = new TabPage("Format");
            string[] names = null;
            _formats.Add(null);
            _format.Items.Add(Strings.None);
            if (C1.PivotEngine.Internal.Types.IsNumeric(_field.Type))
            {
                names = Strings.NumberFormats.Split('|');
                // The last name is held back as the Custom label; with five names, four presets
                // are added and names[4] labels Custom.
                for (int i = 0; i < s_numberFormats.Length && i < names.Length - 1; i++)
                    AddFormat(names[i], s_numberFormats[i]);
            }
            else if (_field.Type == typeof(DateTime))
            {
                // the first 13 entries are .NET date patterns; the quarter, week and fiscal
                // entries after them are labels no .NET pattern stands for
                names = Strings.DateFormats.Split('|');
                // Each of these names serves as both the list label and the format pattern.
                for (int i = 0; i < 13 && i < names.Length - 1; i++)
                    AddFormat(names[i], names[i]);
            }
            // Custom is always the last entry; a field that is neither numeric nor a date gets
            // only None and Custom.
            AddFormat(names == null ? "Custom" : names[names.Length - 1], null);
            int selected = string.IsNullOrEmpty(_field.Format) ? 0 : _formats.IndexOf(_field.Format);
            // An empty format selects None; a known pattern such as C2 selects its own entry; an
            // unknown one such as 0.0 gives IndexOf -1 and falls to Custom.
            _format.SelectedIndex = selected > 0 ? selected : string.IsNullOrEmpty(_field.Format) ? 0 : _formats.Count - 1;
            // The custom box always starts with the current format, even when a preset entry is
            // selected.
            _customFormat.Text = _field.Format;
            // The custom box is editable only while the last entry, Custom, is selected.
            _format.SelectedIndexChanged += (s, e) => _customFormat.Enabled = _format.SelectedIndex == _formats.Count - 1;
            _customFormat.Enabled = _format.SelectedIndex == _formats.Count - 1;
            _format.SetBounds(8, 8, 380, 250);
            _customFormat.SetBounds(8, 266, 380, 21);
            page.Controls.Add(_format);
            page.Controls.Add(_customFormat);
            return page;
        }

        private void AddFormat(string name, string format)
        {
            _format.Items.Add(name);
            _formats.Add(format);
        }

        private TabPage CreateStylesPage()
        {
            TabPage page = new TabPage("Styles");
            string[] titles = { "All values", "High values", "Low values" };
            PivotFieldStyle[] styles = { _field.Style, _field.StyleHigh, _field.StyleLow };
            for (int i = 0; i < 3; i++)
                _styles[i] = new StyleEditor(page, titles[i], styles[i], i > 0, 8 + i * 104);
            return page;
        }

        #endregion

        #region ** value list

        private void Values_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_checking)
                return;
            _checking = true;
            // ItemCheck fires before the item's state changes, so e.NewValue is the pending state;
            // toggling item 0 applies that state to every value item.
            if (e.Index == 0)
            {
                for (int i = 1; i < _values.Items.Count; i++)
                    _values.SetItemChecked(i, e.NewValue == CheckState.Checked);
            }
            else
            {
                // The new state is set now so that UpdateSelectAll counts this item, because
                // CheckedIndices is not updated until after the event.
                _values.SetItemCheckState(e.Index, e.NewValue);
                UpdateSelectAll();
            }
            _checking = false;
        }

        private void UpdateSelectAll()
        {
            // Item 0 is left out of the count; with five values, three checked gives
            // Indeterminate, five gives Checked and none gives Unchecked.
            int count = _values.CheckedIndices.Count - (_values.GetItemChecked(0) ? 1 : 0);
            // The flag is saved and restored because this method also runs from inside
            // Values_ItemCheck, where _checking is already true.
            bool old = _checking;
            _checking = true;
            _values.SetItemCheckState(0, count == _values.Items.Count - 1 ? CheckState.Checked : count == 0 ? CheckState.Unchecked : CheckState.Indeterminate);
            _checking = old;
        }

        #endregion

        /// <summary>
        /// Writes the dialog's settings to the field (the OK button); the view updates once.
        /// </summary>
        internal void Apply()
        {
            C1PivotEngine engine = _field.Engine;
            // The finally block ensures EndUpdate runs even if a setter throws, so the engine is
            // not left in update mode.
            engine.BeginUpdate();
            try
            {
                _field.Caption = _caption.Text;
                // An index of -1 means no selection, and the subtotal is then kept.
                if (_subtotal.SelectedIndex >= 0)
                    _field.Subtotal = (Subtotal)_subtotal.SelectedIndex;
                // The last entry takes the typed text; any other entry takes its preset string,
                // and Math.Max turns -1 into None.
                string format = _format.SelectedIndex == _formats.Count - 1 ? _customFormat.Text : _formats[Math.Max(0, _format.SelectedIndex)];
                // Empty text clears the format to null.
                _field.Format = string.IsNullOrEmpty(format) ? null : format;

                PivotFilter filter = _field.Filter;
                if (_values.Enabled && _values.Items.Count > 0)
                {
                    // A checked select-all entry clears the value filter; otherwise only the
                    // checked values are kept, and this can be an empty array.
                    if (_values.GetItemCheckState(0) == CheckState.Checked)
                        filter.ShowValues = null;
                    else
                    {
                        List<object> shown = new List<object>();
                        for (int i = 1; i < _values.Items.Count; i++)
                        {
                            if (_values.GetItemChecked(i))
                                shown.Add(_values.Items[i]);
                        }
                        filter.ShowValues = shown.ToArray();
                    }
                }
                PivotFilterCondition[] conditions = { filter.Condition1, filter.Condition2 };
                for (int i = 0; i < 2; i++)
                {
                    // An unselected combo (-1) is treated as the first operator.
                    conditions[i].Operator = (ConditionOperator)Math.Max(0, _conditions[i].SelectedIndex);
                    conditions[i].Parameter = ParseParameter(_parameters[i].Text);
                }
                filter.AndConditions = _and.Checked;
                filter.TopBottom = (TopBottomFilterType)Math.Max(0, _topBottom.SelectedIndex);
                filter.TopBottomCount = (int)_topCount.Value;

                foreach (StyleEditor editor in _styles)
                    editor.Apply();
            }
            finally
            {
                engine.EndUpdate();
            }
        }

        // A condition's parameter in the field's type when the text converts to it.
        private object ParseParameter(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            try
            {
                // String fields keep the raw text, and nullable types are converted to their
                // underlying type; for example, "12.5" on a double field gives 12.5, while "abc"
                // on an int field throws and the catch returns the text.
                return _field.Type == typeof(string) ? text : Convert.ChangeType(text, Nullable.GetUnderlyingType(_field.Type) ?? _field.Type, CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                return text;
            }
        }

        private static string[] Lines(string text)
        {
            // The localized lists are split only on "\r\n", so empty lines are kept as empty
            // items.
            return text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
        }

        /// <summary>
        /// The editors of one conditional style: condition and value (high and low styles only),
        /// fore and back colours, bold.
        /// </summary>
        private class StyleEditor
        {
            private readonly PivotFieldStyle _style;
            private readonly ComboBox _condition = new ComboBox();
            private readonly NumericUpDown _value = new NumericUpDown();
            private readonly NullableColorPicker _foreColor = new NullableColorPicker();
            private readonly NullableColorPicker _backColor = new NullableColorPicker();
            private readonly CheckBox _bold = new CheckBox();
            /// <summary>
            /// True only for the high and low styles, which also carry a condition and a threshold
            /// value.
            /// </summary>
            private readonly bool _conditional;

            public StyleEditor(Control page, string title, PivotFieldStyle style, bool conditional, int y)
            {
                _style = style;
                _conditional = conditional;
                GroupBox box = new GroupBox { Text = title };
                box.SetBounds(8, y, 380, 98);
                if (conditional)
                {
                    _condition.DropDownStyle = ComboBoxStyle.DropDownList;
                    _condition.Items.AddRange(Lines(Strings.StyleConditions));
                    // The ConditionType enum value is used as the index into the localized
                    // condition lines.
                    _condition.SelectedIndex = (int)style.ConditionType;
                    _condition.SetBounds(8, 18, 150, 21);
                    _value.DecimalPlaces = 2;
                    // The full decimal range lets any threshold be entered, and two decimal places
                    // are shown.
                    _value.Minimum = decimal.MinValue;
                    _value.Maximum = decimal.MaxValue;
                    _value.Value = (decimal)style.Value;
                    _value.SetBounds(166, 18, 100, 21);
                    box.Controls.Add(_condition);
                    box.Controls.Add(_value);
                }
                box.Controls.Add(new Label { Text = "Fore:", AutoSize = true, Location = new Point(8, 49) });
                _foreColor.SetBounds(50, 46, 120, 21);
                _foreColor.Value = style.ForeColor;
                box.Controls.Add(new Label { Text = "Back:", AutoSize = true, Location = new Point(180, 49) });
                _backColor.SetBounds(222, 46, 120, 21);
                _backColor.Value = style.BackColor;
                _bold.Text = "Bold";
                _bold.ThreeState = true;
                // The three-state box maps a null FontBold to Indeterminate, so an unset bold
                // setting stays unset.
                _bold.CheckState = style.FontBold == null ? CheckState.Indeterminate : style.FontBold.Value ? CheckState.Checked : CheckState.Unchecked;
                _bold.SetBounds(8, 72, 100, 20);
                box.Controls.Add(_foreColor);
                box.Controls.Add(_backColor);
                box.Controls.Add(_bold);
                page.Controls.Add(box);
            }

            public void Apply()
            {
                if (_conditional)
                {
                    _style.ConditionType = (ConditionType)Math.Max(0, _condition.SelectedIndex);
                    // The decimal from the spinner is converted back to the style's double Value.
                    _style.Value = (double)_value.Value;
                }
                _style.ForeColor = _foreColor.Value;
                _style.BackColor = _backColor.Value;
                // Indeterminate writes null; otherwise Checked gives true and Unchecked gives
                // false.
                _style.FontBold = _bold.CheckState == CheckState.Indeterminate ? (bool?)null : _bold.Checked;
            }
        }
    }
}
