using System.Linq;

namespace C1.Win.C1Themes.Shared
{
	/// <summary>
	/// Defines enum indicating the appearance of caption glyph - filter icon.
	/// </summary>
	internal enum DataFilter_CaptionGlyphType
	{
		/// <summary>
		/// In this case the archive of standard bitmaps is used.
		/// </summary>
		Default,
		/// <summary>
		/// In this case vector graphics is used.
		/// </summary>
		Arrow
	}

	/// <summary>
	/// Defines enum indicating the size of the thumb button of DataNavigator when tracking.
	/// In all cases the style of glyph is arrow.
	/// </summary>
	internal enum DataFilter_GlyphSize
	{
		/// <summary>
		/// In this case the size of the thumb button will be 11x11 pixel.
		/// </summary>
		Small,
		/// <summary>
		/// In this case the size of the thumb button will be 15x15 pixel.
		/// </summary>
		Medium,
		/// <summary>
		/// In this case the size of the thumb button will be 19x19 pixel.
		/// </summary>
		Large
	}
	/// <summary>
	/// Defines predefined palettes used by the <see cref="FlexChart"/> control.
	/// </summary>
	internal enum FlexChartPalette
	{
		/// <summary>
		/// Standard palette.
		/// </summary>
		Standard,
		/// <summary>
		/// Cocoa Theme palette.
		/// </summary>
		Cocoa,
		/// <summary>
		/// Coral Theme palette.
		/// </summary>
		Coral,
		/// <summary>
		/// Dark Theme palette.
		/// </summary>
		Dark,
		/// <summary>
		/// High contrast palette.
		/// </summary>
		Highcontrast,
		/// <summary>
		/// Light Theme palette.
		/// </summary>
		Light,
		/// <summary>
		/// Midnight Theme palette.
		/// </summary>
		Midnight,
		/// <summary>
		/// Modern Theme palette.
		/// </summary>
		Modern,
		/// <summary>
		/// Organic Theme palette.
		/// </summary>
		Organic,
		/// <summary>
		/// Slate Theme palette.
		/// </summary>
		Slate,
		/// <summary>
		/// Zen Theme palette.
		/// </summary>
		Zen,
		/// <summary>
		/// Cyborg Theme palette.
		/// </summary>
		Cyborg,
		/// <summary>
		/// Superhero Theme palette.
		/// </summary>
		Superhero,
		/// <summary>
		/// Flatly Theme palette.
		/// </summary>
		Flatly,
		/// <summary>
		/// Darkly Theme palette.
		/// </summary>
		Darkly,
		/// <summary>
		/// Cerulean Theme palette.
		/// </summary>
		Cerulean,

		/// <summary>
		/// Used to specify a custom palette.
		/// </summary>
		/// <remarks>
		/// <para>If this palette is chosen, <see cref="C1.Chart.FlexChartCore.PaletteColors"/> 
		/// is used to set custom palette for chart.
		/// The count of series should to be not more than number of custom colors.</para>
		/// <para>If you want to set theme palette it is necessary set 
		/// <see cref="C1.Chart.FlexChartCore.ExPaletteColors"/> property to <b>null</b></para>
		/// </remarks>
		/// <seealso cref="C1.Chart.FlexChartCore.PaletteColors"/>
		Custom
	}
	/// <summary>
	/// Represents the position in the SizingRect that a FlexGrid's cell will be placed at.
	/// </summary>
	internal enum Flex_BorderAlign : byte
	{
		/// <summary>
		/// The specified cell will be placed insize a SizingRect.
		/// </summary>
		Inside = 0,

		/// <summary>
		/// The specified cell will be placed center a SizingRect.
		/// </summary>
		Center,

		/// <summary>
		/// The specified cell will be placed outside a SizingRect.
		/// </summary>
		Outside
	}

	/// <summary>
	/// Specifies the style for icons.
	/// </summary>
	internal enum Flex_IconsStyle : byte
	{
		/// <summary>
		/// It specifies the default style.
		/// </summary>
		Default,

		/// <summary>
		/// It specifies Office365 style when a theme is applied.
		/// </summary>
		Office365
	}

	/// <summary>
	/// Determines the border style of the marquee selection range.
	/// </summary>
	internal enum Flex_MarqueeBorderMode : byte
	{
		/// <summary>
		/// The border of the marquee selection range is not drawn.
		/// </summary>
		None,
		/// <summary>
		/// The border of the marquee selection range is drawn like a cell range does.
		/// It is drawn with a thick border around the range and the fill at 0% opacity.
		/// </summary>
		CellRange
	}

	/// <summary>
	/// Defines the appearance of selection view in EditorFilter.
	/// </summary>
	internal enum SelectionView
	{
		/// <summary>
		/// In this case the item selected in <see cref="C1.Win.C1Editor.EditorFilter"/>
		/// will have a border like standard selection.
		/// </summary>
		Default,
		/// <summary>
		/// In this case the item selected in <see cref="C1.Win.C1Editor.EditorFilter"/>
		/// will have a border with a thick vertical line thick at the left bottom of item.
		/// When not selected but hovered has the same border.
		/// </summary>
		LeftBorderLine
	}

	/// <summary>
	/// Indicates classic VS Tab Page appearance of <see cref="C1.Win.C1Command.C1FlexTabControl"/>
	/// or Dashboard appearance.
	/// </summary>
	internal enum TabStyle
	{
		/// <summary>
		/// The classic style.
		/// </summary>
		Classic,

		/// <summary>
		/// In this case a tab of flex control looks like a parallelogram.
		/// </summary>
		Sloping,

		/// <summary>
		/// In this case a tab of flex control looks like a quadrilateral
		/// whose vertices are rounded from top.
		/// </summary>
		Rounded,

		/// <summary>
		/// In this case a tab of flex control looks like a rectangle.
		/// </summary>
		Rectangle,

		/// <summary>
		/// In this case style of C1 mimics Office2007 look to some extent.
		/// </summary>
		Office2007,

		/// <summary>
		/// In this case style of C1 mimics Office2010 look to some extent.
		/// </summary>
		Office2010,

		/// <summary>
		/// In this case style of C1 mimics Office365 look to some extent.
		/// </summary>
		Office365
	}

	/// <summary>
	/// Defines thumb type of scrollbar in <see cref="C1.Win.C1Command.C1FlexTabControl"/>.
	/// It is used if <see cref="C1.Win.C1Command.TabStyle"/> of control is Sloping.
	/// </summary>
	internal enum ThumbType
	{
		/// <summary>
		/// The standard rectangle thumb.
		/// </summary>
		Rectangle,

		/// <summary>
		/// This type of scrollbar will mimic match WinRT UI.
		/// </summary>
		Rounded
	}

	/// <summary>
	/// Defines type of scroll bar to be used in the Tile.
	/// </summary>
	internal enum Tile_ScrollBarStyle
	{
		/// <summary>
		/// Specifies style from the active theme. 
		/// </summary>
		Default,

		/// <summary>
		/// Specifies the standard WinForms scroll bar.
		/// </summary>
		System,

		/// <summary>
		/// Specifies the scroll bar formatted like in Windows 11.
		/// </summary>
		Windows11,
	}

	/// <summary>
	/// Defines expand button style of <see cref="C1.Win.C1FlexGrid.C1TreeView"/>.
	/// </summary>
	internal enum TreeViewExpandButtonStyle
	{
		/// <summary>
		/// Specifies the native expand button.
		/// </summary>
		System,

		/// <summary>
		/// Specifies the V2015 expand button.
		/// </summary>
		VS2015,

		/// <summary>
		/// Specifies the Windows 10 expand button.
		/// </summary>
		Windows10,

		/// <summary>
		/// Specifies the Windows 11 expand button. It is suitable for white themes.
		/// </summary>
		Windows11White,

		/// <summary>
		/// Specifies the Windows 11 expand button. It is suitable for dark themes.
		/// </summary>
		Windows11Black,

		/// <summary>
		/// Specifies the Office 365 expand button. It is suitable for white themes.
		/// </summary>
		Office365White,

		/// <summary>
		/// Specifies the Office 365 expand button. It is suitable for dark themes.
		/// </summary>
		Office365Black
	}
}
