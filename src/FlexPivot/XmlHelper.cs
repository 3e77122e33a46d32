using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Reads the attributes that the charts and the print document write. Each getter returns
    /// its default when the attribute is missing or cannot be read.
    /// </summary>
    internal static class XmlHelper
    {
        public static string GetStringAttribute(XmlReader xr, string name, string defaultValue)
        {
            return xr.GetAttribute(name) ?? defaultValue;
        }

        public static bool GetBoolAttribute(XmlReader xr, string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(xr.GetAttribute(name), out value) ? value : defaultValue;
        }

        public static int GetIntAttribute(XmlReader xr, string name, int defaultValue)
        {
            int value;
            return int.TryParse(xr.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static object GetEnumAttribute(XmlReader xr, string name, Enum defaultValue)
        {
            string s = xr.GetAttribute(name);
            try
            {
                return string.IsNullOrEmpty(s) ? defaultValue : Enum.Parse(defaultValue.GetType(), s);
            }
            catch (ArgumentException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Reads the font written as prefix + "Name", "Size" and "Style"; null when there is none.
        /// </summary>
        public static Font GetFontAttribute(XmlReader xr, string prefix)
        {
            string name = xr.GetAttribute(prefix + "Name");
            float size;
            if (string.IsNullOrEmpty(name) || !float.TryParse(xr.GetAttribute(prefix + "Size"), NumberStyles.Float, CultureInfo.InvariantCulture, out size) || size <= 0)
                return null;
            FontStyle style = (FontStyle)GetEnumAttribute(xr, prefix + "Style", FontStyle.Regular);
            return new Font(name, size, style);
        }
    }
}
