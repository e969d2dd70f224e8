namespace obbevan
{
    using System.Windows;
    using System.Windows.Controls;
    
    
    public partial class RemindBellErrorGray : System.Windows.Controls.UserControl {
        
        public RemindBellErrorGray() {
            InitializeComponent();
        }
    }
}
