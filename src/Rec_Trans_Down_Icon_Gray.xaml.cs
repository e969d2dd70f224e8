/*
 * WPF user control whose only behavior is loading the content declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace obbevan
{
    public partial class Rec_Trans_Down_Icon_Gray : UserControl
    {
        public Rec_Trans_Down_Icon_Gray()
        {
            // Builds the XAML-defined content; without it the control stays empty.
            this.InitializeComponent();
        }
    }
}
