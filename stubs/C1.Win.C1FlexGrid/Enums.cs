// Stand-in for the outside grid control that C1.Win.FlexPivot uses, written from its callers:
// the enumerations of the grid namespaces and the small Util namespaces.
using System;
using System.Globalization;

namespace C1.Win.C1FlexGrid
{
    /// <summary>Which cells may merge. Bit values, so they combine with |.</summary>
    [Flags]
    public enum AllowMergingEnum
    {
        None = 0,
        Free = 1,
        RestrictRows = 2,
        RestrictCols = 4,
        RestrictAll = 6,
        FixedOnly = 8,
        Spill = 16,
        Nodes = 32,
        Custom = 64,
        Default = 128,
    }

    public enum AllowSortingEnum
    {
        None = 0,
        SingleColumn = 1,
        MultiColumn = 2,
    }

    public enum AllowDraggingEnum
    {
        None = 0,
        Columns = 1,
        Rows = 2,
        Both = 3,
    }

    public enum AllowFreezingEnum
    {
        None = 0,
        Columns = 1,
        Rows = 2,
        Both = 3,
    }

    public enum AutoSearchEnum
    {
        None = 0,
        FromTop = 1,
        FromCursor = 2,
    }

    [Flags]
    public enum AutoSizeFlags
    {
        None = 0,
        IgnoreHidden = 1,
        IgnoreMerged = 2,
        SameSize = 4,
    }

    [Flags]
    public enum EditFlags
    {
        None = 0,
        AutoSearch = 1,
        MultiCheck = 2,
        UseNumericEditor = 4,
        All = 7,
    }

    public enum ClipboardCopyModeEnum
    {
        Default = 0,
        DataOnly = 1,
        DataAndColumnHeaders = 2,
        DataAndRowHeaders = 3,
        DataAndAllHeaders = 4,
    }

    public enum DrawModeEnum
    {
        Normal = 0,
        OwnerDraw = 1,
    }

    public enum GlyphEnum
    {
        Ascending = 0,
        Descending = 1,
        Expanded = 2,
        Collapsed = 3,
    }

    public enum HitTestTypeEnum
    {
        None = 0,
        Cell = 1,
        ColumnHeader = 2,
        RowHeader = 3,
    }

    [Flags]
    public enum SortFlags
    {
        None = 0,
        Ascending = 1,
        Descending = 2,
    }

    public enum TextAlignEnum
    {
        LeftTop,
        LeftCenter,
        LeftBottom,
        CenterTop,
        CenterCenter,
        CenterBottom,
        RightTop,
        RightCenter,
        RightBottom,
        GeneralTop,
        GeneralCenter,
        GeneralBottom,
    }

    public enum VisualStyle
    {
        Custom = 0,
        System = 1,
        Office2007Blue = 2,
        Office2007Silver = 3,
        Office2007Black = 4,
        Office2010Blue = 5,
    }

    public enum HighLightEnum
    {
        Never = 0,
        Always = 1,
        WithFocus = 2,
    }

    /// <summary>Print options. Stored as int by callers: the values must stay as they are.</summary>
    [Flags]
    public enum PrintGridFlags
    {
        None = 0,
        FitToPageWidth = 1,
        ZoomToFit = 2,
        ExpandLastColumn = 4,
        HighLightSelection = 8,
    }

    public enum FileFormatEnum
    {
        TextComma = 0,
        TextTab = 1,
        Excel = 2,
    }

    [Flags]
    public enum FileFlags
    {
        None = 0,
        IncludeFixed = 1,
        IncludeFixedCells = 1,
        VisibleOnly = 2,
        SaveMergedRanges = 4,
        OpenXml = 8,
    }

    public enum AggregateEnum
    {
        None = 0,
        Sum = 1,
        Count = 2,
        Average = 3,
        Max = 4,
        Min = 5,
    }
}

namespace C1.Win.C1FlexGrid.Util
{
    /// <summary>Turns cell values into the text the grid shows.</summary>
    public static class CellText
    {
        public static string Format(object value, string format)
        {
            if (value == null || value is DBNull)
            {
                return string.Empty;
            }
            IFormattable f = value as IFormattable;
            if (f != null && !string.IsNullOrEmpty(format))
            {
                try
                {
                    return f.ToString(format, CultureInfo.CurrentCulture);
                }
                catch (FormatException)
                {
                }
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }
}

namespace C1.Win.C1FlexGrid.Util.BaseControls
{
    public enum BorderStyleEnum
    {
        None = 0,
        FixedSingle = 1,
        Fixed3D = 2,
        Light3D = 3,
    }
}
