// A small theme object for trying ThemeChanged; it is no stand-in for any outside type. It holds
// the values given to it under their paths ("WinForms\Containers\BackColor"...) and answers the
// methods that C1.Win.FlexPivot's theme proxy looks up by name. ApplyThemeToObject and
// ApplyThemeToControlTree set BackColor, ForeColor and Font from the WinForms\Containers paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.Themes
{
    public class Theme : IEnumerable<KeyValuePair<string, object>>
    {
        public const string BackColorPath = @"WinForms\Containers\BackColor";
        public const string ForeColorPath = @"WinForms\Containers\ForeColor";
        public const string FontPath = @"WinForms\Containers\Font";

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _hidden = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The format version the proxy reads from a static property.</summary>
        public static Version FormatVersion
        {
            get { return new Version(1, 0); }
        }

        /// <summary>The value at a path; setting null removes it.</summary>
        public object this[string path]
        {
            get { object v; return _values.TryGetValue(path, out v) ? v : null; }
            set { if (value == null) _values.Remove(path); else _values[path] = value; }
        }

        public void Add(string path, object value)
        {
            this[path] = value;
        }

        /// <summary>Marks a path as hidden (IsHidden answers true for it).</summary>
        public void Hide(string path)
        {
            _hidden.Add(path);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        // ** the methods the proxy looks up

        public bool HasValue(string path)
        {
            return _values.ContainsKey(path);
        }

        public bool IsEmpty(string path)
        {
            return !HasValue(path);
        }

        /// <summary>True when neither the path nor any path below it holds a value.</summary>
        public bool IsTreeEmpty(string path)
        {
            string prefix = path.TrimEnd('\\') + "\\";
            foreach (string key in _values.Keys)
            {
                if (string.Equals(key, path, StringComparison.OrdinalIgnoreCase) || key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }

        public bool IsHidden(string path)
        {
            return _hidden.Contains(path);
        }

        public bool GetBool(string path)
        {
            return Convert.ToBoolean(Get(path), CultureInfo.InvariantCulture);
        }

        public int GetInt(string path)
        {
            return Convert.ToInt32(Get(path), CultureInfo.InvariantCulture);
        }

        public double GetDouble(string path)
        {
            return Convert.ToDouble(Get(path), CultureInfo.InvariantCulture);
        }

        /// <summary>A Color, or a name or #RRGGBB text.</summary>
        public Color GetColor(string path)
        {
            object v = Get(path);
            return v is Color ? (Color)v : ColorTranslator.FromHtml(v.ToString());
        }

        public Font GetFont(string path)
        {
            return (Font)Get(path);
        }

        public Font GetFont(string path, Font defaultFont)
        {
            return HasValue(path) ? GetFont(path) : defaultFont;
        }

        /// <summary>The theme's font, or the default where the theme has none.</summary>
        public Font GetMergedFont(string path, Font defaultFont)
        {
            return GetFont(path, defaultFont);
        }

        public Image GetImage(string path)
        {
            return (Image)Get(path);
        }

        /// <summary>The name of an enum value (given as the value or as its name).</summary>
        public string GetEnumStr(string path)
        {
            return Get(path).ToString();
        }

        public Blend GetBlend(string path)
        {
            return (Blend)Get(path);
        }

        public ColorBlend GetColorBlend(string path)
        {
            return (ColorBlend)Get(path);
        }

        public string GetString(string path)
        {
            return Convert.ToString(Get(path), CultureInfo.InvariantCulture);
        }

        public Point GetPoint(string path)
        {
            return (Point)Get(path);
        }

        /// <summary>A Padding, or one int for all four sides.</summary>
        public Padding GetThickness(string path)
        {
            object v = Get(path);
            return v is Padding ? (Padding)v : new Padding(Convert.ToInt32(v, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The brush text at a path, or null when there is none. A Color is given back as a solid
        /// brush ("ThemeSolidBrush;AARRGGBB"); a string is given back as it is.
        /// </summary>
        public string GetBackgroundBrushStr(string path)
        {
            object v = this[path];
            if (v is Color)
                return "ThemeSolidBrush;" + ((Color)v).ToArgb().ToString("X8", CultureInfo.InvariantCulture);
            return v as string;
        }

        /// <summary>
        /// Sets BackColor, ForeColor and Font of a control or tool strip item from the container
        /// paths; false for other objects or when the theme holds none of them.
        /// </summary>
        public bool ApplyThemeToObject(object obj)
        {
            Control c = obj as Control;
            ToolStripItem item = obj as ToolStripItem;
            if ((c == null && item == null) || (IsEmpty(BackColorPath) && IsEmpty(ForeColorPath) && IsEmpty(FontPath)))
                return false;
            if (HasValue(BackColorPath))
            {
                if (c != null) c.BackColor = GetColor(BackColorPath); else item.BackColor = GetColor(BackColorPath);
            }
            if (HasValue(ForeColorPath))
            {
                if (c != null) c.ForeColor = GetColor(ForeColorPath); else item.ForeColor = GetColor(ForeColorPath);
            }
            if (HasValue(FontPath))
            {
                if (c != null) c.Font = GetFont(FontPath); else item.Font = GetFont(FontPath);
            }
            return true;
        }

        /// <summary>
        /// Applies the theme to root and its children. A child that takes themes itself
        /// (IC1ThemeControl) is handed the theme; the others are coloured, and their children are
        /// visited unless the predicate answers false for them.
        /// </summary>
        public void ApplyThemeToControlTree(Control root, Predicate<Control> applyThemeToSubTree)
        {
            IC1ThemeControl tc = root as IC1ThemeControl;
            if (tc != null)
            {
                tc.ThemeChanged(this);
                return;
            }
            ApplyThemeToObject(root);
            if (applyThemeToSubTree != null && !applyThemeToSubTree(root))
                return;
            foreach (Control child in root.Controls)
                ApplyThemeToControlTree(child, applyThemeToSubTree);
        }

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Control, object> s_themed = new System.Runtime.CompilerServices.ConditionalWeakTable<Control, object>();

        /// <summary>
        /// For the stand-in controls' ThemeChanged: colours from an earlier theme are reset, then a
        /// Theme colours the control; null (or any other object) leaves it with its own colours.
        /// </summary>
        internal static void ApplyToStandIn(Control c, object theme)
        {
            object themed;
            if (s_themed.TryGetValue(c, out themed))
            {
                c.ResetBackColor();
                c.ResetForeColor();
                c.ResetFont();
                s_themed.Remove(c);
            }
            Theme t = theme as Theme;
            if (t != null && t.ApplyThemeToObject(c))
                s_themed.Add(c, t);
            // Mono's ToolStrip paints with colours of its own that hide Control's: copy them over
            ToolStrip strip = c as ToolStrip;
            if (strip != null)
            {
                strip.BackColor = c.BackColor;
                strip.ForeColor = c.ForeColor;
            }
        }

        private object Get(string path)
        {
            object v;
            if (!_values.TryGetValue(path, out v))
                throw new KeyNotFoundException("The theme holds no value at " + path + ".");
            return v;
        }
    }
}
