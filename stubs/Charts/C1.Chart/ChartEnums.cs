// Stand-in for the outside chart library that C1.Win.FlexPivot uses, written from its callers.
// Shared chart enums and the hierarchical axis group interface.
using System.Collections;

namespace C1.Chart
{
    /// <summary>
    /// Named colour schemes for the series. Custom (last) uses the chart's CustomPalette.
    /// </summary>
    public enum Palette
    {
        Standard,
        Cocoa,
        Coral,
        Dark,
        Highcontrast,
        Light,
        Midnight,
        Modern,
        Organic,
        Slate,
        Zen,
        Cyborg,
        Superhero,
        Flatly,
        Darkly,
        Cerulean,
        Custom
    }

    /// <summary>
    /// How the series of a chart are drawn.
    /// </summary>
    public enum ChartType
    {
        Column,
        Bar,
        Line,
        LineSymbols,
        Area,
        Scatter
    }

    /// <summary>
    /// Whether series are stacked or placed side by side.
    /// </summary>
    public enum Stacking
    {
        None,
        Stacked
    }

    /// <summary>
    /// Position of a legend or an axis. None hides it.
    /// </summary>
    public enum Position
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
        Auto
    }

    /// <summary>
    /// Direction of the separator lines drawn between axis groups.
    /// </summary>
    public enum AxisGroupSeparator
    {
        None,
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Supplies group levels for a category axis (hierarchical axis).
    /// Level 0 is drawn next to the axis labels; higher levels are drawn further out.
    /// </summary>
    public interface IAxisGroupProvider
    {
        /// <summary>
        /// Gets the number of group levels.
        /// </summary>
        int GetLevels();

        /// <summary>
        /// Gets the groups of one level: <see cref="AxisGroup"/> objects, or any objects with
        /// Name, Start and End properties (Start and End are inclusive category indices).
        /// </summary>
        IList GetRanges(int level);
    }

    /// <summary>
    /// One group of consecutive categories on a hierarchical axis.
    /// </summary>
    public class AxisGroup
    {
        public AxisGroup()
        {
        }

        public AxisGroup(string name, int start, int end)
        {
            Name = name;
            Start = start;
            End = end;
        }

        public string Name { get; set; }

        /// <summary>
        /// Index of the first category in the group.
        /// </summary>
        public int Start { get; set; }

        /// <summary>
        /// Index of the last category in the group (inclusive).
        /// </summary>
        public int End { get; set; }
    }
}
