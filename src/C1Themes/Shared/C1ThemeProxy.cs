/*
 * Wraps a theme object whose type is known only at run time and reads its values by reflection.
 * The constructor looks up each theme method once, by name and parameter types, and caches the
 * MethodInfo along with the type's static FormatVersion. Every getter then invokes the cached
 * method on the wrapped theme with a path string. Most getters come in pairs: one returns whatever
 * the theme returns, unboxed to the expected type, and one first asks HasValue and falls back to a
 * caller default. Brushes are read as strings and decoded through ThemeBrushBase, and two apply
 * methods pass objects or control trees to the theme.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace C1.Win.C1Themes.Shared
{
	internal class C1ThemeProxy
	{
		#region ** fields

		/// <summary>
		/// The wrapped theme; every cached method is invoked on this instance.
		/// </summary>
		private object _theme;
		/// <summary>
		/// Set once in the constructor and exposed read-only through FormatVersion.
		/// </summary>
		private Version _formatVersion;

		/// <summary>
		/// Each MethodInfo field is null when the theme type has no method with exactly that name
		/// and parameter list. Only GetBrush, ApplyThemeToObject and ApplyThemeToControlTree test
		/// for null before invoking.
		/// </summary>
		private MethodInfo _hasValue;
		private MethodInfo _getBool;
		private MethodInfo _getInt;
		private MethodInfo _getDouble;
		private MethodInfo _getColor;
		private MethodInfo _getFont;
		private MethodInfo _getMergedFont;
		private MethodInfo _getFontDef;
		private MethodInfo _getImage;
		private MethodInfo _getEnumStr;
		private MethodInfo _getBlend;
		private MethodInfo _getColorBlend;
		private MethodInfo _getString;
		private MethodInfo _getPoint;
		private MethodInfo _getThickness;

		private MethodInfo _getBackgroundBrushStr;
		private MethodInfo _applyThemeToObject;
		private MethodInfo _applyThemeToControlTree;

		private MethodInfo _isEmpty;
		private MethodInfo _isTreeEmpty;
		private MethodInfo _isHidden;

		/// <summary>
		/// Shared parameter-type list for the lookups whose only parameter is a path string.
		/// </summary>
		private static Type[] s_Types = new Type[] { typeof(string) };

		#endregion ** fields

		#region ** ctor

		/// <summary>
		/// The theme must not be null, because GetType is called on it at once.
		/// </summary>
		public C1ThemeProxy(object theme)
		{
			_theme = theme;

			Type t = _theme.GetType();

			// Public and non-public instance methods are both matched, so internal members of the
			// theme type are found too.
			_hasValue    = t.GetMethod("HasValue",   BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);

			_getBool	 = t.GetMethod("GetBool",    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
			_getInt		 = t.GetMethod("GetInt",     BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
			_getDouble   = t.GetMethod("GetDouble",  BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
			_getColor    = t.GetMethod("GetColor",   BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
			_getFont	 = t.GetMethod("GetFont",    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);

			_getMergedFont = t.GetMethod("GetMergedFont", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(string), typeof(Font) }, null);
			// Same method name as _getFont, but the (string, Font) overload; GetFont(path,
			// default) forwards to it.
			_getFontDef	 = t.GetMethod("GetFont",    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(string), typeof(Font) }, null);

			_getImage    = t.GetMethod("GetImage",   BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
			_getEnumStr  = t.GetMethod("GetEnumStr", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
			_getBlend    = t.GetMethod("GetBlend",   BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
			_getString   = t.GetMethod("GetString",  BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
			_getPoint    = t.GetMethod("GetPoint",   BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);

			_getColorBlend = t.GetMethod("GetColorBlend", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
			_getBackgroundBrushStr = t.GetMethod("GetBackgroundBrushStr", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);

			_applyThemeToObject		  = t.GetMethod("ApplyThemeToObject",		BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(object) }, null);
			_applyThemeToControlTree  = t.GetMethod("ApplyThemeToControlTree",	BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(Control), typeof(Predicate<Control>) }, null);

			_isEmpty	 = t.GetMethod("IsEmpty",	 BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
			_isTreeEmpty = t.GetMethod("IsTreeEmpty",BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);
			_getThickness= t.GetMethod("GetThickness",BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);

			_isHidden  = t.GetMethod("IsHidden",	 BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, s_Types, null);

			// FormatVersion is read as a public static property. A theme type without it is
			// treated as ThemeVersions.InitialFormatVersion.
			PropertyInfo pi = t.GetProperty("FormatVersion", BindingFlags.Public | BindingFlags.Static);
			if(pi != null)
				_formatVersion  = (Version)pi.GetValue(null, null);
			else
				_formatVersion = ThemeVersions.InitialFormatVersion;

		}

		#endregion ** ctor

		#region ** public

		public bool IsEmpty(string path)
		{
			// The cast unboxes the returned object, so a result that is not a bool throws
			// InvalidCastException; the other getters cast in the same way.
			return (bool)_isEmpty.Invoke(_theme, new object[] { path });
		}

		public bool IsTreeEmpty(string path)
		{
			return (bool)_isTreeEmpty.Invoke(_theme, new object[] { path });
		}

		public bool HasValue(string path)
		{
			return (bool)_hasValue.Invoke(_theme, new object[] { path });
		}

		public Padding GetThickness(string path)
		{
			return (Padding)_getThickness.Invoke(_theme, new object[] { path });
		}

		/// <summary>
		/// HasValue is asked first, so the theme's GetThickness runs only for paths that hold a
		/// value; otherwise defaultValue is returned unchanged.
		/// </summary>
		public Padding GetThickness(string path, Padding defaultValue)
		{
			if(HasValue(path))
				return (Padding)_getThickness.Invoke(_theme, new object[] { path });

			return defaultValue;
		}

		public bool GetBool(string path)
		{
			return (bool)_getBool.Invoke(_theme, new object[] { path });
		}

		public bool GetBool(string path, bool defaultValue)
		{
			if(HasValue(path))
				return GetBool(path);
			return defaultValue;
		}

		public int GetInt(string path)
		{
			return (int)_getInt.Invoke(_theme, new object[] { path });
		}

		public int GetInt(string path, int defaultValue)
		{
			if(HasValue(path))
				return GetInt(path);
			return defaultValue;
		}

		public double GetDouble(string path)
		{
			return (double)_getDouble.Invoke(_theme, new object[] { path });
		}

		public double GetDouble(string path, double defaultValue)
		{
			if(HasValue(path))
				return GetDouble(path);
			return defaultValue;
		}

		public Color GetColor(string path)
		{
			return (Color)_getColor.Invoke(_theme, new object[] { path });
		}

		public Color GetColor(string path, Color defaultValue)
		{
			if(HasValue(path))
				return GetColor(path);
			return defaultValue;
		}

		/// <summary>
		/// Falls back to defaultValue in three cases: no value at the path, a value equal to
		/// Color.Transparent, or Color.Empty. For example, a path holding Transparent with default
		/// Color.White yields White.
		/// </summary>
		public Color GetColorNoTransparentOrEmpty(string path, Color defaultValue)
		{
			if(!HasValue(path))
				return defaultValue;
			Color color = GetColor(path);
			if(color == Color.Transparent || color == Color.Empty)
				return defaultValue;
			return color;
		}

		/// <summary>
		/// Returns the theme's string for the enum value without parsing it.
		/// </summary>
		public string GetEnum(string path)
		{
			return (string)_getEnumStr.Invoke(_theme, new object[] { path });
		}

		public string GetEnum(string path, string defaultValue)
		{
			if(HasValue(path))
				return GetEnum(path);
			return defaultValue;
		}

		/// <summary>
		/// Parses the theme's string into T by member name. Enum.Parse is case-sensitive here, so a
		/// differently cased or unknown name ends in the catch and returns defaultValue.
		/// </summary>
		public T GetEnum<T>(string path, T defaultValue)
		{
			if (!HasValue(path))
				return defaultValue;

			try
			{
				var str = (string)_getEnumStr.Invoke(_theme, new object[] { path });
				// A numeric string such as "2" also parses, giving the value 2 of T whether or not
				// a member has that value.
				return (T)Enum.Parse(typeof(T), str);
			}
			catch
			{
				// The bare catch also covers a null string, a T that is not an enum, and errors
				// from the theme wrapped in TargetInvocationException.
				return defaultValue;
			}
			
		}
	
		public Font GetFont(string path)
		{
			return (Font)_getFont.Invoke(_theme, new object[] { path });
		}

		/// <summary>
		/// Unlike the other default overloads, this one makes no HasValue check. It passes the path
		/// and the default to the theme's own two-argument GetFont, which chooses the result.
		/// </summary>
		public Font GetFont(string path, Font defaultValue)
		{
			return (Font)_getFontDef.Invoke(_theme, new object[] { path, defaultValue });
		}

		/// <summary>
		/// Forwarded in the same way to the theme's GetMergedFont, which decides how the default
		/// and the theme's font combine.
		/// </summary>
		public Font GetMergedFont(string path, Font defaultValue)
		{
			return (Font)_getMergedFont.Invoke(_theme, new object[] { path, defaultValue });
		}

		public Image GetImage(string path)
		{
			return (Image)_getImage.Invoke(_theme, new object[] { path });
		}

		public Image GetImage(string path, Image defaultValue)
		{
			if(HasValue(path))
				return GetImage(path);
			return defaultValue;
		}

		public Blend GetBlend(string path)
		{
			return (Blend)_getBlend.Invoke(_theme, new object[] { path });
		}

		public Blend GetBlend(string path, Blend defaultValue)
		{
			if(HasValue(path))
				return (Blend)_getBlend.Invoke(_theme, new object[] { path });
			return defaultValue;
		}

		public ColorBlend GetColorBlend(string path)
		{
			return (ColorBlend)_getColorBlend.Invoke(_theme, new object[] { path });
		}

		public ColorBlend GetColorBlend(string path, ColorBlend defaultValue)
		{
			if(HasValue(path))
				return (ColorBlend)_getColorBlend.Invoke(_theme, new object[] { path });
			return defaultValue;
		}

		public string GetString(string path)
		{
			return (string)_getString.Invoke(_theme, new object[] { path });
		}

		public string GetString(string path, string defaultValue)
		{
			if(HasValue(path))
				return GetString(path);
			return defaultValue;
		}

		public Point GetPoint(string path)
		{
			return (Point)_getPoint.Invoke(_theme, new object[] { path });
		}

		public Point GetPoint(string path, Point defaultValue)
		{
			if(HasValue(path))
				return GetPoint(path);
			return defaultValue;
		}

		/// <summary>
		/// Reads the brush as an encoded string and decodes it with
		/// ThemeBrushBase.TryDecodeFromString. It returns defaultValue when the theme has no
		/// GetBackgroundBrushStr, when the string is null or empty, or when decoding fails.
		/// HasValue is not consulted.
		/// </summary>
		public ThemeBrushBase GetBrush(string path, ThemeBrushBase defaultValue)
		{
			if (_getBackgroundBrushStr == null)
				return defaultValue;

			string str = (string)_getBackgroundBrushStr.Invoke(_theme, new object[] { path });

			if (string.IsNullOrEmpty(str))
				return defaultValue;

			ThemeBrushBase res;
			if (!ThemeBrushBase.TryDecodeFromString(str, out res))
				return defaultValue;
			return res;
		}

		public bool IsHidden(string path)
		{
			return (bool)_isHidden.Invoke(_theme, new object[] { path });
		}

		/// <summary>
		/// Returns false without invoking anything when the theme lacks ApplyThemeToObject;
		/// otherwise returns the theme method's bool.
		/// </summary>
		public bool ApplyThemeToObject(object obj)
		{
			if (_applyThemeToObject == null)
				return false;
			return (bool)_applyThemeToObject.Invoke(_theme, new object[] { obj });
		}

		/// <summary>
		/// Passes a null predicate, so the theme method alone decides which subtrees get the theme.
		/// </summary>
		public void ApplyThemeToControlTree(Control root)
		{
			ApplyThemeToControlTree(root, null);
		}

		/// <summary>
		/// Does nothing when the theme has no ApplyThemeToControlTree(Control,
		/// Predicate&lt;Control&gt;) method.
		/// </summary>
		public void ApplyThemeToControlTree(Control root, Predicate<Control> applyThemeToSubTree)
		{
			if (_applyThemeToControlTree == null)
				return;
			
			_applyThemeToControlTree.Invoke(_theme, new object[] { root, applyThemeToSubTree });
		}

		#endregion ** public

		#region ** object model

		public Version FormatVersion
		{
			get { return this._formatVersion; }
		}

		#endregion ** object model
	}
}
