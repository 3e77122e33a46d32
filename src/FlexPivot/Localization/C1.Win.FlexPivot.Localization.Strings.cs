namespace C1.Win.FlexPivot.Localization
{
	using System;
	using System.Resources;
	using System.Reflection;
	using System.Globalization;
	
#region Obfuscation Attributes	
	using SmartAssembly.Attributes;
#endregion

		/// <summary>
		/// Excluded from renaming for the same reason as DesignStrings: the accessor's own method
		/// is the key passed to StringsManager.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		[DoNotObfuscateType]
		static public class  Strings
		{
			static private ResourceManager _rm;
			/// <summary>
			/// Cached on first read of UICulture and never reset, since there is no setter.
			/// </summary>
			static private CultureInfo _ci;
		
			static public ResourceManager ResourceManager
			{
				get 
				{
					return _rm;
				}
				set 
				{
					_rm = value;
				}
			}
			static public CultureInfo UICulture
			{
				get 
				{
					if (_ci == null)
					{
						_ci = CultureInfo.CurrentUICulture;
					}
					return _ci;
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to Top N.
			/// </summary>
			static public string TopN{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Top N");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to Bottom N.
			/// </summary>
			static public string BottomN{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Bottom N");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to Chart Type.
			/// </summary>
			static public string ChartType{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Chart Type");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Bar|Column|Area|Line|Scatter|Pie.
			/// </summary>
			static public string ChartTypes{
				get {
					// A pipe-separated list; a consumer that splits on '|' expects six entries in
					// this order, so translations must keep the count and order.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Bar|Column|Area|Line|Scatter|Pie");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to None
			///Equals
			///Does Not Equal
			///Is Greater Than
			///Is Less Than
			///Is Greater Than Or Equal To
			///Is Less Than Or Equal To
			///Contains
			///Does Not Contain
			///Starts With
			///Ends With.
			/// </summary>
			static public string Conditions{
				get {
					// Entries are separated by CRLF, not '|'; a translation must keep exactly
					// eleven lines in this order, starting with "None".
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "None\r\nEquals\r\nDoes Not Equal\r\nIs Greater Than\r\nIs Less Than\r\nIs Greater Than Or Equal To\r\nIs Less Than " +
							"Or Equal To\r\nContains\r\nDoes Not Contain\r\nStarts With\r\nEnds With");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to Copy.
			/// </summary>
			static public string Copy{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Copy");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to MMMM dd, yyyy|d|d/M/yy|dd/MM/yy|dd/MM/yyyy|MMM yyyy|MMMM yyyy|d-MMM-yy|d-MMM-yyyy|yyyy|yy|MMM|MM|Quarter|Week|Fiscal yyyy|Fiscal yy|Fiscal Quarter|Fiscal Week|Fiscal MM|Custom.
			/// </summary>
			static public string DateFormats{
				get {
					// Mixes .NET date patterns with labels such as "Quarter" and "Custom"; when
					// translating, keep the 21 pipe-separated entries in order and the pattern
					// letters as they are.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "MMMM dd, yyyy|d|d/M/yy|dd/MM/yy|dd/MM/yyyy|MMM yyyy|MMMM yyyy|d-MMM-yy|d-MMM-yyyy|yyyy|yy|MMM|" +
							"MM|Quarter|Week|Fiscal yyyy|Fiscal yy|Fiscal Quarter|Fiscal Week|Fiscal MM|Custom");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to C1FlexPivot Report.
			/// </summary>
			static public string DefaultDocumentName{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "C1FlexPivot Report");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to &amp;[ViewTitle]	&amp;[Date]	Page &amp;[Page].
			/// </summary>
			static public string DefaultHeader{
				get {
					// Tabs split the header into three parts, and the &[...] tokens are
					// placeholders, so translations must keep both the tabs and the tokens.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "&[ViewTitle]\t&[Date]\tPage &[Page]");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Detail View: {0} records.
			/// </summary>
			static public string DetailView{
				get {
					// The {0} placeholder receives the record count; a translation must keep it.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Detail View: {0} records");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Excel Workbook (*.xlsx)|*.xlsx|Excel 97-2003 (*.xls)|*.xls|CSV (*.csv)|*.csv|Text (*.txt)|*.txt.
			/// </summary>
			static public string ExportDialogFilter{
				get {
					// Uses the standard file-dialog filter syntax of description|pattern pairs, so
					// the number of '|' separators must stay odd.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Excel Workbook (*.xlsx)|*.xlsx|Excel 97-2003 (*.xls)|*.xls|CSV (*.csv)|*.csv|Text (*.txt" +
							")|*.txt");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Field Settings....
			/// </summary>
			static public string FieldSettings{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Field Settings...");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to .olapx.
			/// </summary>
			static public string FileDialogDefaultExt{
				get {
					// The leading dot and the extension must match the pattern in
					// FileDialogFilter.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), ".olapx");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to C1FlexPivot view definition files (*.olapx)|*.olapx.
			/// </summary>
			static public string FileDialogFilter{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "C1FlexPivot view definition files (*.olapx)|*.olapx");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Numeric &amp;Filter
			///Date/Time &amp;Filter
			///Text &amp;Filter
			///Lookup &amp;Filter.
			/// </summary>
			static public string FilterTypes{
				get {
					// Four CRLF-separated entries; the '&' marks the access-key letter of each
					// menu caption.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Numeric &Filter\r\nDate/Time &Filter\r\nText &Filter\r\nLookup &Filter");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to Corresponding value  not found in the field&apos;s lookup dictionary.
			/// </summary>
			static public string LookupKeyNotFound{
				get {
					// The double space is part of the fallback text and reaches the user as
					// written.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Corresponding value  not found in the field\'s lookup dictionary");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to (None).
			/// </summary>
			static public string None{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "(None)");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Number|Currency|Percentage|Scientific|Custom.
			/// </summary>
			static public string NumberFormats{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Number|Currency|Percentage|Scientific|Custom");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Confidential	&amp;[Date]	Page &amp;[Page].
			/// </summary>
			static public string PresetConfidential{
				get {
					// Same three-part, tab-separated layout as DefaultHeader.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Confidential\t&[Date]\tPage &[Page]");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Page &amp;[Page].
			/// </summary>
			static public string PresetPageNo{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Page &[Page]");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Prepared by &amp;[UserName]	&amp;[Date]	Page &amp;[Page].
			/// </summary>
			static public string PresetPreparedBy{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Prepared by &[UserName]\t&[Date]\tPage &[Page]");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to {0:n0} Records.
			/// </summary>
			static public string RecordCount{
				get {
					// {0:n0} formats the number with group separators and no decimals, e.g. 12345
					// shows as "12,345 Records" in en-US.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0:n0} Records");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to , Sum = {0}.
			/// </summary>
			static public string SelectionSum{
				get {
					// Starts with a comma and a space, so it reads correctly when appended to
					// another status text.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), ", Sum = {0}");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to .
			/// </summary>
			static public string ShowAs{
				get {
					// The fallback is empty, so this returns whatever StringsManager gives for an
					// empty default when no translation is present.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Show Details....
			/// </summary>
			static public string ShowDetail{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Show Details...");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to Show Gridlines.
			/// </summary>
			static public string ShowGridLines{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Show Gridlines");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to Show Legend.
			/// </summary>
			static public string ShowLegend{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Show Legend");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to Automatic|Always|Never.
			/// </summary>
			static public string ShowLegendOptions{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Automatic|Always|Never");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to Show Title.
			/// </summary>
			static public string ShowTitle{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Show Title");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Stacked.
			/// </summary>
			static public string Stacked{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Stacked");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to Not Set
			///Absolute
			///Percentage.
			/// </summary>
			static public string StyleConditions{
				get {
					// Three CRLF-separated entries in a fixed order.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Not Set\r\nAbsolute\r\nPercentage");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to Subtotal.
			/// </summary>
			static public string Subtotal{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Subtotal");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Sum
			///Count
			///Average
			///Maximum
			///Minimum
			///First
			///Last
			///Variance
			///Standard Deviation
			///Variance Population
			///Standard Deviation Population.
			/// </summary>
			static public string Subtotals{
				get {
					// Eleven CRLF-separated entries; the order has to stay as it is for every
					// translation.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Sum\r\nCount\r\nAverage\r\nMaximum\r\nMinimum\r\nFirst\r\nLast\r\nVariance\r\nStandard Deviation\r" +
							"\nVariance Population\r\nStandard Deviation Population");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to and.
			/// </summary>
			static public string TitleAnd{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "and");
				}
			}
			
			/// <summary>
			///   Looks up a localized string similar to by.
			/// </summary>
			static public string TitleBy{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "by");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Too large data to extract list of values (limit: {0}).
			/// </summary>
			static public string TooLargeData{
				get {
					// {0} receives the limit value.
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Too large data to extract list of values (limit: {0})");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Too many different values to display (limit: {0}).
			/// </summary>
			static public string TooManyValues{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Too many different values to display (limit: {0})");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to Total.
			/// </summary>
			static public string Total{
				get {
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Total");
				}
			}
		
			/// <summary>
			///   Looks up a localized string similar to (Select All).
			/// </summary>
			static public string C1FlexPivotFilterEditorListValuesItems{
				get {
					// The property name is the lookup key even though it differs from the text
					// "(Select All)".
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "(Select All)");
				}
			}
		}
}
