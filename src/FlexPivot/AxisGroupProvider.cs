using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using C1.Chart;
using C1.PivotEngine;
using C1.Win.Chart;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// The outer row-field levels of a hierarchical category axis. The axis itself labels each
    /// point with the innermost row-field value; level 0 groups the points by the next field out,
    /// level 1 by the one beyond, and so on. The points are the pivot's non-total rows, as many as
    /// the axis has labels; a bar chart lists them bottom-up, so its ranges are mirrored.
    /// </summary>
    internal class AxisGroupProvider : IAxisGroupProvider
    {
        private readonly C1PivotEngine _engine;
        private readonly FlexChart _chart;
        private readonly Axis _axis;

        public AxisGroupProvider(C1PivotEngine engine, FlexChart chart, Axis axis)
        {
            _engine = engine;
            _chart = chart;
            _axis = axis;
        }

        public int GetLevels()
        {
            return Math.Max(0, _engine.RowFields.Count - 1);
        }

        public IList GetRanges(int level)
        {
            var ranges = new List<AxisGroup>();
            int field = _engine.RowFields.Count - 2 - level;
            if (field < 0)
                return ranges;
            IList labels = _axis.DataSource as IList;
            int points = labels == null ? int.MaxValue : labels.Count;
            Dictionary<DataRow, bool> totals = _engine.GetTotalRows();
            string last = null;
            int index = 0;
            foreach (DataRowView drv in _engine.PivotDefaultView)
            {
                if (index >= points)
                    break;
                if (totals != null && totals.ContainsKey(drv.Row))
                    continue;
                PivotKey key = _engine.GetPivotKey(drv.Row);
                if (key == null || key.Values.Length <= field)
                    continue;
                // the group is the path of values down to this field
                string path = string.Empty;
                for (int i = 0; i <= field; i++)
                    path += key.GetFormattedValue(i) + "\n";
                if (path == last)
                    ranges[ranges.Count - 1].End = index;
                else
                    ranges.Add(new AxisGroup(key.GetFormattedValue(field), index, index));
                last = path;
                index++;
            }
            if (_chart != null && _chart.ChartType == C1.Chart.ChartType.Bar)
            {
                foreach (AxisGroup group in ranges)
                {
                    int start = group.Start;
                    group.Start = index - 1 - group.End;
                    group.End = index - 1 - start;
                }
            }
            return ranges;
        }
    }
}
