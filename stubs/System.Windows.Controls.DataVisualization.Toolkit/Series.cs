// Small stand-in for the WPF Toolkit's data visualization classes LineSeries, ColumnSeries and
// PieSeries (with ISeries), written for this project because no registry serves that toolkit.
using System.Collections;

namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>
    /// This interface is empty here, whereas the toolkit's ISeries exposes members such as
    /// LegendItems and SeriesHost.
    /// </summary>
    public interface ISeries
    {
    }

    public class LineSeries : Control, ISeries
    {
        public static readonly DependencyProperty TitleProperty = Chart.PartProperty("Title", typeof(object), typeof(LineSeries), null);
        public static readonly DependencyProperty ItemsSourceProperty = Chart.PartProperty("ItemsSource", typeof(IEnumerable), typeof(LineSeries), null);
        public static readonly DependencyProperty IndependentValuePathProperty = Chart.PartProperty("IndependentValuePath", typeof(string), typeof(LineSeries), null);
        public static readonly DependencyProperty DependentValuePathProperty = Chart.PartProperty("DependentValuePath", typeof(string), typeof(LineSeries), null);
        public static readonly DependencyProperty DataPointStyleProperty = Chart.PartProperty("DataPointStyle", typeof(Style), typeof(LineSeries), null);

        public object Title { get { return GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public string IndependentValuePath { get { return (string)GetValue(IndependentValuePathProperty); } set { SetValue(IndependentValuePathProperty, value); } }
        public string DependentValuePath { get { return (string)GetValue(DependentValuePathProperty); } set { SetValue(DependentValuePathProperty, value); } }
        public Style DataPointStyle { get { return (Style)GetValue(DataPointStyleProperty); } set { SetValue(DataPointStyleProperty, value); } }
    }

    public class ColumnSeries : Control, ISeries
    {
        public static readonly DependencyProperty TitleProperty = Chart.PartProperty("Title", typeof(object), typeof(ColumnSeries), null);
        public static readonly DependencyProperty ItemsSourceProperty = Chart.PartProperty("ItemsSource", typeof(IEnumerable), typeof(ColumnSeries), null);
        public static readonly DependencyProperty IndependentValuePathProperty = Chart.PartProperty("IndependentValuePath", typeof(string), typeof(ColumnSeries), null);
        public static readonly DependencyProperty DependentValuePathProperty = Chart.PartProperty("DependentValuePath", typeof(string), typeof(ColumnSeries), null);
        public static readonly DependencyProperty DataPointStyleProperty = Chart.PartProperty("DataPointStyle", typeof(Style), typeof(ColumnSeries), null);

        public object Title { get { return GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public string IndependentValuePath { get { return (string)GetValue(IndependentValuePathProperty); } set { SetValue(IndependentValuePathProperty, value); } }
        public string DependentValuePath { get { return (string)GetValue(DependentValuePathProperty); } set { SetValue(DependentValuePathProperty, value); } }
        public Style DataPointStyle { get { return (Style)GetValue(DataPointStyleProperty); } set { SetValue(DataPointStyleProperty, value); } }
    }

    /// <summary>
    /// Unlike the toolkit's PieSeries, which inherits Title and DataPointStyle from its series base
    /// classes, this stub declares neither property.
    /// </summary>
    public class PieSeries : Control, ISeries
    {
        public static readonly DependencyProperty ItemsSourceProperty = Chart.PartProperty("ItemsSource", typeof(IEnumerable), typeof(PieSeries), null);
        public static readonly DependencyProperty IndependentValuePathProperty = Chart.PartProperty("IndependentValuePath", typeof(string), typeof(PieSeries), null);
        public static readonly DependencyProperty DependentValuePathProperty = Chart.PartProperty("DependentValuePath", typeof(string), typeof(PieSeries), null);

        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public string IndependentValuePath { get { return (string)GetValue(IndependentValuePathProperty); } set { SetValue(IndependentValuePathProperty, value); } }
        public string DependentValuePath { get { return (string)GetValue(DependentValuePathProperty); } set { SetValue(DependentValuePathProperty, value); } }
    }
}
