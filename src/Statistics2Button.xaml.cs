/*
 * A clickable cell of a statistics grid that, on mouse release, opens a modal detail window for
 * its position. The row index selects an entry of Statistics2.Adatlista1, whose category,
 * subcategory and description fill the window's labels. Marker values such as "---income---" are
 * shown as localized "all" texts, with English defaults when MainWindow.Lang has no entry. The
 * column index selects a date interval from Statistics2.Intervals, or the whole span for the
 * column just past the last sum. Window size is restored from MainWindow.winSizes before showing.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for Statistics2Button.xaml
    /// </summary>
    public partial class Statistics2Button : UserControl
    {
        /// <summary>
        /// -1 marks the cell as not yet placed in the grid.
        /// </summary>
        private int columnIndex;

        /// <summary>
        /// The setter stores only a changed value and raises no notification, so the displayed cell
        /// does not react to it.
        /// </summary>
        public int ColumnIndex
        {
            get { return columnIndex; }
            set
            {
                if (columnIndex != value)
                { columnIndex = value; }
            }
        }

        private int rowIndex;

        public int RowIndex
        {
            get { return rowIndex; }
            set
            {
                if (rowIndex != value)
                { rowIndex = value; }
            }
        }

        /// <summary>
        /// Both indexes start at -1, so a click does nothing until the owner has set both.
        /// </summary>
        public Statistics2Button()
        {
            InitializeComponent();
            columnIndex = -1;
            rowIndex = -1;
        }

        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Fallback texts, kept whenever the matching Lang key is absent.
            string allIncCat1 = "All income categories";
            string allExpCat1 = "All expense categories";
            string all1 = "All";
            string noCategory1 = "[No category]";
            string noSubcategory1 = "[No subcategory]";

            string allIncCat = "";
            if (MainWindow.Lang.TryGetValue("0435", out allIncCat))
            { allIncCat1 = allIncCat; }

            string allExpCat = "";
            if (MainWindow.Lang.TryGetValue("0436", out allExpCat))
            { allExpCat1 = allExpCat; }

            string res;
            MainWindow.Lang.TryGetValue("0437", out res);

            string all;
            if (MainWindow.Lang.TryGetValue("0439", out all))
            { all1 = all; }

            string noCategory;
            MainWindow.Lang.TryGetValue("0438", out noCategory);

            string noCat;
            // The localized text is wrapped in brackets so it matches the bracketed form compared
            // against row values below.
            if (MainWindow.Lang.TryGetValue("0440", out noCat))
            { noCategory1 = "[" + noCat + "]"; }

            string noSubcat;
            if (MainWindow.Lang.TryGetValue("0441", out noSubcat))
            { noSubcategory1 = "[" + noSubcat + "]"; }

            // Unplaced cells are ignored; either index at -1 skips the whole window.
            if ((columnIndex != -1) && (rowIndex != -1))
            {
                Statistics2InfoC wnd = new Statistics2InfoC();

                double var = 0;
                // Width and height are stored under the window's WinName plus "W" or "H"; a
                // missing entry leaves the window's own size.
                if (MainWindow.winSizes.TryGetValue(wnd.WinName + "W", out var))
                { wnd.Width = var; }
                if (MainWindow.winSizes.TryGetValue(wnd.WinName + "H", out var))
                { wnd.Height = var; }

                // Row marker values are mapped to display texts; any other value is shown as it
                // stands.
                if (Statistics2.Adatlista1[rowIndex].Category == "---income---")
                { wnd.tblockCat = allIncCat1; }
                else if (Statistics2.Adatlista1[rowIndex].Category == "---expense---")
                { wnd.tblockCat = allExpCat1; }
                else if (Statistics2.Adatlista1[rowIndex].Category == "---balance---")
                { wnd.tblockCat = all1; }
                else
                { wnd.tblockCat = Statistics2.Adatlista1[rowIndex].Category; }

                // Every subcategory marker shows the "all" text, and the no-subcategory row shows
                // "-".
                if (Statistics2.Adatlista1[rowIndex].Subcategory == "---cat---")
                { wnd.tblockSubcat = all1; }
                else if (Statistics2.Adatlista1[rowIndex].Subcategory == "---income---")
                { wnd.tblockSubcat = all1; }
                else if (Statistics2.Adatlista1[rowIndex].Subcategory == "---expense---")
                { wnd.tblockSubcat = all1; }
                else if (Statistics2.Adatlista1[rowIndex].Subcategory == "---balance---")
                { wnd.tblockSubcat = all1; }
                else if (Statistics2.Adatlista1[rowIndex].Subcategory == noSubcategory1)
                { wnd.tblockSubcat = "-"; }
                else
                { wnd.tblockSubcat = Statistics2.Adatlista1[rowIndex].Subcategory; }

                // Each description marker shows the "all" text.
                if (Statistics2.Adatlista1[rowIndex].Description == "---cat---")
                { wnd.tblockName = all1; }
                else if (Statistics2.Adatlista1[rowIndex].Description == "---subcat---")
                { wnd.tblockName = all1; }
                else if (Statistics2.Adatlista1[rowIndex].Description == "---income---")
                { wnd.tblockName = all1; }
                else if (Statistics2.Adatlista1[rowIndex].Description == "---expense---")
                { wnd.tblockName = all1; }
                else if (Statistics2.Adatlista1[rowIndex].Description == "---balance---")
                { wnd.tblockName = all1; }
                else if (Statistics2.Adatlista1[rowIndex].Description == "---nocat---")
                { wnd.tblockName = all1; }
                else if (Statistics2.Adatlista1[rowIndex].Description == "---nosubcat---")
                { wnd.tblockName = all1; }
                else
                { wnd.tblockName = Statistics2.Adatlista1[rowIndex].Description; }

                // Runs after the chains above, so for the no-category row it overrides both
                // earlier label choices with "-".
                if (Statistics2.Adatlista1[rowIndex].Category == noCategory1)
                {
                    wnd.tblockCat = "-";
                    wnd.tblockSubcat = "-";
                }

                // A column index equal to the number of sums in the first Adatlista2 row means the
                // total column: if there are 12 sums, column 12 spans Intervals[0].Begin to
                // Intervals[11].End.
                if (columnIndex == Statistics2.Adatlista2[0].Sum.Count)
                {
                    wnd.tblockBegin = Statistics2.Intervals[0].Begin.ToShortDateString();
                    wnd.tblockEnd = Statistics2.Intervals[columnIndex - 1].End.ToShortDateString();
                    wnd.RowIndex = rowIndex;
                    wnd.Owner = Window.GetWindow(this);
                    // ShowDialog blocks here until the detail window is closed; its owner is the
                    // window hosting this control.
                    wnd.ShowDialog();
                }
                else
                {
                    // Ordinary columns use the single interval at the same index for both dates.
                    wnd.tblockBegin = Statistics2.Intervals[columnIndex].Begin.ToShortDateString();
                    wnd.tblockEnd = Statistics2.Intervals[columnIndex].End.ToShortDateString();
                    wnd.RowIndex = rowIndex;
                    wnd.Owner = Window.GetWindow(this);
                    wnd.ShowDialog();
                }
            }
        }
    }
}
