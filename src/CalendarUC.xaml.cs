/*
 * Builds a month calendar of income and expense transactions and events. CreateCalendarGrid picks
 * the month as an offset from a fixed base date, adds one grid row per week, and fills each cell
 * with a calendarDayButtonUC that lists that day's items. While it fills the cells in date order
 * it carries a running balance, which CalculateInitialBalance seeds at the first drawn day, and it
 * adds up the month's income and expense. CalculateBalance gives the balance at the start of the
 * month. All input comes from static collections and settings on MainWindow, and results go back
 * there and into public fields. Day buttons report edits and undo steps through events that this
 * control passes on, redrawing itself first when data changed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Globalization;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Threading;



namespace obbevan
{
    public partial class CalendarUC : UserControl
    {
        /// <summary>
        /// Handler types for the passed-on events; each one receives this control as sender, not
        /// the day button that raised the original event.
        /// </summary>
        public delegate void DataTempHandler2(CalendarUC sender);
        public delegate void MonthlyStatisticsUpdateHandler(CalendarUC sender);
        public delegate void UndoUpdateHandler3(CalendarUC sender);

        /// <summary>
        /// Raised when a day button reports an undo step; the grid is not redrawn for it.
        /// </summary>
        public event UndoUpdateHandler3 UndoUpdateFromTransEditWin3;
        public event DataTempHandler2 DataToTempFromcalendarDayButton2;

        /// <summary>
        /// Raised only after the grid has been rebuilt, so handlers read monthly fields that match
        /// the drawn month.
        /// </summary>
        public event MonthlyStatisticsUpdateHandler MonthlyStatisticsUpdateFromCalendar;

        /// <summary>
        /// Account shown in the grid. The literal "All account" selects the combined view, and
        /// every account comparison in this file tests against that same literal.
        /// </summary>
        public string account = "All account";

        /// <summary>
        /// Monthly figures written by CreateCalendarGrid: the balance before the month's first day,
        /// income, expense, income minus expense, and the end-of-day balance of the month's last
        /// day.
        /// </summary>
        public decimal monthlyIBalance;
        public decimal monthlyIncome;
        public decimal monthlyExpense;
        public decimal monthlyBalance;
        public decimal monthlyEBalance;
        /// <summary>
        /// Running balance. CalculateInitialBalance sets it to the balance before the top-left
        /// cell, and each cell then adds that day's net, so after a cell is filled it holds that
        /// day's closing balance.
        /// </summary>
        public decimal initialBalance;

        /// <summary>
        /// Captured once when the control is created; the cell whose date equals it gets the today
        /// styling.
        /// </summary>
        DateTime today = DateTime.Today;
        /// <summary>
        /// Month zero for MainWindow.todaySelectedMonthDiff: an offset of 3 selects the fourth
        /// month of the base year, and 12 selects the first month of the next year.
        /// </summary>
        DateTime baseDate = new DateTime(2012, 1, 1);
        /// <summary>
        /// First day of the displayed month, kept public so code outside the control can read it.
        /// </summary>
        public DateTime calendarFirstDayP;
        /// <summary>
        /// Date of the top-left cell, which is the week start on or before the month's first day.
        /// </summary>
        DateTime calendarFirstDrawing;
        /// <summary>
        /// Number of week rows added by the last draw. It is zero until the first draw, which tells
        /// CreateCalendarGrid that there is nothing to remove yet.
        /// </summary>
        public int calendarNumberofWeek;
        public int a;

        /// <summary>
        /// Grid row of the first week. Rows above it and the first seven grid children stay in
        /// place on every redraw.
        /// </summary>
        int rownumberOfTheFirstWeek = 2;

        public CalendarUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles a day button reporting changed data. It rebuilds the whole grid from
        /// MainWindow's collections and then tells listeners that the monthly fields are current.
        /// The sender is not used.
        /// </summary>
        public void ToCalendarUpdate2(calendarDayButtonUC sender)
        {
            CreateCalendarGrid();
            if (MonthlyStatisticsUpdateFromCalendar != null) { MonthlyStatisticsUpdateFromCalendar(this);}
        }

        /// <summary>
        /// Passes a day button's undo notice on without redrawing anything.
        /// </summary>
        public void ToUndoUpdate2(calendarDayButtonUC sender)
        {
            if (UndoUpdateFromTransEditWin3 != null) { UndoUpdateFromTransEditWin3(this);}
        }

        /// <summary>
        /// Passes a day button's data notice on, with this control as sender.
        /// </summary>
        public void ToDataToTemp(calendarDayButtonUC sender)
        {
            if (DataToTempFromcalendarDayButton2 != null) { DataToTempFromcalendarDayButton2(this);}
        }

        
        /// <summary>
        /// Rebuilds the calendar for the selected month and account. The order of steps matters.
        /// The old week rows are removed first. calendarFirstDrawing must be set before
        /// CalculateInitialBalance reads it. Cells are filled left to right and top to bottom, so
        /// initialBalance moves forward day by day. Side effects: MainWindow's month, account, day
        /// names and MonthlyRunBals, plus this control's monthly fields.
        /// </summary>
        public void CreateCalendarGrid()
        {
            // True when any transaction has an empty account; in the combined view this hides the
            // running balance on every cell.
            Boolean allAccountBalance = false;
            foreach (Transact tx in MainWindow.Transactions)
            {
                if (tx.Account == "")
                {
                    allAccountBalance = true;
                    break;
                }
            }

            // Refilled below with one closing balance per day of the month, in date order.
            MainWindow.MonthlyRunBals.Clear();
            
            string nocategory;
            MainWindow.Lang.TryGetValue("0443", out nocategory);

            DateTime monthOfCalendarFirstDay = baseDate.AddMonths(MainWindow.todaySelectedMonthDiff);


            DateTime calendarFirstDay = new DateTime(monthOfCalendarFirstDay.Year, monthOfCalendarFirstDay.Month, 1);
            this.calendarFirstDayP = calendarFirstDay;
            // Published on MainWindow so that other code knows which month and account the grid
            // shows.
            MainWindow.GeneratedCalendarMonth = calendarFirstDayP;
            MainWindow.GeneratedCalendarAccount = this.account;
            
            // Last day of the month: take the first day, add a month, then step back one day. A
            // 30-day month gives day 30.
            DateTime calendarMonthlastDay = new DateTime(monthOfCalendarFirstDay.Year, monthOfCalendarFirstDay.Month, 1).AddMonths(1).AddDays(-1);
                
            DateTime givenCalendarDateFirstDay = calendarFirstDay;
            System.Globalization.DateTimeFormatInfo dfi = System.Globalization.DateTimeFormatInfo.CurrentInfo;
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
            // ReservedProgramIntParam2 set to 1 makes Monday the week start for the row count; any
            // other value keeps Sunday.
            DayOfWeek selectedFirstDay = System.DayOfWeek.Sunday;

            if (MainWindow.ReservedProgramIntParam2 == 1) { selectedFirstDay = System.DayOfWeek.Monday; }
            // Week-of-year numbers of the month's first and last day; they are used only for the
            // row count below.
            int givenCalendarDateFirstDayweekOfYear = ci.Calendar.GetWeekOfYear(givenCalendarDateFirstDay, System.Globalization.CalendarWeekRule.FirstDay, selectedFirstDay);

            DateTime givenCalendarDateLastDay = calendarMonthlastDay;
            int givenCalendarDateLastDayweekOfYear = ci.Calendar.GetWeekOfYear(givenCalendarDateLastDay, System.Globalization.CalendarWeekRule.FirstDay, selectedFirstDay);

            // On a redraw, remove every grid child after the first seven, and remove the week rows
            // added last time, so the new rows begin at rownumberOfTheFirstWeek again.
            if(calendarNumberofWeek!=0){
                pfCalendarGrid.Children.RemoveRange(7, pfCalendarGrid.Children.Count - 7);
                pfCalendarGrid.RowDefinitions.RemoveRange(rownumberOfTheFirstWeek, calendarNumberofWeek);
            }
           
            
            // Rows are counted from the week-of-year numbers of the month's first and last day,
            // taken with the FirstDay rule so that they rise through each year.
            // Example: a month whose first day falls in week 14 and last day in week 18 gets 18 -
            // 14 + 1 = 5 rows. The value is kept so the next redraw knows how many week rows to
            // remove.
            calendarNumberofWeek = givenCalendarDateLastDayweekOfYear - givenCalendarDateFirstDayweekOfYear + 1;
                   
            DateTimeFormatInfo cDfi = System.Globalization.DateTimeFormatInfo.CurrentInfo;
            int fd = Convert.ToInt32(cDfi.FirstDayOfWeek);
            // fd is a DayOfWeek number, with 0 for Sunday. The culture's value is overwritten by
            // the setting, so the column order and the header names follow
            // ReservedProgramIntParam2.
            fd = MainWindow.ReservedProgramIntParam2;
            
            // Step back to the week start. If the month begins earlier in the week than fd, the
            // plain offset would move forward, so 7 more days are taken off. With fd 1, a month
            // starting on Wednesday (3) moves back 2 days to Monday. A month starting on Sunday
            // (0) moves 1 - 0 - 7 = -6 days, to the Monday before.
            if(Convert.ToInt32(calendarFirstDay.DayOfWeek) < fd)
            {
                calendarFirstDrawing = calendarFirstDay.AddDays((-1) * (Convert.ToInt32(calendarFirstDay.DayOfWeek) - fd) - 7);
            }
            else
            {
                calendarFirstDrawing = calendarFirstDay.AddDays((-1)*( Convert.ToInt32(calendarFirstDay.DayOfWeek) - fd ));
            }

            // Header names run for seven days starting at fd, wrapping from 7 back to 0, and come
            // from the current culture. With fd 1 they read Monday through Sunday.
            int dowselectedFirstDay = fd;
            this.txtblDay1Name.Text = cDfi.DayNames[dowselectedFirstDay].ToString(); 
            if (++dowselectedFirstDay > 6) {dowselectedFirstDay = dowselectedFirstDay - 7;}
            this.txtblDay2Name.Text = cDfi.DayNames[dowselectedFirstDay].ToString(); 
            if (++dowselectedFirstDay > 6) {dowselectedFirstDay = dowselectedFirstDay - 7;}
            this.txtblDay3Name.Text = cDfi.DayNames[dowselectedFirstDay].ToString(); 
            if (++dowselectedFirstDay > 6) {dowselectedFirstDay = dowselectedFirstDay - 7;}
            this.txtblDay4Name.Text = cDfi.DayNames[dowselectedFirstDay].ToString(); 
            if (++dowselectedFirstDay > 6) {dowselectedFirstDay = dowselectedFirstDay - 7;}
            this.txtblDay5Name.Text = cDfi.DayNames[dowselectedFirstDay].ToString(); 
            if (++dowselectedFirstDay > 6) {dowselectedFirstDay = dowselectedFirstDay - 7;}
            this.txtblDay6Name.Text = cDfi.DayNames[dowselectedFirstDay].ToString(); 
            if (++dowselectedFirstDay > 6) {dowselectedFirstDay = dowselectedFirstDay - 7;}
            this.txtblDay7Name.Text = cDfi.DayNames[dowselectedFirstDay].ToString(); 
            if (++dowselectedFirstDay > 6) {dowselectedFirstDay = dowselectedFirstDay - 7;}

            // MainWindow keeps the same seven names in column order.
            MainWindow.dayNames.Clear();
            MainWindow.dayNames.Add(this.txtblDay1Name.Text);  
            MainWindow.dayNames.Add(this.txtblDay2Name.Text);  
            MainWindow.dayNames.Add(this.txtblDay3Name.Text);  
            MainWindow.dayNames.Add(this.txtblDay4Name.Text);  
            MainWindow.dayNames.Add(this.txtblDay5Name.Text);  
            MainWindow.dayNames.Add(this.txtblDay6Name.Text);  
            MainWindow.dayNames.Add(this.txtblDay7Name.Text);  

            // Transactions in the drawn range: from the top-left cell through six days past the
            // month end, which covers any trailing days in the last row. Only the shown account is
            // kept, or all accounts in the combined view.
            List<Transact> CalTransacts = new List<Transact>();
            CalTransacts.Clear();
            foreach (Transact tx in MainWindow.Transactions)
            {
                // Both bounds are inclusive; the upper bound is midnight six days after the last
                // day.
                if (tx.Date >= calendarFirstDrawing && tx.Date <= calendarMonthlastDay.AddDays(6))
                {
                    if (tx.Account == this.account || this.account ==  "All account")
                    {
                    CalTransacts.Add(tx);
                    }
                }
           }

            // Events in the same range, with no account filter.
            List<Event> CalEvents = new List<Event>();
            CalEvents.Clear();
            foreach (Event ev in MainWindow.Events)
            {
                if (ev.Date_Time >= calendarFirstDrawing && ev.Date_Time <= calendarMonthlastDay.AddDays(6))
                {
                    CalEvents.Add(ev);
                }
            }

            
            // Monthly totals start at zero, and only in-month cells add to them.
            monthlyIncome = 0;
            monthlyExpense = 0;

            int dayOfCalendar = 0;

            // Seeds initialBalance with the balance before calendarFirstDrawing, so
            // calendarFirstDrawing must already be set.
            CalculateInitialBalance();
            
            // One grid row per week; each new row gets an equal star share of the height.
            for (int r = 1; r <= calendarNumberofWeek; r++)
            {
                
                pfCalendarGrid.RowDefinitions.Add(new RowDefinition(){Height = new GridLength(1, GridUnitType.Star) });
                
                for (int c = 1; c <= 7; c++)
                {
                    
                    // A new day button for each cell. Its six update and undo events from its
                    // child windows map onto ToCalendarUpdate2 and ToUndoUpdate2, and its data
                    // event maps onto ToDataToTemp.
                    calendarDayButtonUC calDayButtonUC = new calendarDayButtonUC();

                    calDayButtonUC.CalendarUpdateFromTransEditWin2 += new calendarDayButtonUC.CalendarUpdateHandler2(ToCalendarUpdate2);
                    calDayButtonUC.UndoUpdateFromTransEditWin2 += new calendarDayButtonUC.UndoUpdateHandler2(ToUndoUpdate2);
                    calDayButtonUC.CalendarUpdateFromQTransC2 += new calendarDayButtonUC.CalendarUpdateHandler2Q(ToCalendarUpdate2);
                    calDayButtonUC.UndoUpdateFromQTransC2 += new calendarDayButtonUC.UndoUpdateHandler2Q(ToUndoUpdate2);
                    calDayButtonUC.CalendarUpdateFromQEventC2 += new calendarDayButtonUC.CalendarUpdateHandler2QEvent(ToCalendarUpdate2);
                    calDayButtonUC.UndoUpdateFromQEventC2 += new calendarDayButtonUC.UndoUpdateHandler2QEvent(ToUndoUpdate2);
                    calDayButtonUC.DataToTempFromcalendarDayButton += new calendarDayButtonUC.DataToTempHandler(ToDataToTemp);
                    
                    // Cell date is the top-left date plus (c-1)+(r-1)*7 days; row 2, column 3 is
                    // nine days in. The same expression is recomputed below for each test on the
                    // cell.
                    calDayButtonUC.ButtonDate = calendarFirstDrawing.AddDays(c-1 + (r-1)*7);
                    DateTime x1date1 = calDayButtonUC.ButtonDate;
                    
                    // Day of the month, 1 to 31, of the cell date; this is used even for cells
                    // outside the month.
                    dayOfCalendar = Convert.ToInt32(x1date1.Day);

                    // A cell is outside the month when its date is before the first day or after
                    // the last day. Such cells get gray styling at every later step of this loop.
                    if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) > 0)
                    { 
                        calDayButtonUC.BackgroundBrush = "calendarPastDayButtonBrush";
                        calDayButtonUC.dayNumberLabel.Foreground = (Brush)FindResource("CalendarButtonDateOut");
                    }
                    else
                    {
                        // In-month cells: today comes first. Monday to Friday (DayOfWeek 1 to 5)
                        // get the weekday brush, and Saturday and Sunday get the plain day brush.
                        if (calendarFirstDrawing.AddDays(c-1+(r-1)*7) == today)
                        { 
                            calDayButtonUC.BackgroundBrush = "calendarToDayButtonBrush";
                            calDayButtonUC.dayNumberLabel.Foreground = (Brush)FindResource("CalendarButtonDateToday");
                        }
                        else
                        {
                            x1date1 = calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7);
                            if ( x1date1.DayOfWeek > 0)
                            {
                                x1date1 = calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7);
                                if (x1date1.DayOfWeek <= DayOfWeek.Friday)
                                {
                                    calDayButtonUC.BackgroundBrush = "calendarWeekDayButtonBrush";
                                    calDayButtonUC.dayNumberLabel.Foreground = (Brush)FindResource("CalendarButtonDateDef");
                                }
                                else
                                {
                                    calDayButtonUC.BackgroundBrush = "calendarDayButtonBrush";
                                    calDayButtonUC.dayNumberLabel.Foreground = (Brush)FindResource("CalendarButtonDateDef");
                                }
                            }
                            else
                            { 
                                calDayButtonUC.BackgroundBrush = "calendarDayButtonBrush";
                                calDayButtonUC.dayNumberLabel.Foreground = (Brush)FindResource("CalendarButtonDateDef");
                            }
                        }
                    }

                 calDayButtonUC.DayNumber = dayOfCalendar.ToString();

            // Net of the day's counted items: income adds and expense subtracts.
            decimal totalDayIncome = 0;

                    // Rows used in the cell's inner grid. Each item adds one row and is placed at
                    // row listedItems - 1.
                    int listedItems=0;


                    // Two settings decide what fills the cell. With transactions shown,
                    // DisplayedCalendarItems 0 lists each transaction and 1 lists one row per
                    // top-level category. With transactions hidden, only the sums are updated.
                    if (MainWindow.ShowTransactionsInCalendar )
                    {
                        if (MainWindow.DisplayedCalendarItems == 0)
                       {

                    // Each transaction dated exactly on this cell becomes one row of icon, name
                    // and amount.
                    foreach (Transact trans1 in CalTransacts)
                    {
                        if (calendarFirstDrawing.AddDays(c-1+(r-1)*7) == trans1.Date)
                        {
                            // Every item gets a fixed 18-unit row, so the inner grid grows with
                            // the number of items.
                            calDayButtonUC.gridIncExp.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(18) });
                            listedItems++;

                            // For RTransNo 0 the icon follows IE: 0 takes income icons and 1 takes
                            // expense icons. Other IE values get no icon from this block.
                            if (trans1.RTransNo == 0)
                            {
                                if (trans1.IE == 0)
                                {
                                    // Reminder icon by day distance from today: overdue when the
                                    // date is before today, plain reminder when it is more than
                                    // RemindDays ahead, bell otherwise. With RemindDays 3, a date
                                    // two days ahead gives -2, which is neither above 0 nor below
                                    // -3, so it gets the bell. These income reminder icons are not
                                    // grayed outside the month.
                                    if(trans1.Remind)
                                    {
                                        if((DateTime.Today - trans1.Date).TotalDays  > 0)// overdue
                                        {
                                            RemindBellError ttBellB1 = new RemindBellError();
                                            ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                            ttBellB1.SetValue(Grid.RowProperty, listedItems-1);
                                            calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                        }
                                        else if((DateTime.Today - trans1.Date).TotalDays  < (-1)*MainWindow.RemindDays)
                                        {
                                            RemindIcon ttBellB1 = new RemindIcon();
                                            ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                            ttBellB1.SetValue(Grid.RowProperty, listedItems-1);
                                            calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                        }
                                        else
                                        {
                                            RemindBellIcon ttBellB1 = new RemindBellIcon();
                                            ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                            ttBellB1.SetValue(Grid.RowProperty, listedItems-1);
                                            calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                        }
                                    }
                                    
                                    else if (Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarMonthlastDay).Days) > 0)
                                    {
                                        // Without a reminder the icon turns gray outside the
                                        // month, and a transfer category gets a transfer icon in
                                        // place of the income icon.
                                        if (!IsTransferCategory(trans1.Category, trans1.IE))
                                        {
                                            IncomeIconGray ttBellB1 = new IncomeIconGray();
                                            ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                            ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                            calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                        }
                                        else
                                        {
                                            TransferIconGray ttBellB1 = new TransferIconGray();
                                            ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                            ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                            calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                        }
                                    }
                                    else
                                    {
                                        if (!IsTransferCategory(trans1.Category, trans1.IE))
                                        {
                                            IncomeIcon ttBellB1 = new IncomeIcon();
                                            ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                            ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                            calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                        }
                                        else
                                        {
                                            TransferIcon ttBellB1 = new TransferIcon();
                                            ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                            ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                            calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                        }
                                        
                                    }
                                }
                                // The expense side mirrors the income side. Here each reminder
                                // icon also has a gray version for cells outside the month, and
                                // transfers use down icons.
                                if (trans1.IE == 1)
                                {
                                    if(trans1.Remind)
                                    {
                                        // Overdue expense reminders get the error bell, in gray
                                        // when the cell is outside the month.
                                        if((DateTime.Today - trans1.Date).TotalDays  > 0)// overdue
                                        {
                                            if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) > 0)
                                            {
                                                RemindBellErrorGray ttBellB1 = new RemindBellErrorGray();
                                                ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                                ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                                calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                            }
                                            else
                                            {
                                                RemindBellError ttBellB1 = new RemindBellError();
                                                ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                                ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                                calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                            }

                                            
                                        }
                                        else if((DateTime.Today - trans1.Date).TotalDays  < (-1)*MainWindow.RemindDays)
                                        {
                                            if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) > 0)
                                            {
                                                RemindIconGray expIB = new RemindIconGray();
                                                expIB.SetValue(Grid.ColumnProperty, 0);
                                                expIB.SetValue(Grid.RowProperty, listedItems - 1);
                                                calDayButtonUC.gridIncExp.Children.Add(expIB);
                                            }
                                            else
                                            {
                                                RemindIcon expIB = new RemindIcon();
                                                expIB.SetValue(Grid.ColumnProperty, 0);
                                                expIB.SetValue(Grid.RowProperty, listedItems - 1);
                                                calDayButtonUC.gridIncExp.Children.Add(expIB);
                                            }
                                        }
                                        else
                                        {
                                            if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) > 0)
                                            {
                                                RemindBellIconGray expIB = new RemindBellIconGray();
                                                expIB.SetValue(Grid.ColumnProperty, 0);
                                                expIB.SetValue(Grid.RowProperty, listedItems - 1);
                                                calDayButtonUC.gridIncExp.Children.Add(expIB);
                                            }
                                            else
                                            {
                                                RemindBellIcon expIB = new RemindBellIcon();
                                                expIB.SetValue(Grid.ColumnProperty, 0);
                                                expIB.SetValue(Grid.RowProperty, listedItems - 1);
                                                calDayButtonUC.gridIncExp.Children.Add(expIB);
                                            }
                                        }
                                    }
                                    
                                    else if (Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarMonthlastDay).Days) > 0)
                                    {
                                        
                                         if (!IsTransferCategory(trans1.Category, trans1.IE))
                                         {
                                            ExpenseIconGray expIB = new ExpenseIconGray();
                                            expIB.SetValue(Grid.ColumnProperty, 0);
                                            expIB.SetValue(Grid.RowProperty, listedItems-1);
                                            calDayButtonUC.gridIncExp.Children.Add(expIB);
                                         }
                                         else
                                         {
                                             TransferIconGrayDown expIB = new TransferIconGrayDown();
                                             expIB.SetValue(Grid.ColumnProperty, 0);
                                             expIB.SetValue(Grid.RowProperty, listedItems - 1);
                                             calDayButtonUC.gridIncExp.Children.Add(expIB);
                                         }
                                        
                                    }
                                    else
                                    {
                                        if (!IsTransferCategory(trans1.Category, trans1.IE))
                                        {
                                            ExpenseIcon expIB = new ExpenseIcon();
                                            expIB.SetValue(Grid.ColumnProperty, 0);
                                            expIB.SetValue(Grid.RowProperty, listedItems - 1);
                                            calDayButtonUC.gridIncExp.Children.Add(expIB);
                                        }
                                        else
                                        {
                                            TransferIconDown expIB = new TransferIconDown();
                                            expIB.SetValue(Grid.ColumnProperty, 0);
                                            expIB.SetValue(Grid.RowProperty, listedItems - 1);
                                            calDayButtonUC.gridIncExp.Children.Add(expIB);
                                        }
                                        
                                    }
                                }
                            }
                            
                            // A nonzero RTransNo selects a separate icon set: synchronize for
                            // ordinary categories, and up or down by IE for transfer categories,
                            // gray outside the month.
                            if (trans1.RTransNo != 0)
                            { 
                                if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) > 0)
                                {
                                    
                                    if (!IsTransferCategory(trans1.Category, trans1.IE))
                                    {
                                        SynchronizeIconGray ttBellB1 = new SynchronizeIconGray();
                                        ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                        ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                    }
                                    else if(trans1.IE == 0)
                                    {
                                        Rec_Trans_Up_Icon_Gray ttBellB1 = new Rec_Trans_Up_Icon_Gray();
                                        ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                        ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                    }
                                    else
                                    {
                                        Rec_Trans_Down_Icon_Gray ttBellB1 = new Rec_Trans_Down_Icon_Gray();
                                        ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                        ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                    }                           
                                }
                                else
                                {
                                    if (!IsTransferCategory(trans1.Category, trans1.IE))
                                    {
                                        SynchronizeIcon ttBellB1 = new SynchronizeIcon();
                                        ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                        ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                    }
                                    else if (trans1.IE == 0)
                                    {
                                        Rec_Trans_Up_Icon ttBellB1 = new Rec_Trans_Up_Icon();
                                        ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                        ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                    }
                                    else
                                    {
                                        Rec_Trans_Down_Icon ttBellB1 = new Rec_Trans_Down_Icon();
                                        ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                        ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                    }
                                }
                                
                            }
                            // Name column, trimmed with an ellipsis to fit. Overdue reminders are
                            // dark red, but gray for out-of-month cells wins because it is set
                            // afterwards.
                            System.Windows.Controls.TextBlock tb1 = new System.Windows.Controls.TextBlock();
                            tb1.Text = (trans1.Name);
                            tb1.TextTrimming = TextTrimming.CharacterEllipsis;
                            
                            tb1.FontStretch = FontStretches.Expanded;
                            if (trans1.Remind && trans1.Date < DateTime.Today)
                            {
                                tb1.Foreground = Brushes.DarkRed;
                            }
                                if (Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarMonthlastDay).Days) > 0)
                                {
                                tb1.Foreground = Brushes.Gray;
                                }

                            tb1.SetValue(Grid.ColumnProperty, 1);
                            tb1.SetValue(Grid.RowProperty, listedItems - 1);
                            calDayButtonUC.gridIncExp.Children.Add(tb1);
                            
                            // Amount column, formatted with the first currency's decimal places
                            // and no code.
                            System.Windows.Controls.TextBlock tb2 = new System.Windows.Controls.TextBlock();
                            tb2.Text = (StringToDecimal(trans1.Price));
                            tb2.TextAlignment = TextAlignment.Right;
                                    

                            if (trans1.IE == 0)
                            {
                                tb2.Foreground = Brushes.DarkGreen;

                                // By precedence this reads as (not a transfer and combined view)
                                // or a single account. For one account every transaction counts,
                                // transfers included. The combined view leaves transfers out of
                                // the day net, the running balance and the monthly totals.
                                if (!IsTransferCategory(trans1.Category, trans1.IE) && this.account == "All account" || this.account != "All account")
                                {
                                    // One amount moves both the day net and the running balance,
                                    // so the balance stays in step with the cells drawn so far.
                                    totalDayIncome = totalDayIncome + trans1.Price;
                                    initialBalance = initialBalance + trans1.Price;

                                    var x = trans1.Date;
                                    // Only the month number is compared. The drawn range reaches
                                    // no further than the two neighbouring months, so leading and
                                    // trailing days never match.
                                    if (x.Month == calendarFirstDayP.Month)
                                    {
                                        monthlyIncome = monthlyIncome + trans1.Price;
                                    }


                                }

                            }
                            if (trans1.IE == 1)
                            {
                                tb2.Foreground = Brushes.DarkRed;

                                if (!IsTransferCategory(trans1.Category, trans1.IE) && this.account == "All account" || this.account != "All account")
                                {
                                    totalDayIncome = totalDayIncome - trans1.Price;
                                    initialBalance = initialBalance - trans1.Price;

                                    var x = trans1.Date;
                                    if (x.Month == this.calendarFirstDayP.Month)
                                    {
                                        
                                        monthlyExpense = monthlyExpense + trans1.Price;
                                    }
                                }

                            }

                            // Gray replaces the green or red for cells outside the month.
                            if (Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarMonthlastDay).Days) > 0)
                            {
                                tb2.Foreground = Brushes.Gray;
                            }
                                
                            tb2.SetValue(Grid.ColumnProperty, 2);
                            tb2.SetValue(Grid.RowProperty, listedItems - 1);
                            calDayButtonUC.gridIncExp.Children.Add(tb2);


                            // The border marks reminders: blue when overdue and light blue when
                            // due within RemindDays. A later transaction on the same day can
                            // overwrite an earlier colour.
                            if (trans1.Remind)
                            {
                                if ((DateTime.Today - trans1.Date).TotalDays  > 0)// overdue
                                {
                                    calDayButtonUC.brdMain.BorderBrush = System.Windows.Media.Brushes.Blue;
                                }
                                

                            }
                            if (trans1.Remind)
                            {
                                // Due window: today minus the date lies between -RemindDays and 0.
                                // With RemindDays 3, any date from today through three days ahead
                                // qualifies.
                                if ((DateTime.Today - trans1.Date).TotalDays  >= (-1)*MainWindow.RemindDays  && (DateTime.Today - trans1.Date).TotalDays  <= 0 )
                                {
                                    calDayButtonUC.brdMain.BorderBrush = System.Windows.Media.Brushes.LightBlue;
                                }
                                

                            }


                        }
                        

                    }
                }

                // Category mode. The day's transactions are summed under each top-level category
                // whose name and type match, giving one row per category found, in the order of
                // MainWindow.TransCategories.
                if(MainWindow.DisplayedCalendarItems==1)
                {
                    
                    // The day's transactions; the account test repeats the one already applied to
                    // CalTransacts.
                    List<Transact> CalDayTransacts = new List<Transact>();
                    CalDayTransacts.Clear();
                    
                    foreach (Transact trans1 in CalTransacts)
                    {
                        if (trans1.Date == calendarFirstDrawing.AddDays(c-1+(r-1)*7))
                        {
                            if (trans1.Account == this.account || this.account == "All account")
                            {
                            CalDayTransacts.Add(trans1);
                            }
                        }
                    }

                    foreach (TransCat catx1 in MainWindow.TransCategories)
                    {
                        decimal catSum = 0;
                        int catCount=0;
                        Boolean catFound=false;
                       // Only categories with Parent 0 get a row here.
                       if(catx1.Parent == 0)
                       {
                        foreach (Transact tc1 in CalDayTransacts)
                        {
                            
                            // Only an exact match on name and type counts, so a transaction filed
                            // under a category that is not top-level adds nothing to any of these
                            // sums.
                            if (catx1.Name == tc1.Category && catx1.CategoryType == tc1.IE)
                            {
                                // catSum is the category total and catCount the number of
                                // transactions, which is shown in the label.
                                catSum = catSum + tc1.Price;
                                catCount++;
                                catFound = true;
                            }
                        }

                        if (catFound)
                        {
                            calDayButtonUC.gridIncExp.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(18) });
                            listedItems++;

                            // The icon follows the category's type and transfer flag and is gray
                            // outside the month, as in list mode.
                            if (catx1.CategoryType == 0)
                            {
                                if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) > 0)
                                {

                                    if (!IsTransferCategory(catx1.Name, catx1.CategoryType))
                                    {
                                        IncomeIconGray ttBellB1 = new IncomeIconGray();
                                        ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                        ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                    }
                                    else
                                    {
                                        TransferIconGray ttBellB1 = new TransferIconGray();
                                        ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                        ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                    }

                                }
                                else
                                {
                                    if (!IsTransferCategory(catx1.Name, catx1.CategoryType))
                                    {

                                        IncomeIcon ttBellB1 = new IncomeIcon();
                                        ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                        ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                    }
                                    else
                                    {
                                        TransferIcon ttBellB1 = new TransferIcon();
                                        ttBellB1.SetValue(Grid.ColumnProperty, 0);
                                        ttBellB1.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(ttBellB1);
                                    }
                                }
                            }
                            if (catx1.CategoryType == 1)
                            {
                                if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) > 0)
                                {

                                    if (!IsTransferCategory(catx1.Name, catx1.CategoryType))
                                    {
                                        ExpenseIconGray expIB = new ExpenseIconGray();
                                        expIB.SetValue(Grid.ColumnProperty, 0);
                                        expIB.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(expIB);
                                    }
                                    else
                                    {
                                        TransferIconGrayDown expIB = new TransferIconGrayDown();
                                        expIB.SetValue(Grid.ColumnProperty, 0);
                                        expIB.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(expIB);
                                    }

                                }
                                else
                                {

                                    if (!IsTransferCategory(catx1.Name, catx1.CategoryType))
                                    {
                                        ExpenseIcon expIB = new ExpenseIcon();
                                        expIB.SetValue(Grid.ColumnProperty, 0);
                                        expIB.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(expIB);
                                    }
                                    else
                                    {
                                        TransferIconDown expIB = new TransferIconDown();
                                        expIB.SetValue(Grid.ColumnProperty, 0);
                                        expIB.SetValue(Grid.RowProperty, listedItems - 1);
                                        calDayButtonUC.gridIncExp.Children.Add(expIB);
                                    }

                                }
                            }


                            // The label shows the category name and the count, such as the name
                            // followed by (3).
                            System.Windows.Controls.TextBlock tb1 = new System.Windows.Controls.TextBlock();
                            tb1.Text = (catx1.Name)+" (" + catCount.ToString() + ")";
                            tb1.TextTrimming = TextTrimming.CharacterEllipsis;
                            tb1.FontStretch = FontStretches.Expanded;
                            if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) > 0)
                            {
                                tb1.Foreground = Brushes.Gray;
                            }
                            tb1.SetValue(Grid.ColumnProperty, 1);
                            tb1.SetValue(Grid.RowProperty, listedItems - 1);
                            calDayButtonUC.gridIncExp.Children.Add(tb1);



                            System.Windows.Controls.TextBlock tb2 = new System.Windows.Controls.TextBlock();
                            tb2.Text = (StringToDecimal(catSum));
                            tb2.TextAlignment = TextAlignment.Right;


                            // Income categories add their total to the day net and running
                            // balance, and expense categories subtract it, under the same transfer
                            // rule as list mode.
                            if (catx1.CategoryType == 0)
                            {
                                tb2.Foreground = Brushes.DarkGreen;

                                if (!IsTransferCategory(catx1.Name, catx1.CategoryType) && this.account == "All account" || this.account != "All account")
                                {
                                    totalDayIncome = totalDayIncome + catSum;
                                    initialBalance = initialBalance + catSum;

                                    // Here the in-month test uses the cell date rather than the
                                    // month number. The non-short-circuit & evaluates both sides
                                    // and gives the same result as &&.
                                    if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) >= 0 & Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) <= 0)
                                    {
                                        monthlyIncome = monthlyIncome + catSum;
                                    }

                                }

                            }
                            if (catx1.CategoryType == 1)
                            {
                                tb2.Foreground = Brushes.DarkRed;

                                if (!IsTransferCategory(catx1.Name, catx1.CategoryType) && this.account == "All account" || this.account != "All account")
                                {
                                    totalDayIncome = totalDayIncome - catSum;
                                    initialBalance = initialBalance - catSum;


                                    if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) >= 0 & Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) <= 0)
                                    {
                                        monthlyExpense = monthlyExpense + catSum;
                                    }
                                }

                            }

                            if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) > 0)
                            {
                                tb2.Foreground = Brushes.Gray;
                            }

                            tb2.SetValue(Grid.ColumnProperty, 2);
                            tb2.SetValue(Grid.RowProperty, listedItems - 1);
                            calDayButtonUC.gridIncExp.Children.Add(tb2);

                        }
                            }
                    } 

                      //no category


                    decimal noCatSum = 0;
                    // Transactions with an empty category are pooled into one row. The pool keeps
                    // the net for display and balance, plus separate income and expense totals for
                    // the monthly figures.
                    decimal noCatSumIn = 0;
                    decimal noCatSumEx = 0;
                    int noCatCount = 0;
                    Boolean noCatCatFound = false;
                    
                        foreach (Transact tc1 in CalDayTransacts)
                        {

                            // Only an empty category joins this pool.
                            if (tc1.Category == "")
                            {
                                if (tc1.IE == 0)
                                {
                                    noCatSum = noCatSum + tc1.Price;
                                    noCatSumIn = noCatSumIn + tc1.Price;
                                }
                                else
                                {
                                    noCatSum = noCatSum - tc1.Price;
                                    noCatSumEx = noCatSumEx + tc1.Price;
                                }
                                noCatCount++;
                                noCatCatFound = true;
                            }
                        }

                        if (noCatCatFound)
                        {
                            calDayButtonUC.gridIncExp.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(18) });
                            listedItems++;

                            System.Windows.Controls.TextBlock tb1 = new System.Windows.Controls.TextBlock();
                            tb1.Text = "[No category]" + " (" + noCatCount.ToString() + ")";
                            tb1.TextTrimming = TextTrimming.CharacterEllipsis;
                            tb1.FontStretch = FontStretches.Expanded;
                            if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) > 0)
                            {
                                tb1.Foreground = Brushes.Gray;
                            }
                            tb1.SetValue(Grid.ColumnProperty, 1);
                            tb1.SetValue(Grid.RowProperty, listedItems - 1);
                            calDayButtonUC.gridIncExp.Children.Add(tb1);



                            System.Windows.Controls.TextBlock tb2 = new System.Windows.Controls.TextBlock();
                            // The net is shown as a size and its sign is carried by the colour.
                            // Income of 50 and expense of 80 give -30, shown as 30 in dark red,
                            // while monthly income grows by 50 and monthly expense by 80.
                            if (noCatSum < 0) tb2.Text = (StringToDecimal(-1 * noCatSum));
                            else tb2.Text = (StringToDecimal(noCatSum));
                            tb2.TextAlignment = TextAlignment.Right;


                            if (noCatSum >= 0)
                            {
                                tb2.Foreground = Brushes.DarkGreen;
                            }
                            else
                            {
                                tb2.Foreground = Brushes.DarkRed;

                            }
                                if (this.account == "All account" || this.account != "All account")
                                {
                                    // The pooled net moves the day net and the running balance in
                                    // every account view.
                                    totalDayIncome = totalDayIncome + noCatSum;
                                    initialBalance = initialBalance + noCatSum;


                                    // For in-month cells the monthly totals take the gross income
                                    // and expense, not the net.
                                    if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) >= 0 & Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) <= 0)
                                    {
                                        monthlyIncome = monthlyIncome + noCatSumIn;
                                        monthlyExpense = monthlyExpense + noCatSumEx;
                                    }
                                }

                                if (Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c - 1 + (r - 1) * 7) - calendarMonthlastDay).Days) > 0)
                                {
                                    tb2.Foreground = Brushes.Gray;
                                }

                            tb2.SetValue(Grid.ColumnProperty, 2);
                            tb2.SetValue(Grid.RowProperty, listedItems - 1);
                            calDayButtonUC.gridIncExp.Children.Add(tb2);
                                

                        }

                }
                    }
                    else
                    {
                        // With transactions hidden nothing is listed, but the day net, the running
                        // balance and the monthly totals still count them, as mode 0 does.
                        foreach (Transact trans1 in CalTransacts)
                        {
                            if (calendarFirstDrawing.AddDays(c-1+(r-1)*7) == trans1.Date && (!IsTransferCategory(trans1.Category, trans1.IE) && this.account == "All account" || this.account != "All account"))
                            {
                                // IE 0 adds and any other IE subtracts here, while the monthly
                                // totals count only IE 0 and 1.
                                totalDayIncome = totalDayIncome + (trans1.IE == 0 ? trans1.Price : -trans1.Price);
                                initialBalance = initialBalance + (trans1.IE == 0 ? trans1.Price : -trans1.Price);
                                if (trans1.Date.Month == calendarFirstDayP.Month)
                                {
                                    if (trans1.IE == 0) { monthlyIncome = monthlyIncome + trans1.Price; }
                                    if (trans1.IE == 1) { monthlyExpense = monthlyExpense + trans1.Price; }
                                }
                            }
                        }
                    }
                    

                // Events on this cell's day, taken from CalEvents.
                List<Event> CalDayEvents = new List<Event>();
                    CalDayEvents.Clear();
                    foreach (Event trans1 in CalEvents)
                    {
                        DateTime de101 = calendarFirstDrawing;
                        de101 = de101.AddDays(c - 1 + (r - 1) * 7);
                          // The event's time of day is dropped before it is compared with the cell
                          // date.
                          if(de101==new DateTime(trans1.Date_Time.Year, trans1.Date_Time.Month, trans1.Date_Time.Day))
                            {
                                    CalDayEvents.Add(trans1);
                            }
                    }

            // Sorted by full date and time, so the day's events list earliest first.
            var eventsOfDayAsc = CalDayEvents.OrderBy(x => x.Date_Time);
                     
                    foreach (Event event1 in eventsOfDayAsc)
                    {
                        
                        // Events are listed only when ShowEventsInCalendar is set, and they never
                        // affect any sum.
                        if (MainWindow.ShowEventsInCalendar)
                        {
                            calDayButtonUC.gridIncExp.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(18) });
                            listedItems++;
                            EventIcon ttEventB1 = new EventIcon();
                            ttEventB1.SetValue(Grid.ColumnProperty, 0);
                            ttEventB1.SetValue(Grid.RowProperty, listedItems - 1);
                            calDayButtonUC.gridIncExp.Children.Add(ttEventB1);
                            System.Windows.Controls.TextBlock tb1 = new System.Windows.Controls.TextBlock();
                            tb1.Text = (event1.Subject);
                            tb1.TextTrimming = TextTrimming.CharacterEllipsis;
                                      
                            tb1.FontStretch = FontStretches.Expanded;
                            tb1.Foreground = Brushes.Black;
                                    if (Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarMonthlastDay).Days) > 0)
                                    {
                                    tb1.Foreground = Brushes.Gray;
                                    }

                            tb1.SetValue(Grid.ColumnProperty, 1);
                            tb1.SetValue(Grid.RowProperty, listedItems - 1);
                            calDayButtonUC.gridIncExp.Children.Add(tb1);

                            System.Windows.Controls.TextBlock tb2 = new System.Windows.Controls.TextBlock();
                            // The time column uses the culture's short time pattern.
                            tb2.Text = (event1.Date_Time.ToShortTimeString());
                            tb2.TextAlignment = TextAlignment.Right;
                            
                            tb2.Foreground = Brushes.Black;

                                    if (Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - this.calendarFirstDayP).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarMonthlastDay).Days) > 0)
                                    {
                                    tb2.Foreground = Brushes.Gray;
                                    }
                            tb2.SetValue(Grid.ColumnProperty, 2);
                            tb2.SetValue(Grid.RowProperty, listedItems - 1);
                            calDayButtonUC.gridIncExp.Children.Add(tb2);

                        }
                        
                    }

                    calDayButtonUC.ToolTip = null;

                    // The cell total shows either the running closing balance (CalendarBalance) or
                    // the day net. The balance text is set only for one account or when every
                    // transaction has an account. It is hidden in the combined view when some
                    // transaction lacks an account, and either figure is hidden while transactions
                    // are hidden.
                    if (MainWindow.CalendarBalance )
                    {
                        if (!allAccountBalance || this.account != "All account")
                        {
                            calDayButtonUC.txtblSum.Foreground = Brushes.DarkBlue;
                            calDayButtonUC.txtblSum.FontWeight = FontWeights.Normal;
                            calDayButtonUC.txtblSum.Text = StringToCurrencyDayBalance(initialBalance);

                        }

                        if (allAccountBalance && this.account == "All account" || !MainWindow.ShowTransactionsInCalendar)
                        {
                            calDayButtonUC.txtblSum.Visibility = Visibility.Hidden;
                        }

                        if (Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarMonthlastDay).Days) > 0)
                        {
                            calDayButtonUC.txtblSum.Foreground = Brushes.Gray;
                        }
                    }
                    else
                    {
                         // The day net is dark red when negative and dark green otherwise, zero
                         // included.
                         if (totalDayIncome < 0)
                         {
                             calDayButtonUC.txtblSum.Foreground = Brushes.DarkRed;
                         }
                         else { calDayButtonUC.txtblSum.Foreground = Brushes.DarkGreen; }
                        calDayButtonUC.txtblSum.FontWeight = FontWeights.Medium;
                        calDayButtonUC.txtblSum.Text = StringToCurrencyDayBalance(totalDayIncome);

                        if (!MainWindow.ShowTransactionsInCalendar)
                        {
                             calDayButtonUC.txtblSum.Visibility = Visibility.Hidden;
                         }

                        if (Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarMonthlastDay).Days) > 0)
                        {
                             calDayButtonUC.txtblSum.Foreground = Brushes.Gray;
                        }
                    }
                
                    // Outside the month the balance icon is swapped for its gray version.
                    if (Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarFirstDay).Days) < 0 || Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarMonthlastDay).Days) > 0)
                    {
                        calDayButtonUC.BalIcon.Visibility = Visibility.Hidden;
                        calDayButtonUC.BalIconGray.Visibility = Visibility.Visible;
                    }

                    // Each in-month day appends its closing balance, so MonthlyRunBals ends with
                    // as many entries as the month has days, such as 31.
                    if (Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarFirstDay).Days) >= 0)
                    {
                        if (Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarMonthlastDay).Days) <= 0)
                        {
                            MainWindow.MonthlyRunBals.Add(initialBalance);
                        }
                    }

                    // The last day's closing balance becomes the month's closing balance.
                    if (Convert.ToInt32((calendarFirstDrawing.AddDays(c-1+(r-1)*7) - calendarMonthlastDay).Days) == 0)
                    {
                        this.monthlyEBalance = initialBalance;
                    }

                    // Placed at column c-1 and grid row r + 1, so the first week lands on row 2,
                    // the value in rownumberOfTheFirstWeek.
                    calDayButtonUC.SetValue(Grid.ColumnProperty, c-1);
                    calDayButtonUC.SetValue(Grid.RowProperty, r+rownumberOfTheFirstWeek -1 );
                                    
                    pfCalendarGrid.Children.Add(calDayButtonUC);
                    

                }
            }
            // Monthly net, followed by the opening balance, which is computed separately as the
            // balance before the month's first day.
            monthlyBalance = monthlyIncome - monthlyExpense;
            monthlyIBalance = CalculateBalance(calendarFirstDayP);
                
        }
     
        /// <summary>
        /// Formats a cell total with the first currency's decimal places, 0 to 4, and adds its code
        /// after a space when ShowCurrencyCode is set. Grouping and decimal marks come from the
        /// current culture. With Dec 2 and code USD, 1234.5 becomes "1,234.50 USD" in an English
        /// culture; without the code setting a trailing space is left. With no currencies, whole
        /// numbers only and no code.
        /// </summary>
        private string StringToCurrencyDayBalance(decimal sum)
        {
            string decVal = "";
            string curCode="";

            if (MainWindow.Currencies.Count != 0) 
            { 
                if(MainWindow.ShowCurrencyCode){ curCode = MainWindow.Currencies[0].Code;}
                switch (MainWindow.Currencies[0].Dec)
                { 
                    case 0 :    decVal =   sum.ToString("#,##0")    + " "+curCode; break;
                    case 1 :    decVal =  sum.ToString("#,##0.0")   + " "+curCode; break;
                    case 2 :    decVal = sum.ToString("#,##0.00")   + " "+curCode; break;
                    case 3 :    decVal = sum.ToString("#,##0.000")  + " "+curCode; break;
                    case 4 :    decVal = sum.ToString("#,##0.0000") + " "+curCode; break;
                }
            }
            else {decVal = sum.ToString("#,##0");}


            return decVal;
        }

        /// <summary>
        /// A category counts as a transfer when MainWindow.TransCategories holds an entry with the
        /// same name and type and a Number above 10000. The first such entry ends the search, and a
        /// name with no such entry gives false.
        /// </summary>
        public bool IsTransferCategory(string category, byte catType)
        {
            bool trnsfr = false;
            foreach(TransCat tc0 in MainWindow.TransCategories)
            {
                if ((tc0.Name == category) &&  (tc0.Number > 10000) && (tc0.CategoryType == catType))
                {trnsfr = true; break;}
            }
           return trnsfr;
        }
        
        /// <summary>
        /// Same decimal rule with no currency code. The whole-number format stays when there are no
        /// currencies or when Dec matches no case.
        /// </summary>
        private string StringToDecimal(decimal sum)
        {
            string decVal = sum.ToString("#,##0");
            if (MainWindow.Currencies.Count != 0)
            {
                switch (MainWindow.Currencies[0].Dec)
                {
                    case 0: decVal = sum.ToString("#,##0"); break;
                    case 1: decVal = sum.ToString("#,##0.0"); break;
                    case 2: decVal = sum.ToString("#,##0.00"); break;
                    case 3: decVal = sum.ToString("#,##0.000"); break;
                    case 4: decVal = sum.ToString("#,##0.0000"); break;
                }
            }

            return decVal;
        }

        /// <summary>
        /// Sets initialBalance to the balance just before calendarFirstDrawing. It first finds a
        /// balance at a reference date iDate, then carries it to the top-left cell date: adding the
        /// transactions in between when moving forward, or undoing them when moving back. Income
        /// (IE 0) adds and expense (IE 1) subtracts; other IE values are ignored.
        /// </summary>
        private void CalculateInitialBalance()
        {
            DateTime iDate = DateTime.Today;
            decimal baseAmount = 0;
            
            // One account: start from its own opening balance and date. If no account has that
            // name, iDate stays today and the base stays 0.
            if (account != "All account")
            {

                foreach (Account ac0 in MainWindow.Accounts)
                {
                    if (ac0.Name == account)
                    {
                        iDate = ac0.IDate;
                        baseAmount =  ac0.IBalance;
                        break;
                    }
                
                }

            }
            else
            {
                // Combined view: each account's opening balance is carried from its own IDate to
                // today using its non-transfer transactions, and the results are added, so iDate
                // stays today. An opening of 1000 plus a 200 income dated between IDate and
                // yesterday gives 1200 for that account.
                decimal transSum = 0;
                foreach (Account ac0 in MainWindow.Accounts)
                {

                    transSum = ac0.IBalance;
                    foreach (Transact tx0 in MainWindow.Transactions)
                    {
                            if(!IsTransferCategory(tx0.Category, tx0.IE))
                            {
                                // Forward when IDate is before today, applying transactions from
                                // IDate through yesterday. Backward when IDate is after today,
                                // undoing transactions from today through the day before IDate.
                                if (tx0.Date >= ac0.IDate && tx0.Date < iDate && tx0.Account == ac0.Name) { if (tx0.IE == 0) { transSum = transSum + tx0.Price; } if (tx0.IE == 1) { transSum = transSum - tx0.Price; } }
                                if (tx0.Date < ac0.IDate && tx0.Date >= iDate && tx0.Account == ac0.Name) { if (tx0.IE == 0) { transSum = transSum - tx0.Price; } if (tx0.IE == 1) { transSum = transSum + tx0.Price; } }
                            }
                    }
                    // Adds each account's carried balance into the combined base.
                    baseAmount = baseAmount + transSum;
                
                }
                

            }

            // From here on initialBalance holds the balance at iDate.
            this.initialBalance = baseAmount;

            foreach (Transact tx0 in MainWindow.Transactions)
            {

                // Transfers are skipped only in the combined view; for one account they count,
                // matching the grid.
                if (!IsTransferCategory(tx0.Category, tx0.IE) && this.account == "All account" || this.account != "All account")
                {
                    // Forward from iDate to the first drawn day. For one account with 1000 at
                    // iDate, a 200 income and a 50 expense before that day give 1150. If iDate is
                    // later instead, a 50 expense in between is added back by the branch below,
                    // giving 1050.
                    if (tx0.Date >= iDate && tx0.Date < calendarFirstDrawing)
                    {
                        if (account == tx0.Account || account == "All account")
                        {
                            if (tx0.IE == 0) { this.initialBalance = this.initialBalance + tx0.Price; } if (tx0.IE == 1) { this.initialBalance = this.initialBalance - tx0.Price; }
                        }
                    }

                    if (tx0.Date < iDate && tx0.Date >= calendarFirstDrawing)
                    {
                        if (account == tx0.Account || account == "All account")
                        {
                            if (tx0.IE == 0) { this.initialBalance = this.initialBalance - tx0.Price; } if (tx0.IE == 1) { this.initialBalance = this.initialBalance + tx0.Price; }
                        }
                    }
                }
            }   
        }

        /// <summary>
        /// Same computation as CalculateInitialBalance, but carried to the given date and returned
        /// rather than stored: the balance before the start of Date. CreateCalendarGrid passes the
        /// month's first day to get the opening balance.
        /// </summary>
        private decimal CalculateBalance(DateTime Date)
        {
            DateTime iDate = DateTime.Today;
            decimal baseAmount = 0;
            decimal balance=0;
            if (account != "All account")
            {

                foreach (Account ac0 in MainWindow.Accounts)
                {
                    if (ac0.Name == account)
                    {
                        iDate = ac0.IDate;
                        baseAmount =  ac0.IBalance;
                        break;
                    }
                
                }

            }
            else
            {

                decimal transSum = 0;
                foreach (Account ac0 in MainWindow.Accounts)
                {

                    transSum = ac0.IBalance;
                    foreach (Transact tx0 in MainWindow.Transactions)
                    {
                        if (!IsTransferCategory(tx0.Category, tx0.IE))
                        {
                            if (tx0.Date >= ac0.IDate && tx0.Date < iDate && tx0.Account == ac0.Name) { if (tx0.IE == 0) { transSum = transSum + tx0.Price; } if (tx0.IE == 1) { transSum = transSum - tx0.Price; } }
                            if (tx0.Date < ac0.IDate && tx0.Date >= iDate && tx0.Account == ac0.Name) { if (tx0.IE == 0) { transSum = transSum - tx0.Price; } if (tx0.IE == 1) { transSum = transSum + tx0.Price; } }
                        }
                    }
                    baseAmount = baseAmount + transSum;
                
                }

            }

            balance = baseAmount;

            foreach (Transact tx0 in MainWindow.Transactions)
            {
                // Same transfer rule as the grid: transfers are skipped only in the combined view.
                if (!IsTransferCategory(tx0.Category, tx0.IE) && this.account == "All account" || this.account != "All account")
                {
                    
                    if (tx0.Date >= iDate && tx0.Date < Date)
                    {
                        if (account == tx0.Account || account == "All account")
                        {
                            if (tx0.IE == 0) { balance = balance + tx0.Price; } if (tx0.IE == 1) { balance = balance - tx0.Price; }
                        }
                    }

                    if (tx0.Date < iDate && tx0.Date >= Date)
                    {
                        if (account == tx0.Account || account == "All account")
                        {
                            if (tx0.IE == 0) { balance = balance - tx0.Price; } if (tx0.IE == 1) { balance = balance + tx0.Price; }
                        }
                    }
                }
            }

            // The balance before Date, with transactions on Date itself not yet included.
            return balance;
        }
    }
}
