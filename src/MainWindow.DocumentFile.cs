using System;
using System.IO;
using System.Windows;

namespace obbevan {
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// Reads a document in the 2.0.0 layout into the collections already in memory. Every list
        /// is appended to, so the caller has to empty them first. Each section is a run of records
        /// closed by a sentinel record, matching what SaveTransactions writes. A read or format
        /// error increments needBackup. A file that ends early is kept with whatever was read
        /// before the end.
        /// </summary>
        public void LoadTrans_Program200_File200(string fileName) {
            
            // The backup save further down goes through SaveTransactions, which can clear
            // NeedDocumentSave. A save request left by the reminder dialog is remembered here and
            // put back at the end.
            bool messRestart=false;
            try
            {
            using (System.IO.BinaryReader binRead = new System.IO.BinaryReader(System.IO.File.Open(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)))
            {
            try
            {
                SavedFileProgramVersionNumber = binRead.ReadString();
                // The password header uses DePW with true, and every other field uses false. EnPW
                // in SaveTransactions must use the same flag for each field.
                docPW = DePW(binRead.ReadString(),true);
                //---------------------------------
                do
                {
                    // The do/while adds the record before testing it, so the sentinel always lands
                    // in the list and the next line removes it. A file without the sentinel reads
                    // on into the following sections until an error or the end of the stream.
                    Currencies.Add(new Currency(binRead.ReadByte(), DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false),
                    binRead.ReadByte(), binRead.ReadByte(), binRead.ReadByte()));
                } while (Currencies[Currencies.Count - 1].Number != 255);
                Currencies.RemoveAt(Currencies.Count - 1);
                //---------------------------------------
                do
                {
                    ERates.Add(new ExchangeRate(DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false), binRead.ReadDecimal()));
                } while (ERates[ERates.Count - 1].Exchange_Rate != -255);
                ERates.RemoveAt(ERates.Count - 1);
                //--------------------------------------------------
                do
                {
                    // Dates are stored as year, month and day integers. Values outside the
                    // calendar make the DateTime constructor throw, and the general catch then
                    // counts that as a failed load.
                    Accounts.Add(new Account(binRead.ReadByte(), DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false), binRead.ReadDecimal(), new DateTime(binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadInt32())));
                } while (Accounts[Accounts.Count - 1].Number != 255);
                Accounts.RemoveAt(Accounts.Count - 1);
                //-----------------------------------------
                do
                {
                    Limits.Add(new Limit(binRead.ReadInt32(),binRead.ReadDecimal(),binRead.ReadByte()));
                } while (Limits[Limits.Count - 1].CatNumber != -255);
                Limits.RemoveAt(Limits.Count - 1);
                //---------------------------------------------
                do
                {
                    // The field order must match the transaction block in SaveTransactions
                    // exactly. Every string goes through DePW except the thirteenth argument,
                    // StrforBool, which is stored unencoded.
                    Transactions.Add(new Transact(binRead.ReadByte(), DePW(binRead.ReadString(), false),
                        binRead.ReadDecimal(), new DateTime(binRead.ReadInt32(), binRead.ReadInt32(),
                            binRead.ReadInt32()), DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false),
                        DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false), binRead.ReadInt32(), binRead.ReadBoolean(),
                        DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false), binRead.ReadString(),
                        DePW(binRead.ReadString(), false),
                        DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false)));
                } while (Transactions[Transactions.Count - 1].IE != 255);
                Transactions.RemoveAt(Transactions.Count - 1);
                //------------------------------------------------
                do
                {
                    TransCategories.Add(new TransCat(binRead.ReadByte(), binRead.ReadInt32(), binRead.ReadInt32(), DePW(binRead.ReadString(), false)));
                } while (TransCategories[TransCategories.Count - 1].CategoryType != 255);
                TransCategories.RemoveAt(TransCategories.Count - 1);
                //---------------------------------
                do
                {
                    Recurrences.Add(new Recurrence(binRead.ReadInt32(), new DateTime(binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadInt32()),
                        new DateTime(binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadInt32()), binRead.ReadInt32(),
                        binRead.ReadInt32(), binRead.ReadByte(), binRead.ReadByte(), binRead.ReadBoolean(), binRead.ReadBoolean(),
                        binRead.ReadBoolean(), binRead.ReadBoolean(), binRead.ReadBoolean(), binRead.ReadBoolean(),
                        binRead.ReadBoolean(),
                        binRead.ReadByte(), binRead.ReadByte(), binRead.ReadByte(),
                        new Transact(binRead.ReadByte(), DePW(binRead.ReadString(), false), binRead.ReadDecimal(),
                        new DateTime(binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadInt32()),
                        DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false),
                        binRead.ReadInt32(), binRead.ReadBoolean(), DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false), binRead.ReadString(),
                        DePW(binRead.ReadString(), false),
                        DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false))));
                } while (Recurrences[Recurrences.Count - 1].No != -255);
                Recurrences.RemoveAt(Recurrences.Count - 1);
                foreach (var recur in Recurrences)
                {
                    // The file holds no transactions with a nonzero RTransNo, so they are
                    // recreated here. This has to run after the Transactions section has been
                    // read.
                    AddRecurrenceToTrans(recur.No);
                }
                //-----------------------------------------------
                do
                {
                    // Events are stored to the minute. Seconds are always loaded as 0, and the
                    // five integers are year, month, day, hour and minute, in the order they are
                    // written.
                    Events.Add(new Event(DePW(binRead.ReadString(), false),
                        new DateTime(binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadInt32(), 0),
                        DePW(binRead.ReadString(), false),binRead.ReadByte(),
                        DePW(binRead.ReadString(), false), DePW(binRead.ReadString(), false)));
                } while (Events[Events.Count - 1].Priority != 255);
                Events.RemoveAt(Events.Count - 1);
                //---------------------------------------------------
                do
                {
                    // Event categories have no numeric field, so the literal "|   |" ends the
                    // section. A category with exactly that name would end the list early.
                    EventCategories.Add(DePW(binRead.ReadString(), false));
                } while (EventCategories[EventCategories.Count - 1] != "|   |");
                EventCategories.RemoveAt(EventCategories.Count - 1);
                //---------------------------------
                OptDefCurrency = binRead.ReadInt32();
                ReservedDocumentBoolParam1 = binRead.ReadBoolean();
                ReservedDocumentBoolParam2 = binRead.ReadBoolean();
                ReservedDocumentBoolParam3 = binRead.ReadBoolean();
                ReservedDocumentBoolParam4 = binRead.ReadBoolean();
                ReservedDocumentBoolParam5 = binRead.ReadBoolean();
                ReservedDocumentIntParam1 = binRead.ReadInt32();
                ReservedDocumentIntParam2 = binRead.ReadInt32();
                ReservedDocumentIntParam3 = binRead.ReadInt32();
                ReservedDocumentIntParam4 = binRead.ReadInt32();
                ReservedDocumentIntParam5 = binRead.ReadInt32();
            }
            catch (EndOfStreamException) { }
            catch (Exception)
            {
                    // Any error other than reaching the end of the stream marks the load as
                    // failed. Data read up to that point stays in the lists.
                    needBackup++;
            }
            }}catch{ needBackup++; }

            //--
            if (needBackup == 0)
            {
                if (RemindDialog && !saveload)
                {
                    bool dueReminder = false;
                    foreach (Transact tr in Transactions)
                    {
                        if (tr.Remind)
                        {
                            // Past-due reminders give a negative day count and always qualify. For
                            // example, a date 3 days ahead with RemindDays 5 gives 3 <= 5, so it
                            // is due.
                            if((tr.Date - System.DateTime.Today).TotalDays <= RemindDays)
                            {
                                dueReminder = true;
                                break;
                            }
                        }
                    }
                    if (dueReminder)
                    {
                        // Cleared so that only changes made inside the reminder dialog trigger the
                        // undo entry and the regeneration below.
                        IsTransChange = false;
                        
                        SaveAllDataToTemp();

                        ReminderDialogC wd = new ReminderDialogC();
                        double i = 0;
                        if (winSizes.TryGetValue(wd.WinName + "W", out i))
                        {
                            wd.Width = i;
                        }
                        if (winSizes.TryGetValue(wd.WinName + "H", out i))
                        {
                            wd.Height = i;
                        }
                        wd.Owner = this;
                        wd.ShowDialog();
                        if (NeedDocumentSave)
                        {
                            messRestart = true;
                        }

                        if (IsTransChange)
                        {
                            ChangeType = "Remove reminder";

                            SaveAllDataToUndo();

                            btnGenerateCal.IsEnabled = true;
                            btnGenerateCal.Visibility = Visibility.Visible;
                            btnGenerateCal_Click(this, null);
                            btnGenerate.IsEnabled = true;
                            btnGenerate.Visibility = Visibility.Visible;
                            btnGenerateRep.IsEnabled = true;
                            btnGenerateRep.Visibility = Visibility.Visible;
                        }
                    }
                }
                if (!isPortableMode)
                {
                    // After a good load, a copy is written in the current layout to the Backup
                    // folder, named after the document with lastLoadedBackupExtension. The target
                    // is not documentFileName, so a failed backup write shows no message.
                    SaveTransactions(Environment.GetFolderPath(Environment.SpecialFolder.Personal) +"\\"+ programFolderName + "\\Backup\\" + RemovePath(RemoveExtension(documentFileName) + "." + lastLoadedBackupExtension));
                }
                else
                {
                    SaveTransactions(RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Backup\\" + RemovePath(RemoveExtension(documentFileName) + "." + lastLoadedBackupExtension));
                }
                if (messRestart)
                {
                    // Restores the save request that the backup write may have cleared.
                    NeedDocumentSave = true;
                }
            }
            //--
            SortingCategories();
            SortingEventCategories();
            SortingAccounts();
        }
        
        /// <summary>
        /// Reads the 1.2.0 layout. There are no encoded strings apart from the password header, and
        /// there is no event section. Transaction fields added in 2.0.0 get false and empty
        /// strings.
        /// </summary>
        public void LoadTrans_Program200_File120(string fileName) {
            
            try
            {
            using (System.IO.BinaryReader binRead = new System.IO.BinaryReader(System.IO.File.Open(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)))
            {
            try
            {
                SavedFileProgramVersionNumber = binRead.ReadString();
                docPW = DePW(binRead.ReadString(),true);
                //---------------------------------
                do
                {
                    Currencies.Add(new Currency(binRead.ReadByte(), binRead.ReadString(), binRead.ReadString(),
                        binRead.ReadByte(), binRead.ReadByte(), binRead.ReadByte()));
                } while (Currencies[Currencies.Count - 1].Number != 255);
                Currencies.RemoveAt(Currencies.Count - 1);
                //---------------------------------------
                do
                {
                    ERates.Add(new ExchangeRate(binRead.ReadString(), binRead.ReadString(), binRead.ReadDecimal()));
                } while (ERates[ERates.Count - 1].Exchange_Rate != -255);
                ERates.RemoveAt(ERates.Count - 1);
                //--------------------------------------------------
                do
                {
                    Accounts.Add(new Account(binRead.ReadByte(), binRead.ReadString(), binRead.ReadString(), binRead.ReadString(), binRead.ReadDecimal(), new DateTime(binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadInt32())));
                } while (Accounts[Accounts.Count - 1].Number != 255);
                Accounts.RemoveAt(Accounts.Count - 1);
                //-----------------------------------------
                do
                {
                    Limits.Add(new Limit(binRead.ReadInt32(),binRead.ReadDecimal(),binRead.ReadByte()));
                } while (Limits[Limits.Count - 1].CatNumber != -255);
                Limits.RemoveAt(Limits.Count - 1);
                //---------------------------------------------
                do
                {
                    // The 1.2.0 record ends at the RTransNo integer, so Remind is false and the
                    // remaining text fields are empty.
                    Transactions.Add(new Transact(binRead.ReadByte(), binRead.ReadString(),
                        binRead.ReadDecimal(), new DateTime(binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadInt32()),
                        binRead.ReadString(), binRead.ReadString(), binRead.ReadString(), binRead.ReadString(), binRead.ReadInt32(),false,"","","","","",""));
                } while (Transactions[Transactions.Count - 1].IE != 255);
                Transactions.RemoveAt(Transactions.Count - 1);
                //------------------------------------------------
                do
                {
                    TransCategories.Add(new TransCat(binRead.ReadByte(), binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadString()));
                } while (TransCategories[TransCategories.Count - 1].CategoryType != 255);
                TransCategories.RemoveAt(TransCategories.Count - 1);
                //---------------------------------
                do
                {
                    Recurrences.Add(new Recurrence(binRead.ReadInt32(), new DateTime(binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadInt32()),
                        new DateTime(binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadInt32()), binRead.ReadInt32(),binRead.ReadInt32(),
                        binRead.ReadByte(), binRead.ReadByte(), binRead.ReadBoolean(), binRead.ReadBoolean(), binRead.ReadBoolean(), binRead.ReadBoolean(), binRead.ReadBoolean(), binRead.ReadBoolean(), binRead.ReadBoolean(),
                        binRead.ReadByte(), binRead.ReadByte(), binRead.ReadByte(),
                        new Transact(binRead.ReadByte(), binRead.ReadString(), binRead.ReadDecimal(),
                        new DateTime(binRead.ReadInt32(), binRead.ReadInt32(), binRead.ReadInt32()), binRead.ReadString(),binRead.ReadString(), binRead.ReadString(), binRead.ReadString(),
                        binRead.ReadInt32(), false,"","","","","","")));
                } while (Recurrences[Recurrences.Count - 1].No != -255);
                Recurrences.RemoveAt(Recurrences.Count - 1);
                foreach (var recur in Recurrences)
                {
                    AddRecurrenceToTrans(recur.No);
                }
                //---------------------------------
                OptDefCurrency = binRead.ReadInt32();
                ReservedDocumentBoolParam1 = binRead.ReadBoolean();
                ReservedDocumentBoolParam2 = binRead.ReadBoolean();
                ReservedDocumentBoolParam3 = binRead.ReadBoolean();
                ReservedDocumentBoolParam4 = binRead.ReadBoolean();
                ReservedDocumentBoolParam5 = binRead.ReadBoolean();
                ReservedDocumentIntParam1 = binRead.ReadInt32();
                ReservedDocumentIntParam2 = binRead.ReadInt32();
                ReservedDocumentIntParam3 = binRead.ReadInt32();
                ReservedDocumentIntParam4 = binRead.ReadInt32();
                ReservedDocumentIntParam5 = binRead.ReadInt32();
            }
            catch (EndOfStreamException) { }
            catch (Exception)
            {
                    needBackup++;
            }
            }}catch{ needBackup++; }

            //--
            if (needBackup == 0)
            {
                // 1.2.0 files carry no event categories, so the default set is filled in. The
                // backup below then stores the data in the 2.0.0 layout.
                FillPredefinedEventCategories();

                if (!isPortableMode)
                {
                    SaveTransactions(Environment.GetFolderPath(Environment.SpecialFolder.Personal) +"\\"+ programFolderName + "\\Backup\\" + RemovePath(RemoveExtension(documentFileName) + "." + lastLoadedBackupExtension));
                }
                else
                {
                    SaveTransactions(RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Backup\\" + RemovePath(RemoveExtension(documentFileName) + "." + lastLoadedBackupExtension));
                }
            }
            //--
            SortingCategories();
            SortingEventCategories();
            SortingAccounts();
        }
        
        /// <summary>
        /// Three categories are added, then sorted.
        /// </summary>
        public void FillPredefinedEventCategories() {
            
            // Replaces any existing event categories. Each default uses its English name unless
            // Lang supplies a translation for the key.
            EventCategories.Clear();
            string value="Cultural";
            string lval="";
            if (Lang.TryGetValue("12000", out lval))
            {
                value = lval;
            }
            EventCategories.Add(value);
            value = "Leisure";
            lval = "";
            if (Lang.TryGetValue("12001", out lval))
            {
                value = lval;
            }
            EventCategories.Add(value);
            value = "Personal";
            lval = "";
            if (Lang.TryGetValue("12002", out lval))
            {
                value = lval;
            }
            EventCategories.Add(value);
            SortingEventCategories();
        }
        
        /// <summary>
        /// Opens documentFileName. Document data is cleared first because the readers only append.
        /// The password prompt runs before any file access, and CanLoadDocument records the
        /// outcome.
        /// </summary>
        public void LoadTransactions(string programVersion, string fileVersion) {
            
            //FILE LOAD METHOD
            ClearDocumentData();
            if (!System.IO.File.Exists(documentFileName))
            {
                CanLoadDocument = false;
            }
            // During saveload the password is cleared, so no prompt appears.
            if (saveload)
            {
                docPW = "";
            }
            //--
            if (docPW != "")
            {
                IsPasswordOK = true;
                PasswordC wd = new PasswordC();
                wd.tboxDoc.Text = RemovePath(documentFileName);
                wd.Owner = this;
                wd.ShowDialog();
            }
            //--
            if (System.IO.File.Exists(documentFileName))
            {
                if (CanOpenWithoutPassword || docPW == "" || (docPW != "" && IsPasswordOK))
                {
                    needBackup = 0;
                    // Only these two version pairs are read. The layout comes from fileVersion,
                    // not from the version string stored in the file.
                    if (programVersion == "2.0.0" && fileVersion == "1.2.0")
                    {
                        // The untouched 1.2.0 file is kept beside the document with the ".v1"
                        // extension, overwriting any earlier copy, before it is read. A failed
                        // copy does not stop the load.
                        try
                        {
                            //CREATE 1.2.X VERSION BACKUP
                            System.IO.File.Copy(documentFileName, RemoveExtension(documentFileName) + ".v1", true);
                        }
                        catch
                        {
                        }

                        LoadTrans_Program200_File120(documentFileName);
                    }
                    else if (programVersion == "2.0.0" && fileVersion == "2.0.0")
                    {
                        LoadTrans_Program200_File200(documentFileName);
                    }

                    //--------------
                    if (needBackup == 1)
                    {
                        // needBackup is compared with exactly 1 here, and the message falls back
                        // to English text when Lang lacks a key.
                        string backupText = "Error during loading of data from";
                        string backupText1 = "file. Please try to load backup file.";
                        string backupText2 = "Warning";
                        string lval = "";
                        string lval1 = "";
                        string lval2 = "";
                        if (Lang.TryGetValue("0504", out lval))
                        {
                            backupText = lval;
                        }
                        if (Lang.TryGetValue("0505", out lval1))
                        {
                            backupText1 = lval1;
                        }
                        if (Lang.TryGetValue("9800", out lval2))
                        {
                            backupText2 = lval2;
                        }
                        MessageBox.Show(backupText + " " + documentFileName + " " + backupText1, backupText2, MessageBoxButton.OK, MessageBoxImage.Warning);
                        CanLoadDocument = false;
                    }
                    //--
                    if (needBackup == 0)
                    {
                        CanLoadDocument = true;
                        AddDocToRecentList(documentFileName);
                        if (!saveload)
                        {
                            btnExportStat.IsEnabled = false;
                        }
                    }
                    // The calendar and monthly totals are rebuilt whether or not loading
                    // succeeded, so the view matches what is in memory.
                    pfCalendar.CreateCalendarGrid();
                    CreateMonthlyRunBalChart();
                    tblockMonthlyIBalance.Text = CurrencyToString(pfCalendar.monthlyIBalance);
                    tblockMonthlyIncome.Text = CurrencyToString(pfCalendar.monthlyIncome);
                    tblockMonthlyExpense.Text = CurrencyToString(pfCalendar.monthlyExpense);
                    tblockMonthlyBalance.Text = CurrencyToString(pfCalendar.monthlyBalance);
                    tblockMonthlyEBalance.Text = CurrencyToString(pfCalendar.monthlyEBalance);
                }
                else
                {
                    CanLoadDocument = false;
                }
            }
            else
            {
                CanLoadDocument = false;
            }
            LoadDocDataToControls();
            LoadToComboBoxReportTrends();
            cboxType.SelectedIndex = 0;
        }
        
        /// <summary>
        /// Writes every collection to fileName with BinaryWriter. Strings are length-prefixed,
        /// which ReadString in the loaders expects. File.Create truncates an existing file.
        /// </summary>
        public void SaveTransactions(string fileName) {
            
            // SAVE METHOD
            string catVS = "";
            string subSCatVS = "";
            string noteVS = "";
            string payeeVS = "";
            string spenderVS = "";
            string strforboolVS = "";
            string tag1VS = "";
            string tag2VS = "";
            string tag3VS = "";
            // Each collection gets a sentinel record appended so the file marks where every
            // section ends. The loaders read each section until they meet these values: Number
            // 255, Exchange_Rate -255, CatNumber -255, IE 255, CategoryType 255, No -255, Priority
            // 255. The sentinel transaction has RTransNo 0, so the filter below still writes it.
            Transactions.Add(new Transact(255, "", 0, DateTime.Today, "", "", "", "",0, false, "", "", "", "", "", ""));
            TransactionsT.Add(new TransactT(255, "", 0, DateTime.Today, "", "", "", 0));
            TransCategories.Add(new TransCat(255, 0, 0, ""));
            Currencies.Add(new Currency(255, "", "", 0, 0, 0));
            ERates.Add(new ExchangeRate("", "", -255));
            Accounts.Add(new Account(255, "", "", "", 0, DateTime.Today));
            Limits.Add(new Limit(-255,0,0));
            Recurrences.Add(new Recurrence(-255,DateTime.Today,DateTime.Today,0,0,0,0,false,false,false,false,false,false,false,0,0,0,
                new Transact(0, "", 0, DateTime.Today, "", "", "", "",0, false, "", "", "", "", "", "")));
            Events.Add(new Event("", DateTime.Today, "", 255,"",""));
            //---------------------------------
            bool saveFailed = false;
            try
            {
                using (System.IO.BinaryWriter binWrite = new System.IO.BinaryWriter(System.IO.File.Create(fileName)))
                {
                    binWrite.Write(ProgramVersionNumber);
                    binWrite.Write(EnPW(docPW,true));
                    //--------------------
                    foreach (var item in Currencies)
                    {
                        binWrite.Write(item.Number);
                        binWrite.Write(EnPW(item.Name,false));
                        binWrite.Write(EnPW(item.Code,false));
                        binWrite.Write(item.Dec);
                        binWrite.Write(item.Alignment);
                        binWrite.Write(item.Active);
                    }
                    //-------------------
                    foreach (var item in ERates)
                    {
                        binWrite.Write(EnPW(item.Currency1,false));
                        binWrite.Write(EnPW(item.Currency2, false));
                        binWrite.Write(item.Exchange_Rate);
                    }
                    //-----------------------------
                    foreach (var item in Accounts)
                    {
                        binWrite.Write(item.Number);
                        binWrite.Write(EnPW(item.Name, false));
                        binWrite.Write(EnPW(item.Currency, false));
                        binWrite.Write(EnPW(item.Note, false));
                        binWrite.Write(item.IBalance);
                        binWrite.Write(item.IDate.Year);
                        binWrite.Write(item.IDate.Month);
                        binWrite.Write(item.IDate.Day);
                    }
                    //------------------------------
                    foreach (var item in Limits)
                    {
                        binWrite.Write(item.CatNumber);
                        binWrite.Write(item.Lim);
                        binWrite.Write(item.Currency);
                    }
                    //-------------------------
                    foreach (var tr in Transactions)
                    {
                        // Only transactions with RTransNo 0 are stored. Any transaction with a
                        // nonzero RTransNo is dropped here, and the loaders rebuild transactions
                        // from each recurrence with AddRecurrenceToTrans after reading.
                        if (tr.RTransNo == 0)
                        {
                            catVS = subSCatVS = noteVS = payeeVS = spenderVS = strforboolVS = tag1VS = tag2VS = tag3VS = ""; // a null field is written empty
                            binWrite.Write(tr.IE);
                            binWrite.Write(EnPW(tr.Name, false));
                            binWrite.Write(tr.Price);
                            binWrite.Write(tr.Date.Year);
                            binWrite.Write(tr.Date.Month);
                            binWrite.Write(tr.Date.Day);
                            if (tr.Category != null)
                            {
                                catVS = tr.Category;
                            }
                            binWrite.Write(EnPW(catVS, false));
                            if (tr.SubCategory != null)
		                    {
                                subSCatVS = tr.SubCategory;
		                    }
                            binWrite.Write(EnPW(subSCatVS, false));
                            binWrite.Write(EnPW(tr.Account, false));
                            if (tr.Note != null)
		                    {
                                noteVS = tr.Note;
		                    }
                            binWrite.Write(EnPW(noteVS, false));
                            binWrite.Write(tr.RTransNo);
                            binWrite.Write(Convert.ToBoolean(tr.Remind));
                            if (tr.Payee != null)
		                    {
                                payeeVS = tr.Payee;
		                    }
                            binWrite.Write(EnPW(payeeVS, false));
                            if (tr.Spender != null)
		                    {
                                spenderVS = tr.Spender;
		                    }
                            binWrite.Write(EnPW(spenderVS, false));
                            if (tr.StrforBool != null)
		                    {
                                strforboolVS = tr.StrforBool;
		                    }
                            // StrforBool is the one text field written without EnPW. Both loaders
                            // read it with a plain ReadString, so the two sides must change
                            // together.
                            binWrite.Write(strforboolVS);
                            if (tr.Tag1 != null)
		                    {
                                tag1VS = tr.Tag1;
		                    }
                            binWrite.Write(EnPW(tag1VS, false));
                            if (tr.Tag2 != null)
		                    {
                                tag2VS = tr.Tag2;
		                    }
                            binWrite.Write(EnPW(tag2VS, false));
                            if (tr.Tag3 != null)
		                    {
                                tag3VS = tr.Tag3;
		                    }
                            binWrite.Write(EnPW(tag3VS, false));
                        }
                    }
                    //-----------------------------------
                    foreach (var item in TransCategories)
                    {
                        binWrite.Write(item.CategoryType);
                        binWrite.Write(item.Number);
                        binWrite.Write(item.Parent);
                        binWrite.Write(EnPW(item.Name, false));
                    }
                    //-----------------------------------
                    foreach (var item in Recurrences)
                    {
                        catVS = subSCatVS = noteVS = payeeVS = spenderVS = strforboolVS = tag1VS = tag2VS = tag3VS = ""; // a null field is written empty
                        binWrite.Write(item.No);
                        binWrite.Write(item.SDate.Year);
                        binWrite.Write(item.SDate.Month);
                        binWrite.Write(item.SDate.Day);
                        binWrite.Write(item.EDate.Year);
                        binWrite.Write(item.EDate.Month);
                        binWrite.Write(item.EDate.Day);
                        binWrite.Write(item.AllOccurrences);
                        binWrite.Write(item.Occurrences);
                        binWrite.Write(item.RPattern);
                        binWrite.Write(item.TPattern);
                        binWrite.Write(item.H);
                        binWrite.Write(item.K);
                        binWrite.Write(item.Szer);
                        binWrite.Write(item.C);
                        binWrite.Write(item.P);
                        binWrite.Write(item.Szom);
                        binWrite.Write(item.V);
                        binWrite.Write(item.No2);
                        binWrite.Write(item.Day);
                        binWrite.Write(item.Month);
                        //-------------
                        binWrite.Write(item.BTrans.IE);
                        binWrite.Write(EnPW(item.BTrans.Name, false));
                        binWrite.Write(item.BTrans.Price);
                        // The base transaction of a recurrence is saved with today's date rather
                        // than its own Date, so that date does not survive a save and reload.
                        binWrite.Write(DateTime.Today.Year);
                        binWrite.Write(DateTime.Today.Month);
                        binWrite.Write(DateTime.Today.Day);
                        if (item.BTrans.Category != null)
                        {
                            catVS = item.BTrans.Category;
                        }
                        binWrite.Write(EnPW(catVS, false));
                        if (item.BTrans.SubCategory != null)
		                {
                            subSCatVS = item.BTrans.SubCategory;
		                }
                        binWrite.Write(EnPW(subSCatVS, false));
                        binWrite.Write(EnPW(item.BTrans.Account, false));
                        if (item.BTrans.Note != null)
		                {
                            noteVS = item.BTrans.Note;
		                }
                        binWrite.Write(EnPW(noteVS, false));
                        binWrite.Write(item.BTrans.RTransNo);
                        binWrite.Write(Convert.ToBoolean(item.BTrans.Remind));
                        if (item.BTrans.Payee != null)
		                {
                            payeeVS = item.BTrans.Payee;
		                }
                        binWrite.Write(EnPW(payeeVS, false));
                        if (item.BTrans.Spender != null)
		                {
                            spenderVS = item.BTrans.Spender;
		                }
                        binWrite.Write(EnPW(spenderVS, false));
                        if (item.BTrans.StrforBool != null)
		                {
                            strforboolVS = item.BTrans.StrforBool;
		                }
                        binWrite.Write(strforboolVS);
                        if (item.BTrans.Tag1 != null)
		                {
                            tag1VS = item.BTrans.Tag1;
		                }
                        binWrite.Write(EnPW(tag1VS, false));
                        if (item.BTrans.Tag2 != null)
		                {
                            tag2VS = item.BTrans.Tag2;
		                }
                        binWrite.Write(EnPW(tag2VS, false));
                        if (item.BTrans.Tag3 != null)
		                {
                            tag3VS = item.BTrans.Tag3;
		                }
                        binWrite.Write(EnPW(tag3VS, false));
                    }
                    //-----------------------------------
                    foreach (var item in Events)
                    {
                        binWrite.Write(EnPW(item.Subject, false));
                        binWrite.Write(item.Date_Time.Year);
                        binWrite.Write(item.Date_Time.Month);
                        binWrite.Write(item.Date_Time.Day);
                        binWrite.Write(item.Date_Time.Hour);
                        binWrite.Write(item.Date_Time.Minute);
                        binWrite.Write(EnPW(item.Category, false));
                        binWrite.Write(item.Priority);
                        binWrite.Write(EnPW(item.Note, false));
                        binWrite.Write(EnPW(item.Where,false));
                    }
                    //-----------------------------------
                    foreach (var item in EventCategories)
                    {
                        binWrite.Write(EnPW(item,false));
                    }
                    // This terminator closes the event category section.
                    // LoadTrans_Program200_File200 compares the decoded value against the same
                    // literal.
                    binWrite.Write(EnPW("|   |",false));
                    //--------------------------
                    binWrite.Write(OptDefCurrency);
                    // These two values fill the slots that LoadTrans_Program200_File200 reads into
                    // ReservedDocumentBoolParam1 and ReservedDocumentBoolParam2.
                    binWrite.Write(ShowTransactionsInCalendar);
                    binWrite.Write(ShowEventsInCalendar);

                    binWrite.Write(ReservedDocumentBoolParam3);
                    binWrite.Write(ReservedDocumentBoolParam4);
                    binWrite.Write(ReservedDocumentBoolParam5);

                    // The three selected indexes fill the slots read back into
                    // ReservedDocumentIntParam1 to 3. A combo box with no selection writes -1.
                    binWrite.Write(cboxAcc.SelectedIndex);
                    binWrite.Write(cboxAcc1.SelectedIndex);
                    binWrite.Write(cboxAcc2.SelectedIndex);
                    binWrite.Write(ReservedDocumentIntParam4);
                    binWrite.Write(ReservedDocumentIntParam5);

                    // Backup writes flagged by SaveTransactionsfromSaveBackups leave the
                    // pending-save state untouched.
                    if (!SaveTransactionsfromSaveBackups)
                    {
                        NeedDocumentSave = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed write of the document itself is reported and leaves it unsaved; backup
                // writes fail silently.
                if (fileName == documentFileName) { saveFailed = true; MessageBox.Show(ex.Message); }
            }
            if (!saveFailed) needUpdate = false;
            // These removals sit outside the try, so they run even when the write throws. That
            // keeps the in-memory lists from gaining a sentinel on every save. This list must
            // match the Add calls above one for one, TransactionsT included, even though nothing
            // of TransactionsT is written.
            Transactions.RemoveAt(Transactions.Count - 1);
            TransactionsT.RemoveAt(TransactionsT.Count - 1);
            TransCategories.RemoveAt(TransCategories.Count - 1);
            Currencies.RemoveAt(Currencies.Count - 1);
            ERates.RemoveAt(ERates.Count - 1);
            Accounts.RemoveAt(Accounts.Count - 1);
            Limits.RemoveAt(Limits.Count - 1);
            Recurrences.RemoveAt(Recurrences.Count - 1);
            Events.RemoveAt(Events.Count - 1);
        }
        
        /// <summary>
        /// Restores window geometry and the document path, either from WinSettings or from the
        /// portable startup file.
        /// </summary>
        public void LoadActualProgramLayout() {
            
            if (!isPortableMode)
            {
                WinSettings win = new WinSettings();
                this.Height = win.WinHeight;
                this.Width = win.WinWidth;
                this.Top = win.WinTop;
                this.Left = win.WinLeft;
                this.WindowState = win.WinState;
                documentFileName = win.ProgramDocFile;

                // With no stored document the sample file is opened, in a maximized window.
                if (documentFileName == "")
                {
                    if (!isPortableMode)
                    {
                        documentFileName = sampleFileName;
                    }
                    this.WindowState = WindowState.Maximized;
                }
            }
            //-------
            if (isPortableMode)
            {
                if (!System.IO.File.Exists(startSetupFileName))
                {
                    this.WindowState = WindowState.Maximized;
                }
                else
                {
                    try
                    {
                        System.IO.BinaryReader binRead = new System.IO.BinaryReader(System.IO.File.Open(startSetupFileName, System.IO.FileMode.Open));
                        try
                        {
                            try
                            {
                                this.Height = binRead.ReadDouble();
                                this.Width = binRead.ReadDouble();
                                this.Top = binRead.ReadDouble();
                                this.Left = binRead.ReadDouble();
                                // The layout is four doubles (height, width, top, left), one byte
                                // where 1 means maximized, then the document path. It must match
                                // SaveActualProgramLayout field for field. A short file keeps
                                // whatever was applied before the end.
                                if (binRead.ReadByte() == 1)
                                {
                                    this.WindowState = WindowState.Maximized;
                                }
                                string documentPath = binRead.ReadString();
                                // Only the first character of the stored path is replaced, using
                                // the first character of the executable's location, so the
                                // document follows the portable drive. For example,
                                // "D:\Docs\home.ext" with the program run from E: becomes
                                // "E:\Docs\home.ext".
                                documentFileName = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + documentPath.Substring(1);
                            }
                            catch (EndOfStreamException) { }
                        }
                        finally
                        {
                            if (binRead != null) ((IDisposable)binRead).Dispose();
                        }
                    }
                    catch {}
                }
            }
            //------
            this.Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : this.Title = programNameInWindowTitle + regTextInWindowTitle;
        }
        
        /// <summary>
        /// Stores the window geometry and document path. The non-portable path returns before the
        /// portable file is touched.
        /// </summary>
        public void SaveActualProgramLayout() {
            
            if (!isPortableMode)
            {
                WinSettings win = new WinSettings();
                if (WindowState != WindowState.Minimized)
                {
                    win.WinHeight = this.Height;
                    win.WinWidth = this.Width;
                    win.WinTop = this.Top;
                    win.WinLeft = this.Left;
                    win.WinState = this.WindowState;
                }
                else
                {
                    // Geometry read while minimized is not usable, so the values saved before
                    // minimizing are stored instead.
                    win.WinHeight =thisHeightSave;
                    win.WinWidth = thisWidthSave;
                    win.WinTop = thisTopSave;
                    win.WinLeft = thisLeftSave;
                    win.WinState = thisWindowStateSave;
                }
                win.ProgramDocFile = documentFileName;
                win.Save();
                return;
            }
            //------
            try
            {
                using (System.IO.BinaryWriter binWrite = new System.IO.BinaryWriter(System.IO.File.Create(startSetupFileName))) 
                {
                    if (WindowState != WindowState.Minimized)
                    {
                        binWrite.Write(this.Height);
                        binWrite.Write(this.Width);
                        binWrite.Write(this.Top);
                        binWrite.Write(this.Left);
                        if (WindowState == WindowState.Maximized)
                        {
                            binWrite.Write(Convert.ToByte(1));
                        }
                        else
                        {
                            binWrite.Write(Convert.ToByte(0));
                        }
                    }
                    else
                    {
                        binWrite.Write(thisHeightSave);
                        binWrite.Write(thisWidthSave);
                        binWrite.Write(thisTopSave);
                        binWrite.Write(thisLeftSave);
                        // In portable mode a window closed while minimized is always recorded as
                        // maximized, using the size kept from before it was minimized.
                        binWrite.Write(Convert.ToByte(1));
                    }
                    binWrite.Write(documentFileName);
                }
            }
            catch {}
        }
        
        private void pfReports_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            
            pfReports.Chart1.Visibility = Visibility.Visible;
        }
        
        private void OnlyNew() {
            string fileNewCaption = "New document";
            string supFiles = "MoneyGuard documents";
            string lval = "";
            string lval2 = "";
            if (Lang.TryGetValue("0600", out lval))
            {
                fileNewCaption = lval;
            }
            if (Lang.TryGetValue("0601", out lval2))
            {
                supFiles = lval2;
            }
            // Configure save file dialog box
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            // The dialog starts in the program folder under Personal, or next to the executable in
            // portable mode.
            if (!isPortableMode)
            {
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +"\\"+ programFolderName;
            }
            else
            {
                dlg.InitialDirectory = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
            dlg.Title = fileNewCaption;
            dlg.DefaultExt = documentExtension;
            // The filter has the form "label (.ext)|*.ext", built from documentExtension.
            dlg.Filter = supFiles +" (." + documentExtension + ")|*." + documentExtension;

            // Show save file dialog box
            Nullable<bool> result = dlg.ShowDialog();
            // Process save file dialog box results
            if (result == true)
            {
                // Create new document
                documentFileName = dlg.FileName;
                this.Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : this.Title = programNameInWindowTitle + regTextInWindowTitle;
                ClearDocumentData();
                docPW = "";
                DelUndoRedo();
                LoadDefaultData();
                IsLoadDoc();
                tbCalendar_Click(this, null);
                pfCalendar.CreateCalendarGrid();
                CreateMonthlyRunBalChart();
                tblockMonthlyIBalance.Text = CurrencyToString(pfCalendar.monthlyIBalance);
                tblockMonthlyIncome.Text = CurrencyToString(pfCalendar.monthlyIncome);
                tblockMonthlyExpense.Text = CurrencyToString(pfCalendar.monthlyExpense);
                tblockMonthlyBalance.Text = CurrencyToString(pfCalendar.monthlyBalance);
                tblockMonthlyEBalance.Text = CurrencyToString(pfCalendar.monthlyEBalance);
                //---
            }
            else
            {
                // If the dialog is cancelled, no document is created and IsStartWinLoop is set
                // instead.
                IsStartWinLoop = true;
            }
        }
        
        private void OnlyLoad() {
            string fileOpenCaption = "Open document";
            string supFiles = "MoneyGuard documents";
            string lval = "";
            string lval2 = "";
            if (Lang.TryGetValue("0606", out lval))
            {
                fileOpenCaption = lval;
            }
            if (Lang.TryGetValue("0601", out lval2))
            {
                supFiles = lval2;
            }
            // Configure open file dialog box
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            if (!isPortableMode)
            {
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +"\\"+ programFolderName;
            }
            else
            {
                dialog.InitialDirectory = RemoveFileName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
            dialog.DefaultExt = documentExtension;
            dialog.Title = fileOpenCaption;
            dialog.Filter = supFiles +" (." + documentExtension + ")|*." + documentExtension;

            // Show open file dialog box
            Nullable<bool> result = dialog.ShowDialog();
            // Process open file dialog box results
            if (result == true)
            {
                // Open document
                documentFileName = dialog.FileName;
                this.Title = documentFileName != "" ? programNameInWindowTitle + " - " + documentFileName + regTextInWindowTitle : this.Title = programNameInWindowTitle + regTextInWindowTitle;
                DelUndoRedo();
                LoadTransactions();
                //---
            }
            else
            {
                IsStartWinLoop = true;
            }
        }
    }
}
