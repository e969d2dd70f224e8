/*
 * Code-behind for a gray bell icon that only loads its XAML.
 */
using System.Windows.Controls;

namespace obbevan
{
    public partial class RemindBellIconGray : UserControl
    {
        public RemindBellIconGray() { InitializeComponent(); }
    }
}
