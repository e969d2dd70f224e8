/*
 * Restores and saves the filter settings kept in MainWindow.lastSearchConfig, runs the transaction
 * and calendar-event filters, shows the matches in the two list views, and handles export, delete
 * and the name suggestions that follow the category combo boxes. SearchTransactions and
 * SearchEvents scan the shared MainWindow.Transactions and MainWindow.Events collections and fill
 * ResultTransactions/ResultEvents together with TransConn/EventConn, which pair each match's
 * source position with its result position. FillTransToList and FillEventToList then turn those
 * results into rows, so a search must run before a fill. Export and delete map the selected list
 * rows back to source transactions through TransConn, so TransConn has to come from the search
 * that produced the rows on screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Color = System.Drawing.Color;

namespace obbevan
{
    /// <summary>
    /// 筛选交易的弹出窗口
    /// </summary>
    public partial class Search : Window
    {
        //由内存中保存的信息加载控件值
        private void LoadConfigFromMem()
        {
            // Only element 0 is read; SaveConfigToMem clears the list and adds a single entry, so
            // index 0 always holds the latest saved settings. The list must not be empty when this
            // runs.
            cboxDate.IsChecked = MainWindow.lastSearchConfig[0].IsDate;
            cboxDType.SelectedIndex = MainWindow.lastSearchConfig[0].DateType;

            // 1900-01-01 is the value SaveConfigToMem writes when a date picker is empty, so it is
            // turned back into an empty (null) picker here.
            if (MainWindow.lastSearchConfig[0].BDate.Date == new DateTime(1900, 1, 1))
                dpStart.SelectedDate = null;
            else dpStart.SelectedDate = MainWindow.lastSearchConfig[0].BDate;

            if (MainWindow.lastSearchConfig[0].EDate.Date == new DateTime(1900, 1, 1))
                dpEnd.SelectedDate = null;
            else dpEnd.SelectedDate = MainWindow.lastSearchConfig[0].EDate;

            cboxName.IsChecked = MainWindow.lastSearchConfig[0].IsName;
            tboxNameS.Text = MainWindow.lastSearchConfig[0].Name;

            cboxNote.IsChecked = MainWindow.lastSearchConfig[0].IsNote;
            tboxNoteS.Text = MainWindow.lastSearchConfig[0].Note;

            cboxAmount.IsChecked = MainWindow.lastSearchConfig[0].IsAmount;
            cboxRel.SelectedIndex = MainWindow.lastSearchConfig[0].Rel;
            tboxAmountS.Value = MainWindow.lastSearchConfig[0].Amount;

            cboxRemindS.IsChecked = MainWindow.lastSearchConfig[0].IsRemind;

            cboxType.IsChecked = MainWindow.lastSearchConfig[0].IsType;
            // The saved index can point past the current items if the item list has shrunk since
            // it was saved; it then falls back to the first item, and with no items the selection
            // is left alone. Example: a saved Type of 3 with 2 items selects index 0.
            if (cboxIncExp.Items.Count > MainWindow.lastSearchConfig[0].Type)
                cboxIncExp.SelectedIndex = MainWindow.lastSearchConfig[0].Type;
            else if (cboxIncExp.Items.Count > 0)
                cboxIncExp.SelectedIndex = 0;

            cboxCategory.IsChecked = MainWindow.lastSearchConfig[0].IsCategory;
            // Category is an int, so a saved -1 (no selection) also passes the count check and
            // clears the selection.
            if (cboxCat.Items.Count > MainWindow.lastSearchConfig[0].Category)
                cboxCat.SelectedIndex = MainWindow.lastSearchConfig[0].Category;
            else if (cboxCat.Items.Count > 0)
                cboxCat.SelectedIndex = 0;

            cboxAccount1.IsChecked = MainWindow.lastSearchConfig[0].IsAccount;
            if (cboxAccountS.Items.Count > MainWindow.lastSearchConfig[0].Account)
                cboxAccountS.SelectedIndex = MainWindow.lastSearchConfig[0].Account;
            else if (cboxAccountS.Items.Count > 0)
                cboxAccountS.SelectedIndex = 0;
        }

        //保存控件值至内存中
        private void SaveConfigToMem()
        {
            // When searchFromOut is true nothing is stored, and the previous saved settings stay
            // as they were.
            if (!searchFromOut)
            {
                //声明 变量
                var isDate = false; byte dType = 0; int b1Year = 0, b1Month = 0, b1Day = 0, b2Year = 0, b2Month = 0, b2Day = 0;
                var isName = false; var name = ""; var isNote = false; var note = "";
                var isAmount = false; byte rel = 0; decimal amount = 0;
                var isType = false; byte type = 0;
                var isCategory = false; int category = 0;
                var isAccount = false; byte account = 0;
                var sRemind = false;
                // Each unchecked or indeterminate check box is stored as false. Convert.ToByte
                // needs the selected index to lie in 0..255, and the same holds for the other byte
                // fields below.
                isDate = cboxDate.IsChecked ?? false; dType = Convert.ToByte(cboxDType.SelectedIndex);
                // Only the year, month and day of each picker are kept, so any time part is
                // dropped. An empty picker is saved as 1900-01-01, the value LoadConfigFromMem
                // reads back as empty.
                if (dpStart.SelectedDate != null) { b1Year = Convert.ToDateTime(dpStart.SelectedDate).Year; b1Month = Convert.ToDateTime(dpStart.SelectedDate).Month; b1Day = Convert.ToDateTime(dpStart.SelectedDate).Day; }
                else { b1Year = 1900; b1Month = 1; b1Day = 1; }
                if (dpEnd.SelectedDate != null) { b2Year = Convert.ToDateTime(dpEnd.SelectedDate).Year; b2Month = Convert.ToDateTime(dpEnd.SelectedDate).Month; b2Day = Convert.ToDateTime(dpEnd.SelectedDate).Day; }
                else { b2Year = 1900; b2Month = 1; b2Day = 1; }
                // A null text is saved as an empty string, so the saved name and note are never
                // null.
                isName = cboxName.IsChecked ?? false; if (tboxNameS.Text != null) name = tboxNameS.Text;
                isNote = cboxNote.IsChecked ?? false; if (tboxNoteS.Text != null) note = tboxNoteS.Text;
                // The amount comes from the numeric Value here, while SearchTransactions parses
                // the control's Text.
                isAmount = cboxAmount.IsChecked ?? false; rel = Convert.ToByte(cboxRel.SelectedIndex); amount = Convert.ToDecimal(tboxAmountS.Value);
                isType = cboxType.IsChecked ?? false; type = Convert.ToByte(cboxIncExp.SelectedIndex);
                isCategory = cboxCategory.IsChecked ?? false; category = Convert.ToInt32(cboxCat.SelectedIndex);
                isAccount = cboxAccount1.IsChecked ?? false; account = Convert.ToByte(cboxAccountS.SelectedIndex);
                sRemind = cboxRemindS.IsChecked ?? false;

                //清空已有的搜索配置信息
                MainWindow.lastSearchConfig.Clear();

                //保存内容
                MainWindow.lastSearchConfig.Add(new SearchConfig(isDate, dType, new DateTime(b1Year, b1Month, b1Day), new DateTime(b2Year, b2Month, b2Day), isName, name, isNote, note, isAmount, rel, amount, isType, type, isCategory, category, isAccount, account, sRemind));
            }
            // The load button is enabled even when nothing was saved because searchFromOut was
            // set.
            btnLoad.IsEnabled = true;
        }

        //搜索交易
        private void SearchTransactions()
        {
            // totalInc and totalEx add up the prices of matching income and expense rows. i counts
            // matches and j counts every transaction visited, so j - 1 is a transaction's index in
            // MainWindow.Transactions.
            decimal totalInc = 0, totalEx = 0;
            int i = 0, j = 0;
            ResultTransactions.Clear();
            TransConn.Clear();
            foreach (Transact tran in MainWindow.Transactions)
            {
                j++;
                // With no category item selected, no transaction is tested, so the result is
                // empty. The selected index is also used below to index cBoxCatType.
                if (cboxCat.SelectedIndex >= 0)
                {
                    // Each filter has the form "checked and matches, or unchecked", so a filter in
                    // the indeterminate state rejects every row. Date modes: 0 or above 2 keeps
                    // dates from start to end inclusive, 1 keeps dates on or before start, 2 keeps
                    // dates on or after start. An empty picker gives a null comparison, which is
                    // false. Name and note match case-insensitively as substrings, and empty
                    // search text matches all. Amount relation 0 means greater than, 1 equal and 2
                    // less than the parsed Text value.
                    if (cboxDate.IsChecked == true && ((cboxDType.SelectedIndex == 0 || cboxDType.SelectedIndex > 2) && (tran.Date >= dpStart.SelectedDate && tran.Date <= dpEnd.SelectedDate)
                        || (cboxDType.SelectedIndex == 1 && tran.Date <= dpStart.SelectedDate) || (cboxDType.SelectedIndex == 2 && tran.Date >= dpStart.SelectedDate)) || cboxDate.IsChecked == false)
                        if (cboxName.IsChecked == true && tran.Name.ToLower().Contains(tboxNameS.Text.ToLower()) || cboxName.IsChecked == false)
                            if (cboxNote.IsChecked == true && tran.Note.ToLower().Contains(tboxNoteS.Text.ToLower()) || cboxNote.IsChecked == false)
                                if (cboxAmount.IsChecked == true && ((cboxRel.SelectedIndex == 0 && tran.Price > Convert.ToDecimal(tboxAmountS.Text))
                                    || (cboxRel.SelectedIndex == 1 && tran.Price == Convert.ToDecimal(tboxAmountS.Text))
                                    || (cboxRel.SelectedIndex == 2 && tran.Price < Convert.ToDecimal(tboxAmountS.Text))) || cboxAmount.IsChecked == false)
                                    if (cboxType.IsChecked == true && ((cboxIncExp.SelectedIndex == 0) || (cboxIncExp.SelectedIndex == 1 && tran.IE == 0)
                                        || (cboxIncExp.SelectedIndex == 2 && tran.IE == 1)) || cboxType.IsChecked == false)
                                        if (cboxCategory.IsChecked == true && ((cBoxCatType[cboxCat.SelectedIndex].Type == 0 && tran.IE == cBoxCatType[cboxCat.SelectedIndex].IE && tran.Category == cBoxCatType[cboxCat.SelectedIndex].Category)
                                            || (cBoxCatType[cboxCat.SelectedIndex].Type == 1 && tran.IE == cBoxCatType[cboxCat.SelectedIndex].IE && tran.Category == cBoxCatType[cboxCat.SelectedIndex].Category && tran.SubCategory == cBoxCatType[cboxCat.SelectedIndex].SubCategory)) || cboxCategory.IsChecked == false)
                                            if (cboxAccount1.IsChecked == true && (tran.Account == cboxAccountS.SelectedValue.ToString() || cboxAccountS.SelectedIndex == 0) || cboxAccount1.IsChecked == false)
                                                if (cboxRemindS.IsChecked == tran.Remind || cboxRemindS.IsChecked == false)
                                                    if (cboxTypeSR.IsChecked == true && ((comboboxTypeSR.SelectedIndex == 0 && tran.RTransNo == 0) || (comboboxTypeSR.SelectedIndex == 1 && tran.RTransNo != 0) || comboboxTypeSR.SelectedIndex == 2) || cboxTypeSR.IsChecked == false)
                                                    {
                                                        // i is incremented first, so i - 1 equals the new
                                                        // item's index in ResultTransactions. Example: the
                                                        // 7th transaction as the 3rd match is recorded as 6
                                                        // and 2.
                                                        i++;
                                                        ResultTransactions.Add(tran);
                                                        TransConn.Add(new TransConnection(j - 1, i - 1));
                                                        // Transactions with IE other than 0 or 1 are listed
                                                        // but add to neither total.
                                                        if (tran.IE == 0) totalInc = totalInc + tran.Price;
                                                        if (tran.IE == 1) totalEx = totalEx + tran.Price;
                                                    }
                }
            }
            tblockTransFound.Text = ResultTransactions.Count.ToString();
            // The tab header shows the base name followed by the count, for example "base (12)".
            tiTransactions.Header = TabItemTransactonsBaseName + " (" + ResultTransactions.Count + ")";
            tblockIncFound.Text = StringToCurrency(totalInc);
            tblockExpFound.Text = StringToCurrency(totalEx);
        }

        //搜索日历日程
        private void SearchEvents()
        {
            // Same counting scheme as SearchTransactions: j - 1 is the index in MainWindow.Events
            // and i - 1 the index in ResultEvents.
            int i = 0, j = 0;
            ResultEvents.Clear();
            EventConn.Clear();
            foreach (Event even in MainWindow.Events)
            {
                j++;
                // The date is compared through Date_Time.Date, so the time of day is ignored; the
                // date modes work as in SearchTransactions.
                if (cboxDate1.IsChecked == true && ((cboxDType1.SelectedIndex == 0 || cboxDType1.SelectedIndex > 2) && (even.Date_Time.Date >= dpStart1.SelectedDate && even.Date_Time.Date <= dpEnd1.SelectedDate)
                    || (cboxDType1.SelectedIndex == 1 && even.Date_Time.Date <= dpStart1.SelectedDate) || (cboxDType1.SelectedIndex == 2 && even.Date_Time.Date >= dpStart1.SelectedDate)) || cboxDate1.IsChecked == false)
                    if (cboxName1.IsChecked == true && even.Subject.ToLower().Contains(tboxNameS1.Text.ToLower()) || cboxName1.IsChecked == false)
                        if (cboxNote1.IsChecked == true && even.Note.ToLower().Contains(tboxNoteS1.Text.ToLower()) || cboxNote1.IsChecked == false)
                            if (cboxWhere.IsChecked == true && even.Where.ToLower().Contains(tboxWhereS.Text.ToLower()) || cboxWhere.IsChecked == false)
                                if (cboxCategory1.IsChecked == true && (even.Category == cboxCat1.SelectedValue.ToString()) || cboxCategory1.IsChecked == false)
                                    if (cboxPriority.IsChecked == true && Convert.ToInt32(even.Priority) == cboxPriorityS.SelectedIndex || cboxPriority.IsChecked == false)
                                    {
                                        i++;
                                        ResultEvents.Add(even);
                                        // Event matches are also stored as TransConnection pairs.
                                        EventConn.Add(new TransConnection(j - 1, i - 1));
                                    }
            }
            tblockTransFound1.Text = ResultEvents.Count.ToString();
            tiEvent.Header = TabItemEventsBaseName + " (" + ResultEvents.Count + ")";
        }

        //将交易筛选结果被记录至交易记录列表
        private void FillTransToList()
        {
            // Clears all rows before refilling from ResultTransactions, so each call shows only
            // the latest results.
            lstvTrans.Items.Clear();

            var tempText = "Income";
            var tempText1 = "Expense";
            var tempText2 = "Reminder";
            string text, text1, text2;
            // Localized header texts replace the English defaults when the Lang dictionary has the
            // key; these texts are used to find the income and expense columns.
            if (MainWindow.Lang.TryGetValue("9902", out text)) tempText = text;
            if (MainWindow.Lang.TryGetValue("9901", out text1)) tempText1 = text1;
            if (MainWindow.Lang.TryGetValue("9914", out text2)) tempText2 = text2;
            GridView gridView = lstvTrans.View as GridView;

            // The number, income and expense columns get right-aligned templates. Every other
            // column is switched from a fixed width back to NaN (auto), which makes it size itself
            // again to the new content.
            foreach (GridViewColumn i in gridView.Columns)
                if (i.Header == "#")
                    i.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccNo");
                else if (i.Header == tempText)
                    i.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccPriceI");
                else if (i.Header == tempText1)
                    i.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccPriceE");
                else
                {
                    if (Double.IsNaN(i.Width)) i.Width = i.ActualWidth;
                    i.Width = Double.NaN;
                }

            int j = 0; var tempText5 = "";
            var tempText4 = "";
            foreach (Transact tran in ResultTransactions)
            {
                j++; 
                // The type column shows "Recurring" for a nonzero RTransNo and "Single" otherwise.
                // The reminder column shows the localized text or "-".
                if (tran.RTransNo != 0) tempText4 = "Recurring"; else tempText4 = "Single";
                if (tran.Remind) { tempText5 = tempText2; }
                else { tempText5 = "-"; }
                // Only PriceI or PriceE is set, so each row fills just one of the two price
                // columns. A transaction with IE other than 0 or 1 gets no row but still advances
                // j, so its number is skipped.
                if (tran.IE == 0) lstvTrans.Items.Add(new { No = j, Date = tran.Date.ToShortDateString(), Type = tempText4, Name = tran.Name, Category = AddTransferToList(tran.Category, tran.IE), SubCategory = tran.SubCategory, PriceI = StringToCurrency(tran.Price), Account = tran.Account, Remind = tempText5, Note = tran.Note });
                if (tran.IE == 1) lstvTrans.Items.Add(new { No = j, Date = tran.Date.ToShortDateString(), Type = tempText4, Name = tran.Name, Category = AddTransferToList(tran.Category, tran.IE), SubCategory = tran.SubCategory, PriceE = StringToCurrency(tran.Price), Account = tran.Account, Remind = tempText5, Note = tran.Note });
            }
        }

        /// <summary>
        /// Returns the category name, adding " (Transfer)" when MainWindow.TransCategories has an
        /// entry with the same name and category type whose Number is above 10000. Example:
        /// "Savings" of type 1 with Number 10003 gives "Savings (Transfer)"; with no such entry the
        /// name is returned unchanged.
        /// </summary>
        public string AddTransferToList(string originalName, byte categoryType)
        {
            var retStr = "";
            retStr = originalName;
            foreach (TransCat tC in MainWindow.TransCategories)
                if (tC.Name == originalName && tC.CategoryType == categoryType && tC.Number > 10000)
                    retStr = originalName + " (Transfer)"; 
            return retStr;
        }

        //将日历日程筛选结果被记录至日历日程列表
        private void FillEventToList()
        {
            // Rebuilds the event rows from ResultEvents, numbered from 1.
            lstvEvent.Items.Clear();

            GridView gridView = lstvEvent.View as GridView;

            // Same column handling as FillTransToList, with only the number column right-aligned.
            foreach (GridViewColumn i in gridView.Columns)
                if (i.Header == "#")
                    i.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccNo");
                else
                {
                    if (Double.IsNaN(i.Width)) i.Width = i.ActualWidth;
                    i.Width = Double.NaN;
                }

            int j = 0;
            foreach (Event even in ResultEvents)
            {
                j++;
                // Priority is used as an index into PriorityList, so every stored priority must be
                // within its range.
                lstvEvent.Items.Add(new { No = j, Subject = even.Subject, Date = even.Date_Time.ToShortDateString() + " " + even.Date_Time.ToShortTimeString(), Category = even.Category, Priority = PriorityList[even.Priority], Where = even.Where, Note = even.Note });
            }
        }

        // “备份筛选的结果” 弹出窗口 - 导出交易数据
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Opens the export dialog in "Transactions" mode as a modal child of this window. Its
            // width is restored from MainWindow.winSizes under the dialog's WinName plus "W" when
            // that key exists.
            ExportFoundedWindowC exportFound = new ExportFoundedWindowC();
            exportFound.ExportType = "Transactions";
            //设置窗口宽度
            double w = 0;
            if (MainWindow.winSizes.TryGetValue(exportFound.WinName + "W", out w)) exportFound.Width = w;
            exportFound.Owner = this;
            exportFound.ShowDialog();
        }

        // “备份筛选的结果” 弹出窗口 - 导出日历日程
        private void btnExport1_Click(object sender, RoutedEventArgs e)
        {
            // Same as btnExport_Click, but in "Events" mode.
            ExportFoundedWindowC exportFound = new ExportFoundedWindowC();
            exportFound.ExportType = "Events";
            //设置窗口宽度
            double w = 0;
            if (MainWindow.winSizes.TryGetValue(exportFound.WinName + "W", out w)) exportFound.Width = w;
            exportFound.Owner = this;
            exportFound.ShowDialog();
        }

        // “交易记录” 的右键菜单 - 备份选择的项目
        private void cmExportTrans_Click(object sender, RoutedEventArgs e)
        {
            // When no row is selected, the list is not rebuilt and the dialog still opens with
            // whatever SelectedTransactionsforExport held before.
            if (lstvTrans.SelectedIndex != -1)
            {
                SelectedTransactionsforExport.Clear();
                // Each selected row index is matched against TransConn.List, and the paired Trans
                // index picks the source transaction from MainWindow.Transactions.
                GetSelectedIndicesNoReverseOrder();
                foreach (int k in selectedIndices)
                {
                    foreach (TransConnection q in TransConn)
                    {
                        if (k == q.List) SelectedTransactionsforExport.Add(MainWindow.Transactions[q.Trans]);
                    }
                }
            }
            ExportFoundedWindowC exportFound = new ExportFoundedWindowC();
            exportFound.ExportType = "TransactionsSelected";
            //设置窗口宽度
            double w = 0;
            if (MainWindow.winSizes.TryGetValue(exportFound.WinName + "W", out w)) exportFound.Width = w;
            exportFound.Owner = this;
            exportFound.ShowDialog();
        }

        // 显示或隐藏详细信息面板
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the details panel between visible and collapsed.
            if (borderDetails.Visibility == Visibility.Visible)
            {
                borderDetails.Visibility = Visibility.Collapsed;
            }
            else
            {
                borderDetails.Visibility = Visibility.Visible;
            }
        }

        // “交易记录” 的右键菜单 - 删除选择的项目
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // sel keeps the first selected row so the selection can be put back after the list is
            // rebuilt.
            int sel = lstvTrans.SelectedIndex;
            if (lstvTrans.SelectedIndex != -1)
            {
                GetSelectedIndices();

                foreach (int k in selectedIndices)
                {
                    foreach (TransConnection q in TransConn)
                    {
                        // Only transactions with RTransNo 0 are removed; recurring ones are
                        // skipped. RemoveAt shifts every later transaction down by one, so a
                        // stored Trans index stays correct only if it is removed before any lower
                        // index.
                        if (k == q.List) if (MainWindow.Transactions[q.Trans].RTransNo == 0)MainWindow.Transactions.RemoveAt(q.Trans);
                    }
                }

                // Marks the data as changed, then calls the search button handler with a null
                // event argument, because TransConn positions no longer match
                // MainWindow.Transactions after the removals.
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                btnSearch_Click(this, null);

                // Keeps the selection at the same position, or moves it to the row before when the
                // list got shorter. With an empty list and sel 0, this gives -1, which clears the
                // selection.
                if (lstvTrans.Items.Count > sel)
                {
                    lstvTrans.SelectedIndex = sel;
                }
                else
                {
                    lstvTrans.SelectedIndex = sel - 1;
                }
            }
        }

        private void cmbCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // fromCatMod stays true only while this handler runs and is reset at its end.
            fromCatMod = true;
            IsTransCatModified = true;
            if (cmbCategory.SelectedIndex != -1)
            {
                // The sub-category list is reloaded before the name suggestions are rebuilt from
                // transactions.
                LoadTransSubCategoriesToComboBox("");

                if (needNameListUpdate)
                {
                    if (cmbCategory.SelectedValue != null)
                    {
                        //将原来的输入的内容记录下来
                        var lastVal = tboxName.Text;

                        //读取名称列表
                        nameList.Clear();
                        foreach (Transact tran in MainWindow.Transactions)
                        {
                            // The selected value goes through RemoveTransfer before it is compared
                            // with each transaction's category.
                            if (tran.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString()))
                            {
                                // A transaction is skipped unless its IE matches the checked
                                // income or expense radio button: IE 0 for income, IE 1 for
                                // expense.
                                if (!(rdbIncome.IsChecked == true && tran.IE == 0) && !(rdbExpense.IsChecked == true && tran.IE == 1)) continue;
                                {
                                    nameList.Add(tran.Name);
                                }
                            }
                        }
                        // The SortedSet removes duplicate names and sorts them. The text already
                        // typed is added back so that it stays selectable.
                        var nameList1 = new SortedSet<string>(nameList);
                        if (lastVal != "") nameList1.Add(lastVal);
                        tboxName.ItemsSource = nameList1;
                        if (lastVal != "") tboxName.SelectedValue = lastVal;
                    }
                }
            }
            //所分配类别为最大类别（通常为－），重置到最初状态
            if (cmbCategory.SelectedIndex == 0)
                LoadNameListInitial();
            fromCatMod = false;
        }

        //交易二级类别选择改变
        private void cmbSubcategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Builds the same suggestion list as cmbCategory_SelectionChanged, but narrowed to the
            // selected sub-category. Index 0 does not reset it.
            IsTransSubCatModified = true;
            if (cmbSubcategory.SelectedIndex != -1)
            {
                if (needNameListUpdate)
                {
                    if (cmbSubcategory.SelectedValue != null)
                    {
                        //将原来的输入的内容记录下来
                        var lastVal = tboxName.Text;

                        //读取名称列表
                        nameList.Clear();
                        foreach (Transact tran in MainWindow.Transactions)
                        {
                            if (tran.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString()))
                            {
                                if (!(rdbIncome.IsChecked == true && tran.IE == 0) && !(rdbExpense.IsChecked == true && tran.IE == 1)) continue;
                                // The sub-category is compared as a string with the selected
                                // value.
                                if (tran.SubCategory.ToString() == cmbSubcategory.SelectedValue.ToString())
                                {
                                    nameList.Add(tran.Name);
                                }
                            }
                        }
                        var nameList1 = new SortedSet<string>(nameList);
                        if (lastVal != "") nameList1.Add(lastVal);
                        tboxName.ItemsSource = nameList1;
                        if (lastVal != "") tboxName.SelectedValue = lastVal;
                    }
                }
            }
        }

        //交易类别数据变更后更新名称列表
        private void cmbCategory_DataChanged()
        {
            // Rebuilds the suggestions after the category data changes. The typed text is not kept
            // here.
            if (cmbCategory.SelectedIndex != -1)
            {
                if (needNameListUpdate)
                {
                    if (cmbCategory.SelectedValue != null)
                    {
                        //读取名称列表
                        nameList.Clear();
                        foreach (Transact tran in MainWindow.Transactions)
                        {
                            if (tran.Category.ToString() == RemoveTransfer(cmbCategory.SelectedValue.ToString()))
                            {
                                if (!(rdbIncome.IsChecked == true && tran.IE == 0) && !(rdbExpense.IsChecked == true && tran.IE == 1)) continue;
                                // With no sub-category selected, every transaction of the category
                                // and radio type is used.
                                if (cmbSubcategory.SelectedValue != null)
                                {
                                    //选择了二级分类的情况
                                    if (tran.SubCategory.ToString() == cmbSubcategory.SelectedValue.ToString())
                                    {
                                        nameList.Add(tran.Name);
                                    }
                                }
                                else nameList.Add(tran.Name);
                            }
                        }
                        var nameList1 = new SortedSet<string>(nameList);
                        tboxName.ItemsSource = nameList1;
                    }
                }
            }
            //所分配类别为最大类别（通常为－），重置到最初状态
            if (cmbCategory.SelectedIndex == 0)
                LoadNameListInitial();
        }

        /// <summary>
        /// Builds subject suggestions from events whose category string equals the selected value,
        /// with no income or expense filter. Index 0 resets to the initial event list.
        /// </summary>
        private void cmbCategory2_DataChanged()
        {
            if (cmbCategory1.SelectedIndex != -1)
            {
                if (cmbCategory1.SelectedValue != null)
                {
                    //读取名称列表
                    nameListEvent.Clear();
                    foreach (Event even in MainWindow.Events)
                    {
                        if (even.Category.ToString() == cmbCategory1.SelectedValue.ToString())
                        {
                            nameListEvent.Add(even.Subject);
                        }
                    }
                    var nameList1 = new SortedSet<string>(nameListEvent);
                    tboxSubject.ItemsSource = nameList1;
                }
            }
            //所分配类别为最大类别（通常为－），重置到最初状态
            if (cmbCategory1.SelectedIndex == 0)
                LoadNameListInitialEvent();
        }
    }
}
