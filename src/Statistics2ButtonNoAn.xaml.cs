using System.Windows.Controls;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for Statistics2ButtonNoAn.xaml: a statistics table cell that only shows
    /// its text (headings, row names, running balance), with no details dialog and no tooltip.
    /// </summary>
    public partial class Statistics2ButtonNoAn : UserControl
    {
        public int ColumnIndex = -1;

        public int RowIndex = -1;

        public Statistics2ButtonNoAn()
        {
            InitializeComponent();
        }
    }
}
