using System.Windows;
using System.Windows.Controls;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for Statistics2ButtonNoAnLim.xaml: the name cell of an expense category or
    /// subcategory row in the statistics table. Its button (Tag = category number) opens the
    /// monthly limit of that category.
    /// </summary>
    public partial class Statistics2ButtonNoAnLim : UserControl
    {
        public int RowIndex = -1;

        public delegate void UndoUpdateLimHandler(Statistics2ButtonNoAnLim sender);
        public event UndoUpdateLimHandler UndoUpdateFromStatLim;
        public delegate void SaveAllDataToTempHandler(Statistics2ButtonNoAnLim sender);
        public event SaveAllDataToTempHandler SaveAllDataToTempFromStatLim;

        public Statistics2ButtonNoAnLim()
        {
            InitializeComponent();
        }

        /// <summary>
        /// As tbMonthlyLimits_Click: the data is saved to temp before the dialog opens, and an
        /// undo step is asked for only when the dialog changed a limit.
        /// </summary>
        private void btnImage_Click(object sender, RoutedEventArgs e)
        {
            if (SaveAllDataToTempFromStatLim != null)
            {
                SaveAllDataToTempFromStatLim(this);
            }
            MainWindow.IsLimChange = false;

            MonthlyLimitsStatC newWindow = new MonthlyLimitsStatC();
            newWindow.CatNumber = (int)btnImage.Tag;

            double h;
            if (MainWindow.winSizes.TryGetValue(newWindow.WinName + "W", out h))
            {
                newWindow.Width = h;
            }

            if (MainWindow.winSizes.TryGetValue(newWindow.WinName + "H", out h))
            {
                newWindow.Height = h;
            }

            newWindow.Owner = Window.GetWindow(this);
            newWindow.ShowDialog();

            if (MainWindow.IsLimChange)
            {
                if (UndoUpdateFromStatLim != null)
                {
                    UndoUpdateFromStatLim(this);
                }
            }
        }
    }
}
