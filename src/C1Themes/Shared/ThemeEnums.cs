using System;

namespace C1.Win.C1Themes.Shared
{
	/// <summary>
	/// Where DrawHelper places an image inside its bounds.
	/// </summary>
	internal enum ImageAlignment
	{
		LeftTop,
		LeftCenter,
		LeftBottom,
		CenterTop,
		CenterCenter,
		CenterBottom,
		RightTop,
		RightCenter,
		RightBottom
	}

	/// <summary>
	/// How DrawHelper sizes an image to its bounds.
	/// </summary>
	internal enum ImageScaling
	{
		Clip,
		Stretch,
		Scale,
		Tile,
		TileStretch,
		TileStretchHorizontal,
		TileStretchVertical,
		Hide
	}

	/// <summary>
	/// Theme format versions; a theme type without a static FormatVersion has the initial one.
	/// </summary>
	internal static class ThemeVersions
	{
		public static readonly Version InitialFormatVersion = new Version(1, 0);
	}
}
