/*
 * Holds a two-dimensional point as a mutable pair of double-precision X and Y coordinates.
 */
using System.Runtime.InteropServices;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Sequential layout keeps the X backing field before Y in memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PointD
    {
        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }
        public double X { get; set; }
        public double Y { get; set; }
    }
}
