/*
 * Builds the report charts of a WPF user control from the transactions, categories, accounts and
 * currencies held in static members of MainWindow. Generate shifts the chosen dates, and the
 * selected toggle pair then picks one of four reports. Trend reports split the range into
 * intervals, sum each interval into rows and draw them as line or column series. Total reports sum
 * each category or subcategory over the whole range and draw them as a pie or column chart. The
 * steps pass data through instance fields and static lists, so intervals must be built before rows
 * and both before drawing. Context menu handlers save a rendered chart to a file or copy it to the
 * clipboard.
 */
namespace obbevan
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.DataVisualization.Charting;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Globalization;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    #pragma warning disable 1591


    public partial class Reports : UserControl
    {
        public string documentFileName;        

        /// <summary>
        /// Base dates of the report range. Generate moves them by MainWindow's month offsets, and
        /// the building steps read only the moved copies below.
        /// </summary>
        public DateTime beginDate;
        public DateTime endDate;
        /// <summary>
        /// Static, so the shifted range is shared by every Reports instance. The interval and sum
        /// methods read these instead of beginDate and endDate, and Generate sets endDateTemp1 to
        /// the last day of a month.
        /// </summary>
        public static DateTime beginDateTemp;
        public static DateTime endDateTemp1;

        /// <summary>
        /// Length of each interval, counted in intervalUnit steps. CreateIntervals1 reads
        /// intervalUnit as 0 days, 1 weeks of 7 days, 2 months, 3 blocks of three months, 4 years,
        /// and 5 months that end on today's day of the month.
        /// </summary>
        public int intervalValue;
        public Byte intervalUnit;
        
        /// <summary>
        /// Lowest running balance, or 0 when none is below zero. CreateData1 sets it, and
        /// DataToChart0 and DataToChart1 use it for the axis minimum.
        /// </summary>
        private decimal minBal;

        /// <summary>
        /// Category name and sum pairs, filled by CreateData2 and read by DataToChart2 and
        /// DataToChart3.
        /// </summary>
        private List<CategorySum> catSum = new List<CategorySum>();
        /// <summary>
        /// Rows for the trend charts, in the order CreateData1 adds them. Each row holds one value
        /// per interval in BalanceRepInt.
        /// </summary>
        private ObservableCollection<AllDataToChart> AllDataToChart1 = new ObservableCollection<AllDataToChart>();

        /// <summary>
        /// Captured once when the control is created, so date labels follow the culture that was
        /// current at that moment.
        /// </summary>
        private DateTimeFormatInfo cultInfo = DateTimeFormatInfo.CurrentInfo;

        public Reports()
        {
            this.InitializeComponent();           
            // Insert code required on object creation below this point.
            SetLinearGradientBrushes();
        }

        /// <summary>
        /// Index of the chart last shown by a CreateReport method, 0 to 3. Static, so it is shared
        /// across instances.
        /// </summary>
        public static byte VisibleChartNumber = 0;
        /// <summary>
        /// Intervals built by CreateIntervals1. Static and cleared on each build, so every trend
        /// report replaces the previous list.
        /// </summary>
        public static List<BalanceReportInt> BalanceRepInt = new List<BalanceReportInt>();

        public void ExpandChart()
        {
            // Each call doubles the current width again. If Width was never set it is NaN in WPF,
            // and doubling keeps it NaN.
            this.gridRep.Width = this.gridRep.Width * 2;
        }

        /// <summary>
        /// Shared brush instances reused by every chart: green for income, red for expense, and
        /// blue for the third trend row.
        /// </summary>
        LinearGradientBrush RadBlue = new LinearGradientBrush();
        LinearGradientBrush RadRed = new LinearGradientBrush();
        LinearGradientBrush RadGreen = new LinearGradientBrush();

        /// <summary>
        /// Gives each brush a top-to-bottom gradient, from a light shade at offset 0 to a dark one
        /// at offset 1. Stops are appended rather than replaced, so a second call would leave each
        /// brush with four stops.
        /// </summary>
        public void SetLinearGradientBrushes()
        {
            RadBlue.GradientStops.Add(new GradientStop(Color.FromArgb(255, 79, 114, 255), 0));
            RadBlue.GradientStops.Add(new GradientStop(Color.FromArgb(255, 1, 9, 73), 1));
            RadBlue.EndPoint = new System.Windows.Point(0.5, 1);
            RadBlue.StartPoint = new System.Windows.Point(0.5, 0);

            RadRed.GradientStops.Add(new GradientStop(Color.FromArgb(255, 247, 56, 56), 0));
            RadRed.GradientStops.Add(new GradientStop(Color.FromArgb(255, 88, 0, 0), 1));
            RadRed.EndPoint = new System.Windows.Point(0.5, 1);
            RadRed.StartPoint = new System.Windows.Point(0.5, 0);

            RadGreen.GradientStops.Add(new GradientStop(Color.FromArgb(255, 19, 210, 38), 0));
            RadGreen.GradientStops.Add(new GradientStop(Color.FromArgb(255, 1, 73, 8), 1));
            RadGreen.EndPoint = new System.Windows.Point(0.5, 1);
            RadGreen.StartPoint = new System.Windows.Point(0.5, 0);
        }

        /// <summary>
        /// Each toggle pair is tested on its own. If more than one pair matches, every matching
        /// report runs in turn, and the last one leaves its chart visible and VisibleChartNumber
        /// set.
        /// </summary>
        public void Generate()
        {
            // Shift the begin date by MainWindow's begin offset in months. The day is kept, and
            // AddMonths clamps it in shorter months.
            beginDateTemp = beginDate.AddMonths(MainWindow.todaySelectedMonthDiffRepB);
            DateTime AddMonthsRep = endDate.AddMonths(MainWindow.todaySelectedMonthDiffRepE);
            // Move to the last day of the shifted end month: first of the month, plus one month,
            // minus one day. For example, a shifted end of 15 Feb 2024 gives 1 Feb, then 1 Mar,
            // then 29 Feb 2024.
            endDateTemp1 = new DateTime(AddMonthsRep.Year, AddMonthsRep.Month, 1).AddMonths(1).AddDays(-1);

            // Trends & Lines
            if ((MainWindow.tbtnTrendsS == true) && (MainWindow.tbtnLinesS == true))
            {
                CreateReport0();
            }

            // Trends & Columns
            if ((MainWindow.tbtnTrendsS == true) && (MainWindow.tbtnColumnsS == true))
            {
                CreateReport1();
            }

            // Total & Lines
            if ((MainWindow.tbtnTotalS == true) && (MainWindow.tbtnLinesS == true))
            {
                CreateReport2();
            }

            // Total & Columns
            if ((MainWindow.tbtnTotalS == true) && (MainWindow.tbtnColumnsS == true))
            {
                CreateReport3();
            }
        }

        ///
        /// Create report
        /// 

        public void CreateReport0()
        {
            // Trend lines. Intervals come first, then one value per interval for each row, then
            // the series; each step reads what the step before left in the shared fields.
            VisibleChartNumber = 0;
            this.Chart0.Visibility = System.Windows.Visibility.Visible;
            this.Chart1.Visibility = System.Windows.Visibility.Hidden;
            this.ChartPie.Visibility = System.Windows.Visibility.Hidden;
            this.ChartColumns.Visibility = System.Windows.Visibility.Hidden;

            CreateIntervals1();
            CreateData1();
            DataToChart0();
        }

        public void CreateReport1()
        {
            // Same pipeline as CreateReport0, but DataToChart1 draws columns into Chart1.
            VisibleChartNumber = 1;
            this.Chart0.Visibility = System.Windows.Visibility.Hidden;
            this.Chart1.Visibility = System.Windows.Visibility.Visible;
            this.ChartPie.Visibility = System.Windows.Visibility.Hidden;
            this.ChartColumns.Visibility = System.Windows.Visibility.Hidden;

            CreateIntervals1();
            CreateData1();
            DataToChart1();
        }

        public void CreateReport2()
        {
            // Totals need no intervals. CreateData2 fills catSum over the whole shifted range, and
            // DataToChart2 draws it as a pie.
            VisibleChartNumber = 2;
            this.Chart0.Visibility = System.Windows.Visibility.Hidden;
            this.Chart1.Visibility = System.Windows.Visibility.Hidden;
            this.ChartPie.Visibility = System.Windows.Visibility.Visible;
            this.ChartColumns.Visibility = System.Windows.Visibility.Hidden;

            CreateData2();
            DataToChart2();
        }

        public void CreateReport3()
        {
            // Same sums as CreateReport2, shown as columns in ChartColumns.
            VisibleChartNumber = 3;
            this.Chart0.Visibility = System.Windows.Visibility.Hidden;
            this.Chart1.Visibility = System.Windows.Visibility.Hidden;
            this.ChartPie.Visibility = System.Windows.Visibility.Hidden;
            this.ChartColumns.Visibility = System.Windows.Visibility.Visible;

            CreateData2();
            DataToChart3();
        }
        
        /// <summary>
        /// Fills catSum for the whole shifted range. A selection of -2 or -1 picks category type 0
        /// or 1 (the value plus 2) and sums each top-level category of that type. A selection of 0
        /// or more is a category Number, and its subcategories are summed. A transaction counts
        /// only when it is dated inside the range, has a matching IE and, unless AccountRep is All
        /// account, belongs to that account.
        /// </summary>
        public void CreateData2()
        {
            decimal catSumBefore, catSumInside;
            int i;
            // Cleared first, so rows from an earlier report are not kept.
            catSum.Clear();

            // CategorySum
            // first main categories
            if ((MainWindow.cboxTypeSelectedTypeS == -2) || (MainWindow.cboxTypeSelectedTypeS == -1))
            {                
                foreach (TransCat c in MainWindow.TransCategories)
                {
                    // With all accounts, categories that IsTransferCategory flags are skipped;
                    // with a single account, every category is included.
                    if ((!IsTransferCategory(c.Name, c.CategoryType) && MainWindow.AccountRep == "All account") || (MainWindow.AccountRep != "All account"))
                    {
                        // Parent 0 marks a top-level category. Example: a selection of -1 gives -1
                        // + 2 = 1, so only type 1 categories pass.
                        if ((c.Parent == 0) && (c.CategoryType == (MainWindow.cboxTypeSelectedTypeS + 2)))
                        {
                            catSumBefore = (decimal)0;
                            
                            foreach (Transact t in MainWindow.Transactions)
                            {
                                // Both range ends are inclusive. IE must equal the category's
                                // type, so a transaction of the other type under a same-named
                                // category is not counted.
                                if ((t.Date >= beginDateTemp) && (t.Date <= endDateTemp1) && (t.IE == c.CategoryType))
                                {
                                    // With a single account, only its transactions count; All
                                    // account matches every account.
                                    if ((t.Account == MainWindow.AccountRep) || (MainWindow.AccountRep == "All account"))
                                    {
                                        if (t.Category == c.Name)
                                        {
                                            catSumBefore = catSumBefore + t.Price;
                                        }
                                    }
                                }
                            }

                            // A row is added even when the sum stays 0. AddTransferToList may add
                            // a suffix to the displayed name.
                            catSum.Add(new CategorySum(AddTransferToList(c.Name, c.CategoryType), catSumBefore));
                        }
                    }
                }

                // Second pass over transactions with an empty Category, which match no named
                // category above. They are summed under No category, and that row is added only
                // when the sum is not 0.
                catSumBefore = (decimal)0;
                foreach (Transact t in MainWindow.Transactions)
                {
                    if ((t.Category == "") && (t.IE == (MainWindow.cboxTypeSelectedTypeS + 2)) && (t.Date >= beginDateTemp) && (t.Date <= endDateTemp1))
                    {
                        if ((t.Account == MainWindow.AccountRep) || (MainWindow.AccountRep == "All account"))
                        {
                            catSumBefore = catSumBefore + t.Price;
                        }
                    }
                }
                if (catSumBefore != (decimal)0)
                {
                    catSum.Add(new CategorySum("No category", catSumBefore));
                }
            }

            // then categories and subcategories
            if (MainWindow.cboxTypeSelectedTypeS >= 0)
            {
                // Find the list index of the category whose Number equals the selection; i stays
                // -1 when none matches.
                i = -1;
                int ii = 0;
                foreach (TransCat c in MainWindow.TransCategories)
                {
                    if (c.Number == MainWindow.cboxTypeSelectedTypeS)
                    {
                        i = ii;
                        break;
                    }
                    ii++;
                }

                catSumInside = (decimal)0;
                foreach (TransCat co in MainWindow.TransCategories)
                {
                    // Each category whose Parent equals the selected Number becomes one row. It
                    // sums transactions whose Category is the selected category's name and whose
                    // SubCategory is the child's name.
                    if ((co.Parent != 0) && (MainWindow.TransCategories[i].Number == co.Parent))
                    {
                        catSumBefore = (decimal)0;

                        foreach (Transact t in MainWindow.Transactions)
                        {
                            // IE must match the selected category's type.
                            if ((t.Date >= beginDateTemp) && (t.Date <= endDateTemp1) && (t.IE == MainWindow.TransCategories[i].CategoryType))
                            {
                                if ((t.Account == MainWindow.AccountRep) || (MainWindow.AccountRep == "All account"))
                                {
                                    if ((t.Category == MainWindow.TransCategories[i].Name) && (t.SubCategory == co.Name))
                                    {
                                        catSumBefore = catSumBefore + t.Price;
                                    }
                                }
                            }
                        }

                        // A row is added for every child, zero sums included.
                        catSum.Add(new CategorySum(co.Name, catSumBefore));
                    }

                }

                // Transactions under the selected category with an empty SubCategory go to No
                // subcategory, which is added only when their total is not 0. catSumInside is set
                // to 0 before the child loop, so it holds only this pass.
                foreach (Transact t in MainWindow.Transactions)
                {
                    if ((t.Date >= beginDateTemp) && (t.Date <= endDateTemp1) && (t.IE == MainWindow.TransCategories[i].CategoryType))
                    {
                        if ((t.Account == MainWindow.AccountRep) || (MainWindow.AccountRep == "All account"))
                        {
                            if ((t.Category == MainWindow.TransCategories[i].Name) && (t.SubCategory == ""))
                            {
                                catSumInside = catSumInside + t.Price;
                            }
                        }
                    }
                }
                if (catSumInside != (decimal)0)
                {
                    catSum.Add(new CategorySum("No subcategory", catSumInside));
                }
            }
        }

        /// <summary>
        /// Titles the pie from the selection, then adds one pie series of catSum ordered from the
        /// largest sum to the smallest.
        /// </summary>
        public void DataToChart2()
        {
            // Set to true once any sum is not 0. It stays false when catSum is empty or all zero,
            // and the title then gets the (empty) suffix.
            bool firstLineEmpty = false;            

            if (MainWindow.cboxTypeSelectedTypeS == -2)
            {
                ChartPie.Title = "Income categories";
            }
            if (MainWindow.cboxTypeSelectedTypeS == -1)
            {
                ChartPie.Title = "Expense categories";
            }


            if (MainWindow.cboxTypeSelectedTypeS >= 0)
            {
                // Same index search as in CreateData2; the title then uses the found category's
                // type and name.
                int i = -1;
                int ii = 0;
                foreach (TransCat c in MainWindow.TransCategories)
                {
                    if (c.Number == MainWindow.cboxTypeSelectedTypeS)
                    {
                        i = ii;
                        break;
                    }
                    ii++;
                }

                // CategoryType 0 is titled as income and 1 as expense; any other type leaves the
                // title as it was.
                if (MainWindow.TransCategories[i].CategoryType == 0)
                {
                    ChartPie.Title = "Income: Subcategories of " + MainWindow.TransCategories[i].Name;
                }
                if (MainWindow.TransCategories[i].CategoryType == 1)
                {
                    ChartPie.Title = "Expense: Subcategories of " + MainWindow.TransCategories[i].Name;
                }
            }

            List<KeyValuePair<string, decimal>> catSumList = new List<KeyValuePair<string, decimal>>();            

            catSumList.Clear();

            // Remove the previous pie series so that only this run's data is shown.
            ChartPie.Series.Clear();

            for (int c = 0; c < catSum.Count; c++)
            {
                catSumList.Add(new KeyValuePair<string, decimal>(catSum[c].Category, catSum[c].Sum));

                if (!firstLineEmpty)
                {
                    if (catSum[c].Sum != 0)
                        firstLineEmpty = true;
                }
            }

            // Sort ascending by sum. List.Sort is not stable, so categories with equal sums may
            // come out in any order.
            catSumList.Sort((KeyValuePair<string, decimal> firstPair, KeyValuePair<string, decimal> nextPair) =>
            {
                return firstPair.Value.CompareTo(nextPair.Value);
            });

            // Copy back to front to get descending order. Example: A 5, B 20, C 0 sorts to C, A, B
            // and is copied as B 20, A 5, C 0.
            List<KeyValuePair<string, decimal>> templist = new List<KeyValuePair<string, decimal>>();
            for (int x = catSumList.Count; x > 0; x--)
            {
                templist.Add(catSumList[x - 1]);
            }

            if (!firstLineEmpty)
            {
                ChartPie.Title = ChartPie.Title + " (empty)";
            }

            // Each pair binds Key as the slice label and Value as the slice size.
            PieSeries pSe = new PieSeries()
            {
                DependentValuePath = "Value",
                IndependentValuePath = "Key",
                ItemsSource = templist
            };
            ChartPie.Series.Add(pSe);
        }

        /// <summary>
        /// Column form of the totals chart, with the same titles, ordering and empty check as
        /// DataToChart2. It adds an axis titled with the first currency's code, a brush chosen by
        /// type, and a value format set by that currency's decimal count.
        /// </summary>
        public void DataToChart3()
        {
            bool firstLineEmpty = false;
            // Largest sum, starting from 0, so negative sums never raise it. It picks the axis
            // label style below.
            decimal maxled = 0;
            // Clear any fixed maximum left by an earlier empty chart, so the axis scales to the
            // new data.
            LAxisChartColumns.Maximum = null;
            // Currencies[0] supplies both the axis title and the value format, so the list must
            // hold at least one currency.
            LAxisChartColumns.Title = MainWindow.Currencies[0].Code;

            // Remains a brush with no stops when no branch below picks green or red.
            LinearGradientBrush lgb = new LinearGradientBrush();

            // -2 maps to type 0 and green, and -1 to type 1 and red, as in CreateData2.
            if (MainWindow.cboxTypeSelectedTypeS == -2)
            {
                ChartColumns.Title = "Income categories";
                lgb = RadGreen;
            }
            if (MainWindow.cboxTypeSelectedTypeS == -1)
            {
                ChartColumns.Title = "Expense categories";
                lgb = RadRed;
            }

            if (MainWindow.cboxTypeSelectedTypeS >= 0)
            {
                int i = -1;
                int ii = 0;
                // Finds the selected category and picks its brush by type in the same pass.
                foreach (TransCat c in MainWindow.TransCategories)
                {
                    if (c.Number == MainWindow.cboxTypeSelectedTypeS)
                    {
                        if (c.CategoryType == 0)
                        {
                            lgb = RadGreen;
                        }
                        if (c.CategoryType == 1)
                        {
                            lgb = RadRed;
                        }
                        i = ii;
                        break;
                    }
                    ii++;
                }

                if (MainWindow.TransCategories[i].CategoryType == 0)
                {
                    ChartColumns.Title = "Income: Subcategories of " + MainWindow.TransCategories[i].Name;
                }
                if (MainWindow.TransCategories[i].CategoryType == 1)
                {
                    ChartColumns.Title = "Expense: Subcategories of " + MainWindow.TransCategories[i].Name;
                }
            }

            List<KeyValuePair<string, decimal>> catSumList = new List<KeyValuePair<string, decimal>>();

            // The local list and the chart's series are both emptied, so only the current catSum
            // is drawn.
            catSumList.Clear();
            ChartColumns.Series.Clear();
            for (int c = 0; c < catSum.Count; c++)
            {
                catSumList.Add(new KeyValuePair<string, decimal>(catSum[c].Category, catSum[c].Sum));

                if (!firstLineEmpty)
                {
                    if (catSum[c].Sum != 0)
                        firstLineEmpty = true;
                }

                if (catSum[c].Sum > maxled)
                {
                    maxled = catSum[c].Sum;
                }
            }

            catSumList.Sort((KeyValuePair<string, decimal> firstPair, KeyValuePair<string, decimal> nextPair) =>
            {
                return firstPair.Value.CompareTo(nextPair.Value);
            });

            List<KeyValuePair<string, decimal>> templist = new List<KeyValuePair<string, decimal>>();
            for (int x = catSumList.Count; x > 0; x--)
            {
                templist.Add(catSumList[x - 1]);
            }

            // One style applied to every column, carrying the value text format and the background
            // brush.
            Style ColorM = new Style(typeof(ColumnDataPoint));

            Setter setM = new Setter();

            // Dec is the number of decimals, 0 to 4; any other value adds no format setter and
            // leaves the chart's default text. Example: Dec 2 with the code USD shows 1234.5 as
            // 1,234.50 USD under en-US formatting.
            switch (MainWindow.Currencies[0].Dec)
            {
                case 0:
                    ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0} " + MainWindow.Currencies[0].Code));
                    break;
                case 1:
                    ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.0} " + MainWindow.Currencies[0].Code));
                    break;
                case 2:
                    ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.00} " + MainWindow.Currencies[0].Code));
                    break;
                case 3:
                    ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.000} " + MainWindow.Currencies[0].Code));
                    break;
                case 4:
                    ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.0000} " + MainWindow.Currencies[0].Code));
                    break;
            }
            
            // BackgroundProperty here is the Control.BackgroundProperty this UserControl inherits;
            // ColumnDataPoint is also a Control, so the setter applies to it.
            setM.Property = BackgroundProperty;
            setM.Value = lgb;
            ColorM.Setters.Add(setM);

            if (!firstLineEmpty)
            {
                // When every sum is 0 or there are none, fix the axis maximum at 25.
                LAxisChartColumns.Maximum = 25;

                if (!firstLineEmpty)
                    ChartColumns.Title = ChartColumns.Title + " (empty)";
            }

            ColumnSeries cSe = new ColumnSeries()
            {
                DependentValuePath = "Value",
                IndependentValuePath = "Key",
                ItemsSource = templist
            };
            ChartColumns.Series.Add(cSe);

            // Pick the label style by size. A largest sum above 0 and below 25, such as 12.5, uses
            // LowValueAxesStyle; 0, negative-only sums, and 25 and above use HighValueAxesStyle.
            if (maxled < 25 && maxled != 0)
                LAxisChartColumns.AxisLabelStyle = (Style)this.FindResource("LowValueAxesStyle");
            else
                LAxisChartColumns.AxisLabelStyle = (Style)this.FindResource("HighValueAxesStyle");
            
            (ChartColumns.Series[0] as ColumnSeries).DataPointStyle = ColorM;
        }

        // trends and lines
        public void CreateIntervals1()
        {
            // Splits the range from beginDateTemp to endDateTemp1 into consecutive intervals of
            // intervalValue units. Each interval ends the day before the next begins, and a
            // closing interval runs to the range end. Example with months, intervalValue 1, 1 Jan
            // to 31 Mar 2024: Jan 1 to 31, Feb 1 to 29, then Mar 1 to 31 as the closing interval.
            BalanceRepInt.Clear();
            // Set when a further full interval would pass the range end. It ends the loop right
            // after the closing interval is added.
            bool forSave = false;
            int i = 0;
            DateTime tempbegin = beginDateTemp;
            DateTime forComparison = tempbegin;
            int korN;
            int lastDay;
            int lastDayN;
            int lastDayK;

            do
            {                
                if (intervalUnit == 0)
                {
                    // This test does not depend on i, so it can break only on the first pass, when
                    // the range is shorter than one step. The single interval is then added after
                    // the loop.
                    if (tempbegin.AddDays(intervalValue) > endDateTemp1)
                        break;
                    // Interval i runs from begin plus i steps to the day before begin plus i + 1
                    // steps.
                    BalanceRepInt.Add(new BalanceReportInt(i, tempbegin.AddDays(i * intervalValue), tempbegin.AddDays((i + 1) * intervalValue).AddDays(-1)));
                    forComparison = tempbegin.AddDays((i + 1) * intervalValue);
                    // If a full step from the next begin would pass the range end, the rest
                    // becomes the closing interval. Example with days, intervalValue 10, 1 to 31
                    // Mar: 1 to 10, then 11 to 20 (21 + 10 = 31 is not past 31), then 21 to 30; 31
                    // + 10 passes 31, so the closing interval is 31 Mar alone.
                    if (forComparison.AddDays(intervalValue) > endDateTemp1)
                        forSave = true;
                }

                if (intervalUnit == 1)
                {
                    // Weeks count 7 days per unit and otherwise follow the day rule.
                    if (tempbegin.AddDays(intervalValue * 7) > endDateTemp1)
                        break;
                    BalanceRepInt.Add(new BalanceReportInt(i, tempbegin.AddDays(i * intervalValue * 7), tempbegin.AddDays((i + 1) * intervalValue * 7).AddDays(-1)));
                    forComparison = tempbegin.AddDays((i + 1) * intervalValue * 7);
                    if (forComparison.AddDays(intervalValue * 7) > endDateTemp1)
                        forSave = true;
                }

                if (intervalUnit == 2)
                {
                    if (tempbegin.AddMonths(intervalValue) > endDateTemp1)
                        break;
                    // Every boundary is added to tempbegin itself rather than to the previous
                    // boundary, so clamping in AddMonths does not carry over: from 31 Jan, i = 2
                    // gives 31 Mar, not 29 Mar.
                    BalanceRepInt.Add(new BalanceReportInt(i, tempbegin.AddMonths(i * intervalValue), tempbegin.AddMonths((i + 1) * intervalValue).AddDays(-1)));
                    forComparison = tempbegin.AddMonths((i + 1) * intervalValue);
                    if (forComparison.AddMonths(intervalValue) > endDateTemp1)
                        forSave = true;
                }

                if (intervalUnit == 3)
                {
                    // Three months per unit, following the month rule.
                    if (tempbegin.AddMonths(intervalValue * 3) > endDateTemp1)
                        break;
                    BalanceRepInt.Add(new BalanceReportInt(i, tempbegin.AddMonths(i * intervalValue * 3), tempbegin.AddMonths((i + 1) * intervalValue * 3).AddDays(-1)));
                    forComparison = tempbegin.AddMonths((i + 1) * intervalValue * 3);
                    if (forComparison.AddMonths(intervalValue * 3) > endDateTemp1)
                        forSave = true;
                }

                if (intervalUnit == 4)
                {
                    // Years; AddYears turns 29 Feb into 28 Feb in a non-leap year.
                    if (tempbegin.AddYears(intervalValue) > endDateTemp1)
                        break;
                    BalanceRepInt.Add(new BalanceReportInt(i, tempbegin.AddYears(i * intervalValue), tempbegin.AddYears((i + 1) * intervalValue).AddDays(-1)));
                    forComparison = tempbegin.AddYears((i + 1) * intervalValue);
                    if (forComparison.AddYears(intervalValue) > endDateTemp1)
                        forSave = true;
                }

                if (intervalUnit == 5)
                {
                    // Unit 5 uses months that end on today's day of the month, cut to the month's
                    // length. Example: if today is the 31st, a February 2023 interval ends on 28
                    // Feb; if today is the 15th, it ends on 15 Feb.
                    korN = DateTime.DaysInMonth(tempbegin.AddMonths(i * intervalValue).Year, tempbegin.AddMonths(i * intervalValue).Month);
                    if (korN < DateTime.Today.Day)
                        lastDayN = korN;
                    else
                        lastDayN = DateTime.Today.Day;

                    if (tempbegin.AddMonths(intervalValue) > endDateTemp1)
                        break;
                    BalanceRepInt.Add(new BalanceReportInt(i, tempbegin.AddMonths(i * intervalValue),
                            new DateTime(tempbegin.AddMonths(i * intervalValue).Year, tempbegin.AddMonths(i * intervalValue).Month, lastDayN)));
                    forComparison = tempbegin.AddMonths((i + 1) * intervalValue);
                    if (forComparison.AddMonths(intervalValue) > endDateTemp1)
                        forSave = true;
                }

                // i now counts the intervals added, and it becomes the index of the closing
                // interval.
                i++;

                // The closing interval runs from the next begin to the range end. With unit 5 it
                // ends instead on today's day in the end month, cut to that month's length.
                if (forSave)
                {
                    korN = DateTime.DaysInMonth(endDateTemp1.Year, endDateTemp1.Month);
                    if (korN < DateTime.Today.Day)
                        lastDayK = korN;
                    else
                        lastDayK = DateTime.Today.Day;

                    if (intervalUnit != 5)
                        BalanceRepInt.Add(new BalanceReportInt(i, forComparison, endDateTemp1));
                    else
                        BalanceRepInt.Add(new BalanceReportInt(i, forComparison, new DateTime(endDateTemp1.Year, endDateTemp1.Month, lastDayK)));

                }
            }
            while (!forSave);

            // Reached only after the first-pass break. The whole range becomes one interval with
            // index 0, or for unit 5 one that ends on today's day in the end month.
            if (!forSave)
            {
                
                korN = DateTime.DaysInMonth(endDateTemp1.Year, endDateTemp1.Month);
                if (korN < DateTime.Today.Day)
                    lastDay = korN;
                else
                    lastDay = DateTime.Today.Day;

                if (intervalUnit != 5)
                    BalanceRepInt.Add(new BalanceReportInt(i, beginDateTemp, endDateTemp1));
                else
                    BalanceRepInt.Add(new BalanceReportInt(i, beginDateTemp, new DateTime(endDateTemp1.Year, endDateTemp1.Month, lastDay)));
            }
        }

        /// <summary>
        /// Fills AllDataToChart1 with one row per series, each holding one sum per interval of
        /// BalanceRepInt in the same order. Selections -2 and -1 both give Income and Expense rows;
        /// -2 also adds a running balance row except for unit 5. A selection of 0 or more gives one
        /// row for that category or subcategory.
        /// </summary>
        public void CreateData1()
        {
            AllDataToChart1.Clear();

            // Reset so that a report without the running balance row leaves the axis minimum at 0.
            minBal = 0;

            if ((MainWindow.cboxTypeSelectedTypeS == -2) || (MainWindow.cboxTypeSelectedTypeS == -1))
            {
                decimal sumS = 0;
                ObservableCollection<decimal> fullRowData = new ObservableCollection<decimal>();
                foreach (BalanceReportInt balRepInt in BalanceRepInt)
                {
                    sumS = 0;
                    foreach (Transact t in MainWindow.Transactions)
                    {
                        // Transfer filter as in CreateData2: transfer categories are skipped only
                        // when all accounts are selected.
                        if ((!IsTransferCategory(t.Category, t.IE) && MainWindow.AccountRep == "All account") || (MainWindow.AccountRep != "All account"))
                        {
                            // Both ends are inclusive. End is a midnight value, so a Date with a
                            // later time on that day would not match.
                            if ((t.Date >= balRepInt.Begin) && (t.Date <= balRepInt.End) && (t.IE == 0))
                            {
                                if ((t.Account == MainWindow.AccountRep) || (MainWindow.AccountRep == "All account"))
                                {
                                    sumS = sumS + t.Price;
                                }
                            }
                        }
                    }
                    // One value per interval, so RowData[i] lines up with BalanceRepInt[i].
                    fullRowData.Add(sumS);
                }

                AllDataToChart1.Add(new AllDataToChart("Income", fullRowData));
            }

            // Same loop for IE 1, giving the Expense row.
            if ((MainWindow.cboxTypeSelectedTypeS == -2) || (MainWindow.cboxTypeSelectedTypeS == -1))
            {
                decimal sumS = 0;
                ObservableCollection<decimal> fullRowData = new ObservableCollection<decimal>();
                foreach (BalanceReportInt balRepInt in BalanceRepInt)
                {
                    sumS = 0;
                    foreach (Transact t in MainWindow.Transactions)
                    {
                        if ((!IsTransferCategory(t.Category, t.IE) && MainWindow.AccountRep == "All account") || (MainWindow.AccountRep != "All account"))
                        {
                            if ((t.Date >= balRepInt.Begin) && (t.Date <= balRepInt.End) && (t.IE == 1))
                            {
                                if ((t.Account == MainWindow.AccountRep) || (MainWindow.AccountRep == "All account"))
                                {
                                    sumS = sumS + t.Price;
                                }
                            }
                        }
                    }
                    fullRowData.Add(sumS);
                }

                AllDataToChart1.Add(new AllDataToChart("Expense", fullRowData));
            }

            if (MainWindow.cboxTypeSelectedTypeS == -2)
            {
                // Running balance at the end of each interval's End day. It starts from a known
                // balance, beginSumBalance on the date beginDataBase, and adds or undoes the
                // transactions between that date and End.
                decimal runBal = 0;
                DateTime beginDataBase = DateTime.Today;
                decimal beginSumBalance = 0;

                ObservableCollection<decimal> fullRunBalRowData = new ObservableCollection<decimal>();
                // One account: its IBalance is taken as the balance at the start of its IDate,
                // which becomes the base date.
                if (MainWindow.AccountRep != "All account")
                {
                    foreach (Account a in MainWindow.Accounts)
                    {
                        if (a.Name == MainWindow.AccountRep)
                        {
                            beginDataBase = a.IDate;
                            beginSumBalance = a.IBalance;
                            break;
                        }
                    }
                }
                else
                {
                    // All accounts: the base date stays today. Each account's IBalance is moved
                    // from its IDate to the start of today, skipping transfers, and the results
                    // are summed. Example: IBalance 100 on 1 Mar, income 30 on 5 Mar, expense 10
                    // on 8 Mar, and today 10 Mar give 120.
                    decimal tempGetAccValueTemp = 0;
                    foreach (Account a in MainWindow.Accounts)
                    {
                        tempGetAccValueTemp = a.IBalance;
                        foreach (Transact t in MainWindow.Transactions)
                        {
                            if (!IsTransferCategory(t.Category, t.IE))
                            {
                                // Forward: transactions from IDate up to yesterday add income and
                                // subtract expense.
                                if ((t.Date >= a.IDate) && (t.Date < beginDataBase) && ((a.Name == t.Account)))
                                {
                                    if (t.IE == 0)
                                    {
                                        tempGetAccValueTemp = tempGetAccValueTemp + t.Price;
                                    }
                                    if (t.IE == 1)
                                    {
                                        tempGetAccValueTemp = tempGetAccValueTemp - t.Price;
                                    }
                                }
                                // Backward, when IDate lies after today: transactions from today
                                // up to the day before IDate are undone with the signs swapped.
                                if ((t.Date < a.IDate) && (t.Date >= beginDataBase) && ((a.Name == t.Account)))
                                {
                                    if (t.IE == 0)
                                    {
                                        tempGetAccValueTemp = tempGetAccValueTemp - t.Price;
                                    }
                                    if (t.IE == 1)
                                    {
                                        tempGetAccValueTemp = tempGetAccValueTemp + t.Price;
                                    }
                                }
                            }
                        }
                        beginSumBalance = beginSumBalance + tempGetAccValueTemp;
                    }
                }

                foreach (BalanceReportInt balRepInt in BalanceRepInt)
                {
                    // Each interval starts again from the base balance; values do not carry from
                    // one interval to the next.
                    runBal = beginSumBalance;
                    foreach (Transact t in MainWindow.Transactions)
                    {
                        if ((!IsTransferCategory(t.Category, t.IE) && MainWindow.AccountRep == "All account") || (MainWindow.AccountRep != "All account"))
                        {
                            // Transactions dated on End are counted here. This covers one account
                            // whose base date is End, or all accounts; the next test covers one
                            // account whose base date differs from End. Together with the range
                            // tests below, the result is the balance at the end of the End day.
                            if ((t.Date == balRepInt.End && balRepInt.End == beginDataBase && MainWindow.AccountRep == t.Account) || (t.Date == balRepInt.End && beginDataBase == DateTime.Today && MainWindow.AccountRep == "All account"))
                            {
                                if (t.IE == 0)
                                {
                                    runBal = runBal + t.Price;
                                }
                                if (t.IE == 1)
                                {
                                    runBal = runBal - t.Price;
                                }
                            }
                            if (t.Date == balRepInt.End && beginDataBase != balRepInt.End && MainWindow.AccountRep == t.Account)
                            {
                                if (t.IE == 0)
                                {
                                    runBal = runBal + t.Price;
                                }
                                if (t.IE == 1)
                                {
                                    runBal = runBal - t.Price;
                                }
                            }
                            // End after the base date: apply the transactions from the base date
                            // up to the day before End in their own direction.
                            if ((t.Date >= beginDataBase) && (t.Date < balRepInt.End))
                            {
                                if (((MainWindow.AccountRep == t.Account) || (MainWindow.AccountRep == "All account")))
                                {
                                    if (t.IE == 0)
                                    {
                                        runBal = runBal + t.Price;
                                    }
                                    if (t.IE == 1)
                                    {
                                        runBal = runBal - t.Price;
                                    }
                                }
                            }
                            // End before the base date: undo the transactions from End up to the
                            // day before the base date by swapping signs. Example: IBalance 100 on
                            // 10 Mar and an income of 20 on 5 Mar; for End 5 Mar this gives 100 -
                            // 20 = 80, and the End-day test adds 20 back, giving 100.
                            if ((t.Date < beginDataBase) && (t.Date >= balRepInt.End))
                            {
                                if (((MainWindow.AccountRep == t.Account) || (MainWindow.AccountRep == "All account")))
                                {
                                    if (t.IE == 0)
                                    {
                                        runBal = runBal - t.Price;
                                    }
                                    if (t.IE == 1)
                                    {
                                        runBal = runBal + t.Price;
                                    }  
                                }
                            }                            
                        }                        
                    }
                    
                    // After each interval, minBal is recomputed from all running values so far. It
                    // starts at 0, so it drops below 0 only when some balance does: balances 50,
                    // -120, 30 give -120.
                    fullRunBalRowData.Add(runBal);
                    minBal = 0;
                    foreach(decimal val in fullRunBalRowData)
                    {
                        if (val < minBal)
                            minBal = val;
                    }
                }

                // The running balance row is left out for unit 5, and minBal is reset so the axis
                // minimum returns to 0.
                if (intervalUnit != 5)
                {
                    AllDataToChart1.Add(new AllDataToChart("Running balance", fullRunBalRowData));
                }
                else
                    minBal = 0;
            }

            if (MainWindow.cboxTypeSelectedTypeS > -1)
            {
                // After the break, ii equals i, so both index the selected category.
                int i = -1;
                int ii = 0;
                foreach (TransCat c in MainWindow.TransCategories)
                {
                    if (c.Number == MainWindow.cboxTypeSelectedTypeS)
                    {
                        i = ii;
                        break;
                    }
                    ii++;
                }

                int ic = -1;
                int iic = 0;

                // For a subcategory, find its parent's index, because transactions name the parent
                // in Category and the child in SubCategory.
                if (MainWindow.TransCategories[i].Parent != 0)
                {
                    foreach (TransCat c in MainWindow.TransCategories)
                    {
                        if (MainWindow.TransCategories[i].Parent == c.Number)
                        {
                            ic = iic;
                            break;
                        }
                        iic++;
                    }
                }
                decimal sumS = 0;
                ObservableCollection<decimal> fullRowData = new ObservableCollection<decimal>();
                foreach (BalanceReportInt balRepInt in BalanceRepInt)
                {
                    sumS = 0;
                    foreach (Transact t in MainWindow.Transactions)
                    {
                        if ((t.Date >= balRepInt.Begin) && (t.Date <= balRepInt.End) && (t.IE == MainWindow.TransCategories[ii].CategoryType))
                        {
                            if ((t.Account == MainWindow.AccountRep) || (MainWindow.AccountRep == "All account"))
                            {
                                // A top-level category matches on Category alone, so its row also
                                // takes in the transactions of its subcategories.
                                if (MainWindow.TransCategories[i].Parent == 0)
                                {
                                    if ((t.Category == MainWindow.TransCategories[i].Name))
                                    {
                                        sumS = sumS + t.Price;
                                    }
                                }
                                else
                                {
                                    if ((t.SubCategory == MainWindow.TransCategories[i].Name) && (t.Category == MainWindow.TransCategories[ic].Name))
                                    {
                                        sumS = sumS + t.Price;
                                    }
                                }
                            }
                        }
                    }
                    fullRowData.Add(sumS);
                }
                // Row name: Income or Expense by type (any type other than 0 reads as Expense),
                // then the parent's name for a subcategory, then the category's name, as in
                // Expense: Home: Rent.
                string mainSubName = "";

                if (MainWindow.TransCategories[i].CategoryType == 0)
                {
                    mainSubName = "Income: ";
                }
                    
                else
                {
                    mainSubName = "Expense: ";
                }

                if (MainWindow.TransCategories[i].Parent == 0)
                {
                    mainSubName += MainWindow.TransCategories[i].Name;
                }

                else
                    mainSubName = mainSubName + MainWindow.TransCategories[ic].Name + ": " + MainWindow.TransCategories[i].Name;

                AllDataToChart1.Add(new AllDataToChart(mainSubName, fullRowData));
            }
        }
        
        /// <summary>
        /// Draws AllDataToChart1 as line series in Chart0, one series per row, with one point per
        /// interval labelled from BalanceRepInt. It also sets the axis range and title, the chart
        /// title, the legend, the brushes and the value format.
        /// </summary>
        void DataToChart0()
        {
            // Default suffix for a shortened last interval, replaced by the language table entry
            // when one exists.
            string Ls1 = "reduced";
            string newLang;
            if (MainWindow.Lang.TryGetValue("0474", out newLang))
                Ls1 = newLang;
            
            // Drop the previous run's series before adding new ones.
            Chart0.Series.Clear();

            bool firstLineEmpty = false;
            decimal maxled = 0;
            // Clear a maximum fixed by an earlier empty chart.
            LAxis0.Maximum = null;
            LAxis0.Title = MainWindow.Currencies[0].Code;

            // Leave 5% room below a negative balance: a minBal of -200 gives a minimum of -210.
            if (minBal < 0)
            {
                LAxis0.Minimum = Convert.ToDouble(minBal * Convert.ToDecimal(1.05));
            }
            else
            {
                LAxis0.Minimum = 0;
            }

            // Brushes are taken in row order and wrap around. With Income, Expense and Running
            // balance rows, they come out green, red and blue.
            List<LinearGradientBrush> list = new List<LinearGradientBrush>();
            list.Clear();

            if ((MainWindow.cboxTypeSelectedTypeS == -2) || (MainWindow.cboxTypeSelectedTypeS == -1))
            {
                // For a type selection the title is cleared and the legend shown, with a brush for
                // each possible row.
                Chart0.Title = null;
            }
            if ((MainWindow.cboxTypeSelectedTypeS == -2) || (MainWindow.cboxTypeSelectedTypeS == -1))
            {
                Chart0.LegendStyle = (Style)this.FindResource("LegendOn");
                list.Add(RadGreen);
                list.Add(RadRed);
                list.Add(RadBlue);
            }

            if (MainWindow.cboxTypeSelectedTypeS >= 0)
            {
                // A single category row: the legend is off, and the title names the type and, for
                // a subcategory, its parent, as in Expense: Home: Rent.
                Chart0.LegendStyle = (Style)this.FindResource("LegendOff");
                string mainTitle = "";
                string title = "";

                int i = -1;
                int ii = 0;
                foreach (TransCat c in MainWindow.TransCategories)
                {
                    if (c.Number == MainWindow.cboxTypeSelectedTypeS)
                    {
                        if (c.CategoryType == 0)
                        {
                            mainTitle = "Income: ";
                            list.Add(RadGreen);
                        }
                        if (c.CategoryType == 1)
                        {
                            mainTitle = "Expense: ";
                            list.Add(RadRed);
                        }
                        i = ii;
                        title = c.Name;
                        break;
                    }
                    ii++;
                }
                if (MainWindow.TransCategories[i].Parent != 0)
                {
                    foreach (TransCat c in MainWindow.TransCategories)
                    {
                        if (MainWindow.TransCategories[i].Parent == c.Number)
                        {
                            title = c.Name + ": " + title;
                            break;
                        }
                    }   
                }
                Chart0.Title = mainTitle + title;
            }

            // Index into the brush list, advanced once per series and reset to 0 past the end.
            int iii = 0;
            foreach (AllDataToChart adtc in AllDataToChart1)
            {
                List<KeyValuePair<string, decimal>> bs = new List<KeyValuePair<string, decimal>>();
                bs.Clear();
                // RowData[i] must exist for every interval. CreateData1 adds one value per
                // interval, so the counts agree when it runs right after CreateIntervals1.
                for (int i = 0; i < BalanceRepInt.Count; i++)
                {
                    if (intervalUnit == 2)
                    {
                        if (intervalValue == 1)
                        {
                            // One-month intervals show only the month and year of their begin.
                            bs.Add(new KeyValuePair<string, decimal>(BalanceRepInt[i].Begin.ToString("MMMM yyyy", cultInfo), adtc.RowData[i]));
                        }
                        else
                            if (i + 1 == BalanceRepInt.Count)
                        {
                            // For longer month intervals, the last label gets Ls1 when the month
                            // span is not a multiple of intervalValue. Example: offsets 0 and 2
                            // span 3 months, and 3 % 2 = 1, so the last label ends with (reduced)
                            // or its language table text.
                            if (((MainWindow.todaySelectedMonthDiffRepE - MainWindow.todaySelectedMonthDiffRepB + 1) % intervalValue) > 0)
                            {
                                bs.Add(new KeyValuePair<string, decimal>(BalanceRepInt[i].Begin.ToString("MMMM yyyy", cultInfo) + " -\n  " + BalanceRepInt[i].End.ToString("MMMM yyyy", cultInfo) + "\n(" + Ls1 + ")", adtc.RowData[i]));
                            }
                            else
                            {
                                bs.Add(new KeyValuePair<string, decimal>(BalanceRepInt[i].Begin.ToString("MMMM yyyy", cultInfo) + " -\n  " + BalanceRepInt[i].End.ToString("MMMM yyyy", cultInfo), adtc.RowData[i]));
                            }
                        }
                        else
                        {
                            bs.Add(new KeyValuePair<string, decimal>(BalanceRepInt[i].Begin.ToString("MMMM yyyy", cultInfo) + " -\n  " + BalanceRepInt[i].End.ToString("MMMM yyyy", cultInfo), adtc.RowData[i]));
                        }
                    }

                    if (intervalUnit == 0)
                    {
                        // Day, month and year stacked on three lines; '/' in a custom format
                        // becomes the culture's date separator.
                        bs.Add(new KeyValuePair<string, decimal>(BalanceRepInt[i].Begin.ToString("d/\nM/\nyy", cultInfo), adtc.RowData[i]));
                    }
                    if (intervalUnit == 5)
                    {
                        // Short date pattern of the begin and end, on two lines.
                        bs.Add(new KeyValuePair<string, decimal>(BalanceRepInt[i].Begin.ToString("d", cultInfo) + " -\n  " + BalanceRepInt[i].End.ToString("d", cultInfo), adtc.RowData[i]));
                    }

                    // Turns true once any value is not 0. If it stays false, the axis is fixed at
                    // 25 and the title is marked (empty).
                    if (!firstLineEmpty)
                    {
                        if (adtc.RowData[i] != 0)
                            firstLineEmpty = true;
                    }

                    // Largest value across all rows, starting from 0, used to pick the axis label
                    // style.
                    if (adtc.RowData[i] > maxled)
                    {
                        maxled = adtc.RowData[i];
                    }
                }
                
                // A new style per series, holding its background brush and a value format set by
                // the first currency's decimals, 0 to 4.
                Style ColorM = new Style(typeof(LineDataPoint));

                ColorM.Setters.Add(new Setter(BackgroundProperty, list[iii++]));
                switch (MainWindow.Currencies[0].Dec)
                {
                    case 0:
                        ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0} " + MainWindow.Currencies[0].Code));
                        break;
                    case 1:
                        ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.0} " + MainWindow.Currencies[0].Code));
                        break;
                    case 2:
                        ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.00} " + MainWindow.Currencies[0].Code));
                        break;
                    case 3:
                        ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.000} " + MainWindow.Currencies[0].Code));
                        break;
                    case 4:
                        ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.0000} " + MainWindow.Currencies[0].Code));
                        break;
                }

                // Wrap around, so a further series reuses the first brush.
                if (iii > (list.Count - 1))
                    iii = 0;

                // The series title feeds the legend entry; the points bind Key as the category
                // label and Value as the height.
                LineSeries lSe = new LineSeries()
                {
                    Title = adtc.RowName,
                    DependentValuePath = "Value",
                    IndependentValuePath = "Key",
                    ItemsSource = bs,
                    DataPointStyle = ColorM
                };                
                Chart0.Series.Add(lSe);
            }

            if (!firstLineEmpty)
            {
                // An all-zero chart gets a fixed top of 25.
                LAxis0.Maximum = 25;

                if (!firstLineEmpty)
                    Chart0.Title = Chart0.Title + " (empty)";
            }

            // Label style by size: a largest value above 0 and below 25 uses LowValueAxesStyle;
            // anything else uses HighValueAxesStyle.
            if (maxled < 25 && maxled != 0)
                LAxis0.AxisLabelStyle = (Style)this.FindResource("LowValueAxesStyle");
            else
                LAxis0.AxisLabelStyle = (Style)this.FindResource("HighValueAxesStyle");

        }

        /// <summary>
        /// Column version of DataToChart0 for Chart1. Units 0, 2 and 5 add points here, as there.
        /// </summary>
        void DataToChart1()
        {
            // Text lookup, series clearing and axis setup match DataToChart0, applied to Chart1
            // and LAxis1.
            string Ls1 = "reduced";
            string newLang;
            if (MainWindow.Lang.TryGetValue("0474", out newLang))
                Ls1 = newLang;

            Chart1.Series.Clear();

            bool firstLineEmpty = false;
            decimal maxled = 0;
            LAxis1.Maximum = null;
            LAxis1.Title = MainWindow.Currencies[0].Code;

            if (minBal < 0)
            {
                LAxis1.Minimum = Convert.ToDouble(minBal * Convert.ToDecimal(1.05));
            }
            else
            {
                LAxis1.Minimum = 0;
            }

            // Brush list built as in DataToChart0: green, red and blue for a type selection, or
            // one brush by type for a category.
            List<LinearGradientBrush> list = new List<LinearGradientBrush>();
            list.Clear();
            if ((MainWindow.cboxTypeSelectedTypeS == -2) || (MainWindow.cboxTypeSelectedTypeS == -1))
            {
                Chart1.Title = null;
            }
            if ((MainWindow.cboxTypeSelectedTypeS == -2) || (MainWindow.cboxTypeSelectedTypeS == -1))
            {
                Chart1.LegendStyle = (Style)this.FindResource("LegendOn");
                list.Add(RadGreen);
                list.Add(RadRed);
                list.Add(RadBlue);
            }

            if (MainWindow.cboxTypeSelectedTypeS >= 0)
            {
                Chart1.LegendStyle = (Style)this.FindResource("LegendOff");
                string mainTitle = "";
                string title = "";

                int i = -1;
                int ii = 0;
                foreach (TransCat c in MainWindow.TransCategories)
                {
                    if (c.Number == MainWindow.cboxTypeSelectedTypeS)
                    {
                        if (c.CategoryType == 0)
                        {
                            mainTitle = "Income: ";

                            list.Add(RadGreen);
                        }
                        if (c.CategoryType == 1)
                        {
                            mainTitle = "Expense: ";
                            list.Add(RadRed);
                        }
                        i = ii;
                        title = c.Name;
                        break;
                    }
                    ii++;
                }
                if (MainWindow.TransCategories[i].Parent != 0)
                {
                    foreach (TransCat c in MainWindow.TransCategories)
                    {
                        if (MainWindow.TransCategories[i].Parent == c.Number)
                        {
                            title = c.Name + ": " + title;
                            break;
                        }
                    }
                }
                Chart1.Title = mainTitle + title;
            }

            int iii = 0;
            foreach (AllDataToChart adtc in AllDataToChart1)
            {
                List<KeyValuePair<string, decimal>> bs = new List<KeyValuePair<string, decimal>>();
                bs.Clear();
                for (int i = 0; i < BalanceRepInt.Count; i++)
                {                    
                    if (intervalUnit == 2)
                    {
                        if (intervalValue == 1)
                        {
                            bs.Add(new KeyValuePair<string, decimal>(BalanceRepInt[i].Begin.ToString("MMMM yyyy", cultInfo), adtc.RowData[i]));
                        }
                        else
                            if (i + 1 == BalanceRepInt.Count)
                        {
                            // Same remainder test as in DataToChart0 for the last label of a
                            // multi-month interval.
                            if (((MainWindow.todaySelectedMonthDiffRepE - MainWindow.todaySelectedMonthDiffRepB + 1) % intervalValue) > 0)
                            {
                                bs.Add(new KeyValuePair<string, decimal>(BalanceRepInt[i].Begin.ToString("MMMM yyyy", cultInfo) + " -\n  " + BalanceRepInt[i].End.ToString("MMMM yyyy", cultInfo) + "\n(" + Ls1 + ")", adtc.RowData[i]));
                            }
                            else
                            {
                                bs.Add(new KeyValuePair<string, decimal>(BalanceRepInt[i].Begin.ToString("MMMM yyyy", cultInfo) + " -\n  " + BalanceRepInt[i].End.ToString("MMMM yyyy", cultInfo), adtc.RowData[i]));
                            }
                        }
                        else
                        {
                            bs.Add(new KeyValuePair<string, decimal>(BalanceRepInt[i].Begin.ToString("MMMM yyyy", cultInfo) + " -\n  " + BalanceRepInt[i].End.ToString("MMMM yyyy", cultInfo), adtc.RowData[i]));
                        }
                    }

                    if (intervalUnit == 0)
                    {
                        bs.Add(new KeyValuePair<string, decimal>(BalanceRepInt[i].Begin.ToString("d/\nM/\nyy", cultInfo), adtc.RowData[i]));
                    }
                    if (intervalUnit == 5)
                    {
                        bs.Add(new KeyValuePair<string, decimal>(BalanceRepInt[i].Begin.ToString("d", cultInfo) + " -\n  " + BalanceRepInt[i].End.ToString("d", cultInfo), adtc.RowData[i]));
                    }
                
                    if (!firstLineEmpty)
                    {
                        if (adtc.RowData[i] != 0)
                            firstLineEmpty = true;
                    }

                    if (adtc.RowData[i] > maxled)
                    {
                        maxled = adtc.RowData[i];
                    }
                }
                
                // ColumnDataPoint is the style target here, so the same setters apply to the
                // columns.
                Style ColorM = new Style(typeof(ColumnDataPoint));

                ColorM.Setters.Add(new Setter(BackgroundProperty, list[iii++]));
                switch (MainWindow.Currencies[0].Dec)
                {
                    case 0:
                        ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0} " + MainWindow.Currencies[0].Code));
                        break;
                    case 1:
                        ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.0} " + MainWindow.Currencies[0].Code));
                        break;
                    case 2:
                        ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.00} " + MainWindow.Currencies[0].Code));
                        break;
                    case 3:
                        ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.000} " + MainWindow.Currencies[0].Code));
                        break;
                    case 4:
                        ColorM.Setters.Add(new Setter(DataPoint.DependentValueStringFormatProperty, "{0:#,##0.0000} " + MainWindow.Currencies[0].Code));
                        break;
                }

                if (iii > (list.Count - 1))
                    iii = 0;

                // Each row becomes one column series, titled for the legend and styled with its
                // own brush.
                ColumnSeries cSe = new ColumnSeries()
                {
                    Title = adtc.RowName,
                    DependentValuePath = "Value",
                    IndependentValuePath = "Key",
                    ItemsSource = bs,
                    DataPointStyle = ColorM
                };                
                Chart1.Series.Add(cSe);
            }

            if (!firstLineEmpty)
            {
                // An all-zero chart gets a fixed axis top of 25, as in DataToChart0.
                LAxis1.Maximum = 25;

                if (!firstLineEmpty)
                    Chart1.Title = Chart1.Title + " (empty)";
            }
            

            if (maxled < 25 && maxled != 0)
                LAxis1.AxisLabelStyle = (Style)this.FindResource("LowValueAxesStyle");
            else
                LAxis1.AxisLabelStyle = (Style)this.FindResource("HighValueAxesStyle");
        }
        
        /// <summary>
        /// Asks for a file name and writes Chart0 as an image in the chosen format. The dialog
        /// title comes from the language table, with an English fallback.
        /// </summary>
        private void ContextMenuSave_Chart0(object sender, System.Windows.RoutedEventArgs e)
        {
            string saveChart = "Save Chart as image file...";

            string newLang;
            if (MainWindow.Lang.TryGetValue("0451", out newLang))
                saveChart = newLang;

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Title = saveChart;
            // DefaultExt is appended when the typed name has no extension.
            dlg.DefaultExt = "PNG";
            // The filter order fixes FilterIndex: 1 PNG, 2 BMP, 3 JPEG, 4 GIF, 5 TIFF.
            dlg.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";

            // Show save file dialog box
            bool? result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result.GetValueOrDefault())
            {
                // Save document
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)this.Chart0.ActualWidth, (int)this.Chart0.ActualHeight, 96, 96, PixelFormats.Default);
                // The bitmap takes the chart's ActualWidth and ActualHeight, cut to whole pixels,
                // at 96 DPI. The chart must already have a laid-out size above zero.
                bmp.Render(this.Chart0);

                // FileMode.Create replaces an existing file of that name.
                using (FileStream stream = new FileStream(dlg.FileName, FileMode.Create))
                {
                    BitmapEncoder imageMaker;
                    // Index 1, or any other value, falls through to PNG.
                    if (dlg.FilterIndex == 2)
                        imageMaker = new BmpBitmapEncoder();
                    else if (dlg.FilterIndex == 3)
                        imageMaker = new JpegBitmapEncoder();
                    else if (dlg.FilterIndex == 4)
                        imageMaker = new GifBitmapEncoder();
                    else if (dlg.FilterIndex == 5)
                        imageMaker = new TiffBitmapEncoder();
                    else
                        imageMaker = new PngBitmapEncoder();

                    // A single frame holds the rendered chart; Save writes it to the open stream,
                    // which the using block then closes.
                    imageMaker.Frames.Add(BitmapFrame.Create(bmp));
                    imageMaker.Save(stream);
                }
            }
        }

        /// <summary>
        /// Same save steps as ContextMenuSave_Chart0, for Chart1.
        /// </summary>
        private void ContextMenuSave_Chart1(object sender, System.Windows.RoutedEventArgs e)
        {
            string saveChart = "Save Chart as image file...";

            string newLang;
            if (MainWindow.Lang.TryGetValue("0451", out newLang))
                saveChart = newLang;

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Title = saveChart;
            dlg.DefaultExt = "PNG";
            dlg.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";

            // Show save file dialog box
            bool? result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result.GetValueOrDefault())
            {
                // Save document
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)this.Chart1.ActualWidth, (int)this.Chart1.ActualHeight, 96, 96, PixelFormats.Default);
                bmp.Render(this.Chart1);

                using (FileStream stream = new FileStream(dlg.FileName, FileMode.Create))
                {
                    BitmapEncoder imageMaker;
                    if (dlg.FilterIndex == 2)
                        imageMaker = new BmpBitmapEncoder();
                    else if (dlg.FilterIndex == 3)
                        imageMaker = new JpegBitmapEncoder();
                    else if (dlg.FilterIndex == 4)
                        imageMaker = new GifBitmapEncoder();
                    else if (dlg.FilterIndex == 5)
                        imageMaker = new TiffBitmapEncoder();
                    else
                        imageMaker = new PngBitmapEncoder();

                    imageMaker.Frames.Add(BitmapFrame.Create(bmp));
                    imageMaker.Save(stream);
                }
            }
        }

        /// <summary>
        /// Same save steps, for ChartColumns.
        /// </summary>
        private void ContextMenuSave_ChartColumns(object sender, System.Windows.RoutedEventArgs e)
        {
            string saveChart = "Save Chart as image file...";

            string newLang;
            if (MainWindow.Lang.TryGetValue("0451", out newLang))
                saveChart = newLang;

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Title = saveChart;
            dlg.DefaultExt = "PNG";
            dlg.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";

            // Show save file dialog box
            bool? result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result.GetValueOrDefault())
            {
                // Save document
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)this.ChartColumns.ActualWidth, (int)this.ChartColumns.ActualHeight, 96, 96, PixelFormats.Default);
                bmp.Render(this.ChartColumns);

                using (FileStream stream = new FileStream(dlg.FileName, FileMode.Create))
                {
                    BitmapEncoder imageMaker;
                    if (dlg.FilterIndex == 2)
                        imageMaker = new BmpBitmapEncoder();
                    else if (dlg.FilterIndex == 3)
                        imageMaker = new JpegBitmapEncoder();
                    else if (dlg.FilterIndex == 4)
                        imageMaker = new GifBitmapEncoder();
                    else if (dlg.FilterIndex == 5)
                        imageMaker = new TiffBitmapEncoder();
                    else
                        imageMaker = new PngBitmapEncoder();

                    imageMaker.Frames.Add(BitmapFrame.Create(bmp));
                    imageMaker.Save(stream);
                }
            }
        }

        /// <summary>
        /// Same save steps, for ChartPie.
        /// </summary>
        private void ContextMenuSave_ChartPie(object sender, System.Windows.RoutedEventArgs e)
        {
            string saveChart = "Save Chart as image file...";

            string newLang;
            if (MainWindow.Lang.TryGetValue("0451", out newLang))
                saveChart = newLang;

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Title = saveChart;
            dlg.DefaultExt = "PNG";
            dlg.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";

            // Show save file dialog box
            bool? result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result.GetValueOrDefault())
            {
                // Save document
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)this.ChartPie.ActualWidth, (int)this.ChartPie.ActualHeight, 96, 96, PixelFormats.Default);
                bmp.Render(this.ChartPie);

                using (FileStream stream = new FileStream(dlg.FileName, FileMode.Create))
                {
                    BitmapEncoder imageMaker;
                    if (dlg.FilterIndex == 2)
                        imageMaker = new BmpBitmapEncoder();
                    else if (dlg.FilterIndex == 3)
                        imageMaker = new JpegBitmapEncoder();
                    else if (dlg.FilterIndex == 4)
                        imageMaker = new GifBitmapEncoder();
                    else if (dlg.FilterIndex == 5)
                        imageMaker = new TiffBitmapEncoder();
                    else
                        imageMaker = new PngBitmapEncoder();

                    imageMaker.Frames.Add(BitmapFrame.Create(bmp));
                    imageMaker.Save(stream);
                }
            }
        }

        /// <summary>
        /// Copies Chart0 to the clipboard as a bitmap. The chart is drawn through a VisualBrush
        /// into a new visual at the origin, so its offset within its parent is kept out of the
        /// image; rendering the chart itself would include that offset.
        /// </summary>
        private void ContextMenuSave1b(object sender, RoutedEventArgs e)
        {
            double width = Chart0.ActualWidth;
            double height = Chart0.ActualHeight;
            // Sizes are rounded here rather than cut down.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)Math.Round(width), (int)Math.Round(height), 96, 96, PixelFormats.Default);
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {

                VisualBrush vb = new VisualBrush(Chart0);
                dc.DrawRectangle(vb, null, new Rect(new Point(), new Size(width, height)));
            }
            bmp.Render(dv);
            Clipboard.SetImage(bmp);
        }

        /// <summary>
        /// Same copy steps for Chart1.
        /// </summary>
        private void ContextMenuSave2b(object sender, RoutedEventArgs e)
        {
            double width = Chart1.ActualWidth;
            double height = Chart1.ActualHeight;
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)Math.Round(width), (int)Math.Round(height), 96, 96, PixelFormats.Default);
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {

                VisualBrush vb = new VisualBrush(Chart1);
                dc.DrawRectangle(vb, null, new Rect(new Point(), new Size(width, height)));
            }
            bmp.Render(dv);
            Clipboard.SetImage(bmp);
        }

        /// <summary>
        /// Same copy steps for ChartColumns.
        /// </summary>
        private void ContextMenuSave3b(object sender, RoutedEventArgs e)
        {
            double width = ChartColumns.ActualWidth;
            double height = ChartColumns.ActualHeight;
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)Math.Round(width), (int)Math.Round(height), 96, 96, PixelFormats.Default);
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {

                VisualBrush vb = new VisualBrush(ChartColumns);
                dc.DrawRectangle(vb, null, new Rect(new Point(), new Size(width, height)));
            }
            bmp.Render(dv);
            Clipboard.SetImage(bmp);
        }

        /// <summary>
        /// Same copy steps for ChartPie.
        /// </summary>
        private void ContextMenuSave4b(object sender, RoutedEventArgs e)
        {
            double width = ChartPie.ActualWidth;
            double height = ChartPie.ActualHeight;
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)Math.Round(width), (int)Math.Round(height), 96, 96, PixelFormats.Default);
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {

                VisualBrush vb = new VisualBrush(ChartPie);
                dc.DrawRectangle(vb, null, new Rect(new Point(), new Size(width, height)));
            }
            bmp.Render(dv);
            Clipboard.SetImage(bmp);
        }

        #region REMOVE FILE NAME
        /// <summary>
        /// Returns the text before the last backslash, or an empty string when there is none.
        /// Example: C:\Charts\report.png gives C:\Charts, and report.png gives an empty string.
        /// </summary>
        private string RemoveFileName(string FileName)
        {
            string FileLocation = "";
            int SlashNumber = FileName.LastIndexOf('\\');
            if (SlashNumber != -1)
            {
                FileLocation = FileName.Remove(SlashNumber, (FileName.Length - SlashNumber));
            }
            return FileLocation;
        }
        #endregion

        #region VERSIONS CHECK AND SETUP
        
        /// <summary>
        /// When isProVersion is false, collapses all eight save and copy menu items.
        /// </summary>
        private void VersionSetup()
        {
            if (!MainWindow.isProVersion)
            {
                this.CM1.Visibility = System.Windows.Visibility.Collapsed;
                this.CM2.Visibility = System.Windows.Visibility.Collapsed;
                this.CM3.Visibility = System.Windows.Visibility.Collapsed;
                this.CM4.Visibility = System.Windows.Visibility.Collapsed;

                this.CM1b.Visibility = System.Windows.Visibility.Collapsed;
                this.CM2b.Visibility = System.Windows.Visibility.Collapsed;
                this.CM3b.Visibility = System.Windows.Visibility.Collapsed;
                this.CM4b.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #endregion

        #region Language Part

        /// <summary>
        /// Header texts come from the language table. "0451" is used for the save items and "0477"
        /// for the copy items, each with its English text as fallback.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on each Loaded event, which WPF raises again when the control is added back to
            // the visual tree.
            VersionSetup();

            string saveChart = "Save Chart as image file...";

            string newLang;
            if (MainWindow.Lang.TryGetValue("0451", out newLang))
                saveChart = newLang;

            this.CM1.Header = saveChart;
            this.CM2.Header = saveChart;
            this.CM3.Header = saveChart;
            this.CM4.Header = saveChart;

            saveChart = "Copy Chart to clipboard";
            if (MainWindow.Lang.TryGetValue("0477", out newLang))
                saveChart = newLang;

            this.CM1b.Header = saveChart;
            this.CM2b.Header = saveChart;
            this.CM3b.Header = saveChart;
            this.CM4b.Header = saveChart;                        
        }        

        #endregion

        /// <summary>
        /// Marking the event handled keeps the context menu closed when isProVersion is false.
        /// </summary>
        private void Chart0_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (!MainWindow.isProVersion)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same check for Chart1.
        /// </summary>
        private void Chart1_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (!MainWindow.isProVersion)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same check for ChartColumns.
        /// </summary>
        private void ChartColumns_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (!MainWindow.isProVersion)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same check for ChartPie.
        /// </summary>
        private void ChartPie_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (!MainWindow.isProVersion)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns the name with (Transfer) appended when some category of the same name and type
        /// has a Number above 10000; otherwise the name is returned unchanged.
        /// </summary>
        public string AddTransferToList(string originalName, byte categoryType)
        {
            string newName = "";
            newName = originalName;

            foreach (TransCat itemCat in MainWindow.TransCategories)
            {
                // The loop does not stop at a match, but any later match gives the same result.
                if ((itemCat.Name == originalName) && (itemCat.CategoryType == categoryType) && (itemCat.Number > 10000))
                {
                    newName = originalName + " (Transfer)";
                }
            }

            return newName;
        }

        /// <summary>
        /// Returns true when some category with this name has a Number above 10000 and the given
        /// type. A same-named category of another type, or with a lower Number, does not count.
        /// </summary>
        public bool IsTransferCategory(string category, Byte catType)
        {
            bool tempIsTransferCategory = false;

            foreach (TransCat itemCat in MainWindow.TransCategories)
            {
                if (itemCat.Name == category)
                {
                    // Example: categories named Savings with type 0 and Number 12, and type 1 and
                    // Number 10005, make this true only for type 1.
                    if ((itemCat.Number > 10000) && (itemCat.CategoryType == catType))
                    {
                        tempIsTransferCategory = true;
                        break;
                    }
                }
            }            

            return tempIsTransferCategory;
        }
    }

}
