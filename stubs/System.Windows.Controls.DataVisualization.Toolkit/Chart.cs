// Small stand-in for the WPF Toolkit's data visualization class Chart, written for this project
// because no registry serves that toolkit. It draws its series itself in OnRender.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public class Chart : Control
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(Chart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty LegendStyleProperty = DependencyProperty.Register("LegendStyle", typeof(Style), typeof(Chart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        internal static readonly DependencyProperty OwnerChartProperty = DependencyProperty.RegisterAttached("OwnerChart", typeof(Chart), typeof(Chart));

        static readonly Brush[] Palette = { Brushes.SteelBlue, Brushes.IndianRed, Brushes.SeaGreen, Brushes.DarkOrange,
            Brushes.MediumPurple, Brushes.Goldenrod, Brushes.Teal, Brushes.SlateGray, Brushes.HotPink, Brushes.OliveDrab };

        readonly ObservableCollection<ISeries> _series = new ObservableCollection<ISeries>();
        readonly ObservableCollection<IAxis> _axes = new ObservableCollection<IAxis>();
        readonly List<INotifyCollectionChanged> _watched = new List<INotifyCollectionChanged>();
        readonly Legend _legend = new Legend();

        public Chart()
        {
            _series.CollectionChanged += OnPartsChanged;
            _axes.CollectionChanged += OnPartsChanged;
        }

        public Collection<ISeries> Series { get { return _series; } }
        public Collection<IAxis> Axes { get { return _axes; } }
        public object Title { get { return GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public Style LegendStyle { get { return (Style)GetValue(LegendStyleProperty); } set { SetValue(LegendStyleProperty, value); } }

        internal static DependencyProperty PartProperty(string name, Type type, Type owner, object defaultValue)
        {
            return DependencyProperty.Register(name, type, owner, new FrameworkPropertyMetadata(defaultValue, (d, e) => Refresh(d)));
        }

        internal static void Refresh(DependencyObject part)
        {
            var chart = part.GetValue(OwnerChartProperty) as Chart;
            if (chart != null) chart.InvalidateVisual();
        }

        void OnPartsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (var d in e.OldItems.OfType<DependencyObject>()) d.ClearValue(OwnerChartProperty);
            foreach (var d in ((IEnumerable)sender).OfType<DependencyObject>()) d.SetValue(OwnerChartProperty, this);
            InvalidateVisual();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) { InvalidateVisual(); }

        class SeriesData
        {
            public string Title;
            public Brush Brush;
            public bool Column, Pie, Dots = true, TextKeys;
            public List<KeyValuePair<string, double>> Points;
        }

        /// <summary>
        /// The toolkit's Chart sizes itself from its control template. This stub takes all the
        /// space it is offered, or 400 by 300 where the space is unbounded.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(double.IsInfinity(constraint.Width) ? 400 : constraint.Width,
                            double.IsInfinity(constraint.Height) ? 300 : constraint.Height);
        }

        protected override void OnRender(DrawingContext dc)
        {
            var size = RenderSize;
            dc.DrawRectangle(Background ?? Brushes.White, null, new Rect(size));
            var data = Collect();
            var area = new Rect(8, 8, Math.Max(0, size.Width - 16), Math.Max(0, size.Height - 16));
            if (Title != null)
            {
                var ft = Text(Title.ToString(), FontSize + 4, true);
                dc.DrawText(ft, new Point(Math.Max(0, (size.Width - ft.Width) / 2), area.Top));
                area = Shrink(area, ft.Height + 6, 0, 0, 0);
            }

            var pie = data.FirstOrDefault(s => s.Pie);
            bool pieOnly = pie != null && data.All(s => s.Pie);
            var legend = new List<KeyValuePair<string, Brush>>();
            if (pieOnly)
                for (int i = 0; i < pie.Points.Count; i++) legend.Add(new KeyValuePair<string, Brush>(pie.Points[i].Key, Palette[i % Palette.Length]));
            else
                legend.AddRange(data.Where(s => !s.Pie).Select(s => new KeyValuePair<string, Brush>(s.Title, s.Brush)));
            if (legend.Count > 0 && LegendVisible())
            {
                var texts = legend.Select(l => Text(l.Key, FontSize, false)).ToList();
                double w = texts.Max(t => t.Width) + 24, y = area.Top + 4;
                for (int i = 0; i < texts.Count; i++)
                {
                    dc.DrawRectangle(legend[i].Value, null, new Rect(area.Right - w + 6, y + (texts[i].Height - 10) / 2, 10, 10));
                    dc.DrawText(texts[i], new Point(area.Right - w + 20, y));
                    y += texts[i].Height + 4;
                }
                area = Shrink(area, 0, 0, w, 0);
            }

            if (pieOnly) DrawPie(dc, area, pie);
            else if (data.Count > 0) DrawCartesian(dc, area, data.Where(s => !s.Pie).ToList());
        }

        List<SeriesData> Collect()
        {
            var result = new List<SeriesData>();
            foreach (var w in _watched) w.CollectionChanged -= OnItemsChanged;
            _watched.Clear();
            foreach (var s in _series)
            {
                IEnumerable items; string ip, dp; Style style = null;
                var d = new SeriesData();
                var line = s as LineSeries; var col = s as ColumnSeries; var pie = s as PieSeries;
                // Only LineSeries, ColumnSeries and PieSeries are read. Any other series, such as
                // the toolkit's AreaSeries or BarSeries, is skipped and draws nothing in this
                // stub, while the toolkit draws it.
                if (line != null) { items = line.ItemsSource; ip = line.IndependentValuePath; dp = line.DependentValuePath; style = line.DataPointStyle; if (line.Title != null) d.Title = line.Title.ToString(); }
                else if (col != null) { items = col.ItemsSource; ip = col.IndependentValuePath; dp = col.DependentValuePath; style = col.DataPointStyle; d.Column = true; if (col.Title != null) d.Title = col.Title.ToString(); }
                else if (pie != null) { items = pie.ItemsSource; ip = pie.IndependentValuePath; dp = pie.DependentValuePath; d.Pie = true; }
                else continue;
                var incc = items as INotifyCollectionChanged;
                if (incc != null) { incc.CollectionChanged += OnItemsChanged; _watched.Add(incc); }
                object v;
                // From a DataPointStyle the stub reads only a Background setter, used as the
                // series colour, and a Template setter set to null, which hides a line's dots. The
                // toolkit applies the whole style to every data point.
                d.Brush = FindSetter(style, BackgroundProperty, out v) && v is Brush ? (Brush)v : Palette[result.Count % Palette.Length];
                d.Dots = !(FindSetter(style, TemplateProperty, out v) && v == null);
                d.Points = new List<KeyValuePair<string, double>>();
                if (items != null)
                    foreach (var item in items)
                    {
                        var iv = Resolve(item, ip);
                        d.TextKeys |= iv is string;
                        // Each independent value becomes a text category, placed in the order it
                        // first appears. Numeric or date values are therefore spaced evenly, not
                        // on a value scale as the toolkit's linear and date axes would place them.
                        d.Points.Add(new KeyValuePair<string, double>(Convert.ToString(iv, CultureInfo.CurrentCulture), ToDouble(Resolve(item, dp))));
                    }
                result.Add(d);
            }
            return result;
        }

        void DrawPie(DrawingContext dc, Rect area, SeriesData pie)
        {
            double total = pie.Points.Where(p => p.Value > 0).Sum(p => p.Value);
            double r = Math.Min(area.Width, area.Height) / 2 - 4;
            if (total <= 0 || r <= 0) return;
            var c = new Point(area.Left + area.Width / 2, area.Top + area.Height / 2);
            var pen = new Pen(Brushes.White, 1);
            double angle = -Math.PI / 2;
            for (int i = 0; i < pie.Points.Count; i++)
            {
                double v = pie.Points[i].Value;
                if (!(v > 0)) continue;
                double sweep = v / total * 2 * Math.PI;
                var brush = Palette[i % Palette.Length];
                if (sweep >= 2 * Math.PI - 1e-6) { dc.DrawEllipse(brush, pen, c, r, r); continue; }
                var g = new StreamGeometry();
                using (var ctx = g.Open())
                {
                    ctx.BeginFigure(c, true, true);
                    ctx.LineTo(new Point(c.X + r * Math.Cos(angle), c.Y + r * Math.Sin(angle)), true, false);
                    angle += sweep;
                    ctx.ArcTo(new Point(c.X + r * Math.Cos(angle), c.Y + r * Math.Sin(angle)), new Size(r, r), 0, sweep > Math.PI, SweepDirection.Clockwise, true, false);
                }
                g.Freeze();
                dc.DrawGeometry(brush, pen, g);
            }
        }

        void DrawCartesian(DrawingContext dc, Rect area, List<SeriesData> data)
        {
            // Only the LinearAxis entries of Axes are used, for range, grid lines, title,
            // visibility and label format. Other axis types are ignored here, while the toolkit
            // uses them.
            var yAxis = _axes.OfType<LinearAxis>().FirstOrDefault(a => a.Orientation != AxisOrientation.X);
            var xAxis = _axes.OfType<LinearAxis>().FirstOrDefault(a => a.Orientation == AxisOrientation.X);
            var cats = data.SelectMany(s => s.Points).Select(p => p.Key).Distinct().ToList();
            var values = data.SelectMany(s => s.Points).Select(p => p.Value).Where(v => !double.IsNaN(v)).ToList();
            double min = Math.Min(0, values.Count > 0 ? values.Min() : 0), max = Math.Max(0, values.Count > 0 ? values.Max() : 1);
            bool fixedMin = yAxis != null && yAxis.Minimum.HasValue, fixedMax = yAxis != null && yAxis.Maximum.HasValue;
            if (fixedMin) min = yAxis.Minimum.Value;
            if (fixedMax) max = yAxis.Maximum.Value;
            if (max <= min) max = min + 1;
            double raw = (max - min) / 5, mag = Math.Pow(10, Math.Floor(Math.Log10(raw))), n = raw / mag;
            double step = (n <= 1 ? 1 : n <= 2 ? 2 : n <= 5 ? 5 : 10) * mag;
            if (!fixedMin) min = Math.Floor(min / step) * step;
            if (!fixedMax) max = Math.Ceiling(max / step) * step;

            bool showY = yAxis == null || yAxis.Visibility == Visibility.Visible;
            bool showX = xAxis == null || xAxis.Visibility == Visibility.Visible || data.Any(s => s.TextKeys);
            object fmt;
            string format = yAxis != null && FindSetter(yAxis.AxisLabelStyle, AxisLabel.StringFormatProperty, out fmt) && fmt is string ? (string)fmt : "{0:#,##0.##}";
            var ticks = new List<double>();
            for (double t = Math.Ceiling(min / step) * step; t <= max + step * 1e-9; t += step) ticks.Add(t);
            var tickTexts = ticks.Select(t => Text(Format(format, t), FontSize, false)).ToList();
            double left = showY && tickTexts.Count > 0 ? tickTexts.Max(t => t.Width) + 6 : 0;
            FormattedText yTitle = showY && yAxis != null && yAxis.Title != null ? Text(yAxis.Title.ToString(), FontSize, true) : null;
            if (yTitle != null) left += yTitle.Height + 4;
            var labels = cats.Select(c => Text(c, FontSize, false)).ToList();
            var plot = Shrink(area, 6, left, 6, showX && labels.Count > 0 ? labels.Max(l => l.Height) + 6 : 4);
            if (plot.Width <= 0 || plot.Height <= 0) return;
            Func<double, double> Y = v => plot.Bottom - (v - min) / (max - min) * plot.Height;

            var axisPen = new Pen(Brushes.Gray, 1);
            var gridPen = new Pen(Brushes.LightGray, 0.5);
            for (int i = 0; i < ticks.Count && showY; i++)
            {
                double y = Y(ticks[i]);
                if (yAxis != null && yAxis.ShowGridLines) dc.DrawLine(gridPen, new Point(plot.Left, y), new Point(plot.Right, y));
                dc.DrawText(tickTexts[i], new Point(plot.Left - 4 - tickTexts[i].Width, y - tickTexts[i].Height / 2));
            }
            if (yTitle != null)
            {
                dc.PushTransform(new RotateTransform(-90, area.Left, plot.Top + plot.Height / 2));
                dc.DrawText(yTitle, new Point(area.Left - yTitle.Width / 2, plot.Top + plot.Height / 2));
                dc.Pop();
            }
            dc.DrawLine(axisPen, new Point(plot.Left, plot.Top), new Point(plot.Left, plot.Bottom));
            dc.DrawLine(axisPen, new Point(plot.Left, plot.Bottom), new Point(plot.Right, plot.Bottom));
            if (cats.Count == 0) return;

            double slot = plot.Width / cats.Count;
            if (showX)
            {
                int every = Math.Max(1, (int)Math.Ceiling((labels.Max(l => l.Width) + 8) / slot));
                for (int i = 0; i < labels.Count; i += every)
                    dc.DrawText(labels[i], new Point(plot.Left + (i + 0.5) * slot - labels[i].Width / 2, plot.Bottom + 3));
            }

            dc.PushClip(new RectangleGeometry(plot));
            var columns = data.Where(s => s.Column).ToList();
            double barW = slot * 0.8 / Math.Max(1, columns.Count);
            double zero = Y(Math.Max(min, Math.Min(max, 0)));
            for (int ci = 0; ci < columns.Count; ci++)
                foreach (var p in columns[ci].Points.Where(p => !double.IsNaN(p.Value)))
                {
                    double x = plot.Left + cats.IndexOf(p.Key) * slot + slot * 0.1 + ci * barW, y = Y(p.Value);
                    dc.DrawRectangle(columns[ci].Brush, null, new Rect(x, Math.Min(y, zero), barW, Math.Abs(zero - y)));
                }
            foreach (var s in data.Where(s => !s.Column))
            {
                var pts = s.Points.Where(p => !double.IsNaN(p.Value))
                    .Select(p => new Point(plot.Left + (cats.IndexOf(p.Key) + 0.5) * slot, Y(p.Value))).ToList();
                if (pts.Count == 0) continue;
                var g = new StreamGeometry();
                using (var ctx = g.Open())
                {
                    ctx.BeginFigure(pts[0], false, false);
                    ctx.PolyLineTo(pts.Skip(1).ToList(), true, true);
                }
                g.Freeze();
                dc.DrawGeometry(null, new Pen(s.Brush, 2), g);
                if (s.Dots) foreach (var pt in pts) dc.DrawEllipse(s.Brush, null, pt, 3, 3);
            }
            dc.Pop();
        }

        /// <summary>
        /// LegendStyle only decides, through its Visibility, Width and Height setters, whether the
        /// stub draws its own list of swatches at the right edge. The toolkit applies the style to
        /// a real Legend control.
        /// </summary>
        bool LegendVisible()
        {
            var style = LegendStyle;
            if (style != null && style.TargetType != null && !style.TargetType.IsAssignableFrom(typeof(Legend))) style = null;
            _legend.Style = style;
            return _legend.Visibility == Visibility.Visible && _legend.Width != 0 && _legend.Height != 0;
        }

        FormattedText Text(string s, double size, bool bold)
        {
            return new FormattedText(s ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, bold ? FontWeights.Bold : FontWeight, FontStretch),
                size, Foreground ?? Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        static Rect Shrink(Rect r, double top, double left, double right, double bottom)
        {
            return new Rect(r.Left + left, r.Top + top, Math.Max(0, r.Width - left - right), Math.Max(0, r.Height - top - bottom));
        }

        static string Format(string format, double v)
        {
            try { return string.Format(CultureInfo.CurrentCulture, format, v); }
            catch (FormatException) { return v.ToString(CultureInfo.CurrentCulture); }
        }

        static object Resolve(object item, string path)
        {
            if (string.IsNullOrEmpty(path)) return item;
            foreach (var part in path.Split('.'))
            {
                if (item == null) return null;
                var prop = item.GetType().GetProperty(part);
                item = prop == null ? null : prop.GetValue(item, null);
            }
            return item;
        }

        static double ToDouble(object v)
        {
            try { return v == null ? double.NaN : Convert.ToDouble(v, CultureInfo.CurrentCulture); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { return double.NaN; }
        }

        static bool FindSetter(Style style, DependencyProperty dp, out object value)
        {
            for (; style != null; style = style.BasedOn)
                foreach (var setter in style.Setters.OfType<Setter>())
                    if (setter.Property == dp) { value = setter.Value; return true; }
            value = null;
            return false;
        }
    }
}
