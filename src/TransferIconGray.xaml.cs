/*
 * WPF user control that adds no logic beyond loading its XAML-declared content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace obbevan
{
    public partial class TransferIconGray : UserControl
    {
        public TransferIconGray()
        {
            // Loads the markup's visual tree; skipping this leaves nothing to render.
            this.InitializeComponent();
        }
    }
}
