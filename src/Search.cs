/*
 * Builds and translates the search window for transactions and events, and makes its filter
 * checkboxes rerun the transaction search. On load, Window_Loaded fills the priority combos and
 * then calls SetLanguageText, which builds the column sets of both list views and the date-range
 * and income/expense combos. It then fills the category and account combos, selects the first
 * entry of each selector and runs both searches. Every visible string starts as an English default
 * and is replaced when MainWindow.Lang holds its key. FillCategory keeps cboxCat and cBoxCatType
 * in step, so a combo index maps back to a type, category and subcategory. The filter handlers
 * share the WinLoaded flag, which holds back searches until setup ends; closing the window saves
 * the search settings and, in the normal window state, its size.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Xps;

namespace obbevan
{
    public partial class Search : Window
    {
        /// <summary>
        /// Replaces lstvTrans.View and lstvEvent.View with new GridViews, and clears and refills
        /// cboxDType, cboxDType1 and cboxIncExp. Calling it again therefore rebuilds all of these
        /// and drops their earlier selections. Window_Loaded runs it before the Fill methods and
        /// before any SelectedIndex is set, because those later steps test the items created here
        /// by index.
        /// </summary>
        private void SetLanguageText()
        {
            // English header defaults for the transaction list. Each TryGetValue below that finds
            // its key overwrites one of them; a missing key leaves the English word in place.
            string DateText = "Date";
            string TypeText = "Type";
            string NameText = "Name";
            string CategoryText = "Category";
            string SubcategoryText = "Subcategory";
            string IncomeText = "Income";
            string ExpenseText = "Expense";
            string AccountText = "Account";
            string NotesText = "Notes";

            // Read only as the fallback tooltip for btnLoad further down.
            string PrevconfText = "Load previous config";

            string RemindText = "Reminder";

            // The out variable s is declared in this call and reused by every lookup that follows.
            // Its value is only read inside a branch where TryGetValue returned true.
            if (MainWindow.Lang.TryGetValue("9910", out string s))
            {
                DateText = s;
            }
            if (MainWindow.Lang.TryGetValue("9909", out s))
            {
                TypeText = s;
            }
            if (MainWindow.Lang.TryGetValue("9900", out s))
            {
                NameText = s;
            }
            if (MainWindow.Lang.TryGetValue("9903", out s))
            {
                CategoryText = s;
            }
            if (MainWindow.Lang.TryGetValue("9904", out s))
            {
                SubcategoryText = s;
            }
            if (MainWindow.Lang.TryGetValue("9902", out s))
            {
                IncomeText = s;
            }
            if (MainWindow.Lang.TryGetValue("9901", out s))
            {
                ExpenseText = s;
            }
            if (MainWindow.Lang.TryGetValue("9905", out s))
            {
                AccountText = s;
            }
            if (MainWindow.Lang.TryGetValue("9907", out s))
            {
                NotesText = s;
            }

            if (MainWindow.Lang.TryGetValue("9914", out s))
            {
                RemindText = s;
            }

            // AllowsColumnReorder lets the user drag column headers into another order at run
            // time.
            GridView gridView = new GridView()
            {
                AllowsColumnReorder = true
            };

            // The "#" header is a literal and is not translated. Width = double.NaN makes WPF size
            // the column to its content, and every column in both views uses it. FindResource
            // throws if the "GridViewColumnHeaderStyle_Left" style cannot be found.
            GridViewColumn gridNumberCol = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = "#",
                Width = double.NaN
            };
            gridView.Columns.Add(gridNumberCol);

            // Binding paths such as "Date" and "SubCategory" are resolved by name on each item
            // shown in lstvTrans. They must match those items' property names exactly, including
            // case, or the cells stay empty.
            GridViewColumn gridDateCol = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Date"),
                Header = DateText,
                Width = double.NaN
            };
            gridView.Columns.Add(gridDateCol);

            GridViewColumn gridTypeCol = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Type"),
                Header = TypeText,
                Width = double.NaN
            };
            gridView.Columns.Add(gridTypeCol);

            GridViewColumn gridNameCol = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Name"),
                Header = NameText,
                Width = double.NaN
            };
            gridView.Columns.Add(gridNameCol);

            GridViewColumn gridCatCol = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Category"),
                Header = CategoryText,
                Width = double.NaN
            };
            gridView.Columns.Add(gridCatCol);

            GridViewColumn gridSubcatCol = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("SubCategory"),
                Header = SubcategoryText,
                Width = double.NaN
            };
            gridView.Columns.Add(gridSubcatCol);

            GridViewColumn gridIncomeCol = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = IncomeText,
                Width = double.NaN
            };
            gridView.Columns.Add(gridIncomeCol);

            GridViewColumn gridExpenseCol = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = ExpenseText,
                Width = double.NaN
            };
            gridView.Columns.Add(gridExpenseCol);

            GridViewColumn gridAccCol = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Account"),
                Header = AccountText,
                Width = double.NaN
            };
            gridView.Columns.Add(gridAccCol);

            // The reminder column is placed between Account and Notes; the header order set up
            // here is the order the user first sees.
            GridViewColumn gridRemCol = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Remind"),
                Header = RemindText,
                Width = double.NaN
            };
            gridView.Columns.Add(gridRemCol);

            GridViewColumn gridNoteCol = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Note"),
                Header = NotesText,
                Width = double.NaN
            };
            gridView.Columns.Add(gridNoteCol);

            // Assigning a new view discards the previous one, so any column order or width the
            // user changed is lost on each call.
            lstvTrans.View = (ViewBase)gridView;

            // Event list

            string SubjectText = "Subject";
            // Headers for the event list get their own variables with an E suffix, so the two
            // column sets stay independent. Keys 9903 and 9907 are looked up a second time for
            // them.
            string DateTimeText = "Date/time";
            string CategoryTextE = "Category";
            string PriorityText = "Priority";
            string WhereText = "Where";
            string NotesTextE = "Notes";

            // s1 starts empty, but every TryGetValue call overwrites it, so that initial value is
            // never read.
            string s1 = "";

            if (MainWindow.Lang.TryGetValue("9916", out s1))
            {
                SubjectText = s1;
            }

            if (MainWindow.Lang.TryGetValue("9922", out s1))
            {
                DateTimeText = s1;
            }

            if (MainWindow.Lang.TryGetValue("9903", out s1))
            {
                CategoryTextE = s1;
            }

            if (MainWindow.Lang.TryGetValue("9917", out s1))
            {
                PriorityText = s1;
            }

            if (MainWindow.Lang.TryGetValue("9918", out s1))
            {
                WhereText = s1;
            }

            if (MainWindow.Lang.TryGetValue("9907", out s1))
            {
                NotesTextE = s1;
            }

            // Builds the second GridView, for lstvEvent, in the same way: "#" comes first,
            // followed by columns bound to Subject, Date, Category, Priority, Where and Note.
            GridView gridViewE = new GridView()
            {
                AllowsColumnReorder = true
            };

            GridViewColumn gridNumberColE = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = "#",
                Width = double.NaN
            };
            gridViewE.Columns.Add(gridNumberColE);

            GridViewColumn gridSubjectColE = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Subject"),
                Header = SubjectText,
                Width = double.NaN
            };
            gridViewE.Columns.Add(gridSubjectColE);

            GridViewColumn gridDateColE = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Date"),
                Header = DateTimeText,
                Width = double.NaN
            };
            gridViewE.Columns.Add(gridDateColE);

            GridViewColumn gridCatColE = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Category"),
                Header = CategoryTextE,
                Width = double.NaN
            };
            gridViewE.Columns.Add(gridCatColE);

            GridViewColumn gridPriorColE = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Priority"),
                Header = PriorityText,
                Width = double.NaN
            };
            gridViewE.Columns.Add(gridPriorColE);

            GridViewColumn gridWhereColE = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Where"),
                Header = WhereText,
                Width = double.NaN
            };
            gridViewE.Columns.Add(gridWhereColE);

            GridViewColumn gridNoteColE = new GridViewColumn
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Note"),
                Header = NotesTextE,
                Width = double.NaN
            };
            gridViewE.Columns.Add(gridNoteColE);

            // The event list receives its view only after all seven columns exist.
            lstvEvent.View = (ViewBase)gridViewE;

            // From here on, lookups write directly into controls declared in markup. There is no
            // else branch, so a missing key leaves the markup text on the control.
            string s2 = "";

            if (MainWindow.Lang.TryGetValue("2402", out s2))
            {
                WinTitle.Text = s2;
            }

            // Define transactions

            if (MainWindow.Lang.TryGetValue("2402", out s2))
            {
                // The "Define transactions" block labels the transaction filter controls and the
                // summary texts that sit around the results.
                tblockOKBtn1.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9910", out s2))
            {
                cboxDate.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("2409", out s2))
            {
                tblockAnd.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9900", out s2))
            {
                cboxName.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("9907", out s2))
            {
                cboxNote.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("2410", out s2))
            {
                cboxAmount.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("2433", out s2))
            {
                cboxType.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("9903", out s2))
            {
                cboxCategory.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("9905", out s2))
            {
                cboxAccount1.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("2413", out s2))
            {
                tblockTransFoundText.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("2414", out s2))
            {
                tblockIncFoundText.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("2415", out s2))
            {
                tblockExpFoundText.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("0267", out s2))
            {
                tblockOKBtn2.Text = s2 + "...";
            }

            if (MainWindow.Lang.TryGetValue("0269", out s2))
            {
                tblockOKBtn6.Text = s2 + "...";
            }

            if (MainWindow.Lang.TryGetValue("2429", out s2))
            {
                tblockSetup.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("1403", out s2))
            {
                tblockSetup1.Text = s2;
            }

            // btnLoad is the only control in this block with an explicit fallback, so it always
            // gets a tooltip even when key 2420 is absent.
            if (MainWindow.Lang.TryGetValue("2420", out s2))
            {
                btnLoad.ToolTip = s2;
            }
            else
            {
                btnLoad.ToolTip = PrevconfText;
            }

            // Transaction details

            if (MainWindow.Lang.TryGetValue("1300", out s2))
            {
                // Labels for the transaction detail fields. They reuse the same keys as the column
                // headers, so a header and its matching field show the same word.
                tblockTransDet.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9901", out s2))
            {
                rdbExpense.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("9902", out s2))
            {
                rdbIncome.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("9900", out s2))
            {
                tblockName.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9910", out s2))
            {
                tblockDate.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9907", out s2))
            {
                tblockNotes.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9903", out s2))
            {
                tblockCat.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9904", out s2))
            {
                tblockSubcat.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9905", out s2))
            {
                tblockAcc.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9906", out s2))
            {
                tblockPrice.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("1804", out s2))
            {
                tblockSaveTransBtn.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9912", out s2))
            {
                tblockOKBtn3.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("0109", out s2))
            {
                tblockOKBtn4.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9914", out s2))
            {
                cBoxRemind.Content = s2;
            }

            // Define tabs

            if (MainWindow.Lang.TryGetValue("0434", out s2))
            {
                tiTransactions.Header = s2;
            }

            if (MainWindow.Lang.TryGetValue("9923", out s2))
            {
                tiEvent.Header = s2;
            }

            // These run after the two header lookups, so the base names hold the translated header
            // when the key exists and the markup header otherwise. Header.ToString() requires both
            // headers to be non-null.
            TabItemTransactonsBaseName = tiTransactions.Header.ToString();
            TabItemEventsBaseName = tiEvent.Header.ToString();

            if (MainWindow.Lang.TryGetValue("2430", out s2))
            {
                cboxRemindS.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("9914", out s2))
            {
                cBoxRemind.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("9916", out s2))
            {
                cboxName1.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("2429", out s2))
            {
                tblockSetup2.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9910", out s2))
            {
                cboxDate1.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("2409", out s2))
            {
                tblockAnd1.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("1733", out s2))
            {
                cboxNote1.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("9909", out s2))
            {
                cboxTypeSR.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("9903", out s2))
            {
                cboxCategory1.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("9917", out s2))
            {
                cboxPriority.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("9918", out s2))
            {
                cboxWhere.Content = s2;
            }

            if (MainWindow.Lang.TryGetValue("2431", out s2))
            {
                tblockTransFoundText1.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("2402", out s2))
            {
                tblockOKBtn5.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9923", out s2))
            {
                tblockSetup3.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9912", out s2))
            {
                tblockOKBtn7.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("0109", out s2))
            {
                tblockOKBtn8.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("2322", out s2))
            {
                tblockTransDet1.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9916", out s2))
            {
                tblockSubject.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9922", out s2))
            {
                tblockDateTime.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9903", out s2))
            {
                tblockCat2.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9917", out s2))
            {
                tblockPriority.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9918", out s2))
            {
                tblockSubcat2.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("9907", out s2))
            {
                tblockNotes1.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("2323", out s2))
            {
                tblockSaveTransBtn1.Text = s2;
            }

            // Totals

            if (MainWindow.Lang.TryGetValue("2440", out s2))
            {
                // Labels for the totals of the currently selected rows, kept apart from the
                // found-count labels set earlier.
                tblockSelectedText.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("2441", out s2))
            {
                tblockSelectedIncomeText.Text = s2;
            }

            if (MainWindow.Lang.TryGetValue("2442", out s2))
            {
                tblockSelectedExpenseText.Text = s2;
            }

            // Context menu component

            if (MainWindow.Lang.TryGetValue("2332", out s2))
            {
                // Context menu headers. The duplicate entries for transactions and for events
                // share keys 2333 to 2335, so both menus read alike.
                cmConvertToRec.Header = s2;
            }

            if (MainWindow.Lang.TryGetValue("2333", out s2))
            {
                cmDuplicateTrans.Header = s2;
            }

            if (MainWindow.Lang.TryGetValue("2334", out s2))
            {
                cmDuplicateTransToday.Header = s2;
            }

            if (MainWindow.Lang.TryGetValue("2335", out s2))
            {
                cmDuplicateTransYesterday.Header = s2;
            }

            if (MainWindow.Lang.TryGetValue("2333", out s2))
            {
                cmDuplicateEvent.Header = s2;
            }

            if (MainWindow.Lang.TryGetValue("2334", out s2))
            {
                cmDuplicateEventToday.Header = s2;
            }

            if (MainWindow.Lang.TryGetValue("2335", out s2))
            {
                cmDuplicateEventYesterday.Header = s2;
            }

            if (MainWindow.Lang.TryGetValue("0267", out s2))
            {
                cmExportTrans.Header = s2 + "...";
            }

            // Clear and Fill date ComboBox

            string Between = "Between";
            // English fallbacks for the three combos filled below. Each one is used only when its
            // matching key is missing.
            string Before = "Before";
            string After = "After";
            string IncExp = "Incomes and expenses";
            string Incs = "Incomes";
            string Exps = "Expenses";
            string LastM = "Last month";
            string CurrentM = "Current month";
            string LastW = "Last week";
            string CurrentW = "Current week";
            string LastMTD = "Month-to-date (MTD)";
            string LastQTD = "Quarter-to-date (QTD)";
            string LastYTD = "Year-to-date (YTD)";
            string PriorMTD = "MTD for prior month";
            string PriorQTD = "QTD for prior quarter";
            string PriorYTD = "YTD for prior year";
            string Today = "Until today";
            string Yesterday = "Until yesterday";
            string M2Ago = "Two months ago";
            string M3Ago = "Three months ago";
            string W2Ago = "Two weeks ago";
            string W3Ago = "Three weeks ago";
            string CurrentY = "This year";
            string LastY = "Last year";

            // Clearing first makes the fill repeatable. Items.Clear also resets each combo's
            // selection, which is why Window_Loaded sets SelectedIndex afterwards.
            cboxDType.Items.Clear();
            cboxDType1.Items.Clear();
            cboxIncExp.Items.Clear();

            // cboxDType is filled in a fixed order that the handlers rely on by index. The order
            // is: 0 between, 1 before, 2 after, 3 until today, 4 until yesterday, 5 current week,
            // 6 last week, 7 two weeks ago, 8 three weeks ago, 9 current month, 10 last month, 11
            // two months ago, 12 three months ago, 13 this year, 14 last year. Entries 15 to 17
            // are month-, quarter- and year-to-date, and 18 to 20 are the same for the prior
            // period. Inserting or moving an entry shifts every index after it.
            if (MainWindow.Lang.TryGetValue("2406", out s2))
            {
                // Only the first three options get "...". cboxDate_Checked enables date pickers
                // for exactly these indexes: both pickers for 0, the start picker for 1 and 2.
                cboxDType.Items.Add(s2 + "...");
            }
            else
            {
                cboxDType.Items.Add(Between + "...");
            }

            if (MainWindow.Lang.TryGetValue("2407", out s2))
            {
                cboxDType.Items.Add(s2 + "...");
            }
            else
            {
                cboxDType.Items.Add(Before + "...");
            }

            if (MainWindow.Lang.TryGetValue("2408", out s2))
            {
                cboxDType.Items.Add(s2 + "...");
            }
            else
            {
                cboxDType.Items.Add(After + "...");
            }

            if (MainWindow.Lang.TryGetValue("2434", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(Today);
            }

            if (MainWindow.Lang.TryGetValue("2435", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(Yesterday);
            }

            // The key numbers do not follow list order (2422 is added before 2421), so the
            // sequence of these blocks, not the keys, decides each index.
            if (MainWindow.Lang.TryGetValue("2422", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(CurrentW);
            }

            if (MainWindow.Lang.TryGetValue("2421", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(LastW);
            }

            if (MainWindow.Lang.TryGetValue("2437", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(W2Ago);
            }

            if (MainWindow.Lang.TryGetValue("2438", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(W3Ago);
            }

            if (MainWindow.Lang.TryGetValue("2419", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(CurrentM);
            }

            if (MainWindow.Lang.TryGetValue("2418", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(LastM);
            }

            if (MainWindow.Lang.TryGetValue("2436", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(M2Ago);
            }

            if (MainWindow.Lang.TryGetValue("2439", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(M3Ago);
            }

            if (MainWindow.Lang.TryGetValue("2443", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(CurrentY);
            }

            if (MainWindow.Lang.TryGetValue("2444", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(LastY);
            }

            if (MainWindow.Lang.TryGetValue("2423", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(LastMTD);
            }

            if (MainWindow.Lang.TryGetValue("2424", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(LastQTD);
            }

            if (MainWindow.Lang.TryGetValue("2425", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(LastYTD);
            }

            if (MainWindow.Lang.TryGetValue("2426", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(PriorMTD);
            }

            if (MainWindow.Lang.TryGetValue("2427", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(PriorQTD);
            }

            if (MainWindow.Lang.TryGetValue("2428", out s2))
            {
                cboxDType.Items.Add(s2);
            }
            else
            {
                cboxDType.Items.Add(PriorYTD);
            }

            // cboxDType1 receives the same 21 entries in the same order, so an index means the
            // same range in both combos.
            if (MainWindow.Lang.TryGetValue("2406", out s2))
            {
                cboxDType1.Items.Add(s2 + "...");
            }
            else
            {
                cboxDType1.Items.Add(Between + "...");
            }

            if (MainWindow.Lang.TryGetValue("2407", out s2))
            {
                cboxDType1.Items.Add(s2 + "...");
            }
            else
            {
                cboxDType1.Items.Add(Before + "...");
            }

            if (MainWindow.Lang.TryGetValue("2408", out s2))
            {
                cboxDType1.Items.Add(s2 + "...");
            }
            else
            {
                cboxDType1.Items.Add(After + "...");
            }

            if (MainWindow.Lang.TryGetValue("2434", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(Today);
            }

            if (MainWindow.Lang.TryGetValue("2435", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(Yesterday);
            }

            if (MainWindow.Lang.TryGetValue("2422", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(CurrentW);
            }

            if (MainWindow.Lang.TryGetValue("2421", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(LastW);
            }

            if (MainWindow.Lang.TryGetValue("2437", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(W2Ago);
            }

            if (MainWindow.Lang.TryGetValue("2438", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(W3Ago);
            }

            if (MainWindow.Lang.TryGetValue("2419", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(CurrentM);
            }

            if (MainWindow.Lang.TryGetValue("2418", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(LastM);
            }

            if (MainWindow.Lang.TryGetValue("2436", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(M2Ago);
            }

            if (MainWindow.Lang.TryGetValue("2439", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(M3Ago);
            }

            if (MainWindow.Lang.TryGetValue("2443", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(CurrentY);
            }

            if (MainWindow.Lang.TryGetValue("2444", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(LastY);
            }

            if (MainWindow.Lang.TryGetValue("2423", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(LastMTD);
            }

            if (MainWindow.Lang.TryGetValue("2424", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(LastQTD);
            }

            if (MainWindow.Lang.TryGetValue("2425", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(LastYTD);
            }

            if (MainWindow.Lang.TryGetValue("2426", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(PriorMTD);
            }

            if (MainWindow.Lang.TryGetValue("2427", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(PriorQTD);
            }

            if (MainWindow.Lang.TryGetValue("2428", out s2))
            {
                cboxDType1.Items.Add(s2);
            }
            else
            {
                cboxDType1.Items.Add(PriorYTD);
            }

            // cboxIncExp ends up with index 0 for both types, 1 for incomes and 2 for expenses.
            // FillCategory tests indexes 1 and 2 to drop the other type's categories.
            if (MainWindow.Lang.TryGetValue("2403", out s2))
            {
                cboxIncExp.Items.Add(s2);
            }
            else
            {
                cboxIncExp.Items.Add(IncExp);
            }

            if (MainWindow.Lang.TryGetValue("2404", out s2))
            {
                cboxIncExp.Items.Add(s2);
            }
            else
            {
                cboxIncExp.Items.Add(Incs);
            }

            if (MainWindow.Lang.TryGetValue("2405", out s2))
            {
                cboxIncExp.Items.Add(s2);
            }
            else
            {
                cboxIncExp.Items.Add(Exps);
            }
        }

        /// <summary>
        /// Rebuilds cboxCat from MainWindow.TransCategories as a two-level list. Each top-level
        /// category is followed by its children of the same CategoryType, labelled "type: category"
        /// or "type: category: subcategory". cBoxCatType is cleared and refilled in the same steps,
        /// so combo item i and cBoxCatType entry i always describe the same choice.
        /// </summary>
        private void FillCategory()
        {
            string IncomeText = "Income";
            string ExpenseText = "Expense";

            if (MainWindow.Lang.TryGetValue("9902", out string s))
            {
                IncomeText = s;
            }
            if (MainWindow.Lang.TryGetValue("9901", out s))
            {
                ExpenseText = s;
            }

            // Both collections are cleared together; clearing only one would break the index
            // pairing.
            cboxCat.Items.Clear();
            cBoxCatType.Clear();
            // Index 0 holds the income label and index 1 the expense label, matching the
            // CategoryType values compared below.
            string[] IncExpText = new string[] { IncomeText, ExpenseText };
            for (int IncExp = 0; IncExp < 2; IncExp++)
            {
                // A whole type is skipped only when cboxType is checked. With cboxIncExp at 1, the
                // expense pass (IncExp 1) is skipped; at 2, the income pass (IncExp 0) is skipped;
                // at 0 or -1, both run. Example: checked and index 2 with IncExp 0 gives (true) &&
                // (false), so the negated check fails too and incomes are skipped.
                if (!cboxType.IsChecked.GetValueOrDefault() || (cboxIncExp.SelectedIndex != 1 || IncExp != 1) && (cboxIncExp.SelectedIndex != 2 || IncExp != 0))
                {
                    foreach (TransCat CatValue in MainWindow.TransCategories)
                    {
                        // Top-level entries are those with Parent 0. Children are found by
                        // matching Parent to this entry's Number, so the whole list is scanned
                        // again for each top-level category.
                        if (CatValue.Parent == 0 && CatValue.CategoryType == IncExp)
                        {
                            // The label passes the category name through AddTransfer, while the
                            // record in cBoxCatType keeps the raw CatValue.Name.
                            cboxCat.Items.Add(IncExpText[IncExp] + ": " + AddTransfer(CatValue.Name));
                            // The last byte marks the level: 0 for a top-level row with an empty
                            // subcategory, 1 for a subcategory row.
                            cBoxCatType.Add(new CBoxCatType(Convert.ToByte(IncExp), CatValue.Name, "", Convert.ToByte(0)));
                            foreach (TransCat CatValue2 in MainWindow.TransCategories)
                            {
                                if (CatValue2.Parent == CatValue.Number && CatValue2.CategoryType == CatValue.CategoryType)
                                {
                                    // Example: an income category "Salary" with child "Bonus"
                                    // yields the items "Income: Salary" and "Income: Salary:
                                    // Bonus". The matching records are (0, "Salary", "", 0) and
                                    // (0, "Salary", "Bonus", 1).
                                    cboxCat.Items.Add(IncExpText[IncExp] + ": " + AddTransfer(CatValue.Name) + ": " + CatValue2.Name);
                                    cBoxCatType.Add(new CBoxCatType(Convert.ToByte(IncExp), CatValue.Name, CatValue2.Name, Convert.ToByte(1)));
                                }
                            }
                        }
                    }
                }
            }
            // Selects the first category of the first type that passed the filter.
            cboxCat.SelectedIndex = 0;
        }

        /// <summary>
        /// The empty first item shifts every event category down by one, so cboxCat1 index i maps
        /// to MainWindow.EventCategories[i - 1]. Index 0 is selected.
        /// </summary>
        private void FillEventCategory()
        {
            cboxCat1.Items.Clear();
            cboxCat1.Items.Add("");
            foreach (string CatName in MainWindow.EventCategories)
            {
                cboxCat1.Items.Add(CatName);
            }
            cboxCat1.SelectedIndex = 0;
        }

        /// <summary>
        /// Index 0 is the all-accounts label, so an account name at combo index i is
        /// MainWindow.Accounts[i - 1]. The method selects index 0.
        /// </summary>
        private void FillAccount()
        {
            string AllAcc = "All account";
            if (MainWindow.Lang.TryGetValue("2412", out string s))
            {
                AllAcc = s;
            }
            cboxAccountS.Items.Clear();
            cboxAccountS.Items.Add(AllAcc);
            foreach (Account AccValue in MainWindow.Accounts)
            {
                cboxAccountS.Items.Add(AccValue.Name);
            }
            cboxAccountS.SelectedIndex = 0;
        }

        /// <summary>
        /// Close raises Window_Closing, which stores the search settings and the window size.
        /// </summary>
        private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// DragMove only works while the left mouse button is down; in any other state it throws
        /// InvalidOperationException.
        /// </summary>
        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Sets the window up in the order its handlers need: PriorityList before the priority
        /// combos and the event rows, SetLanguageText before the Fill* methods (it builds the
        /// GridViews they cast and the items whose indexes they test). WinLoaded is set last, so
        /// the filter handlers wait until both searches run at the end.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FillPriorityList();
            // Both priority combos receive identical entries in the same order, so a priority
            // index means the same in either combo.
            foreach (string p in PriorityList)
            {
                cboxPriorityS.Items.Add(p);
                cboxPriority1.Items.Add(p);
            }
            SetLanguageText();

            // Indexes tested by SearchTransactions: 0 ">", 1 "=", 2 "<"; 0 single, 1 recurring, 2 both.
            cboxRel.Items.Add(">");
            cboxRel.Items.Add("=");
            cboxRel.Items.Add("<");
            comboboxTypeSR.Items.Add("Single");
            comboboxTypeSR.Items.Add("Recurring");
            comboboxTypeSR.Items.Add("Both");

            // cboxIncExp has no selection yet (index -1) because SetLanguageText just cleared and
            // refilled it. FillCategory's tests therefore match neither 1 nor 2, and both types
            // are listed.
            FillCategory();
            FillAccount();
            FillEventCategory();
            LoadTransCategoriesToComboBox();
            LoadAccountsToCombobox();
            LoadEventCategoriesToComboBox();
            LoadNameListInitial();
            LoadNameListInitialEvent();

            // The selections are set here because the items were only just created;
            // SetLanguageText's Clear left every one of these combos unselected.
            cboxDType.SelectedIndex = 0;
            cboxDType1.SelectedIndex = 0;
            cboxIncExp.SelectedIndex = 0;
            cboxRel.SelectedIndex = 0;
            comboboxTypeSR.SelectedIndex = 0;

            // btnLoad stays disabled until MainWindow.lastSearchConfig holds at least one entry.
            btnLoad.IsEnabled = MainWindow.lastSearchConfig.Count > 0;

            // The main window hands on its search box; its prompt text (Lang 2401) is no search.
            string prompt = "Search";
            if (MainWindow.Lang.TryGetValue("2401", out string s))
            {
                prompt = s;
            }
            // Example: a main search box holding "rent" turns on the name filter with "rent",
            // while its prompt text is ignored. Setting IsChecked fires cboxName_Checked, but
            // WinLoaded is still false, so that handler only focuses the box and does not search.
            if (!string.IsNullOrEmpty(searchString) && searchString != prompt)
            {
                cboxName.IsChecked = true;
                tboxNameS.Text = searchString;
                searchFromOut = true;
            }

            // WinLoaded is set just before the two explicit searches, so later checkbox changes
            // start their own searches. Both handlers are called with null event arguments.
            WinLoaded = true;
            btnSearch_Click(this, null);
            btnSearch1_Click(this, null);
        }

        // Save window size and position

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Kept for "Load previous config" the next time the window opens.
            SaveConfigToMem();
            // The size is saved only in the Normal state, so a maximized or minimized window does
            // not overwrite the last restored size.
            if (WindowState == WindowState.Normal)
            {
                // The keys are WinName plus "W" or "H". Removing them before Add leaves one entry
                // per key when the window has been closed before.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");

                MainWindow.winSizes.Add(WinName + "W", ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", ActualHeight);
            }
        }

        /// <summary>
        /// Formats sum using the first entry of MainWindow.Currencies. Dec picks 0 to 4 decimal
        /// places with group separators from the current culture, and the code follows after a
        /// space. Example: Dec 2, sum 1234.5, code "XYZ" gives "1,234.50 XYZ" in an English
        /// culture. Any Dec outside 0 to 4 matches no case and returns the empty string.
        /// </summary>
        private string StringToCurrency(Decimal sum)
        {
            string Summ = "";
            string CurrencyCode = "";

            if (MainWindow.ShowCurrencyCode)
            {
                // When ShowCurrencyCode is false, CurrencyCode stays empty, but every case still
                // appends the separating space, giving for example "1,234.50 ".
                CurrencyCode = MainWindow.Currencies[0].Code;
            }

            switch (MainWindow.Currencies[0].Dec)
            {
                case 0:
                    // With no decimals the value is rounded to whole units, so 1234.6 becomes
                    // "1,235".
                    Summ = sum.ToString("#,##0") + " " + CurrencyCode;
                    break;
                case 1:
                    Summ = sum.ToString("#,##0.0") + " " + CurrencyCode;
                    break;
                case 2:
                    Summ = sum.ToString("#,##0.00") + " " + CurrencyCode;
                    break;
                case 3:
                    Summ = sum.ToString("#,##0.000") + " " + CurrencyCode;
                    break;
                case 4:
                    Summ = sum.ToString("#,##0.0000") + " " + CurrencyCode;
                    break;
            }

            return Summ;
        }

        // Controls behavior methods

        private void cboxName_Checked(object sender, RoutedEventArgs e)
        {
            // Enables and focuses the name box first, so the user can type right after checking.
            tboxNameS.IsEnabled = true;
            tboxNameS.Focus();

            // Checking with an empty name box starts no search. The WinLoaded test also stops a
            // search when Window_Loaded itself checks this box.
            if (WinLoaded && tboxNameS.Text != "")
                btnSearch_Click(this, null);
        }
        private void cboxName_Unchecked(object sender, RoutedEventArgs e)
        {
            tboxNameS.IsEnabled = false;
            // Once loaded, unchecking always reruns the search, whether or not the box held text.
            if (WinLoaded)
                btnSearch_Click(this, null);
        }

        /// <summary>
        /// Enables the date pickers to fit cboxDType's entry: both pickers for index 0, only the
        /// start picker for 1 or 2, and neither for 3 or 4. For index 5 and above, the pickers and
        /// tblockAnd keep the state they had before.
        /// </summary>
        private void cboxDate_Checked(object sender, RoutedEventArgs e)
        {
            cboxDType.IsEnabled = true;

            if (cboxDType.SelectedIndex == 0)
            {
                tblockAnd.Foreground = Brushes.Black;
                dpStart.IsEnabled = true;
                dpEnd.IsEnabled = true;
            }

            if (cboxDType.SelectedIndex == 1 || cboxDType.SelectedIndex == 2)
            {
                tblockAnd.Foreground = Brushes.Black;
                dpStart.IsEnabled = true;
                dpEnd.IsEnabled = false;
            }

            if (cboxDType.SelectedIndex == 3 || cboxDType.SelectedIndex == 4)
            {
                tblockAnd.Foreground = Brushes.Black;
                dpStart.IsEnabled = false;
                dpEnd.IsEnabled = false;
            }

            cboxDType.Focus();
            if (WinLoaded)
                btnSearch_Click(this, null);
        }

        /// <summary>
        /// Disables every date input and greys tblockAnd whatever range is chosen. The range
        /// selection itself is kept, so checking the box again restores the matching pickers.
        /// </summary>
        private void cboxDate_Unchecked(object sender, RoutedEventArgs e)
        {
            cboxDType.IsEnabled = false;
            dpStart.IsEnabled = false;

            tblockAnd.Foreground = Brushes.Gray;
            dpEnd.IsEnabled= false;

            if (WinLoaded)
                btnSearch_Click(this, null);
        }

        /// <summary>
        /// Works like cboxName_Checked: a search runs only after loading and only when the note box
        /// already has text.
        /// </summary>
        private void cboxNote_Checked(object sender, RoutedEventArgs e)
        {
            tboxNoteS.IsEnabled = true;
            tboxNoteS.Focus();
            if (WinLoaded && tboxNoteS.Text != "")
                btnSearch_Click(this, null);
        }
    }
}
