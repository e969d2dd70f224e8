/*
 * Converts the program's records (currencies, exchange rates, accounts, payees, limits,
 * transactions, transaction categories, recurrences, events and event categories) to and from
 * single text lines whose fields are joined by MainWindow.Sep. Each record type has a ToString
 * writer, a ConvertDocLineto reader that picks fields by fixed index, and a CanConvert checker
 * that tests the field count and the fields the reader converts. Readers throw on malformed
 * fields, while checkers return false instead. Accounts, payees, transactions, recurrences and
 * events end with four-field groups for attached files (type 0) and links (type 1), which are
 * appended after the fixed fields and read back by scanning from a fixed start index. Newlines in
 * notes are swapped for MainWindow.NewLineReplacementText on write and restored on read, so each
 * record stays on one line.
 */
using System;
using System.Collections.Generic;

namespace obbevan
{
    /// <summary>
    /// Holds only static methods and no state of its own; the separator and newline marker are read
    /// from MainWindow each time a method runs.
    /// </summary>
    class DocIO
    {
        public static void ConvertToAppParameters(string line)
        {
        }

        /// <summary>
        /// Reads a semicolon-separated line with the date in column 3 and the amount in column 4,
        /// and needs at least eight columns, since fewer throw ArgumentOutOfRangeException. Columns
        /// 0, 1, 2, 5, 6 and 7 go to the argument positions that the document reader fills from the
        /// fields TransactToString writes from Name, Category, SubCategory, Account, Payee and
        /// Note. The next two arguments get 0 and false, the remaining text arguments are empty,
        /// and the file and link lists are null.
        /// </summary>
        public static Transact ConvertCSVLinetoTransact(string line)
        {
            List<string> wordsList = new List<string>();
            // The separator is fixed here, not taken from MainWindow.Sep, so CSV input is split
            // independently of the document format.
            string sep = ";";
            wordsList.Clear();
            // Splits on every separator; the text after the last separator, even if empty, becomes
            // the final column, so "a;b;" yields a, b and an empty string.
            while (true)
            {
                int pos = line.IndexOf(sep);

                if (pos == -1)
                {
                    wordsList.Add(line);
                    break;
                }

                wordsList.Add(line.Substring(0, pos));

                // Drops the consumed column together with its separator, so the next IndexOf finds
                // the following separator.
                line = line.Remove(0, pos + sep.Length);
            }

            byte ie = 0;
            sbyte industryIOMultiplier = 0;

            // Zero and positive amounts become type 0 and keep their value; negative amounts
            // become type 1 and are multiplied by -1, so the stored amount is never negative.
            // Example: -12.50 gives type 1 and 12.50, while 0 gives type 0 and 0.
            if (Convert.ToDecimal(wordsList[4]) >= 0)
            {
                ie = 0;
                industryIOMultiplier = 1;
            }

            else
            {
                ie = 1;
                industryIOMultiplier = -1;
            }

            // Convert.ToDateTime and Convert.ToDecimal parse with the current culture, so CSV
            // dates and amounts must use its formats.
            return new Transact(ie, wordsList[0], Convert.ToDecimal(wordsList[4]) * industryIOMultiplier, Convert.ToDateTime(wordsList[3]), wordsList[1], wordsList[2], wordsList[5], wordsList[7], 0, false, wordsList[6], "", "", "", "", "", null, null);
        }

        /// <summary>
        /// Reads the number, name, code and three byte fields in the order CurrencyToString writes
        /// them. Convert.ToByte throws for non-numeric text or values outside 0–255, and
        /// CanConvertDocLinetoCurrency reports both cases as false beforehand.
        /// </summary>
        public static Currency ConvertDocLinetoCurrency(string line)
{
            List<string> wordsList = GetLineElements(line);

            return new Currency(Convert.ToByte(wordsList[0]), wordsList[1], wordsList[2], Convert.ToByte(wordsList[3]), Convert.ToByte(wordsList[4]), Convert.ToByte(wordsList[5]));
        }

        /// <summary>
        /// Reads the two currency fields and the rate in the order ExchangeRateToString writes
        /// them.
        /// </summary>
        public static ExchangeRate ConvertDocLinetoExchangeRate(string line)
        {
            List<string> wordsList = GetLineElements(line);

            return new ExchangeRate(wordsList[0], wordsList[1], Convert.ToDecimal(wordsList[2]));
        }

        /// <summary>
        /// Fields 0–9 are fixed: number, name, currency, note, two decimals, the start date split
        /// into year, month and day at 6–8, and field 9. Attached-file and link groups start at
        /// field 10. The whole line is passed to the two list readers rather than wordsList,
        /// because each of them splits the line again.
        /// </summary>
        public static Account ConvertDocLinetoAccount(string line)
        {
            List<string> wordsList = GetLineElements(line);

            return new Account(Convert.ToByte(wordsList[0]), wordsList[1], wordsList[2], wordsList[3].Replace(MainWindow.NewLineReplacementText, System.Environment.NewLine),
                Convert.ToDecimal(wordsList[4]), Convert.ToDecimal(wordsList[5]), new DateTime(Convert.ToInt32(wordsList[6]), Convert.ToInt32(wordsList[7]), Convert.ToInt32(wordsList[8])), wordsList[9], ConvertDocLinetoAttachedFileList(line, 10), ConvertDocLinetoLinkList(line, 10));
        }

        /// <summary>
        /// Field 0 is read as an int, fields 1–5 and 7 as text, and field 6 as a note with its
        /// newline markers restored. Groups start at field 8, directly after the eight fields
        /// PayeeToString writes before them.
        /// </summary>
        public static Payee ConvertDocLinetoPayee(string line)
        {
            List<string> wordsList = GetLineElements(line);

            return new Payee(Convert.ToInt32(wordsList[0]), wordsList[1], wordsList[2], wordsList[3], wordsList[4],
                wordsList[5], wordsList[6].Replace(MainWindow.NewLineReplacementText, System.Environment.NewLine), wordsList[7], ConvertDocLinetoAttachedFileList(line, 8), ConvertDocLinetoLinkList(line, 8));
        }

        /// <summary>
        /// Reads the category number, the limit amount and the currency byte in LimitToString's
        /// order.
        /// </summary>
        public static Limit ConvertDocLinetoLimit(string line)
        {
            List<string> wordsList = GetLineElements(line);

            return new Limit(Convert.ToInt32(wordsList[0]), Convert.ToDecimal(wordsList[1]), Convert.ToByte(wordsList[2]));
        }

        /// <summary>
        /// Layout: 0 type byte, 1 name, 2 price, 3–5 year, month and day, 6–8 category, subcategory
        /// and account, 9 note, 10 an int, 11 a bool, and 12–17 text. Field 18, which
        /// TransactToString writes as a fixed 0, is not read, and groups start at 19. Example: a
        /// line with 19 fixed fields plus one type-0 group yields a transaction with one attached
        /// file and no links.
        /// </summary>
        public static Transact ConvertDocLinetoTransact(string line)
        {
            List<string> wordsList = GetLineElements(line);

            return new Transact(Convert.ToByte(wordsList[0]), wordsList[1], Convert.ToDecimal(wordsList[2]), new DateTime(Convert.ToInt32(wordsList[3]), Convert.ToInt32(wordsList[4]), Convert.ToInt32(wordsList[5])),
                wordsList[6], wordsList[7], wordsList[8], wordsList[9].Replace(MainWindow.NewLineReplacementText, System.Environment.NewLine), Convert.ToInt32(wordsList[10]), Convert.ToBoolean(wordsList[11]), wordsList[12], wordsList[13], wordsList[14],
                wordsList[15], wordsList[16], wordsList[17], ConvertDocLinetoAttachedFileList(line, 19), ConvertDocLinetoLinkList(line, 19));
        }

        /// <summary>
        /// Reads the type byte, number, parent number and name; the empty fifth field that
        /// TransCatToString appends is not read.
        /// </summary>
        public static TransCat ConvertDocLinetoTransCat(string line)
        {
            List<string> wordsList = GetLineElements(line);

            return new TransCat(Convert.ToByte(wordsList[0]), Convert.ToInt32(wordsList[1]), Convert.ToInt32(wordsList[2]), wordsList[3]);
        }

        /// <summary>
        /// Fields 0–20 hold the recurrence settings: number, start date at 1–3, end date at 4–6,
        /// two ints, two bytes, seven bools at 11–17 and three bytes at 18–20. Fields 21–39 form a
        /// complete transaction in the same 19-field layout ConvertDocLinetoTransact uses, shifted
        /// by 21, so its groups start at 19 + 21 = 40. The transaction's date at 24–26 is the one
        /// RecurrenceToString writes from the start date.
        /// </summary>
        public static Recurrence ConvertDocLinetoRecurrence(string line)
        {
            List<string> wordsList = GetLineElements(line);

            return new Recurrence(Convert.ToInt32(wordsList[0]), new DateTime(Convert.ToInt32(wordsList[1]), Convert.ToInt32(wordsList[2]), Convert.ToInt32(wordsList[3])), new DateTime(Convert.ToInt32(wordsList[4]), Convert.ToInt32(wordsList[5]), Convert.ToInt32(wordsList[6])), Convert.ToInt32(wordsList[7]), Convert.ToInt32(wordsList[8]), Convert.ToByte(wordsList[9]),
                Convert.ToByte(wordsList[10]), Convert.ToBoolean(wordsList[11]), Convert.ToBoolean(wordsList[12]), Convert.ToBoolean(wordsList[13]), Convert.ToBoolean(wordsList[14]), Convert.ToBoolean(wordsList[15]), Convert.ToBoolean(wordsList[16]), Convert.ToBoolean(wordsList[17]), Convert.ToByte(wordsList[18]), Convert.ToByte(wordsList[19]), Convert.ToByte(wordsList[20]), new Transact(Convert.ToByte(wordsList[21]), wordsList[22],
                Convert.ToDecimal(wordsList[23]), new DateTime(Convert.ToInt32(wordsList[24]), Convert.ToInt32(wordsList[25]), Convert.ToInt32(wordsList[26])), wordsList[27], wordsList[28], wordsList[29], wordsList[30].Replace(MainWindow.NewLineReplacementText, System.Environment.NewLine), Convert.ToInt32(wordsList[31]), Convert.ToBoolean(wordsList[32]),
                wordsList[33], wordsList[34], wordsList[35], wordsList[36], wordsList[37], wordsList[38], ConvertDocLinetoAttachedFileList(line, 40), ConvertDocLinetoLinkList(line, 40)));
        }

        /// <summary>
        /// Date and time come from fields 1–5 as year, month, day, hour and minute, with seconds
        /// set to 0, so a 14:30:45 time comes back as 14:30:00. Field 6 is text, field 7 a byte,
        /// field 8 a note and field 9 text, and groups start at field 10.
        /// </summary>
        public static Event ConvertDocLinetoEvent(string line)
        {
            List<string> wordsList = GetLineElements(line);

            return new Event(wordsList[0], new DateTime(Convert.ToInt32(wordsList[1]), Convert.ToInt32(wordsList[2]), Convert.ToInt32(wordsList[3]), Convert.ToInt32(wordsList[4]), Convert.ToInt32(wordsList[5]), 0), wordsList[6], Convert.ToByte(wordsList[7]),
                wordsList[8].Replace(MainWindow.NewLineReplacementText, System.Environment.NewLine), wordsList[9], ConvertDocLinetoAttachedFileList(line, 10), ConvertDocLinetoLinkList(line, 10));
        }

        /// <summary>
        /// Returns only the first field, so anything after a separator in the line is dropped.
        /// </summary>
        public static string ConvertDocLinetoEventCat(string line)
        {
            var wordsList = GetLineElements(line);

            return wordsList[0];
        }

        /// <summary>
        /// Walks four-field groups (type, file, description, note) from beginPos and keeps the
        /// consecutive type-0 groups. It stops at the first group with any other type or a
        /// non-numeric type. Because the writers place every file group before every link group,
        /// this collects the files and stops at the first link. Example: beginPos 10 with 18 fields
        /// reads groups at 10 and 14, then stops because 18 is not below 15.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<AttachedFile> ConvertDocLinetoAttachedFileList(string line, int beginPos)
        {
            var watList = new System.Collections.ObjectModel.ObservableCollection<AttachedFile>();
            var wordsList = GetLineElements(line);
            byte objectType;

            // Count - 3 keeps i + 3 in range, so a trailing group with fewer than four fields is
            // ignored.
            for (int i = beginPos; i < wordsList.Count - 3; i += 4)
            {
                if (!byte.TryParse(wordsList[i], out objectType) || (objectType != (byte)0))
                    break;

                // The type stored in each AttachedFile is the group's parsed type, which the check
                // above limits to 0.
                watList.Add(new AttachedFile(Convert.ToByte(wordsList[i]), wordsList[i + 1], wordsList[i + 2], wordsList[i + 3].Replace(MainWindow.NewLineReplacementText, System.Environment.NewLine)));
            }

            return watList;
        }

        /// <summary>
        /// Reads the same four-field groups as the attached-file reader, but it skips groups of
        /// type 0 and stops at the first group whose type is neither 0 nor 1. It begins at beginPos.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<Links> ConvertDocLinetoLinkList(string line, int beginPos)
        {
            var watList = new System.Collections.ObjectModel.ObservableCollection<Links>();
            var wordsList = GetLineElements(line);
            byte objectType;

            // Uses the same bound as the file reader, so i + 3 is always a valid index.
            for (int i = beginPos; i < wordsList.Count - 3; i += 4)
            {
                if (!byte.TryParse(wordsList[i], out objectType) || (objectType > (byte)1))
                    break;

                // Type-0 groups are file groups that ConvertDocLinetoAttachedFileList reads;
                // skipping them lets both readers start at the same beginPos.
                if (objectType == (byte)0)
                    continue;

                watList.Add(new Links(Convert.ToByte(wordsList[i]), wordsList[i + 1], wordsList[i + 2], wordsList[i + 3].Replace(MainWindow.NewLineReplacementText, System.Environment.NewLine)));
            }

            return watList;
        }

        /// <summary>
        /// Mirrors ConvertDocLinetoCurrency: it needs six fields, bytes at 0 and 3–5, and a
        /// nonblank name and code, returning false where the reader would throw. Fields beyond the
        /// sixth are allowed.
        /// </summary>
        public static bool CanConvertDocLinetoCurrency(string line)
        {
            List<string> wordList = GetLineElements(line);

            if (wordList.Count < 6)
                return false;

            byte b;
            if (!byte.TryParse(wordList[0], out b))
                return false;

            if (string.IsNullOrWhiteSpace(wordList[1]))
                return false;

            if (string.IsNullOrWhiteSpace(wordList[2]))
                return false;

            if (!byte.TryParse(wordList[3], out b))
                return false;

            if (!byte.TryParse(wordList[4], out b))
                return false;

            if (!byte.TryParse(wordList[5], out b))
                return false;

            return true;
        }

        /// <summary>
        /// Requires three fields, two nonblank currency fields and a rate that decimal.TryParse
        /// accepts under the current culture, the same culture the reader's Convert.ToDecimal uses.
        /// </summary>
        public static bool CanConvertDocLinetoExchangeRate(string line)
        {
            List<string> wordList = GetLineElements(line);

            if (wordList.Count < 3)
                return false;

            if (string.IsNullOrWhiteSpace(wordList[0]))
                return false;

            if (string.IsNullOrWhiteSpace(wordList[1]))
                return false;

            decimal dec;
            if (!decimal.TryParse(wordList[2], out dec))
                return false;

            return true;
        }

        /// <summary>
        /// Tests the fields the account reader converts: a byte at 0, decimals at 4 and 5 and ints
        /// at 6–8, plus a nonblank name. Fields 2, 3 and 9 are unchecked text. Attached-file and
        /// link groups are not tested, because their readers stop at a bad group instead of
        /// throwing.
        /// </summary>
        public static bool CanConvertDocLinetoAccount(string line)
        {
            List<string> wordList = GetLineElements(line);

            if (wordList.Count < 10)
                return false;

            byte b;
            if (!byte.TryParse(wordList[0], out b))
                return false;

            if (string.IsNullOrWhiteSpace(wordList[1]))
                return false;

            decimal dec;
            if (!decimal.TryParse(wordList[4], out dec))
                return false;

            if (!decimal.TryParse(wordList[5], out dec))
                return false;

            int i;
            if (!int.TryParse(wordList[6], out i))
                return false;

            if (!int.TryParse(wordList[7], out i))
                return false;

            if (!int.TryParse(wordList[8], out i))
                return false;

            return true;
        }

        /// <summary>
        /// Requires eight fields, a nonblank field 1, and a field 0 that parses as a byte, a range
        /// that the reader's int conversion always accepts.
        /// </summary>
        public static bool CanConvertDocLinetoPayee(string line)
        {
            List<string> wordList = GetLineElements(line);

            if (wordList.Count < 8)
                return false;

            byte b;
            if (!byte.TryParse(wordList[0], out b))
                return false;

            if (string.IsNullOrWhiteSpace(wordList[1]))
                return false;

            return true;
        }

        /// <summary>
        /// Checks for an int, a decimal and a byte at fields 0–2, the types ConvertDocLinetoLimit
        /// converts them to.
        /// </summary>
        public static bool CanConvertDocLinetoLimit(string line)
        {
            List<string> wordList = GetLineElements(line);

            if (wordList.Count < 3)
                return false;

            byte b;
            int i;

            if (!int.TryParse(wordList[0], out i))
                return false;

            decimal dec;
            if (!decimal.TryParse(wordList[1], out dec))
                return false;

            if (!byte.TryParse(wordList[2], out b))
                return false;

            return true;
        }

        /// <summary>
        /// Requires the 19 fixed fields that TransactToString writes before any groups. Fields 6–9
        /// and 12–17 are text in the reader and are not tested. Field 18 must parse as an int even
        /// though the reader skips it, which the writer's fixed 0 satisfies.
        /// </summary>
        public static bool CanConvertDocLinetoTransact(string line)
        {
            List<string> wordList = GetLineElements(line);

            if (wordList.Count < 19)
                return false;

            byte b;
            if (!byte.TryParse(wordList[0], out b))
                return false;

            if (string.IsNullOrWhiteSpace(wordList[1]))
                return false;

            decimal dec;
            if (!decimal.TryParse(wordList[2], out dec))
                return false;

            int i;
            if (!int.TryParse(wordList[3], out i))
                return false;


            if (!int.TryParse(wordList[4], out i))
                return false;

            if (!int.TryParse(wordList[5], out i))
                return false;


            // Fields 10 and 11 are the int and bool the reader converts; bool.TryParse accepts the
            // True and False text that bool.ToString writes.
            if (!int.TryParse(wordList[10], out i))
                return false;

            bool bo;
            if (!bool.TryParse(wordList[11], out bo))
                return false;

            if (!int.TryParse(wordList[18], out i))
                return false;

            return true;
        }

        public static bool CanConvertDocLinetoTransCat(string line)
        {
            List<string> wordList = GetLineElements(line);

            if (wordList.Count < 4)
                return false;

            byte b;
            if (!byte.TryParse(wordList[0], out b))
                return false;

            int i;
            if (!int.TryParse(wordList[1], out i))
                return false;

            if (!int.TryParse(wordList[2], out i))
                return false;

            if (string.IsNullOrWhiteSpace(wordList[3]))
                return false;

            return true;
        }

        /// <summary>
        /// Requires 40 fields: the 21 recurrence fields followed by the 19 fixed transaction
        /// fields. The checks match the reader's conversions at 0–26, 31 and 32, field 39 is the
        /// transaction's fixed 0, and the text fields 27–30 and 33–38 are unchecked.
        /// </summary>
        public static bool CanConvertDocLinetoRecurrence(string line)
        {
            List<string> wordList = GetLineElements(line);

            if (wordList.Count < 40)
                return false;

            byte b;
            int i;
            decimal dec;
            bool bo;

            if (!int.TryParse(wordList[0], out i))
                return false;

            if (!int.TryParse(wordList[1], out i))
                return false;

            if (!int.TryParse(wordList[2], out i))
                return false;

            if (!int.TryParse(wordList[3], out i))
                return false;

            if (!int.TryParse(wordList[4], out i))
                return false;

            if (!int.TryParse(wordList[5], out i))
                return false;

            if (!int.TryParse(wordList[6], out i))
                return false;

            if (!int.TryParse(wordList[7], out i))
                return false;

            if (!int.TryParse(wordList[8], out i))
                return false;

            if (!byte.TryParse(wordList[9], out b))
                return false;

            if (!byte.TryParse(wordList[10], out b))
                return false;

            if (!bool.TryParse(wordList[11], out bo))
                return false;

            if (!bool.TryParse(wordList[12], out bo))
                return false;

            if (!bool.TryParse(wordList[13], out bo))
                return false;

            if (!bool.TryParse(wordList[14], out bo))
                return false;

            if (!bool.TryParse(wordList[15], out bo))
                return false;

            if (!bool.TryParse(wordList[16], out bo))
                return false;

            if (!bool.TryParse(wordList[17], out bo))
                return false;

            if (!byte.TryParse(wordList[18], out b))
                return false;

            if (!byte.TryParse(wordList[19], out b))
                return false;

            if (!byte.TryParse(wordList[20], out b))
                return false;

            // From field 21 on, these checks repeat the transaction checker's tests shifted by 21:
            // type byte, nonblank name, decimal price and the three date parts.
            if (!byte.TryParse(wordList[21], out b))
                return false;

            if (string.IsNullOrWhiteSpace(wordList[22]))
                return false;

            if (!decimal.TryParse(wordList[23], out dec))
                return false;

            if (!int.TryParse(wordList[24], out i))
                return false;

            if (!int.TryParse(wordList[25], out i))
                return false;

            if (!int.TryParse(wordList[26], out i))
                return false;

            if (!int.TryParse(wordList[31], out i))
                return false;

            if (!bool.TryParse(wordList[32], out bo))
                return false;

            if (!int.TryParse(wordList[39], out i))
                return false;

            return true;
        }

        /// <summary>
        /// Requires ten fields, a nonblank subject, ints for the five date-time parts at 1–5 and a
        /// byte at 7; fields 6, 8 and 9 are text.
        /// </summary>
        public static bool CanConvertDocLinetoEvent(string line)
        {
            List<string> wordList = GetLineElements(line);

            if (wordList.Count < 10)
                return false;

            if (string.IsNullOrWhiteSpace(wordList[0]))
                return false;

            byte b;
            int i;

            if (!int.TryParse(wordList[1], out i))
                return false;

            if (!int.TryParse(wordList[2], out i))
                return false;

            if (!int.TryParse(wordList[3], out i))
                return false;

            if (!int.TryParse(wordList[4], out i))
                return false;

            if (!int.TryParse(wordList[5], out i))
                return false;

            if (!byte.TryParse(wordList[7], out b))
                return false;

            return true;
        }

        /// <summary>
        /// Accepts any line whose first field is not blank.
        /// </summary>
        public static bool CanConvertDocLinetoEventCat(string line)
        {
            var wordList = GetLineElements(line);

            if (wordList.Count < 1)
                return false;

            if (string.IsNullOrWhiteSpace(wordList[0]))
                return false;

            return true;
        }

        /// <summary>
        /// Writes the six currency fields in the order ConvertDocLinetoCurrency reads them.
        /// </summary>
        public static string CurrencyToString(Currency curr)
        {
            string sep = MainWindow.Sep;

            return curr.Number.ToString() + sep + curr.Name + sep + curr.Code + sep + curr.Dec + sep + curr.Alignment + sep + curr.Active;
        }

        /// <summary>
        /// The rate is formatted with the current culture, which is also the culture the reader
        /// parses with.
        /// </summary>
        public static string ExchangeRateToString(ExchangeRate erate)
        {
            string sep = MainWindow.Sep;

            return erate.Currency1 + sep + erate.Currency2 + sep + erate.Exchange_Rate.ToString();
        }

        /// <summary>
        /// Field 9 is StrforBool. The group strings are appended without a separator because each
        /// group already begins with its own.
        /// </summary>
        public static string AccountToString(Account acc)
        {
            string sep = MainWindow.Sep;

            return acc.Number.ToString() + sep + acc.Name + sep + acc.Currency.ToString() + sep + acc.Note.Replace(System.Environment.NewLine, MainWindow.NewLineReplacementText) + sep + acc.IBalance.ToString() + sep + acc.MinBalance.ToString()
            + sep + acc.IDate.Year.ToString() + sep + acc.IDate.Month.ToString() + sep + acc.IDate.Day.ToString() + sep + acc.StrforBool + AttachedFilesToString(acc.AttachedFiles) + LinksToString(acc.Links);
        }

        /// <summary>
        /// Writes the eight fields the payee reader expects before its groups at field 8.
        /// </summary>
        public static string PayeeToString(Payee pay)
        {
            string sep = MainWindow.Sep;

            return pay.Number.ToString() + sep + pay.Description + sep + pay.Web + sep + pay.Email + sep + pay.Address + sep + pay.Phone + sep + pay.Note.Replace(System.Environment.NewLine, MainWindow.NewLineReplacementText)
            + sep + pay.StrforBool + AttachedFilesToString(pay.AttachedFiles) + LinksToString(pay.Links);
        }

        public static string LimitToString(Limit lim)
        {
            string sep = MainWindow.Sep;

            return lim.CatNumber.ToString() + sep + lim.Lim.ToString() + sep + lim.Currency.ToString();
        }

        /// <summary>
        /// Builds the 19-field transaction record followed by its groups. The fixed 0 at field 18
        /// keeps the groups starting at field 19, where ConvertDocLinetoTransact and
        /// CanConvertDocLinetoTransact expect them.
        /// </summary>
        public static string TransactToString(Transact transrow)
        {
            string sep = MainWindow.Sep;
            string category = "", subcategory = "", account = "", note = "", payee = "", spender = "";

            if (transrow.Category != null)
                category = transrow.Category;

            if (transrow.SubCategory != null)
                subcategory = transrow.SubCategory;

            if (transrow.Account != null)
                account = transrow.Account;

            // The check matters most for Note, since calling Replace on null would throw; each
            // missing field is written as empty text.
            if (transrow.Note != null)
                note = transrow.Note.Replace(System.Environment.NewLine, MainWindow.NewLineReplacementText);

            if (transrow.Payee != null)
                payee = transrow.Payee;

            if (transrow.Spender != null)
                spender = transrow.Spender;

            return transrow.IE.ToString() + sep + transrow.Name + sep + transrow.Price.ToString() + sep + transrow.Date.Year.ToString() + sep + transrow.Date.Month.ToString() + sep + transrow.Date.Day.ToString()
                + sep + category + sep + subcategory + sep + account + sep + note + sep + transrow.RTransNo.ToString() + sep + transrow.Remind.ToString() + sep + payee + sep + spender + sep + transrow.StrforBool.ToString() + sep + transrow.Tag1.ToString() + sep +
                transrow.Tag2.ToString() + sep + transrow.Tag3.ToString() + sep + "0" + AttachedFilesToString(transrow.AttachedFiles) + LinksToString(transrow.Links);
        }

        /// <summary>
        /// Writes the type, number, parent and name, then a separator and an empty fifth field.
        /// </summary>
        public static string TransCatToString(TransCat transcat)
        {
            string sep = MainWindow.Sep;

            return transcat.CategoryType.ToString() + sep + transcat.Number.ToString() + sep + transcat.Parent.ToString() + sep + transcat.Name + sep + ("").Replace(System.Environment.NewLine, MainWindow.NewLineReplacementText);
        }

        /// <summary>
        /// Writes 21 recurrence fields, then the base transaction in the layout TransactToString
        /// uses, then its groups from field 40.
        /// </summary>
        public static string RecurrenceToString(Recurrence rec)
        {
            string sep = MainWindow.Sep;

            string category = "", subcategory = "", account = "", note = "", payee = "", spender = "";

            if (rec.BTrans.Category != null)
                category = rec.BTrans.Category;

            if (rec.BTrans.SubCategory != null)
                subcategory = rec.BTrans.SubCategory;

            if (rec.BTrans.Account != null)
                account = rec.BTrans.Account;

            if (rec.BTrans.Note != null)
                note = rec.BTrans.Note.Replace(System.Environment.NewLine, MainWindow.NewLineReplacementText);

            if (rec.BTrans.Payee != null)
                payee = rec.BTrans.Payee;

            if (rec.BTrans.Spender != null)
                spender = rec.BTrans.Spender;

            // The transaction date at fields 24–26 is written from rec.SDate, not BTrans.Date, so
            // the base transaction read back carries the recurrence start date. Field 39 is the
            // fixed 0 that keeps the groups at 40.
            return rec.No.ToString() + sep + rec.SDate.Year.ToString() + sep + rec.SDate.Month.ToString() + sep + rec.SDate.Day.ToString() + sep + rec.EDate.Year.ToString() + sep + rec.EDate.Month.ToString() + sep + rec.EDate.Day.ToString() + sep + rec.AllOccurrences.ToString() + sep + rec.Occurrences.ToString() + sep + rec.RPattern.ToString()
                + sep + rec.TPattern.ToString() + sep + rec.H.ToString() + sep + rec.K.ToString() + sep + rec.Szer.ToString() + sep + rec.C.ToString() + sep + rec.P.ToString() + sep + rec.Szom.ToString() + sep + rec.V.ToString() + sep + rec.No2.ToString() + sep + rec.Day.ToString() + sep + rec.Month.ToString() + sep + rec.BTrans.IE.ToString() + sep + rec.BTrans.Name + sep + rec.BTrans.Price.ToString()
                + sep + rec.SDate.Year.ToString() + sep + rec.SDate.Month.ToString() + sep + rec.SDate.Day.ToString() + sep + category + sep + subcategory + sep + account + sep + note + sep + rec.BTrans.RTransNo.ToString() + sep + rec.BTrans.Remind.ToString() + sep + payee + sep + spender + sep + rec.BTrans.StrforBool.ToString() + sep + rec.BTrans.Tag1 + sep + rec.BTrans.Tag2 + sep
                + rec.BTrans.Tag3 + sep + ((byte)0).ToString() + AttachedFilesToString(rec.BTrans.AttachedFiles) + LinksToString(rec.BTrans.Links);
        }

        /// <summary>
        /// Writes the date and time as five fields down to the minute, so seconds are not stored.
        /// </summary>
        public static string EventToString(Event ev)
        {
            string sep = MainWindow.Sep;

            return ev.Subject + sep + ev.Date_Time.Year.ToString() + sep + ev.Date_Time.Month.ToString() + sep + ev.Date_Time.Day.ToString() + sep +
                ev.Date_Time.Hour.ToString() + sep + ev.Date_Time.Minute.ToString() + sep + ev.Category + sep + ev.Priority.ToString() + sep + ev.Note.Replace(System.Environment.NewLine, MainWindow.NewLineReplacementText) + sep + ev.Where + AttachedFilesToString(ev.AttachedFiles) + LinksToString(ev.Links);
        }

        /// <summary>
        /// The category text is the whole record and comes back as field 0.
        /// </summary>
        public static string EventCatToString(string eventcat)
        {
            string sep = MainWindow.Sep;

            return eventcat;
        }

        /// <summary>
        /// Each file becomes four fields (type 0, file, description and note), each preceded by the
        /// separator, so the result can be appended straight after the record's last fixed field. A
        /// null or empty collection gives empty text.
        /// </summary>
        public static string AttachedFilesToString(System.Collections.ObjectModel.ObservableCollection<AttachedFile> attachedFiles)
        {
            string result = "";
            string sep = MainWindow.Sep;

            if (attachedFiles != null)
            {
                foreach (var attFile in attachedFiles)
                {
                    result += sep + "0" + sep + attFile.File + sep + attFile.Description + sep + attFile.Note.Replace(System.Environment.NewLine, MainWindow.NewLineReplacementText);
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same layout as the file groups but with type 1, which ConvertDocLinetoLinkList
        /// keeps and ConvertDocLinetoAttachedFileList stops at.
        /// </summary>
        public static string LinksToString(System.Collections.ObjectModel.ObservableCollection<Links> links)
        {
            string result = "";
            string sep = MainWindow.Sep;

            if (links != null)
            {
                foreach (var link in links)
                {
                    result += sep + "1" + sep + link.Link + sep + link.Description + sep + link.Note.Replace(System.Environment.NewLine, MainWindow.NewLineReplacementText);
                }
            }

            return result;
        }

        /// <summary>
        /// Splits on MainWindow.Sep by repeatedly cutting off the text before the first separator.
        /// Empty fields are kept, so a line ending in the separator yields a final empty element
        /// and an empty line yields one empty element; the result never has zero elements. Values
        /// are not escaped, so a field containing the separator would shift every later index. The
        /// separator must be non-empty, because IndexOf with empty text returns 0 and the loop
        /// would not advance.
        /// </summary>
        public static List<string> GetLineElements(string fullLine)
        {
            List<string> wordsList = new List<string>();
            string sep = MainWindow.Sep;
            wordsList.Clear();

            while (true)
            {
                int pos = fullLine.IndexOf(sep);

                if (pos == -1)
                {
                    wordsList.Add(fullLine);
                    break;
                }

                wordsList.Add(fullLine.Substring(0, pos));

                // Remove returns a new string; only the local fullLine is reassigned, so the
                // caller's string stays unchanged.
                fullLine = fullLine.Remove(0, pos + sep.Length);
            }

            return wordsList;
        }
    }
}
