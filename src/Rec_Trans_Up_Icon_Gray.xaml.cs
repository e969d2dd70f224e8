/*
 * Code-behind for a user control whose visual content comes from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace obbevan {
	public partial class Rec_Trans_Up_Icon_Gray : UserControl {
		public Rec_Trans_Up_Icon_Gray() {
			this.InitializeComponent();
		}
	}
}
