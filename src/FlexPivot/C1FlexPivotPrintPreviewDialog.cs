using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Themes.Shared;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Print preview of a pivot page's document, centred on and sized after the page's form.
    /// </summary>
    internal class C1FlexPivotPrintPreviewDialog : PrintPreviewDialog
    {
        public C1FlexPivotPrintPreviewDialog(Control owner)
        {
            Form form = owner as Form;
            if (form != null)
            {
                StartPosition = FormStartPosition.CenterParent;
                Icon = form.Icon;
                Size = new Size(Math.Max(600, form.Width * 9 / 10), Math.Max(450, form.Height * 9 / 10));
            }
            else
            {
                StartPosition = FormStartPosition.CenterScreen;
                Size = new Size(800, 600);
            }
            UseAntiAlias = true;
        }

        /// <summary>
        /// Applies a theme object to the dialog's controls.
        /// </summary>
        public void ApplyTheme(object theme)
        {
            if (theme != null)
                new C1ThemeProxy(theme).ApplyThemeToControlTree(this);
        }
    }
}
