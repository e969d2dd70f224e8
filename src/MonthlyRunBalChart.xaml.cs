/*
 * Code-behind for a user control whose layout comes from its XAML; the constructor only loads it,
 * and no imported charting type is referenced here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Controls.DataVisualization;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for MonthlyRunBalChart.xaml
    /// </summary>
    public partial class MonthlyRunBalChart : UserControl
    {
        public MonthlyRunBalChart()
        {
            InitializeComponent();
        }
    }
}
