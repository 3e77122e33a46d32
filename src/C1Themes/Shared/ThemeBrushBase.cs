/*
 * Base for theme brushes that can be saved as a string and restored. A static registry pairs each
 * concrete brush type with an alias and a factory. EncodeToString writes the alias, then the
 * subclass's own values. TryDecodeFromString reads the alias back, creates the matching brush, and
 * lets that brush decode the rest.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using C1.Win.C1Themes.Shared.Utils;

namespace C1.Win.C1Themes.Shared
{
	abstract class ThemeBrushBase : ICloneable
	{
		private delegate ThemeBrushBase CreateBrushDelegate();

		#region ** static fields & static ctor.
		private static Dictionary<Type, string>					s_TypeToAlias;
		private static Dictionary<string, CreateBrushDelegate>	s_AliasToObject;

		/// <summary>
		/// Dictionary.Add throws on a repeated type or alias, so each registration must be unique
		/// or the type initializer fails.
		/// </summary>
		static ThemeBrushBase()
		{
			s_TypeToAlias = new Dictionary<Type, string>();
			s_AliasToObject = new Dictionary<string, CreateBrushDelegate>();

			Register(typeof(ThemeSolidBrush), "ThemeSolidBrush", () => { return new ThemeSolidBrush(); });
			Register(typeof(ThemeTwoColorLinearBrush), "ThemeTwoColorLinearBrush", () => { return new ThemeTwoColorLinearBrush(); });
			Register(typeof(ThemeMultiColorLinearBrush), "ThemeMultiColorLinearBrush", () => { return new ThemeMultiColorLinearBrush(); });
			Register(typeof(ThemeTwoColorRadialBrush), "ThemeTwoColorRadialBrush", () => { return new ThemeTwoColorRadialBrush(); });
			Register(typeof(ThemeMultiColorRadialBrush), "ThemeMultiColorRadialBrush", () => { return new ThemeMultiColorRadialBrush(); });
		}
		#endregion

		private static void Register(Type brushType, string alias, CreateBrushDelegate createDelegate)
		{
			s_TypeToAlias.Add(brushType, alias);
			s_AliasToObject.Add(alias, createDelegate);
		}

		//--------- ABSTRACT ---------//
		protected abstract void EncodeValues(ValuesStore store);
		protected abstract bool DecodeValues(ValuesStore store);

		public abstract void AssignFrom(ThemeBrushBase source);

		//------ BRUSH PREPARING & DISPOSING -------
		public abstract Brush GetBrush(Rectangle brushRect);

		// brush properties
		public abstract bool DependOnRect();
		//--------- ABSTRACT ---------//

		public ThemeBrushBase Clone()
		{
			// Requires a public parameterless constructor on the runtime type; AssignFrom then
			// copies the values into the new instance.
			ThemeBrushBase tb = (ThemeBrushBase)Activator.CreateInstance(this.GetType());
			tb.AssignFrom(this);
			return tb;
		}

		public string EncodeToString()
		{
			ValuesStore store = new ValuesStore();
			// The indexer throws KeyNotFoundException for a subclass that was never registered.
			store.Add(s_TypeToAlias[this.GetType()]);
			EncodeValues(store);
			return store.GetData();
		}

		/// <summary>
		/// Returns false, with value left null, when the string has no first token, the alias is
		/// unknown, or the brush rejects its values.
		/// </summary>
		public static bool TryDecodeFromString(string s, out ThemeBrushBase value)
		{
			value = null;
			ValuesStore store = new ValuesStore(s);
			if (!store.Next())
				return false;

			CreateBrushDelegate createBrush;
			if (!s_AliasToObject.TryGetValue(store.Value, out createBrush))
				return false;

			ThemeBrushBase tb = createBrush();
			if (!tb.DecodeValues(store))
				return false;

			value = tb;
			return true;
		}

		/// <summary>
		/// Two nulls are equal and one null is not; otherwise the Equals of tb1 decides, which is
		/// reference equality unless a subclass overrides it.
		/// </summary>
		public static bool IsBrushesEqual(ThemeBrushBase tb1, ThemeBrushBase tb2)
		{
			if (tb1 == null && tb2 == null)
				return true;

			if (tb1 == null && tb2 != null || tb1 != null && tb2 == null)
				return false;

			return tb1.Equals(tb2);
		}

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return Clone();
		}
		#endregion
	}
}
