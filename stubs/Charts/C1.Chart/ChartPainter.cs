// Stand-in for the outside chart library that C1.Win.FlexPivot uses, written from its callers.
// A simple painter shared by both chart controls: each control fills a PlotModel from its own
// object model and the painter draws it (title, legend, axes, gridlines, series, pies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Reflection;

namespace C1.Chart
{
    internal enum PlotKind
    {
        Column,
        Bar,
        Line,
        LineSymbols,
        Area,
        Scatter,
        Pie
    }

    internal class PlotSeries
    {
        public string Name;
        public string Group;
        public List<double> X = new List<double>();
        public List<double> Y = new List<double>();
        public float StrokeWidth = 2f;
    }

    internal class PlotAxis
    {
        public List<KeyValuePair<double, string>> Labels = new List<KeyValuePair<double, string>>();
        public List<List<AxisGroup>> Groups = new List<List<AxisGroup>>();
        public double Angle;
        public bool Grid;
        public Color GridColor = Color.LightGray;
        public Color Fore = Color.Black;
        public string Format;
        public bool Visible = true;
        public bool Reversed;
        public double Min = double.NaN;
        public double Max = double.NaN;
    }

    internal class PlotPie
    {
        public string Title;
        public List<double> Values = new List<double>();
    }

    internal class PlotModel
    {
        public PlotKind Kind;
        public bool Stacked;
        public bool Boxed;
        public Font Font;
        public Color Back = Color.Transparent;
        public Color Fore = Color.Black;
        public string Title;
        public Font TitleFont;
        public Color TitleColor = Color.Black;
        public string Footer;
        public Font FooterFont;
        public Color FooterColor = Color.Black;
        public Position LegendPosition = Position.Right;
        public Color LegendColor = Color.Black;
        public Font LegendFont;
        public Color[] Colors = ChartPainter.GetPalette(Palette.Standard);
        public List<PlotSeries> Series = new List<PlotSeries>();
        public List<PlotPie> Pies = new List<PlotPie>();
        public List<string> SliceNames = new List<string>();
        public PlotAxis Category = new PlotAxis();
        public PlotAxis Value = new PlotAxis();

        public Color GetColor(int index)
        {
            return Colors == null || Colors.Length == 0 ? Color.Gray : Colors[index % Colors.Length];
        }
    }

    internal static class ChartPainter
    {
        // ** palettes

        static readonly Dictionary<Palette, Color[]> _palettes = new Dictionary<Palette, Color[]>();

        static Color[] Hex(params int[] rgb)
        {
            var colors = new Color[rgb.Length];
            for (int i = 0; i < rgb.Length; i++)
            {
                colors[i] = Color.FromArgb(255, Color.FromArgb(rgb[i]));
            }
            return colors;
        }

        internal static Color[] GetPalette(Palette palette)
        {
            lock (_palettes)
            {
                Color[] colors;
                if (!_palettes.TryGetValue(palette, out colors))
                {
                    colors = MakePalette(palette);
                    _palettes[palette] = colors;
                }
                return colors;
            }
        }

        static Color[] MakePalette(Palette palette)
        {
            switch (palette)
            {
                case Palette.Cocoa: return Hex(0x8B5A2B, 0xC08040, 0x6B4226, 0xD2A679, 0x4E342E, 0xA0522D, 0xE0C097, 0x795548);
                case Palette.Coral: return Hex(0xFF7F50, 0xF08080, 0xE9967A, 0xCD5C5C, 0xFFA07A, 0xFA8072, 0xB22222, 0xFFB6A0);
                case Palette.Dark: return Hex(0x2F4F4F, 0x483D8B, 0x556B2F, 0x8B0000, 0x00008B, 0x8B008B, 0x696969, 0x006400);
                case Palette.Highcontrast: return Hex(0xFF0000, 0x0000FF, 0x00C000, 0xFFC000, 0xFF00FF, 0x00C0C0, 0x000000, 0x808000);
                case Palette.Light: return Hex(0xAEC7E8, 0xFFBB78, 0x98DF8A, 0xFF9896, 0xC5B0D5, 0xC49C94, 0xF7B6D2, 0xDBDB8D);
                case Palette.Midnight: return Hex(0x191970, 0x4169E1, 0x6A5ACD, 0x483D8B, 0x7B68EE, 0x1E90FF, 0x000080, 0x87CEFA);
                case Palette.Modern: return Hex(0x0099CC, 0x99CC00, 0xFF6600, 0xCC0066, 0x6633CC, 0xFFCC00, 0x009966, 0x666666);
                case Palette.Organic: return Hex(0x6B8E23, 0x8FBC8F, 0xBDB76B, 0x556B2F, 0xD2B48C, 0x808000, 0x9ACD32, 0xA0522D);
                case Palette.Slate: return Hex(0x708090, 0x778899, 0x2F4F4F, 0xB0C4DE, 0x5F9EA0, 0x4682B4, 0x696969, 0xA9A9A9);
                case Palette.Zen: return Hex(0x88A878, 0xC8B888, 0x789098, 0xB89878, 0x98A8B8, 0xD8C8A8, 0x687868, 0xA89888);
                case Palette.Cyborg: return Hex(0x2A9FD6, 0x77B300, 0x9933CC, 0xFF8800, 0xCC0000, 0x555555, 0x00BCD4, 0xFFD600);
                case Palette.Superhero: return Hex(0xDF691A, 0x5CB85C, 0x5BC0DE, 0xF0AD4E, 0xD9534F, 0x4E5D6C, 0x8E44AD, 0xEBEBEB);
                case Palette.Flatly: return Hex(0x2C3E50, 0x18BC9C, 0x3498DB, 0xF39C12, 0xE74C3C, 0x95A5A6, 0x9B59B6, 0x1ABC9C);
                case Palette.Darkly: return Hex(0x375A7F, 0x00BC8C, 0x3498DB, 0xF39C12, 0xE74C3C, 0x444444, 0x9B59B6, 0xADB5BD);
                case Palette.Cerulean: return Hex(0x2FA4E7, 0x73A839, 0x033C73, 0xDD5600, 0xC71C22, 0x9954BB, 0x54B4EB, 0xE9ECEF);
                default: return Hex(0x4472C4, 0xED7D31, 0xA5A5A5, 0xFFC000, 0x5B9BD5, 0x70AD47, 0x264478, 0x9E480E, 0x636363, 0x997300);
            }
        }

        // ** helpers for the controls

        internal static double ToDouble(object value)
        {
            if (value == null || value is DBNull)
            {
                return double.NaN;
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToOADate();
            }
            try
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Reads a named value from an item: dictionaries (ExpandoObject) by key, other objects
        /// through a public property. Returns null when the name is missing.
        /// </summary>
        internal static object GetValue(object item, string name)
        {
            if (item == null || name == null)
            {
                return null;
            }
            var dict = item as IDictionary<string, object>;
            if (dict != null)
            {
                object value;
                return dict.TryGetValue(name, out value) ? value : null;
            }
            var idict = item as IDictionary;
            if (idict != null)
            {
                return idict.Contains(name) ? idict[name] : null;
            }
            var pi = item.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (pi != null && pi.GetIndexParameters().Length == 0)
            {
                return pi.GetValue(item, null);
            }
            var fi = item.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
            return fi != null ? fi.GetValue(item) : null;
        }

        internal static List<AxisGroup> ToGroups(IList ranges)
        {
            var list = new List<AxisGroup>();
            if (ranges == null)
            {
                return list;
            }
            foreach (var item in ranges)
            {
                var group = item as AxisGroup;
                if (group == null && item != null)
                {
                    group = new AxisGroup(Convert.ToString(GetValue(item, "Name")),
                        (int)Math.Round(ToDouble(GetValue(item, "Start"))),
                        (int)Math.Round(ToDouble(GetValue(item, "End"))));
                }
                if (group != null)
                {
                    list.Add(group);
                }
            }
            return list;
        }

        static bool IsValid(double v)
        {
            return !double.IsNaN(v) && !double.IsInfinity(v);
        }

        static string FormatValue(double v, string format)
        {
            if (!string.IsNullOrEmpty(format))
            {
                try
                {
                    return v.ToString(format, CultureInfo.CurrentCulture);
                }
                catch (FormatException)
                {
                }
            }
            return v.ToString("#,##0.##", CultureInfo.CurrentCulture);
        }

        static double NiceStep(double range)
        {
            if (!(range > 0) || double.IsInfinity(range))
            {
                return 1;
            }
            double e = Math.Pow(10, Math.Floor(Math.Log10(range)));
            double f = range / e;
            double nf = f <= 1 ? 1 : f <= 2 ? 2 : f <= 2.5 ? 2.5 : f <= 5 ? 5 : 10;
            return nf * e;
        }

        // ** painting

        public static void Paint(Graphics g, RectangleF bounds, PlotModel m)
        {
            if (bounds.Width < 4 || bounds.Height < 4)
            {
                return;
            }
            var state = g.Save();
            try
            {
                g.SetClip(bounds, CombineMode.Intersect);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                if (m.Back.A == 255)
                {
                    using (var br = new SolidBrush(m.Back))
                    {
                        g.FillRectangle(br, bounds);
                    }
                }
                var font = m.Font ?? SystemFonts.DefaultFont;
                var rect = RectangleF.Inflate(bounds, -6, -6);

                // title and footer
                rect = DrawTitle(g, rect, m.Title, m.TitleFont ?? font, m.TitleColor, true);
                rect = DrawTitle(g, rect, m.Footer, m.FooterFont ?? font, m.FooterColor, false);

                // legend
                rect = DrawLegend(g, rect, m, m.LegendFont ?? font);
                if (rect.Width < 10 || rect.Height < 10)
                {
                    return;
                }
                if (m.Kind == PlotKind.Pie)
                {
                    DrawPies(g, rect, m, font);
                }
                else
                {
                    DrawXY(g, rect, m, font);
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        static RectangleF DrawTitle(Graphics g, RectangleF rect, string text, Font font, Color color, bool top)
        {
            if (string.IsNullOrEmpty(text))
            {
                return rect;
            }
            var sz = g.MeasureString(text, font, (int)rect.Width);
            var r = new RectangleF(rect.X, top ? rect.Y : rect.Bottom - sz.Height, rect.Width, sz.Height);
            using (var br = new SolidBrush(color))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center })
            {
                g.DrawString(text, font, br, r, sf);
            }
            if (top)
            {
                rect.Y += sz.Height + 4;
            }
            rect.Height -= sz.Height + 4;
            return rect;
        }

        static RectangleF DrawLegend(Graphics g, RectangleF rect, PlotModel m, Font font)
        {
            if (m.LegendPosition == Position.None)
            {
                return rect;
            }

            // items: text and colour index (-1 for a group heading)
            var items = new List<KeyValuePair<string, int>>();
            if (m.Kind == PlotKind.Pie)
            {
                for (int i = 0; i < m.SliceNames.Count; i++)
                {
                    items.Add(new KeyValuePair<string, int>(m.SliceNames[i], i));
                }
            }
            else
            {
                string group = null;
                for (int i = 0; i < m.Series.Count; i++)
                {
                    var s = m.Series[i];
                    if (!string.IsNullOrEmpty(s.Group) && s.Group != group)
                    {
                        items.Add(new KeyValuePair<string, int>(s.Group, -1));
                    }
                    group = s.Group;
                    items.Add(new KeyValuePair<string, int>(s.Name ?? string.Empty, i));
                }
            }
            if (items.Count == 0)
            {
                return rect;
            }

            float sw = font.Height * 0.8f;
            var sizes = new List<SizeF>();
            float maxW = 0;
            foreach (var item in items)
            {
                var sz = g.MeasureString(item.Key, font);
                sz.Width += item.Value >= 0 ? sw + 4 : 0;
                sizes.Add(sz);
                maxW = Math.Max(maxW, sz.Width);
            }
            float lh = font.Height + 4;
            bool horizontal = m.LegendPosition == Position.Top || m.LegendPosition == Position.Bottom;
            var positions = new List<PointF>();
            float legendW, legendH;
            if (horizontal)
            {
                float x = 0, y = 0;
                foreach (var sz in sizes)
                {
                    if (x > 0 && x + sz.Width > rect.Width)
                    {
                        x = 0;
                        y += lh;
                    }
                    positions.Add(new PointF(x, y));
                    x += sz.Width + 12;
                }
                legendW = rect.Width;
                legendH = y + lh;
            }
            else
            {
                maxW = Math.Min(maxW, rect.Width / 2);
                for (int i = 0; i < sizes.Count; i++)
                {
                    positions.Add(new PointF(0, i * lh));
                }
                legendW = maxW + 8;
                legendH = Math.Min(sizes.Count * lh, rect.Height);
            }

            // place the legend and shrink the plot rectangle
            PointF origin;
            switch (m.LegendPosition)
            {
                case Position.Top:
                    origin = new PointF(rect.X, rect.Y);
                    rect.Y += legendH + 4;
                    rect.Height -= legendH + 4;
                    break;
                case Position.Bottom:
                    origin = new PointF(rect.X, rect.Bottom - legendH);
                    rect.Height -= legendH + 4;
                    break;
                case Position.Left:
                    origin = new PointF(rect.X, rect.Y + (rect.Height - legendH) / 2);
                    rect.X += legendW + 4;
                    rect.Width -= legendW + 4;
                    break;
                default:
                    origin = new PointF(rect.Right - legendW + 8, rect.Y + (rect.Height - legendH) / 2);
                    rect.Width -= legendW + 4;
                    break;
            }
            if (horizontal)
            {
                // centre each row
                float rowW = 0, rowY = -1;
                int rowStart = 0;
                for (int i = 0; i <= positions.Count; i++)
                {
                    if (i == positions.Count || positions[i].Y != rowY)
                    {
                        float dx = (legendW - rowW) / 2;
                        for (int j = rowStart; j < i; j++)
                        {
                            positions[j] = new PointF(positions[j].X + dx, positions[j].Y);
                        }
                        if (i < positions.Count)
                        {
                            rowStart = i;
                            rowY = positions[i].Y;
                        }
                    }
                    if (i < positions.Count)
                    {
                        rowW = positions[i].X + sizes[i].Width;
                    }
                }
            }
            using (var textBrush = new SolidBrush(m.LegendColor))
            using (var bold = new Font(font, FontStyle.Bold))
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var p = new PointF(origin.X + positions[i].X, origin.Y + positions[i].Y);
                    if (p.Y + lh > origin.Y + legendH + 1)
                    {
                        break;
                    }
                    if (items[i].Value < 0)
                    {
                        g.DrawString(items[i].Key, bold, textBrush, p);
                        continue;
                    }
                    using (var br = new SolidBrush(m.GetColor(items[i].Value)))
                    {
                        g.FillRectangle(br, p.X, p.Y + (lh - sw) / 2, sw, sw);
                    }
                    var tr = new RectangleF(p.X + sw + 4, p.Y + 1, horizontal ? sizes[i].Width : maxW - sw - 4, lh);
                    using (var sf = new StringFormat { Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                    {
                        g.DrawString(items[i].Key, font, textBrush, tr, sf);
                    }
                }
            }
            return rect;
        }

        static void DrawPies(Graphics g, RectangleF rect, PlotModel m, Font font)
        {
            int n = Math.Min(m.Pies.Count, 36);
            if (n == 0)
            {
                return;
            }
            int cols = (int)Math.Ceiling(Math.Sqrt(n));
            int rows = (n + cols - 1) / cols;
            float cw = rect.Width / cols, ch = rect.Height / rows;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (var textBrush = new SolidBrush(m.Fore))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
            using (var edge = new Pen(m.Back.A == 255 ? m.Back : Color.White, 1f))
            {
                for (int p = 0; p < n; p++)
                {
                    var pie = m.Pies[p];
                    var cell = new RectangleF(rect.X + (p % cols) * cw, rect.Y + (p / cols) * ch, cw, ch);
                    float th = 0;
                    if (!string.IsNullOrEmpty(pie.Title))
                    {
                        th = font.Height + 2;
                        g.DrawString(pie.Title, font, textBrush, new RectangleF(cell.X, cell.Y, cell.Width, th), sf);
                    }
                    float d = Math.Min(cell.Width, cell.Height - th) - 8;
                    if (d < 4)
                    {
                        continue;
                    }
                    var pr = new RectangleF(cell.X + (cell.Width - d) / 2, cell.Y + th + (cell.Height - th - d) / 2, d, d);
                    double total = 0;
                    foreach (var v in pie.Values)
                    {
                        if (IsValid(v) && v > 0)
                        {
                            total += v;
                        }
                    }
                    if (total <= 0)
                    {
                        g.DrawEllipse(Pens.LightGray, pr);
                        continue;
                    }
                    float angle = -90;
                    for (int i = 0; i < pie.Values.Count; i++)
                    {
                        double v = pie.Values[i];
                        if (!IsValid(v) || v <= 0)
                        {
                            continue;
                        }
                        float sweep = (float)(v / total * 360);
                        using (var br = new SolidBrush(m.GetColor(i)))
                        {
                            g.FillPie(br, pr.X, pr.Y, pr.Width, pr.Height, angle, sweep);
                        }
                        if (sweep < 360)
                        {
                            g.DrawPie(edge, pr.X, pr.Y, pr.Width, pr.Height, angle, sweep);
                        }
                        angle += sweep;
                    }
                }
            }
        }

        static void DrawXY(Graphics g, RectangleF rect, PlotModel m, Font font)
        {
            bool horz = m.Kind == PlotKind.Bar;
            var cat = m.Category;
            var val = m.Value;
            bool bars = m.Kind == PlotKind.Bar || m.Kind == PlotKind.Column;

            // category range
            double cmin = double.MaxValue, cmax = double.MinValue;
            foreach (var label in cat.Labels)
            {
                cmin = Math.Min(cmin, label.Key);
                cmax = Math.Max(cmax, label.Key);
            }
            foreach (var s in m.Series)
            {
                foreach (var x in s.X)
                {
                    if (IsValid(x))
                    {
                        cmin = Math.Min(cmin, x);
                        cmax = Math.Max(cmax, x);
                    }
                }
            }
            if (cmin > cmax)
            {
                cmin = 0;
                cmax = 0;
            }
            cmin -= 0.5;
            cmax += 0.5;
            if (IsValid(cat.Min))
            {
                cmin = cat.Min;
            }
            if (IsValid(cat.Max))
            {
                cmax = cat.Max;
            }
            if (cmax <= cmin)
            {
                cmax = cmin + 1;
            }

            // value range (stacked sums per category)
            var stackPos = new Dictionary<double, double>();
            var stackNeg = new Dictionary<double, double>();
            double vmin = double.MaxValue, vmax = double.MinValue;
            foreach (var s in m.Series)
            {
                for (int i = 0; i < s.Y.Count && i < s.X.Count; i++)
                {
                    double x = s.X[i], y = s.Y[i];
                    if (!IsValid(y) || !IsValid(x))
                    {
                        continue;
                    }
                    if (m.Stacked)
                    {
                        var stack = y >= 0 ? stackPos : stackNeg;
                        double sum;
                        stack.TryGetValue(x, out sum);
                        y = sum + y;
                        stack[x] = y;
                    }
                    vmin = Math.Min(vmin, y);
                    vmax = Math.Max(vmax, y);
                }
            }
            if (vmin > vmax)
            {
                vmin = 0;
                vmax = 1;
            }
            if (bars || m.Kind == PlotKind.Area)
            {
                vmin = Math.Min(vmin, 0);
                vmax = Math.Max(vmax, 0);
            }
            if (vmax == vmin)
            {
                vmax = vmin + 1;
            }
            double step = NiceStep((vmax - vmin) / 5);
            vmin = Math.Floor(vmin / step + 1e-9) * step;
            vmax = Math.Ceiling(vmax / step - 1e-9) * step;
            if (IsValid(val.Min))
            {
                vmin = val.Min;
            }
            if (IsValid(val.Max))
            {
                vmax = val.Max;
            }
            if (vmax <= vmin)
            {
                vmax = vmin + step;
            }
            step = NiceStep((vmax - vmin) / 5);

            // value labels
            var ticks = new List<KeyValuePair<double, string>>();
            float valW = 0;
            for (double v = Math.Ceiling(vmin / step - 1e-9) * step; v <= vmax + step * 1e-6 && ticks.Count < 100; v += step)
            {
                double tv = Math.Abs(v) < step * 1e-9 ? 0 : v;
                var text = FormatValue(tv, val.Format);
                ticks.Add(new KeyValuePair<double, string>(tv, text));
                valW = Math.Max(valW, g.MeasureString(text, font).Width);
            }
            float fh = font.Height;

            // category labels inside the range
            var labels = new List<KeyValuePair<double, string>>();
            float catW = 0;
            foreach (var label in cat.Labels)
            {
                if (label.Key >= cmin && label.Key <= cmax)
                {
                    labels.Add(label);
                    catW = Math.Max(catW, g.MeasureString(label.Value ?? string.Empty, font).Width);
                }
            }
            catW = Math.Min(catW, horz ? rect.Width / 3 : 200);
            double rad = Math.Abs(cat.Angle) * Math.PI / 180;
            bool rotated = !horz && Math.Abs(cat.Angle) > 0.5;
            float catExtent = horz ? catW : rotated ? (float)(catW * Math.Sin(rad) + fh * Math.Cos(rad)) : fh;
            catExtent = Math.Min(catExtent, rect.Height / 3);

            // group levels
            var levelSizes = new List<float>();
            foreach (var level in cat.Groups)
            {
                float size = fh + 4;
                if (horz)
                {
                    size = 0;
                    foreach (var grp in level)
                    {
                        size = Math.Max(size, g.MeasureString(grp.Name ?? string.Empty, font).Width + 8);
                    }
                    size = Math.Min(size, rect.Width / 4);
                }
                levelSizes.Add(size);
            }
            float groupsExtent = 0;
            foreach (var size in levelSizes)
            {
                groupsExtent += size;
            }

            // plot rectangle
            float left, right, top, bottom;
            if (!horz)
            {
                left = rect.Left + (val.Visible ? valW + 8 : 2);
                right = rect.Right - 8;
                top = rect.Top + fh / 2;
                bottom = rect.Bottom - (cat.Visible ? catExtent + 6 + groupsExtent : 2);
            }
            else
            {
                left = rect.Left + (cat.Visible ? catW + 8 + groupsExtent : 2);
                right = rect.Right - (val.Visible ? valW / 2 + 2 : 2);
                top = rect.Top + 4;
                bottom = rect.Bottom - (val.Visible ? fh + 6 : 2);
            }
            var plot = RectangleF.FromLTRB(left, top, right, bottom);
            if (plot.Width < 4 || plot.Height < 4)
            {
                return;
            }

            Func<double, float> catPos = x =>
            {
                double f = (x - cmin) / (cmax - cmin);
                if (cat.Reversed)
                {
                    f = 1 - f;
                }
                return horz ? (float)(plot.Bottom - f * plot.Height) : (float)(plot.Left + f * plot.Width);
            };
            Func<double, float> valPos = v =>
            {
                double f = (v - vmin) / (vmax - vmin);
                f = Math.Max(-10, Math.Min(10, f));
                return horz ? (float)(plot.Left + f * plot.Width) : (float)(plot.Bottom - f * plot.Height);
            };

            using (var textBrush = new SolidBrush(val.Fore))
            using (var catBrush = new SolidBrush(cat.Fore))
            using (var gridPen = new Pen(val.GridColor))
            using (var catGridPen = new Pen(cat.GridColor))
            using (var axisPen = new Pen(Color.FromArgb(160, m.Fore)))
            {
                // gridlines
                foreach (var t in ticks)
                {
                    float p = valPos(t.Key);
                    if (val.Grid)
                    {
                        if (horz)
                        {
                            g.DrawLine(gridPen, p, plot.Top, p, plot.Bottom);
                        }
                        else
                        {
                            g.DrawLine(gridPen, plot.Left, p, plot.Right, p);
                        }
                    }
                }
                if (cat.Grid)
                {
                    foreach (var label in labels)
                    {
                        float p = catPos(label.Key);
                        if (horz)
                        {
                            g.DrawLine(catGridPen, plot.Left, p, plot.Right, p);
                        }
                        else
                        {
                            g.DrawLine(catGridPen, p, plot.Top, p, plot.Bottom);
                        }
                    }
                }

                // series
                var clip = g.Clip;
                g.SetClip(RectangleF.Inflate(plot, 1, 1), CombineMode.Intersect);
                DrawSeries(g, m, horz, catPos, valPos, cmin, cmax);
                g.Clip = clip;

                // axis lines
                if (m.Boxed)
                {
                    g.DrawRectangle(axisPen, plot.X, plot.Y, plot.Width, plot.Height);
                }
                if (cat.Visible || val.Visible)
                {
                    g.DrawLine(axisPen, plot.Left, plot.Top, plot.Left, plot.Bottom);
                    g.DrawLine(axisPen, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                }

                // value labels
                if (val.Visible)
                {
                    using (var sf = new StringFormat { Alignment = horz ? StringAlignment.Center : StringAlignment.Far, LineAlignment = horz ? StringAlignment.Near : StringAlignment.Center })
                    {
                        float room = Math.Abs(valPos(vmin + step) - valPos(vmin));
                        float need = horz ? valW + 6 : fh;
                        int every = room > 0 ? Math.Max(1, (int)Math.Ceiling(need / room)) : 1;
                        for (int i = 0; i < ticks.Count; i += every)
                        {
                            var t = ticks[i];
                            float p = valPos(t.Key);
                            var pt = horz ? new PointF(p, plot.Bottom + 3) : new PointF(plot.Left - 4, p);
                            g.DrawString(t.Value, font, textBrush, pt, sf);
                        }
                    }
                }

                // category labels (skipping some when they would overlap)
                if (cat.Visible && labels.Count > 0)
                {
                    float unit = Math.Abs(catPos(1) - catPos(0));
                    float need = horz || rotated ? fh + 1 : catW + 6;
                    int skip = unit > 0 ? Math.Max(1, (int)Math.Ceiling(need / unit)) : 1;
                    using (var sf = new StringFormat { FormatFlags = StringFormatFlags.NoWrap, Trimming = StringTrimming.EllipsisCharacter })
                    {
                        for (int i = 0; i < labels.Count; i += skip)
                        {
                            var text = labels[i].Value ?? string.Empty;
                            float p = catPos(labels[i].Key);
                            if (horz)
                            {
                                sf.Alignment = StringAlignment.Far;
                                sf.LineAlignment = StringAlignment.Center;
                                g.DrawString(text, font, catBrush, new RectangleF(plot.Left - 4 - catW, p - fh, catW, fh * 2), sf);
                            }
                            else if (!rotated)
                            {
                                sf.Alignment = StringAlignment.Center;
                                sf.LineAlignment = StringAlignment.Near;
                                float w = Math.Max(unit * skip, 10);
                                g.DrawString(text, font, catBrush, new RectangleF(p - w / 2, plot.Bottom + 3, w, fh + 2), sf);
                            }
                            else
                            {
                                var st = g.Save();
                                g.TranslateTransform(p, plot.Bottom + 4);
                                g.RotateTransform(-(float)Math.Abs(cat.Angle));
                                sf.Alignment = StringAlignment.Far;
                                sf.LineAlignment = StringAlignment.Center;
                                g.DrawString(text, font, catBrush, new RectangleF(-catW - 2, -fh / 2, catW, fh), sf);
                                g.Restore(st);
                            }
                        }
                    }
                }

                // group levels
                if (cat.Visible)
                {
                    float offset = horz ? plot.Left - 8 - catW : plot.Bottom + 6 + catExtent;
                    using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
                    {
                        for (int l = 0; l < cat.Groups.Count; l++)
                        {
                            float size = levelSizes[l];
                            foreach (var grp in cat.Groups[l])
                            {
                                float a = catPos(grp.Start - 0.5), b = catPos(grp.End + 0.5);
                                float lo = Math.Min(a, b), hi = Math.Max(a, b);
                                RectangleF r = horz
                                    ? new RectangleF(offset - size, lo, size, hi - lo)
                                    : new RectangleF(lo, offset, hi - lo, size);
                                g.DrawString(grp.Name ?? string.Empty, font, catBrush, r, sf);
                                if (horz)
                                {
                                    g.DrawLine(axisPen, r.Left, lo, r.Right, lo);
                                    g.DrawLine(axisPen, r.Left, hi, r.Right, hi);
                                }
                                else
                                {
                                    g.DrawLine(axisPen, lo, r.Top, lo, r.Bottom);
                                    g.DrawLine(axisPen, hi, r.Top, hi, r.Bottom);
                                }
                            }
                            offset += horz ? -size : size;
                        }
                    }
                }
            }
        }

        static void DrawSeries(Graphics g, PlotModel m, bool horz, Func<double, float> catPos, Func<double, float> valPos, double cmin, double cmax)
        {
            var stackPos = new Dictionary<double, double>();
            var stackNeg = new Dictionary<double, double>();
            bool bars = m.Kind == PlotKind.Bar || m.Kind == PlotKind.Column;
            int n = Math.Max(1, m.Series.Count);
            float unit = Math.Abs(catPos(1) - catPos(0));
            float slot = unit * 0.8f;
            float width = m.Stacked ? slot : slot / n;
            Func<float, float, PointF> pt = (c, v) => horz ? new PointF(v, c) : new PointF(c, v);

            for (int si = 0; si < m.Series.Count; si++)
            {
                var s = m.Series[si];
                var color = m.GetColor(si);
                var segments = new List<List<PointF>>();
                var bases = new List<List<PointF>>();
                List<PointF> seg = null, segBase = null;
                using (var brush = new SolidBrush(color))
                using (var areaBrush = new SolidBrush(Color.FromArgb(170, color)))
                {
                    for (int i = 0; i < s.X.Count && i < s.Y.Count; i++)
                    {
                        double x = s.X[i], y = s.Y[i];
                        if (!IsValid(x) || !IsValid(y))
                        {
                            seg = null;
                            continue;
                        }
                        double y0 = 0;
                        if (m.Stacked)
                        {
                            var stack = y >= 0 || !bars ? stackPos : stackNeg;
                            stack.TryGetValue(x, out y0);
                            stack[x] = y0 + y;
                        }
                        double y1 = y0 + y;
                        float c = catPos(x);
                        if (bars)
                        {
                            if (x < cmin - 1 || x > cmax + 1)
                            {
                                continue;
                            }
                            float offset = m.Stacked ? -slot / 2 : -slot / 2 + si * width;
                            float a = valPos(y0), b = valPos(y1);
                            float lo = Math.Min(a, b), hi = Math.Max(a, b);
                            var r = horz
                                ? new RectangleF(lo, c + offset, hi - lo, Math.Max(width, 1))
                                : new RectangleF(c + offset, lo, Math.Max(width, 1), hi - lo);
                            g.FillRectangle(brush, r);
                            continue;
                        }
                        if (seg == null)
                        {
                            seg = new List<PointF>();
                            segBase = new List<PointF>();
                            segments.Add(seg);
                            bases.Add(segBase);
                        }
                        seg.Add(pt(c, valPos(y1)));
                        segBase.Add(pt(c, valPos(y0)));
                    }
                    if (bars)
                    {
                        continue;
                    }
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    using (var pen = new Pen(color, Math.Max(1f, s.StrokeWidth)))
                    {
                        for (int k = 0; k < segments.Count; k++)
                        {
                            var points = segments[k];
                            if (m.Kind == PlotKind.Area && points.Count > 1)
                            {
                                var poly = new List<PointF>(points);
                                var back = new List<PointF>(bases[k]);
                                back.Reverse();
                                poly.AddRange(back);
                                g.FillPolygon(areaBrush, poly.ToArray());
                            }
                            if ((m.Kind == PlotKind.Line || m.Kind == PlotKind.LineSymbols || m.Kind == PlotKind.Area) && points.Count > 1)
                            {
                                g.DrawLines(pen, points.ToArray());
                            }
                            if (m.Kind == PlotKind.LineSymbols || m.Kind == PlotKind.Scatter || points.Count == 1)
                            {
                                foreach (var p in points)
                                {
                                    g.FillEllipse(brush, p.X - 3.5f, p.Y - 3.5f, 7, 7);
                                }
                            }
                        }
                    }
                    g.SmoothingMode = SmoothingMode.Default;
                }
            }
        }
    }
}
