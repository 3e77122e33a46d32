namespace C1.Win.FlexPivot.Localization
{
    using System;
    using System.Globalization;
    using System.ComponentModel;
    using System.Resources;

    /// <summary>
    /// The class and its members stay excluded from renaming because each getter passes its own
    /// method to StringsManager, and the lookup appears to depend on the member name surviving in
    /// the built assembly.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    [EditorBrowsable(EditorBrowsableState.Never)]
    static public class DesignStrings
    {
        /// <summary>
        /// Kept only so it can be assigned and read back through ResourceManager; none of the
        /// getters in this class read it.
        /// </summary>
        private static System.Resources.ResourceManager _rm;

        /// <summary>
        /// Filled lazily from the current UI culture on first read and then cached, so a later
        /// change to CurrentUICulture on the thread is not picked up here.
        /// </summary>
        private static System.Globalization.CultureInfo _ci;

        static public System.Resources.ResourceManager ResourceManager
        {
            get
            {
                return DesignStrings._rm;
            }
            set
            {
                DesignStrings._rm = value;
            }
        }

        static public System.Globalization.CultureInfo UICulture
        {
            get
            {
                // The first read captures the culture; there is no setter, so the cached value
                // stays fixed for the life of the process.
                if ((DesignStrings._ci == null))
                {
                    DesignStrings._ci = CultureInfo.CurrentUICulture;
                }
                return DesignStrings._ci;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to About {0}....</summary>
        static public string About
        {
          get
          {
            // GetCurrentMethod returns the get_About accessor, which acts as the lookup key; the
            // literal is the fallback text. The result is a format string with one placeholder,
            // e.g. "About C1FlexPivotPage..." once formatted with a type name.
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "About {0}...");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Grid Options.</summary>
        static public string GridOptions
        {
          get
          {
            // Used as the header caption for the "Grid" category in the page smart-tag panel.
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Grid Options");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Chart Options.</summary>
        static public string ChartOptions
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Chart Options");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Choose Data Source.</summary>
        static public string DataSource
        {
          get
          {
            // The key is the member name DataSource while the text reads "Choose Data Source";
            // renaming the property changes the key that translations are matched on.
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Choose Data Source");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Palette.</summary>
        static public string Palette
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Palette");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Chart Type.</summary>
        static public string ChartType
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Chart Type");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Raw Data Options.</summary>
        static public string RawDataOptions
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Raw Data Options");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Details On Right Click.</summary>
        static public string ShowDetailOnRightClick
        {
          get
          {
            // The property name is singular, ShowDetailOnRightClick, but the text says "Details";
            // keep the name as it is, because it is the lookup key.
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Show Details On Right Click");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Gridlines.</summary>
        static public string ShowGridLines
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Show Gridlines");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Legend.</summary>
        static public string ShowLegend
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Show Legend");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Raw Data.</summary>
        static public string ShowRawData
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Show Raw Data");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Selection Status.</summary>
        static public string ShowSelectionStatus
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Show Selection Status");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Title.</summary>
        static public string ShowTitle
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Show Title");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Totals Columns.</summary>
        static public string ShowTotalsColumns
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Show Totals Columns");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Totals Rows.</summary>
        static public string ShowTotalsRows
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Show Totals Rows");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Zeros.</summary>
        static public string ShowZeros
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Show Zeros");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stacked.</summary>
        static public string Stacked
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Stacked");
          }
        }

        /// <summary>
        ///   Looks up a localized string similar to Totals Before Data.</summary>
        static public string TotalsBeforeData
        {
          get
          {
            return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Totals Before Data");
          }
        }
    }
}
