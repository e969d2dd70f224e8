/*
 * Window for viewing and editing a numeric limit per category, stored in the shared
 * MainWindow.Limits list. On load it builds localized list columns, then fills the list with each
 * top-level category of type 1 followed by its direct children, showing the stored limit or a "no
 * limit" text. CatNumberinList runs parallel to the list rows so a row index maps to a category
 * number. Save and Delete act on the last remembered row, edit MainWindow.Limits, raise three
 * MainWindow flags and rebuild the list. Closing in normal state records the window size in
 * MainWindow.winSizes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Controls.DataVisualization;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;
using System.ComponentModel;


namespace obbevan
{
    public partial class MonthlyLimitsC : Window
    {

        /// <summary>
        /// Prefix for the MainWindow.winSizes keys written on closing, giving "MonthlyLimitsCW" and
        /// "MonthlyLimitsCH".
        /// </summary>
        public string WinName = "MonthlyLimitsC";  
        /// <summary>
        /// Entry i holds the category number of list row i; it is cleared and refilled together
        /// with the list items so the two stay aligned.
        /// </summary>
        private List<int> CatNumberinList = new List<int>();
        /// <summary>
        /// Row index that Save and Delete act on, rather than the live SelectedIndex; -1 until a
        /// row has been recorded on load or when the list loses focus.
        /// </summary>
        private int saveSelectedRowInTheList = -1;

        public int PreselectCatNumber = -1;

        public MonthlyLimitsC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// SetLanguageText must run first: it assigns the GridView that LoadDataToListView casts
        /// lviewCatList.View to.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguageText();
            LoadDataToListView();
            if (lviewCatList.Items.Count != 0)
            {
                // Selecting row 0 fires SelectionChanged, which fills the limit box; copying the
                // index lets Save work before the list ever loses focus.
                lviewCatList.SelectedIndex = 0;
                saveSelectedRowInTheList = lviewCatList.SelectedIndex;
            }
        }
        /// <summary>
        /// Each text starts as an English default and is replaced only when MainWindow.Lang has the
        /// key.
        /// </summary>
        private void SetLanguageText()
        {
            string colHeader1 = "Category";
            string colHeader2 = "Subcategory";
            string colHeader3 = "Limit";

            
            string sCategory,sSubcategory, sLimits;
            if (MainWindow.Lang.TryGetValue("9903", out sCategory))
            {
                colHeader1 = sCategory;
            }
            if (MainWindow.Lang.TryGetValue("9904", out sSubcategory))
            {
                colHeader2 = sSubcategory;
            }
            if (MainWindow.Lang.TryGetValue("1601", out sLimits))
            {
                colHeader3 = sLimits;
            }

            // Width NaN makes each column size to its content.
            GridView myGridView2 = new GridView();
            myGridView2.AllowsColumnReorder = true;
            myGridView2.Columns.Add(new GridViewColumn
            {
                Header = colHeader1,
                DisplayMemberBinding = new Binding("Category"),
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Width = Double.NaN
            });
            myGridView2.Columns.Add(new GridViewColumn
            {
                Header = colHeader2,
                DisplayMemberBinding = new Binding("Subcategory"),
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Width = Double.NaN
            });
            // This column has no binding; LoadDataToListView later gives it a cell template,
            // finding it by its header text.
            myGridView2.Columns.Add(new GridViewColumn
            {
                Header = colHeader3,
                HeaderContainerStyle = (Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Width = Double.NaN
            });
            lviewCatList.View = myGridView2;

            string LimitsT;
            if (MainWindow.Lang.TryGetValue("1600", out LimitsT))
            {
                tblockWinTitle.Text = LimitsT;
            }
            // Key "1601" is shared by the column header and this label.
            if (MainWindow.Lang.TryGetValue("1601", out LimitsT))
            {
                tblockLim.Text = LimitsT;
            }
            if (MainWindow.Lang.TryGetValue("1602", out LimitsT))
            {
                tblockSaveBtn.Text = LimitsT;
            }
            if (MainWindow.Lang.TryGetValue("1603", out LimitsT))
            {
                tblockDelBtn.Text = LimitsT;
            }
            if (MainWindow.Lang.TryGetValue("0106", out LimitsT))
            {
                tblockCloseBtn.Text = LimitsT;
            }
        }

        /// <summary>
        /// Rebuilds rows and CatNumberinList from MainWindow.TransCategories and MainWindow.Limits,
        /// then tries to restore the previous selection.
        /// </summary>
        private void LoadDataToListView()
        {
            int selIndex = lviewCatList.SelectedIndex;

            string colTitle = "Limit";
            string noLim = "No limit defined";
            string tLimit,tNoLim;
            if (MainWindow.Lang.TryGetValue("1601", out tLimit))
            {
                colTitle = tLimit;
            }
            if (MainWindow.Lang.TryGetValue("0447", out tNoLim))
            {
                noLim = tNoLim;
            }

            lviewCatList.Items.Clear();
            CatNumberinList.Clear();
            GridView myGridView = (GridView)lviewCatList.View;
            foreach (GridViewColumn aColumn in myGridView.Columns)
            {
                // Matches the limit column by header text; colTitle is built from the same key
                // "1601" and default as the header in SetLanguageText.
                if (aColumn.Header == colTitle)
                {
                    aColumn.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_LimLim");
                }
                else
                {
                    // Setting a fixed width and then NaN again makes an auto-sized column
                    // re-measure for the new rows.
                    if (Double.IsNaN(aColumn.Width)) { aColumn.Width = aColumn.ActualWidth; }
                    aColumn.Width = Double.NaN;
                }
            }
            foreach (TransCat aCat in MainWindow.TransCategories)
            {
                // Only top-level categories of type 1 are listed; children are added right after
                // their parent, so only one level of nesting appears.
                if (aCat.Parent == 0 && aCat.CategoryType == 1)
                {
                    decimal b = 0;
                    // The first matching limit wins; with none, b stays 0 and the row shows the
                    // "no limit" text, the same as a stored zero.
                    foreach (Limit aLim in MainWindow.Limits)
                    {
                        if (aLim.CatNumber == aCat.Number)
                        {
                            b = aLim.Lim;
                            byte c = aLim.Currency;
                            break;
                        }
                    }
                    string a = "0";
                    if (b == 0)
                    {
                        a = noLim;
                    }
                    else
                    {
                        a = StringToCurrency(b);
                    }
                    // Anonymous rows are bound by property name; a parent row has no Subcategory,
                    // so that cell stays blank.
                    lviewCatList.Items.Add(new { Category = aCat.Name, Limit = a });
                    CatNumberinList.Add(aCat.Number);
                    foreach (TransCat bCat in MainWindow.TransCategories)
                    {
                        if (bCat.Parent == aCat.Number)
                        {
                            decimal d = 0;
                            foreach (Limit aLim in MainWindow.Limits)
                            {
                                if (aLim.CatNumber == bCat.Number)
                                {
                                    d = aLim.Lim;
                                    byte e = aLim.Currency;
                                    break;
                                }
                            }
                            string f = "0";
                            if (d == 0)
                            {
                                f = noLim;
                            }
                            else
                            {
                                f = StringToCurrency(d);
                            }
                            // Child rows repeat the parent name under Category.
                            lviewCatList.Items.Add(new { Category = aCat.Name, Subcategory = bCat.Name, Limit = f });
                            CatNumberinList.Add(bCat.Number);
                        }
                    }
                }
            }

            // selIndex was read before Items.Clear; it is restored only if still in range, e.g.
            // row 5 with now 3 rows gives no selection.
            if (lviewCatList.Items.Count > selIndex)
            {
                lviewCatList.SelectedIndex = selIndex;
            }
        }

        /// <summary>
        /// Formats with the decimal count and code of MainWindow.Currencies[0]; for example 1234.5
        /// with Dec 2 gives "1,234.50 " plus the code (separators follow the current culture). A
        /// Dec outside 0–4 returns an empty string.
        /// </summary>
        private string StringToCurrency(decimal sum)
        {
            string c = "";
            string currCode = "";
            // When the code is hidden, the trailing space is still appended.
            if (MainWindow.ShowCurrencyCode) { currCode = MainWindow.Currencies[0].Code; }
            switch (MainWindow.Currencies[0].Dec)
            {
                case 0:
                    c = sum.ToString("#,##0") + " " + currCode;
                    break;
                case 1:
                    c = sum.ToString("#,##0.0") + " " + currCode;
                    break;
                case 2:
                    c = sum.ToString("#,##0.00") + " " + currCode;
                    break;
                case 3:
                    c = sum.ToString("#,##0.000") + " " + currCode;
                    break;
                case 4:
                    c = sum.ToString("#,##0.0000") + " " + currCode;
                    break;
            }
            return c;
        }

        /// <summary>
        /// Shows the raw stored limit for the selected row, or "0" when none exists; with no
        /// selection, Save and Delete are disabled.
        /// </summary>
        private void lviewCatList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lviewCatList.SelectedIndex != -1)
            {
                btnSave.IsEnabled = true;
                btnDel.IsEnabled = true;
                bool defLimit = false;
                foreach (Limit aLim in MainWindow.Limits)
                {
                    if (aLim.CatNumber == CatNumberinList[lviewCatList.SelectedIndex])
                    {
                        tboxLimits.Text = aLim.Lim.ToString();
                        defLimit = true;
                        break;
                    }
                }
                if (!defLimit)
                {
                    tboxLimits.Text = "0";
                }
            }
            else
            {
                btnSave.IsEnabled = false;
                btnDel.IsEnabled = false;
            }
        }

        /// <summary>
        /// Validates the selection, the list, the remembered row and the text, then adds, replaces
        /// or removes the limit for the remembered row's category.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string errMessIncorrNum = "Incorrect number in 'Limit' field.";
            string errMess1 = "Please fill the 'Limit' field.";
            string errMess2 = "Please select a category or subcategory.";
            string errMess3 = "The list of category is empty. Please create a category first by clicking the Categories button on toolbar.";
            string warning = "Warning";
            string sErrMessIncorrNum, sErrMess1, sErrMess2, sErrMess3,sWarning;
            if (MainWindow.Lang.TryGetValue("1604", out sErrMessIncorrNum)) { errMessIncorrNum = sErrMessIncorrNum; }
            if (MainWindow.Lang.TryGetValue("1605", out sErrMess1)) { errMess1 = sErrMess1; }
            if (MainWindow.Lang.TryGetValue("1606", out sErrMess2)) { errMess2 = sErrMess2; }
            if (MainWindow.Lang.TryGetValue("1607", out sErrMess3)) { errMess3 = sErrMess3; }
            if (MainWindow.Lang.TryGetValue("9800", out sWarning)) { warning = sWarning; }

            // With no live selection, nothing happens and no message is shown.
            if (lviewCatList.SelectedIndex != -1)
            {
                if (lviewCatList.Items.Count != 0)
                {
                    if (saveSelectedRowInTheList != -1)
                    {
                        if (tboxLimits.Text != "")
                        {
                            decimal newLimit;
                            // Negative or unparsable input is rejected with a warning.
                            if (Decimal.TryParse(tboxLimits.Text, out newLimit) && newLimit >= 0)
                            {
                                // After the loop, n is the position of the first limit for that
                                // category when chLimit is true.
                                int n = -1;
                                bool chLimit = false;
                                foreach (Limit aLim in MainWindow.Limits)
                                {
                                    n++;
                                    if (aLim.CatNumber == CatNumberinList[saveSelectedRowInTheList])
                                    {
                                        chLimit = true;
                                        break;
                                    }
                                }
                                if (!chLimit)
                                {
                                    // Zero with no existing limit stores nothing.
                                    if (newLimit != 0)
                                    {
                                        MainWindow.Limits.Add(new Limit(CatNumberinList[saveSelectedRowInTheList], newLimit, 0));
                                        MainWindow.NeedDocumentSave = true;
                                        MainWindow.needUpdate = true;
                                        MainWindow.IsLimChange = true;
                                    }
                                }
                                else
                                {
                                    if (newLimit != 0)
                                    {
                                        // Removing and inserting at n keeps the replaced limit in
                                        // the same position of the list.
                                        MainWindow.Limits.RemoveAt(n);
                                        MainWindow.Limits.Insert(n, new Limit(CatNumberinList[saveSelectedRowInTheList], newLimit, 0));
                                        MainWindow.NeedDocumentSave = true;
                                        MainWindow.needUpdate = true;
                                        MainWindow.IsLimChange = true;
                                    }
                                    else
                                    {
                                        // И если 0, то удалим
                                        MainWindow.Limits.RemoveAt(n);
                                        MainWindow.NeedDocumentSave = true;
                                        MainWindow.needUpdate = true;
                                        MainWindow.IsLimChange = true;
                                    }
                                }
                                // Reloading shows the new value; the selection is restored by
                                // index.
                                LoadDataToListView();
                            }
                            else
                            {
                                MessageBox.Show(errMessIncorrNum, warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                        else
                        {
                            MessageBox.Show(errMess1, warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                    else
                    {
                        MessageBox.Show(errMess2, warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else
                {
                    MessageBox.Show(errMess3, warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Removes the first limit stored for the remembered row's category, if any, then rebuilds
        /// the list either way.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            int n = -1;
            bool delSmth = false;
            foreach (Limit aLim in MainWindow.Limits)
            {
                n++;
                if (aLim.CatNumber == CatNumberinList[saveSelectedRowInTheList])
                {
                    delSmth = true;
                    break;
                }
            }
            if (delSmth)
            {
                MainWindow.Limits.RemoveAt(n);
                MainWindow.NeedDocumentSave = true;
                MainWindow.needUpdate = true;
                MainWindow.IsLimChange = true;
            }
            LoadDataToListView();
        }

        /// <summary>
        /// Remembers the row when focus moves to the limit box or a button; a cleared selection
        /// keeps the last remembered row.
        /// </summary>
        private void lviewCatList_LostFocus(object sender, RoutedEventArgs e)
        {
            if (lviewCatList.SelectedIndex != -1) { saveSelectedRowInTheList = lviewCatList.SelectedIndex; }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Sizes are recorded only when neither maximized nor minimized.
            if (WindowState == WindowState.Normal)
            {
                // Removing both keys first means the Add calls never meet a key already present.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }

        /// <summary>
        /// tboxLimits has a pop-up state (IsOpen); Escape closes the window only while it is shut,
        /// and the four arithmetic keys open it with the current Value copied into DisplayText.
        /// </summary>
        private void tboxLimits_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter saves directly; the save handler does not read its arguments, so null is
                // passed.
                btnSave_Click(this, null);
            }
            if (!tboxLimits.IsOpen && e.Key == Key.Escape) { Close(); }

            if (!tboxLimits.IsOpen)
            {
                if (e.Key == Key.Multiply || e.Key == Key.Divide || e.Key == Key.Add || e.Key == Key.Subtract)
                {
                    tboxLimits.IsOpen = true;
                    tboxLimits.DisplayText = tboxLimits.Value.ToString();
                }
            }
        }

        /// <summary>
        /// SystemKey is set for keys pressed with Alt, so Alt+minus shrinks the window by a factor
        /// of 1.1, e.g. 550 wide becomes 500.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
    }
}
