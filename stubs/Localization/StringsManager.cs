// Stand-in for the outside localization helper that C1.Win.FlexPivot calls: it gives the default
// text unless the strings class's ResourceManager (Strings or DesignStrings) holds a translation.
// Written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace C1.Win.Localization
{
    public static class StringsManager
    {
        /// <summary>
        /// Returns the translation of the string that the accessor stands for (its name less "get_"),
        /// taken from the ResourceManager of the accessor's class, or defaultText when there is none.
        /// </summary>
        public static string GetString(MethodBase accessor, string defaultText)
        {
            string key = accessor.Name.StartsWith("get_") ? accessor.Name.Substring(4) : accessor.Name;
            return Translate(accessor.DeclaringType, key) ?? defaultText;
        }

        /// <summary>
        /// Localizes a control tree with the prefix "Forms." plus the owner type's name.
        /// </summary>
        public static void LocalizeControl(Type stringsType, Control root, Type ownerType)
        {
            LocalizeControl(stringsType, root, "Forms." + ownerType.Name);
        }

        /// <summary>
        /// Sets the Text and ToolTipText of the root's named members and child controls from the keys
        /// "prefix.name.Text" and "prefix.name.ToolTipText"; the root itself is "prefix.$this".
        /// Nothing changes where no translation exists.
        /// </summary>
        public static void LocalizeControl(Type stringsType, Control root, string prefix)
        {
            if (GetResourceManager(stringsType) == null)
                return;
            Apply(stringsType, prefix + ".$this", root);
            var done = new HashSet<object>();
            for (Type t = root.GetType(); t != null && t != typeof(Control); t = t.BaseType)
            {
                foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    object value = fi.GetValue(root);
                    if (value is Component && done.Add(value))
                        Apply(stringsType, prefix + "." + fi.Name, value);
                }
            }
            LocalizeChildren(stringsType, root, prefix, done);
        }

        private static void LocalizeChildren(Type stringsType, Control parent, string prefix, HashSet<object> done)
        {
            foreach (Control c in parent.Controls)
            {
                if (!string.IsNullOrEmpty(c.Name) && done.Add(c))
                    Apply(stringsType, prefix + "." + c.Name, c);
                LocalizeChildren(stringsType, c, prefix, done);
            }
        }

        private static void Apply(Type stringsType, string key, object target)
        {
            foreach (string property in new[] { "Text", "ToolTipText" })
            {
                string text = Translate(stringsType, key + "." + property);
                PropertyInfo pi = text == null ? null : target.GetType().GetProperty(property, typeof(string));
                if (pi != null && pi.CanWrite)
                    pi.SetValue(target, text, null);
            }
        }

        private static ResourceManager GetResourceManager(Type stringsType)
        {
            PropertyInfo pi = stringsType == null ? null : stringsType.GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.Static);
            return pi == null ? null : pi.GetValue(null, null) as ResourceManager;
        }

        private static string Translate(Type stringsType, string key)
        {
            ResourceManager rm = GetResourceManager(stringsType);
            if (rm == null)
                return null;
            PropertyInfo ci = stringsType.GetProperty("UICulture", BindingFlags.Public | BindingFlags.Static);
            CultureInfo culture = ci == null ? CultureInfo.CurrentUICulture : ci.GetValue(null, null) as CultureInfo;
            try
            {
                return rm.GetString(key, culture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
