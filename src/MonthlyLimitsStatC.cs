/*
 * A dialog that shows, sets and removes the monthly limit for one category, keyed by CatNumber, in
 * the shared MainWindow.Limits list. On load it fills its labels from MainWindow.Lang, builds a
 * title naming the category and its parent, and shows the stored limit or 0. Saving checks the
 * text and then appends, replaces or removes the matching Limit, raising MainWindow's save and
 * change flags. CatNumber must be set before the window loads, because every lookup matches on it.
 * Closing in the normal window state stores the window size in MainWindow.winSizes.
 */
namespace obbevan
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class MonthlyLimitsStatC : Window
    {
        /// <summary>
        /// Matched against Limit.CatNumber when reading or writing limits, and against
        /// TransCat.Number when building the title.
        /// </summary>
        public int CatNumber;
        private string CategoryName;
        private string SubcategoryName;
        /// <summary>
        /// Prefix for the size keys written on close, giving "MonthlyLimitsStatCW" and
        /// "MonthlyLimitsStatCH".
        /// </summary>
        public string WinName = "MonthlyLimitsStatC";

        public MonthlyLimitsStatC()
        {
            this.InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // After the loop, index is the position of the first Limit for this category. The flag
            // is needed because without a match index would point at the last element.
            int index = -1;
            bool flag = false;
            foreach (Limit local1 in MainWindow.Limits)
            {
                index++;
                if (local1.CatNumber == this.CatNumber)
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
            {
                // Removes only the first match and resets the box to "0", the same text
                // LoadLimValue shows when no limit exists.
                MainWindow.Limits.RemoveAt(index);
                this.tboxLimits.Text = "0";
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsLimChange = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string str = "Incorrect number in 'Limit' field.";
            string str2 = "Warning";
            string resource = "";
            string str4 = "";
            string str5 = "";
            // Localized text replaces the English defaults only when its key is found.
            if (MainWindow.Lang.TryGetValue("1604", out resource))
            {
                str = resource;
            }
            MainWindow.Lang.TryGetValue("1605", out str4);
            if (MainWindow.Lang.TryGetValue("9800", out str5))
            {
                str2 = str5;
            }
            if (this.tboxLimits.Text != "")
            {
                decimal num;
                // Uses the current culture. "12.50" passes, while "-5" or "abc" fall through to
                // the warning.
                if (decimal.TryParse(this.tboxLimits.Text, out num) && (num >= 0M))
                {
                    int index = -1;
                    bool flag = false;
                    foreach (Limit local1 in MainWindow.Limits)
                    {
                        index++;
                        if (local1.CatNumber == this.CatNumber)
                        {
                            flag = true;
                            break;
                        }
                    }
                    // Three outcomes follow. With no existing limit, a nonzero value is appended.
                    // With an existing limit, a nonzero value replaces it and zero deletes it.
                    // Zero with no existing limit changes nothing.
                    if (!flag)
                    {
                        if (num != 0M)
                        {
                            MainWindow.Limits.Add(new Limit(this.CatNumber, num, 0));
                            MainWindow.NeedDocumentSave = true;
                            MainWindow.needUpdate = true;
                            MainWindow.IsLimChange = true;
                        }
                    }
                    else if (num != 0M)
                    {
                        MainWindow.Limits.RemoveAt(index);
                        // Inserting at the removed index keeps the entry in the same position in
                        // the list.
                        MainWindow.Limits.Insert(index, new Limit(this.CatNumber, num, 0));
                        MainWindow.NeedDocumentSave = true;
                        MainWindow.IsLimChange = true;
                    }
                    else
                    {
                        MainWindow.Limits.RemoveAt(index);
                        MainWindow.NeedDocumentSave = true;
                        MainWindow.IsLimChange = true;
                    }
                }
                else
                {
                    MessageBox.Show(str, str2, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            else
            {
                // Empty text gets the same warning as unparseable or negative input.
                MessageBox.Show(str, str2, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Maximized or minimized sizes are not stored. Removing both keys first clears any
            // earlier entry, so Add stores the current size.
            if (this.WindowState == WindowState.Normal)
            {
                MainWindow.winSizes.Remove(this.WinName + "W");
                MainWindow.winSizes.Remove(this.WinName + "H");
                MainWindow.winSizes.Add(this.WinName + "W", base.ActualWidth);
                MainWindow.winSizes.Add(this.WinName + "H", base.ActualHeight);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // SetWindowTitle must run after SetLanguageText. It may replace the title set from key
            // 1600 and then appends the category names.
            this.SetLanguageText();
            this.SetWindowTitle();
            this.LoadLimValue();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                base.Close();
            }
        }

        private void LoadLimValue()
        {
            // Shows "0" when no limit matches. If several match, the last one is shown, while save
            // and delete act on the first.
            this.tboxLimits.Text = "0";
            foreach (Limit local1 in MainWindow.Limits)
            {
                if (local1.CatNumber == this.CatNumber)
                {
                    this.tboxLimits.Text = local1.Lim.ToString();
                }
            }
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            base.DragMove();
        }

        private void SetLanguageText()
        {
            string str = "";
            if (MainWindow.Lang.TryGetValue("1600", out str))
            {
                this.tblockWinTitle.Text = str;
            }
            if (MainWindow.Lang.TryGetValue("1601", out str))
            {
                this.tblockLim.Text = str;
            }
            if (MainWindow.Lang.TryGetValue("1602", out str))
            {
                this.tblockSaveBtn.Text = str;
            }
            if (MainWindow.Lang.TryGetValue("1603", out str))
            {
                this.tblockDelBtn.Text = str;
            }
            if (MainWindow.Lang.TryGetValue("0106", out str))
            {
                this.tblockCloseBtn.Text = str;
            }
        }

        private void SetWindowTitle()
        {
            string str = "Category";
            string str2 = "Subcategory";
            string resource = "";
            string str4 = "";
            string str5 = "";
            if (MainWindow.Lang.TryGetValue("9903", out resource))
            {
                str = resource;
            }
            if (MainWindow.Lang.TryGetValue("9904", out str4))
            {
                str2 = str4;
            }
            if (MainWindow.Lang.TryGetValue("0448", out str5))
            {
                this.tblockWinTitle.Text = str5;
            }
            // A top-level category (Parent 0) shows its own name with "-" as the subcategory. For
            // example, Number 7 with Parent 3 shows category 3's name as the category and category
            // 7's name as the subcategory. With no match, both names stay null and print as empty.
            foreach (TransCat cat in MainWindow.TransCategories)
            {
                if (cat.Number == this.CatNumber)
                {
                    if (cat.Parent == 0)
                    {
                        this.CategoryName = cat.Name;
                        this.SubcategoryName = "-";
                        break;
                    }
                    foreach (TransCat cat2 in MainWindow.TransCategories)
                    {
                        if (cat2.Number == cat.Parent)
                        {
                            this.CategoryName = cat2.Name;
                            break;
                        }
                    }
                    this.SubcategoryName = cat.Name;
                    break;
                }
            }
            TextBlock tblockWinTitle = this.tblockWinTitle;
            // The result reads like "<title>:    Category: Food   Subcategory: -".
            tblockWinTitle.Text = tblockWinTitle.Text + ":    " + str + ": " + this.CategoryName + "   " + str2 + ": " + this.SubcategoryName;
        }

        private void tboxLimits_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // These keys are handled only while the box's IsOpen is false. Return saves, Escape
            // closes, and an arithmetic key opens the box with DisplayText seeded from its current
            // Value.
            if (!this.tboxLimits.IsOpen && (e.Key == Key.Return))
            {
                // btnSave_Click does not read its arguments, so passing null is fine.
                this.btnSave_Click(this, null);
            }
            if (!this.tboxLimits.IsOpen && (e.Key == Key.Escape))
            {
                base.Close();
            }
            if (!this.tboxLimits.IsOpen && ((((e.Key == Key.Multiply) || (e.Key == Key.Divide)) || (e.Key == Key.Add)) || (e.Key == Key.Subtract)))
            {
                this.tboxLimits.IsOpen = true;
                this.tboxLimits.DisplayText = this.tboxLimits.Value.ToString();
            }
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }
    }
}
