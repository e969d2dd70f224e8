/*
 * Edits the categories of one type in the shared MainWindow.TransCategories list. An entry with
 * Parent 0 is a category, and a subcategory points to its category by Number through Parent. Each
 * add, rename or delete changes the shared list, sets the change flags and reloads both list
 * boxes. Adds and renames also re-sort the list. Transactions and recurrence templates refer to
 * categories by name, so a rename rewrites them. A delete goes through PurgeTransListByDelCat,
 * whose dialog answers through the static deleteCatSubcat, transferCategory and
 * transferSubCategory fields. Limits refer to categories by number and are removed along with
 * them.
 */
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
        /// <summary>
        /// An income control raises this after each LoadCat, once IncomeTransNumber holds the new
        /// count, so EditCatC can update its tab header.
        /// </summary>
        public delegate void TabItemUpdateIncomeHandler(EditCatControlC sender);
        public event TabItemUpdateIncomeHandler TabItemUpdateIncomeFromCatControl;
        /// <summary>
        /// An expense control raises this in the same way after setting ExpenseTransNumber.
        /// </summary>
        public delegate void TabItemUpdateExpenseHandler(EditCatControlC sender);
        public event TabItemUpdateExpenseHandler TabItemUpdateExpenseFromCatControl;

        // 0 - income, 1 - expense
        public byte CategoryType;

        // answer of DelTransListByCatSubCatC
        public static byte deleteCatSubcat = 0;
        /// <summary>
        /// After a confirmed delete, an empty transferCategory means the affected transactions are
        /// dropped. Otherwise they move to this category and transferSubCategory.
        /// </summary>
        public static string transferCategory = "";
        public static string transferSubCategory = "";

        // The categories listed in lstbCat, in its order: a transfer category's entry carries a
        // suffix, so an entry's category is found by its index.
        private List<TransCat> listedCats = new List<TransCat>();

        public EditCatControlC()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Texts missing from the language table keep their XAML values.
            String localValue = "";
            if (MainWindow.Lang.TryGetValue("9903", out localValue)) { tblockCat.Text = localValue; }
            if (MainWindow.Lang.TryGetValue("9904", out localValue)) { tblockSubCat.Text = localValue; }
            if (MainWindow.Lang.TryGetValue("1004", out localValue)) { tblockAddCatBtn.Text = localValue; tblockAddSubCatBtn.Text = localValue; }
            if (MainWindow.Lang.TryGetValue("1005", out localValue)) { tblockDelCatBtn.Text = localValue; tblockDelSubCatBtn.Text = localValue; }
            if (MainWindow.Lang.TryGetValue("2330", out localValue)) { cboxTransfer.Content = localValue; }

            // LoadCat filters by CategoryType, so CategoryType has to be set before the control
            // loads.
            LoadCat();
        }

        /// <summary>
        /// Lists the categories (Parent 0) of CategoryType, transfer categories (numbered above
        /// 10000) with the " (Transfer)" suffix the other windows use, and shows their count in
        /// the tab header of EditCatC.
        /// </summary>
        public void LoadCat()
        {
            lstbCat.Items.Clear();
            lstbSubCat.Items.Clear();
            // listedCats is rebuilt in the same loop as lstbCat, so list-box index i always names
            // listedCats[i], which is what SelectedCat relies on.
            listedCats.Clear();
            foreach (TransCat cat in MainWindow.TransCategories)
            {
                if (cat.CategoryType == CategoryType && cat.Parent == 0)
                {
                    // Example: a category named Savings with Number 10001 is shown as "Savings
                    // (Transfer)", while its Name stays Savings.
                    lstbCat.Items.Add(cat.Number > 10000 ? cat.Name + " (Transfer)" : cat.Name);
                    listedCats.Add(cat);
                }
            }

            // Only CategoryType 0 counts as income here. Any other value updates the expense count
            // and raises the expense event.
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
                // Subcategories are matched by Parent alone, so the Number of the selected
                // category is the only link.
                int parent = SelectedCat().Number;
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
        /// The selected category of lstbCat, or null.
        /// </summary>
        private TransCat SelectedCat()
        {
            // Returns null when nothing is selected. Callers check lstbCat.SelectedItem first.
            return lstbCat.SelectedIndex == -1 ? null : listedCats[lstbCat.SelectedIndex];
        }

        /// <summary>
        /// The category and, for a transfer category, the other type's transfer category of the
        /// same name: a transfer pair is renamed and deleted together.
        /// </summary>
        private static List<TransCat> WithPair(TransCat category)
        {
            // A plain category matches only itself. For a transfer, e.g. income Savings 10001, the
            // top-level expense Savings numbered above 10000 matches too, giving a list of two.
            return MainWindow.TransCategories.Where(cat => cat == category || category.Number > 10000 && cat.Number > 10000
                && cat.Parent == 0 && cat.Name == category.Name && cat.CategoryType != category.CategoryType).ToList();
        }

        /// <summary>
        /// Removes the limits of removed categories; limits are matched by number, so a category
        /// given a freed number later would take the old limit over.
        /// </summary>
        private static void RemoveLimits(List<TransCat> removed)
        {
            // ToList collects the matches before anything is removed, so Limits is not changed
            // while the query is still reading it.
            foreach (Limit limit in MainWindow.Limits.Where(limit => removed.Any(cat => cat.Number == limit.CatNumber)).ToList())
            {
                MainWindow.Limits.Remove(limit);
            }
        }

        /// <summary>
        /// Lowest number above 10000 that no category uses; transfer categories are numbered there.
        /// </summary>
        private static int NextFreeTransferNumber()
        {
            // Example: with 10001 and 10002 in use, the loop returns 10003. Numbers freed by
            // deletes are used again.
            int number = 10001;
            while (MainWindow.TransCategories.Any(cat => cat.Number == number))
            {
                number++;
            }
            return number;
        }

        /// <summary>
        /// Number of the category of CategoryType with this name and parent, or -1.
        /// </summary>
        private int CatNumber(string name, int parent)
        {
            // The first match wins, and names are compared exactly, case included.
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
        /// Shows a warning and returns false for an empty name or one that already exists under
        /// parent, or for a transfer pair (bothTypes) as a category of either type.
        /// </summary>
        private bool CheckName(string name, int parent, bool bothTypes)
        {
            string msg1 = "This category name is already exists.";
            string msg2 = "Warning";
            string msg3 = "You have to enter a category name.";
            string localValue = "";
            if (MainWindow.Lang.TryGetValue("1008", out localValue)) { msg1 = localValue; }
            if (MainWindow.Lang.TryGetValue("9800", out localValue)) { msg2 = localValue; }
            if (MainWindow.Lang.TryGetValue("1009", out localValue)) { msg3 = localValue; }

            // A name made only of whitespace counts as empty.
            if (string.IsNullOrWhiteSpace(name))
            {
                MessageBox.Show(msg3, msg2, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            // A subcategory name is checked only under its own parent. A new transfer name is
            // blocked by any top-level name of either type, since both halves will carry it.
            if (CatNumber(name, parent) != -1 || bothTypes && MainWindow.TransCategories.Any(cat => cat.Parent == 0 && cat.Name == name))
            {
                MessageBox.Show(msg1, msg2, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            return true;
        }

        private void SetChanged()
        {
            // Marks the document unsaved and raises the category and update flags MainWindow
            // reads.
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
            // LoadCat cleared the selection, so it is restored by name. A name that is not found
            // gives index -1, which leaves nothing selected.
            lstbCat.SelectedIndex = listedCats.FindIndex(cat => cat.Name == category);
            if (subCategory != "")
            {
                // Selecting the category first fills lstbSubCat through lstbCat_SelectionChanged,
                // so the subcategory can then be selected by its text.
                lstbSubCat.SelectedItem = subCategory;
            }
        }

        /// <summary>
        /// The same transaction with another category and subcategory; every other field is kept.
        /// </summary>
        private static Transact WithCategory(Transact t, string category, string subCategory)
        {
            // Callers put the new Transact into the list slot of the old one.
            return new Transact(t.IE, t.Name, t.Price, t.Date, category, subCategory, t.Account, t.Note, t.RTransNo, t.Remind,
                t.Payee, t.Spender, t.StrforBool, t.Tag1, t.Tag2, t.Tag3, t.AttachedFiles, t.Links);
        }

        private static Recurrence WithBTrans(Recurrence r, Transact btrans)
        {
            // Copies every recurrence field and sets btrans as the template transaction.
            return new Recurrence(r.No, r.SDate, r.EDate, r.AllOccurrences, r.Occurrences, r.RPattern, r.TPattern, r.H, r.K, r.Szer,
                r.C, r.P, r.Szom, r.V, r.No2, r.Day, r.Month, btrans);
        }

        /// <summary>
        /// True when the transaction of type ie uses the category (catorSubcat 0) or its subcategory (1).
        /// </summary>
        private static bool Uses(Transact t, byte ie, string category, string subCategory, byte catorSubcat)
        {
            // With catorSubcat 0, any transaction of type ie in the category matches, whatever its
            // subcategory. With catorSubcat 1, the subcategory must match too.
            return t.IE == ie && t.Category == category && (catorSubcat != 1 || t.SubCategory == subCategory);
        }

        /// <summary>
        /// Gives the transactions and recurrence templates of type ie that use the category (or
        /// subcategory) the new names.
        /// </summary>
        private static void RenameInTransactions(byte ie, string category, string subCategory, byte catorSubcat, string newCategory, string newSubCategory)
        {
            // Entries are replaced by index, so each changed transaction keeps its position in the
            // list.
            for (int i = 0; i < MainWindow.Transactions.Count; i++)
            {
                Transact t = MainWindow.Transactions[i];
                if (Uses(t, ie, category, subCategory, catorSubcat))
                {
                    // A category rename (catorSubcat 0) keeps each transaction's own subcategory.
                    MainWindow.Transactions[i] = WithCategory(t, newCategory, catorSubcat == 1 ? newSubCategory : t.SubCategory);
                }
            }
            for (int i = 0; i < MainWindow.Recurrences.Count; i++)
            {
                Recurrence r = MainWindow.Recurrences[i];
                if (Uses(r.BTrans, ie, category, subCategory, catorSubcat))
                {
                    MainWindow.Recurrences[i] = WithBTrans(r, WithCategory(r.BTrans, newCategory, catorSubcat == 1 ? newSubCategory : r.BTrans.SubCategory));
                }
            }
        }

        /// <summary>
        /// Returns true when the category (or subcategory) of type ie may be removed: no transaction
        /// uses it, or DelTransListByCatSubCatC was confirmed, and then its transactions and
        /// recurrence templates are moved to the chosen category or dropped.
        /// </summary>
        private bool PurgeTransListByDelCat(byte ie, string category, string subCategory, byte catorSubcat)
        {
            // If no transaction uses it, the removal is allowed without asking.
            if (!MainWindow.Transactions.Any(t => Uses(t, ie, category, subCategory, catorSubcat)))
            {
                return true;
            }

            // The answer is reset before the dialog opens, so closing the dialog without
            // confirming counts as a refusal.
            deleteCatSubcat = 0;
            DelTransListByCatSubCatC delWin = new DelTransListByCatSubCatC();
            double aDouble = 0;
            // Reopens the dialog at the size stored under its WinName followed by W and H.
            if (MainWindow.winSizes.TryGetValue(delWin.WinName + "W", out aDouble)) { delWin.Width = aDouble; }
            if (MainWindow.winSizes.TryGetValue(delWin.WinName + "H", out aDouble)) { delWin.Height = aDouble; }
            delWin.CategoryType = ie;
            delWin.delCatSubCat = category;
            delWin.delSubCat = subCategory;
            delWin.CatorSubcat = catorSubcat;
            // ShowDialog blocks until the dialog closes. The static answer fields are read only
            // after that.
            delWin.Owner = Window.GetWindow(this);
            delWin.ShowDialog();

            if (deleteCatSubcat != 1)
            {
                return false;
            }

            // An empty target means the matching transactions and templates are removed outright.
            if (transferCategory == "")
            {
                // drop them
                foreach (Transact t in MainWindow.Transactions.Where(t => Uses(t, ie, category, subCategory, catorSubcat)).ToList())
                {
                    MainWindow.Transactions.Remove(t);
                }
                foreach (Recurrence r in MainWindow.Recurrences.Where(r => Uses(r.BTrans, ie, category, subCategory, catorSubcat)).ToList())
                {
                    MainWindow.Recurrences.Remove(r);
                }
            }
            else
            {
                // move them (a moved category's subcategory becomes transferSubCategory)
                for (int i = 0; i < MainWindow.Transactions.Count; i++)
                {
                    if (Uses(MainWindow.Transactions[i], ie, category, subCategory, catorSubcat))
                    {
                        // Example: deleting subcategory Rent of Housing with target Utilities and
                        // Water puts each Housing/Rent transaction under Utilities/Water.
                        MainWindow.Transactions[i] = WithCategory(MainWindow.Transactions[i], transferCategory, transferSubCategory);
                    }
                }
                for (int i = 0; i < MainWindow.Recurrences.Count; i++)
                {
                    Recurrence r = MainWindow.Recurrences[i];
                    if (Uses(r.BTrans, ie, category, subCategory, catorSubcat))
                    {
                        MainWindow.Recurrences[i] = WithBTrans(r, WithCategory(r.BTrans, transferCategory, transferSubCategory));
                    }
                }
            }
            // Moving or dropping is done, so the caller may now remove the category.
            return true;
        }

        private void lstbCat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstbCat.SelectedItem != null)
            {
                // The box gets the stored Name without the transfer suffix, so a rename starts
                // from the real name.
                txtbCat.Text = SelectedCat().Name;
            }
            // The subcategory box is cleared because its text belonged to the previous category.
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
            bool transfer = cboxTransfer.IsChecked == true;
            // The name is checked as typed. CheckName only trims it for the emptiness test.
            if (CheckName(name, 0, transfer))
            {
                if (transfer)
                {
                    // A transfer category is an income and an expense category of the name, so
                    // both entries of a transfer have one.
                    MainWindow.TransCategories.Add(new TransCat(0, NextFreeTransferNumber(), 0, name));
                    // The first Add runs before this call, so the expense half gets the next free
                    // number. With nothing above 10000 in use, income gets 10001 and expense
                    // 10002.
                    MainWindow.TransCategories.Add(new TransCat(1, NextFreeTransferNumber(), 0, name));
                }
                else
                {
                    MainWindow.TransCategories.Add(new TransCat(CategoryType, ImportWindowQIFC.NextFreeTransCatNumber(), 0, name));
                }
                ImportWindowQIFC.SortingCategories();
                SetChanged();
                // Selects the new category by name. For a transfer, that is this type's half.
                Reload(name, "");
            }
        }

        private void btnRenameCat_Click(object sender, RoutedEventArgs e)
        {
            if (lstbCat.SelectedItem != null)
            {
                TransCat selected = SelectedCat();
                string name = txtbCat.Text;
                // An unchanged name stops before CheckName, which would otherwise reject it as
                // already existing.
                if (name != selected.Name && CheckName(name, 0, selected.Number > 10000))
                {
                    foreach (TransCat old in WithPair(selected))
                    {
                        MainWindow.TransCategories[MainWindow.TransCategories.IndexOf(old)] = new TransCat(old.CategoryType, old.Number, old.Parent, name);
                        // old is the entry taken before replacement, so old.Name is still the
                        // previous name. Each half rewrites its own type's transactions.
                        RenameInTransactions(old.CategoryType, old.Name, "", 0, name, "");
                    }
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
                List<TransCat> deleted = WithPair(SelectedCat());
                // All stops at the first false, so when the first half is refused, the other half
                // is not asked about and no category is removed.
                if (deleted.All(del => PurgeTransListByDelCat(del.CategoryType, del.Name, "", 0)))
                {
                    // Removes each deleted category and every subcategory whose Parent is its
                    // number. Their limits go with them.
                    List<TransCat> removed = MainWindow.TransCategories.Where(cat => deleted.Any(del => cat.Number == del.Number || cat.Parent == del.Number)).ToList();
                    foreach (TransCat cat in removed)
                    {
                        MainWindow.TransCategories.Remove(cat);
                    }
                    RemoveLimits(removed);
                    SetChanged();
                    txtbCat.Text = "";
                    // LoadCat leaves nothing selected, so both lists show no selection after a
                    // delete.
                    LoadCat();
                }
            }
        }

        private void btnAddSubCat_Click(object sender, RoutedEventArgs e)
        {
            if (lstbCat.SelectedItem != null)
            {
                string category = SelectedCat().Name;
                string name = txtbSubCat.Text;
                // The name only has to be new among this category's subcategories.
                if (CheckName(name, SelectedCat().Number, false))
                {
                    // The subcategory takes this control's CategoryType. Under a transfer category
                    // it is added to this type's half only.
                    MainWindow.TransCategories.Add(new TransCat(CategoryType, ImportWindowQIFC.NextFreeTransCatNumber(), SelectedCat().Number, name));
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
                string category = SelectedCat().Name;
                int parent = SelectedCat().Number;
                string oldName = lstbSubCat.SelectedItem.ToString();
                string name = txtbSubCat.Text;
                if (name != oldName && CheckName(name, parent, false))
                {
                    // Looks up the entry by parent and old name, the same way LoadSubCat listed
                    // it, and replaces it at the same index.
                    int i = MainWindow.TransCategories.IndexOf(MainWindow.TransCategories.First(cat => cat.Parent == parent && cat.Name == oldName));
                    TransCat old = MainWindow.TransCategories[i];
                    MainWindow.TransCategories[i] = new TransCat(old.CategoryType, old.Number, old.Parent, name);
                    // Only transactions and templates under this category with the old subcategory
                    // are rewritten. The category name stays the same.
                    RenameInTransactions(CategoryType, category, oldName, 1, category, name);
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
                string category = SelectedCat().Name;
                string name = lstbSubCat.SelectedItem.ToString();
                // With catorSubcat 1, only this category's transactions that have this subcategory
                // are moved or dropped.
                if (PurgeTransListByDelCat(CategoryType, category, name, 1))
                {
                    int parent = SelectedCat().Number;
                    TransCat removed = MainWindow.TransCategories.First(cat => cat.Parent == parent && cat.Name == name);
                    MainWindow.TransCategories.Remove(removed);
                    // The one-entry list lets RemoveLimits drop the limits numbered like this
                    // subcategory.
                    RemoveLimits(new List<TransCat> { removed });
                    SetChanged();
                    Reload(category, "");
                }
            }
        }

        private void txtbCat_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return in the category box always adds and never renames. The handler does not
                // use its arguments, so null is passed.
                btnAddCat_Click(this, null);
            }
        }

        private void txtbSubCat_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return in the subcategory box adds under the selected category, and does nothing
                // when no category is selected.
                btnAddSubCat_Click(this, null);
            }
        }
    }
}
