// Small stand-in for the WPF Toolkit's data visualization classes DataPoint, LineDataPoint and
// ColumnDataPoint, written for this project because no registry serves that toolkit.
namespace System.Windows.Controls.DataVisualization.Charting
{
    public abstract class DataPoint : Control
    {
        public static readonly DependencyProperty DependentValueStringFormatProperty =
            DependencyProperty.Register("DependentValueStringFormat", typeof(string), typeof(DataPoint), new FrameworkPropertyMetadata(null));

        public string DependentValueStringFormat
        {
            get { return (string)GetValue(DependentValueStringFormatProperty); }
            set { SetValue(DependentValueStringFormatProperty, value); }
        }
    }

    public class LineDataPoint : DataPoint
    {
    }

    public class ColumnDataPoint : DataPoint
    {
    }
}
