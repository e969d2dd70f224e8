// Small stand-in for the WPF Toolkit's data visualization class Legend, written for this project
// because no registry serves that toolkit.
namespace System.Windows.Controls.DataVisualization
{
    public class Legend : HeaderedItemsControl
    {
    }
}
