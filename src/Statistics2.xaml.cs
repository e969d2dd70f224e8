/*
 * Builds a month-by-month statistics table of income, expenses, categories, subcategories,
 * transaction names and balances, and draws it into the gridStat grid. Generate runs the whole
 * pipeline in a fixed order. SetTransList picks the transactions in the selected month range, and
 * CreateStatList turns the categories into an ordered list of typed rows in Adatlista1.
 * LoadIntervals cuts the range into months plus one whole-range interval, and CreateStatList2
 * computes one list of interval sums per row into Adatlista2. SetupGrid then lays both lists out
 * as labelled rows and month columns, with limit tooltips. The row, sum and interval lists are
 * static and are shared between these steps by index, so Adatlista1[j] and Adatlista2[j] must
 * always describe the same row.
 */
#region Using
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System;
#endregion
namespace obbevan {
    public partial class Statistics2 : UserControl {
        /// <summary>
        /// When true, LoadIntervals ends each month interval on today's day number instead of the
        /// month's last day, giving month-to-date columns. Because it is static, it applies to
        /// every instance of this control.
        /// </summary>
        public static bool cboxMTBStat = false;
        /// <summary>
        /// Ordered row descriptors for the table, rebuilt by CreateStatList and possibly replaced
        /// by CreateStatList2. The row type selects how CreateStatList2 sums the row and how
        /// SetupGrid styles it. Each entry must stay at the same index as its sums in Adatlista2.
        /// </summary>
        public static List<Statlist1> Adatlista1 = new List<Statlist1>();
        /// <summary>
        /// One entry per Adatlista1 row, at the same index, holding that row's per-interval sums
        /// and their total (Ssum). CreateStatList2 fills it, and SetupGrid reads both lists by the
        /// same index j.
        /// </summary>
        public static List<Statlist2> Adatlista2 = new List<Statlist2>();
        /// <summary>
        /// Month intervals followed by one whole-range interval as the last entry. Every Sum list
        /// in Adatlista2 has one value per entry here, and SetupGrid labels the month columns from
        /// Intervals[k].Begin.
        /// </summary>
        public static List<Interval> Intervals = new List<Interval>();
        /// <summary>
        /// The two events re-raise the requests of the per-row limit buttons built in SetupGrid,
        /// passing this control rather than the button as the sender.
        /// </summary>
        public delegate void UndoUpdateLimHandler2(Statistics2 sender);
        public event UndoUpdateLimHandler2 UndoUpdateFromStatLim2;
        public delegate void SaveAllDataToTemp2(Statistics2 sender);
        public event SaveAllDataToTemp2 SaveAllDataToTempFromStatLim2;
        /// <summary>
        /// Transactions inside the selected month range, filled by SetTransList. Most sum methods
        /// read this list. The running balance and the checks for the no-category and
        /// no-subcategory rows read the full MainWindow.Transactions instead.
        /// </summary>
        List<Transact> TransList = new List<Transact>();
        /// <summary>
        /// Start and end of the shown range. Callers set these before Generate, and they are
        /// shifted by MainWindow.todaySelectedMonthDiffStatB and todaySelectedMonthDiffStatE
        /// whenever they are used.
        /// </summary>
        public DateTime baseDate;
        public DateTime endDate;
        public Statistics2() {
            this.InitializeComponent();
        }
        /// <summary>
        /// Handler wired to each limit button's UndoUpdateFromStatLim in SetupGrid. It does nothing
        /// when no one has subscribed to UndoUpdateFromStatLim2.
        /// </summary>
        public void ToUndoUpdate(Statistics2ButtonNoAnLim sender) {
            if (UndoUpdateFromStatLim2 != null) {
                UndoUpdateFromStatLim2(this);
            }
        }
        /// <summary>
        /// Handler wired to each limit button's SaveAllDataToTempFromStatLim. The button argument
        /// is ignored and this control is passed on instead.
        /// </summary>
        public void ToSaveAllDataToTemp(Statistics2ButtonNoAnLim sender) {
            if (SaveAllDataToTempFromStatLim2 != null) {
                SaveAllDataToTempFromStatLim2(this);
            }
        }
        /// <summary>
        /// On load only the filtered transactions and the row list are built. Intervals, sums and
        /// the grid are produced by Generate, so the table stays empty until Generate is called.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            this.SetTransList();
            this.CreateStatList();
        }
        /// <summary>
        /// Keeps every transaction whose date lies from the first day of the shifted start month
        /// through the last day of the shifted end month. Example: an end date on the 15th with a
        /// shift of -1 moves to the previous month, then becomes day 1 of that month, then day 1 of
        /// the next month minus one day, which is the last day of the previous month.
        /// </summary>
        private void SetTransList() {
            // The list is cleared first, so repeated Generate calls don't pile up earlier
            // selections.
            TransList.Clear();
            foreach (Transact trans1 in MainWindow.Transactions) {
                // Lower bound: day 1 of the month reached by adding the start shift to baseDate.
                // Whatever day baseDate has is dropped here.
                if (trans1.Date >= new DateTime(baseDate.AddMonths(MainWindow.todaySelectedMonthDiffStatB).Year, baseDate.AddMonths(MainWindow.todaySelectedMonthDiffStatB).Month, 1)) {
                    // Upper bound: day 1 of the shifted end month, plus one month, minus one day,
                    // which gives that month's last day whatever its length.
                    if (trans1.Date <= new DateTime(endDate.AddMonths(MainWindow.todaySelectedMonthDiffStatE).Year, endDate.AddMonths(MainWindow.todaySelectedMonthDiffStatE).Month, 1).AddMonths(1).AddDays(-1)) {
                        TransList.Add(trans1);
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds Adatlista1 as the ordered list of rows. For each of income (0) and expense (1)
        /// it adds a header row, then each top-level category with its subcategory, no-subcategory
        /// and transaction-name rows, then a no-category row. It ends with the monthly balance row
        /// and, when allowed, the running balance row. Row types: 0/1 headers, 3 category, 4
        /// subcategory, 5 no subcategory, 6 no category, 8/9/10/11 transaction names under 4/3/5/6,
        /// 2 monthly balance, 7 running balance. Limit codes: -2 means no limit applies, -1 means
        /// no limit was found.
        /// </summary>
        public void CreateStatList() {
            decimal lim;
            // Set when any transaction has an empty account. Together with the selected account,
            // it decides at the end whether the running balance row is added.
            bool allacc = false;
            foreach (Transact trans in MainWindow.Transactions) {
                if (trans.Account == "") {
                    allacc = true;
                }
            }
            // English fallbacks. Each is replaced only when MainWindow.Lang holds the matching
            // key, and the category labels are wrapped in square brackets.
            string catnostring = "[No category]";
            string subcatnostring = "[No subcategory]";
            string MBalancestring = "Monthly balance";
            string RBalancestring = "Running balance";
            string incomestring = "Income";
            string expensestring = "Expense";
            string categorystring = "[Category]";
            string subcategorystring = "[Subcategory]";
            string transstring = "";
            string transcstring = "";
            string transnistring = "";
            string transnecstring = "";
            string transecstring = "";
            string transecistring = "";
            string transnecistring = "";
            string transnectstring = "";
            string transecatstring = "";
            if (MainWindow.Lang.TryGetValue("0440", out transnectstring)) {
                catnostring = "[" + transnectstring + "]";
            }
            if (MainWindow.Lang.TryGetValue("0441", out transnecstring)) {
                subcatnostring = "[" + transnecstring + "]";
            }
            if (MainWindow.Lang.TryGetValue("0433", out transstring)) {
                MBalancestring = transstring;
            }
            if (MainWindow.Lang.TryGetValue("0443", out transcstring)) {
                RBalancestring = transcstring;
            }
            if (MainWindow.Lang.TryGetValue("9902", out transecatstring)) {
                incomestring = transecatstring;
            }
            if (MainWindow.Lang.TryGetValue("9901", out transnistring)) {
                expensestring = transnistring;
            }
            if (MainWindow.Lang.TryGetValue("9903", out transecistring)) {
                categorystring = "[" + transecistring + "]";
            }
            if (MainWindow.Lang.TryGetValue("9904", out transnecistring)) {
                subcategorystring = "[" + transnecistring + "]";
            }
            // Cleared first, because CreateStatList runs both on load and in Generate.
            Adatlista1.Clear();
            // Pass 0 builds the income rows and pass 1 the expense rows. i is also stored as the
            // row's IE value, which the sum methods compare with Trans.IE.
            for (byte i = 0; i <= 1; i++) {
                // Header rows get limit -2 and category number -1, so SetupGrid gives them neither
                // a limit chart nor a "no limit" tooltip.
                if (i == 0) Adatlista1.Add(new Statlist1(0, incomestring, "---income---", "---income---", "---income---", i, -2, -1));
                if (i == 1) Adatlista1.Add(new Statlist1(1, expensestring, "---expense---", "---expense---", "---expense---", i, -2, -1));
                bool Istransfer = false;
                foreach (TransCat Tcat1 in MainWindow.TransCategories) {
                    Istransfer = false;
                    // Category numbers above 10000 mark transfer categories. These are skipped
                    // unless ShowTransferCatinStatView is set, and when shown their label gets "
                    // (Transfer)".
                    if (Tcat1.Number <= 10000 || MainWindow.ShowTransferCatinStatView) {
                        if (Tcat1.Number > 10000) {
                            Istransfer = true;
                        }
                        // Only top-level categories (Parent 0) of the current type start a block.
                        // Subcategories are reached through the inner loop over Parent.
                        if (Tcat1.CategoryType == i && Tcat1.Parent == 0) {
                            // The limit defaults to -1. If several Limit entries name the same
                            // category number, the last one in MainWindow.Limits wins.
                            lim = -1;
                            foreach (Limit Lim1 in MainWindow.Limits) {
                                if (Lim1.CatNumber == Tcat1.Number) lim = Lim1.Lim;
                            }
                            // Income categories always end with -2, whatever limit was found, so
                            // they never show a limit chart or the "no limit" tooltip.
                            if (i == 0) lim = -2;
                            if (!Istransfer) {
                                // The bracketed category label is appended to the display text.
                                // This is what SetupGrid prints in column 0.
                                Adatlista1.Add(new Statlist1(3, Tcat1.Name + " " + categorystring, Tcat1.Name, "---cat---", "---cat---", i, lim, Tcat1.Number));
                            } else {
                                Adatlista1.Add(new Statlist1(3, Tcat1.Name + " (Transfer) " + categorystring, Tcat1.Name, "---cat---", "---cat---", i, lim, Tcat1.Number));
                            }
                            // With subcategories shown, the block lists each subcategory (type 4)
                            // and, if needed, a no-subcategory row (type 5). The category-level
                            // name rows (type 9) are then skipped by the continue below.
                            if (MainWindow.ShowSubcategoriesinStatView) {
                                foreach (TransCat SubTcat in MainWindow.TransCategories) {
                                    // Subcategory limits are looked up the same way, but no income
                                    // override follows, so an income subcategory keeps any limit
                                    // found for it.
                                    lim = -1;
                                    foreach (Limit Lim1 in MainWindow.Limits) {
                                        if (Lim1.CatNumber == SubTcat.Number) lim = Lim1.Lim;
                                    }
                                    // A subcategory belongs here only when its Parent equals this
                                    // category's number and it has the same income/expense type.
                                    if (SubTcat.CategoryType == i && SubTcat.Parent == Tcat1.Number) {
                                        Adatlista1.Add(new Statlist1(4, SubTcat.Name + " " + subcategorystring, Tcat1.Name, SubTcat.Name, "---subcat---", i, lim, SubTcat.Number));
                                        if (MainWindow.ShowTransactionsinStatView) {
                                            // Sfound holds the names already taken. A transaction
                                            // name that occurs several times in the range gives
                                            // one row only, which the matching sum method then
                                            // totals.
                                            List<string> Sfound = new List<string>();
                                            Sfound.Clear();
                                            List<StatlistSubcatDesc> Subcatnamepar = new List<StatlistSubcatDesc>();
                                            Subcatnamepar.Clear();
                                            foreach (Transact Trans2 in TransList) {
                                                if (Trans2.IE == i && Trans2.Category == Tcat1.Name && Trans2.SubCategory == SubTcat.Name) {
                                                    bool Trfound = false;
                                                    foreach (string Fnd in Sfound) {
                                                        if (Fnd == Trans2.Name) {
                                                            Trfound = true;
                                                            break;
                                                        }
                                                    }
                                                    if (!Trfound) {
                                                        Sfound.Add(Trans2.Name);
                                                        Subcatnamepar.Add(new StatlistSubcatDesc(Trans2.Name, Tcat1.Name, SubTcat.Name, SubTcat.Number));
                                                    }
                                                }
                                            }
                                            // Name rows are ordered with string.CompareTo, which
                                            // compares by the current culture rather than by
                                            // character code.
                                            Subcatnamepar.Sort(delegate(StatlistSubcatDesc D1, StatlistSubcatDesc D2) {
                                                return D1.Transname.CompareTo(D2.Transname);
                                            });
                                            foreach (StatlistSubcatDesc item in Subcatnamepar) {
                                                Adatlista1.Add(new Statlist1(8, item.Transname, item.Catname, item.Subcatname, item.Transname, i, -2, item.CatNumber));
                                            }
                                        }
                                    }
                                }
                                // A single no-subcategory row is added if any transaction of this
                                // category and type has an empty subcategory. The break stops
                                // after the first match. The check uses all transactions, so a row
                                // can appear even when the selected range has none; such a row
                                // sums to zero and may be filtered out in CreateStatList2.
                                foreach (Transact Trans2 in MainWindow.Transactions) {
                                    if (Trans2.Category == Tcat1.Name && Trans2.SubCategory == "" && Trans2.IE == i) {
                                        Adatlista1.Add(new Statlist1(5, subcatnostring, Tcat1.Name, subcatnostring, "---nosubcat---", i, -2, -1));
                                        if (MainWindow.ShowTransactionsinStatView) {
                                            List<string> Sfound = new List<string>();
                                            Sfound.Clear();
                                            List<StatlistSubcatDesc> Subcatnamepar = new List<StatlistSubcatDesc>();
                                            Subcatnamepar.Clear();
                                            foreach (Transact Trans3 in TransList) {
                                                if (Trans3.SubCategory == "" && Trans3.IE == i && Trans3.Category == Tcat1.Name) {
                                                    bool Trfound = false;
                                                    foreach (string Fnd in Sfound) {
                                                        if (Fnd == Trans3.Name) {
                                                            Trfound = true;
                                                            break;
                                                        }
                                                    }
                                                    if (!Trfound) {
                                                        Sfound.Add(Trans3.Name);
                                                        // Name rows under the no-subcategory row carry
                                                        // category number -1.
                                                        Subcatnamepar.Add(new StatlistSubcatDesc(Trans3.Name, Tcat1.Name, "---nosubcat---", -1));
                                                    }
                                                }
                                            }
                                            Subcatnamepar.Sort(delegate(StatlistSubcatDesc D1, StatlistSubcatDesc D2) {
                                                return D1.Transname.CompareTo(D2.Transname);
                                            });
                                            foreach (StatlistSubcatDesc item in Subcatnamepar) {
                                                Adatlista1.Add(new Statlist1(10, item.Transname, item.Catname, subcatnostring, item.Transname, i, -2, item.CatNumber));
                                            }
                                        }
                                        break;
                                    }
                                }
                                // Skips the category-level name listing below, which would
                                // otherwise repeat the names already listed under each
                                // subcategory.
                                continue;
                            }
                            // Without subcategories, the category's distinct transaction names are
                            // listed directly as type 9 rows, whatever their subcategory.
                            if (MainWindow.ShowTransactionsinStatView) {
                                List<string> Sfound = new List<string>();
                                Sfound.Clear();
                                List<StatlistSubcatDesc> Subcatnamepar = new List<StatlistSubcatDesc>();
                                Subcatnamepar.Clear();
                                foreach (Transact Trans2 in TransList) {
                                    if (Trans2.Category == Tcat1.Name && Trans2.IE == i) {
                                        bool Trfound = false;
                                        foreach (string Fnd in Sfound) {
                                            if (Fnd == Trans2.Name) {
                                                Trfound = true;
                                                break;
                                            }
                                        }
                                        if (!Trfound) {
                                            Sfound.Add(Trans2.Name);
                                            Subcatnamepar.Add(new StatlistSubcatDesc(Trans2.Name, Trans2.Category, "---cat---", Tcat1.Number));
                                        }
                                    }
                                }
                                Subcatnamepar.Sort(delegate(StatlistSubcatDesc D1, StatlistSubcatDesc D2) {
                                    return D1.Transname.CompareTo(D2.Transname);
                                });
                                foreach (StatlistSubcatDesc item in Subcatnamepar) {
                                    Adatlista1.Add(new Statlist1(9, item.Transname, item.Catname, item.Subcatname, item.Transname, i, -2, item.CatNumber));
                                }
                            }
                        }
                    }
                }
                // Adds one no-category row (type 6) per pass if any transaction of this type has
                // an empty category, again checked against all transactions and stopping at the
                // first match.
                foreach (Transact Trans1 in MainWindow.Transactions) {
                    if (Trans1.Category == "" && Trans1.IE == i) {
                        Adatlista1.Add(new Statlist1(6, catnostring, catnostring, catnostring, "---nocat---", i, -2, -1));
                        if (MainWindow.ShowTransactionsinStatView) {
                            List<string> Sfound = new List<string>();
                            Sfound.Clear();
                            List<StatlistSubcatDesc> Subcatnamepar = new List<StatlistSubcatDesc>();
                            Subcatnamepar.Clear();
                            foreach (Transact Trans2 in TransList) {
                                if (Trans2.Category == "" && Trans2.IE == i) {
                                    bool Trfound = false;
                                    foreach (string Fnd in Sfound) {
                                        if (Fnd == Trans2.Name) {
                                            Trfound = true;
                                            break;
                                        }
                                    }
                                    if (!Trfound) {
                                        Sfound.Add(Trans2.Name);
                                        // No-category name rows carry -1 as their category number.
                                        Subcatnamepar.Add(new StatlistSubcatDesc(Trans2.Name, "---nocat---", "---nosubcat---", -1));
                                    }
                                }
                            }
                            Subcatnamepar.Sort(delegate(StatlistSubcatDesc D1, StatlistSubcatDesc D2) {
                                return D1.Transname.CompareTo(D2.Transname);
                            });
                            foreach (StatlistSubcatDesc item in Subcatnamepar) {
                                Adatlista1.Add(new Statlist1(11, item.Transname, catnostring, catnostring, item.Transname, i, -2, item.CatNumber));
                            }
                        }
                        break;
                    }
                }
            }
            // The monthly balance row uses IE 2. Being neither 0 nor 1, it matches none of the
            // per-type filters and is summed as income minus expense by LoadType2ToStatList2.
            Adatlista1.Add(new Statlist1(2, MBalancestring, "---balance---", "---balance---", "---balance---", 2, -2, -1));
            // The running balance row (IE 3) is left out only when some transaction has no account
            // and all accounts are selected. Its IE of 3 also matters in SetupGrid, where it keeps
            // a null button from being touched.
            if (!allacc || MainWindow.AccountStat != "All account") {
                Adatlista1.Add(new Statlist1(7, RBalancestring, "---rbalance---", "---rbalance---", "---balance---", 3, -2, -1));
            }
        }
        /// <summary>
        /// Fills Intervals with one interval per month of the shifted range, then one interval
        /// spanning the whole range. Example: a start on day 1 of a month and an end two months
        /// later give three month intervals with indexes 0 to 2. The loop then stops and adds index
        /// 3, running from the start to the last day of the end month.
        /// </summary>
        private void LoadIntervals() {
            Intervals.Clear();
            // Unlike SetTransList, the start keeps its day of month. Each month interval begins on
            // that day of its month, while the end is always a month end.
            DateTime ActualDate = baseDate.AddMonths(MainWindow.todaySelectedMonthDiffStatB);
            DateTime temp = new DateTime(endDate.AddMonths(MainWindow.todaySelectedMonthDiffStatE).Year, endDate.AddMonths(MainWindow.todaySelectedMonthDiffStatE).Month, 1);
            DateTime End = temp.AddMonths(1).AddDays(-1);
            bool end = false;
            int k = 0;
            // The do-while always adds at least one month interval, even when the shifted end lies
            // before the start.
            do {
                // Full-month mode: the interval ends on the last day of its month, found as day 1
                // plus one month minus one day.
                if (!cboxMTBStat) {
                    Intervals.Add(new Interval(k, ActualDate.AddMonths(k), new DateTime(ActualDate.AddMonths(k).Year, ActualDate.AddMonths(k).Month, 1).AddMonths(1).AddDays(-1)));
                } else {
                    // Month-to-date mode: the end day is today's day capped at the month length.
                    // Example: on the 31st, a 30-day month ends on day 30 and a 28-day month on
                    // day 28.
                    int day = Math.Min(System.DateTime.Today.Day, DateTime.DaysInMonth(ActualDate.AddMonths(k).Year, ActualDate.AddMonths(k).Month));
                    Intervals.Add(new Interval(k, ActualDate.AddMonths(k), new DateTime(ActualDate.AddMonths(k).Year, ActualDate.AddMonths(k).Month, day)));
                }
                // The loop stops once the next month's start would pass the last day of the range,
                // so the last month interval is the one containing that end.
                if (ActualDate.AddMonths(k + 1) > End) {
                    end = true;
                }
                k++;
                if (end) {
                    // The whole-range interval uses the same index as the next month would. Its
                    // sum is counted again in Ssum, which is why the totals take it off again.
                    Intervals.Add(new Interval(k, ActualDate, End));
                }
            } while (!(end == true));
        }
        /// <summary>
        /// Builds Adatlista2 by running, for each row of Adatlista1 in order, the sum method that
        /// matches its type. Each method adds exactly one entry, so the two lists stay aligned by
        /// index. Intervals must already be loaded.
        /// </summary>
        private void CreateStatList2() {
            Adatlista2.Clear();
            // Every row type from 0 to 11 has a branch here. A row of any other type would add no
            // sums and shift every later row out of line with its sums.
            foreach (Statlist1 Adatlista1_1 in Adatlista1) {
                if (Adatlista1_1.Type == 0) {
                    LoadType01ToStatList2(0);
                }
                if (Adatlista1_1.Type == 1) {
                    LoadType01ToStatList2(1);
                }
                if (Adatlista1_1.Type == 2) {
                    LoadType2ToStatList2();
                }
                if (Adatlista1_1.Type == 3) {
                    LoadType3ToStatList2(Adatlista1_1.IE, Adatlista1_1.Category);
                }
                if (Adatlista1_1.Type == 4) {
                    LoadType4ToStatList2(Adatlista1_1.IE, Adatlista1_1.Category, Adatlista1_1.Subcategory);
                }
                if (Adatlista1_1.Type == 5) {
                    LoadType5ToStatList2(Adatlista1_1.IE, Adatlista1_1.Category);
                }
                if (Adatlista1_1.Type == 6) {
                    LoadType6ToStatList2(Adatlista1_1.IE);
                }
                if (Adatlista1_1.Type == 7) {
                    LoadType7ToStatList2();
                }
                if (Adatlista1_1.Type == 8) {
                    LoadType8ToStatList2(Adatlista1_1.IE, Adatlista1_1.Category, Adatlista1_1.Subcategory, Adatlista1_1.Description);
                }
                if (Adatlista1_1.Type == 9) {
                    LoadType9ToStatList2(Adatlista1_1.IE, Adatlista1_1.Category, Adatlista1_1.Description);
                }
                if (Adatlista1_1.Type == 10) {
                    LoadType10ToStatList2(Adatlista1_1.IE, Adatlista1_1.Category, Adatlista1_1.Description);
                }
                if (Adatlista1_1.Type == 11) {
                    LoadType11ToStatList2(Adatlista1_1.IE, Adatlista1_1.Description);
                }
            }
            // With empty categories hidden, rows are dropped together with their sums by walking
            // both lists with one index.
            if (!MainWindow.ShowEmptycategoriesinStatView) {
                List<Statlist1> temp1L = new List<Statlist1>();
                List<Statlist2> temp2L = new List<Statlist2>();
                int i = 0;
                foreach (Statlist2 Adatlista2_1 in Adatlista2) {
                    // A row is kept when its total is non-zero, or when it is a header or monthly
                    // balance row (type below 3), or the running balance row. The running balance
                    // row must be named here because its Ssum is always 0.
                    if (Adatlista2_1.Ssum != 0 || Adatlista1[i].Type < 3 || Adatlista1[i].Type == 7) {
                        temp2L.Add(Adatlista2_1);
                        temp1L.Add(Adatlista1[i]);
                    }
                    i++;
                }
                // Both static lists are swapped for new instances, not edited in place. Any
                // reference taken to the old lists before this point no longer matches the table.
                Adatlista1 = temp1L;
                Adatlista2 = temp2L;
            }
        }
        /// <summary>
        /// Sums income (ie 0) or expense (ie 1) per interval for the header rows. Only transactions
        /// of the selected account are counted, unless all accounts are selected.
        /// </summary>
        private void LoadType01ToStatList2(byte ie) {
            List<decimal> sumlist = new List<decimal>();
            sumlist.Clear();
            foreach (Interval interval in Intervals) {
                decimal sum = 0;
                foreach (Transact Trans in TransList) {
                    // Transfer-category transactions are left out only when all accounts are
                    // selected. With one account selected, transfers in and out of it are counted.
                    if ((!IsTransferCategory(Trans.Category, Trans.IE) && MainWindow.AccountStat == "All account") || MainWindow.AccountStat != "All account") {
                        if (Trans.Date >= interval.Begin && Trans.Date <= interval.End && Trans.IE == ie) {
                            if (Trans.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account") {
                                sum += Trans.Price;
                            }
                        }
                    }
                }
                sumlist.Add(sum);
            }
            // Ssum adds every entry, including the whole-range interval. For full months this is
            // about twice the range total, and SetupGrid takes the last entry off again.
            decimal ssum = 0;
            foreach (decimal item in sumlist) {
                ssum += item;
            }
            Adatlista2.Add(new Statlist2(sumlist, ssum));
        }
        /// <summary>
        /// Monthly balance: income minus expense per interval, with the same account and transfer
        /// filters as the header rows. Example: income 500 and expense 320 in a month give 180.
        /// </summary>
        private void LoadType2ToStatList2() {
            List<decimal> sumlist = new List<decimal>();
            sumlist.Clear();
            foreach (Interval interval in Intervals) {
                decimal sum = 0;
                foreach (Transact Trans in TransList) {
                    if ((!IsTransferCategory(Trans.Category, Trans.IE) && MainWindow.AccountStat == "All account") || MainWindow.AccountStat != "All account") {
                        if (Trans.Date >= interval.Begin && Trans.Date <= interval.End) {
                            if (Trans.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account") {
                                if (Trans.IE == 0) sum += Trans.Price;
                                if (Trans.IE == 1) sum -= Trans.Price;
                            }
                        }
                    }
                }
                sumlist.Add(sum);
            }
            decimal ssum = 0;
            foreach (decimal item in sumlist) {
                ssum += item;
            }
            Adatlista2.Add(new Statlist2(sumlist, ssum));
        }
        /// <summary>
        /// Category row: the sum of one category's transactions of the given type per interval,
        /// with any subcategory. Transfers are not filtered out here, because transfer categories
        /// only get rows when they are meant to be shown.
        /// </summary>
        private void LoadType3ToStatList2(byte ie, string category) {
            List<decimal> sumlist = new List<decimal>();
            sumlist.Clear();
            foreach (Interval interval in Intervals) {
                decimal sum = 0;
                foreach (Transact Trans in TransList) {
                    if (Trans.Date >= interval.Begin && Trans.Date <= interval.End && Trans.IE == ie && Trans.Category == category) {
                        if (Trans.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account") {
                            sum += Trans.Price;
                        }
                    }
                }
                sumlist.Add(sum);
            }
            decimal ssum = 0;
            foreach (decimal item in sumlist) {
                ssum += item;
            }
            Adatlista2.Add(new Statlist2(sumlist, ssum));
        }
        /// <summary>
        /// Subcategory row: category, subcategory and type must all match.
        /// </summary>
        private void LoadType4ToStatList2(byte ie, string category, string subcategory) {
            List<decimal> sumlist = new List<decimal>();
            sumlist.Clear();
            foreach (Interval interval in Intervals) {
                decimal sum = 0;
                foreach (Transact Trans in TransList) {
                    if (Trans.Date >= interval.Begin && Trans.Date <= interval.End && Trans.IE == ie && Trans.Category == category && Trans.SubCategory == subcategory) {
                        if (Trans.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account") {
                            sum += Trans.Price;
                        }
                    }
                }
                sumlist.Add(sum);
            }
            decimal ssum = 0;
            foreach (decimal item in sumlist) {
                ssum += item;
            }
            Adatlista2.Add(new Statlist2(sumlist, ssum));
        }
        /// <summary>
        /// No-subcategory row: the category matches and the subcategory is empty.
        /// </summary>
        private void LoadType5ToStatList2(byte ie, string category) {
            List<decimal> sumlist = new List<decimal>();
            sumlist.Clear();
            foreach (Interval interval in Intervals) {
                decimal sum = 0;
                foreach (Transact Trans in TransList) {
                    if (Trans.Date >= interval.Begin && Trans.Date <= interval.End && Trans.IE == ie && Trans.Category == category && Trans.SubCategory == "") {
                        if (Trans.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account") {
                            sum += Trans.Price;
                        }
                    }
                }
                sumlist.Add(sum);
            }
            decimal ssum = 0;
            foreach (decimal item in sumlist) {
                ssum += item;
            }
            Adatlista2.Add(new Statlist2(sumlist, ssum));
        }
        /// <summary>
        /// No-category row: both category and subcategory must be empty, so a transaction with a
        /// subcategory but no category is not counted here.
        /// </summary>
        private void LoadType6ToStatList2(byte ie) {
            List<decimal> sumlist = new List<decimal>();
            sumlist.Clear();
            foreach (Interval interval in Intervals) {
                decimal sum = 0;
                foreach (Transact Trans in TransList) {
                    if (Trans.Date >= interval.Begin && Trans.Date <= interval.End && Trans.IE == ie && Trans.Category == "" && Trans.SubCategory == "") {
                        if (Trans.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account") {
                            sum += Trans.Price;
                        }
                    }
                }
                sumlist.Add(sum);
            }
            decimal ssum = 0;
            foreach (decimal item in sumlist) {
                ssum += item;
            }
            Adatlista2.Add(new Statlist2(sumlist, ssum));
        }
        /// <summary>
        /// Running balance: each value is the balance at the close of the interval's last day. It
        /// starts from a known balance (Main_Bal) taken at the start of ActualDate and moves
        /// forward or back to interval.End. This method reads all transactions, not only the
        /// selected range.
        /// </summary>
        private void LoadType7ToStatList2() {
            List<decimal> sumlist = new List<decimal>();
            sumlist.Clear();
            decimal sum = 0;
            // ActualDate stays today in all-accounts mode, and also when the selected account is
            // not found in MainWindow.Accounts. In that case Main_Bal stays 0.
            DateTime ActualDate = DateTime.Today;
            decimal Main_Bal = 0;
            // A single account starts from its opening balance (IBalance) on its opening date
            // (IDate). Transactions dated on IDate itself are added later, so IBalance is taken as
            // the balance before that day.
            if (MainWindow.AccountStat != "All account") {
                foreach (Account Acc in MainWindow.Accounts) {
                    if (Acc.Name == MainWindow.AccountStat) {
                        ActualDate = Acc.IDate;
                        Main_Bal = Acc.IBalance;
                        break;
                    }
                }
            } else {
                // All accounts: each account's opening balance is carried to the start of today.
                // Non-transfer transactions from IDate up to yesterday are applied; those from
                // today up to a later IDate are reversed. The results are added into Main_Bal.
                decimal newsum = 0;
                foreach (Account Acc in MainWindow.Accounts) {
                    newsum = Acc.IBalance;
                    foreach (Transact Trans in MainWindow.Transactions) {
                        if (!IsTransferCategory(Trans.Category, Trans.IE)) {
                            // An opening date in the past: income raises and expense lowers the
                            // balance. Example: opening balance 1000 with income 200 and expense
                            // 50 since then gives 1150.
                            if (Trans.Date >= Acc.IDate && Trans.Date < ActualDate && Acc.Name == Trans.Account) {
                                if (Trans.IE == 0) newsum += Trans.Price;
                                if (Trans.IE == 1) newsum -= Trans.Price;
                            }
                            // An opening date in the future: transactions between today and the
                            // opening date are undone, so the balance is stated for today.
                            if (Trans.Date < Acc.IDate && Trans.Date >= ActualDate && Acc.Name == Trans.Account) {
                                if (Trans.IE == 0) newsum -= Trans.Price;
                                if (Trans.IE == 1) newsum += Trans.Price;
                            }
                        }
                    }
                    Main_Bal += newsum;
                }
            }
            // Each interval starts again from Main_Bal and applies only the transactions between
            // ActualDate and interval.End.
            foreach (Interval interval in Intervals) {
                sum = Main_Bal;
                foreach (Transact Trans in MainWindow.Transactions) {
                    if ((!IsTransferCategory(Trans.Category, Trans.IE) && MainWindow.AccountStat == "All account") || MainWindow.AccountStat != "All account") {
                        // Transactions dated exactly on interval.End are added here in two cases:
                        // a single account when interval.End equals its opening date, and, in
                        // all-accounts mode, any account. This makes the value include the
                        // interval's last day.
                        if ((Trans.Date == interval.End && interval.End == ActualDate && MainWindow.AccountStat == Trans.Account) ||
                            (Trans.Date == interval.End && ActualDate == DateTime.Today && MainWindow.AccountStat == "All account")) {
                            if (Trans.IE == 0) sum += Trans.Price;
                            if (Trans.IE == 1) sum -= Trans.Price;
                        }
                        // In single-account mode, the account's transactions on interval.End are
                        // added here when that day is not the opening date. Together with the line
                        // above, each such transaction is added exactly once.
                        if (Trans.Date == interval.End && ActualDate != interval.End && MainWindow.AccountStat == Trans.Account) {
                            if (Trans.IE == 0) sum += Trans.Price;
                            if (Trans.IE == 1) sum -= Trans.Price;
                        }
                        // An interval ending after ActualDate: transactions from ActualDate up to
                        // the day before interval.End are added.
                        if (Trans.Date >= ActualDate && Trans.Date < interval.End) {
                            if (MainWindow.AccountStat == Trans.Account || MainWindow.AccountStat == "All account") {
                                if (Trans.IE == 0) sum += Trans.Price;
                                if (Trans.IE == 1) sum -= Trans.Price;
                            }
                        }
                        // An interval ending before ActualDate: transactions from interval.End up
                        // to the day before ActualDate are undone. Those on interval.End are added
                        // back above. Example: a balance of 1000 at the start of ActualDate, a
                        // later expense of 200, and income of 50 on interval.End: +200 and -50
                        // here, +50 above, which gives 1200.
                        if (Trans.Date < ActualDate && Trans.Date >= interval.End) {
                            if (MainWindow.AccountStat == Trans.Account || MainWindow.AccountStat == "All account") {
                                if (Trans.IE == 0) sum -= Trans.Price;
                                if (Trans.IE == 1) sum += Trans.Price;
                            }
                        }
                    }
                }
                sumlist.Add(sum);
            }
            // The total is stored as 0, since balances are not summed. CreateStatList2 keeps this
            // row by type and SetupGrid shows "-" for its total.
            Adatlista2.Add(new Statlist2(sumlist, 0));
        }
        /// <summary>
        /// Transaction-name row under a subcategory: type, category, subcategory and name must all
        /// match.
        /// </summary>
        private void LoadType8ToStatList2(byte ie, string category, string subcategory, string description) {
            List<decimal> sumlist = new List<decimal>();
            sumlist.Clear();
            foreach (Interval interval in Intervals) {
                decimal sum = 0;
                foreach (Transact Trans in TransList) {
                    if (Trans.Date >= interval.Begin && Trans.Date <= interval.End && Trans.IE == ie && Trans.Category == category && Trans.SubCategory == subcategory && Trans.Name == description) {
                        if (Trans.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account") {
                            sum += Trans.Price;
                        }
                    }
                }
                sumlist.Add(sum);
            }
            decimal ssum = 0;
            foreach (decimal item in sumlist) {
                ssum += item;
            }
            Adatlista2.Add(new Statlist2(sumlist, ssum));
        }

        /// <summary>
        /// Name row under the no-subcategory row: the subcategory must be empty and the category
        /// and name must match.
        /// </summary>
        private void LoadType10ToStatList2(byte ie, string category, string description) {
            List<decimal> sumlist = new List<decimal>();
            sumlist.Clear();
            foreach (Interval interval in Intervals) {
                decimal sum = 0;
                foreach (Transact Trans in TransList) {
                    if (Trans.Date >= interval.Begin && Trans.Date <= interval.End && Trans.IE == ie && Trans.Category == category && Trans.SubCategory == "" && Trans.Name == description) {
                        if (Trans.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account") {
                            sum += Trans.Price;
                        }
                    }
                }
                sumlist.Add(sum);
            }
            decimal ssum = 0;
            foreach (decimal item in sumlist) {
                ssum += item;
            }
            Adatlista2.Add(new Statlist2(sumlist, ssum));
        }

        /// <summary>
        /// Name row under the no-category row: category and subcategory both empty and the name
        /// matching.
        /// </summary>
        private void LoadType11ToStatList2(byte ie, string description) {
            List<decimal> sumlist = new List<decimal>();
            sumlist.Clear();
            foreach (Interval interval in Intervals) {
                decimal sum = 0;
                foreach (Transact Trans in TransList) {
                    if (Trans.Date >= interval.Begin && Trans.Date <= interval.End && Trans.IE == ie && Trans.Category == "" && Trans.SubCategory == "" && Trans.Name == description) {
                        if (Trans.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account") {
                            sum += Trans.Price;
                        }
                    }
                }
                sumlist.Add(sum);
            }
            decimal ssum = 0;
            foreach (decimal item in sumlist) {
                ssum += item;
            }
            Adatlista2.Add(new Statlist2(sumlist, ssum));
        }

        /// <summary>
        /// Name row directly under a category: the subcategory is ignored, so the same name in
        /// different subcategories is counted together.
        /// </summary>
        private void LoadType9ToStatList2(byte ie, string category, string description) {
            List<decimal> sumlist = new List<decimal>();
            sumlist.Clear();
            foreach (Interval interval in Intervals) {
                decimal sum = 0;
                foreach (Transact Trans in TransList) {
                    if (Trans.Date >= interval.Begin && Trans.Date <= interval.End && Trans.IE == ie && Trans.Category == category && Trans.Name == description) {
                        if (Trans.Account == MainWindow.AccountStat || MainWindow.AccountStat == "All account") {
                            sum += Trans.Price;
                        }
                    }
                }
                sumlist.Add(sum);
            }
            decimal ssum = 0;
            foreach (decimal item in sumlist) {
                ssum += item;
            }
            Adatlista2.Add(new Statlist2(sumlist, ssum));
        }
        /// <summary>
        /// Draws the table into gridStat. Column 0 holds one label per row, each month interval
        /// gets a column, and the whole-range interval and the totals share the last column. Row 0
        /// holds the month headers. Table row j goes to grid row j+1. Expense categories and
        /// subcategories with a positive limit get a bar-chart tooltip comparing spending with the
        /// limit per month and over the whole range.
        /// </summary>
        private void SetupGrid() {
            string totalsstring = "Totals";
            string overspendsstr = "Overspending:";
            string remainingsstr = "Remaining:";
            string spendinglimitnotset = "No limit defined";
            string limitstr = "Limit:";
            string mlimitstr = "Monthly limit:";
            string transtString = "";
            string transtcString = "";
            string transtncString = "";
            string transnofLimString = "";
            string transmlimString = "";
            string transtncmlimString = "";
            // Localized labels replace the English defaults when the key exists. Most of them gain
            // a trailing colon.
            if (MainWindow.Lang.TryGetValue("0444", out transtString)) {
                totalsstring = transtString;
            }
            if (MainWindow.Lang.TryGetValue("0445", out transtcString)) {
                overspendsstr = transtcString + ":";
            }
            if (MainWindow.Lang.TryGetValue("0446", out transtncString)) {
                remainingsstr = transtncString + ":";
            }
            if (MainWindow.Lang.TryGetValue("0447", out transnofLimString)) {
                spendinglimitnotset = transnofLimString;
            }
            if (MainWindow.Lang.TryGetValue("1601", out transmlimString)) {
                limitstr = transmlimString + ":";
            }
            if (MainWindow.Lang.TryGetValue("0448", out transtncmlimString)) {
                mlimitstr = transtncmlimString + ":";
            }
            // Semi-transparent row shades, a fully transparent header background, and red/green
            // for over or within limit.
            SolidColorBrush acccol = new SolidColorBrush(Color.FromArgb(100, 220, 220, 220));
            SolidColorBrush acccol2 = new SolidColorBrush(Color.FromArgb(100, 220, 220, 220));
            SolidColorBrush zerocol = new SolidColorBrush(Color.FromArgb(100, 180, 180, 180));
            SolidColorBrush headinglinecol = new SolidColorBrush(Color.FromArgb(255, 130, 160, 210));
            SolidColorBrush nolimitscol = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            SolidColorBrush overspendcol = new SolidColorBrush(Colors.Red);
            SolidColorBrush okspendcol = new SolidColorBrush(Colors.Green);
            SolidColorBrush underlinecol = new SolidColorBrush(Color.FromArgb(255, 65, 65, 65));
            gridStat.Visibility = System.Windows.Visibility.Visible;
            // Row and column definitions are rebuilt from scratch. Generate has already removed
            // the old children.
            gridStat.RowDefinitions.Clear();
            gridStat.ColumnDefinitions.Clear();
            // Row 0, 30 pixels high, holds the month headers. Column 0 sizes itself to the longest
            // row label.
            gridStat.RowDefinitions.Add(new RowDefinition {
                Height = new GridLength(30.0, GridUnitType.Pixel)
            });
            gridStat.ColumnDefinitions.Add(new ColumnDefinition {
                Width = new GridLength(1.0, GridUnitType.Auto)
            });
            // kl counts subcategory-level rows (types 4 and 5) since the last category or header.
            // It is reset on types below 4 and on type 6, so shading alternates within each
            // category.
            int kl = 0;
            for (int j = 0; j < Adatlista1.Count; j++) {
                gridStat.RowDefinitions.Add(new RowDefinition {
                    Height = new GridLength(25.0, GridUnitType.Pixel)
                });
                // Expense category and subcategory rows get a label that carries its own limit
                // button. Its events are relayed to this control's listeners through ToUndoUpdate
                // and ToSaveAllDataToTemp.
                if ((Adatlista1[j].Type == 3 || Adatlista1[j].Type == 4) && Adatlista1[j].IE == 1) {
                    Statistics2ButtonNoAnLim btnlim = new Statistics2ButtonNoAnLim();
                    btnlim.UndoUpdateFromStatLim += ToUndoUpdate;
                    btnlim.SaveAllDataToTempFromStatLim += ToSaveAllDataToTemp;
                    // The category number goes in the button image's Tag, which is how the button
                    // knows which category's limit it belongs to.
                    btnlim.btnImage.Tag = Adatlista1[j].CatNumber;
                    string trans5str123 = "";
                    if (MainWindow.Lang.TryGetValue("0448", out trans5str123)) {
                        btnlim.btnImage.ToolTip = trans5str123;
                    }
                    if (Adatlista1[j].Type == 3 || Adatlista1[j].Type == 6) {
                        btnlim.tblockButton.FontSize = 12; btnlim.tblockButton.Margin = new Thickness(5, 0, 20, 0); btnlim.tblockButton.FontWeight = FontWeights.Bold; btnlim.brdBackGround.Background = zerocol;
                    }
                    if (Adatlista1[j].Type == 4 || Adatlista1[j].Type == 5) {
                        btnlim.tblockButton.Margin = new Thickness(5, 0, 20, 0); btnlim.tblockButton.FontSize = 12; btnlim.tblockButton.Foreground = underlinecol;
                    }
                    // Reset and alternation follow the same pattern as for plain labels below.
                    if (Adatlista1[j].Type < 4 || Adatlista1[j].Type == 6) {
                        kl = 0;
                    }
                    if (Adatlista1[j].Type == 4 || Adatlista1[j].Type == 5) {
                        if (kl++ % 2 == 0) {
                            btnlim.brdBackGround.Background = acccol;
                        } else {
                            btnlim.brdBackGround.Background = acccol2;
                        }
                    }
                    btnlim.ToolTip = null;
                    // The limit label also records its table row index.
                    btnlim.RowIndex = j;
                    btnlim.SetValue(Grid.ColumnProperty, 0);
                    btnlim.SetValue(Grid.RowProperty, j + 1);
                    // AddTransferToList can append " (Transfer)" to the label text.
                    btnlim.tblockButton.Text = AddTransferToList(Adatlista1[j].Name, Adatlista1[j].IE);
                    gridStat.Children.Add(btnlim);
                    continue;
                }
                // Every other row gets a plain label: headers and balances in bold on the heading
                // colour, categories and no-category rows in bold grey, subcategory rows in a
                // darker font, and transaction names smaller, indented, on white.
                Statistics2ButtonNoAn btn = new Statistics2ButtonNoAn();
                if (Adatlista1[j].Type < 3 || Adatlista1[j].Type == 7) {
                    btn.tblockButton.FontSize = 12; btn.tblockButton.FontWeight = FontWeights.Bold; btn.brdBackGround.Background = headinglinecol;
                }
                if (Adatlista1[j].Type == 3 || Adatlista1[j].Type == 6) {
                    btn.tblockButton.FontSize = 12; btn.tblockButton.Margin = new Thickness(5, 0, 20, 0); btn.tblockButton.FontWeight = FontWeights.Bold; btn.brdBackGround.Background = zerocol;
                }
                if (Adatlista1[j].Type == 4 || Adatlista1[j].Type == 5) {
                    btn.tblockButton.Margin = new Thickness(5, 0, 20, 0); btn.tblockButton.FontSize = 12; btn.tblockButton.Foreground = underlinecol;
                }
                if (Adatlista1[j].Type == 8 || Adatlista1[j].Type == 10 || Adatlista1[j].Type == 11 || Adatlista1[j].Type == 9) {
                    btn.tblockButton.Margin = new Thickness(15, 0, 20, 0); btn.tblockButton.FontSize = 10; btn.tblockButton.Foreground = Brushes.Black; btn.brdBackGround.Background = Brushes.White;
                }
                if (Adatlista1[j].Type < 4 || Adatlista1[j].Type == 6) {
                    kl = 0;
                }
                if (Adatlista1[j].Type == 4 || Adatlista1[j].Type == 5) {
                    if (kl++ % 2 == 0) {
                        btn.brdBackGround.Background = acccol;
                    } else {
                        btn.brdBackGround.Background = acccol2;
                    }
                }
                btn.SetValue(Grid.ColumnProperty, 0);
                btn.SetValue(Grid.RowProperty, j + 1);
                btn.tblockButton.Text = AddTransferToList(Adatlista1[j].Name, Adatlista1[j].IE);
                gridStat.Children.Add(btn);
            }
            kl = 0;
            // Fills the value cells: one per row and interval. Grid column k+1 matches
            // Intervals[k], so the whole-range value lands in the last column.
            for (int j = 0; j < Adatlista2.Count; j++) {
                for (int k = 0; k < Adatlista2[j].Sum.Count; k++) {
                    // Column definitions and header labels are created only while handling the
                    // first row. This relies on Adatlista2 being non-empty, which the header and
                    // monthly balance rows, never filtered out, ensure.
                    if (j == 0) {
                        System.Globalization.DateTimeFormatInfo dateformat1 = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                        Statistics2ButtonNoAn btn = new Statistics2ButtonNoAn();
                        btn.brdBackGround.Background = nolimitscol;
                        // Month columns are 110 pixels wide and headed with the interval start
                        // formatted as month name and year in the current culture. The last column
                        // is 135 pixels wide and headed with the totals label.
                        if (k < Adatlista2[j].Sum.Count - 1) {
                            gridStat.ColumnDefinitions.Add(new ColumnDefinition {
                                Width = new GridLength(110.0, GridUnitType.Pixel)
                            });
                            btn.tblockButton.Text = Intervals[k].Begin.ToString("MMMM yyyy", dateformat1);
                        } else if (k == Adatlista2[j].Sum.Count - 1) {
                            gridStat.ColumnDefinitions.Add(new ColumnDefinition {
                                Width = new GridLength(135.0, GridUnitType.Pixel)
                            });
                            btn.tblockButton.Text = totalsstring;
                        }
                        btn.SetValue(Grid.ColumnProperty, k + 1);
                        btn.SetValue(Grid.RowProperty, 0);
                        gridStat.Children.Add(btn);
                    }
                    Statistics2Button btn1 = new Statistics2Button();
                    btn1.tblockButton.TextAlignment = TextAlignment.Right;
                    btn1.tblockButton.Text = StringToDecimal(Adatlista2[j].Sum[k]);
                    // The chart is filled only for a positive limit. A limit of 0 gets no chart,
                    // but it still colours the value further down.
                    if (Adatlista1[j].Limit > 0) {
                        if (Adatlista1[j].Limit >= 0 && Adatlista2[j].Sum[k] > Adatlista1[j].Limit) {
                            // Over the limit: the 196-pixel bar is split into the part up to the
                            // limit and the excess. Example: limit 100 and sum 150 give 196 × 100
                            // / 150 ≈ 130.7 px and ≈ 65.3 px, with 50 shown as overspending.
                            btn1.ToolTipChart.borderC0.Width = Convert.ToDouble(new decimal(196) * (Adatlista1[j].Limit / Adatlista2[j].Sum[k]));
                            btn1.ToolTipChart.borderC2.Width = 196 - Convert.ToDouble(new decimal(196) * (Adatlista1[j].Limit / Adatlista2[j].Sum[k]));
                            btn1.ToolTipChart.borderC0_2.Width = Convert.ToDouble(new decimal(196) * (Adatlista1[j].Limit / Adatlista2[j].Sum[k]));
                            btn1.ToolTipChart.borderC2_2.Width = 196 - Convert.ToDouble(new decimal(196) * (Adatlista1[j].Limit / Adatlista2[j].Sum[k]));
                            btn1.ToolTipChart.gridBule.Margin = new Thickness(2, 2, 0, 2);
                            btn1.ToolTipChart.borderC0.CornerRadius = new CornerRadius(2, 0, 0, 0);
                            btn1.ToolTipChart.borderC0_2.CornerRadius = new CornerRadius(0, 0, 0, 2);
                            btn1.ToolTipChart.borderC2.CornerRadius = new CornerRadius(0, 2, 0, 0);
                            btn1.ToolTipChart.borderC2_2.CornerRadius = new CornerRadius(0, 0, 2, 0);
                            btn1.ToolTipChart.tblockMLimit.Text = StringToDecimal(Adatlista1[j].Limit) + " " + MainWindow.Currencies[0].Code;
                            btn1.ToolTipChart.tblockRemOrOver.Foreground = Brushes.Red;
                            btn1.ToolTipChart.tblockRemOrOver.Text = overspendsstr;
                            btn1.ToolTipChart.tblockSpending.Foreground = Brushes.Red;
                            btn1.ToolTipChart.tblockSpending.Text = StringToDecimal(Adatlista2[j].Sum[k] - Adatlista1[j].Limit) + " " + MainWindow.Currencies[0].Code;
                            btn1.ToolTipChart.tblockMLim.Text = mlimitstr;
                        }
                        if (Adatlista1[j].Limit >= 0 && Adatlista2[j].Sum[k] <= Adatlista1[j].Limit) {
                            // Within the limit: one part of width 196 × sum / limit and no excess.
                            // Example: sum 50 and limit 200 give 49 px and 150 shown as remaining.
                            btn1.ToolTipChart.borderC0.Width = Convert.ToDouble(new decimal(196) * (Adatlista2[j].Sum[k] / Adatlista1[j].Limit));
                            btn1.ToolTipChart.borderC2.Width = 0;
                            btn1.ToolTipChart.borderC0_2.Width = Convert.ToDouble(new decimal(196) * (Adatlista2[j].Sum[k] / Adatlista1[j].Limit));
                            btn1.ToolTipChart.borderC2_2.Width = 0;
                            btn1.ToolTipChart.gridBule.Margin = new Thickness(2, 2, 2, 2);
                            btn1.ToolTipChart.borderC0.CornerRadius = new CornerRadius(2, 2, 0, 0);
                            btn1.ToolTipChart.borderC0_2.CornerRadius = new CornerRadius(0, 0, 2, 2);
                            btn1.ToolTipChart.borderC2.CornerRadius = new CornerRadius(2, 2, 0, 0);
                            btn1.ToolTipChart.borderC2_2.CornerRadius = new CornerRadius(0, 0, 2, 2);
                            btn1.ToolTipChart.tblockMLimit.Text = StringToDecimal(Adatlista1[j].Limit) + " " + MainWindow.Currencies[0].Code;
                            btn1.ToolTipChart.tblockRemOrOver.Foreground = Brushes.Green;
                            btn1.ToolTipChart.tblockRemOrOver.Text = remainingsstr;
                            btn1.ToolTipChart.tblockSpending.Foreground = Brushes.Green;
                            btn1.ToolTipChart.tblockSpending.Text = StringToDecimal(Adatlista1[j].Limit - Adatlista2[j].Sum[k]) + " " + MainWindow.Currencies[0].Code;
                            btn1.ToolTipChart.tblockMLim.Text = mlimitstr;
                        }
                    } else if (Adatlista1[j].Limit == -1) {
                        btn1.LayoutRoot.ToolTip = spendinglimitnotset;
                    }
                    btn1.ColumnIndex = k;
                    btn1.RowIndex = j;
                    if (Adatlista1[j].Type < 3) {
                        btn1.tblockButton.FontSize = 12;
                        btn1.tblockButton.FontWeight = FontWeights.Bold;
                        btn1.brdBackGround.Background = headinglinecol;
                        btn1.LayoutRoot.ToolTip = null;
                    }
                    if (Adatlista1[j].Type == 3 || Adatlista1[j].Type == 6) {
                        btn1.tblockButton.FontSize = 12;
                        btn1.brdBackGround.Background = zerocol;
                        btn1.tblockButton.FontWeight = FontWeights.Bold;
                    }
                    if (Adatlista1[j].Type == 4 || Adatlista1[j].Type == 5) {
                        btn1.tblockButton.FontSize = 12;
                        btn1.tblockButton.Foreground = underlinecol;
                    }
                    if (Adatlista1[j].Type == 8 || Adatlista1[j].Type == 10 || Adatlista1[j].Type == 11 || Adatlista1[j].Type == 9) {
                        btn1.tblockButton.FontSize = 10;
                        btn1.tblockButton.Foreground = Brushes.Black;
                        btn1.brdBackGround.Background = Brushes.White;
                        btn1.LayoutRoot.ToolTip = null;
                    }
                    // With any limit of 0 or more, the value turns red when above it and green
                    // otherwise. With a limit of 0, any positive sum shows red.
                    if (Adatlista1[j].Limit >= 0 && Adatlista2[j].Sum[k] > Adatlista1[j].Limit) {
                        btn1.tblockButton.Foreground = overspendcol;
                    }
                    if (Adatlista1[j].Limit >= 0 && Adatlista2[j].Sum[k] <= Adatlista1[j].Limit) {
                        btn1.tblockButton.Foreground = okspendcol;
                    }
                    if (Adatlista1[j].Type < 4 || Adatlista1[j].Type == 6) {
                        kl = 0;
                    }
                    // Here kl is read but not incremented. The increment happens once per row in
                    // the totals cell, so all cells of a row share one shade.
                    if (Adatlista1[j].Type == 4 || Adatlista1[j].Type == 5) {
                        if (kl % 2 == 0) {
                            btn1.brdBackGround.Background = acccol;
                        } else {
                            btn1.brdBackGround.Background = acccol2;
                        }
                    }
                    // Running balance values use a non-interactive label with heading styling
                    // instead of the chart button.
                    if (Adatlista1[j].Type != 7) {
                        btn1.SetValue(Grid.ColumnProperty, k + 1);
                        btn1.SetValue(Grid.RowProperty, j + 1);
                        gridStat.Children.Add(btn1);
                    } else {
                        Statistics2ButtonNoAn btn2 = new Statistics2ButtonNoAn();
                        btn2.tblockButton.TextAlignment = TextAlignment.Right;
                        btn2.tblockButton.Text = StringToDecimal(Adatlista2[j].Sum[k]);
                        btn2.tblockButton.FontSize = 12;
                        btn2.tblockButton.FontWeight = FontWeights.Bold;
                        btn2.brdBackGround.Background = headinglinecol;
                        btn2.SetValue(Grid.ColumnProperty, k + 1);
                        btn2.SetValue(Grid.RowProperty, j + 1);
                        gridStat.Children.Add(btn2);
                        btn1 = null;
                    }
                    // The running balance row has IE 3 and type 7, so this line never runs after
                    // btn1 was set to null in the branch above.
                    if (Adatlista1[j].IE == 0 || Adatlista1[j].Type == 5 || Adatlista1[j].Type == 6) {
                        btn1.LayoutRoot.ToolTip = null;
                    }
                }
                // The totals cell is put into the same grid cell as the whole-range value (column
                // Sum.Count). Being added later, it is drawn over that value.
                Statistics2Button btn11 = new Statistics2Button();
                btn11.brdBackGround.Background = new SolidColorBrush(Color.FromArgb(100, 210, 210, 210));
                btn11.tblockButton.TextAlignment = TextAlignment.Right;
                // Ssum counts every month plus the whole-range interval, so taking that interval
                // off leaves the total of the month cells. Example: months 100, 200, 300 plus a
                // whole range of 600 give Ssum 1200, shown as 600. With month-to-date the months
                // end early but the whole range does not, so halving Ssum would not give it.
                decimal rowTotal = Adatlista2[j].Ssum - Adatlista2[j].Sum[Adatlista2[j].Sum.Count - 1];
                btn11.tblockButton.Text = StringToDecimal(rowTotal) + " " + MainWindow.Currencies[0].Code;
                btn11.ColumnIndex = Adatlista2[j].Sum.Count - 1;
                btn11.RowIndex = j;
                // The range limit is the monthly limit times the number of month columns
                // (Sum.Count - 1). Example: limit 100 over three months gives 300; a row total of
                // 360 splits the bar into 196 × 300 / 360 ≈ 163.3 px and ≈ 32.7 px, with 60
                // overspent.
                if (Adatlista1[j].Limit > 0) {
                    if (Adatlista1[j].Limit >= 0 && rowTotal > Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1)) {
                        // Same 196 px split as the monthly chart, using the range limit against
                        // the row total.
                        btn11.ToolTipChart.borderC0.Width = Convert.ToDouble(new decimal(196) * (Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1) / rowTotal));
                        btn11.ToolTipChart.borderC2.Width = 196 - Convert.ToDouble(new decimal(196) * (Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1) / rowTotal));
                        btn11.ToolTipChart.borderC0_2.Width = Convert.ToDouble(new decimal(196) * (Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1) / rowTotal));
                        btn11.ToolTipChart.borderC2_2.Width = 196 - Convert.ToDouble(new decimal(196) * (Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1) / rowTotal));
                        btn11.ToolTipChart.gridBule.Margin = new Thickness(2, 2, 0, 2);
                        btn11.ToolTipChart.borderC0.CornerRadius = new CornerRadius(2, 0, 0, 0);
                        btn11.ToolTipChart.borderC0_2.CornerRadius = new CornerRadius(0, 0, 0, 2);
                        btn11.ToolTipChart.borderC2.CornerRadius = new CornerRadius(0, 2, 0, 0);
                        btn11.ToolTipChart.borderC2_2.CornerRadius = new CornerRadius(0, 0, 2, 0);
                        btn11.ToolTipChart.tblockMLimit.Text = StringToDecimal(Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1)) + " " + MainWindow.Currencies[0].Code;
                        btn11.ToolTipChart.tblockRemOrOver.Foreground = Brushes.Red;
                        btn11.ToolTipChart.tblockRemOrOver.Text = overspendsstr;
                        btn11.ToolTipChart.tblockSpending.Foreground = Brushes.Red;
                        btn11.ToolTipChart.tblockSpending.Text = StringToDecimal(rowTotal - Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1)) + " " + MainWindow.Currencies[0].Code;
                        btn11.ToolTipChart.tblockMLim.Text = limitstr;
                    }
                    if (Adatlista1[j].Limit >= 0 && rowTotal <= Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1)) {
                        // Within the range limit: part width 196 × total / (limit × months).
                        // Example: total 150 against 300 gives 98 px and 150 remaining.
                        btn11.ToolTipChart.borderC0.Width = Convert.ToDouble(new decimal(196) * (rowTotal / (Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1))));
                        btn11.ToolTipChart.borderC2.Width = 0;
                        btn11.ToolTipChart.borderC0_2.Width = Convert.ToDouble(new decimal(196) * (rowTotal / (Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1))));
                        btn11.ToolTipChart.borderC2_2.Width = 0;
                        btn11.ToolTipChart.gridBule.Margin = new Thickness(2, 2, 2, 2);
                        btn11.ToolTipChart.borderC0.CornerRadius = new CornerRadius(2, 2, 0, 0);
                        btn11.ToolTipChart.borderC0_2.CornerRadius = new CornerRadius(0, 0, 2, 2);
                        btn11.ToolTipChart.borderC2.CornerRadius = new CornerRadius(2, 2, 0, 0);
                        btn11.ToolTipChart.borderC2_2.CornerRadius = new CornerRadius(0, 0, 2, 2);
                        btn11.ToolTipChart.tblockMLimit.Text = StringToDecimal(Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1)) + " " + MainWindow.Currencies[0].Code;
                        btn11.ToolTipChart.tblockRemOrOver.Foreground = Brushes.Green;
                        btn11.ToolTipChart.tblockRemOrOver.Text = remainingsstr;
                        btn11.ToolTipChart.tblockSpending.Foreground = Brushes.Green;
                        btn11.ToolTipChart.tblockSpending.Text = StringToDecimal(Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1) - rowTotal) + " " + MainWindow.Currencies[0].Code;
                        btn11.ToolTipChart.tblockMLim.Text = limitstr;
                    }
                } else if (Adatlista1[j].Limit == -1) {
                    btn11.LayoutRoot.ToolTip = spendinglimitnotset;
                }
                // The totals tooltip is cleared for every row except category and subcategory rows
                // (types 3 and 4) with IE other than 0. Only expense category totals keep the
                // chart or the "no limit" text.
                if (Adatlista1[j].IE == 0 || Adatlista1[j].Type == 0 || Adatlista1[j].Type == 1 || Adatlista1[j].Type == 2 || Adatlista1[j].Type == 5 || Adatlista1[j].Type == 6 || Adatlista1[j].Type == 7 || Adatlista1[j].Type == 8 || Adatlista1[j].Type == 10 || Adatlista1[j].Type == 11 || Adatlista1[j].Type == 9) {
                    btn11.LayoutRoot.ToolTip = null;
                }
                if (Adatlista1[j].Type < 3) {
                    btn11.tblockButton.FontSize = 12;
                    btn11.tblockButton.FontWeight = FontWeights.Bold;
                    btn11.brdBackGround.Background = headinglinecol;
                }
                if (Adatlista1[j].Type == 3 || Adatlista1[j].Type == 6) {
                    btn11.tblockButton.FontSize = 12;
                    btn11.brdBackGround.Background = zerocol;
                    btn11.tblockButton.FontWeight = FontWeights.Bold;
                }
                if (Adatlista1[j].Type == 4 || Adatlista1[j].Type == 5) {
                    btn11.tblockButton.FontSize = 12;
                    btn11.tblockButton.Foreground = underlinecol;
                }
                if (Adatlista1[j].Type == 8 || Adatlista1[j].Type == 10 || Adatlista1[j].Type == 11 || Adatlista1[j].Type == 9) {
                    btn11.tblockButton.FontSize = 10;
                    btn11.tblockButton.Foreground = Brushes.Black;
                    btn11.brdBackGround.Background = Brushes.White;
                }
                // Totals are coloured against the range limit, in the same way the month cells are
                // coloured against the monthly limit.
                if (Adatlista1[j].Limit >= 0 && rowTotal > Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1)) {
                    btn11.tblockButton.Foreground = overspendcol;
                }
                if (Adatlista1[j].Limit >= 0 && rowTotal <= Adatlista1[j].Limit * (decimal)(Adatlista2[j].Sum.Count - 1)) {
                    btn11.tblockButton.Foreground = okspendcol;
                }
                if (Adatlista1[j].Type < 4 || Adatlista1[j].Type == 6) {
                    kl = 0;
                }
                // The single increment of kl per subcategory-level row happens here, after that
                // row's month cells have read it.
                if (Adatlista1[j].Type == 4 || Adatlista1[j].Type == 5) {
                    if (kl++ % 2 == 0) {
                        btn11.brdBackGround.Background = acccol;
                    } else {
                        btn11.brdBackGround.Background = acccol2;
                    }
                }
                // The running balance has no meaningful total, so its last cell shows "-" with
                // heading styling.
                if (Adatlista1[j].Type != 7) {
                    btn11.SetValue(Grid.ColumnProperty, Adatlista2[j].Sum.Count);
                    btn11.SetValue(Grid.RowProperty, j + 1);
                    gridStat.Children.Add(btn11);
                } else {
                    Statistics2ButtonNoAn btn2 = new Statistics2ButtonNoAn();
                    btn2.brdBackGround.Background = new SolidColorBrush(Color.FromArgb(100, 210, 210, 210));
                    btn2.tblockButton.TextAlignment = TextAlignment.Right;
                    btn2.ColumnIndex = Adatlista2[j].Sum.Count;
                    btn2.RowIndex = j;
                    btn2.tblockButton.FontSize = 12;
                    btn2.tblockButton.FontWeight = FontWeights.Bold;
                    btn2.brdBackGround.Background = headinglinecol;
                    btn2.tblockButton.Text = "-";
                    btn2.SetValue(Grid.ColumnProperty, Adatlista2[j].Sum.Count);
                    btn2.SetValue(Grid.RowProperty, j + 1);
                    gridStat.Children.Add(btn2);
                    btn11 = null;
                }
            }
        }
        /// <summary>
        /// Full rebuild: the filtered transactions, old cells cleared, rows, intervals, sums, then
        /// the grid. Each step reads what the step before it produced, so the order can't change.
        /// </summary>
        public void Generate() {
            SetTransList();
            gridStat.Children.Clear();
            CreateStatList();
            LoadIntervals();
            CreateStatList2();
            SetupGrid();
        }
        /// <summary>
        /// Formats an amount with digit grouping and as many decimals as the first currency's Dec
        /// setting, from 0 to 4. Any other value keeps the no-decimal format set first. Example:
        /// 1234.5 with Dec 2 becomes "1,234.50" in a culture that groups with commas.
        /// </summary>
        private string StringToDecimal(decimal sum) {
            string sum2 = sum.ToString("#,##0");
            switch (MainWindow.Currencies[0].Dec) {
                case 0:
                    sum2 = sum.ToString("#,##0");
                    break;
                case 1:
                    sum2 = sum.ToString("#,##0.0");
                    break;
                case 2:
                    sum2 = sum.ToString("#,##0.00");
                    break;
                case 3:
                    sum2 = sum.ToString("#,##0.000");
                    break;
                case 4:
                    sum2 = sum.ToString("#,##0.0000");
                    break;
            }
            return sum2;
        }
        /// <summary>
        /// Appends " (Transfer)" when a category with exactly this name and type has a number above
        /// 10000. Category row text already carries the bracketed label, so it only matches if a
        /// transfer category's name equals that whole text.
        /// </summary>
        public string AddTransferToList(string originalName, byte categoryType) {
            string temp = "";
            temp = originalName;
            foreach (TransCat cat in MainWindow.TransCategories) {
                if (cat.Name == originalName && cat.CategoryType == categoryType && cat.Number > 10000) {
                    temp = originalName + " (Transfer)";
                }
            }
            return temp;
        }
        /// <summary>
        /// True when a category with this name and type is numbered above 10000. The first match
        /// ends the search, and an empty or unknown name gives false.
        /// </summary>
        public bool IsTransferCategory(string category, byte catType) {
            bool found = false;
            foreach (TransCat cat in MainWindow.TransCategories) {
                if (cat.Name == category && cat.Number > 10000 && cat.CategoryType == catType) {
                    found = true;
                    break;
                }
            }
            return found;
        }
    }
}
