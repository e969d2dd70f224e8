/*
 * Shows the events whose category is about to be deleted and lets the user confirm the delete,
 * optionally moving those events to another category. The caller sets delEvent before the window
 * loads. The load handler then builds the priority names, a localized GridView, the matching event
 * rows and the transfer choices. The user's choice goes back through EditCatC.deleteEvent and
 * EditCatC.transferCategory, and the window size is written to MainWindow.winSizes on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for DelTransEventByCatC.xaml
    /// </summary>
    public partial class DelTransEventByCatC : Window
    {
        public string WinName = "DelTransEventByCatC";
        /// <summary>
        /// Maps an Event.Priority number to its display text by index, so Priority 2 shows
        /// "Medium". A priority outside 0 to 3 has no entry, and indexing it throws.
        /// </summary>
        private List<string> PriorityList = new List<string>(); // additional list for the value of Event.Priority
        
        private int parentNumber = 0;
        /// <summary>
        /// Name of the category being deleted. It must be set before the window loads, because both
        /// the rows and the transfer choices are filtered against it.
        /// </summary>
        public string delEvent = "";
        public string delSubCat = "";

        public DelTransEventByCatC()
        {
            InitializeComponent();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // The order matters: LoadTransactionsToList indexes PriorityList and casts the
            // GridView that SetLanguageText creates, so both must run before it.
            FillPriorityList();
            SetLanguageText();
            LoadTransactionsToList();
            LoadCategoriesToCboxList();
        }

        private void FillPriorityList()
        {
            string txt_Low = "Low";
            string txt_Medium = "Medium";
            string txt_High = "High";
            // Clearing first keeps exactly four entries even if this runs again, so each index
            // stays equal to its priority value.
            PriorityList.Clear();
            PriorityList.Add("");       // priority == 0
            PriorityList.Add(txt_Low);
            PriorityList.Add(txt_Medium);
            PriorityList.Add(txt_High);
        }

        /// <summary>
        /// Each text keeps its English default unless MainWindow.Lang holds a translation for its
        /// key, because TryGetValue only overwrites the default when the key is found.
        /// </summary>
        private void SetLanguageText()
        {
            // default values
            string txt_Category = "Subject";
            string txt_Date = "Date/Time";
            string txt_Subcategory = "Category";
            string txt_Description = "Priority";
            string txt_Amount = "Where";
            string txt_Intransfer = "Notes";
            string tmpLang1 = "";
            string tmpLang2 = "";
            string tmpLang3 = "";
            string tmpLang4 = "";
            string tmpLang5 = "";
            string tmpLang6 = "";
            if (MainWindow.Lang.TryGetValue("9916", out tmpLang1)) txt_Category = tmpLang1;
            if (MainWindow.Lang.TryGetValue("9922", out tmpLang2)) txt_Date = tmpLang2;
            if (MainWindow.Lang.TryGetValue("9903", out tmpLang3)) txt_Subcategory = tmpLang3;
            if (MainWindow.Lang.TryGetValue("9917", out tmpLang4)) txt_Description = tmpLang4;
            if (MainWindow.Lang.TryGetValue("9918", out tmpLang5)) txt_Amount = tmpLang5;
            if (MainWindow.Lang.TryGetValue("9907", out tmpLang6)) txt_Intransfer = tmpLang6;

            // set column headers with their automatic sizing
            System.Windows.Controls.GridView gridView = new System.Windows.Controls.GridView();
            gridView.AllowsColumnReorder = true;
            // The "#" column has no DisplayMemberBinding, so its cells show whatever the template
            // that LoadTransactionsToList assigns renders. A Width of NaN makes a WPF column size
            // itself to its content.
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn
            {
                HeaderContainerStyle = (System.Windows.Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                Header = "#",          //"#"
                Width = Double.NaN
            });
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn
            {
                HeaderContainerStyle = (System.Windows.Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Subject"),
                Header = txt_Category,        //"Subject"
                Width = Double.NaN
            });
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn
            {
                HeaderContainerStyle = (System.Windows.Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Date"),
                Header = txt_Date,        //"Date/Time"
                Width = Double.NaN
            });
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn
            {
                HeaderContainerStyle = (System.Windows.Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Category"),
                Header = txt_Subcategory,        //"Category"
                Width = Double.NaN
            });
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn
            {
                HeaderContainerStyle = (System.Windows.Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Priority"),
                Header = txt_Description,        //"Priority"
                Width = Double.NaN
            });
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn
            {
                HeaderContainerStyle = (System.Windows.Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Where"),
                Header = txt_Amount,        //"Where"
                Width = Double.NaN
            });
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn
            {
                HeaderContainerStyle = (System.Windows.Style)this.FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new System.Windows.Data.Binding("Note"),
                Header = txt_Intransfer,        //"Notes"
                Width = Double.NaN
            });
            // Replacing the view discards any columns defined in XAML. LoadTransactionsToList
            // later casts this View back to GridView.
            lviewTransactions.View = gridView;

            // other language texts
            string tmpLang = "";
            if (MainWindow.Lang.TryGetValue("1507", out tmpLang)) tblockWinTitle.Text = tmpLang;            // "Delete category"
            if (MainWindow.Lang.TryGetValue("9800", out tmpLang)) tblockWarning.Text = tmpLang;             // "Important Notice!"
            if (MainWindow.Lang.TryGetValue("1508", out tmpLang)) tblockWarningText.Text = tmpLang;         // "The category is used in transaction(s). Please, choose 'Delete' option to delete the category or category and all transactions. Alternatively, you can delete transactions with their own Delete transactions function."
            if (MainWindow.Lang.TryGetValue("2321", out tmpLang)) tblockTransList.Text = tmpLang;           // "List of transaction(s) found in this category"
            if (MainWindow.Lang.TryGetValue("1404", out tmpLang)) tblockTransOpt.Text = tmpLang;            // "Transaction option"
            if (MainWindow.Lang.TryGetValue("1405", out tmpLang)) tblockTransTo.Text = tmpLang;             // "transfer category to:"
            if (MainWindow.Lang.TryGetValue("9903", out tmpLang)) tblockCat.Text = tmpLang;                 // "Category:"
            
            if (MainWindow.Lang.TryGetValue("1506", out tmpLang)) tblockDelCat.Text = tmpLang;              // "Delete event"
            if (MainWindow.Lang.TryGetValue("1506", out tmpLang)) tblockDelCatBtn.Text = tmpLang;           // "Delete"
            if (MainWindow.Lang.TryGetValue("0104", out tmpLang)) tblockCancelBtn.Text = tmpLang;           // "Cancel"
        }

        /// <summary>
        /// Numbers the matching events from 1 in the order of MainWindow.Events. Each one becomes
        /// an anonymous row whose property names match the column bindings.
        /// </summary>
        private void LoadTransactionsToList()
        {
            int index = 0;
            lviewTransactions.Items.Clear();
            System.Windows.Controls.GridView gridView = (System.Windows.Controls.GridView)lviewTransactions.View;
            foreach (var column in gridView.Columns)
            {
                // The "#" header is a literal, not a translation, so this comparison finds the
                // number column in any language.
                if ((string)column.Header == "#")
                {
                    column.CellTemplate = (System.Windows.DataTemplate)this.FindResource("RightAlignTemplate_DelAccNo");
                }
                else
                {
                    // Pinning an auto-sized column to its ActualWidth and then setting NaN again
                    // makes it measure itself anew for the new rows, rather than keep the width it
                    // had from earlier content.
                    if (Double.IsNaN(column.Width))
                    {
                        column.Width = column.ActualWidth;
                    }
                    column.Width = Double.NaN;
                }
            }
            foreach (Event tr in MainWindow.Events)
            {
                if (tr.Category == delEvent)    // show transactions that have to be removed
                {
                    index++;
                    // Date uses only the short date form, so the time part of Date_Time is not
                    // shown. Priority is turned into text through PriorityList.
                    lviewTransactions.Items.Add(new { Nr = index, Subject = tr.Subject, Date = tr.Date_Time.ToShortDateString(), Category = tr.Category, Priority = PriorityList[tr.Priority], Where = tr.Where, Note = tr.Note });
                }
            }
        }

        /// <summary>
        /// The first entry always stands for deleting without transfer, which is why
        /// btnDelete_Click treats index 0 as no transfer. The category being deleted is left out,
        /// so its events cannot be moved into it.
        /// </summary>
        private void LoadCategoriesToCboxList()
        {
            string delWithout = "Delete without transfer"; ;
            string tmpLang = "";
            if (MainWindow.Lang.TryGetValue("1408", out tmpLang)) delWithout = tmpLang;              // "Delete without transfer"
            cboxTransfer.Items.Clear();
            cboxTransfer.Items.Add(delWithout);
            foreach (string cat in MainWindow.EventCategories)
            {
                if (cat != delEvent) cboxTransfer.Items.Add(cat);
            }
            // Selecting by value makes deleting without transfer the default choice.
            cboxTransfer.SelectedValue = delWithout;
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The result is handed back through EditCatC static fields. Cancel and the close
            // button set deleteEvent to 0, so only this button requests the delete.
            EditCatC.deleteEvent = 1;
            // Index -1 means nothing is selected. Both -1 and index 0 leave transferCategory
            // empty, which signals no transfer.
            if (cboxTransfer.SelectedIndex != 0 && cboxTransfer.SelectedIndex != -1)     // transfer the events to the selected category
            {
                EditCatC.transferCategory = cboxTransfer.SelectedValue.ToString();
            }
            else
            {
                EditCatC.transferCategory = "";
            }
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            EditCatC.deleteEvent = 0;
            this.Close();
        }

        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            EditCatC.deleteEvent = 0;
            this.Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Only a normal-state size is saved, so a maximized or minimized size is never stored.
            // The keys are the window name plus W or H, such as "DelTransEventByCatCW". Removing
            // them first lets Add store the new value when an earlier close already saved one.
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }
        
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey carries the key while Alt is held, so this reacts to Alt+minus. It shrinks
            // the window by a factor of 1.1, for example 880 by 550 becomes 800 by 500.
            if (e.SystemKey == Key.OemMinus)
            {
                this.Width = this.ActualWidth / 1.1;
                this.Height = this.ActualHeight / 1.1;
            }
        }
        
    }
}
