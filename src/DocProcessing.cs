/*
 * Expands a stored recurrence rule into dated transaction records. Both public expanders find a
 * Recurrence by its No in MainWindow.Recurrences and walk forward from its SDate according to
 * RPattern, where N is Occurrences: 0 steps every N days, 1 picks flagged weekdays every N weeks,
 * 2 steps every N months and 3 every N years. Each date is stamped onto a record built by
 * CreateTransRecByDate; one expander appends to MainWindow.Transactions, the other clears and
 * refills RecTransList.ListTransactions. IsInInterval decides when to stop: an AllOccurrences of
 * -1 runs up to EDate inclusive, and any other value caps the count. Monthly dates pass through
 * CorrectedDate, which uses the private calendar helpers to move onto a weekday or pick an nth or
 * last day of a kind.
 */
using System;

namespace obbevan
{
    /// <summary>
    /// Has no fields of its own; the expanders write into the static lists of MainWindow and
    /// RecTransList.
    /// </summary>
    class DocProcessing
    {
        /// <summary>
        /// Appends without removing anything, so calling it twice for the same recurrence adds
        /// every date twice. recurringTransaction decides whether each record carries the
        /// recurrence number or 0. An unknown recurrenceNo adds nothing.
        /// </summary>
        public static void AddRecurrenceToTrans(int recurrenceNo, bool recurringTransaction)
        {
            Recurrence enterRec = null;
            // Linear search; if numbers repeat, the first recurrence with a matching No wins.
            foreach (Recurrence rec in MainWindow.Recurrences)
            {
                if (rec.No == recurrenceNo)
                {
                    enterRec = rec;
                    break;
                }
            }

            // A value of RPattern outside 0 to 3 matches none of the four blocks below and adds
            // nothing.
            if (enterRec != null)
            {
                // i counts generated occurrences in the daily, monthly and yearly patterns; in the
                // weekly pattern it counts week blocks and k counts occurrences instead.
                int i = 0;
                // Every later date is computed from the fixed sDate plus a multiple rather than by
                // stepping sDate2, so month and year clamping never accumulates.
                DateTime sDate = enterRec.SDate;
                DateTime sDate2 = sDate;

                // Daily: the do-while adds the start date before any check, so one transaction is
                // created even when SDate is past EDate or AllOccurrences is 0. Example: SDate 1
                // Jan, Occurrences 3 and AllOccurrences 3 give 1, 4 and 7 Jan; at i = 3 (10 Jan)
                // IsInInterval returns false.
                if (enterRec.RPattern == 0)
                {
                    do
                    {
                        MainWindow.Transactions.Add(CreateTransRecByDate(enterRec, sDate2, recurringTransaction));
                        i++;
                        sDate2 = sDate.AddDays(i * enterRec.Occurrences);
                    } while (IsInInterval(enterRec, i, sDate2));
                }

                if (enterRec.RPattern == 1)
                {
                    // 12 Dec 2011 is a Monday, so the seven strings are the weekday names Monday
                    // through Sunday. The condition below pairs them with the flags H, K, Szer, C,
                    // P, Szom and V in that order.
                    DateTime sndt = new DateTime(2011, 12, 12);

                    string strdaysO = sndt.AddDays(0).DayOfWeek.ToString();
                    string strdaysT = sndt.AddDays(1).DayOfWeek.ToString();
                    string strdaysW = sndt.AddDays(2).DayOfWeek.ToString();
                    string strdaysTh = sndt.AddDays(3).DayOfWeek.ToString();
                    string strdaysF = sndt.AddDays(4).DayOfWeek.ToString();
                    string strdaysS = sndt.AddDays(5).DayOfWeek.ToString();
                    string strdaysSa = sndt.AddDays(6).DayOfWeek.ToString();

                    // k counts transactions actually added, because one block can yield zero to
                    // seven of them. The loop condition therefore passes k, not i, to
                    // IsInInterval.
                    int k = 0;
                    do
                    {
                        // Each pass scans the seven days starting at sDate2, which is SDate or a
                        // later multiple of 7 * Occurrences days, not a calendar week start.
                        // Example: SDate a Wednesday, Monday and Friday flagged, Occurrences 2,
                        // AllOccurrences 3. The first block adds its Friday and the following
                        // Monday (k = 2), the block 14 days later adds only its Friday, and k = 3
                        // ends the loop.
                        for (int j = 0; j < 7; j++)
                        {
                            if (((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysO) && (enterRec.H == true)) ||
                                ((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysT) && (enterRec.K == true)) ||
                                ((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysW) && (enterRec.Szer == true)) ||
                                ((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysTh) && (enterRec.C == true)) ||
                                ((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysF) && (enterRec.P == true)) ||
                                ((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysS) && (enterRec.Szom == true)) ||
                                ((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysSa) && (enterRec.V == true)))
                            {
                                // In end-date mode the check is made per day, so a block that
                                // straddles EDate adds only its days up to and including EDate. In
                                // count mode, k < AllOccurrences can stop a block partway.
                                if (enterRec.AllOccurrences == -1)
                                {
                                    if (sDate2.AddDays(j) <= enterRec.EDate)
                                    {
                                        MainWindow.Transactions.Add(CreateTransRecByDate(enterRec, sDate2.AddDays(j), recurringTransaction));
                                        k++;
                                    }
                                }
                                else
                                {
                                    if (k < enterRec.AllOccurrences)
                                    {
                                        MainWindow.Transactions.Add(CreateTransRecByDate(enterRec, sDate2.AddDays(j), recurringTransaction));
                                        k++;
                                    }
                                }
                            }
                        }

                        // In end-date mode the loop stops once the next block's first day is past
                        // EDate; in count mode it stops once k reaches AllOccurrences.
                        i++;
                        sDate2 = sDate.AddDays(7 * i * enterRec.Occurrences);
                    } while (IsInInterval(enterRec, k, sDate2));
                }

                if (enterRec.RPattern == 2)
                {
                    // When No2 is 0, the stop test uses the unadjusted month date, including at i
                    // = 0, so a weekday shift that lands past EDate cannot end the series early.
                    // For other No2 values the first month (i = 0) is always added, and later
                    // stops test the adjusted date.
                    bool dateVersion = enterRec.No2 == 0 ? true : false;
                    while (true)
                    {
                        // AddMonths clamps to the month's last day and is always applied to sDate.
                        // So SDate 31 Jan with Occurrences 1 yields 31 Jan, 28 or 29 Feb, then 31
                        // Mar, rather than drifting to the 28th.
                        DateTime nextDate = sDate.AddMonths(i * enterRec.Occurrences);
                        sDate2 = CorrectedDate(sDate.AddMonths(i * enterRec.Occurrences), enterRec);
                        if (((i != 0) && !dateVersion && !IsInInterval(enterRec, i, sDate2)) || (dateVersion && !IsInInterval(enterRec, i, nextDate)))
                        {
                            break;
                        }

                        MainWindow.Transactions.Add(CreateTransRecByDate(enterRec, sDate2, recurringTransaction));
                        i++;
                    }
                }

                // Yearly has the same shape as daily: one date up front, then SDate plus i *
                // Occurrences years. AddYears turns 29 Feb into 28 Feb in non-leap years.
                if (enterRec.RPattern == 3)
                {
                    do
                    {
                        MainWindow.Transactions.Add(CreateTransRecByDate(enterRec, sDate2, recurringTransaction));
                        i++;
                        sDate2 = sDate.AddYears(i * enterRec.Occurrences);
                    } while (IsInInterval(enterRec, i, sDate2));
                }
            }
        }

        /// <summary>
        /// Generates exactly like AddRecurrenceToTrans, but the list is cleared first, even when
        /// recurrenceNo is not found. Afterwards it holds only this recurrence's occurrences, or
        /// nothing.
        /// </summary>
        public static void ListingTransToRecList(int recurrenceNo, bool recurringTransaction)
        {
            Recurrence enterRec = null;
            RecTransList.ListTransactions.Clear();

            foreach (Recurrence rec in MainWindow.Recurrences)
            {
                if (rec.No == recurrenceNo)
                {
                    enterRec = rec;
                    break;
                }
            }

            if (enterRec != null)
            {
                int i = 0;
                DateTime sDate = enterRec.SDate;
                DateTime sDate2 = sDate;

                if (enterRec.RPattern == 0)
                {
                    do
                    {
                        RecTransList.ListTransactions.Add(CreateTransRecByDate(enterRec, sDate2, recurringTransaction));
                        i++;
                        sDate2 = sDate.AddDays(i * enterRec.Occurrences);
                    } while (IsInInterval(enterRec, i, sDate2));
                }

                // This block mirrors the weekly block in AddRecurrenceToTrans; any change to the
                // generation rules has to be made in both methods for the two lists to agree.
                if (enterRec.RPattern == 1)
                {
                    DateTime sndt = new DateTime(2011, 12, 12);

                    string strdaysO = sndt.AddDays(0).DayOfWeek.ToString();
                    string strdaysT = sndt.AddDays(1).DayOfWeek.ToString();
                    string strdaysW = sndt.AddDays(2).DayOfWeek.ToString();
                    string strdaysTh = sndt.AddDays(3).DayOfWeek.ToString();
                    string strdaysF = sndt.AddDays(4).DayOfWeek.ToString();
                    string strdaysS = sndt.AddDays(5).DayOfWeek.ToString();
                    string strdaysSa = sndt.AddDays(6).DayOfWeek.ToString();

                    int k = 0;
                    do
                    {
                        for (int j = 0; j < 7; j++)
                        {
                            if (((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysO) && (enterRec.H == true)) ||
                                ((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysT) && (enterRec.K == true)) ||
                                ((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysW) && (enterRec.Szer == true)) ||
                                ((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysTh) && (enterRec.C == true)) ||
                                ((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysF) && (enterRec.P == true)) ||
                                ((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysS) && (enterRec.Szom == true)) ||
                                ((sDate2.AddDays(j).DayOfWeek.ToString() == strdaysSa) && (enterRec.V == true)))
                            {
                                if (enterRec.AllOccurrences == -1)
                                {
                                    if (sDate2.AddDays(j) <= enterRec.EDate)
                                    {
                                        RecTransList.ListTransactions.Add(CreateTransRecByDate(enterRec, sDate2.AddDays(j), recurringTransaction));
                                        k++;
                                    }
                                }
                                else
                                {
                                    if (k < enterRec.AllOccurrences)
                                    {
                                        RecTransList.ListTransactions.Add(CreateTransRecByDate(enterRec, sDate2.AddDays(j), recurringTransaction));
                                        k++;
                                    }
                                }
                            }
                        }

                        i++;
                        sDate2 = sDate.AddDays(7 * i * enterRec.Occurrences);
                    } while (IsInInterval(enterRec, k, sDate2));
                }

                if (enterRec.RPattern == 2)
                {
                    bool dateVersion = enterRec.No2 == 0 ? true : false;
                    while (true)
                    {
                        DateTime nextDate = sDate.AddMonths(i * enterRec.Occurrences);
                        sDate2 = CorrectedDate(sDate.AddMonths(i * enterRec.Occurrences), enterRec);
                        if (((i != 0) && !dateVersion && !IsInInterval(enterRec, i, sDate2)) || (dateVersion && !IsInInterval(enterRec, i, nextDate)))
                        {
                            break;
                        }

                        RecTransList.ListTransactions.Add(CreateTransRecByDate(enterRec, sDate2, recurringTransaction));
                        i++;
                    }
                }

                if (enterRec.RPattern == 3)
                {
                    do
                    {
                        RecTransList.ListTransactions.Add(CreateTransRecByDate(enterRec, sDate2, recurringTransaction));
                        i++;
                        sDate2 = sDate.AddYears(i * enterRec.Occurrences);
                    } while (IsInInterval(enterRec, i, sDate2));
                }
            }
        }
        
        /// <summary>
        /// Maps a month-step date to the actual day of the occurrence. With No2 0 it keeps the
        /// date's day and applies Month: 0 leaves it, 1 moves a weekend back to Friday, 2 moves it
        /// forward to Monday, 3 picks the nearer one. With No2 1 to 4 it picks the nth, and with 5
        /// the last, of the kind set by Day: 0 calendar day, 1 weekday, 2 weekend day, 3 or more a
        /// given day of the week. In that case only the year and month of date are used.
        /// </summary>
        public static DateTime CorrectedDate(DateTime date, Recurrence rec)
        {
            if (rec.No2 == 0)
            {
                if (rec.Month == 0)
                    return date;
                else if (rec.Month == 1)
                    return MoveToPrevWeekday(date);
                else if (rec.Month == 2)
                    return MoveToNextWeekday(date);
                else if (rec.Month == 3)
                    return MoveToClosestWeekday(date);
            }
            else
            {
                // With Day 0 and No2 1 to 4, the day of month is No2 itself, so this branch yields
                // only days 1 to 4.
                if ((rec.Day == 0) && (rec.No2 < 5))                                     // Day.
                    return new DateTime(date.Year, date.Month, Convert.ToInt32(rec.No2));
                else if ((rec.Day == 0) && (rec.No2 == 5))                               // Last day.
                {
                    // The last day is found as the 1st, plus one month, minus one day; the Last
                    // helpers below build it the same way.
                    DateTime checkdate = new DateTime(date.Year, date.Month, 1);
                    checkdate = checkdate.AddMonths(1);
                    return checkdate.AddDays(-1);
                }
                else if ((rec.Day == 1) && (rec.No2 < 5))                                // Day of the week.
                    return GetTheNthWeekday(date, rec.No2);
                else if ((rec.Day == 1) && (rec.No2 == 5))
                    return GetTheLastWeekday(date);
                else if (rec.Day == 2 && (rec.No2 < 5))                                  // Weekend day.
                    return GetTheNthWeekendday(date, rec.No2);
                else if ((rec.Day == 2) && (rec.No2 == 5))
                    return GetTheLastWeekendday(date);
                else if ((rec.Day >= 3) && (rec.No2 < 5))                                // Specific day.
                {
                    DayOfWeek doW = GetDayOfWeek(rec.Day);
                    return GetTheNthWSpecificWeekday(date, rec.No2, doW);
                }
                else if ((rec.Day >= 3) && (rec.No2 == 5))
                {
                    DayOfWeek doW = GetDayOfWeek(rec.Day);
                    return GetTheLastWSpecificWeekday(date, doW);
                }
            }
            
            // Reached for combinations none of the branches cover, such as No2 0 with Month above
            // 3, or No2 above 5; the occurrence then gets today's date.
            return System.DateTime.Today;
        }
        
        /// <summary>
        /// i is how many occurrences exist so far, so with AllOccurrences 5 the call returns true
        /// for i from 0 to 4. With AllOccurrences -1 the count is ignored and date must be on or
        /// before EDate; the comparison includes the time of day.
        /// </summary>
        public static bool IsInInterval(Recurrence rec, int i, DateTime date)
        {
            if (rec.AllOccurrences == -1)
            {
                if (date > rec.EDate)
                    return false;
            }
            else
            {
                if (i >= rec.AllOccurrences)
                    return false;
            }
            
            return true;
        }

        /// <summary>
        /// Builds one occurrence from the recurrence's template BTrans. Every argument comes from
        /// the template except three: the date, the recurrence number (rec.No when
        /// recurringTransaction is true, else 0) and the void flag, which is always false.
        /// </summary>
        public static Transact CreateTransRecByDate(Recurrence rec, DateTime recdate, bool recurringTransaction)
        {
            return new Transact (
                rec.BTrans.IE,              // IE marker.
                rec.BTrans.Name,            // Name.
                rec.BTrans.Price,           // Price.
                recdate,                    // Date.
                rec.BTrans.Category,        // Category.
                rec.BTrans.SubCategory,     // Subcategory.
                rec.BTrans.Account,         // Account.
                rec.BTrans.Note,            // Note.
                recurringTransaction == true ? rec.No : 0,   // rec no.
                false,                      // void.
                rec.BTrans.Payee,           // Payee.
                rec.BTrans.Spender,         // Spender.
                rec.BTrans.StrforBool,      // Flags.
                rec.BTrans.Tag1,            // Tag 1.
                rec.BTrans.Tag2,            // Tag 2.
                rec.BTrans.Tag3,            // Tag 3.
                rec.BTrans.AttachedFiles,   // Files.
                rec.BTrans.Links            // Links.
            );
        }

        /// <summary>
        /// Day codes 3 to 9 map to Sunday through Saturday, so p2 - 3 equals the DayOfWeek value.
        /// Any other code falls back to Sunday, the same result as code 3.
        /// </summary>
        public static DayOfWeek GetDayOfWeek(int p2)
        {
            switch (p2)
            {
                case 3:
                    return DayOfWeek.Sunday;
                case 4:
                    return DayOfWeek.Monday;
                case 5:
                    return DayOfWeek.Tuesday;
                case 6:
                    return DayOfWeek.Wednesday;
                case 7:
                    return DayOfWeek.Thursday;
                case 8:
                    return DayOfWeek.Friday;
                case 9:
                    return DayOfWeek.Saturday;
            }

            return System.DayOfWeek.Sunday;
        }
        
        /// <summary>
        /// Walks from the 1st. Each round first skips weekend days, then steps past the weekday it
        /// found unless it is the nth. Example: in a month starting on Saturday with nth 2, the
        /// walk goes from the 1st to Monday 3rd, steps to Tuesday 4th and returns it. An nth of 0
        /// or less returns the 1st unchanged, even when it falls on a weekend.
        /// </summary>
        private static DateTime GetTheNthWeekday(DateTime date, int nth)
        {
            DateTime thedate = new DateTime(date.Year, date.Month, 1);
            int iX = 1;
            
            while (iX <= nth)
            {
                while (IsWeekend(thedate))
                    thedate = thedate.AddDays(1);

                if (nth != iX)
                    thedate = thedate.AddDays(1);

                iX++;
            }

            return thedate;
        }

        /// <summary>
        /// Starts at the month's last day and steps back over Saturday and Sunday, so a month
        /// ending on a Sunday yields the Friday two days before.
        /// </summary>
        private static DateTime GetTheLastWeekday(DateTime date)
        {
            DateTime theDate;
            DateTime checkdate = new DateTime(date.Year, date.Month, 1);

            checkdate = checkdate.AddMonths(1);
            theDate = checkdate.AddDays(-1);

            while(IsWeekend(theDate))
                theDate = theDate.AddDays(-1);
            
            return theDate;
        }

        /// <summary>
        /// Mirrors GetTheNthWeekday with weekend and weekday swapped. Example: in a month starting
        /// on Friday with nth 3, it finds Saturday 2nd, then Sunday 3rd, then skips to Saturday
        /// 9th.
        /// </summary>
        private static DateTime GetTheNthWeekendday(DateTime date, int nth)
        {
            DateTime thedate = new DateTime(date.Year, date.Month, 1);
            int iX = 1;

            while (iX <= nth)
            {
                while (!IsWeekend(thedate))
                    thedate = thedate.AddDays(1);

                if (nth != iX)
                    thedate = thedate.AddDays(1);

                iX++;
            }

            return thedate;
        }

        /// <summary>
        /// Steps back from the month's last day to the nearest Saturday or Sunday, at most five
        /// steps.
        /// </summary>
        private static DateTime GetTheLastWeekendday(DateTime date)
        {
            DateTime theDate;
            DateTime checkdate = new DateTime(date.Year, date.Month, 1);

            checkdate = checkdate.AddMonths(1);
            theDate = checkdate.AddDays(-1);

            while(!IsWeekend(theDate))
                theDate = theDate.AddDays(-1);
            
            return theDate;
        }

        /// <summary>
        /// Finds the first matching day, which falls between the 1st and the 7th, then adds whole
        /// weeks. For nth 1 to 4, as CorrectedDate passes, the result is at most the 28th and stays
        /// in the month.
        /// </summary>
        private static DateTime GetTheNthWSpecificWeekday(DateTime date, int nth, DayOfWeek day_of_the_week)
        {
            DateTime thedate = new DateTime(date.Year, date.Month, 1);

            while (thedate.DayOfWeek != day_of_the_week)
                thedate = thedate.AddDays(1);

            thedate = thedate.AddDays((nth - 1) * 7);
            
            return thedate;
        }

        /// <summary>
        /// Steps back from the month's last day until it reaches the requested day of the week, at
        /// most six steps.
        /// </summary>
        private static DateTime GetTheLastWSpecificWeekday(DateTime date, DayOfWeek day_of_the_week)
        {
            DateTime theDate;
            DateTime checkdate = new DateTime(date.Year, date.Month, 1);

            checkdate = checkdate.AddMonths(1);
            theDate = checkdate.AddDays(-1);

            while (theDate.DayOfWeek != day_of_the_week)
                theDate = theDate.AddDays(-1);
            
            return theDate;
        }
        
        /// <summary>
        /// A weekday is returned as is. Saturday becomes the following Monday and Sunday the next
        /// day, so a weekend at month end lands in the next month; for example, Saturday 31st
        /// becomes Monday the 2nd.
        /// </summary>
        private static DateTime MoveToNextWeekday(DateTime date)
        {
            DateTime thedate = date;

            while (IsWeekend(thedate))
                thedate = thedate.AddDays(1);
            
            return thedate;
        }

        /// <summary>
        /// Saturday becomes the day before and Sunday the Friday two days back, so a weekend on the
        /// 1st moves into the previous month.
        /// </summary>
        private static DateTime MoveToPrevWeekday(DateTime date)
        {
            DateTime thedate = date;

            while (IsWeekend(thedate))
                thedate = thedate.AddDays(-1);
            
            return thedate;
        }

        /// <summary>
        /// Saturday moves back to Friday and Sunday forward to Monday. Once Saturday becomes Friday
        /// the Sunday check no longer matches, so no date moves more than one day.
        /// </summary>
        private static DateTime MoveToClosestWeekday(DateTime date)
        {
            DateTime thedate = date;
            if (thedate.DayOfWeek == DayOfWeek.Saturday)
                thedate = thedate.AddDays(-1);
            if (thedate.DayOfWeek == DayOfWeek.Sunday)
                thedate = thedate.AddDays(1);
            
            return thedate;
        }

        /// <summary>
        /// Saturday and Sunday are the weekend for every helper above.
        /// </summary>
        private static bool IsWeekend(DateTime date)
        {
            if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
                return true;
            return false;
        }
    }
}
