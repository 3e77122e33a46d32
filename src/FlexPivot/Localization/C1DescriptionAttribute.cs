/*
 * Lets property-grid descriptions and categories be localized through Strings.ResourceManager
 * under Strings.UICulture. A description is looked up under its key and a category under its own
 * name. Translate gives null when there is no resource manager or the resources are missing, and
 * both attributes then fall back to their base text.
 */
namespace C1.Win.FlexPivot.Localization
{
    using System;
    using System.ComponentModel;
    using System.Resources;

    /// <summary>
    /// A description that Strings.ResourceManager may translate under its key ("Type.Member").
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class C1DescriptionAttribute : DescriptionAttribute
    {
        private readonly string _key;

        public C1DescriptionAttribute(string key, string defaultText)
            : base(defaultText)
        {
            _key = key;
        }

        public override string Description
        {
            // Looked up on each read, so it follows the current Strings.UICulture.
            get { return Translate(_key) ?? base.Description; }
        }

        internal static string Translate(string key)
        {
            ResourceManager rm = Strings.ResourceManager;
            try
            {
                // GetString returns null for a key it does not find, which also falls back.
                return rm == null ? null : rm.GetString(key, Strings.UICulture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A property-grid category that Strings.ResourceManager may translate under its own name.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class C1CategoryAttribute : CategoryAttribute
    {
        public C1CategoryAttribute(string category)
            : base(category)
        {
        }

        protected override string GetLocalizedString(string value)
        {
            // An untranslated name goes to the base class's own lookup.
            return C1DescriptionAttribute.Translate(value) ?? base.GetLocalizedString(value);
        }
    }
}
