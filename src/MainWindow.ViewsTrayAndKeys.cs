/*
 * Handles the main window's menu, toolbar, tray-icon and keyboard events: opening the monthly
 * income, statistic, export, reminder, language and quick-entry dialogs, resizing and printing
 * views, and toggling panels. Many handlers create a child window, restore its saved width (and
 * sometimes height) from winSizes using WinName plus "W" or "H", make this window its Owner and
 * show it modally, so the code after ShowDialog runs only once the child closes. Dialogs that can
 * change data are preceded by SaveAllDataToTemp and followed by regenerating the calendar,
 * statistics or report view. Shortcuts and tray items mostly forward to the same click handlers
 * with null event args. Minimizing can hide the window to the tray icon ni, and tray items restore
 * it behind an optional password prompt.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Printing;
using Microsoft.Win32;

namespace obbevan
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Program event handlers

        /// <summary>
        /// Opens the monthly income window for the month and account the calendar was last
        /// generated for. The title is built from translated strings plus the month and the
        /// account's display name.
        /// </summary>
        private void btnInc_Click(object sender, RoutedEventArgs e)
        {
            string copyOfAccount = "All account";
            // The label starts as the English literal and is replaced by its translation when the
            // key exists. It is then replaced by the real account name whenever the calendar's
            // account differs from the untranslated literal "All account".
            string ll = "";
            if (Lang.TryGetValue("2412", out ll)) copyOfAccount = ll; // All account in window title
            if (pfCalendar.account != "All account") copyOfAccount = pfCalendar.account;

            MonthlyIncomeC miWin = new MonthlyIncomeC();

            // If the key is missing, TryGetValue leaves allacc null, and string concatenation
            // below treats a null as empty text.
            string allacc = ""; Lang.TryGetValue("9905", out allacc);// Account: All account

            string ltxt = "";
            if (Lang.TryGetValue("0462", out ltxt)) // Monthly Income
            {
                miWin.WinTitle.Text = ltxt;
            }

            // When the key is missing, ltxt is null here, because TryGetValue resets the out value
            // even on failure.
            miWin.WindowFunctionTitle = ltxt;
            // The window title becomes the function title, then the month name and four-digit year
            // formatted with cultInfo, then the account label, e.g. "<title>: <month> <year>
            // <label>: <account>".
            miWin.WinTitle.Text = miWin.WinTitle.Text + ": " + GeneratedCalendarMonth.ToString("MMMM yyyy", cultInfo) + "   " + allacc + ": " + copyOfAccount;
            // account gets the account value the calendar was generated with, which is used for
            // the data. accountName gets only the display label chosen above.
            miWin.account = GeneratedCalendarAccount;
            miWin.accountName = copyOfAccount;
            miWin.documentFileName = documentFileName;

            double outSize = 0;
            // Saved sizes are optional. When no entry exists for this window's name, the size from
            // its XAML is kept.
            if (winSizes.TryGetValue(miWin.WinName + "W", out outSize)) miWin.Width = outSize;
            if (winSizes.TryGetValue(miWin.WinName + "H", out outSize)) miWin.Height = outSize;

            miWin.Owner = this;
            // This call is modal, so the main window is blocked until the income window closes.
            miWin.ShowDialog();
        }

        /// <summary>
        /// Works the same way as btnInc_Click, using a different title key and the statistic
        /// window. It restores only the saved width and does not pass documentFileName.
        /// </summary>
        private void btnStat_Click(object sender, RoutedEventArgs e)
        {
            // get Statistics
            string copyOfAccount = "All account";
            string ll = "";
            if (Lang.TryGetValue("2412", out ll)) copyOfAccount = ll; // All account
            if (pfCalendar.account != "All account") copyOfAccount = pfCalendar.account;

            MonthlyStatC msWin = new MonthlyStatC();

            string allacc = ""; Lang.TryGetValue("9905", out allacc);// Account: All account

            string ltxt = "";
            if (Lang.TryGetValue("0467", out ltxt)) // Monthly Statistic
            {
                msWin.WinTitle.Text = ltxt;
            }

            msWin.WindowFunctionTitle = ltxt;
            msWin.WinTitle.Text = msWin.WinTitle.Text + ": " + GeneratedCalendarMonth.ToString("MMMM yyyy", cultInfo) + "   " + allacc + ": " + copyOfAccount;
            msWin.account = GeneratedCalendarAccount;
            msWin.accountName = copyOfAccount;

            double outSize = 0;
            if (winSizes.TryGetValue(msWin.WinName + "W", out outSize)) msWin.Width = outSize;

            msWin.Owner = this;
            msWin.ShowDialog();
        }

        /// <summary>
        /// Opens the export dialog only when Statistics2 holds at least one row. With an empty list
        /// the click does nothing.
        /// </summary>
        private void btnExportStat_Click(object sender, RoutedEventArgs e)
        {
            if (Statistics2.Adatlista1.Count != 0)
            {
                ExportStatWindowC ewWin = new ExportStatWindowC();

                // The month shown is taken from the statistics label's current content, so it
                // matches what the statistics view displays.
                ewWin.SelectedMonth = lblSelectedMonthStat.Content.ToString();

                double outSize = 0;
                if (winSizes.TryGetValue(ewWin.WinName + "W", out outSize)) ewWin.Width = outSize;

                ewWin.Owner = this;
                ewWin.ShowDialog();
            }
        }

        /// <summary>
        /// Runs whenever the calendar's visibility changes, but it checks all three panels. Each
        /// visible panel's block overwrites the shared menu and context-menu header, so a block
        /// further down wins if several panels are visible.
        /// </summary>
        private void pfCalendar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (pfCalendar.Visibility == Visibility.Visible)
            {
                string ss = "";
                if (Lang.TryGetValue("0209", out ss))// Save calendar as graphics
                {
                    mmSaveCal.Header = ss;
                }

                // CM.Header is assigned even when the lookup failed. In that case ss is null,
                // while mmSaveCal keeps its previous header.
                CM.Header = ss;
                // Showing the calendar re-enables both save items. The statistics block below may
                // have disabled them.
                mmSaveCal.IsEnabled = true;
                CM.IsEnabled = true;
            }

            if (pfStatistics.Visibility == Visibility.Visible)
            {
                string ss = "";
                if (Lang.TryGetValue("0210", out ss))// Save statistics as graphics
                {
                    mmSaveCal.Header = ss;
                }
                
                CM.Header = ss;

                // An ActualWidth of 0 means the statistics grid has not been laid out, so there is
                // nothing to save and both save items are disabled. This block never re-enables
                // them.
                if (pfStatistics.gridStat.ActualWidth == 0)
                {
                    mmSaveCal.IsEnabled = false;
                    CM.IsEnabled = false;
                }
            }

            // The report block changes only the headers. Whatever enabled state the blocks above
            // left in place stays.
            if (pfReports.Visibility == Visibility.Visible)
            {
                string ss = "";
                if (Lang.TryGetValue("0451", out ss)) mmSaveCal.Header = ss; // Save report as graphics

                CM.Header = ss;
            }
        }

        /// <summary>
        /// The chosen index is stored in ReportReportBySaved. Index 6 does not regenerate the
        /// report at once; it shows and enables the Generate button instead. Every other index
        /// regenerates the report immediately through btnGenerateRep_Click_1 with null args.
        /// </summary>
        private void cboxReportBy_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ReportReportBySaved = cboxReportBy.SelectedIndex;
            if (cboxReportBy.SelectedIndex == 6)
            {
                btnGenerateRep.Visibility = Visibility.Visible;
                btnGenerateRep.IsEnabled = true;
            }
            else
            {
                btnGenerateRep_Click_1(this, null);
            }
        }

        /// <summary>
        /// Checking and unchecking both write the flag to Statistics2 and show the Generate button.
        /// The statistics are not rebuilt until the user presses it.
        /// </summary>
        private void cboxMTBStat_Checked(object sender, RoutedEventArgs e)
        {
            Statistics2.cboxMTBStat = true;
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        private void cboxMTBStat_Unchecked(object sender, RoutedEventArgs e)
        {
            Statistics2.cboxMTBStat = false;
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens the Languages folder in the shell. The folder is under the roaming AppData program
        /// folder in the installed mode, or next to the running assembly in portable mode.
        /// </summary>
        private void mmLNG_Open(object sender, RoutedEventArgs e)
        {
            // open the folder where we can put the preparated language files
            string langDir = "";

            try
            {
                if (isPortableMode == false)
                {
                    // The path ends with a backslash and is built by plain string concatenation
                    // with programFolderName.
                    langDir = (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + programFolderName + "\\Languages\\");
                    Process.Start(langDir); // Poof!
                }
                else
                {
                    // The portable path is built from the executing assembly's location via
                    // RemoveFileName, with "\Languages\" appended.
                    langDir = RemoveFileName(Assembly.GetExecutingAssembly().Location) + "\\Languages\\";
                    Process.Start(langDir); // Poof!
                }
            }
            catch { } // if the exe has no write rights, so the program can not create the Languages folder inside,
                      // user can manually install the prepared Languages folder content with another admin account.
        }

        /// <summary>
        /// Opens the language check window modally, restoring its saved width and height if they
        /// were stored.
        /// </summary>
        private void mmLNG_Check(object sender, RoutedEventArgs e)
        {
            LNG_CheckC lcWin = new LNG_CheckC();

            double outSize = 0;
            if (winSizes.TryGetValue(lcWin.WinName + "W", out outSize)) lcWin.Width = outSize;
            if (winSizes.TryGetValue(lcWin.WinName + "H", out outSize)) lcWin.Height = outSize;

            lcWin.Owner = this;
            lcWin.ShowDialog();
        }

        /// <summary>
        /// Marks all three views as needing regeneration. It rebuilds only the calendar at once,
        /// then reloads the language elements and reapplies the UI texts.
        /// </summary>
        private void mmLNG_Refresh(object sender, RoutedEventArgs e)
        {
            // Reports
            btnGenerateRep.IsEnabled = true;
            btnGenerateRep.Visibility = Visibility.Visible;
            // Statistics
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
            // Calendar
            btnGenerateCal.IsEnabled = true;
            btnGenerateCal.Visibility = Visibility.Visible;

            // The calendar is regenerated here, before LoadLanguageElements and SetLanguageText
            // run.
            btnGenerateCal_Click(this, null);

            LoadLanguageElements();
            SetLanguageText();
        }

        /// <summary>
        /// Opens the programTranslation target through the shell. Any exception is swallowed, so a
        /// failure leaves the click with no visible effect.
        /// </summary>
        private void mmLNGInfo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(programTranslation);
            }
            catch { } // may not be any Internet connection
        }

        /// <summary>
        /// Opens programDownload through the shell, and any exception is swallowed.
        /// </summary>
        private void mmUpgrade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(programDownload);
            }
            catch { } // these error may caused cleaning antivirus programs like BitDefender
        }

        /// <summary>
        /// Opens programPurchaseLink through the shell, and any exception is swallowed.
        /// </summary>
        private void mmPurchase_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(programPurchaseLink);
            }
            catch { }
        }

        /// <summary>
        /// Grows the report grid by 30% of its current rendered width, e.g. an ActualWidth of 1000
        /// gives a Width of 1300. The grid then keeps this fixed Width rather than sizing itself.
        /// </summary>
        private void btnExpand_Click(object sender, RoutedEventArgs e)
        {
            pfReports.gridRep.Width = pfReports.gridRep.ActualWidth * 1.3;

        }

        /// <summary>
        /// This is the inverse of btnExpand_Click. A width of 1300 divided by 1.3 gives 1000 again,
        /// so expand followed by reduce returns to the same width.
        /// </summary>
        private void btnReduce_Click(object sender, RoutedEventArgs e)
        {
            pfReports.gridRep.Width = pfReports.gridRep.ActualWidth / 1.3;
        }

        private void btnCalExpand_Click(object sender, RoutedEventArgs e)
        {
            // Grows the calendar by one week row's share of its height. The 20 is taken off as a
            // fixed part that does not scale, and the divisor grows as calendarZoom rises.
            // Example: ActualHeight 620, 6 weeks, zoom 0 gives 600 / 5 = 120, so the new Height is
            // 740.
            pfCalendar.Height = pfCalendar.ActualHeight + ((pfCalendar.ActualHeight - 20) / (pfCalendar.calendarNumberofWeek + calendarZoom - 1));
            // calendarZoom counts net expand steps and is part of the divisor above. It must
            // change in step with each resize, or the next expand and reduce will no longer mirror
            // each other.
            calendarZoom++;
        }

        private void btnCalReduce_Click(object sender, RoutedEventArgs e)
        {
            // This mirrors the expand step, with the same divisor. Example:
            // ActualHeight 740, 6 weeks, zoom 1 gives 720 / 6 = 120, so the new Height is 620.
            // That matches the expand example exactly.
            pfCalendar.Height = pfCalendar.ActualHeight - ((pfCalendar.ActualHeight - 20) / (pfCalendar.calendarNumberofWeek + calendarZoom - 1));
            calendarZoom--;
        }

        /// <summary>
        /// Title-bar arrows step the calendar one month back or forward, reusing the existing month
        /// handlers with null args.
        /// </summary>
        private void btnTitleCalPrev_Click(object sender, RoutedEventArgs e)
        {
            btnPrevMonth_Click(this, null);
        }

        private void btnTitleCalNext_Click(object sender, RoutedEventArgs e)
        {
            btnNextMonth_Click(this, null);
        }

        /// <summary>
        /// Prints gridMainControlData scaled to fit the printable area of the selected page. The
        /// grid's layout is changed temporarily and put back after PrintVisual.
        /// </summary>
        private void mmPrintCal_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog printDialog1 = new PrintDialog();
            if (printDialog1.ShowDialog() == true)
            {
                // Provide some margin around the visual
                gridMainControlData.Margin = new Thickness(30);

                // Save the original transform
                Transform scaleTransform = gridMainControlData.LayoutTransform;

                // Calculate the size of the print area, the page size minus the page margins            
                PrintCapabilities capabilities = printDialog1.PrintQueue.GetPrintCapabilities(printDialog1.PrintTicket);
                double pageScale = Math.Min((double)capabilities.PageImageableArea.OriginWidth, (double)capabilities.PageImageableArea.OriginHeight);
                double pmargin = 0;
                // pmargin is 0, so the print size equals the imageable extent of the page.
                Size sizePrint = new Size(capabilities.PageImageableArea.ExtentWidth - (pmargin * 2),
                                          capabilities.PageImageableArea.ExtentHeight - (pmargin * 2));

                // Calculate the scale factor to size the visual to the print area
                double scale = Math.Min(sizePrint.Width / gridMainControlData.ActualWidth,
                                        sizePrint.Height / gridMainControlData.ActualHeight);
                // Size the visual to print and center it within the print area
                Size sizeVisual = new Size(gridMainControlData.ActualWidth * scale,
                                          gridMainControlData.ActualHeight * scale);
                Point ptOrigin = new Point(capabilities.PageImageableArea.OriginWidth + pmargin,
                                           capabilities.PageImageableArea.OriginHeight + pmargin);
                // The scale is applied as a layout transform, then the grid is measured and
                // arranged at the imageable origin, so PrintVisual captures it at the fitted size
                // and position.
                gridMainControlData.LayoutTransform = new ScaleTransform(scale, scale);
                gridMainControlData.Measure(sizeVisual);
                gridMainControlData.Arrange(new Rect(ptOrigin, sizeVisual));

                // Print the visual
                printDialog1.PrintVisual((Visual)gridMainControlData, "");

                // Restore the visual's original scale
                gridMainControlData.LayoutTransform = scaleTransform;
                gridMainControlData.Margin = new Thickness(0);
            }
        }

        /// <summary>
        /// Opens the reminder dialog, which can delete reminders. Afterwards the undo history and
        /// the views are updated only if it reported a change.
        /// </summary>
        private void tbReminders_Click(object sender, RoutedEventArgs e)
        {
            // IsTransChange is cleared before the dialog, so after it closes the flag reflects
            // only deletions made in this dialog.
            IsTransChange = false;

            // The temp snapshot is taken before the dialog opens, so it holds the data from before
            // any deletion.
            SaveAllDataToTemp(); // Reminder Window can delete reminders!

            ReminderDialogC rmWin = new ReminderDialogC();

            double outSize = 0;
            if (winSizes.TryGetValue(rmWin.WinName + "W", out outSize)) rmWin.Width = outSize;
            if (winSizes.TryGetValue(rmWin.WinName + "H", out outSize)) rmWin.Height = outSize;

            rmWin.Owner = this;
            rmWin.ShowDialog();

            if (IsTransChange) // if at least one reminder deleted
            {
                // ChangeType is assigned before SaveAllDataToUndo runs.
                ChangeType = "Remove reminder";
                SaveAllDataToUndo();

                btnGenerateCal.IsEnabled = true;
                btnGenerateCal.Visibility = Visibility.Visible;
                // Only the calendar is regenerated at once. Statistics and reports just get their
                // Generate buttons shown so the user can refresh them.
                btnGenerateCal_Click(this, null); // repaint calendar to remove remiders

                btnGenerate.IsEnabled = true;
                btnGenerate.Visibility = Visibility.Visible;

                // Reports
                btnGenerateRep.IsEnabled = true;
                btnGenerateRep.Visibility = Visibility.Visible;
            }
        }

        private void mmReminders_Click(object sender, RoutedEventArgs e)
        {
            tbReminders_Click(this, null);
        }

        // distinct transfer transactions and categories (e.g.: ladetöltés telefon; "otp bank" -> otp bank)
        public bool IsTransferCategory(string category, byte catType)
        {
            bool ret = false;

            foreach (TransCat ti in TransCategories)
            {
                if (ti.Name == category && ti.Number > 10000 && ti.CategoryType == catType) // IT2
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        // distinct transfer transactions and categories (e.g.: ladetöltés telefon; "otp bank" -> otp bank (Transfer)) 
        public string AddTransferToList(string originalName, byte categoryType)
        {
            string newName = "";
            newName = originalName;

            foreach (TransCat ti in TransCategories)
            {
                if (ti.Name == originalName && ti.CategoryType == categoryType && ti.Number > 10000)// IT2
                    newName = originalName + " (Transfer)";
            }

            return newName;
        }

        private void cboxTranscategory_Click(object sender, RoutedEventArgs e)
        {
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        private void btnRegYMG_Click(object sender, RoutedEventArgs e)
        {
            mmUpgrade_Click(this, null);
        }

        private void mmBuy_Click(object sender, RoutedEventArgs e)
        {
            mmPurchase_Click(this, null);
        }

        /// <summary>
        /// When the window is minimized and either tray minimizing is enabled or minFromProgram is
        /// set, the window's position and size are saved, the window is hidden and the tray icon is
        /// shown. base.OnStateChanged runs in every case.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            if (this.WindowState == WindowState.Minimized)
            {
                if (MintoSystemTray || minFromProgram)
                {
                    thisHeightSave = this.Height;
                    thisWidthSave = this.Width;
                    thisTopSave = this.Top;
                    thisLeftSave = this.Left;
                    // Because this branch runs only when minimized, thisWindowStateSave always
                    // receives WindowState.Minimized here.
                    thisWindowStateSave = this.WindowState;

                    this.Hide();

                    ni.Visible = true;
                    // minFromProgram is a one-shot request: it is cleared after one hide, so the
                    // next minimize again depends on MintoSystemTray alone.
                    minFromProgram = false;
                }
            }
            base.OnStateChanged(e);
        }

        /// <summary>
        /// The first tray menu item closes the main window.
        /// </summary>
        private void NotifyIcon_MenuItem0_Click(Object Sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Tray entry for quick transaction input. The tray icon is hidden while the dialogs are
        /// open and shown again afterwards. A password prompt comes first when the document has a
        /// password and tray password prompting is on.
        /// </summary>
        private void NotifyIcon_MenuItem1_Click(Object Sender, EventArgs e)
        {
            ni.Visible = false;
            if (docPW != "" && AskPWfromSystemTray)
            {
                ni.Visible = false;
                // IsPasswordOK is set to true before the dialog, and the check below reads
                // whatever value it holds once the dialog closes.
                IsPasswordOK = true;
                PasswordC pwdWin = new PasswordC();
                pwdWin.tboxDoc.Text = RemovePath(documentFileName);
                pwdWin.Owner = this;
                pwdWin.ShowDialog();
                ni.Visible = true;
            }

            do
            {
                // Because && binds tighter than ||, entry is allowed when there is no password,
                // when a password exists and IsPasswordOK is true, or when AskPWfromSystemTray is
                // false.
                if (docPW == "" || (docPW != "" && IsPasswordOK == true || AskPWfromSystemTray == false))
                {
                    // SaveAndAnother is cleared at the start of each pass. The loop repeats only
                    // if the dialog sets it again to ask for another entry.
                    SaveAndAnother = false;
                    QTransC qtWin = new QTransC();
                    IsTransChange = false;

                    SaveAllDataToTemp(); // undo add transaction

                    // A new dialog is created on every pass, so the undo handler is subscribed
                    // once per dialog instance.
                    qtWin.UndoUpdateFromQTransS += new QTransC.UndoUpdateHandlerQTrans(ToUndoUpdateQTrans);
                    qtWin.TransEditWinDate = DateTime.Today;
                    double outSize = 0;
                    if (winSizes.TryGetValue(qtWin.WinName + "W", out outSize)) qtWin.Width = outSize;

                    qtWin.Owner = Window.GetWindow(this);
                    qtWin.ShowDialog();

                    // from window
                    if (pfCalendar.Visibility == Visibility.Visible) btnGenerateCal_Click(this, null);
                    if (pfStatistics.Visibility == Visibility.Visible) btnGenerate_Click_1(this, null);
                    if (pfReports.Visibility == Visibility.Visible) btnGenerateRep_Click_1(this, null);
                }
                ni.Visible = true;
            } while (SaveAndAnother);
        }

        /// <summary>
        /// Same flow as the quick transaction tray item, but it opens the quick event dialog and
        /// subscribes ToUndoUpdateQEvents.
        /// </summary>
        private void NotifyIcon_MenuItem2_Click(Object Sender, EventArgs e)
        {
            ni.Visible = false;
            if (docPW != "" && AskPWfromSystemTray)
            {
                ni.Visible = false;
                IsPasswordOK = true;
                PasswordC pwdWin = new PasswordC();
                pwdWin.tboxDoc.Text = RemovePath(documentFileName);
                pwdWin.Owner = this;
                pwdWin.ShowDialog();
                ni.Visible = true;
            }

            do
            {
                if (docPW == "" || (docPW != "" && IsPasswordOK == true || AskPWfromSystemTray == false))
                {
                    SaveAndAnother = false;
                    QEventC eqWin = new QEventC();
                    IsTransChange = false;

                    SaveAllDataToTemp(); // undo add transaction

                    eqWin.UndoUpdateFromQEventsS += new QEventC.UndoUpdateHandlerQEvents(ToUndoUpdateQEvents);
                    eqWin.TransEditWinDate = DateTime.Today;
                    double outSize = 0;
                    if (winSizes.TryGetValue(eqWin.WinName + "W", out outSize)) eqWin.Width = outSize;

                    eqWin.Owner = Window.GetWindow(this);
                    eqWin.ShowDialog();

                    // from window
                    if (pfCalendar.Visibility == Visibility.Visible) btnGenerateCal_Click(this, null);
                    if (pfStatistics.Visibility == Visibility.Visible) btnGenerate_Click_1(this, null);
                    if (pfReports.Visibility == Visibility.Visible) btnGenerateRep_Click_1(this, null);
                }
                ni.Visible = true;
            } while (SaveAndAnother);
        }

        /// <summary>
        /// Flips MintoSystemTray to the opposite of the item's current check mark, then flips the
        /// check mark itself. After each click, Checked equals MintoSystemTray.
        /// </summary>
        private void NotifyIcon_MenuItem3_Click(Object Sender, EventArgs e)
        {
            if (NotifyIcon_MenuItem3.Checked)
            {
                MintoSystemTray = false;
            }
            else
            {
                MintoSystemTray = true;
            }
            NotifyIcon_MenuItem3.Checked = !NotifyIcon_MenuItem3.Checked;
        }

        /// <summary>
        /// Opens the calculator from the tray. A stored CalcMem value is preloaded into the
        /// calculator's memory only when it is nonzero.
        /// </summary>
        private void NotifyIcon_MenuItem6_Click(Object Sender, EventArgs e)
        {
            // Calculator
            ni.Visible = false;
            CalculatorC ncw = new CalculatorC();
            if (CalcMem != 0)
            {
                ncw.calccontrol.Memory = CalcMem;
            }
            ncw.calccontrol.Focus();
            ncw.Owner = this;
            ncw.ShowDialog();
            ni.Visible = true;
        }

        /// <summary>
        /// Shows the About window modally, hiding the tray icon while it is open.
        /// </summary>
        private void NotifyIcon_MenuItem4_Click(Object Sender, EventArgs e)
        {
            // About
            ni.Visible = false;
            AboutC aw = new AboutC();
            aw.Owner = Window.GetWindow(this);
            aw.ShowDialog();
            ni.Visible = true;
        }

        /// <summary>
        /// Restores the main window from the tray, using the same password gate and entry condition
        /// as the quick-entry tray items. On success the window is shown in the Normal state and
        /// the tray icon is hidden.
        /// </summary>
        private void NotifyIcon_MenuItem5_Click(Object Sender, EventArgs e)
        {
            if (docPW != "" && AskPWfromSystemTray)
            {
                ni.Visible = false;

                IsPasswordOK = true;
                PasswordC pwdWin = new PasswordC();
                pwdWin.tboxDoc.Text = RemovePath(documentFileName);
                pwdWin.Owner = this;
                pwdWin.Activate();
                pwdWin.ShowDialog();
                pwdWin.Activate();

                ni.Visible = true;
            }

            if (docPW == "" || (docPW != "" && IsPasswordOK == true || AskPWfromSystemTray == false))
            {
                this.Show();
                WindowState = WindowState.Normal;
                ni.Visible = false;
            }
        }

        /// <summary>
        /// The current process also matches its own name, so a count above 1 means another process
        /// with the same name is running. In that case the flag is set, a warning is shown and the
        /// application shuts down.
        /// </summary>
        private void PFWindow_Initialized(object sender, EventArgs e)
        {
            Process currentProc = Process.GetCurrentProcess();
            if (Process.GetProcessesByName(currentProc.ProcessName).Length > 1)
            {
                runOnly1Instance = true;
                MessageBox.Show("The application is already running. Check the System tray.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// The null checks allow these helpers to run before the XAML-named fields are assigned.
        /// ToolbarVisibility records the state that was applied.
        /// </summary>
        private void HideToolbar()
        {
            if (tbMain != null)
            {
                tbMain.Visibility = Visibility.Collapsed;
                ToolbarVisibility = false;
            }
        }

        private void ShowToolbar()
        {
            if (tbMain != null)
            {
                tbMain.Visibility = Visibility.Visible;
                ToolbarVisibility = true;
            }
        }

        /// <summary>
        /// A checked item means the toolbar is shown, so clicking hides it, and the reverse. The
        /// check mark is then flipped by hand to match. F8 reaches this handler with null args.
        /// </summary>
        private void mmToolbar_Click(object sender, RoutedEventArgs e)
        {
            if (mmToolbar.IsChecked == true)
            {
                HideToolbar();
            }
            else
            {
                ShowToolbar();
            }
            // Reverse
            mmToolbar.IsChecked = !mmToolbar.IsChecked;
        }

        /// <summary>
        /// Collapses the left options panel and its sections, but only when every listed element
        /// exists. OptionsPanelVisibility records the result.
        /// </summary>
        private void HideOptionsPanel()
        {
            if ((borderSetup != null) && (gridSearch != null) && (gridCalendarSetup != null)
                && (gridMonthlyStatistic != null) && (borderChart != null) && (gridChart != null) && (gridMonthlyCharts != null))
            {
                borderLeft.Visibility = Visibility.Collapsed;
                borderSetup.Visibility = Visibility.Collapsed;
                gridSearch.Visibility = Visibility.Collapsed;
                gridMonthlyStatistic.Visibility = Visibility.Collapsed;
                borderChart.Visibility = Visibility.Collapsed;
                gridChart.Visibility = Visibility.Collapsed;
                gridMonthlyCharts.Visibility = Visibility.Collapsed;

                OptionsPanelVisibility = false;
            }
        }

        /// <summary>
        /// Always shows the left border, setup and search parts. The statistic and chart sections
        /// are shown only while gridCalendarSetup is visible; otherwise they stay collapsed.
        /// </summary>
        private void ShowOptionsPanel()
        {
            if ((borderSetup != null) && (gridSearch != null) && (gridCalendarSetup != null)
                && (gridMonthlyStatistic != null) && (borderChart != null) && (gridChart != null) && (gridMonthlyCharts != null))
            {
                borderLeft.Visibility = Visibility.Visible;
                borderSetup.Visibility = Visibility.Visible;
                gridSearch.Visibility = Visibility.Visible;
                OptionsPanelVisibility = true;

                if (gridCalendarSetup.Visibility == Visibility.Visible)
                {
                    gridMonthlyStatistic.Visibility = Visibility.Visible;
                    borderChart.Visibility = Visibility.Visible;
                    gridChart.Visibility = Visibility.Visible;
                    gridMonthlyCharts.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Toggles the options panel the same way mmToolbar_Click toggles the toolbar. F9 triggers
        /// it as well.
        /// </summary>
        private void mmOptionsPanel_Click(object sender, RoutedEventArgs e)
        {
            if (mmOptionsPanel.IsChecked == true)
            {
                HideOptionsPanel();
            }
            else
            {
                ShowOptionsPanel();
            }
            // Reverse
            mmOptionsPanel.IsChecked = !mmOptionsPanel.IsChecked;
        }

        /// <summary>
        /// Opens programReleaseNotes through the shell, and any exception is swallowed.
        /// </summary>
        private void mmRelease_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(programReleaseNotes);
            }
            catch { } // may not be any Internet connection
        }

        private void cboxTransInStat_Click(object sender, RoutedEventArgs e)
        {
            btnGenerate.IsEnabled = true;
            btnGenerate.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Maps keyboard shortcuts to menu handlers. An Alt press sets AltDown, and PreviewKeyUp
        /// clears it again. Ctrl+Shift combinations are tested before plain Ctrl ones. This order
        /// matters because the plain checks only mask for Control: Ctrl+Shift+S would also pass the
        /// Ctrl+S test and trigger Save instead of Save As. Each match runs one handler and
        /// returns.
        /// </summary>
        private void PFWindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                AltDown = true;
                return;
            }

            // Alt+Left and Alt+Right switch months only while the calendar is visible. With Alt
            // held, WPF reports the arrow in SystemKey.
            if ((e.SystemKey == Key.Left) && (AltDown == true) && pfCalendar.Visibility == Visibility.Visible)
            {
                btnTitleCalPrev_Click(this, null);
                return;
            }

            if ((e.SystemKey == Key.Right) && (AltDown == true) && pfCalendar.Visibility == Visibility.Visible)
            {
                btnTitleCalNext_Click(this, null);
                return;
            }

            if (e.Key == Key.S && ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                mmSaveAs_Click(this, null);
                return;
            }

            if (e.Key == Key.R && ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                mmRecurrences_Click(this, null);
                return;
            }

            if (e.Key == Key.I && ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                mmImportQIF_Click(this, null);
                return;
            }

            if (e.Key == Key.N && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                mmNew_Click(this, null);
                return;
            }

            if (e.Key == Key.O && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                mmOpen_Click(this, null);
                return;
            }

            if (e.Key == Key.S && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                mmSave_Click(this, null);
                return;
            }

            if (e.Key == Key.Q && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                mmQuit_Click(this, null);
                return;
            }

            if (e.Key == Key.P && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                tbOptions_Click(this, null);
                return;
            }

            // Undo and redo fire only while their menu items are enabled, so the shortcut follows
            // the menu state.
            if (e.Key == Key.Z && mmUndo.IsEnabled == true && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                mmUndo_Click(this, null);
                return;
            }

            if (e.Key == Key.Y && mmRedo.IsEnabled == true && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                mmRedo_Click(this, null);
                return;
            }
            if (e.Key == Key.F1)
            {
                mmCalendar_Click(this, null);
                return;
            }

            if (e.Key == Key.F2)
            {
                mmStatistics_Click(this, null);
                return;
            }

            if (e.Key == Key.F3)
            {
                mmReports_Click(this, null);
                return;
            }


            if (e.Key == Key.F8)
            {
                mmToolbar_Click(this, null);
                return;
            }

            if (e.Key == Key.F9)
            {
                mmOptionsPanel_Click(this, null);
                return;
            }

            if (e.Key == Key.F12)
            {
                if (pfCalendar.Visibility == Visibility.Visible)
                {
                    // Switches DisplayedCalendarItems between 0 and 1, then redraws the calendar.
                    // Any value other than 0 becomes 0. The key does nothing while the calendar is
                    // hidden.
                    DisplayedCalendarItems = ((DisplayedCalendarItems == 0) ? Convert.ToByte(1) : Convert.ToByte(0));

                    btnGenerateCal_Click(this, null);
                    return;
                }
            }

            if (e.Key == Key.A && ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                mmAccounts_Click(this, null);
                return;
            }

            if (e.Key == Key.C && ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                mmCategories_Click(this, null);
                return;
            }

            if (e.Key == Key.L && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                mmLimits_Click(this, null);
                return;
            }

            if (e.Key == Key.R && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                mmReminders_Click(this, null);
                return;
            }

            if (e.Key == Key.F && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                mmSearch_Click(this, null);
                return;
            }

            if (e.Key == Key.I && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                mmImport_Click(this, null);
                return;
            }

            if (e.Key == Key.E && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                mmExport_Click(this, null);
                return;
            }

            // Alt+T or Insert opens quick transaction entry. The loop repeats while the dialog
            // leaves SaveAndAnother set. The flag is reset at the start of each pass, so the loop
            // ends unless the dialog sets it again. With Alt held WPF reports Key.System and puts
            // the letter in SystemKey.
            Key altKey = e.Key == Key.System ? e.SystemKey : e.Key;
            // Because && binds tighter than ||, Insert opens the dialog with any modifiers, while
            // T requires Alt.
            if (altKey == Key.T && ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt) || e.Key == Key.Insert)
            {
                do
                {
                    SaveAndAnother = false;
                    QTransC qtWin = new QTransC();

                    IsTransChange = false;

                    SaveAllDataToTemp(); // undo add transaction

                    qtWin.UndoUpdateFromQTransS += new QTransC.UndoUpdateHandlerQTrans(ToUndoUpdateQTrans);
                    qtWin.TransEditWinDate = DateTime.Today;
                    double outSize = 0;
                    if (winSizes.TryGetValue(qtWin.WinName + "W", out outSize)) qtWin.Width = outSize;

                    qtWin.Owner = Window.GetWindow(this);
                    qtWin.ShowDialog(); // if user modified the calendar from here,it should be changed

                    // The calendar is redrawn only when needCalendarUpdateQTransByShortKey was set
                    // during the dialog. The flag is cleared after the redraw so the next pass
                    // starts clean.
                    if (needCalendarUpdateQTransByShortKey)
                    {
                        btnGenerateCal_Click(this, null);
                        needCalendarUpdateQTransByShortKey = false;
                    }
                } while (SaveAndAnother);
                return;
            }

            // Alt+V works like the Alt+T loop, but opens the quick event dialog. It checks and
            // clears the same needCalendarUpdateQTransByShortKey flag.
            if (altKey == Key.V && ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt))
            {
                do
                {
                    SaveAndAnother = false;
                    QEventC eqWin = new QEventC();

                    IsTransChange = false;

                    SaveAllDataToTemp(); // undo add transaction

                    eqWin.UndoUpdateFromQEventsS += new QEventC.UndoUpdateHandlerQEvents(ToUndoUpdateQEvents);
                    eqWin.TransEditWinDate = DateTime.Today;
                    double outSize = 0;
                    if (winSizes.TryGetValue(eqWin.WinName + "W", out outSize)) eqWin.Width = outSize;

                    eqWin.Owner = Window.GetWindow(this);
                    eqWin.ShowDialog(); // if user modified the calendar from here,it should be changed

                    if (needCalendarUpdateQTransByShortKey)
                    {
                        btnGenerateCal_Click(this, null);
                        needCalendarUpdateQTransByShortKey = false;
                    }
                } while (SaveAndAnother);
                return;
            }

            // Plain Ctrl+C opens the calculator. Ctrl+Shift+C was already handled above as
            // categories.
            if (e.Key == Key.C && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                mmCalc_Click(this, null);
                return;
            }
        }

        /// <summary>
        /// Clears AltDown when Alt is released, so Alt+Left/Right month stepping only works while
        /// Alt is held.
        /// </summary>
        private void PFWindow_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                AltDown = false;
                return;
            }
        }

        /// <summary>
        /// The monthly menu items forward to the matching toolbar button handlers, passing null for
        /// the event args.
        /// </summary>
        private void mmMExpense_Click(object sender, RoutedEventArgs e)
        {
            btnExp_Click(this, null);
        }

        private void mmMIncome_Click(object sender, RoutedEventArgs e)
        {
            btnInc_Click(this, null);
        }

        private void mmMIncExpBal_Click(object sender, RoutedEventArgs e)
        {
            btnBal_Click(this, null);
        }

        /// <summary>
        /// The running balance menu item calls the viewbox mouse handler directly, passing null for
        /// the mouse event args.
        /// </summary>
        private void mmMRunBal_Click(object sender, RoutedEventArgs e)
        { 
            viewbox_MouseLeftButtonUp(this, null);
        }

        private void mmMLimits_Click(object sender, RoutedEventArgs e)
        {
            btnLim_Click(this, null);
        }

        private void mmMStatistic_Click(object sender, RoutedEventArgs e)
        {
            btnStat_Click(this, null);
        }
        
        private void mmvMExpense_Click(object sender, RoutedEventArgs e)
        {
            btnExp_Click(this, null);
        }

        private void mmvMIncome_Click(object sender, RoutedEventArgs e)
        {
            btnInc_Click(this, null);
        }
        #endregion
    }
}
