using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for EditCatControlC.xaml: the income (CategoryType 0) or expense (1)
    /// categories and subcategories of EditCatC.
    /// </summary>
    public partial class EditCatControlC : UserControl
    {
        public delegate void TabItemUpdateIncomeHandler(EditCatControlC sender);
        public event TabItemUpdateIncomeHandler TabItemUpdateIncomeFromCatControl;
        public delegate void TabItemUpdateExpenseHandler(EditCatControlC sender);
        public event TabItemUpdateExpenseHandler TabItemUpdateExpenseFromCatControl;

        // 0 - income, 1 - expense
        public byte CategoryType;

        // answer of DelTransListByCatSubCatC
        public static byte deleteCatSubcat = 0;
        public static string transferCategory = "";
        public static string transferSubCategory = "";

        public EditCatControlC()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            String localValue = "";
            if (MainWindow.Lang.TryGetValue("9903", out localValue)) { tblockCat.Text = localValue; }
            if (MainWindow.Lang.TryGetValue("9904", out localValue)) { tblockSubCat.Text = localValue; }
            if (MainWindow.Lang.TryGetValue("1004", out localValue)) { tblockAddCatBtn.Text = localValue; tblockAddSubCatBtn.Text = localValue; }
            if (MainWindow.Lang.TryGetValue("1005", out localValue)) { tblockDelCatBtn.Text = localValue; tblockDelSubCatBtn.Text = localValue; }

            LoadCat();
        }

        /// <summary>
        /// Lists the categories (Parent 0) of CategoryType without the transfer ones, and shows
        /// their count in the tab header of EditCatC.
        /// </summary>
        public void LoadCat()
        {
            lstbCat.Items.Clear();
            lstbSubCat.Items.Clear();
            foreach (TransCat cat in MainWindow.TransCategories)
            {
                if (cat.CategoryType == CategoryType && cat.Parent == 0 && cat.Number <= 10000)
                {
                    lstbCat.Items.Add(cat.Name);
                }
            }

            if (CategoryType == 0)
            {
                EditCatC.IncomeTransNumber = lstbCat.Items.Count;
                if (TabItemUpdateIncomeFromCatControl != null) { TabItemUpdateIncomeFromCatControl(this); }
            }
            else
            {
                EditCatC.ExpenseTransNumber = lstbCat.Items.Count;
                if (TabItemUpdateExpenseFromCatControl != null) { TabItemUpdateExpenseFromCatControl(this); }
            }
        }

        private void LoadSubCat()
        {
            lstbSubCat.Items.Clear();
            if (lstbCat.SelectedItem != null)
            {
                int parent = CatNumber(lstbCat.SelectedItem.ToString(), 0);
                foreach (TransCat cat in MainWindow.TransCategories)
                {
                    if (cat.Parent == parent)
                    {
                        lstbSubCat.Items.Add(cat.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Number of the category of CategoryType with this name and parent, or -1.
        /// </summary>
        private int CatNumber(string name, int parent)
        {
            foreach (TransCat cat in MainWindow.TransCategories)
            {
                if (cat.CategoryType == CategoryType && cat.Parent == parent && cat.Name == name)
                {
                    return cat.Number;
                }
            }
            return -1;
        }

        /// <summary>
        /// Shows a warning and returns false for an empty name or one that already exists under parent.
        /// </summary>
        private bool CheckName(string name, int parent)
        {
            string msg1 = "This category name is already exists.";
            string msg2 = "Warning";
            string msg3 = "You have to enter a category name.";
            string localValue = "";
            if (MainWindow.Lang.TryGetValue("1008", out localValue)) { msg1 = localValue; }
            if (MainWindow.Lang.TryGetValue("9800", out localValue)) { msg2 = localValue; }
            if (MainWindow.Lang.TryGetValue("1009", out localValue)) { msg3 = localValue; }

            if (string.IsNullOrWhiteSpace(name))
            {
                MessageBox.Show(msg3, msg2, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            if (CatNumber(name, parent) != -1)
            {
                MessageBox.Show(msg1, msg2, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            return true;
        }

        private void SetChanged()
        {
            MainWindow.NeedDocumentSave = true;
            MainWindow.IsCatChange = true;
            MainWindow.needUpdate = true;
        }

        /// <summary>
        /// Reloads both lists and selects the category (and subcategory) by name.
        /// </summary>
        private void Reload(string category, string subCategory)
        {
            LoadCat();
            lstbCat.SelectedItem = category;
            if (subCategory != "")
            {
                lstbSubCat.SelectedItem = subCategory;
            }
        }

        /// <summary>
        /// The same transaction with another category and subcategory; every other field is kept.
        /// </summary>
        private static Transact WithCategory(Transact t, string category, string subCategory)
        {
            return new Transact(t.IE, t.Name, t.Price, t.Date, category, subCategory, t.Account, t.Note, t.RTransNo, t.Remind,
                t.Payee, t.Spender, t.StrforBool, t.Tag1, t.Tag2, t.Tag3, t.AttachedFiles, t.Links);
        }

        private static Recurrence WithBTrans(Recurrence r, Transact btrans)
        {
            return new Recurrence(r.No, r.SDate, r.EDate, r.AllOccurrences, r.Occurrences, r.RPattern, r.TPattern, r.H, r.K, r.Szer,
                r.C, r.P, r.Szom, r.V, r.No2, r.Day, r.Month, btrans);
        }

        /// <summary>
        /// True when the transaction uses the category (catorSubcat 0) or its subcategory (1).
        /// </summary>
        private bool Uses(Transact t, string category, string subCategory, byte catorSubcat)
        {
            return t.IE == CategoryType && t.Category == category && (catorSubcat != 1 || t.SubCategory == subCategory);
        }

        /// <summary>
        /// Gives the transactions and recurrence templates that use the category (or subcategory) the new names.
        /// </summary>
        private void RenameInTransactions(string category, string subCategory, byte catorSubcat, string newCategory, string newSubCategory)
        {
            for (int i = 0; i < MainWindow.Transactions.Count; i++)
            {
                Transact t = MainWindow.Transactions[i];
                if (Uses(t, category, subCategory, catorSubcat))
                {
                    MainWindow.Transactions[i] = WithCategory(t, newCategory, catorSubcat == 1 ? newSubCategory : t.SubCategory);
                }
            }
            for (int i = 0; i < MainWindow.Recurrences.Count; i++)
            {
                Recurrence r = MainWindow.Recurrences[i];
                if (Uses(r.BTrans, category, subCategory, catorSubcat))
                {
                    MainWindow.Recurrences[i] = WithBTrans(r, WithCategory(r.BTrans, newCategory, catorSubcat == 1 ? newSubCategory : r.BTrans.SubCategory));
                }
            }
        }

        /// <summary>
        /// Returns true when the category (or subcategory) may be removed: no transaction uses it,
        /// or DelTransListByCatSubCatC was confirmed, and then its transactions and recurrence
        /// templates are moved to the chosen category or dropped.
        /// </summary>
        private bool PurgeTransListByDelCat(string category, string subCategory, byte catorSubcat)
        {
            if (!MainWindow.Transactions.Any(t => Uses(t, category, subCategory, catorSubcat)))
            {
                return true;
            }

            deleteCatSubcat = 0;
            DelTransListByCatSubCatC delWin = new DelTransListByCatSubCatC();
            double aDouble = 0;
            if (MainWindow.winSizes.TryGetValue(delWin.WinName + "W", out aDouble)) { delWin.Width = aDouble; }
            if (MainWindow.winSizes.TryGetValue(delWin.WinName + "H", out aDouble)) { delWin.Height = aDouble; }
            delWin.CategoryType = CategoryType;
            delWin.delCatSubCat = category;
            delWin.delSubCat = subCategory;
            delWin.CatorSubcat = catorSubcat;
            delWin.Owner = Window.GetWindow(this);
            delWin.ShowDialog();

            if (deleteCatSubcat != 1)
            {
                return false;
            }

            if (transferCategory == "")
            {
                // drop them
                foreach (Transact t in MainWindow.Transactions.Where(t => Uses(t, category, subCategory, catorSubcat)).ToList())
                {
                    MainWindow.Transactions.Remove(t);
                }
                foreach (Recurrence r in MainWindow.Recurrences.Where(r => Uses(r.BTrans, category, subCategory, catorSubcat)).ToList())
                {
                    MainWindow.Recurrences.Remove(r);
                }
            }
            else
            {
                // move them (a moved category's subcategory becomes transferSubCategory)
                for (int i = 0; i < MainWindow.Transactions.Count; i++)
                {
                    if (Uses(MainWindow.Transactions[i], category, subCategory, catorSubcat))
                    {
                        MainWindow.Transactions[i] = WithCategory(MainWindow.Transactions[i], transferCategory, transferSubCategory);
                    }
                }
                for (int i = 0; i < MainWindow.Recurrences.Count; i++)
                {
                    Recurrence r = MainWindow.Recurrences[i];
                    if (Uses(r.BTrans, category, subCategory, catorSubcat))
                    {
                        MainWindow.Recurrences[i] = WithBTrans(r, WithCategory(r.BTrans, transferCategory, transferSubCategory));
                    }
                }
            }
            return true;
        }

        private void lstbCat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstbCat.SelectedItem != null)
            {
                txtbCat.Text = lstbCat.SelectedItem.ToString();
            }
            txtbSubCat.Text = "";
            LoadSubCat();
        }

        private void lstbSubCat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstbSubCat.SelectedItem != null)
            {
                txtbSubCat.Text = lstbSubCat.SelectedItem.ToString();
            }
        }

        private void btnAddCat_Click(object sender, RoutedEventArgs e)
        {
            string name = txtbCat.Text;
            if (CheckName(name, 0))
            {
                MainWindow.TransCategories.Add(new TransCat(CategoryType, ImportWindowQIFC.NextFreeTransCatNumber(), 0, name));
                ImportWindowQIFC.SortingCategories();
                SetChanged();
                Reload(name, "");
            }
        }

        private void btnRenameCat_Click(object sender, RoutedEventArgs e)
        {
            if (lstbCat.SelectedItem != null)
            {
                string oldName = lstbCat.SelectedItem.ToString();
                string name = txtbCat.Text;
                if (name != oldName && CheckName(name, 0))
                {
                    int i = MainWindow.TransCategories.IndexOf(MainWindow.TransCategories.First(cat => cat.CategoryType == CategoryType && cat.Parent == 0 && cat.Name == oldName));
                    TransCat old = MainWindow.TransCategories[i];
                    MainWindow.TransCategories[i] = new TransCat(old.CategoryType, old.Number, old.Parent, name);
                    RenameInTransactions(oldName, "", 0, name, "");
                    ImportWindowQIFC.SortingCategories();
                    SetChanged();
                    Reload(name, "");
                }
            }
        }

        private void btnDelCat_Click(object sender, RoutedEventArgs e)
        {
            if (lstbCat.SelectedItem != null)
            {
                string name = lstbCat.SelectedItem.ToString();
                if (PurgeTransListByDelCat(name, "", 0))
                {
                    int number = CatNumber(name, 0);
                    foreach (TransCat cat in MainWindow.TransCategories.Where(cat => cat.Number == number || cat.Parent == number).ToList())
                    {
                        MainWindow.TransCategories.Remove(cat);
                    }
                    SetChanged();
                    txtbCat.Text = "";
                    LoadCat();
                }
            }
        }

        private void btnAddSubCat_Click(object sender, RoutedEventArgs e)
        {
            if (lstbCat.SelectedItem != null)
            {
                string category = lstbCat.SelectedItem.ToString();
                string name = txtbSubCat.Text;
                if (CheckName(name, CatNumber(category, 0)))
                {
                    MainWindow.TransCategories.Add(new TransCat(CategoryType, ImportWindowQIFC.NextFreeTransCatNumber(), CatNumber(category, 0), name));
                    ImportWindowQIFC.SortingCategories();
                    SetChanged();
                    Reload(category, name);
                }
            }
        }

        private void btnRenameSubCat_Click(object sender, RoutedEventArgs e)
        {
            if (lstbCat.SelectedItem != null && lstbSubCat.SelectedItem != null)
            {
                string category = lstbCat.SelectedItem.ToString();
                int parent = CatNumber(category, 0);
                string oldName = lstbSubCat.SelectedItem.ToString();
                string name = txtbSubCat.Text;
                if (name != oldName && CheckName(name, parent))
                {
                    int i = MainWindow.TransCategories.IndexOf(MainWindow.TransCategories.First(cat => cat.Parent == parent && cat.Name == oldName));
                    TransCat old = MainWindow.TransCategories[i];
                    MainWindow.TransCategories[i] = new TransCat(old.CategoryType, old.Number, old.Parent, name);
                    RenameInTransactions(category, oldName, 1, category, name);
                    ImportWindowQIFC.SortingCategories();
                    SetChanged();
                    Reload(category, name);
                }
            }
        }

        private void txtDelSubCat_Click(object sender, RoutedEventArgs e)
        {
            if (lstbCat.SelectedItem != null && lstbSubCat.SelectedItem != null)
            {
                string category = lstbCat.SelectedItem.ToString();
                string name = lstbSubCat.SelectedItem.ToString();
                if (PurgeTransListByDelCat(category, name, 1))
                {
                    int parent = CatNumber(category, 0);
                    MainWindow.TransCategories.Remove(MainWindow.TransCategories.First(cat => cat.Parent == parent && cat.Name == name));
                    SetChanged();
                    Reload(category, "");
                }
            }
        }

        private void txtbCat_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnAddCat_Click(this, null);
            }
        }

        private void txtbSubCat_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnAddSubCat_Click(this, null);
            }
        }
    }
}
