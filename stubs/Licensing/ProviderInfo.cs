// Stand-in for the outside licence provider. It stands for a licence server that always refuses:
// every component is reported unlicensed and no key is ever accepted. Written from its callers.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace C1.Util.Licensing
{
    public static class ProviderInfo
    {
        /// <summary>
        /// Checks the licence of a component: always refused. The refusal is traced, nothing modal
        /// opens, and false is returned.
        /// </summary>
        public static bool Validate(Type type, object instance)
        {
            Trace.WriteLine(string.Format("{0}: no licence found; running unlicensed.", type.FullName));
            return false;
        }

        /// <summary>
        /// Shows a plain about box for the component: its name, version and licence state.
        /// </summary>
        public static void ShowAboutBox(object instance)
        {
            Type type = instance == null ? typeof(ProviderInfo) : instance.GetType();
            using (Form form = CreateAboutBox(type))
            {
                form.ShowDialog();
            }
        }

        internal static Form CreateAboutBox(Type type)
        {
            Form form = new Form();
            form.Text = "About " + type.Name;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = form.MaximizeBox = false;
            form.ShowInTaskbar = false;
            form.ClientSize = new Size(360, 130);

            Label label = new Label();
            label.Name = "_text";
            label.SetBounds(12, 12, 336, 70);
            label.Text = string.Format("{0}\r\nVersion {1}\r\n\r\nNot licensed.", type.FullName, type.Assembly.GetName().Version);
            form.Controls.Add(label);

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(273, 95, 75, 25);
            form.Controls.Add(ok);
            form.AcceptButton = form.CancelButton = ok;
            return form;
        }
    }
}
