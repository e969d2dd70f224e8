/*
 * Code-behind for an icon control that only loads its XAML.
 */
using System.Windows.Controls;

namespace obbevan
{
    public partial class Rec_Trans_Up_Icon : UserControl
    {
        public Rec_Trans_Up_Icon() { InitializeComponent(); }
    }
}
