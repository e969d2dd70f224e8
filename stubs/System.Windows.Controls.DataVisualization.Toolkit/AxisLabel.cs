// Small stand-in for the WPF Toolkit's data visualization classes AxisLabel and NumericAxisLabel,
// written for this project because no registry serves that toolkit.
namespace System.Windows.Controls.DataVisualization.Charting
{
    public class AxisLabel : Control
    {
        public static readonly DependencyProperty StringFormatProperty =
            DependencyProperty.Register("StringFormat", typeof(string), typeof(AxisLabel), new FrameworkPropertyMetadata(null));

        public string StringFormat
        {
            get { return (string)GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }
    }

    public class NumericAxisLabel : AxisLabel
    {
    }
}
