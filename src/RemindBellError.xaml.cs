/*
 * WPF user control whose constructor just builds the visual tree declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace obbevan
{
    public partial class RemindBellError : UserControl
    {
        public RemindBellError()
        {
            InitializeComponent();
        }
    }
}
