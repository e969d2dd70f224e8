/*
 * Applies localized captions to the main window's menus, toolbar, option panels and tooltips,
 * writes a per-day backup of the open document, and restores preferences and window sizes from a
 * binary layout file. SetLanguageText pulls every caption from the Lang table by key, and a
 * control whose key is absent keeps its current text. SaveBackups builds the backup path from the
 * document name and today's date, then passes the write to SaveTransactions while a flag marks the
 * call as a backup. LoadLay reads the file's leading version string first, then reopens the file
 * and reads the fixed field sequence for that version from the start.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace obbevan
{
    public partial class MainWindow
    {
        /// <summary>
        /// Sets captions in a fixed order, so when the same control is assigned twice, the later
        /// assignment wins. Several keys are shared, so a menu item and its toolbar or context-menu
        /// counterpart always get the same text from the same table entry.
        /// </summary>
        private void SetLanguageText()
        {
            // The initial value is never used, because TryGetValue overwrites the out argument on
            // every call; each assignment is guarded by that call's own result.
            string writeString = "";
            // Main menu headers, in menu order. A key missing from the loaded language table skips
            // only that item, so a partial language file still yields a usable menu with the
            // built-in captions for the missing entries.
            if (Lang.TryGetValue("0200", out writeString)) { mmFile.Header = writeString; }
            if (Lang.TryGetValue("0201", out writeString)) { mmNew.Header = writeString; }
            if (Lang.TryGetValue("0202", out writeString)) { mmOpen.Header = writeString; }
            if (Lang.TryGetValue("0211", out writeString)) { mmRecent.Header = writeString; }
            if (Lang.TryGetValue("0212", out writeString)) { mmRecentEmpty.Header = writeString; }
            if (Lang.TryGetValue("0203", out writeString)) { mmOpenSample.Header = writeString; }
            if (Lang.TryGetValue("0204", out writeString)) { mmSave.Header = writeString; }
            if (Lang.TryGetValue("0205", out writeString)) { mmSaveAs.Header = writeString; }
            if (Lang.TryGetValue("0206", out writeString)) { mmRestoreBackup.Header = writeString; }
            if (Lang.TryGetValue("0207", out writeString)) { mmProperties.Header = writeString; }
            if (Lang.TryGetValue("0208", out writeString)) { mmQuit.Header = writeString; }
            if (Lang.TryGetValue("0209", out writeString)) { mmSaveCal.Header = writeString; }
            if (Lang.TryGetValue("0213", out writeString)) { mmPrintCal.Header = writeString; }
            if (Lang.TryGetValue("0220", out writeString)) { mmEdit.Header = writeString; }
            if (Lang.TryGetValue("0221", out writeString)) { mmUndo.Header = writeString; }
            if (Lang.TryGetValue("0222", out writeString)) { mmRedo.Header = writeString; }
            if (Lang.TryGetValue("0240", out writeString)) { mmView.Header = writeString; }
            if (Lang.TryGetValue("0241", out writeString)) { mmCalendar.Header = writeString; }
            if (Lang.TryGetValue("0242", out writeString)) { mmStatistics.Header = writeString; }
            if (Lang.TryGetValue("0243", out writeString)) { mmReports.Header = writeString; }
            if (Lang.TryGetValue("0244", out writeString)) { mmToolbar.Header = writeString; }
            if (Lang.TryGetValue("0245", out writeString)) { mmOptionsPanel.Header = writeString; }
            if (Lang.TryGetValue("0260", out writeString)) { mmTools.Header = writeString; }
            if (Lang.TryGetValue("0261", out writeString)) { mmAccounts.Header = writeString; }
            if (Lang.TryGetValue("0262", out writeString)) { mmCategories.Header = writeString; }
            if (Lang.TryGetValue("0263", out writeString)) { mmRecurrences.Header = writeString; }
            if (Lang.TryGetValue("0264", out writeString)) { mmLimits.Header = writeString; }
            if (Lang.TryGetValue("9915", out writeString)) { mmReminders.Header = writeString; }
            if (Lang.TryGetValue("2402", out writeString)) { mmSearch.Header = writeString; }
            if (Lang.TryGetValue("0265", out writeString)) { mmImport.Header = writeString; }
            if (Lang.TryGetValue("0266", out writeString)) { mmImportQIF.Header = writeString; }
            if (Lang.TryGetValue("0267", out writeString)) { mmExport.Header = writeString; }
            if (Lang.TryGetValue("0269", out writeString)) { mmExportEvent.Header = writeString; }
            if (Lang.TryGetValue("0268", out writeString)) { mmOptions.Header = writeString; }
            if (Lang.TryGetValue("0280", out writeString)) { mmCalculators.Header = writeString; }
            if (Lang.TryGetValue("0281", out writeString)) { mmCalc.Header = writeString; }
            if (Lang.TryGetValue("0282", out writeString)) { mmSavCalc.Header = writeString; }
            if (Lang.TryGetValue("0283", out writeString)) { mmFutureValueCalc.Header = writeString; }
            if (Lang.TryGetValue("0284", out writeString)) { mmLoanCalc.Header = writeString; }
            if (Lang.TryGetValue("0285", out writeString)) { mmMortgageCalc.Header = writeString; }
            if (Lang.TryGetValue("0286", out writeString)) { mmRetirementCalc.Header = writeString; }
            if (Lang.TryGetValue("0290", out writeString)) { mmHelpM.Header = writeString; }
            if (Lang.TryGetValue("0291", out writeString)) { mmHelp.Header = writeString; }
            if (Lang.TryGetValue("2210", out writeString)) { mmBuy.Header = writeString; }
            if (Lang.TryGetValue("0292", out writeString)) { mmActivation.Header = writeString; }
            if (Lang.TryGetValue("0293", out writeString)) { mmHomepage.Header = writeString; }
            if (Lang.TryGetValue("0294", out writeString)) { mmAbout.Header = writeString; }
            if (Lang.TryGetValue("0295", out writeString)) { mmSupport.Header = writeString; }
            if (Lang.TryGetValue("0296", out writeString)) { mmRelease.Header = writeString; }
            if (Lang.TryGetValue("0297", out writeString)) { mmUpdates.Header = writeString; }

            // Toolbar labels reuse the same keys as the matching main menu items (for example 0241
            // for the calendar), so the toolbar and the menu always read alike.
            if (Lang.TryGetValue("0241", out writeString)) { tbCal.Text = writeString; }
            if (Lang.TryGetValue("0478", out writeString)) { textbMonthlyCharts.Text = writeString; }
            if (Lang.TryGetValue("0242", out writeString)) { tbStat.Text = writeString; }
            if (Lang.TryGetValue("0243", out writeString)) { tbChart.Text = writeString; }
            if (Lang.TryGetValue("0261", out writeString)) { tbAcc.Text = writeString; }
            if (Lang.TryGetValue("0262", out writeString)) { tbCat.Text = writeString; }
            if (Lang.TryGetValue("0264", out writeString)) { tbLim.Text = writeString; }
            if (Lang.TryGetValue("0263", out writeString)) { tbRec.Text = writeString; }
            if (Lang.TryGetValue("0268", out writeString)) { tbOpt.Text = writeString; }
            if (Lang.TryGetValue("9915", out writeString)) { tbRem.Text = writeString; }
            if (Lang.TryGetValue("2402", out writeString)) { tbSear.Text = writeString; }

            // Captions for the monthly statistics block beside the calendar.
            if (Lang.TryGetValue("0430", out writeString)) { tblockMStat.Text = writeString; }
            if (Lang.TryGetValue("9902", out writeString)) { tblockMInc.Text = writeString; }
            if (Lang.TryGetValue("9901", out writeString)) { tblockMExp.Text = writeString; }
            if (Lang.TryGetValue("9911", out writeString)) { tblockMBal.Text = writeString; }
            if (Lang.TryGetValue("0903", out writeString)) { tblockMIBal.Text = writeString; }
            if (Lang.TryGetValue("0484", out writeString)) { tblockMEBal.Text = writeString; }

            // Option panel captions. Key 9905 is applied to the account label of the calendar,
            // statistics and chart panels alike.
            if (Lang.TryGetValue("0400", out writeString)) { tblockCalOpt.Text = writeString; }
            if (Lang.TryGetValue("0403", out writeString)) { tblockCalMonth.Text = writeString; }
            if (Lang.TryGetValue("9905", out writeString)) { tblockCalAcc.Text = writeString; }

            if (Lang.TryGetValue("0401", out writeString)) { tblockStatOpt.Text = writeString; }
            if (Lang.TryGetValue("0410", out writeString)) { tblockStatFrom.Text = writeString; }
            if (Lang.TryGetValue("0411", out writeString)) { tblockStatTo.Text = writeString; }
            if (Lang.TryGetValue("9905", out writeString)) { tblockStatAcc.Text = writeString; }

            if (Lang.TryGetValue("0402", out writeString)) { tblockChartOpt.Text = writeString; }
            if (Lang.TryGetValue("0410", out writeString)) { tblockChartFrom.Text = writeString; }
            if (Lang.TryGetValue("0411", out writeString)) { tblockChartTo.Text = writeString; }
            if (Lang.TryGetValue("0473", out writeString)) { tblockReportBy.Text = writeString; }
            if (Lang.TryGetValue("9905", out writeString)) { tblockChartAcc.Text = writeString; }
            if (Lang.TryGetValue("0420", out writeString)) { tblockChartRType.Text = writeString; }
            if (Lang.TryGetValue("0421", out writeString)) { tbtnTrends.Content = writeString; }
            if (Lang.TryGetValue("0422", out writeString)) { tbtnTotal.Content = writeString; }
            if (Lang.TryGetValue("0423", out writeString)) { tblockChartDatabase.Text = writeString; }
            if (Lang.TryGetValue("0424", out writeString)) { tblockChartCType.Text = writeString; }
            if (Lang.TryGetValue("0449", out writeString)) { tblockPie.Text = writeString; }
            if (Lang.TryGetValue("0425", out writeString)) { tblockLines.Text = writeString; }
            if (Lang.TryGetValue("0426", out writeString)) { tblockColumns.Text = writeString; }
            if (Lang.TryGetValue("2401", out writeString)) { tboxSearch.Text = writeString; }

            if (Lang.TryGetValue("0443", out writeString)) { tblockDailyRunBal.Text = writeString; }

            // Text shown when no account exists, and the tooltip of the button that shows or hides
            // the options panel.
            if (Lang.TryGetValue("0452", out writeString)) { acNoAcc.Text = writeString; }
            if (Lang.TryGetValue("0453", out writeString)) { btnOptionsShowHide.ToolTip = writeString; }

            // Tooltips for the calendar view-mode toggle buttons. The keys match those used by the
            // two view-mode menus below, so all three controls describe each mode the same way.
            if (Lang.TryGetValue("0463", out writeString)) { tbExpenses.ToolTip = writeString; }
            if (Lang.TryGetValue("0462", out writeString)) { tbIncomes.ToolTip = writeString; }
            if (Lang.TryGetValue("0461", out writeString)) { tbBalance.ToolTip = writeString; }
            if (Lang.TryGetValue("1600", out writeString)) { tbLimits.ToolTip = writeString; }
            if (Lang.TryGetValue("0467", out writeString)) { tbSt.ToolTip = writeString; }

            // View menu copy of the calendar view modes. The keys and order are the same as in the
            // block for the second menu that follows.
            if (Lang.TryGetValue("0463", out writeString)) { mmvMExpense.Header = writeString; }
            if (Lang.TryGetValue("0462", out writeString)) { mmvMIncome.Header = writeString; }
            if (Lang.TryGetValue("0461", out writeString)) { mmvMIncExpBal.Header = writeString; }
            if (Lang.TryGetValue("0443", out writeString)) { mmvMRunBal.Header = writeString; }
            if (Lang.TryGetValue("1600", out writeString)) { mmvMLimits.Header = writeString; }
            if (Lang.TryGetValue("0467", out writeString)) { mmvMStatistic.Header = writeString; }

            // Second menu with the same calendar view-mode entries as the block above.
            if (Lang.TryGetValue("0463", out writeString)) { mmMExpense.Header = writeString; }
            if (Lang.TryGetValue("0462", out writeString)) { mmMIncome.Header = writeString; }
            if (Lang.TryGetValue("0461", out writeString)) { mmMIncExpBal.Header = writeString; }
            if (Lang.TryGetValue("0443", out writeString)) { mmMRunBal.Header = writeString; }
            if (Lang.TryGetValue("1600", out writeString)) { mmMLimits.Header = writeString; }
            if (Lang.TryGetValue("0467", out writeString)) { mmMStatistic.Header = writeString; }

            // Every previous-month button shares key 0454 and every next-month button shares 0456.
            // That gives five navigation pairs one caption each, without needing separate language
            // entries.
            if (Lang.TryGetValue("0454", out writeString)) { btnPrevMonth.ToolTip = writeString; }
            if (Lang.TryGetValue("0454", out writeString)) { btnPrevMonth1.ToolTip = writeString; }
            if (Lang.TryGetValue("0454", out writeString)) { btnPrevMonth2.ToolTip = writeString; }
            if (Lang.TryGetValue("0454", out writeString)) { btnPrevMonth3.ToolTip = writeString; }
            if (Lang.TryGetValue("0454", out writeString)) { btnPrevMonth4.ToolTip = writeString; }
            if (Lang.TryGetValue("0456", out writeString)) { btnNextMonth.ToolTip = writeString; }
            if (Lang.TryGetValue("0456", out writeString)) { btnNextMonth1.ToolTip = writeString; }
            if (Lang.TryGetValue("0456", out writeString)) { btnNextMonth2.ToolTip = writeString; }
            if (Lang.TryGetValue("0456", out writeString)) { btnNextMonth3.ToolTip = writeString; }
            if (Lang.TryGetValue("0456", out writeString)) { btnNextMonth4.ToolTip = writeString; }
            // The title-bar arrows get their keyboard hint appended as a literal suffix, so the
            // hint stays the same in every language.
            if (Lang.TryGetValue("0454", out writeString)) { btnTitleCalPrev.ToolTip = writeString + "  [Alt+Left key]"; }
            if (Lang.TryGetValue("0456", out writeString)) { btnTitleCalNext.ToolTip = writeString + "  [Alt+Right key]"; }

            // Captions for the export button and the two setup buttons.
            if (Lang.TryGetValue("2417", out writeString)) { tblockExportButton.Text = writeString; }
            if (Lang.TryGetValue("0479", out writeString)) { tblockCalendarSetupBtn.Text = writeString; }
            if (Lang.TryGetValue("0480", out writeString)) { tblockStatisticSetupBtn.Text = writeString; }

            // Which title border is visible decides whether CM and mmSaveCal describe the calendar
            // (0209), statistics (0210) or report (0451) view. This block and the next together
            // set both headers to the same string for that view.
            if (borderTitleCal.Visibility == Visibility.Visible && Lang.TryGetValue("0209", out writeString)) { CM.Header = writeString; }
            if (borderTitleStat.Visibility == Visibility.Visible && Lang.TryGetValue("0210", out writeString)) { mmSaveCal.Header = writeString; }
            if (borderTitleRep.Visibility == Visibility.Visible && Lang.TryGetValue("0451", out writeString)) { CM.Header = writeString; }

            // Mirror of the block above with the targets swapped, so both CM and mmSaveCal end up
            // with the visible view's caption. If more than one border were visible, the report
            // key runs last and wins.
            if (borderTitleCal.Visibility == Visibility.Visible && Lang.TryGetValue("0209", out writeString)) { mmSaveCal.Header = writeString; }
            if (borderTitleStat.Visibility == Visibility.Visible && Lang.TryGetValue("0210", out writeString)) { CM.Header = writeString; }
            if (borderTitleRep.Visibility == Visibility.Visible && Lang.TryGetValue("0451", out writeString)) { mmSaveCal.Header = writeString; }

            tboxSearch.Foreground = Brushes.Gray;
        }

        /// <summary>
        /// At most one backup file exists per calendar day, because the day is part of the file
        /// name. A later call on the same day either rewrites that file or leaves it, depending on
        /// its age in days against BackupDays.
        /// </summary>
        private void SaveBackups()
        {
            // Name layout: document name, underscore, then year-month-day without zero padding,
            // then backupExtension. Single-digit months and days therefore give shorter names than
            // double-digit ones.
            string backupFilePath;

            // Portable mode keeps backups beside the executable; otherwise they go to a Backup
            // subfolder of programFolderName in the user's documents folder, which is what
            // Environment.SpecialFolder.Personal resolves to on Windows.
            if (isPortableMode == false)
            {
                // RemovePath is applied to the whole dated name, so only the file-name part of
                // documentFileName reaches the backup folder.
                backupFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + programFolderName + "\\Backup\\" + RemovePath(RemoveExtension(documentFileName) + "_" + DateTime.Today.Year + "-" + DateTime.Today.Month + "-" + DateTime.Today.Day + "." + backupExtension);
            }
            else
            {
                // Same dated name as the other branch, with the folder taken from the running
                // assembly's location instead.
                backupFilePath = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Backup\\" + RemovePath(RemoveExtension(documentFileName) + "_" + DateTime.Today.Year + "-" + DateTime.Today.Month + "-" + DateTime.Today.Day + "." + backupExtension);
            }

            if (File.Exists(backupFilePath) == true)
            {
                // TotalDays is fractional. With BackupDays = 1, a file created 0.4 days ago gives
                // 0.4 >= 1, which is false, so it is kept, while a file created 1.2 days ago is
                // overwritten.
                if (DateTime.Now.Subtract(File.GetCreationTime(backupFilePath)).TotalDays >= BackupDays)
                {
                    // The flag is raised only for the duration of the call so that
                    // SaveTransactions can tell a backup write apart from a normal save, and it is
                    // cleared straight after.
                    SaveTransactionsfromSaveBackups = true;
                    SaveTransactions(backupFilePath);
                    SaveTransactionsfromSaveBackups = false;
                }
            }
            else
            {
                // With no file for today yet, the backup is written unconditionally, using the
                // same flag bracketing as the overwrite case.
                SaveTransactionsfromSaveBackups = true;
                SaveTransactions(backupFilePath);
                SaveTransactionsfromSaveBackups = false;
            }
        }
        /// <summary>
        /// Two passes: the first reads only the version string, then the file is reopened and read
        /// from its beginning by the branch for that version. Any version other than 1.2.0 or 2.0.0
        /// loads nothing more, and every setting keeps its prior value.
        /// </summary>
        private void LoadLay()
        {
            // Scratch value. It first holds the stored calendar month offset, then takes discarded
            // booleans that are read only to advance the stream.
            int unRemindDays;
            // A file that exists but is shorter than one string raises EndOfStreamException. That
            // is swallowed, and SavedLayoutFileProgramVersionNumber then keeps its previous value.
            if (File.Exists(layoutFileName) == true)
            {
                using (BinaryReader readerb = new BinaryReader(File.Open(layoutFileName, FileMode.Open)))
                {
                    try
                    {
                        // The version string is the first value in the file in both formats, which
                        // is why each version branch reads it again after reopening.
                        SavedLayoutFileProgramVersionNumber = readerb.ReadString();
                    }
                    catch (EndOfStreamException)
                    {
                    }
                }
            }
            else
            {
                // No layout file (first start): the calendar, statistics and reports open on today's month.
                todaySelectedMonthDiff = (DateTime.Today.Year - BaseDateforLayout.Year) * 12 + (DateTime.Today.Month - BaseDateforLayout.Month);
                // All four statistics and report range ends start on the same month offset as the
                // calendar. For example, a base month of 11 in year Y and today at month 2 of year
                // Y+2 gives 24 + (2 - 11) = 15 for every one of them.
                todaySelectedMonthDiffStatB = todaySelectedMonthDiffStatE = todaySelectedMonthDiffRepB = todaySelectedMonthDiffRepE = todaySelectedMonthDiff;
            }
            // Layout of the 1.2.0 format. It has no packed option strings, so the options they
            // carry in 2.0.0 are set to fixed values at the end of this branch.
            if (SavedLayoutFileProgramVersionNumber == "1.2.0")
            {
                // If the stream ends early, the catch below stops reading. Fields read before that
                // point keep their new values, and all later fields keep their previous ones.
                using (BinaryReader reader = new BinaryReader(File.Open(layoutFileName, FileMode.Open)))
                {
                    try
                    {
                        // Re-reads the version so that the reader is positioned on the first real
                        // field.
                        SavedLayoutFileProgramVersionNumber = reader.ReadString();

                        // The sentinel -1000000 means no month was stored, and today's offset from
                        // BaseDateforLayout is computed instead.
                        unRemindDays = reader.ReadInt32();
                        if (unRemindDays == -1000000)//unassigned
                        {
                            DateTime tDate = DateTime.Today;
                            todaySelectedMonthDiff = (tDate.Year - BaseDateforLayout.Year) * 12 + (DateTime.Today.Month - BaseDateforLayout.Month);
                        }
                        else
                        {
                            // Any other value is taken as the stored calendar month offset, with
                            // no range check.
                            todaySelectedMonthDiff = unRemindDays;
                        }
                        // Begin and end month offsets for the statistics view and then the report
                        // view. Each is a raw Int32 in file order.
                        todaySelectedMonthDiffStatB = reader.ReadInt32();
                        todaySelectedMonthDiffStatE = reader.ReadInt32();

                        todaySelectedMonthDiffRepB = reader.ReadInt32();
                        todaySelectedMonthDiffRepE = reader.ReadInt32();

                        LoadDataOnStartup = reader.ReadBoolean();
                        // MaxUndoLevel is stored as a single byte, so it only spans 0 to 255.
                        MaxUndoLevel = reader.ReadByte();
                        // BackupDays is the age threshold that SaveBackups compares against when
                        // deciding whether to rewrite today's backup.
                        BackupDays = reader.ReadInt32();
                        CalendarBalance = reader.ReadBoolean();
                        AutoSaveOnExit = reader.ReadBoolean();

                        SaveWinSizeOnExit = reader.ReadBoolean();
                        // For this format the stored flag is read to keep the stream aligned, and
                        // the setting is then forced to true.
                        SaveWinSizeOnExit = true;

                        ShowCurrencyCode = reader.ReadBoolean();

                        // These two booleans are consumed and discarded, so RemindAtStartup and
                        // AutocompleteInput are not restored from a 1.2.0 file.
                        unRemindDays = reader.ReadBoolean() ? 1 : 0;//RemindAtStartup
                        unRemindDays = reader.ReadBoolean() ? 1 : 0;//AutocompleteInput

                        // Visibility of the toolbar and options panel, and the saved report chart
                        // type, stored as one boolean each.
                        ToolbarVisibility = reader.ReadBoolean();
                        OptionsPanelVisibility = reader.ReadBoolean();
                        ReportChartType = reader.ReadBoolean();

                        // Four Int32 slots follow here. The last two both land in
                        // ReservedProgramIntParam3, so only the fourth value is kept, and
                        // RemindDays is then set to a fixed 6.
                        ReservedProgramIntParam1 = reader.ReadInt32();
                        ReservedProgramIntParam2 = reader.ReadInt32();
                        ReservedProgramIntParam3 = reader.ReadInt32();
                        ReservedProgramIntParam3 = reader.ReadInt32();


                        RemindDays = 6;


                        ReportReportBySaved = reader.ReadInt32();
                        // LanguageFile is read as a length-prefixed string, like every ReadString
                        // value in this method.
                        LanguageFile = reader.ReadString();
                        ReservedProgramStringParam2 = reader.ReadString();
                        ReservedProgramStringParam3 = reader.ReadString();

                        // CalcMem is a full 16-byte decimal, read before the block of window
                        // sizes.
                        CalcMem = reader.ReadDecimal();

                        // Window sizes come as width/height pairs of doubles in a fixed order.
                        // BaseTransforRecWinWidth is the only single value, with no height.
                        TransEditWinWidth = reader.ReadDouble();
                        TransEditWinHeight = reader.ReadDouble();

                        BaseTransforRecWinWidth = reader.ReadDouble();

                        SearchWinWidth = reader.ReadDouble();
                        SearchWinHeight = reader.ReadDouble();

                        AccountWinWidth = reader.ReadDouble();
                        AccountWinHeight = reader.ReadDouble();

                        AddPreCatWinWidth = reader.ReadDouble();
                        AddPreCatWinHeight = reader.ReadDouble();

                        CatWinWidth = reader.ReadDouble();
                        CatWinHeight = reader.ReadDouble();

                        TransferByCatWinWidth = reader.ReadDouble();
                        TransferByCatWinHeight = reader.ReadDouble();

                        TransferByAccWinWidth = reader.ReadDouble();
                        TransferByAccWinHeight = reader.ReadDouble();

                        ImportWinWidth = reader.ReadDouble();
                        ImportWinHeight = reader.ReadDouble();

                        RecWinWidth = reader.ReadDouble();
                        RecWinHeight = reader.ReadDouble();

                        MLimWinWidth = reader.ReadDouble();
                        MLimWinHeight = reader.ReadDouble();

                        StatInfoWinWidth = reader.ReadDouble();
                        StatInfoWinHeight = reader.ReadDouble();

                        SavingsCalcWinWidth = reader.ReadDouble();
                        SavingsCalcWinHeight = reader.ReadDouble();

                        FutureValueCalcWinWidth = reader.ReadDouble();
                        FutureValueCalcWinHeight = reader.ReadDouble();

                        ImportWinQIFWidth = reader.ReadDouble();
                        ImportWinQIFHeight = reader.ReadDouble();

                        ImportedQIFTransWinWidth = reader.ReadDouble();
                        ImportedQIFTransWinHeight = reader.ReadDouble();

                        // These options live in the packed strings of the 2.0.0 format, so a 1.2.0
                        // file always gets these defaults.
                        ShowTransactionsInCalendar = true;
                        ShowEventsInCalendar = true;

                        RemindDays = 6;
                        RemindDialog = true;

                    }
                    catch (EndOfStreamException)
                    {
                    }
                }
            }
            // Layout of the 2.0.0 format. It matches 1.2.0 up to the window sizes, except that
            // RemindDays comes from the file and SaveWinSizeOnExit is kept as stored. Ten packed
            // strings, ten Int32 values and ten decimals follow the sizes.
            if (SavedLayoutFileProgramVersionNumber == "2.0.0")
            {
                using (BinaryReader reader = new BinaryReader(File.Open(layoutFileName, FileMode.Open)))
                {
                    try
                    {
                        // Re-reads the version so that the reader is positioned on the first real
                        // field.
                        SavedLayoutFileProgramVersionNumber = reader.ReadString();

                        // Same sentinel handling as in the 1.2.0 branch: -1000000 means today's
                        // month offset is computed rather than read.
                        unRemindDays = reader.ReadInt32();
                        if (unRemindDays == -1000000)//unassigned
                        {
                            DateTime tDate = DateTime.Today;
                            todaySelectedMonthDiff = (tDate.Year - BaseDateforLayout.Year) * 12 + (DateTime.Today.Month - BaseDateforLayout.Month);
                        }
                        else
                        {
                            todaySelectedMonthDiff = unRemindDays;
                        }

                        todaySelectedMonthDiffStatB = reader.ReadInt32();
                        todaySelectedMonthDiffStatE = reader.ReadInt32();

                        todaySelectedMonthDiffRepB = reader.ReadInt32();
                        todaySelectedMonthDiffRepE = reader.ReadInt32();

                        LoadDataOnStartup = reader.ReadBoolean();
                        MaxUndoLevel = reader.ReadByte();
                        BackupDays = reader.ReadInt32();
                        CalendarBalance = reader.ReadBoolean();
                        AutoSaveOnExit = reader.ReadBoolean();

                        // Unlike in 1.2.0, the stored value is kept here.
                        SaveWinSizeOnExit = reader.ReadBoolean();

                        ShowCurrencyCode = reader.ReadBoolean();

                        // Consumed only to advance the stream. AutocompleteInput is restored from
                        // DocumentString01 below instead.
                        unRemindDays = reader.ReadBoolean() ? 1 : 0;//RemindAtStartup
                        unRemindDays = reader.ReadBoolean() ? 1 : 0;//AutocompleteInput

                        ToolbarVisibility = reader.ReadBoolean();
                        OptionsPanelVisibility = reader.ReadBoolean();
                        ReportChartType = reader.ReadBoolean();

                        ReservedProgramIntParam1 = reader.ReadInt32();
                        ReservedProgramIntParam2 = reader.ReadInt32();

                        ReservedProgramIntParam3 = reader.ReadInt32();

                        // The fourth Int32 slot, which is a fixed 6 in 1.2.0, holds RemindDays in
                        // this format.
                        RemindDays = reader.ReadInt32();

                        ReportReportBySaved = reader.ReadInt32();
                        // Language file name and two reserved strings, in file order.
                        LanguageFile = reader.ReadString();
                        ReservedProgramStringParam2 = reader.ReadString();
                        ReservedProgramStringParam3 = reader.ReadString();

                        CalcMem = reader.ReadDecimal();

                        // Window sizes follow the same order as in the 1.2.0 branch.
                        TransEditWinWidth = reader.ReadDouble();
                        TransEditWinHeight = reader.ReadDouble();

                        BaseTransforRecWinWidth = reader.ReadDouble();

                        SearchWinWidth = reader.ReadDouble();
                        SearchWinHeight = reader.ReadDouble();

                        AccountWinWidth = reader.ReadDouble();
                        AccountWinHeight = reader.ReadDouble();

                        AddPreCatWinWidth = reader.ReadDouble();
                        AddPreCatWinHeight = reader.ReadDouble();

                        CatWinWidth = reader.ReadDouble();
                        CatWinHeight = reader.ReadDouble();

                        TransferByCatWinWidth = reader.ReadDouble();
                        TransferByCatWinHeight = reader.ReadDouble();

                        TransferByAccWinWidth = reader.ReadDouble();
                        TransferByAccWinHeight = reader.ReadDouble();

                        ImportWinWidth = reader.ReadDouble();
                        ImportWinHeight = reader.ReadDouble();

                        RecWinWidth = reader.ReadDouble();
                        RecWinHeight = reader.ReadDouble();

                        MLimWinWidth = reader.ReadDouble();
                        MLimWinHeight = reader.ReadDouble();

                        StatInfoWinWidth = reader.ReadDouble();
                        StatInfoWinHeight = reader.ReadDouble();

                        SavingsCalcWinWidth = reader.ReadDouble();
                        SavingsCalcWinHeight = reader.ReadDouble();

                        FutureValueCalcWinWidth = reader.ReadDouble();
                        FutureValueCalcWinHeight = reader.ReadDouble();

                        ImportWinQIFWidth = reader.ReadDouble();
                        ImportWinQIFHeight = reader.ReadDouble();

                        ImportedQIFTransWinWidth = reader.ReadDouble();
                        ImportedQIFTransWinHeight = reader.ReadDouble();

                        // Packed flags: each character position is one option, '1' means true and
                        // any other character means false. A string too short for a position gives
                        // that option its own default. For example, "10" gives calendar
                        // transactions true, calendar events false, and RemindDialog and
                        // AutocompleteInput true by default.
                        DocumentString01 = reader.ReadString();
                        // The character comparison is against the single character '1' produced by
                        // Convert.ToChar, so values such as 'Y' or 'T' also read as false.
                        if (DocumentString01.Length >= 1) { ShowTransactionsInCalendar = DocumentString01[0] == System.Convert.ToChar("1") ? true : false; } else { ShowTransactionsInCalendar = true; }
                        if (DocumentString01.Length >= 2) { ShowEventsInCalendar = DocumentString01[1] == System.Convert.ToChar("1") ? true : false; } else { ShowEventsInCalendar = true; }
                        if (DocumentString01.Length >= 3) { RemindDialog = DocumentString01[2] == System.Convert.ToChar("1") ? true : false; } else { RemindDialog = true; }
                        if (DocumentString01.Length >= 4) { AutocompleteInput = DocumentString01[3] == System.Convert.ToChar("1") ? true : false; } else { AutocompleteInput = true; }
                        // System tray options. Password prompting defaults to true, while
                        // minimizing, starting and closing to the tray default to false when their
                        // characters are absent.
                        DocumentString02 = reader.ReadString();
                        if (DocumentString02.Length >= 1) { AskPWfromSystemTray = DocumentString02[0] == System.Convert.ToChar("1") ? true : false; } else { AskPWfromSystemTray = true; }
                        if (DocumentString02.Length >= 2) { MintoSystemTray = DocumentString02[1] == System.Convert.ToChar("1") ? true : false; } else { MintoSystemTray = false; }
                        if (DocumentString02.Length >= 3) { StartSystemTray = DocumentString02[2] == System.Convert.ToChar("1") ? true : false; } else { StartSystemTray = false; }
                        // Only the first character is used, for closing to the tray.
                        DocumentString03 = reader.ReadString();
                        if (DocumentString03.Length >= 1) { ClosingSystemTray = DocumentString03[0] == System.Convert.ToChar("1") ? true : false; } else { ClosingSystemTray = false; }
                        // Position 0 is a flag, but positions 1 and 2 store the decimal and
                        // thousand separator characters themselves rather than flags.
                        DocumentString04 = reader.ReadString();
                        if (DocumentString04.Length >= 1) { UseSystemSep = DocumentString04[0] == System.Convert.ToChar("1") ? true : false; } else { UseSystemSep = true; }
                        // Each separator is exactly one character long. A missing character falls
                        // back to ".".
                        if (DocumentString04.Length >= 2) { DecimalSep = DocumentString04[1].ToString(); } else { DecimalSep = "."; }
                        if (DocumentString04.Length >= 3) { ThousandSep = DocumentString04[2].ToString(); } else { ThousandSep = "."; }
                        // Position 3 is a flag, and position 4 is a digit choosing the calendar
                        // display mode.
                        if (DocumentString04.Length >= 4) { UseSystemDate = DocumentString04[3] == System.Convert.ToChar("1") ? true : false; } else { UseSystemDate = true; }
                        // Only '0', '1' and '2' map to display modes. Any other character, or a
                        // string shorter than five, gives mode 0.
                        if (DocumentString04.Length >= 5)
                        {
                            if (DocumentString04[4] == '0') { DisplayedCalendarItems = 0; }
                            else if (DocumentString04[4] == '1') { DisplayedCalendarItems = 1; }
                            else if (DocumentString04[4] == '2') { DisplayedCalendarItems = 2; }
                            else { DisplayedCalendarItems = 0; }
                        }
                        else { DisplayedCalendarItems = 0; }
                        // Statistics view options. Subcategories and transactions default to
                        // shown, while empty categories and the transfer category default to
                        // hidden.
                        DocumentString05 = reader.ReadString();
                        if (DocumentString05.Length >= 1) { ShowSubcategoriesinStatView = DocumentString05[0] == System.Convert.ToChar("1") ? true : false; } else { ShowSubcategoriesinStatView = true; }
                        if (DocumentString05.Length >= 2) { ShowEmptycategoriesinStatView = DocumentString05[1] == System.Convert.ToChar("1") ? true : false; } else { ShowEmptycategoriesinStatView = false; }
                        if (DocumentString05.Length >= 3) { ShowTransferCatinStatView = DocumentString05[2] == System.Convert.ToChar("1") ? true : false; } else { ShowTransferCatinStatView = false; }
                        if (DocumentString05.Length >= 4) { ShowTransactionsinStatView = DocumentString05[3] == System.Convert.ToChar("1") ? true : false; } else { ShowTransactionsinStatView = true; }
                        // DocumentString06 and DocumentString07 are copied as whole strings into
                        // RemovedAll and RemovedPrice.
                        DocumentString06 = reader.ReadString();
                        RemovedAll = DocumentString06;
                        DocumentString07 = reader.ReadString();
                        RemovedPrice = DocumentString07;
                        // The last three strings are stored as read, with no further decoding in
                        // this method.
                        DocumentString08 = reader.ReadString();
                        DocumentString09 = reader.ReadString();
                        DocumentString10 = reader.ReadString();
                        // Ten Int32 values and then ten decimals close the file. A file that ends
                        // partway through them leaves the remaining fields unchanged because of
                        // the catch below.
                        DocumentInt01 = reader.ReadInt32();
                        DocumentInt02 = reader.ReadInt32();
                        DocumentInt03 = reader.ReadInt32();
                        DocumentInt04 = reader.ReadInt32();
                        DocumentInt05 = reader.ReadInt32();
                        DocumentInt06 = reader.ReadInt32();
                        DocumentInt07 = reader.ReadInt32();
                        DocumentInt08 = reader.ReadInt32();
                        DocumentInt09 = reader.ReadInt32();
                        DocumentInt10 = reader.ReadInt32();
                        // Each ReadDecimal consumes 16 bytes, so these ten values take 160 bytes
                        // after the integers.
                        DocumentDecimal01 = reader.ReadDecimal();
                        DocumentDecimal02 = reader.ReadDecimal();
                        DocumentDecimal03 = reader.ReadDecimal();
                        DocumentDecimal04 = reader.ReadDecimal();
                        DocumentDecimal05 = reader.ReadDecimal();
                        DocumentDecimal06 = reader.ReadDecimal();
                        DocumentDecimal07 = reader.ReadDecimal();
                        DocumentDecimal08 = reader.ReadDecimal();
                        DocumentDecimal09 = reader.ReadDecimal();
                        DocumentDecimal10 = reader.ReadDecimal();
                    }
                    catch (EndOfStreamException)
                    {
                    }
                }
            }
        }
    }
}
