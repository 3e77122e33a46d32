/*
 * A modal dialog for a C1FlexPivotPrintDocument's report settings. Setting Document copies its
 * header, footer, content, scaling and page settings into the controls. Clicking OK runs Apply,
 * which writes them back. The two fonts live in fields rather than controls and are changed
 * through PickFont. GetScaling and SetScaling translate between the three-item scaling combos and
 * the PrintGridFlags bits. Document must be set before OK is pressed, because Apply writes
 * straight to it.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using C1.Win.C1Themes.Shared;
using C1.Win.FlexPivot.Localization;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Edits the report settings of a <see cref="C1FlexPivotPrintDocument"/>: header and footer,
    /// what is printed and how, and the page. OK writes them to the document; Cancel leaves it as
    /// it was.
    /// </summary>
    public class PrintDocumentOptions : Form
    {
        private C1FlexPivotPrintDocument _doc;
        private readonly ComboBox _headerText = new ComboBox();
        private readonly ComboBox _footerText = new ComboBox();
        private readonly CheckBox _headerSeparator = new CheckBox();
        private readonly CheckBox _footerSeparator = new CheckBox();
        private readonly Button _headerFont = new Button();
        private readonly Button _footerFont = new Button();
        private readonly CheckBox _showGrid = new CheckBox();
        private readonly ComboBox _gridScaling = new ComboBox();
        private readonly CheckBox _showChart = new CheckBox();
        private readonly CheckBox _chartFillsPage = new CheckBox();
        private readonly CheckBox _showRawData = new CheckBox();
        private readonly ComboBox _rawDataScaling = new ComboBox();
        private readonly CheckBox _landscape = new CheckBox();
        /// <summary>
        /// Index order is Left, Right, Top, Bottom. The labels, the Document setter and Apply all
        /// rely on this same order.
        /// </summary>
        private readonly NumericUpDown[] _margins = new NumericUpDown[4];
        /// <summary>
        /// No control shows these fonts, so they are held here. A null value means the document had
        /// no font, and PickFont then starts from the form's font.
        /// </summary>
        private Font _headerFontValue;
        private Font _footerFontValue;

        public PrintDocumentOptions()
        {
            Text = "Report Options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(470, 330);

            // Header and footer share one preset array. The combos keep the default editable
            // style, so any text can also be typed in.
            string[] presets = { Strings.DefaultHeader, Strings.PresetConfidential, Strings.PresetPageNo, Strings.PresetPreparedBy };
            // y is the top of the next row. AddRow moves it down by 32 through its ref parameter,
            // and the fixed steps below space the remaining rows.
            int y = 12;
            AddRow("Header:", _headerText, _headerFont, _headerSeparator, presets, ref y);
            AddRow("Footer:", _footerText, _footerFont, _footerSeparator, presets, ref y);
            // The field is passed by ref, so a font chosen in the dialog lands directly in
            // _headerFontValue. Cancelling the font dialog leaves the field unchanged.
            _headerFont.Click += (s, e) => PickFont(ref _headerFontValue);
            _footerFont.Click += (s, e) => PickFont(ref _footerFontValue);

            // The item order must match the indices GetScaling returns and SetScaling expects: 0
            // actual size, 1 fit width, 2 fit page.
            string[] scaling = { "Actual size", "Fit to page width", "Fit to page" };
            AddCheck(_showGrid, "Print grid", 12, y);
            AddScaling(_gridScaling, scaling, y);
            y += 28;
            AddCheck(_showChart, "Print chart", 12, y);
            AddCheck(_chartFillsPage, "Chart fills page", 180, y);
            y += 28;
            AddCheck(_showRawData, "Print raw data", 12, y);
            AddScaling(_rawDataScaling, scaling, y);
            y += 36;
            AddCheck(_landscape, "Landscape", 12, y);
            y += 28;
            string[] names = { "Left", "Right", "Top", "Bottom" };
            for (int i = 0; i < 4; i++)
            {
                // Each label and box pair sits 112 pixels to the right of the previous one. For
                // example, i = 2 (Top) puts the label at x 236 and the box at x 286.
                Label label = new Label { Text = names[i] + ":", AutoSize = true, Location = new Point(12 + i * 112, y + 3) };
                // Maximum is raised to 1000, and Minimum keeps its default of 0. PageSettings
                // margins are in hundredths of an inch, so 1000 is ten inches.
                _margins[i] = new NumericUpDown { Maximum = 1000, Width = 55, Location = new Point(62 + i * 112, y) };
                Controls.Add(label);
                Controls.Add(_margins[i]);
            }

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(302, 292), Size = new Size(75, 25) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(383, 292), Size = new Size(75, 25) };
            // Apply runs in the Click handler, before the button's DialogResult closes the form.
            // Cancel and Esc close without calling Apply, so the document is left as it was.
            ok.Click += (s, e) => Apply();
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Gets or sets the document whose settings the dialog shows and edits.
        /// </summary>
        public C1FlexPivotPrintDocument Document
        {
            get { return _doc; }
            set
            {
                _doc = value;
                // A null value only clears the reference. The controls keep showing whatever they
                // held before.
                if (_doc == null)
                    return;
                _headerText.Text = _doc.HeaderText;
                _footerText.Text = _doc.FooterText;
                _headerSeparator.Checked = _doc.HeaderSeparator;
                _footerSeparator.Checked = _doc.FooterSeparator;
                _headerFontValue = _doc.HeaderFont;
                _footerFontValue = _doc.FooterFont;
                _showGrid.Checked = _doc.ShowGrid;
                // GetScaling only returns 0, 1 or 2, so the index always points at one of the
                // three items added by AddScaling.
                _gridScaling.SelectedIndex = GetScaling(_doc.GridOptions);
                _showChart.Checked = _doc.ShowChart;
                _chartFillsPage.Checked = _doc.ChartFillsPage;
                _showRawData.Checked = _doc.ShowRawData;
                _rawDataScaling.SelectedIndex = GetScaling(_doc.RawDataOptions);
                PageSettings ps = _doc.DefaultPageSettings;
                _landscape.Checked = ps.Landscape;
                int[] margins = { ps.Margins.Left, ps.Margins.Right, ps.Margins.Top, ps.Margins.Bottom };
                for (int i = 0; i < 4; i++)
                    _margins[i].Value = Math.Min(_margins[i].Maximum, margins[i]);
            }
        }

        /// <summary>
        /// Applies a theme object to the dialog's controls.
        /// </summary>
        public void ApplyTheme(object theme)
        {
            if (theme != null)
                new C1ThemeProxy(theme).ApplyThemeToControlTree(this);
        }

        /// <summary>
        /// Writes the dialog's settings to the document (the OK button).
        /// </summary>
        internal void Apply()
        {
            _doc.HeaderText = _headerText.Text;
            _doc.FooterText = _footerText.Text;
            _doc.HeaderSeparator = _headerSeparator.Checked;
            _doc.FooterSeparator = _footerSeparator.Checked;
            _doc.HeaderFont = _headerFontValue;
            _doc.FooterFont = _footerFontValue;
            _doc.ShowGrid = _showGrid.Checked;
            // The document's current flags are passed in, so every bit other than the two scaling
            // bits is kept.
            _doc.GridOptions = SetScaling(_doc.GridOptions, _gridScaling.SelectedIndex);
            _doc.ShowChart = _showChart.Checked;
            _doc.ChartFillsPage = _chartFillsPage.Checked;
            _doc.ShowRawData = _showRawData.Checked;
            _doc.RawDataOptions = SetScaling(_doc.RawDataOptions, _rawDataScaling.SelectedIndex);
            // DefaultPageSettings is changed in place, whereas the margins below are replaced with
            // a new Margins object.
            _doc.DefaultPageSettings.Landscape = _landscape.Checked;
            // The boxes have no decimal places by default, so the casts from decimal to int lose
            // nothing.
            _doc.DefaultPageSettings.Margins = new Margins((int)_margins[0].Value, (int)_margins[1].Value, (int)_margins[2].Value, (int)_margins[3].Value);
        }

        // 0: actual size, 1: fit to page width, 2: zoom to fit the page
        private static int GetScaling(PrintGridFlags flags)
        {
            // ZoomToFit is tested first, so flags carrying both scaling bits read as 2 (fit to
            // page).
            return (flags & PrintGridFlags.ZoomToFit) != 0 ? 2 : (flags & PrintGridFlags.FitToPageWidth) != 0 ? 1 : 0;
        }

        private static PrintGridFlags SetScaling(PrintGridFlags flags, int scaling)
        {
            // Both scaling bits are cleared first, so the result carries at most one of them.
            // Index 0 leaves neither, 1 adds FitToPageWidth and 2 adds ZoomToFit.
            flags &= ~(PrintGridFlags.ZoomToFit | PrintGridFlags.FitToPageWidth);
            return scaling == 2 ? flags | PrintGridFlags.ZoomToFit : scaling == 1 ? flags | PrintGridFlags.FitToPageWidth : flags;
        }

        private void PickFont(ref Font font)
        {
            using (FontDialog dlg = new FontDialog())
            {
                // When no font is set, the dialog starts from the form's own Font.
                dlg.Font = font ?? Font;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    font = dlg.Font;
            }
        }

        /// <summary>
        /// Places the caption at x 12, the text combo at x 70 (230 wide), the font button at x 306
        /// and the separator check at x 384. The button is shifted up by 1 pixel and made 23 high,
        /// so it lines up with the 21-pixel combo.
        /// </summary>
        private void AddRow(string caption, ComboBox text, Button font, CheckBox separator, string[] presets, ref int y)
        {
            Controls.Add(new Label { Text = caption, AutoSize = true, Location = new Point(12, y + 3) });
            text.Items.AddRange(presets);
            text.SetBounds(70, y, 230, 21);
            font.Text = "Font...";
            font.SetBounds(306, y - 1, 70, 23);
            AddCheck(separator, "Separator", 384, y);
            Controls.Add(text);
            Controls.Add(font);
            y += 32;
        }

        private void AddCheck(CheckBox check, string text, int x, int y)
        {
            check.Text = text;
            check.AutoSize = true;
            // The 2-pixel offset lines the check box text up with the combos in the same row.
            check.Location = new Point(x, y + 2);
            Controls.Add(check);
        }

        private void AddScaling(ComboBox combo, string[] items, int y)
        {
            // DropDownList blocks typed text, so SelectedIndex always names one of the three
            // scaling items instead of falling to -1 after an edit.
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Items.AddRange(items);
            combo.SetBounds(180, y, 150, 21);
            Controls.Add(combo);
        }
    }
}
