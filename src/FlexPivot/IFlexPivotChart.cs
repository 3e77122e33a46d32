using System;
using System.Drawing;
using C1.PivotEngine;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Chart type shown by the pivot charts. The values index the captions of Strings.ChartTypes,
    /// and the names are written to and read from the view XML.
    /// </summary>
    public enum ChartType
    {
        Bar,
        Column,
        Area,
        Line,
        Scatter,
        Pie
    }

    /// <summary>
    /// When a pivot chart shows its legend; the values index Strings.ShowLegendOptions.
    /// </summary>
    public enum ShowLegend
    {
        Automatic,
        Always,
        Never
    }

    /// <summary>
    /// What the print document needs of a pivot chart (FlexPivotChart and C1FlexPivotChart).
    /// </summary>
    public interface IFlexPivotChart
    {
        [Obsolete("Use PivotEngine instead.")]
        C1.FlexPivot.C1FlexPivotEngine FlexPivotEngine { get; }
        C1PivotEngine PivotEngine { get; }
        Size Size { get; }
        void Update();
        void Draw(Graphics g, Rectangle r);
        void SetForeColor();
        void ResetForeColor();
    }
}
