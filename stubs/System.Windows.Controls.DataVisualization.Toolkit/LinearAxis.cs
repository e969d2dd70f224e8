// Small stand-in for the WPF Toolkit's data visualization class LinearAxis (with IAxis and
// AxisOrientation), written for this project because no registry serves that toolkit.
namespace System.Windows.Controls.DataVisualization.Charting
{
    public enum AxisOrientation { None, X, Y }

    /// <summary>
    /// This interface is empty here, whereas the toolkit's IAxis declares members such as
    /// Orientation and CanPlot.
    /// </summary>
    public interface IAxis
    {
    }

    public class LinearAxis : Control, IAxis
    {
        public static readonly DependencyProperty MinimumProperty = Chart.PartProperty("Minimum", typeof(double?), typeof(LinearAxis), null);
        public static readonly DependencyProperty MaximumProperty = Chart.PartProperty("Maximum", typeof(double?), typeof(LinearAxis), null);
        public static readonly DependencyProperty TitleProperty = Chart.PartProperty("Title", typeof(object), typeof(LinearAxis), null);
        public static readonly DependencyProperty AxisLabelStyleProperty = Chart.PartProperty("AxisLabelStyle", typeof(Style), typeof(LinearAxis), null);
        public static readonly DependencyProperty OrientationProperty = Chart.PartProperty("Orientation", typeof(AxisOrientation), typeof(LinearAxis), AxisOrientation.None);
        public static readonly DependencyProperty ShowGridLinesProperty = Chart.PartProperty("ShowGridLines", typeof(bool), typeof(LinearAxis), false);

        static LinearAxis()
        {
            VisibilityProperty.OverrideMetadata(typeof(LinearAxis),
                new FrameworkPropertyMetadata(Visibility.Visible, (d, e) => Chart.Refresh(d)));
        }

        public double? Minimum { get { return (double?)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double? Maximum { get { return (double?)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public object Title { get { return GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public Style AxisLabelStyle { get { return (Style)GetValue(AxisLabelStyleProperty); } set { SetValue(AxisLabelStyleProperty, value); } }
        public AxisOrientation Orientation { get { return (AxisOrientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
        public bool ShowGridLines { get { return (bool)GetValue(ShowGridLinesProperty); } set { SetValue(ShowGridLinesProperty, value); } }
    }
}
