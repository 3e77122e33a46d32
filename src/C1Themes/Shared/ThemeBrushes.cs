/*
 * Defines the theme's brush kinds: a solid colour and four gradient variants whose two flags,
 * Radial and MultiColor, decide whether an angle is stored and how many colours are accepted. Each
 * kind writes its values into a ValuesStore in EncodeValues and reads them back in the same order
 * in DecodeValues, which returns false on bad text instead of throwing. GetBrush builds a new GDI+
 * brush from the stored values on each call, and DependOnRect reports whether that brush changes
 * with the rectangle passed in.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using C1.Win.C1Themes.Shared.Utils;

namespace C1.Win.C1Themes.Shared
{
	/// <summary>
	/// One colour; stored as "ThemeSolidBrush;AARRGGBB".
	/// </summary>
	internal class ThemeSolidBrush : ThemeBrushBase
	{
		public ThemeSolidBrush()
		{
		}

		public ThemeSolidBrush(Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }

		protected override void EncodeValues(ValuesStore store)
		{
			store.Add(Color);
		}

		protected override bool DecodeValues(ValuesStore store)
		{
			Color c;
			// On a missing or non-hex value this returns false and leaves Color unchanged.
			if (!store.NextColor(out c))
				return false;
			Color = c;
			return true;
		}

		public override void AssignFrom(ThemeBrushBase source)
		{
			// The cast throws InvalidCastException unless source is a ThemeSolidBrush, so callers
			// must pass the same brush kind.
			Color = ((ThemeSolidBrush)source).Color;
		}

		public override Brush GetBrush(Rectangle brushRect)
		{
			return new SolidBrush(Color);
		}

		public override bool DependOnRect()
		{
			return false;
		}

		public override bool Equals(object obj)
		{
			ThemeSolidBrush b = obj as ThemeSolidBrush;
			// Comparing ARGB values makes a named colour equal to an unnamed colour with the same
			// value, which Color.Equals would not.
			return b != null && b.Color.ToArgb() == Color.ToArgb();
		}

		public override int GetHashCode()
		{
			return Color.ToArgb();
		}
	}

	/// <summary>
	/// The gradient brushes: colours with their positions (0 to 1) and, for the linear ones, an
	/// angle. Stored as alias[;angle];count;colour;position;colour;position...
	/// A radial brush has its first colour at the centre.
	/// </summary>
	internal abstract class ThemeGradientBrush : ThemeBrushBase
	{
		/// <summary>
		/// The defaults are a two-stop gradient, white at position 0 and black at 1, which is valid
		/// for all four variants.
		/// </summary>
		private Color[] _colors = new Color[] { Color.White, Color.Black };
		private float[] _positions = new float[] { 0f, 1f };

		protected abstract bool Radial { get; }
		protected abstract bool MultiColor { get; }

		public float Angle { get; set; }

		public Color[] Colors
		{
			get { return _colors; }
		}

		public float[] Positions
		{
			get { return _positions; }
		}

		public void SetColors(Color[] colors, float[] positions)
		{
			// Multi-colour kinds accept two or more stops and two-colour kinds exactly two; the
			// positions themselves are not range-checked.
			if (colors == null || positions == null || colors.Length < 2 || colors.Length != positions.Length || (!MultiColor && colors.Length != 2))
				throw new ArgumentException("colors");
			// The arrays are copied, so later changes to the caller's arrays do not reach the
			// brush.
			_colors = (Color[])colors.Clone();
			_positions = (float[])positions.Clone();
		}

		protected override void EncodeValues(ValuesStore store)
		{
			if (!Radial)
				store.Add(Angle);
			// The count is written as text and read back with NextFloat, which parses an integer
			// string just as well.
			store.Add(_colors.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
			for (int i = 0; i < _colors.Length; i++)
			{
				store.Add(_colors[i]);
				store.Add(_positions[i]);
			}
		}

		protected override bool DecodeValues(ValuesStore store)
		{
			float angle = 0, count;
			if (!Radial && !store.NextFloat(out angle))
				return false;
			// The count must lie between 2 and 256, and must be exactly 2 for two-colour kinds; a
			// linear two-colour brush reads, for example, angle;2;FFFFFFFF;0;FF000000;1.
			if (!store.NextFloat(out count) || count < 2 || count > 256 || (!MultiColor && count != 2))
				return false;
			Color[] colors = new Color[(int)count];
			float[] positions = new float[colors.Length];
			for (int i = 0; i < colors.Length; i++)
			{
				// Values are parsed into local arrays, and the fields are assigned only after
				// every stop has been read, so a failure part-way leaves the brush unchanged.
				if (!store.NextColor(out colors[i]) || !store.NextFloat(out positions[i]))
					return false;
			}
			Angle = angle;
			_colors = colors;
			_positions = positions;
			return true;
		}

		public override void AssignFrom(ThemeBrushBase source)
		{
			ThemeGradientBrush b = (ThemeGradientBrush)source;
			Angle = b.Angle;
			_colors = (Color[])b._colors.Clone();
			_positions = (float[])b._positions.Clone();
		}

		public override Brush GetBrush(Rectangle brushRect)
		{
			// A zero width or height is raised to 1, so the GDI+ brush constructors always get a
			// non-empty area.
			Rectangle r = new Rectangle(brushRect.X, brushRect.Y, Math.Max(1, brushRect.Width), Math.Max(1, brushRect.Height));
			ColorBlend blend = new ColorBlend(_colors.Length);
			if (Radial)
			{
				// a path gradient runs from the boundary (0) to the centre (1)
				for (int i = 0; i < _colors.Length; i++)
				{
					// The stops are reversed and their positions mirrored: colours A, B, C at 0,
					// 0.3, 1 become C, B, A at 0, 0.7, 1, which puts A at the centre.
					blend.Colors[i] = _colors[_colors.Length - 1 - i];
					blend.Positions[i] = 1f - _positions[_colors.Length - 1 - i];
				}
				GraphicsPath path = new GraphicsPath();
				path.AddEllipse(r);
				PathGradientBrush pb = new PathGradientBrush(path);
				pb.InterpolationColors = blend;
				return pb;
			}
			_colors.CopyTo(blend.Colors, 0);
			_positions.CopyTo(blend.Positions, 0);
			// The start and end colours given here are replaced by the InterpolationColors blend
			// set on the next line.
			LinearGradientBrush lb = new LinearGradientBrush(r, _colors[0], _colors[_colors.Length - 1], Angle);
			lb.InterpolationColors = blend;
			return lb;
		}

		public override bool DependOnRect()
		{
			return true;
		}

		public override bool Equals(object obj)
		{
			ThemeGradientBrush b = obj as ThemeGradientBrush;
			// The type check keeps a two-colour brush and a multi-colour brush with the same stops
			// from comparing equal.
			if (b == null || b.GetType() != GetType() || b.Angle != Angle || b._colors.Length != _colors.Length)
				return false;
			for (int i = 0; i < _colors.Length; i++)
			{
				if (b._colors[i].ToArgb() != _colors[i].ToArgb() || b._positions[i] != _positions[i])
					return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			// The hash uses only the first colour, the last colour and the angle; Equals compares
			// all of these, so equal brushes always get equal hashes.
			return _colors[0].ToArgb() ^ _colors[_colors.Length - 1].ToArgb() ^ Angle.GetHashCode();
		}
	}

	internal class ThemeTwoColorLinearBrush : ThemeGradientBrush
	{
		protected override bool Radial { get { return false; } }
		protected override bool MultiColor { get { return false; } }
	}

	internal class ThemeMultiColorLinearBrush : ThemeGradientBrush
	{
		protected override bool Radial { get { return false; } }
		protected override bool MultiColor { get { return true; } }
	}

	internal class ThemeTwoColorRadialBrush : ThemeGradientBrush
	{
		protected override bool Radial { get { return true; } }
		protected override bool MultiColor { get { return false; } }
	}

	internal class ThemeMultiColorRadialBrush : ThemeGradientBrush
	{
		protected override bool Radial { get { return true; } }
		protected override bool MultiColor { get { return true; } }
	}
}
