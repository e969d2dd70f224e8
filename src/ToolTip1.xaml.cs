using System.Windows.Controls;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for ToolTip1.xaml: the limit chart shown as the tooltip of a statistics
    /// cell. Statistics2 sets the bar widths (green part spent within the limit, red part over it,
    /// 196 px in all) and the texts.
    /// </summary>
    public partial class ToolTip1 : UserControl
    {
        public ToolTip1()
        {
            InitializeComponent();
        }
    }
}
