/*
 * WPF user control defined by its XAML; the constructor only loads that markup.
 */
namespace obbevan {
    
    
    /// <summary>
    /// Rec_Trans_Down_Icon
    /// </summary>
    public partial class Rec_Trans_Down_Icon : System.Windows.Controls.UserControl {
        
        public Rec_Trans_Down_Icon() {
            InitializeComponent();
        }
    }
}
