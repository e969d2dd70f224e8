/*
 * Imports a chosen range of parsed QIF transactions into the TempTransactions list when the import
 * button is clicked. The handler first adjusts the shared character-removal sets, loads localized
 * messages and picks a culture. For each transaction in range it maps fourteen values to
 * transaction fields through the column combo boxes, parsing dates against a culture-dependent
 * pattern list and prices through ConvertablePrice. Rows that pass may add missing categories and
 * accounts to MainWindow's shared lists, and are appended unless duplicate removal finds an equal
 * entry. It then reports skipped rows, opens the review dialog when anything was added, restores
 * the removal sets and re-sorts categories and accounts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace obbevan
{
	public partial class ImportWindowQIFC
	{
		/// <summary>
		/// The handler returns nothing; all its results are side effects on shared state:
		/// MainWindow.TransCategories, MainWindow.Accounts, MainWindow.NeedDocumentSave and this
		/// window's TempTransactions. It reads importedQIFTrans, the row range bounds, the column
		/// combo boxes, the three option check boxes and the culture combo box. Nothing is
		/// committed here beyond those lists; the review dialog opened at the end decides what
		/// happens next.
		/// </summary>
		private void btnImport_Click (object sender, System.Windows.RoutedEventArgs e)
		{
			// An empty RemovedAll would build the pattern "[]", which .NET regex rejects as an
			// unterminated set. Substituting "§" keeps the character class valid while the import
			// runs. The value is restored at the end of this handler.
			string removedAll = MainWindow.RemovedAll, removedPrice = MainWindow.RemovedPrice;
			if (MainWindow.RemovedAll == "")
				MainWindow.RemovedAll = "§";
			if (MainWindow.RemovedPrice == "")
				MainWindow.RemovedPrice = "§";
			// Both sets are escaped, so each character stands for itself inside the class.
			MainWindow.RemovedAll = ImportWindowC.CharClassText (MainWindow.RemovedAll);
			MainWindow.RemovedPrice = ImportWindowC.CharClassText (MainWindow.RemovedPrice);

			// English defaults for every message shown by this handler, so the import still
			// reports its results when the language table lacks an entry. Each default is replaced
			// below only when MainWindow.Lang holds the matching key.
			string L1024 = "transaction(s) was skipped due to missing name or price.", L1025 = "Unable to convert", L1026 = "transaction's date due to the unknown date format. This/these transaction(s) will be converted to current date. Please set the 'Date and currency format'.", L1027 = "Number of imported transactions:", L1028 = "Please enter the imported file name.", L1029 = "Import is not possible. Please identify the Name column.", L1030 = "Import is not possible. Please identify the Price column.", L9801 = "Information", L9800 = "Warning", L1031 = "Import is not possible. Please identify the Name and Price column.", L1041 = "transaction(s) was skipped due to wrong price format.";
			String LL;
			// Lookup keys differ from the variable suffixes. Each 10xx variable reads key 17xx
			// (L1024 reads "1724", L1041 reads "1741"), while L9800 and L9801 read their own
			// numbers. When a key is missing, TryGetValue returns false and the English default
			// above is kept; LL is reused for each lookup.
			if (MainWindow.Lang.TryGetValue ("1724", out LL))
				L1024 = LL;
			if (MainWindow.Lang.TryGetValue ("1725", out LL))
				L1025 = LL;
			if (MainWindow.Lang.TryGetValue ("1726", out LL))
				L1026 = LL;
			if (MainWindow.Lang.TryGetValue ("1727", out LL))
				L1027 = LL;
			if (MainWindow.Lang.TryGetValue ("1728", out LL))
				L1028 = LL;
			if (MainWindow.Lang.TryGetValue ("1729", out LL))
				L1029 = LL;
			if (MainWindow.Lang.TryGetValue ("1730", out LL))
				L1030 = LL;
			if (MainWindow.Lang.TryGetValue ("9801", out LL))
				L9801 = LL;
			if (MainWindow.Lang.TryGetValue ("9800", out LL))
				L9800 = LL;
			if (MainWindow.Lang.TryGetValue ("1731", out LL))
				L1031 = LL;
			if (MainWindow.Lang.TryGetValue ("1741", out LL))
				L1041 = LL;

			// selectedCulture is the culture used for every date parse below, so it must be set
			// before the loop. It supplies the month names for the MMM and MMMM patterns and the
			// date separator that "/" stands for.
			if (cboxCultInfoImport.SelectedIndex != -1) {
				// The false argument turns off user overrides, so the culture's standard formats
				// are used and not any changes made in the system settings. The index into
				// CultInfosOrderedByName2 assumes that list is in the same order as the combo box
				// items.
				selectedCulture = new System.Globalization.CultureInfo (CultInfosOrderedByName2 [cboxCultInfoImport.SelectedIndex].Code, false);
			} else {
				// With nothing selected, parsing falls back to the culture of the running thread.
				selectedCulture = System.Globalization.CultureInfo.CurrentCulture;
			}

			// The && operators short-circuit. Importable runs first, ValidateImportedRowBE runs
			// only if it passes, and the file-name text is checked last. A failure in any one of
			// them sends control to the else branch at the end, which chooses the message to show.
			if (Importable () && ValidateImportedRowBE () && tboxImport.Text != "") {
				// first is the 1-based position of the current transaction. invalid counts rows
				// with no name or no price value. noPrice counts rows whose price text could not
				// be converted. CateFlag counts date fields that fell back to today. IEflag counts
				// the rows actually added to TempTransactions.
				int invalid = 0, noPrice = 0, first = 0, CateFlag = 0, IEflag = 0;
				// Transactions are processed in list order. Because earlier rows may add
				// categories, accounts and transactions, later rows see those additions in the
				// category, account and duplicate checks.
				foreach (QIFTrans L1000 in importedQIFTrans) {
					first++;
					// first is incremented before the test, so the bounds are 1-based and
					// inclusive. For example, with tboxImportedRowBI = 2 and tboxImportedRowEI =
					// 4, the second, third and fourth transactions are imported and all others are
					// passed over.
					if (first >= tboxImportedRowBI)
						if (first <= tboxImportedRowEI) {
							// The order of these Add calls fixes the column numbering: parts[i] is
							// read by the combo box cboxN(i+1). Reordering them changes which
							// value each combo box sees.
							List<String> parts = new List<String> ();
							parts.Clear ();
							parts.Add (L1000.D);
							parts.Add (L1000.T);
							parts.Add (L1000.C);
							parts.Add (L1000.SC);
							parts.Add (L1000.N);
							parts.Add (L1000.P);
							parts.Add (L1000.M);
							parts.Add (L1000.A1);
							parts.Add (L1000.A2);
							parts.Add (L1000.A3);
							parts.Add (L1000.A4);
							parts.Add (L1000.A5);
							parts.Add (L1000.A6);
							parts.Add (L1000.L);
							// Every target field starts empty. A field stays empty when no combo
							// box maps a column to it, and empty values still pass through the
							// address and tag joining below without adding separators.
							String name = "", category = "", subcategory = "", note = "";
							// If no column is mapped to the date, every imported row gets today's
							// date, and this does not count toward CateFlag.
							DateTime date = DateTime.Today;
							// This odd starting price is a marker. If no column is mapped as the
							// price, price keeps exactly this value and the row is counted as
							// invalid below. A parsed price can replace it with any value,
							// including zero.
							decimal price = 0.000001m;
							String account = "", address1 = "", address2 = "", address3 = "", address4 = "", address5 = "", address6 = "", tag = "", tmp2 = "";
							// 0 marks income and 1 marks expense. It defaults to income and only a
							// mapped price column can switch it. The same value is used as the
							// category type in the automatic category checks.
							byte incomeOrExpense = 0;
							// f holds the exact-format patterns passed to DateTime.TryParseExact.
							// This 278-slot array fits the month-first list; the day-first branch
							// replaces it with a 282-slot array.
							String[] f = new string[278];

							// The four listed culture display names choose the month-first pattern
							// list; any other selection uses the day-first list. The comparison
							// uses the combo box's display text, so a renamed entry would silently
							// switch to the day-first list.
							if (cboxCultInfoImport.SelectedValue.ToString () == "English (United States)" || cboxCultInfoImport.SelectedValue.ToString () == "Hungarian" || cboxCultInfoImport.SelectedValue.ToString () == "Hungarian (Hungary)" || cboxCultInfoImport.SelectedValue.ToString () == "Chinese") {
								// Month-first list. Groups follow the separators ".", "-", space
								// and "/", then "." with a trailing dot. Each group has
								// month-day-year patterns and year-month-day patterns. Slots 0 to
								// 138 use four-digit years and slots 139 to 277 repeat them with
								// two digits. A pattern matches only when it covers the whole
								// input.
								f [0] = "M.d.yyyy";
								// A leading space in a pattern lets an input that starts with a
								// space match. With DateTimeStyles.None no extra white space is
								// allowed, so each spacing variant has to be listed as its own
								// pattern.
								f [1] = " M.d.yyyy";
								f [2] = "M. d.yyyy";
								f [3] = " M. d.yyyy";
								f [4] = "M.dd.yyyy";
								f [5] = " M.dd.yyyy";
								f [6] = "MM.d.yyyy";
								f [7] = "MM. d.yyyy";
								f [8] = "MM.dd.yyyy";
								// MMM and MMMM match abbreviated and full month names of
								// selectedCulture, so a month name written in another language
								// fails these patterns.
								f [9] = "MMM.d.yyyy";
								f [10] = "MMM. d.yyyy";
								f [11] = "MMM.dd.yyyy";
								f [12] = "MMMM.d.yyyy";
								f [13] = "MMMM. d.yyyy";
								f [14] = "MMMM.dd.yyyy";
								f [15] = "yyyy.M.d";
								f [16] = "yyyy. M.d";
								f [17] = "yyyy.M. d";
								f [18] = "yyyy. M. d";
								f [19] = "yyyy.M.dd";
								f [20] = "yyyy. M.dd";
								f [21] = "yyyy.MM.d";
								f [22] = "yyyy.MM. d";
								f [23] = "yyyy.MM.dd";
								f [24] = "yyyy.MMM.d";
								f [25] = "yyyy.MMM. d";
								f [26] = "yyyy.MMM.dd";
								f [27] = "yyyy.MMMM.d";
								f [28] = "yyyy.MMMM. d";
								f [29] = "yyyy.MMMM.dd";
								f [30] = "M-d-yyyy";
								f [31] = " M-d-yyyy";
								f [32] = "M- d-yyyy";
								f [33] = " M- d-yyyy";
								f [34] = "M-dd-yyyy";
								f [35] = " M-dd-yyyy";
								f [36] = "MM-d-yyyy";
								f [37] = "MM- d-yyyy";
								f [38] = "MM-dd-yyyy";
								f [39] = "MMM-d-yyyy";
								f [40] = "MMM- d-yyyy";
								f [41] = "MMM-dd-yyyy";
								f [42] = "MMMM-d-yyyy";
								f [43] = "MMMM- d-yyyy";
								f [44] = "MMMM-dd-yyyy";
								f [45] = "yyyy-M-d";
								f [46] = "yyyy-M-dd";
								f [47] = "yyyy-MM-d";
								f [48] = "yyyy-MM-dd";
								f [49] = "yyyy-MMM-d";
								f [50] = "yyyy-MMM-dd";
								f [51] = "yyyy-MMMM-d";
								f [52] = "yyyy-MMMM-dd";
								// Space-separated forms. A double space in a pattern, as in "M  d
								// yyyy", matches an input whose single-digit day was padded with a
								// space.
								f [53] = "M d yyyy";
								f [54] = " M d yyyy";
								f [55] = "M  d yyyy";
								f [56] = " M  d yyyy";
								f [57] = "M dd yyyy";
								f [58] = " M dd yyyy";
								f [59] = "MM d yyyy";
								f [60] = "MM  d yyyy";
								f [61] = "MM dd yyyy";
								f [62] = "MMM d yyyy";
								f [63] = "MMM  d yyyy";
								f [64] = "MMM dd yyyy";
								f [65] = "MMMM d yyyy";
								f [66] = "MMMM  d yyyy";
								f [67] = "MMMM dd yyyy";
								f [68] = "yyyy M d";
								f [69] = "yyyy  M d";
								f [70] = "yyyy M  d";
								f [71] = "yyyy  M  d";
								f [72] = "yyyy M dd";
								f [73] = "yyyy MM d";
								f [74] = "yyyy MM  d";
								f [75] = "yyyy MM dd";
								f [76] = "yyyy MMM d";
								f [77] = "yyyy MMM  d";
								f [78] = "yyyy MMM dd";
								f [79] = "yyyy MMMM d";
								f [80] = "yyyy MMMM  d";
								f [81] = "yyyy MMMM dd";
								// In format strings "/" is the culture's date separator, not a
								// literal slash. These patterns therefore match whatever separator
								// selectedCulture defines.
								f [82] = "M/d/yyyy";
								f [83] = " M/d/yyyy";
								f [84] = "M/ d/yyyy";
								f [85] = " M/ d/yyyy";
								f [86] = "M/dd/yyyy";
								f [87] = "MM/d/yyyy";
								f [88] = "MM/ d/yyyy";
								f [89] = "MM/dd/yyyy";
								f [90] = "MMM/d/yyyy";
								f [91] = "MMM/ d/yyyy";
								f [92] = "MMM/dd/yyyy";
								f [93] = "MMMM/d/yyyy";
								f [94] = "MMMM/ d/yyyy";
								f [95] = "MMMM/dd/yyyy";
								f [96] = "yyyy/M/d";
								f [97] = "yyyy/ M/d";
								f [98] = "yyyy/M/ d";
								f [99] = "yyyy/ M/ d";
								f [100] = "yyyy/M/dd";
								f [101] = "yyyy/MM/d";
								f [102] = "yyyy/MM/ d";
								f [103] = "yyyy/MM/dd";
								f [104] = "yyyy/MMM/d";
								f [105] = "yyyy/MMM/ d";
								f [106] = "yyyy/MMM/dd";
								f [107] = "yyyy/MMMM/d";
								f [108] = "yyyy/MMMM/ d";
								f [109] = "yyyy/MMMM/dd";
								// Same dotted forms with a trailing literal dot after the last
								// component.
								f [110] = "M.d.yyyy.";
								f [111] = " M.d.yyyy.";
								f [112] = "M. d.yyyy.";
								f [113] = " M. d.yyyy.";
								f [114] = "M.dd.yyyy.";
								f [115] = "MM.d.yyyy.";
								f [116] = "MM. d.yyyy.";
								f [117] = "MM.dd.yyyy.";
								f [118] = "MMM.d.yyyy.";
								f [119] = "MMM. d.yyyy.";
								f [120] = "MMM.dd.yyyy.";
								f [121] = "MMMM.d.yyyy.";
								f [122] = "MMMM. d.yyyy.";
								f [123] = "MMMM.dd.yyyy.";
								f [124] = "yyyy.M.d.";
								f [125] = "yyyy. M.d.";
								f [126] = "yyyy.M. d.";
								f [127] = "yyyy. M. d.";
								f [128] = "yyyy.M.dd.";
								f [129] = "yyyy. M.dd.";
								f [130] = "yyyy.MM.d.";
								f [131] = "yyyy.MM. d.";
								f [132] = "yyyy.MM.dd.";
								f [133] = "yyyy.MMM.d.";
								f [134] = "yyyy.MMM. d.";
								f [135] = "yyyy.MMM.dd.";
								f [136] = "yyyy.MMMM.d.";
								f [137] = "yyyy.MMMM. d.";
								f [138] = "yyyy.MMMM.dd.";
								// From here the two-digit-year forms begin. The century of a "yy"
								// year comes from the calendar of selectedCulture through its
								// two-digit-year limit, not from the pattern itself.
								f [139] = "M.d.yy";
								f [140] = " M.d.yy";
								f [141] = "M. d.yy";
								f [142] = " M. d.yy";
								f [143] = "M.dd.yy";
								f [144] = " M.dd.yy";
								f [145] = "MM.d.yy";
								f [146] = "MM. d.yy";
								f [147] = "MM.dd.yy";
								f [148] = "MMM.d.yy";
								f [149] = "MMM. d.yy";
								f [150] = "MMM.dd.yy";
								f [151] = "MMMM.d.yy";
								f [152] = "MMMM. d.yy";
								f [153] = "MMMM.dd.yy";
								f [154] = "yy.M.d";
								f [155] = "yy. M.d";
								f [156] = "yy.M. d";
								f [157] = "yy. M. d";
								f [158] = "yy.M.dd";
								f [159] = "yy. M.dd";
								f [160] = "yy.MM.d";
								f [161] = "yy.MM. d";
								f [162] = "yy.MM.dd";
								f [163] = "yy.MMM.d";
								f [164] = "yy.MMM. d";
								f [165] = "yy.MMM.dd";
								f [166] = "yy.MMMM.d";
								f [167] = "yy.MMMM. d";
								f [168] = "yy.MMMM.dd";
								f [169] = "M-d-yy";
								f [170] = " M-d-yy";
								f [171] = "M- d-yy";
								f [172] = " M- d-yy";
								f [173] = "M-dd-yy";
								f [174] = " M-dd-yy";
								f [175] = "MM-d-yy";
								f [176] = "MM- d-yy";
								f [177] = "MM-dd-yy";
								f [178] = "MMM-d-yy";
								f [179] = "MMM- d-yy";
								f [180] = "MMM-dd-yy";
								f [181] = "MMMM-d-yy";
								f [182] = "MMMM- d-yy";
								f [183] = "MMMM-dd-yy";
								f [184] = "yy-M-d";
								f [185] = "yy-M-dd";
								f [186] = "yy-MM-d";
								f [187] = "yy-MM-dd";
								f [188] = "yy-MMM-d";
								f [189] = "yy-MMM-dd";
								f [190] = "yy-MMMM-d";
								f [191] = "yy-MMMM-dd";
								f [192] = "M d yy";
								f [193] = " M d yy";
								f [194] = "M  d yy";
								f [195] = " M  d yy";
								f [196] = "M dd yy";
								f [197] = " M dd yy";
								f [198] = "MM d yy";
								f [199] = "MM  d yy";
								f [200] = "MM dd yy";
								f [201] = "MMM d yy";
								f [202] = "MMM  d yy";
								f [203] = "MMM dd yy";
								f [204] = "MMMM d yy";
								f [205] = "MMMM  d yy";
								f [206] = "MMMM dd yy";
								f [207] = "yy M d";
								f [208] = "yy  M d";
								f [209] = "yy M  d";
								f [210] = "yy  M  d";
								f [211] = "yy M dd";
								f [212] = "yy MM d";
								f [213] = "yy MM  d";
								f [214] = "yy MM dd";
								f [215] = "yy MMM d";
								f [216] = "yy MMM  d";
								f [217] = "yy MMM dd";
								f [218] = "yy MMMM d";
								f [219] = "yy MMMM  d";
								f [220] = "yy MMMM dd";
								f [221] = "M/d/yy";
								f [222] = " M/d/yy";
								f [223] = "M/ d/yy";
								f [224] = " M/ d/yy";
								f [225] = "M/dd/yy";
								f [226] = "MM/d/yy";
								f [227] = "MM/ d/yy";
								f [228] = "MM/dd/yy";
								f [229] = "MMM/d/yy";
								f [230] = "MMM/ d/yy";
								f [231] = "MMM/dd/yy";
								f [232] = "MMMM/d/yy";
								f [233] = "MMMM/ d/yy";
								f [234] = "MMMM/dd/yy";
								f [235] = "yy/M/d";
								f [236] = "yy/ M/d";
								f [237] = "yy/M/ d";
								f [238] = "yy/ M/ d";
								f [239] = "yy/M/dd";
								f [240] = "yy/MM/d";
								f [241] = "yy/MM/ d";
								f [242] = "yy/MM/dd";
								f [243] = "yy/MMM/d";
								f [244] = "yy/MMM/ d";
								f [245] = "yy/MMM/dd";
								f [246] = "yy/MMMM/d";
								f [247] = "yy/MMMM/ d";
								f [248] = "yy/MMMM/dd";
								f [249] = "M.d.yy.";
								f [250] = " M.d.yy.";
								f [251] = "M. d.yy.";
								f [252] = " M. d.yy.";
								f [253] = "M.dd.yy.";
								f [254] = "MM.d.yy.";
								f [255] = "MM. d.yy.";
								f [256] = "MM.dd.yy.";
								f [257] = "MMM.d.yy.";
								f [258] = "MMM. d.yy.";
								f [259] = "MMM.dd.yy.";
								f [260] = "MMMM.d.yy.";
								f [261] = "MMMM. d.yy.";
								f [262] = "MMMM.dd.yy.";
								f [263] = "yy.M.d.";
								f [264] = "yy. M.d.";
								f [265] = "yy.M. d.";
								f [266] = "yy. M. d.";
								f [267] = "yy.M.dd.";
								f [268] = "yy. M.dd.";
								f [269] = "yy.MM.d.";
								f [270] = "yy.MM. d.";
								f [271] = "yy.MM.dd.";
								f [272] = "yy.MMM.d.";
								f [273] = "yy.MMM. d.";
								f [274] = "yy.MMM.dd.";
								f [275] = "yy.MMMM.d.";
								f [276] = "yy.MMMM. d.";
								f [277] = "yy.MMMM.dd.";
							} else {
								// Day-first list of 282 patterns. Slots 0 to 140 use four-digit
								// years; slots 141 to 281 are filled by the loop below with
								// two-digit copies.
								f = new string[282];
								// Day-month-year dotted forms; the order of the day and month
								// tokens is the only difference from the month-first list.
								f [0] = "d.M.yyyy";
								f [1] = " d.M.yyyy";
								f [2] = "d. M.yyyy";
								f [3] = " d. M.yyyy";
								f [4] = "dd.M.yyyy";
								f [5] = "dd. M.yyyy";
								f [6] = "d.MM.yyyy";
								f [7] = " d.MM.yyyy";
								f [8] = "dd.MM.yyyy";
								f [9] = "d.MMM.yyyy";
								f [10] = " d.MMM.yyyy";
								f [11] = "dd.MMM.yyyy";
								f [12] = "d.MMMM.yyyy";
								f [13] = " d.MMMM.yyyy";
								f [14] = "dd.MMMM.yyyy";
								// Space-separated day-first forms, including double-space padding
								// variants.
								f [15] = "d M yyyy";
								f [16] = " d M yyyy";
								f [17] = "d  M yyyy";
								f [18] = " d  M yyyy";
								f [19] = "dd M yyyy";
								f [20] = "dd  M yyyy";
								f [21] = "d MM yyyy";
								f [22] = " d MM yyyy";
								f [23] = "dd MM yyyy";
								f [24] = "d MMM yyyy";
								f [25] = " d MMM yyyy";
								f [26] = "dd MMM yyyy";
								f [27] = "d MMMM yyyy";
								f [28] = " d MMMM yyyy";
								f [29] = "dd MMMM yyyy";
								// "/" again stands for the culture's date separator, so these
								// match both slashes and, for example, dots, depending on
								// selectedCulture.
								f [30] = "d/M/yyyy";
								f [31] = " d/M/yyyy";
								f [32] = "d/ M/yyyy";
								f [33] = " d/ M/yyyy";
								f [34] = "dd/M/yyyy";
								f [35] = " d/MM/yyyy";
								f [36] = "d/MM/yyyy";
								f [37] = " d/MM/yyyy";
								f [38] = "dd/MM/yyyy";
								f [39] = "d/MMM/yyyy";
								f [40] = " d/MMM/yyyy";
								f [41] = "dd/MMM/yyyy";
								f [42] = "d/MMMM/yyyy";
								f [43] = " d/MMMM/yyyy";
								f [44] = "dd/MMMM/yyyy";
								// Dotted day-first forms ending in a literal dot.
								f [45] = "d.M.yyyy.";
								f [46] = " d.M.yyyy.";
								f [47] = "d. M.yyyy.";
								f [48] = " d. M.yyyy.";
								f [49] = "dd.M.yyyy.";
								f [50] = "dd. M.yyyy.";
								f [51] = "d.MM.yyyy.";
								f [52] = " d.MM.yyyy.";
								f [53] = "dd.MM.yyyy.";
								f [54] = "d.MMM.yyyy.";
								f [55] = " d.MMM.yyyy.";
								f [56] = "dd.MMM.yyyy.";
								f [57] = "d.MMMM.yyyy.";
								f [58] = " d.MMMM.yyyy.";
								f [59] = "dd.MMMM.yyyy.";
								// The rest of the list: the dash patterns, the year-first patterns of the month-first list and
								// all of these again with two-digit years.
								new[] { "d-M-yyyy", " d-M-yyyy", "d- M-yyyy", " d- M-yyyy", "dd-M-yyyy", "dd- M-yyyy", "d-MM-yyyy", " d-MM-yyyy", "dd-MM-yyyy", "d-MMM-yyyy", " d-MMM-yyyy", "dd-MMM-yyyy", "d-MMMM-yyyy", " d-MMMM-yyyy", "dd-MMMM-yyyy" }.CopyTo (f, 60);
								// These 66 year-first patterns fill slots 75 to 140, so together
								// with the 15 dash patterns at 60 to 74 the first 141 slots are
								// all set before the copy loop reads them.
								new[] { "yyyy.M.d", "yyyy. M.d", "yyyy.M. d", "yyyy. M. d", "yyyy.M.dd", "yyyy. M.dd", "yyyy.MM.d", "yyyy.MM. d", "yyyy.MM.dd", "yyyy.MMM.d", "yyyy.MMM. d", "yyyy.MMM.dd", "yyyy.MMMM.d", "yyyy.MMMM. d", "yyyy.MMMM.dd", "yyyy-M-d", "yyyy-M-dd", "yyyy-MM-d", "yyyy-MM-dd", "yyyy-MMM-d", "yyyy-MMM-dd", "yyyy-MMMM-d", "yyyy-MMMM-dd", "yyyy M d", "yyyy  M d", "yyyy M  d", "yyyy  M  d", "yyyy M dd", "yyyy MM d", "yyyy MM  d", "yyyy MM dd", "yyyy MMM d", "yyyy MMM  d", "yyyy MMM dd", "yyyy MMMM d", "yyyy MMMM  d", "yyyy MMMM dd", "yyyy/M/d", "yyyy/ M/d", "yyyy/M/ d", "yyyy/ M/ d", "yyyy/M/dd", "yyyy/MM/d", "yyyy/MM/ d", "yyyy/MM/dd", "yyyy/MMM/d", "yyyy/MMM/ d", "yyyy/MMM/dd", "yyyy/MMMM/d", "yyyy/MMMM/ d", "yyyy/MMMM/dd", "yyyy.M.d.", "yyyy. M.d.", "yyyy.M. d.", "yyyy. M. d.", "yyyy.M.dd.", "yyyy. M.dd.", "yyyy.MM.d.", "yyyy.MM. d.", "yyyy.MM.dd.", "yyyy.MMM.d.", "yyyy.MMM. d.", "yyyy.MMM.dd.", "yyyy.MMMM.d.", "yyyy.MMMM. d.", "yyyy.MMMM.dd." }.CopyTo (f, 75);
								// Each four-digit pattern is copied with "yyyy" replaced by "yy".
								// For example, f[0] "d.M.yyyy" becomes f[141] "d.M.yy", and f[140]
								// becomes f[281], the last slot.
								for (int i = 0; i < 141; i++)
									f [141 + i] = f [i].Replace ("yyyy", "yy");
							}

							// A date format file overrides the leading patterns only when system
							// dates are off and the file exists. The pattern list and this file
							// are both reread for every row in range, not once per import.
							if (!MainWindow.UseSystemDate && System.IO.File.Exists (DateFormatFileName)) {
								// The file is opened with FileMode.Open and read as UTF-8.
								System.IO.StreamReader SR = new System.IO.StreamReader (System.IO.File.Open (DateFormatFileName, System.IO.FileMode.Open), System.Text.Encoding.UTF8);
								try {
									// Up to ten lines replace f[0] through f[9] one by one. For
									// example, a file with three non-empty lines replaces only
									// f[0] to f[2], and the remaining built-in patterns stay in
									// place.
									for (int i = 0; i < 10; i++) {
										tmp2 = SR.ReadLine ();
										// ReadLine returns null at the end of the file, so a short
										// file leaves the later slots untouched. Empty lines also
										// keep the built-in pattern in their slot.
										if (!string.IsNullOrEmpty (tmp2))
											f [i] = tmp2;
									}
								} catch {
								} finally {
									// Any read error is swallowed by the empty catch, which leaves
									// whatever slots were already replaced in place. The reader is
									// disposed in finally on both paths.
									if (SR != null)
										SR.Dispose ();
								}
							}

							// Column 1. Each block compares one combo box's selected value with
							// the target values and copies the cleaned column text into the
							// matching field. When two combo boxes name the same target, the later
							// block wins, because it runs afterwards and overwrites the field.
							if (parts.Count > 0) {
								if (cboxN1.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN1.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN1.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty);
								// The try guards the regex and the parse. A thrown exception is
								// treated the same as a failed parse: one more CateFlag and
								// today's date.
								try {
									// TryParseExact tries the patterns in f against the whole
									// cleaned text with selectedCulture, and succeeds if any one
									// of them matches. On failure it sets date to
									// DateTime.MinValue, which is why the branch below assigns
									// today again.
									if (cboxN1.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN1.SelectedValue == valueL4ComboOut) {
												// The repeated combo box test is always true here.
												// Each column whose date fails adds one to CateFlag,
												// so a row can add more than one if several columns
												// are mapped to the date.
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									// Same fallback as a failed parse, but reached through an
									// exception.
									if (cboxN1.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								// The price column is cleaned with RemovedPrice, not RemovedAll,
								// so the price has its own set of characters to strip.
								if (cboxN1.SelectedValue == valueL5ComboOut) {
									// The code reads priceD right after ConvertablePrice returns
									// true and takes the converted value from it. The sign of
									// priceD decides income or expense, and the stored price is
									// always non-negative.
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										// Worked cases: priceD 12.50 gives price 12.50 and income
										// (0). priceD -12.50 gives price 12.50 and expense (1).
										// priceD 0 fails the > 0 test, so price becomes 0 with
										// expense (1), and it is still imported because it no
										// longer equals the marker value.
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										// continue leaves this row at once. It is not counted as
										// invalid, creates no category or account, and the later
										// columns and the joining of address and tag into the note
										// are skipped.
										noPrice++;
										continue;
									}
								}
								// The note, six address fields and tag are kept apart here and
								// only joined into the note after all columns are read.
								if (cboxN1.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN1.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN1.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN1.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN1.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN1.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN1.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN1.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty);
								// The account text feeds both the automatic account creation and
								// the duplicate comparison.
								if (cboxN1.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [0], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 2 (parts[1], cboxN2): same mapping as column 1. It can
							// overwrite any field column 1 set, including a date or a price.
							if (parts.Count > 1) {
								if (cboxN2.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN2.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN2.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									// A second column mapped to the date parses again; success
									// replaces the earlier date, and failure resets it to today
									// even if column 1 parsed it.
									if (cboxN2.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN2.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN2.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN2.SelectedValue == valueL5ComboOut) {
									// A price column here fails independently: an unconvertible
									// value skips the whole row even if column 1 already gave a
									// good price.
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN2.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN2.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN2.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN2.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN2.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN2.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN2.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN2.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN2.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [1], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 3 (parts[2], cboxN3): same mapping, overwriting earlier
							// columns for any shared target.
							if (parts.Count > 2) {
								if (cboxN3.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN3.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN3.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									if (cboxN3.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN3.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN3.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN3.SelectedValue == valueL5ComboOut) {
									// Each price conversion reads priceD again, so the value
									// always comes from the latest call.
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN3.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN3.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN3.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN3.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN3.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN3.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN3.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN3.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN3.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [2], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 4 (parts[3], cboxN4): same mapping.
							if (parts.Count > 3) {
								if (cboxN4.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN4.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN4.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									if (cboxN4.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN4.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN4.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN4.SelectedValue == valueL5ComboOut) {
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											// The negation turns an expense amount positive:
											// priceD -3 stores 3 with incomeOrExpense 1.
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN4.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN4.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN4.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN4.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN4.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN4.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN4.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN4.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN4.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [3], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 5 (parts[4], cboxN5): same mapping.
							if (parts.Count > 4) {
								if (cboxN5.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN5.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN5.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									if (cboxN5.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN5.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN5.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN5.SelectedValue == valueL5ComboOut) {
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										// The skip increments noPrice and moves on to the next
										// transaction; the counter is reported after the loop.
										noPrice++;
										continue;
									}
								}
								if (cboxN5.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN5.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN5.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN5.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN5.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN5.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN5.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN5.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN5.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [4], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 6 (parts[5], cboxN6): same mapping.
							if (parts.Count > 5) {
								if (cboxN6.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN6.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN6.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									// Stripping RemovedAll before parsing removes the listed
									// characters from the date text as well, so a pattern must
									// match the text without them.
									if (cboxN6.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN6.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN6.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN6.SelectedValue == valueL5ComboOut) {
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN6.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN6.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN6.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN6.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN6.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN6.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN6.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN6.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN6.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [5], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 7 (parts[6], cboxN7): same mapping.
							if (parts.Count > 6) {
								if (cboxN7.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN7.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN7.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									if (cboxN7.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN7.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN7.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN7.SelectedValue == valueL5ComboOut) {
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN7.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN7.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN7.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN7.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN7.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN7.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN7.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN7.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN7.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [6], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 8 (parts[7], cboxN8): same mapping.
							if (parts.Count > 7) {
								if (cboxN8.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN8.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN8.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									if (cboxN8.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN8.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN8.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN8.SelectedValue == valueL5ComboOut) {
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN8.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN8.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN8.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN8.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN8.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN8.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN8.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN8.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN8.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [7], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 9 (parts[8], cboxN9): same mapping.
							if (parts.Count > 8) {
								if (cboxN9.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN9.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN9.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									if (cboxN9.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN9.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN9.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN9.SelectedValue == valueL5ComboOut) {
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN9.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN9.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN9.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN9.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN9.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN9.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN9.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN9.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN9.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [8], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 10 (parts[9], cboxN10): same mapping.
							if (parts.Count > 9) {
								if (cboxN10.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN10.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN10.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									if (cboxN10.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN10.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN10.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN10.SelectedValue == valueL5ComboOut) {
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN10.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN10.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN10.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN10.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN10.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN10.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN10.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN10.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN10.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [9], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 11 (parts[10], cboxN11): same mapping.
							if (parts.Count > 10) {
								if (cboxN11.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN11.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN11.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									if (cboxN11.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN11.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN11.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN11.SelectedValue == valueL5ComboOut) {
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN11.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN11.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN11.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN11.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN11.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN11.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN11.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN11.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN11.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [10], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 12 (parts[11], cboxN12): same mapping.
							if (parts.Count > 11) {
								if (cboxN12.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN12.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN12.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									if (cboxN12.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN12.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN12.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN12.SelectedValue == valueL5ComboOut) {
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN12.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN12.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN12.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN12.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN12.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN12.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN12.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN12.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN12.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [11], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 13 (parts[12], cboxN13): same mapping.
							if (parts.Count > 12) {
								if (cboxN13.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN13.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN13.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									if (cboxN13.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN13.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN13.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN13.SelectedValue == valueL5ComboOut) {
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN13.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN13.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN13.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN13.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN13.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN13.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN13.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN13.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN13.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [12], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							// Column 14 (parts[13], cboxN14): same mapping, and the last entry
							// added to parts.
							if (parts.Count > 13) {
								if (cboxN14.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN14.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN14.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									if (cboxN14.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN14.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN14.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN14.SelectedValue == valueL5ComboOut) {
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN14.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN14.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN14.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN14.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN14.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN14.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN14.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN14.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN14.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [13], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}
							if (parts.Count > 14) {
								if (cboxN15.SelectedValue == valueL1ComboOut)
									name = System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN15.SelectedValue == valueL2ComboOut)
									category = System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN15.SelectedValue == valueL3ComboOut)
									subcategory = System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty);
								try {
									if (cboxN15.SelectedValue == valueL4ComboOut)
										if (!DateTime.TryParseExact (System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty), f, selectedCulture, System.Globalization.DateTimeStyles.None, out date))
											if (cboxN15.SelectedValue == valueL4ComboOut) {
												CateFlag++;
												date = DateTime.Today;
											}
								} catch {
									if (cboxN15.SelectedValue == valueL4ComboOut) {
										CateFlag++;
										date = DateTime.Today;
									}
								}
								if (cboxN15.SelectedValue == valueL5ComboOut) {
									if (ConvertablePrice (System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedPrice + "]", string.Empty))) {
										if (priceD > 0) {
											price = priceD;
											incomeOrExpense = 0;
										}	// income
										else {
											price = -priceD;
											incomeOrExpense = 1;
										}	// expense
									} else {
										noPrice++;
										continue;
									}
								}
								if (cboxN15.SelectedValue == valueL7ComboOut)
									note = System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN15.SelectedValue == valueL8ComboOut)
									address1 = System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN15.SelectedValue == valueL9ComboOut)
									address2 = System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN15.SelectedValue == valueL10ComboOut)
									address3 = System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN15.SelectedValue == valueL11ComboOut)
									address4 = System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN15.SelectedValue == valueL12ComboOut)
									address5 = System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN15.SelectedValue == valueL13ComboOut)
									address6 = System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN15.SelectedValue == valueL14ComboOut)
									tag = System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty);
								if (cboxN15.SelectedValue == valueL6ComboOut)
									account = System.Text.RegularExpressions.Regex.Replace (parts [14], "[" + MainWindow.RemovedAll + "]", string.Empty);
							}

							// Address parts and then the tag are appended to the note in a fixed
							// order, each joined with ", " and only when not empty. For example,
							// note "a", address1 "b", address3 "c" and tag "d" give "a, b, c, d",
							// and with an empty note the first non-empty part starts it with no
							// leading comma.
							if (address1.Length != 0) {
								if (note.Length != 0)
									note += ", " + address1;
								else
									note = address1;
							}
							if (address2.Length != 0) {
								if (note.Length != 0)
									note += ", " + address2;
								else
									note = address2;
							}
							if (address3.Length != 0) {
								if (note.Length != 0)
									note += ", " + address3;
								else
									note = address3;
							}
							if (address4.Length != 0) {
								if (note.Length != 0)
									note += ", " + address4;
								else
									note = address4;
							}
							if (address5.Length != 0) {
								if (note.Length != 0)
									note += ", " + address5;
								else
									note = address5;
							}
							if (address6.Length != 0) {
								if (note.Length != 0)
									note += ", " + address6;
								else
									note = address6;
							}
							// The tag goes last, after all address parts, so it ends the combined
							// note.
							if (tag.Length != 0) {
								if (note.Length != 0)
									note += ", " + tag;
								else
									note = tag;
							}

							// A row needs a name and a price from a mapped price column. A mapped
							// price that is zero passes, because only the marker value counts as
							// missing.
							if (name == "")
								invalid++;
							else if (price == 0.000001m)
								invalid++;
							else {
								// Automaticly save Category
								if (cboxAutoCat.IsChecked == true) {
									// inputOK stays true while no top-level category matches;
									// inputOK2 stays true while no matching subcategory under that
									// category exists. parentnumber ends up as the number of the
									// matched or newly added top-level category.
									Boolean inputOK = true, inputOK2 = true;
									int parentnumber = 0;

									// One pass checks both levels. A top-level entry (Parent 0)
									// matches on name and type. A child entry matches when its
									// name equals subcategory, its type matches and its parent,
									// found by an inner scan, is named category with the same
									// type.
									foreach (TransCat iTransCat in MainWindow.TransCategories) {
										// With no category nothing is checked or added; the two
										// add steps below also require a non-empty category.
										if (category == "")
											break;
										if (iTransCat.Parent == 0) {
											if (iTransCat.Name == category && iTransCat.CategoryType == incomeOrExpense) {
												inputOK = false;
												parentnumber = iTransCat.Number;
											}
										} else {
											// The parent test keeps an equally named subcategory
											// under a different category from blocking the
											// addition.
											if (iTransCat.Name == subcategory && iTransCat.CategoryType == incomeOrExpense) {
												foreach (TransCat iTransCat2 in MainWindow.TransCategories) {
													if (iTransCat.Parent == iTransCat2.Number && iTransCat2.Name == category && iTransCat2.CategoryType == incomeOrExpense) {
														inputOK2 = false;
														break;
													}
												}
											}
										}
									}

									// The new top-level category takes the next free number, with
									// 0 where the subcategory call below passes a parent number.
									// parentnumber is set first, so the subcategory added next is
									// linked to it.
									if (inputOK && category != "") {
										parentnumber = NextFreeTransCatNumber ();
										MainWindow.TransCategories.Add (new TransCat (incomeOrExpense, parentnumber, 0, category));
										MainWindow.NeedDocumentSave = true;
									}

									// If the category already existed, parentnumber came from the
									// scan above, so a new subcategory is attached to that
									// existing entry.
									if (inputOK2 && subcategory != "" && category != "") {
										MainWindow.TransCategories.Add (new TransCat (incomeOrExpense, NextFreeTransCatNumber (), parentnumber, subcategory));
										MainWindow.NeedDocumentSave = true;
									}
								}

								// Automaticly save Account
								if (cboxAutoAcc.IsChecked == true) {
									// An account is matched by name alone. An empty account
									// matches any existing account with an empty name, and is
									// never added anyway because of the check below.
									Boolean inputOK = true;

									foreach (Account iAccount in MainWindow.Accounts) {
										if (iAccount.Name == account) {
											inputOK = false;
											break;
										}
									}

									// The bound keeps Convert.ToByte from throwing an
									// OverflowException, since a byte holds at most 255.
									// NextFreeAccountNumber is called once for the test and again
									// for the value.
									if (inputOK && account != "" && NextFreeAccountNumber () < 256) {
										MainWindow.Accounts.Add (new Account (Convert.ToByte (NextFreeAccountNumber ()), account, "", "Generated by importing", 0, DateTime.Today));
										MainWindow.NeedDocumentSave = true;
									}
								}
								// copyInputOK turns true only when duplicate removal is on and an
								// equal transaction is already in TempTransactions, including ones
								// added earlier in this same run.
								Boolean copyInputOK = false;
								if (cboxDelDupl.IsChecked == true) {
									foreach (Transact iTransact in TempTransactions) {
										// All eight fields must be equal. Price is compared as a
										// decimal value, so 12.5 and 12.50 count as equal, and
										// dates compare by their full value including the time
										// part.
										if (incomeOrExpense == iTransact.IE &&
								            name == iTransact.Name &&
								            price == iTransact.Price &&
								            date == iTransact.Date &&
								            category == iTransact.Category &&
								            subcategory == iTransact.SubCategory &&
								            account == iTransact.Account &&
								            note == iTransact.Note) {
											copyInputOK = true;
											break;
										}
									}
								}

								// The added transaction fills the remaining constructor arguments
								// with 0, false and empty strings. IEflag counts only added rows,
								// not skipped duplicates.
								if (!copyInputOK) {
									TempTransactions.Add (new Transact (incomeOrExpense, name, price, date, category, subcategory, account, note, 0, false, "", "", "", "", "", ""));
									IEflag++;
								}
							}
						}
				}

				// The three warnings are shown one after another, each only when its counter is
				// above zero, and before the review dialog or the result message.
				if (invalid > 0)
					System.Windows.MessageBox.Show (invalid.ToString () + " " + L1024, L9800, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
				// The message puts the count between two text parts: L1025, the number of failed
				// dates, then L1026.
				if (CateFlag > 0)
					System.Windows.MessageBox.Show (L1025 + " " + CateFlag.ToString () + " " + L1026, L9800, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
				if (noPrice > 0)
					System.Windows.MessageBox.Show (noPrice.ToString () + " " + L1041, L9800, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
				// The review dialog opens only when at least one row was added; otherwise the
				// information box reports the count, which is then zero.
				if (IEflag > 0) {
					ImportedQIFTransC ImportedQIFTrans = new ImportedQIFTransC ();
					double tmpWinSize = 0;
					// Saved sizes are keyed by the dialog's WinName plus "W" or "H". A missing key
					// leaves that dimension as the dialog sets it.
					if (MainWindow.winSizes.TryGetValue (ImportedQIFTrans.WinName + "W", out tmpWinSize))
						ImportedQIFTrans.Width = tmpWinSize;
					if (MainWindow.winSizes.TryGetValue (ImportedQIFTrans.WinName + "H", out tmpWinSize))
						ImportedQIFTrans.Height = tmpWinSize;
					// Setting Owner before ShowDialog ties the dialog to this window, and
					// ShowDialog blocks until it closes, so the check below sees its result.
					ImportedQIFTrans.Owner = this;
					ImportedQIFTrans.ShowDialog ();
					// ImportedTransButton is read after the dialog returns. It is reset to empty
					// before Close, so a later check does not see the old value.
					if (ImportedTransButton == "Load" || ImportedTransButton == "Cancel") {
						ImportedTransButton = ""; Close ();
					}
				} else
					System.Windows.MessageBox.Show (L1027 + " " + IEflag.ToString (), L9801, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
			} else {
				// A missing file name is reported first, without looking at errorCode.
				if (tboxImport.Text == "")
					System.Windows.MessageBox.Show (L1028, L9800, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
				else {
					// The error message is picked by errorCode; values other than 1, 10 and 11
					// show no message at all.
					if (errorCode == 1)
						System.Windows.MessageBox.Show (L1029, L9800, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
					if (errorCode == 10)
						System.Windows.MessageBox.Show (L1030, L9800, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
					if (errorCode == 11)
						System.Windows.MessageBox.Show (L1031, L9800, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
				}
			}
			// This undoes the "§" substitution and the escaping made at the start, so the shared
			// setting keeps the value the user chose. Both exit paths reach this point, because
			// nothing between the substitution and here returns early.
			MainWindow.RemovedAll = removedAll;
			MainWindow.RemovedPrice = removedPrice;

			// Sorting runs after every click, whichever branch ran, so categories and accounts
			// added automatically are put in order along with the existing ones.
			SortingCategories ();
			SortingAccounts ();
		}
	}
}
