// Small stand-in for the WPF Toolkit's data visualization type DateRange, written for this project
// because no registry serves that toolkit. The project only names it in a using alias.
namespace System.Windows.Controls.DataVisualization.Charting
{
    public struct DateRange
    {
    }
}
