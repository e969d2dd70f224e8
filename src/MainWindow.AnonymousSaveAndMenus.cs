/*
 * Writes an anonymized copy of the open document to a binary file, and handles several menu
 * commands: saving the visible calendar, statistics or report panel as an image, and opening the
 * properties, options, import, export and calculator dialogs. SaveTransactionsA appends a marker
 * entry to the main collections and builds the _A collections from the originals, replacing names,
 * notes and amounts as the cbox flags select. It then renames categories, subcategories, accounts
 * and event categories throughout the copied transactions, recurrences and events, writes
 * everything in a fixed order and finally removes the markers. RightParent supports the
 * subcategory matching. Both import handlers clear IsTransChange, call SaveAllDataToTemp and show
 * a modal dialog; only when the flag is set afterwards do they record an undo step and regenerate
 * the calendar.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using System.Security.Cryptography;
using System.Printing; 
using System.Windows.Threading;
using Microsoft.Win32;

namespace obbevan
{
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Leaves the stored values of the live collections unchanged: every copy or rename creates
        /// new Transact, Recurrence, Event, Account, Limit or TransCat objects in the _A
        /// collections. The only change to the originals is the appended markers, which are taken
        /// off at the end. Currencies and exchange rates are not copied and are written from the
        /// live lists as they are.
        /// </summary>
        private void SaveTransactionsA(string fileName) 
        { // Save file   
            // Scratch lists used to rebuild Transactions_A, Recurrences_A and Events_A after each
            // rename pass; each pass clears them before filling them.
            ObservableCollection<Transact> Copy_Of_Transactions = new ObservableCollection<Transact>();
            ObservableCollection<Event> Copy_Of_Events = new ObservableCollection<Event>();
            ObservableCollection<Recurrence> Copy_Of_Recurrence = new ObservableCollection<Recurrence>();
            // Per-record holders for optional string fields. They are reset to empty before each
            // record, so a null field is written as an empty string instead of reaching
            // BinaryWriter.Write, which throws on a null string.
            string cat = "", subcat = "", notes="", payee = "", spender = "", strforbool = "", tag1 = "", tag2 = "", tag3 = "";

            // Append marker entries to every collection; they are removed again after saving.
             Transactions.Add(new Transact(255, "", 0, DateTime.Today, "", "", "", "", 0, false, "", "", "", "", "", ""));
             // Each marker is appended before the copies are made, so it is anonymized and written
             // like a real entry and ends up last in every list written below except the event
             // categories. TransactionsT also gets one even though this method does not write it.
             TransactionsT.Add(new TransactT(255, "", 0, DateTime.Today, "", "", "", 0));
             TransCategories.Add(new TransCat(255, 0, 0, ""));
             Currencies.Add(new Currency(255, "", "", 0,0,0));
             ERates.Add(new ExchangeRate("", "", -255));
             Accounts.Add(new Account(255, "", "", "", 0, DateTime.Today));
             Limits.Add(new Limit(-255,0,0));
             // The recurrence marker needs a non-null template transaction, because the copy loop
             // reads BTrans fields unconditionally.
             Recurrences.Add(new Recurrence(-255, DateTime.Today, DateTime.Today, 0, 0, 0, 0, false, false, false, false, false, false, false, 0, 0, 0, new Transact(0, "", 0, DateTime.Today, "", "", "", "", 0, false, "", "", "", "", "", "")));
             Events.Add(new Event("", DateTime.Today, "", 255, "", ""));  
                  
             
            // clear "_A" tables. 
            Transactions_A.Clear();
            // The _A collections outlive this call, so they are emptied first; otherwise a second
            // save would write the previous copies as well as the new ones.
            TransCategories_A.Clear();
            Recurrences_A.Clear();
            Accounts_A.Clear();
            Limits_A.Clear();
            Events_A.Clear();
            EventCategories_A.Clear();

            // _A is anonymized collection! Transactions_A, TransCategories_A, Recurrences_A, Accounts_A, Limits_A, Events_A, EventCategories_A     

            string noString = "";
            // counter supplies the numeric suffix of replacement text and restarts at 10000 for
            // each kind of record, so the first account and the first transaction can both carry
            // suffix 10000 (A10000 and T10000).
            int counter = 10000; decimal val1; string val2, val3;
            // Anonymize transactions.
            foreach (var item in Transactions) 
            { 
                // With description, amount and notes all ticked, the first transaction becomes
                // name T10000, amount 1 and note N10000, and the second becomes T10001 and N10001.
                // The counter advances in the notes statement, after the name has used it, so name
                // and note share a suffix.
                if (cboxTransDescription) noString = "T"+ counter; //if anonymize
                    else noString = item.Name; //if not 
                if (cboxTransAmount) val1 = 1; else val1 = item.Price;
                if (cboxTransNotes) val2 = "N"+ counter++; else val2 = item.Note;
                // Category, subcategory and account are copied unchanged here; they are renamed in
                // the later passes, once every copy exists.
                Transactions_A.Add(new Transact(item.IE, noString, val1, item.Date, item.Category, item.SubCategory, item.Account, val2, item.RTransNo, item.Remind, item.Payee, item.Spender, item.StrforBool, item.Tag1, item.Tag2, item.Tag3));                
                noString = "";
                val1 = 0; val2 = "";
            }
            // Anonymize recurrent transactions.
            counter = 10000;
            // Recurrences get the same replacement on their template transaction BTrans, with
            // prefix R; all scheduling fields are copied unchanged.
            foreach (var item in Recurrences)
            {
                if (cboxTransDescription) noString = "R"+ counter;
                else noString = item.BTrans.Name;
                if (cboxTransAmount) val1 = 1; else val1 = item.BTrans.Price;
                if (cboxTransNotes) val2 = "N" + counter++; else val2 = item.BTrans.Note;
                Recurrences_A.Add(new Recurrence(item.No, item.SDate, item.EDate, item.AllOccurrences, item.Occurrences, item.RPattern, item.TPattern, item.H, item.K, item.Szer, item.C, item.P, item.Szom, item.V, item.No2, item.Day, item.Month,  
                    new Transact(item.BTrans.IE, noString, val1, item.BTrans.Date, item.BTrans.Category, item.BTrans.SubCategory, item.BTrans.Account, val2, item.BTrans.RTransNo, item.BTrans.Remind, item.BTrans.Payee, item.BTrans.Spender, item.BTrans.StrforBool, item.BTrans.Tag1, item.BTrans.Tag2, item.BTrans.Tag3)
                ));
                noString = ""; val1 = 0; val2 = "";
            }

            // Anonymize events.
            counter = 10000;
            // Subject, place and note of one event share a suffix, e.g. E10000, W10000 and N10000
            // for the first event when all three boxes are ticked.
            foreach (var item in Events)
            {
                if (cboxEventSubject) noString = "E"+ counter; else noString = item.Subject;
                if (cboxEventWhere) val3 = "W"+ counter; else val3 = item.Where;
                if (cboxEventNotes) val2 = "N"+counter++; else val2 = item.Note;
                Events_A.Add(new Event(noString, item.Date_Time, item.Category, item.Priority, val2, val3));
                noString = ""; val3 = "";
            }

            // Anonymize only collection. Limits!
            foreach (var item in Limits) 
            {
                // Limits have no text to replace; only the amount becomes 1 when cboxLimitAmount
                // is ticked, while the category number and currency stay.
                if (cboxLimitAmount) val1 = 1; else val1 = item.Lim;
                Limits_A.Add(new Limit(item.CatNumber, val1, item.Currency));
                val1 = 0;
            }
            
            // Anonymize transaction categories.
            counter = 10000;
            // Subcategories must be handled before categories. RightParent compares a record's
            // Category with the parent's name in the unchanged TransCategories, which only matches
            // while Transactions_A and Recurrences_A still hold the original category names; after
            // the category pass they would hold C10000 and the like, and no subcategory would be
            // found.
            foreach (var item in TransCategories)
            {
                // Example: subcategory "Fuel" whose parent is category number 3 named "Car". A
                // transaction with SubCategory "Fuel" and Category "Car" gets SubCategory SC10000,
                // while one with SubCategory "Fuel" under another category is left for that
                // category's own subcategory pass.
                if (item.Parent!=0) // Subcategories
                {                     
                    // Cleared for every category, so each rebuild starts from an empty list.
                    Copy_Of_Transactions.Clear();
                    Copy_Of_Recurrence.Clear();
                    if (cboxCategoriesName) noString = "SC"+ counter++; else noString = item.Name;
                    // TransCategories_A receives all subcategories in this pass and top-level
                    // categories only in the next, so the file lists subcategories first.
                    TransCategories_A.Add(new TransCat(item.CategoryType, item.Number, item.Parent, noString));
                    // search in copy of transactions
                    foreach (Transact copy1 in Transactions_A)
                        if (copy1.SubCategory == item.Name && RightParent(item.Parent,copy1.Category)) Copy_Of_Transactions.Add(new Transact(copy1.IE, copy1.Name, copy1.Price, copy1.Date, copy1.Category, noString, copy1.Account, copy1.Note, copy1.RTransNo, copy1.Remind, copy1.Payee, copy1.Spender, copy1.StrforBool, copy1.Tag1, copy1.Tag2,copy1.Tag3));
                                else Copy_Of_Transactions.Add(copy1);
                    // A foreach over Transactions_A cannot modify it, so the rebuilt list replaces
                    // its content here; matched records are new objects and the rest are the same
                    // references.
                    Transactions_A.Clear();
                    foreach (Transact copy1 in Copy_Of_Transactions) Transactions_A.Add(copy1);
                    // if rights subcategory
                    foreach (Recurrence copy1 in Recurrences_A)
                        if (copy1.BTrans.SubCategory == item.Name && RightParent(item.Parent,copy1.BTrans.Category)) Copy_Of_Recurrence.Add(new Recurrence(copy1.No, copy1.SDate, copy1.EDate, copy1.AllOccurrences, copy1.Occurrences, copy1.RPattern, copy1.TPattern, copy1.H, copy1.K, copy1.Szer, copy1.C, copy1.P, copy1.Szom, copy1.V, copy1.No2, copy1.Day, copy1.Month,
                    new Transact(copy1.BTrans.IE, copy1.BTrans.Name, copy1.BTrans.Price, copy1.BTrans.Date, copy1.BTrans.Category, noString, copy1.BTrans.Account, copy1.BTrans.Note, copy1.BTrans.RTransNo, copy1.BTrans.Remind, copy1.BTrans.Payee, copy1.BTrans.Spender, copy1.BTrans.StrforBool, copy1.BTrans.Tag1, copy1.BTrans.Tag2, copy1.BTrans.Tag3)
                    ));
                    else Copy_Of_Recurrence.Add(copy1);
                    // Same replacement for the recurrences, after the loop over them has finished.
                    Recurrences_A.Clear();
                    foreach (Recurrence copy1 in Copy_Of_Recurrence) Recurrences_A.Add(copy1);
                    
                }
            }
            counter = 10000;
            // Second pass: top-level categories, those whose Parent is 0.
            foreach (var item in TransCategories)
            {
                // A category matches a record only when both the name and the income/expense kind
                // agree (IE equal to CategoryType), so an income and an expense category with the
                // same name are renamed separately, e.g. C10000 and C10001.
                if (item.Parent == 0) // Categories
                {
                    Copy_Of_Transactions.Clear();
                    Copy_Of_Recurrence.Clear();
                    // Top-level categories get prefix C with their own counter starting at 10000.
                    if (cboxCategoriesName) noString = "C"+ counter++; else noString = item.Name;
                    TransCategories_A.Add(new TransCat(item.CategoryType, item.Number, item.Parent, noString));
                    // rename matching categories in transactions
                    foreach (Transact copy1 in Transactions_A)
                        if (copy1.Category == item.Name && copy1.IE == item.CategoryType) Copy_Of_Transactions.Add(new Transact(copy1.IE, copy1.Name, copy1.Price, copy1.Date, noString, copy1.SubCategory, copy1.Account, copy1.Note, copy1.RTransNo, copy1.Remind, copy1.Payee, copy1.Spender, copy1.StrforBool, copy1.Tag1, copy1.Tag2, copy1.Tag3));
                        else if (copy1.SubCategory == item.Name && RightParent(item.Parent,copy1.Category)) Copy_Of_Transactions.Add(new Transact(copy1.IE, copy1.Name, copy1.Price, copy1.Date, copy1.Category, noString, copy1.Account, copy1.Note, copy1.RTransNo, copy1.Remind, copy1.Payee, copy1.Spender, copy1.StrforBool, copy1.Tag1, copy1.Tag2, copy1.Tag3));
                        else Copy_Of_Transactions.Add(copy1);
                    // Rebuilt transactions replace Transactions_A only after its enumeration has
                    // ended.
                    Transactions_A.Clear();
                    foreach (Transact copy1 in Copy_Of_Transactions) Transactions_A.Add(copy1);
                    // rename matching categories in recurrent transactions
                    foreach (Recurrence copy1 in Recurrences_A)
                        if (copy1.BTrans.Category == item.Name && copy1.BTrans.IE == item.CategoryType) Copy_Of_Recurrence.Add(new Recurrence(copy1.No, copy1.SDate, copy1.EDate, copy1.AllOccurrences, copy1.Occurrences, copy1.RPattern, copy1.TPattern, copy1.H, copy1.K, copy1.Szer, copy1.C, copy1.P, copy1.Szom, copy1.V, copy1.No2, copy1.Day, copy1.Month,
                                new Transact(copy1.BTrans.IE, copy1.BTrans.Name, copy1.BTrans.Price, copy1.BTrans.Date, noString, copy1.BTrans.SubCategory, copy1.BTrans.Account, copy1.BTrans.Note, copy1.BTrans.RTransNo, copy1.BTrans.Remind, copy1.BTrans.Payee, copy1.BTrans.Spender, copy1.BTrans.StrforBool, copy1.BTrans.Tag1, copy1.BTrans.Tag2, copy1.BTrans.Tag3)
                                ));
                        else if (copy1.BTrans.SubCategory == item.Name && RightParent(item.Parent,copy1.BTrans.Category)) Copy_Of_Recurrence.Add(new Recurrence(copy1.No, copy1.SDate, copy1.EDate, copy1.AllOccurrences, copy1.Occurrences, copy1.RPattern, copy1.TPattern, copy1.H, copy1.K, copy1.Szer, copy1.C, copy1.P, copy1.Szom, copy1.V, copy1.No2, copy1.Day, copy1.Month,
                                new Transact(copy1.BTrans.IE, copy1.BTrans.Name, copy1.BTrans.Price, copy1.BTrans.Date, copy1.BTrans.Category, noString, copy1.BTrans.Account, copy1.BTrans.Note, copy1.BTrans.RTransNo, copy1.BTrans.Remind, copy1.BTrans.Payee, copy1.BTrans.Spender, copy1.BTrans.StrforBool, copy1.BTrans.Tag1, copy1.BTrans.Tag2, copy1.BTrans.Tag3)
                                ));
                        else Copy_Of_Recurrence.Add(copy1);
                    // Same replacement for the recurrences.
                    Recurrences_A.Clear();
                    foreach (Recurrence copy1 in Copy_Of_Recurrence) Recurrences_A.Add(copy1);
                }
            }

            // Anonymize accounts. cboxAccountDescription, cboxAccountInitialBalance, cboxAccountNotes
            counter = 10000; val1 = 0;
            // Accounts are matched by name only. If account "Cash" becomes A10000, every copied
            // transaction and recurrence template whose Account is "Cash" is rewritten with
            // A10000.
            foreach (var item in Accounts)
            {
                Copy_Of_Transactions.Clear();
                if (cboxAccountDescription) noString = "A"+ counter; else noString = item.Name;
                // With cboxAccountInitialBalance ticked, every account's initial balance is
                // written as 1.
                if (cboxAccountInitialBalance) val1 = 1; else val1 = item.IBalance;
                if (cboxAccountNotes) val2 = "N" + counter++; else val2 = item.Note;
                Accounts_A.Add(new Account(item.Number, noString, item.Currency, val2, val1, item.IDate));
                // rename the account in transactions
                foreach (Transact copy1 in Transactions_A)
                    if (copy1.Account == item.Name) Copy_Of_Transactions.Add(new Transact(copy1.IE, copy1.Name, copy1.Price, copy1.Date, copy1.Category, copy1.SubCategory, noString, copy1.Note, copy1.RTransNo, copy1.Remind, copy1.Payee, copy1.Spender, copy1.StrforBool, copy1.Tag1, copy1.Tag2,copy1.Tag3));
                    else Copy_Of_Transactions.Add(copy1); // not anonymized.  
                Transactions_A.Clear();
                foreach (Transact copy1 in Copy_Of_Transactions) Transactions_A.Add(copy1);
                // rename the account in recurrent transactions
                Copy_Of_Recurrence.Clear();
                foreach (Recurrence copy1 in Recurrences_A)
                    if (copy1.BTrans.Account == item.Name) Copy_Of_Recurrence.Add(new Recurrence(copy1.No, copy1.SDate, copy1.EDate, copy1.AllOccurrences, copy1.Occurrences, copy1.RPattern, copy1.TPattern, copy1.H, copy1.K, copy1.Szer, copy1.C, copy1.P, copy1.Szom, copy1.V, copy1.No2, copy1.Day, copy1.Month,
                            new Transact(copy1.BTrans.IE, copy1.BTrans.Name, copy1.BTrans.Price, copy1.BTrans.Date, copy1.BTrans.Category, copy1.BTrans.SubCategory, noString, copy1.BTrans.Note, copy1.BTrans.RTransNo, copy1.BTrans.Remind, copy1.BTrans.Payee, copy1.BTrans.Spender, copy1.BTrans.StrforBool, copy1.BTrans.Tag1, copy1.BTrans.Tag2, copy1.BTrans.Tag3)
                            ));
                    else Copy_Of_Recurrence.Add(copy1);
                Recurrences_A.Clear();
                foreach (Recurrence copy1 in Copy_Of_Recurrence) Recurrences_A.Add(copy1);
                 
            }

            // Anonymize event categories.
            counter = 10000;
            // Event categories are plain strings and are referenced only by events, matched by
            // exact text. They use the same cboxCategoriesName flag as transaction categories,
            // with prefix ECAT.
            foreach (var item in EventCategories)
            {
                Copy_Of_Events.Clear();
                if (cboxCategoriesName) noString = "ECAT" + counter++; else noString = item;
                EventCategories_A.Add(noString);
                // rename the category in events
                foreach (Event copy1 in Events_A)
                    if (copy1.Category == item) Copy_Of_Events.Add(new Event(copy1.Subject, copy1.Date_Time, noString, copy1.Priority, copy1.Note, copy1.Where));
                    else Copy_Of_Events.Add(copy1); 
                Events_A.Clear();
                foreach (Event copy1 in Copy_Of_Events) Events_A.Add(copy1);
            }

            // Any exception while writing is reported to the user. The code after the try still
            // runs, so the markers are removed; needUpdate is cleared only when the file was written.
            bool saveFailed = false;
            // Everything from creating the file to the last write is covered, so a failure at any
            // point is caught. The file may then be left partly written.
            try
            {
                // Create the file.
                using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
                {
                    // Write version number
                    writer.Write(ProgramVersionNumber);
                    // The file starts with the version number and the document password. This is
                    // the only value passed to EnPW with true; every other string uses false.
                    writer.Write(EnPW(docPW, true));

                    // Write currencies
                    foreach (Currency cur in Currencies) 
                    {
                        // Currencies come from the live collection, not an _A copy, including
                        // their marker entry.
                        writer.Write(cur.Number);
                        writer.Write(EnPW(cur.Name, false));
                        writer.Write(EnPW(cur.Code, false));
                        writer.Write(cur.Dec);
                        writer.Write(cur.Alignment);
                        writer.Write(cur.Active);
                    }

                    //Write exchange rates
                    foreach (ExchangeRate er in ERates)
                    {
                        // Exchange rates are also written unaltered from the live collection,
                        // marker included.
                        writer.Write(EnPW(er.Currency1, false));
                        writer.Write(EnPW(er.Currency2, false));
                        writer.Write(er.Exchange_Rate);
                    }

                    // Write accounts
                    foreach (Account account in Accounts_A) 
                    {
                        writer.Write(account.Number);
                        writer.Write(EnPW(account.Name,false));
                        writer.Write(EnPW(account.Currency,false));
                        writer.Write(EnPW(account.Note, false));
                        writer.Write(account.IBalance);
                        // Dates are stored as three separate ints (year, month, day); the time of
                        // day is not kept.
                        writer.Write(account.IDate.Year);
                        writer.Write(account.IDate.Month);
                        writer.Write(account.IDate.Day);
                    }

                    // Write Limits
                    foreach (Limit limit in Limits_A)
                    {
                         // One fixed-size record per limit: category number, amount and currency,
                         // in that order.
                         writer.Write(limit.CatNumber);
                        writer.Write(limit.Lim);
                        writer.Write(limit.Currency);
                    }
 
                    // Write normal transactions
                    foreach (Transact item in Transactions_A) 
                    {
                        // Only records with RTransNo 0 are written in this block; other records do
                        // not appear in the file. The marker transaction has RTransNo 0, so it is
                        // written.
                        if (item.RTransNo == 0) 
                        { 
                            cat = subcat = notes = payee = spender = strforbool = tag1 = tag2 = tag3 = ""; // a null field is written empty
                            writer.Write(item.IE);
                            writer.Write(EnPW(item.Name,false));
                            writer.Write(item.Price);
                            writer.Write(item.Date.Year);
                            writer.Write(item.Date.Month);
                            writer.Write(item.Date.Day);
                            if (item.Category != null) cat = item.Category;
                            writer.Write(EnPW(cat,false));
                            if (item.SubCategory != null) subcat = item.SubCategory;
                            writer.Write(EnPW(subcat,false));
                            writer.Write(EnPW(item.Account, false));
                            if (item.Note != null) notes = item.Note;
                            writer.Write(EnPW(notes,false));
                            writer.Write(item.RTransNo);
                            writer.Write(Convert.ToBoolean(item.Remind));
                                if (item.Payee != null) payee = item.Payee;
                            writer.Write(EnPW(payee,false));
                                if (item.Spender != null) spender = item.Spender;
                            writer.Write(EnPW(spender,false));
                                if (item.StrforBool != null) strforbool = item.StrforBool;
                            // StrforBool is the only string of the record written directly,
                            // without EnPW.
                            writer.Write(strforbool);
                                if (item.Tag1 != null) tag1 = item.Tag1;
                            writer.Write(EnPW(tag1,false));
                                if (item.Tag2 != null) tag2 = item.Tag2;
                            writer.Write(EnPW(tag2,false));
                                if(item.Tag3 != null) tag3 = item.Tag3;
                            writer.Write(EnPW(tag3,false));
                        }
                    }

                    // Write categories
                    foreach (TransCat item in TransCategories_A)
                    {
                        // Written in TransCategories_A order: every subcategory first, then every
                        // top-level category ending with the marker.
                        writer.Write(item.CategoryType);
                        writer.Write(item.Number);
                        writer.Write(item.Parent);                            
                        writer.Write(EnPW(item.Name,false));
                    }

                    // Write recurrent transactions :      
                    foreach (var item in Recurrences_A)
                    {                       
                            // A recurrence record is its schedule fields followed by the template
                            // transaction, laid out field by field like a normal transaction
                            // record.
                            cat = subcat = notes = payee = spender = strforbool = tag1 = tag2 = tag3 = ""; // a null field is written empty
                            writer.Write(item.No);
                            writer.Write(item.SDate.Year);
                            writer.Write(item.SDate.Month);
                            writer.Write(item.SDate.Day);
                            writer.Write(item.EDate.Year);
                            writer.Write(item.EDate.Month);
                            writer.Write(item.EDate.Day);
                            writer.Write(item.AllOccurrences);
                            writer.Write(item.Occurrences);
                            writer.Write(item.RPattern);
                            writer.Write(item.TPattern);
                            writer.Write(item.H);
                            writer.Write(item.K);
                            writer.Write(item.Szer);
                            writer.Write(item.C);
                            writer.Write(item.P);
                            writer.Write(item.Szom);
                            writer.Write(item.V);
                            writer.Write(item.No2);
                            writer.Write(item.Day);
                            writer.Write(item.Month);

                            // The template's fields follow here in the same order as a normal
                            // transaction, so both kinds of record share one layout.
                            writer.Write(item.BTrans.IE);
                            writer.Write(EnPW(item.BTrans.Name,false));
                            writer.Write(item.BTrans.Price);
                            // The template's own date is not stored; today's date fills the three
                            // slots so the record keeps the transaction layout.
                            writer.Write(DateTime.Today.Year); // not needed 
                            writer.Write(DateTime.Today.Month); // not needed 
                            writer.Write(DateTime.Today.Day); // not needed 
                            if(item.BTrans.Category != null) cat = item.BTrans.Category;
                            writer.Write(EnPW(cat,false));
                            if(item.BTrans.SubCategory != null) subcat = item.BTrans.SubCategory;
                            writer.Write(EnPW(subcat, false));
                            writer.Write(EnPW(item.BTrans.Account, false));
                            if (item.BTrans.Note != null) notes = item.BTrans.Note;
                            writer.Write(EnPW(notes,false));
                            // The template's RTransNo and Remind are written as well, at the same
                            // positions as in a normal transaction.
                            writer.Write(item.BTrans.RTransNo);
                            writer.Write(Convert.ToBoolean(item.BTrans.Remind));
                                if (item.BTrans.Payee != null) payee = item.BTrans.Payee;
                            writer.Write(EnPW(payee,false));
                                if (item.BTrans.Spender != null) spender = item.BTrans.Spender;
                            writer.Write(EnPW(spender,false));
                                if (item.BTrans.StrforBool != null) strforbool = item.BTrans.StrforBool;
                            writer.Write(strforbool);
                                if (item.BTrans.Tag1 != null) tag1 = item.BTrans.Tag1;
                            writer.Write(EnPW(tag1,false));
                                if (item.BTrans.Tag2 != null) tag2 = item.BTrans.Tag2;
                            writer.Write(EnPW(tag2,false));
                                if (item.BTrans.Tag3 != null) tag3 = item.BTrans.Tag3;
                            writer.Write(EnPW(tag3,false));
                    }

                    // Write events      
                    foreach (Event item in Events_A)
                        {
                            // Events have no null substitution; the date is stored down to the
                            // minute, without seconds.
                            writer.Write(EnPW(item.Subject,false));
                            writer.Write(item.Date_Time.Year);
                            writer.Write(item.Date_Time.Month);
                            writer.Write(item.Date_Time.Day);
                            writer.Write(item.Date_Time.Hour);
                            writer.Write(item.Date_Time.Minute);
                            // Category, note and place follow the priority, each passed through
                            // EnPW with false.
                            writer.Write(EnPW(item.Category,false));
                            writer.Write(item.Priority);
                            writer.Write(EnPW(item.Note,false));
                            writer.Write(EnPW(item.Where,false));                              
                        }

                    // Write event categories
                    foreach (string item in EventCategories_A)
                        writer.Write(EnPW(item,false));

                    // Write document properties
                    writer.Write(EnPW("|   |",false)); 
                    // After a fixed separator string come the document settings: default currency,
                    // calendar display switches, reserved values and the selected indexes of the
                    // three account combo boxes. The file layout is exactly the order and type of
                    // these writes.
                    writer.Write(OptDefCurrency);
                    writer.Write(ShowTransactionsInCalendar);
                    writer.Write(ShowEventsInCalendar);
                    writer.Write(ReservedDocumentBoolParam3);
                    writer.Write(ReservedDocumentBoolParam4);
                    writer.Write(ReservedDocumentBoolParam5);
                    // SelectedIndex is -1 when a combo box has no selection, and that value is
                    // written as is.
                    writer.Write(cboxAcc.SelectedIndex);
                    writer.Write(cboxAcc1.SelectedIndex);
                    writer.Write(cboxAcc2.SelectedIndex);
                    writer.Write(ReservedDocumentIntParam4);
                    writer.Write(ReservedDocumentIntParam5);
                }

            } catch (Exception ex) { saveFailed = true; MessageBox.Show(ex.Message); } // error while saving (not enough space?) or read only file or ...

            // The document counts as saved after this call only when the write succeeded.
            if (!saveFailed) needUpdate = false; 

            // Remove the marker entries again.
            Transactions.RemoveAt(Transactions.Count - 1);
            // Each RemoveAt takes the last item, which is the marker appended at the start,
            // because nothing else is added to the live collections in between.
            TransactionsT.RemoveAt(TransactionsT.Count - 1);
            TransCategories.RemoveAt(TransCategories.Count - 1);
            Currencies.RemoveAt(Currencies.Count - 1);
            ERates.RemoveAt(ERates.Count - 1);
            Accounts.RemoveAt(Accounts.Count - 1);
            Limits.RemoveAt(Limits.Count - 1);
            Recurrences.RemoveAt(Recurrences.Count - 1);            
            Events.RemoveAt(Events.Count - 1); 
        }   

        // Checks whether the category with the given number has the given name.
        private bool RightParent(int parentnumber, string parentName)
        {
            // Scans the whole list without stopping at the first hit; with an empty list or no
            // entry matching both number and name, the result stays false.
            bool rightresult = false;
            foreach (TransCat cat in TransCategories) if (cat.Number == parentnumber && cat.Name == parentName) rightresult = true;
            return rightresult;
        }

        private void mmSaveCal_Click(object sender, RoutedEventArgs e) // Save Calendar as image
        {
            // The English title is the fallback, replaced when the Lang table has entry "0472".
            string st = "Save Calendar as image...";
            string st1 = "";
            if (Lang.TryGetValue("0472", out st1)) st = st1;

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = st;
            saveFileDialog.DefaultExt = "PNG";
            // The order of the filter entries fixes FilterIndex, which is 1-based: 1 PNG, 2 BMP, 3
            // JPEG, 4 GIF, 5 TIFF.
            saveFileDialog.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";
            // ShowDialog returns a nullable bool; only true continues, so a cancelled dialog
            // writes nothing.
            if (saveFileDialog.ShowDialog() == true)
            {
                // Each visible panel is rendered to the same chosen file. With FileMode.Create a
                // later visible panel overwrites an earlier one's image, and when none is visible
                // no file is written.
                if (pfCalendar.Visibility == Visibility.Visible) 
                {
                    // The pixel size is ActualWidth and ActualHeight truncated to whole numbers at
                    // 96 DPI, one pixel per device-independent unit; a width of 800.6 gives 800
                    // pixels.
                    RenderTargetBitmap image1 = new RenderTargetBitmap((int)pfCalendar.ActualWidth, (int)pfCalendar.ActualHeight, 96, 96, PixelFormats.Default);
                    image1.Render(pfCalendar);
                    using (FileStream fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create)) 
                      {
                        // The encoder follows the selected filter, not the extension typed, so
                        // "chart.png" saved with the BMP filter holds BMP data.
                        if (saveFileDialog.FilterIndex == 2) { BmpBitmapEncoder encoder1 = new BmpBitmapEncoder(); encoder1.Frames.Add(BitmapFrame.Create(image1));
                            encoder1.Save(fileStream);
                         }
                         else if (saveFileDialog.FilterIndex == 3) { JpegBitmapEncoder encoder2 = new JpegBitmapEncoder(); encoder2.Frames.Add(BitmapFrame.Create(image1));
                            encoder2.Save(fileStream);
                         }
                         else if (saveFileDialog.FilterIndex == 4) { GifBitmapEncoder encoder3 = new GifBitmapEncoder(); encoder3.Frames.Add(BitmapFrame.Create(image1));
                            encoder3.Save(fileStream);
                         }
                         else if (saveFileDialog.FilterIndex == 5) { TiffBitmapEncoder encoder4 = new TiffBitmapEncoder(); encoder4.Frames.Add(BitmapFrame.Create(image1));
                            encoder4.Save(fileStream);
                         }
                         else { PngBitmapEncoder encoder5 = new PngBitmapEncoder(); encoder5.Frames.Add(BitmapFrame.Create(image1));
                            encoder5.Save(fileStream);
                         }
                     }
                }
                if (pfStatistics.Visibility == Visibility.Visible)
                {
                    // For statistics only the inner gridStat element is rendered, with its own
                    // size, not the whole panel.
                    RenderTargetBitmap image2 = new RenderTargetBitmap((int)pfStatistics.gridStat.ActualWidth, (int)pfStatistics.gridStat.ActualHeight, 96, 96, PixelFormats.Default);
                        image2.Render(pfStatistics.gridStat);
                    using (FileStream fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create))
                     {
                        if (saveFileDialog.FilterIndex == 2) { BmpBitmapEncoder encoder1 = new BmpBitmapEncoder(); encoder1.Frames.Add(BitmapFrame.Create(image2));
                            encoder1.Save(fileStream);
                        }
                        else if (saveFileDialog.FilterIndex == 3) { JpegBitmapEncoder encoder2 = new JpegBitmapEncoder(); encoder2.Frames.Add(BitmapFrame.Create(image2));
                            encoder2.Save(fileStream);
                        }
                        else if (saveFileDialog.FilterIndex == 4) { GifBitmapEncoder encoder3 = new GifBitmapEncoder(); encoder3.Frames.Add(BitmapFrame.Create(image2));
                            encoder3.Save(fileStream);
                        }
                        else if (saveFileDialog.FilterIndex == 5) { TiffBitmapEncoder encoder4 = new TiffBitmapEncoder(); encoder4.Frames.Add(BitmapFrame.Create(image2));
                            encoder4.Save(fileStream);
                        }
                        else { PngBitmapEncoder encoder5 = new PngBitmapEncoder(); encoder5.Frames.Add(BitmapFrame.Create(image2));
                            encoder5.Save(fileStream);
                        }
                     }
                }//end pfStatistics
                if (pfReports.Visibility == Visibility.Visible) 
                {
                    // Reports are rendered as the whole panel at its current size.
                    RenderTargetBitmap image3 = new RenderTargetBitmap((int)pfReports.ActualWidth, (int)pfReports.ActualHeight, 96, 96, PixelFormats.Default);
                        image3.Render(pfReports);
                    using (FileStream fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create))
                     {
                        if (saveFileDialog.FilterIndex == 2) { BmpBitmapEncoder encoder1 = new BmpBitmapEncoder(); encoder1.Frames.Add(BitmapFrame.Create(image3));
                            encoder1.Save(fileStream);
                         }
                        else if (saveFileDialog.FilterIndex == 3) { JpegBitmapEncoder encoder2 = new JpegBitmapEncoder(); encoder2.Frames.Add(BitmapFrame.Create(image3));
                            encoder2.Save(fileStream);
                         }
                        else if (saveFileDialog.FilterIndex == 4) { GifBitmapEncoder encoder3 = new GifBitmapEncoder(); encoder3.Frames.Add(BitmapFrame.Create(image3));
                            encoder3.Save(fileStream);
                         }
                        else if (saveFileDialog.FilterIndex == 5) { TiffBitmapEncoder encoder4 = new TiffBitmapEncoder(); encoder4.Frames.Add(BitmapFrame.Create(image3));
                            encoder4.Save(fileStream);
                         }
                        else { PngBitmapEncoder encoder5 = new PngBitmapEncoder(); encoder5.Frames.Add(BitmapFrame.Create(image3));
                            encoder5.Save(fileStream);
                         }
                     }                        
                }// end Reports
            }
        }

        private void calendarHeader_Click(object sender, RoutedEventArgs e)
        {
            // Passes null event args; mmSaveCal_Click reads neither its sender nor its args.
            mmSaveCal_Click(this,null); // Save Calendar as image
        }

        private void mmProperties_Click(object sender, RoutedEventArgs e) // Properties
        {
            // Shows the properties dialog modally for the current document name.
            PropertiesDocC doc = new PropertiesDocC();
            doc.docName = documentFileName;
            doc.Owner = this;
            doc.ShowDialog();
        }

        private void mmOptions_Click(object sender, RoutedEventArgs e)
        {
            // Reuses the toolbar handler with null args.
            tbOptions_Click(this, null);
        }
                
        private void mmImportQIF_Click(object sender, RoutedEventArgs e) // Import from QIF 
        {
            // The flag is cleared before the modal dialog and read after ShowDialog returns, so
            // only a change flagged during this import leads to the follow-up steps.
            IsTransChange = false;
            // SaveAllDataToTemp runs before the import dialog opens.
            SaveAllDataToTemp();
            ImportWindowQIFC impW = new ImportWindowQIFC();
            double winSize = 0;
            // Stored sizes are looked up as WinName plus "W" or "H"; a missing key leaves that
            // dimension at the window's default.
            if (winSizes.TryGetValue(impW.WinName + "W", out winSize)) impW.Width = winSize;
            if (winSizes.TryGetValue(impW.WinName + "H", out winSize)) impW.Height = winSize;
            impW.Owner = this;
            impW.ShowDialog();
            if (IsTransChange)
            {            
                // ChangeType is set before SaveAllDataToUndo is called for this import.
                ChangeType = "Import transactions";
                SaveAllDataToUndo();
                btnGenerateCal.IsEnabled = true;
                btnGenerateCal.Visibility = Visibility.Visible;
                // The calendar button is enabled and shown before its handler is called directly,
                // with null args.
                btnGenerateCal_Click(this, null); // generate calendar!
                btnGenerate.IsEnabled = true;
                btnGenerate.Visibility = Visibility.Visible;
                btnGenerateRep.IsEnabled = true;
                btnGenerateRep.Visibility = Visibility.Visible;
            }
        }

        private void mmImport_Click(object sender, RoutedEventArgs e) // Import from CSV
        {
            // Same sequence as the QIF import: clear the flag, SaveAllDataToTemp, modal dialog,
            // then undo step and regeneration only if the flag is set.
            IsTransChange = false;
            SaveAllDataToTemp();
            ImportWindowC impW = new ImportWindowC();
            double winSize = 0;
            if (winSizes.TryGetValue(impW.WinName + "W", out winSize)) impW.Width = winSize;
            if (winSizes.TryGetValue(impW.WinName + "H", out winSize)) impW.Height = winSize;
            impW.Owner = this;
            impW.ShowDialog();
            if (IsTransChange)
            {
                ChangeType = "Import transactions";
                SaveAllDataToUndo();
                btnGenerateCal.IsEnabled = true;
                btnGenerateCal.Visibility = Visibility.Visible;
                btnGenerateCal_Click(this, null); // generate calendar!
                btnGenerate.IsEnabled = true;
                btnGenerate.Visibility = Visibility.Visible;
                btnGenerateRep.IsEnabled = true;
                btnGenerateRep.Visibility = Visibility.Visible;
            }
        }

        // ALL CALCULATORS !!
        private void mmSavCalc_Click(object sender, RoutedEventArgs e) // Savings calculator
        {
            // Each calculator follows one pattern: restore the stored size, pass the document file
            // name, set this window as owner and show it modally; nothing runs after it closes.
            SavingsCalcC txtW = new SavingsCalcC();            
            double winSize = 0;
            if (winSizes.TryGetValue(txtW.WinName + "W", out winSize)) txtW.Width = winSize;
            if (winSizes.TryGetValue(txtW.WinName + "H", out winSize)) txtW.Height = winSize;
            txtW.documentFileName = documentFileName;
            txtW.Owner = this;
            txtW.ShowDialog();
        }

        private void mmLoanCalc_Click(object sender, RoutedEventArgs e) // Loan calculator
        {
            LoanCalcC txtW = new LoanCalcC();
            double winSize = 0;
            if (winSizes.TryGetValue(txtW.WinName + "W", out winSize)) txtW.Width = winSize;
            if (winSizes.TryGetValue(txtW.WinName + "H", out winSize)) txtW.Height = winSize;
            txtW.documentFileName = documentFileName;
            txtW.Owner = this;
            txtW.ShowDialog();
        }

        private void mmMortgageCalc_Click(object sender, RoutedEventArgs e) // Mortgage calculator
        {
            MortgageCalcC txtW = new MortgageCalcC();
            double winSize = 0;
            if (winSizes.TryGetValue(txtW.WinName + "W", out winSize)) txtW.Width = winSize;
            if (winSizes.TryGetValue(txtW.WinName + "H", out winSize)) txtW.Height = winSize;
            txtW.documentFileName = documentFileName;
            txtW.Owner = this;
            txtW.ShowDialog();
        }

        private void mmRetirementCalc_Click(object sender, RoutedEventArgs e) // Retirement calculator
        {
            RetirementCalcC txtW = new RetirementCalcC();
            double winSize = 0;
            if (winSizes.TryGetValue(txtW.WinName + "W", out winSize)) txtW.Width = winSize;
            if (winSizes.TryGetValue(txtW.WinName + "H", out winSize)) txtW.Height = winSize;
            txtW.documentFileName = documentFileName;
            txtW.Owner = this;
            txtW.ShowDialog();
        }

        private void mmFutureValueCalc_Click(object sender, RoutedEventArgs e) // Future value
        {
            FutureValueC txtW = new FutureValueC();
            double winSize = 0;
            if (winSizes.TryGetValue(txtW.WinName + "W", out winSize)) txtW.Width = winSize;
            if (winSizes.TryGetValue(txtW.WinName + "H", out winSize)) txtW.Height = winSize;
            txtW.documentFileName = documentFileName;
            txtW.Owner = this;
            txtW.ShowDialog();
        }

        private void mmExport_Click(object sender, RoutedEventArgs e) // Export
        {
            // The export dialog is shown modally; unlike the import commands, no undo step or
            // regeneration follows it.
            ExportWindowC txtW = new ExportWindowC();
            double winSize = 0;
            if (winSizes.TryGetValue(txtW.WinName + "W", out winSize)) txtW.Width = winSize;
            txtW.Owner = this;
            txtW.ShowDialog();
        }
    }
}
