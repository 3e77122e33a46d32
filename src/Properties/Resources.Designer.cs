namespace C1.Win.FlexPivot.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The images of Properties/Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                    _resourceManager = new ResourceManager("C1.Win.FlexPivot.Properties.Resources", typeof(Resources).Assembly);
                return _resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap Ascending
        {
            get { return (Bitmap)ResourceManager.GetObject("Ascending", Culture); }
        }

        internal static Bitmap Descending
        {
            get { return (Bitmap)ResourceManager.GetObject("Descending", Culture); }
        }

        internal static Bitmap copy_16x16
        {
            get { return (Bitmap)ResourceManager.GetObject("copy_16x16", Culture); }
        }

        internal static Bitmap search_16x16
        {
            get { return (Bitmap)ResourceManager.GetObject("search_16x16", Culture); }
        }

        internal static Bitmap fieldsettings_16x16
        {
            get { return (Bitmap)ResourceManager.GetObject("fieldsettings_16x16", Culture); }
        }
    }
}
