/*
 * Lists every payee in MainWindow.Payees in a grid, with income and expense totals and a
 * transaction count computed from MainWindow.Transactions, and edits the selected payee in a
 * details panel. LoadPayeesToList adds rows in MainWindow.Payees order, so
 * lviewAccounts.SelectedIndex is used directly as an index into that collection, and saves and
 * deletions rebuild the rows afterwards. The attachments and links of the payee being edited are
 * staged in the shared lists MainWindow.Attachments_localP and MainWindow.Links_localP. Each list
 * is shown through 25 fixed menu slots, and SavePayee copies it into the payee. Renaming a payee
 * rewrites the payee name in matching transactions and recurrences. Deleting a payee that
 * transactions still use first shows a DelTransListByPayeeC dialog, and the outcome comes back
 * through the static fields deletePayee and transferPayee. Changes set MainWindow flags such as
 * NeedDocumentSave, needUpdate and IsPayChange and write no file themselves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Win32;
using Microsoft.Windows.Controls;
using MessageBox = Microsoft.Windows.Controls.MessageBox;

namespace obbevan
{
  /// <summary>
  /// Interaction logic for PayeeWinC.xaml
  /// </summary>
  public partial class PayeeWinC : Window
  {
    /// <summary>
    /// Key prefix for this window's stored size: Window_Closing_1 writes WinName + "W" and WinName
    /// + "H", which gives the keys "PayeeWinCW" and "PayeeWinCH" in MainWindow.winSizes.
    /// </summary>
    public String WinName = "PayeeWinC";
    /// <summary>
    /// Read by PurgeTranslistbyDelPayee after the DelTransListByPayeeC dialog closes. When it is
    /// empty, transactions and recurrences of the deleted payee are dropped. When it is set, they
    /// are kept and their payee is replaced with this name. It is static, so it can be assigned
    /// without a reference to this window.
    /// </summary>
    public static String transferPayee = "";
    /// <summary>
    /// Read after the DelTransListByPayeeC dialog closes. Only the value 1 lets
    /// PurgeTranslistbyDelPayee rewrite the transaction lists and lets btnDelAcc_Click remove a
    /// payee that transactions still use.
    /// </summary>
    public static byte deletePayee = 0;
    /// <summary>
    /// Set by btnDelAcc_Click. It is true when at least one transaction's Payee equals the selected
    /// payee's Description, and that is what decides whether the purge dialog is shown.
    /// </summary>
    private Boolean isDelPayeeinTransList;
    /// <summary>
    /// Scratch list for LoadToAutoComp. It is cleared and refilled on each call, so it only ever
    /// holds the current descriptions.
    /// </summary>
    private List<String> payeeList = new List<String>();
    /// <summary>
    /// Description of the payee to preselect. Window_Loaded compares it with each payee's
    /// Description and falls back to the first row when none matches.
    /// </summary>
    public String selectedPayee = "";
    /// <summary>
    /// Result of the last duplicate check in btnSave_Click: 0x00 means the name was free and the
    /// payee was saved, 0x01 means another payee already has it, 0x02 means the description was
    /// empty and nothing was saved.
    /// </summary>
    private Byte findInData = 0x00;

    public PayeeWinC()
    {
      InitializeComponent();
    }
    private void WindowCloseButton_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }
    /// <summary>
    /// Lets the borderless window be moved by dragging. DragMove needs the left mouse button to be
    /// down when it is called.
    /// </summary>
    private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
    {
      this.DragMove();
    }

    /// <summary>
    /// Prepares the window: resets the staging lists, builds the localized grid, fills rows and
    /// autocomplete, then selects a row. Selecting a row raises lviewAccounts_SelectionChanged,
    /// which fills the details panel.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // The staging lists are static on MainWindow and shared with other windows. They are emptied
      // here so attachments or links staged elsewhere do not show up against a payee.
      MainWindow.Attachments_localP.Clear();
      MainWindow.Links_localP.Clear();

      // Must run before LoadPayeesToList, because LoadPayeesToList casts lviewAccounts.View to the
      // GridView that is created here.
      SetLanguageText();
      LoadPayeesToList();
      LoadToAutoComp();
      // First provisional selection. The search below overrides it with selectedPayee's row when a
      // match exists.
      if (lviewAccounts.Items.Count != 0)
      {
        lviewAccounts.SelectedIndex = 0;
      }

      // Moves keyboard focus to the first focusable control, so keys typed right after opening
      // reach the window.
      this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
      // SelectionChanged also disables Save, but the assignments below only raise it when the
      // index actually changes, so Save is disabled here as well.
      btnSave.IsEnabled = false; // without any changes in 'Account details' the 'Add' button is disable
      // n counts positions in MainWindow.Payees and m keeps -1 until a description matches. With
      // Payees [A, B, C] and selectedPayee "B", the loop stops with n = 1 and m = 1, so row 1 is
      // selected.
      Int32 m = -1;
      Int32 n = -1;
      foreach (Payee pay in MainWindow.Payees)
      {
        n++;
        if (pay.Description == selectedPayee)
        {
          m = n;
          break;
        }
      }
      lviewAccounts.SelectedIndex = m;
      // No payee matched (for example, selectedPayee is empty and no description is empty) but
      // payees exist, so the first row is selected instead of leaving nothing selected.
      if ((lviewAccounts.SelectedIndex == -1) && (MainWindow.Payees.Count > 0))
      {
        lviewAccounts.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Localizes the window in two passes. It first builds the grid columns with translated
    /// headers, then sets the static labels, tooltips and menu headers. Each text falls back to a
    /// built-in English default or to the XAML text when its key is missing from MainWindow.Lang.
    /// </summary>
    private void SetLanguageText()
    {
      // English defaults for the column headers. A default is replaced only when TryGetValue finds
      // its key, so a partial language table still yields a complete header row.
      String lanitem = "Description";
      String lanitemWeb = "Web";
      String lanitemEmail = "Email";
      String lanitemAddress = "Address";
      String lanitemPhone = "Phone";
      String lanitemNotes = "Notes";
      String lanitemAttachment = "Attachment";
      String lanitemLink = "Link";

      String lanitemTotalIncome = "Total incomes";
      String lanitemTotalExpense = "Total expenses";
      String lanitemTransactions = "Transactions";

      // Out targets for the lookups. Their initial values are never used, because a failed
      // TryGetValue leaves the default above untouched.
      String tmps = "";
      String tmpsWeb = "";
      String tmpsEmail = "";
      String tmpsAddress = "";
      String tmpsPhone = "";
      String tmpsNotes = "";
      String tmpsAttachment = "";
      String tmpsLink = "";
      String tmpsTotalIncome = "";
      String tmpsTotalExpense = "";
      String tmpsTransactions = "";

      if (MainWindow.Lang.TryGetValue("9900", out tmps))
      {
        lanitem = tmps;
      }
      if (MainWindow.Lang.TryGetValue("0951", out tmpsWeb))
      {
        lanitemWeb = tmpsWeb;
      }
      if (MainWindow.Lang.TryGetValue("0952", out tmpsEmail))
      {
        lanitemEmail = tmpsEmail;
      }
      if (MainWindow.Lang.TryGetValue("0953", out tmpsAddress))
      {
        lanitemAddress = tmpsAddress;
      }
      if (MainWindow.Lang.TryGetValue("0954", out tmpsPhone))
      {
        lanitemPhone = tmpsPhone;
      }
      if (MainWindow.Lang.TryGetValue("9907", out tmpsNotes))
      {
        lanitemNotes = tmpsNotes;
      }
      if (MainWindow.Lang.TryGetValue("2502", out tmpsAttachment))
      {
        lanitemAttachment = tmpsAttachment;
      }
      if (MainWindow.Lang.TryGetValue("2520", out tmpsLink))
      {
        lanitemLink = tmpsLink;
      }
      if (MainWindow.Lang.TryGetValue("2453", out tmpsTotalIncome))
      {
        lanitemTotalIncome = tmpsTotalIncome;
      }
      if (MainWindow.Lang.TryGetValue("2454", out tmpsTotalExpense))
      {
        lanitemTotalExpense = tmpsTotalExpense;
      }
      if (MainWindow.Lang.TryGetValue("0434", out tmpsTransactions))
      {
        lanitemTransactions = tmpsTransactions;
      }

      // Builds the column set in code each time the window loads. The order of the Add calls is
      // the initial column order, and AllowsColumnReorder lets the user drag columns around
      // afterwards.
      GridView gridView = new GridView();
      gridView.AllowsColumnReorder = true;
      // Width NaN makes each column size itself to its content. The binding paths Name, Web,
      // Email, Address and Phone must match property names of the anonymous row objects built in
      // LoadPayeesToList.
      gridView.Columns.Add(new GridViewColumn
      {
        HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
        DisplayMemberBinding = new System.Windows.Data.Binding("Name"),
        Header = lanitem,
        Width = double.NaN
      });
      gridView.Columns.Add(new GridViewColumn
      {
        HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
        DisplayMemberBinding = new System.Windows.Data.Binding("Web"),
        Header = lanitemWeb,
        Width = double.NaN
      });
      gridView.Columns.Add(new GridViewColumn
      {
        HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
        DisplayMemberBinding = new System.Windows.Data.Binding("Email"),
        Header = lanitemEmail,
        Width = double.NaN
      });
      gridView.Columns.Add(new GridViewColumn
      {
        HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
        DisplayMemberBinding = new System.Windows.Data.Binding("Address"),
        Header = lanitemAddress,
        Width = double.NaN
      });
      gridView.Columns.Add(new GridViewColumn
      {
        HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
        DisplayMemberBinding = new System.Windows.Data.Binding("Phone"),
        Header = lanitemPhone,
        Width = double.NaN
      });
      // The two total columns and the transaction-count column have no DisplayMemberBinding.
      // LoadPayeesToList gives them right-aligned cell templates, picking each column by comparing
      // its header with the caption looked up under the same key.
      gridView.Columns.Add(new GridViewColumn
      {
        HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
        Header = lanitemTotalIncome,
        Width = double.NaN
      });
      gridView.Columns.Add(new GridViewColumn
      {
        HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
        Header = lanitemTotalExpense,
        Width = double.NaN
      });
      gridView.Columns.Add(new GridViewColumn
      {
        HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
        Header = lanitemTransactions,
        Width = double.NaN
      });
      // Link1 and Attachment1 show either the number of links or attachments, or "-" when there
      // are none, as computed in LoadPayeesToList.
      gridView.Columns.Add(new GridViewColumn
      {
        HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
        DisplayMemberBinding = new System.Windows.Data.Binding("Link1"),
        Header = lanitemLink,
        Width = double.NaN
      });
      gridView.Columns.Add(new GridViewColumn
      {
        HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
        DisplayMemberBinding = new System.Windows.Data.Binding("Attachment1"),
        Header = lanitemAttachment,
        Width = double.NaN
      });
      // Note is shown with its CRLF pairs removed and trimmed, so a multi-line note fits in one
      // cell.
      gridView.Columns.Add(new GridViewColumn
      {
        HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
        DisplayMemberBinding = new System.Windows.Data.Binding("Note"),
        Header = lanitemNotes,
        Width = double.NaN
      });
      // Replaces any earlier view, so calling this method again rebuilds the columns rather than
      // adding more.
      lviewAccounts.View = gridView;

      // Second pass: texts for controls declared in XAML. When a key is missing, the control keeps
      // its XAML text, because nothing is assigned.
      string tmp = "";
      if (MainWindow.Lang.TryGetValue("0270", out tmp))
      {
        tblockAccWinTitle.Text = tmp;
      }
      if (MainWindow.Lang.TryGetValue("0950", out tmp)) //Accounts list
      {
        tblockAccList.Text = tmp;
      }
      if (MainWindow.Lang.TryGetValue("0955", out tmp)) //Add new account
      {
        tblockAddNewAccBtn.Text = tmp;
      }
      if (MainWindow.Lang.TryGetValue("0956", out tmp)) //Delete account
      {
        tblockDelAccBtn.Text = tmp;
      }
      if (MainWindow.Lang.TryGetValue("0958", out tmp)) // Account details
      {
        tblockAccdetails.Text = tmp;
      }
      if (MainWindow.Lang.TryGetValue("9900", out tmp))
      {
        tblockName.Text = tmp;
      }
      if (MainWindow.Lang.TryGetValue("0951", out tmp))
      {
        tblockWeb.Text = tmp;
      }
      if (MainWindow.Lang.TryGetValue("0952", out tmp))
      {
        tblockEmail.Text = tmp;
      }
      if (MainWindow.Lang.TryGetValue("0953", out tmp))
      {
        tblockAddress.Text = tmp;
      }
      if (MainWindow.Lang.TryGetValue("0954", out tmp))
      {
        tblockPhone.Text = tmp;
      }
      if (MainWindow.Lang.TryGetValue("9907", out tmp)) //Notes
      {
        tblockNotes.Text = tmp;
      }
      if (MainWindow.Lang.TryGetValue("0957", out tmp)) //Save
      {
        tblockSaveBtn.Text = tmp;
      }
      if (MainWindow.Lang.TryGetValue("1816", out tmp))
      {
        mmAnother.Header = tmp;
      }
      if (MainWindow.Lang.TryGetValue("1403", out tmp)) //List of related transactions
      {
        cmTransList.Header = tmp;
      }
      // Both link buttons use key 0202 for their tooltip, so one lookup result serves both.
      if (MainWindow.Lang.TryGetValue("0202", out tmp)) //Open link
      {
        btnWeb.ToolTip = tmp;
      }
      if (MainWindow.Lang.TryGetValue("0202", out tmp)) //Open link
      {
        btnEmail.ToolTip = tmp;
      }
      if (MainWindow.Lang.TryGetValue("1403", out tmp)) //List of related transactions
      {
        btnList.ToolTip = tmp;
      }
      // The context-menu headers get "..." appended to the looked-up text, which marks that the
      // item opens a dialog.
      if (MainWindow.Lang.TryGetValue("2501", out tmp)) //Add file(s)...
      {
        miAAdd.Header = tmp + "...";
      }
      if (MainWindow.Lang.TryGetValue("2503", out tmp)) //Edit file(s)...
      {
        miAEdit.Header = tmp + "...";
      }
      if (MainWindow.Lang.TryGetValue("2521", out tmp)) //Add link(s)...
      {
        miLAdd.Header = tmp + "...";
      }
      if (MainWindow.Lang.TryGetValue("2523", out tmp)) //Edit link(s)...
      {
        miLEdit.Header = tmp + "...";
      }
      if (MainWindow.Lang.TryGetValue("2524", out tmp)) //Links
      {
        sbtnLinks.ToolTip = tmp;
      }
      if (MainWindow.Lang.TryGetValue("2500", out tmp)) //Attachments
      {
        sbtnAttachments.ToolTip = tmp;
      }
    }

    /// <summary>
    /// Rebuilds the grid rows from MainWindow.Payees, one anonymous object per payee in collection
    /// order. That order is what lets other handlers use SelectedIndex as a payee index. It also
    /// attaches cell templates to the totals columns and refreshes auto-sized column widths.
    /// </summary>
    private void LoadPayeesToList()
    {
      String AttachmentsVis = "";
      String LinksVis = "";

      // Clearing the items drops the current selection. That raises lviewAccounts_SelectionChanged
      // with index -1, which disables the details panel and empties both staging lists. Callers
      // that need a selection set one again after this call.
      lviewAccounts.Items.Clear();

      // These captions must equal the headers set in SetLanguageText for the template matching
      // below to find the totals columns. The trailing comments name the language keys used for
      // each.
      String lS_TIncome = "Total income"; //2453
      String lS_TExpense = "Total expense"; //2454
      String lS_Transactions = "Transactions"; //0434

      String tmp1 = "";
      String tmp2 = "";
      String tmp3 = "";

      if (MainWindow.Lang.TryGetValue("2453", out tmp1))
      {
        lS_TIncome = tmp1;
      }
      if (MainWindow.Lang.TryGetValue("2454", out tmp2))
      {
        lS_TExpense = tmp2;
      }
      if (MainWindow.Lang.TryGetValue("0434", out tmp3))
      {
        lS_Transactions = tmp3;
      }
      // Walks the current columns. The three totals columns get a cell template and are skipped by
      // continue, and every other column gets its width refreshed.
      foreach (GridViewColumn column in
                ((GridView)lviewAccounts.View).Columns)
      {
        if (column.Header == lS_TIncome)
        {
          column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceI");
          continue;
        }
        if (column.Header == lS_TExpense)
        {
          column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccPriceE");
          continue;
        }
        if (column.Header == lS_Transactions)
        {
          column.CellTemplate = (DataTemplate)FindResource("RightAlignTemplate_DelAccNo");
          continue;
        }
        // Setting an auto-sized column to its actual width and then back to NaN makes it measure
        // again, so it fits the new row content rather than the widest content seen before.
        if (System.Double.IsNaN(column.Width))
          column.Width = column.ActualWidth;
        column.Width = Double.NaN;
      }

      // One row per payee, in the same order as MainWindow.Payees, so row i describes
      // MainWindow.Payees[i].
      foreach (Payee account in MainWindow.Payees)
      {
        // The attachment cell shows "-" for a null or empty collection, otherwise the count. For
        // example, three files give "3".
        AttachmentsVis = "-";
        if (account.AttachedFiles != null)
        {
          if (account.AttachedFiles.Count == 0)
          {
            AttachmentsVis = "-";
          }
          else
          {
            AttachmentsVis = account.AttachedFiles.Count.ToString();
          }
        }
        LinksVis = "-";
        if (account.Links != null)
        {
          if (account.Links.Count == 0)
          {
            LinksVis = "-";
          }
          else
          {
            LinksVis = account.Links.Count.ToString();
          }
        }

        // Totals are summed over MainWindow.Transactions by exact Description match. Rows with IE
        // 0 go to TIncome and rows with IE 1 go to TExpense, while TransCount counts every match.
        // For prices IE0 100 and 50 and IE1 30, with two decimals, the row shows TIncome "150.00",
        // TExpense "30.00" and TransCount "3" (plus any currency code).
        lviewAccounts.Items.Add(new
        {
          Name = account.Description,
          Web = account.Web,
          Email = account.Email,
          Address = account.Address,
          Phone = account.Phone,
          TIncome = StringToCurrency(MainWindow.Transactions.Where(trans => trans.Payee == account.Description && trans.IE == 0).Select(trans => trans.Price).Sum()),
          TExpense = StringToCurrency(MainWindow.Transactions.Where(trans => trans.Payee == account.Description && trans.IE == 1).Select(trans => trans.Price).Sum()),
          TransCount = MainWindow.Transactions.Where(trans => trans.Payee == account.Description).Count().ToString(),
          Attachment1 = AttachmentsVis,
          Link1 = LinksVis,
          Note = account.Note.Replace("\r\n", "").Trim()
        });
      } //foreach
    }

    /// <summary>
    /// Feeds the name box's suggestion list. SortedSet removes duplicate descriptions and sorts the
    /// rest, so descriptions [B, A, B] become the suggestions A, B.
    /// </summary>
    private void LoadToAutoComp()
    {
      payeeList.Clear();
      foreach (Payee pay in MainWindow.Payees)
      { //collect description
        payeeList.Add(pay.Description);
      }
      SortedSet<String> payeesSorted = new SortedSet<String>(payeeList);
      tboxName.ItemsSource = payeesSorted;
    }

    /// <summary>
    /// Stores the window size for the next opening, under the keys built from WinName.
    /// </summary>
    private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Only a window in the Normal state is recorded, so the size of a maximized or minimized
      // window is not stored.
      if (this.WindowState == WindowState.Normal)
      {
        // Each old entry is removed before Add, because Add on a dictionary throws when the key
        // already exists.
        MainWindow.winSizes.Remove(WinName + "W");
        MainWindow.winSizes.Remove(WinName + "H");
        MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
        MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
      }
    }

    /// <summary>
    /// When Alt is held, the key arrives in SystemKey, so this reacts to Alt+minus. Each press
    /// shrinks the window by a factor of 1.1: 880 x 660 becomes 800 x 600.
    /// </summary>
    private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (e.SystemKey == Key.OemMinus)
      {
        Width = ActualWidth / 1.1;
        Height = ActualHeight / 1.1;
      }
    }

    /// <summary>
    /// Keyboard shortcuts for the list. The button handlers are called directly with null event
    /// arguments, which they do not read.
    /// </summary>
    private void lviewAccounts_KeyUp(object sender, KeyEventArgs e)
    {
      // Delete is ignored on an empty list. With rows present, btnDelAcc_Click still checks for a
      // selection itself.
      if (e.Key == Key.Delete && lviewAccounts.Items.Count > 0)
      {
        btnDelAcc_Click(this, null);
      }
      if (e.Key == Key.Insert)
      {
        btnAddNewAcc_Click(this, null);
      }
    }

    /// <summary>
    /// Opening the related-transaction list on double click. cmTransList_Click does nothing when no
    /// row is selected.
    /// </summary>
    private void lviewAccounts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      cmTransList_Click(this, null);
    }

    /// <summary>
    /// Loads the selected payee into the details panel and stages copies of its attachments and
    /// links. Save is disabled at both ends of the method, so loading a payee never counts as an
    /// edit.
    /// </summary>
    private void lviewAccounts_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      btnSave.IsEnabled = false;
      // The staging lists are emptied on every selection change. Attachments or links added but
      // not saved for the previous payee are dropped here.
      MainWindow.Attachments_localP.Clear();
      MainWindow.Links_localP.Clear();
      if (lviewAccounts.SelectedIndex != -1)
      {
        gridAccDetails.IsEnabled = true;
        // Assigning the text boxes raises their TextChanged handlers, which enable Save. That is
        // why Save is disabled again at the end of this method.
        tboxName.Text = MainWindow.Payees[lviewAccounts.SelectedIndex].Description;
        tboxWeb.Text = MainWindow.Payees[lviewAccounts.SelectedIndex].Web;
        tboxEMail.Text = MainWindow.Payees[lviewAccounts.SelectedIndex].Email;
        tboxAddress.Text = MainWindow.Payees[lviewAccounts.SelectedIndex].Address;
        tboxPhone.Text = MainWindow.Payees[lviewAccounts.SelectedIndex].Phone;
        tboxNote.Text = MainWindow.Payees[lviewAccounts.SelectedIndex].Note;
        // The payee's items are added to the staging list one by one. Edits made in the menus
        // change only the staging list until SavePayee builds new collections from it.
        if (MainWindow.Payees[lviewAccounts.SelectedIndex].AttachedFiles != null)
        {
          foreach (AttachedFile attach in MainWindow.Payees[lviewAccounts.SelectedIndex].AttachedFiles)
          {
            MainWindow.Attachments_localP.Add(attach);
          }
        }

        if (MainWindow.Payees[lviewAccounts.SelectedIndex].Links != null)
        {
          foreach (Links link in MainWindow.Payees[lviewAccounts.SelectedIndex].Links)
          {
            MainWindow.Links_localP.Add(link);
          }
        }
        LoadAttachments();
        LoadLinks();
      }
      else
      {
        // With no row selected, the details panel is disabled, so a save can only start after
        // btnAddNewAcc_Click enables it again.
        gridAccDetails.IsEnabled = false;
      }

      //load data to Attachments menu

      LoadAttachments();

      //load data to Links menu
      LoadLinks();

      // Final disable after the text assignments above have raised their TextChanged handlers.
      btnSave.IsEnabled = false; //disable Add button
    }
    /// <summary>
    /// Switches the panel to new-payee mode. Rebuilding the rows leaves SelectedIndex at -1, and
    /// btnSave_Click and SavePayee read -1 as "add a new payee".
    /// </summary>
    private void btnAddNewAcc_Click(object sender, RoutedEventArgs e)
    {
      LoadAttachments();
      LoadLinks();
      // Clearing the rows raises SelectionChanged with -1, which disables gridAccDetails and
      // empties the staging lists. The next line enables the panel again for input.
      LoadPayeesToList();
      gridAccDetails.IsEnabled = true;
      // Emptying the boxes raises TextChanged, which enables Save anyway; the explicit enable
      // below covers the case where every box was already empty.
      tboxName.Text = "";
      tboxWeb.Text = "";
      tboxEMail.Text = "";
      tboxAddress.Text = "";
      tboxPhone.Text = "";
      tboxNote.Text = "";
      tboxName.Focus();
      btnSave.IsEnabled = true; //enable Save button
    }
    /// <summary>
    /// Deletes the selected payee. When transactions still use the payee, the purge dialog decides
    /// first, and nothing is removed unless deletePayee comes back as 1. The list is then rebuilt
    /// and a neighbouring row is selected.
    /// </summary>
    private void btnDelAcc_Click(object sender, RoutedEventArgs e)
    {
      // Remembers the old position, so a nearby row can be selected after the rows are rebuilt.
      Int32 lviewCount = lviewAccounts.SelectedIndex;
      isDelPayeeinTransList = false;
      if (lviewAccounts.SelectedIndex != -1)
      {
        // A single matching transaction is enough, so the scan stops at the first hit.
        foreach (Transact trans in MainWindow.Transactions)
        {
          if (trans.Payee == MainWindow.Payees[lviewAccounts.SelectedIndex].Description)
          {
            isDelPayeeinTransList = true;
            break;
          }
        }
        if (isDelPayeeinTransList)
        {
          // Runs while the payee is still in MainWindow.Payees, because the purge looks up its
          // description through SelectedIndex. Removing the payee first would make it read the
          // wrong entry.
          PurgeTranslistbyDelPayee();
          MainWindow.NeedDocumentSave = true;
        }
        // The payee is removed when no transaction used it, or when the dialog returned
        // deletePayee 1. In any other case it stays in the list.
        if ((deletePayee == 1) || (!isDelPayeeinTransList))
        {
          MainWindow.Payees.RemoveAt(lviewAccounts.SelectedIndex);
          MainWindow.NeedDocumentSave = true;
          MainWindow.needUpdate = true;
          MainWindow.IsPayChange = true;
        }
      }
      LoadPayeesToList();
      // Keeps the same index when a row now fills it, otherwise takes the one before. Deleting row
      // 2 of 5 leaves 4 rows and selects row 2. Deleting row 4 of 5 selects row 3. With no
      // selection, -1 stays -1.
      if (lviewAccounts.Items.Count > lviewCount)
      {
        lviewAccounts.SelectedIndex = lviewCount;
      }
      else
      {
        lviewAccounts.SelectedIndex = (lviewCount - 1);
      }
    }
    /// <summary>
    /// Shows the DelTransListByPayeeC dialog for the selected payee's transactions. When
    /// deletePayee is 1 afterwards, it rebuilds MainWindow.Transactions and MainWindow.Recurrences:
    /// entries of the payee are either dropped or moved to transferPayee.
    /// </summary>
    private void PurgeTranslistbyDelPayee()
    {
      DelTransListByPayeeC dTWin = new DelTransListByPayeeC();

      // Restores the dialog's stored size from the W and H entries under its WinName, when they
      // exist.
      double w = 0;
      double h = 0;
      if (MainWindow.winSizes.TryGetValue(dTWin.WinName + "W", out w))
        dTWin.Width = w;
      if (MainWindow.winSizes.TryGetValue(dTWin.WinName + "H", out h))
        dTWin.Height = h;

      dTWin.delPayee = MainWindow.Payees[lviewAccounts.SelectedIndex].Description;
      dTWin.Owner = this;
      // Modal call: the code below runs only after the dialog closes, and it reads the dialog's
      // result from the static fields.
      dTWin.ShowDialog();
      if (deletePayee == 1)
      {
        // The new lists are built apart and copied back afterwards, because changing
        // MainWindow.Transactions inside the foreach over it would throw.
        ObservableCollection<Transact> newTransactions = new ObservableCollection<Transact>();
        newTransactions.Clear();
        ObservableCollection<Recurrence> newRecurrences = new ObservableCollection<Recurrence>();
        newRecurrences.Clear();
        foreach (Transact trns in MainWindow.Transactions)
        {
          // An empty transferPayee drops every transaction whose Payee equals the deleted
          // description and keeps all others.
          if (transferPayee == "")
          {
            if (trns.Payee != MainWindow.Payees[lviewAccounts.SelectedIndex].Description)
            {
              newTransactions.Add(trns);
            }
          }
          else
          {
            if (trns.Payee == MainWindow.Payees[lviewAccounts.SelectedIndex].Description)
            {
              // Creates a new Transact with every field passed to the constructor unchanged,
              // except the payee argument, which becomes transferPayee.
              newTransactions.Add(new Transact(trns.IE, trns.Name, trns.Price, trns.Date,
              trns.Category, trns.SubCategory, trns.Account, trns.Note, trns.RTransNo, trns.Remind, transferPayee, trns.Spender, trns.StrforBool, trns.Tag1, trns.Tag2, trns.Tag3,
              trns.AttachedFiles, trns.Links));
            }
            else
            {
              newTransactions.Add(trns);
            }
          }

        }
        // Same rule for recurrences, matched on the payee of each recurrence's BTrans.
        foreach (Recurrence rns in MainWindow.Recurrences)
        {
          if (transferPayee == "")
          {
            if (rns.BTrans.Payee != MainWindow.Payees[lviewAccounts.SelectedIndex].Description)
            {
              newRecurrences.Add(rns);
            }
          }
          else
          {
            if (rns.BTrans.Payee == MainWindow.Payees[lviewAccounts.SelectedIndex].Description)
            {
              // The replacement recurrence gets every recurrence field unchanged and a rebuilt
              // BTrans that carries transferPayee as its payee.
              newRecurrences.Add(new Recurrence(
              rns.No,
              rns.SDate,
              rns.EDate,
              rns.AllOccurrences,
              rns.Occurrences,
              rns.RPattern,
              rns.TPattern,
              rns.H,
              rns.K,
              rns.Szer,
              rns.C,
              rns.P,
              rns.Szom,
              rns.V,
              rns.No2,
              rns.Day,
              rns.Month,
              new Transact(
                 rns.BTrans.IE,
                 rns.BTrans.Name,
                 rns.BTrans.Price,
                 rns.BTrans.Date,
                 rns.BTrans.Category,
                 rns.BTrans.SubCategory,
                 rns.BTrans.Account,
                 rns.BTrans.Note,
                 rns.BTrans.RTransNo,
                 rns.BTrans.Remind,
                 transferPayee,
                 rns.BTrans.Spender,
                 rns.BTrans.StrforBool,
                 rns.BTrans.Tag1,
                 rns.BTrans.Tag2,
                 rns.BTrans.Tag3,
                 rns.BTrans.AttachedFiles,
                 rns.BTrans.Links)));
            }
            else
            {
              newRecurrences.Add(rns);
            }
          }
        }
        // Clear followed by Add changes the contents of the existing MainWindow collections
        // instead of replacing the objects, so code that holds those objects sees the new
        // contents.
        MainWindow.Transactions.Clear();
        foreach (Transact trans in newTransactions)
        {
          MainWindow.Transactions.Add(trans);
        }
        MainWindow.Recurrences.Clear();
        foreach (Recurrence rns in newRecurrences)
        {
          MainWindow.Recurrences.Add(rns);
        }
        // Passes the No of each remaining recurrence, together with true, to
        // DocProcessing.AddRecurrenceToTrans.
        foreach (Recurrence rns in MainWindow.Recurrences)
        {
          DocProcessing.AddRecurrenceToTrans(rns.No, true);
          MainWindow.NeedDocumentSave = true;
        }
      }
    }
    /// <summary>
    /// Removes every transaction whose RTransNo equals Drec. It collects the survivors first,
    /// because MainWindow.Transactions cannot be changed while it is enumerated.
    /// </summary>
    private void DelRecurrenceFromTrans(Int32 Drec)
    {
      ObservableCollection<Transact> newTransactions = new ObservableCollection<Transact>();
      newTransactions.Clear();
      foreach (Transact trans in MainWindow.Transactions)
      {
        if (trans.RTransNo != Drec)
          newTransactions.Add(trans);
      }
      // MainWindow.Transactions is replaced only when at least one transaction survives the
      // filter. When none does, the collection is left as it was.
      if (newTransactions.Count != 0)
      {
        MainWindow.Transactions.Clear();
        foreach (Transact trans in newTransactions)
        {
          MainWindow.Transactions.Add(trans);
        }
      }
    }


    /// <summary>
    /// Validates the description and saves the payee through SavePayee. It records the result in
    /// findInData, which mmAnother_Click reads afterwards. After a save, it rebuilds the list and
    /// selects the saved payee by its description.
    /// </summary>
    private void btnSave_Click(object sender, RoutedEventArgs e)
    { //save account details
      // English fallbacks for the warning texts, replaced when MainWindow.Lang has the keys.
      String tmpsPayeeAlreadyExist = "The payee is already exist.";
      String tmpsWarning = "Warning";
      String tmpsFillDesc = "Please fill the 'Description' field.";
      String tmpsPayeeAlreadyExist1 = "";
      String tmpsWarning1 = "";
      String tmpsFillDesc1 = "";
      Int32 lviewCount = lviewAccounts.Items.Count;
      if (MainWindow.Lang.TryGetValue("0959", out tmpsPayeeAlreadyExist1))
      {
        tmpsPayeeAlreadyExist = tmpsPayeeAlreadyExist1;
      }
      if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
      {
        tmpsWarning = tmpsWarning1;
      }
      if (MainWindow.Lang.TryGetValue("0960", out tmpsFillDesc1))
      {
        tmpsFillDesc = tmpsFillDesc1;
      }

      // The typed name is kept because the save sorts the payees and rebuilds the rows, and this
      // name is what finds the payee's new row afterwards.
      String tmpSelected = tboxName.Text;
      // A blank or whitespace-only description skips the save and sets findInData to 0x02.
      if (!String.IsNullOrWhiteSpace(tboxName.Text))
      {
        findInData = 0x00;
        // New payee: any existing payee with exactly this description is a duplicate. The
        // comparison is ordinal and case-sensitive, so "Shop" does not match "shop".
        if (lviewAccounts.SelectedIndex == -1)
        {
          foreach (Payee pay in MainWindow.Payees)
          {
            if (pay.Description == tboxName.Text)
            {
              findInData = 0x01;
              break;
            }
          }
        }
        else
        {
          lviewCount = lviewAccounts.SelectedIndex;
          
          // Editing an existing payee skips its own index, so saving it under its unchanged name
          // is not reported as a duplicate.
          for (int i=0; i< MainWindow.Payees.Count;i++)
          {
            if (i != lviewAccounts.SelectedIndex)
            {
              if (MainWindow.Payees[i].Description == tboxName.Text)
              {
                findInData = 0x01;
                break;
              }
            }
          }
        }

        switch (findInData)
        {
          case 0x00: //there is no name in data
            SavePayee();
            break;
          case 0x01: //there is name in data
            MessageBox.Show(tmpsPayeeAlreadyExist, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
            break;
        }
        if (findInData == 0x00)
        {
          // Rebuilding the rows clears the selection, so SelectedIndex is -1 here and the panel is
          // disabled until the reselection below.
          LoadPayeesToList();
          if (lviewAccounts.SelectedIndex == -1)
          {
            gridAccDetails.IsEnabled = false;
          }

          // SavePayee has already sorted MainWindow.Payees and the rows were built from it, so
          // this sort finds the same order.
          SortingPayees();
          // Finds the saved payee's position by its name. With sorted Payees [Bank, Gym, Shop] and
          // tmpSelected "Gym", z becomes 1. Selecting it raises SelectionChanged, which re-enables
          // and refills the panel.
          Int32 z = -1;
          Int32 y = -1;
          foreach (Payee pay in MainWindow.Payees)
          {
            y++;
            if (pay.Description == tmpSelected)
            {
              z = y;
              break;
            }
          }
          lviewAccounts.SelectedIndex = z;
        }
      }
      else
      {
        // Records the empty-description outcome, so mmAnother_Click does not switch to a blank new
        // entry.
        findInData = 0x02;
        MessageBox.Show(tmpsFillDesc, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
      }
    }
    /// <summary>
    /// Writes the details panel into MainWindow.Payees, either replacing the selected payee or
    /// appending a new one, then sorts by description. On a rename, it first updates the payee name
    /// in transactions and recurrences that used the old description.
    /// </summary>
    private void SavePayee()
    {
      // New collections are filled from the staging lists, so the saved payee does not share them.
      // Without this, the next selection change, which empties the staging lists, would also empty
      // the saved payee's attachments and links.
      ObservableCollection<AttachedFile> newAttachedFiles = new ObservableCollection<AttachedFile>();
      ObservableCollection<Links> newLinks = new ObservableCollection<Links>();

      newAttachedFiles.Clear();

      foreach (AttachedFile attached in MainWindow.Attachments_localP)
      {
        newAttachedFiles.Add(attached);
      }

      newLinks.Clear();
      foreach (Links links in MainWindow.Links_localP)
      {
        newLinks.Add(links);
      }
      if (lviewAccounts.SelectedIndex != -1)
      { //account is selected
        // Runs only when the description changed. It reads the old description from
        // MainWindow.Payees[SelectedIndex], so it has to finish before that entry is replaced
        // below.
        if (tboxName.Text != MainWindow.Payees[lviewAccounts.SelectedIndex].Description)
        {
          for (Int32 j = 0; j < MainWindow.Transactions.Count; j++)
          {
            if (MainWindow.Transactions[j].Payee == MainWindow.Payees[lviewAccounts.SelectedIndex].Description)
            {
              // RemoveAt followed by Insert at j keeps the transaction's position and the
              // collection count, so the index loop needs no adjustment.
              Transact ctrns = MainWindow.Transactions[j];
              MainWindow.Transactions.RemoveAt(j);
              MainWindow.Transactions.Insert(j, new Transact(ctrns.IE, ctrns.Name, ctrns.Price, ctrns.Date, ctrns.Category, ctrns.SubCategory, ctrns.Account, ctrns.Note, ctrns.RTransNo, ctrns.Remind, tboxName.Text, ctrns.Spender, ctrns.StrforBool, ctrns.Tag1, ctrns.Tag2, ctrns.Tag3, ctrns.AttachedFiles, ctrns.Links));
              MainWindow.NeedDocumentSave = true;
            }
          }
          for (Int32 j = 0; j < MainWindow.Recurrences.Count; j++)
          {
            // Recurrences whose BTrans uses the old name get the same rewrite, with the new name
            // placed inside a rebuilt BTrans.
            if (MainWindow.Recurrences[j].BTrans.Payee == MainWindow.Payees[lviewAccounts.SelectedIndex].Description)
            {
              Recurrence crec = MainWindow.Recurrences[j];
              MainWindow.Recurrences.RemoveAt(j);
              MainWindow.Recurrences.Insert(j, new Recurrence(crec.No, crec.SDate, crec.EDate, crec.AllOccurrences, crec.Occurrences, crec.RPattern, crec.TPattern, crec.H, crec.K, crec.Szer, crec.C, crec.P, crec.Szom, crec.V, crec.No2, crec.Day, crec.Month, new Transact(crec.BTrans.IE, crec.BTrans.Name, crec.BTrans.Price, crec.BTrans.Date, crec.BTrans.Category, crec.BTrans.SubCategory, crec.BTrans.Account, crec.BTrans.Note, crec.BTrans.RTransNo, crec.BTrans.Remind, tboxName.Text, crec.BTrans.Spender, crec.BTrans.StrforBool, crec.BTrans.Tag1, crec.BTrans.Tag2, crec.BTrans.Tag3, crec.BTrans.AttachedFiles, crec.BTrans.Links)));
              MainWindow.NeedDocumentSave = true;
            }
          }
        }
        // The edited payee is replaced at its own index. NextFreePayeeNumber runs after RemoveAt,
        // so the old number counts as free again. With numbers {0, 2, 3}, editing the payee
        // numbered 3 leaves {0, 2}, and the payee gets number 1.
        MainWindow.Payees.RemoveAt(lviewAccounts.SelectedIndex);
        MainWindow.Payees.Insert(lviewAccounts.SelectedIndex, new Payee(Convert.ToInt32(NextFreePayeeNumber()), tboxName.Text, tboxWeb.Text, tboxEMail.Text, tboxAddress.Text, tboxPhone.Text, tboxNote.Text, "", newAttachedFiles, newLinks));
        MainWindow.NeedDocumentSave = true;
        MainWindow.needUpdate = true;
        MainWindow.IsPayChange = true;
      }
      else
      { //new account 
        // A new payee is appended with the lowest free number, and the sort below moves it to its
        // place by description.
        MainWindow.Payees.Add(new Payee(Convert.ToInt32(NextFreePayeeNumber()), tboxName.Text, tboxWeb.Text, tboxEMail.Text, tboxAddress.Text, tboxPhone.Text, tboxNote.Text, "", newAttachedFiles, newLinks));
        MainWindow.NeedDocumentSave = true;
        MainWindow.needUpdate = true;
        MainWindow.IsPayChange = true;
      }
      SortingPayees();
    }

    /// <summary>
    /// Returns the smallest number from 0 to 9999 that no payee's Number uses. With numbers {0, 1,
    /// 3}, it returns 2. When all 10000 values are taken, n keeps -1 and that is returned.
    /// </summary>
    public Int32 NextFreePayeeNumber()
    {
      Int32 n = -1;
      bool isnew = true;
      // Each candidate scans all payees, so the cost grows with candidates times payees. The loop
      // stops at the first free value.
      for (Int32 i = 0; i < 10000; i++)
      {
        isnew = true;
        foreach (Payee pay in MainWindow.Payees)
        {
          if (Convert.ToInt32(pay.Number) == i)
          {
            isnew = false;
            break;
          }
        }
        if (isnew == true)
        {
          n = i;
          break;
        }
      }

      return n;
    }
    /// <summary>
    /// Reorders MainWindow.Payees by Description while keeping the same collection object. The rows
    /// do not follow until LoadPayeesToList runs again.
    /// </summary>
    private void SortingPayees()
    {
      //sorting by Description
      ObservableCollection<Payee> newPayees = new ObservableCollection<Payee>();
      newPayees.Clear();
      foreach (Payee payee in MainWindow.Payees)
      {
        newPayees.Add(payee);
      }
      // The query is deferred and reads newPayees. That is why the copy exists: clearing
      // MainWindow.Payees below does not empty what the query will enumerate. OrderBy is stable,
      // so equal descriptions keep their previous order.
      var sortedPayeeList = from payee in newPayees
                            orderby payee.Description
                            select payee;
      MainWindow.Payees.Clear();
      foreach (Payee payee in sortedPayeeList)
      {
        MainWindow.Payees.Add(payee);
      }
    }

    /// <summary>
    /// Shows the selected payee's transactions in a RecTransList window. The static
    /// RecTransList.ListTransactions is filled before the window is created, and
    /// RecTransListWinType is set to 3 before it is shown.
    /// </summary>
    private void cmTransList_Click(object sender, RoutedEventArgs e)
    {
      if (lviewAccounts.SelectedIndex != -1)
      {
        TransactionsToListing();
        RecTransList rTWin = new RecTransList();
        double w = 0;
        double h = 0;
        if (MainWindow.winSizes.TryGetValue(rTWin.WinName + "W", out w))
          rTWin.Width = w;
        if (MainWindow.winSizes.TryGetValue(rTWin.WinName + "H", out h))
          rTWin.Height = h;

        rTWin.RecTransListWinType = 3;
        rTWin.ShowDialog();
      }
    }

    /// <summary>
    /// Copies into the static RecTransList.ListTransactions every transaction whose Payee exactly
    /// equals the selected payee's description. Callers must make sure a row is selected.
    /// </summary>
    private void TransactionsToListing()
    {
      RecTransList.ListTransactions.Clear();
      foreach (Transact trans in MainWindow.Transactions)
      {
        if (trans.Payee == MainWindow.Payees[lviewAccounts.SelectedIndex].Description)
        {
          RecTransList.ListTransactions.Add(trans);
        }
      }
    }

    /// <summary>
    /// Any key in the name box enables Save. Return also saves at once, and btnSave_Click still
    /// rejects a blank name.
    /// </summary>
    private void tboxName_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      btnSave.IsEnabled = true;
      if (e.Key == Key.Return)
      {
        btnSave_Click(this, null);
      }
    }

    private void tboxNote_PreviewKeyDown(object sender, KeyEventArgs e)
    {
    }

    /// <summary>
    /// Hands the web box text to Process.Start, which opens it with the program associated with it.
    /// Any exception, such as for empty or unopenable text, is caught and ignored.
    /// </summary>
    private void btnWeb_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        System.Diagnostics.Process.Start(tboxWeb.Text);
      }
      catch { }
    }

    private void btnEmail_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // The "mailto:" prefix lets the associated mail program open a new message to the typed
        // address. Failures are ignored in the same way as for the web link.
        System.Diagnostics.Process.Start("mailto:" + tboxEMail.Text);
      }
      catch { }
    }

    /// <summary>
    /// Adds one file picked in an OpenFileDialog to the staging list and refreshes the attachment
    /// menu. Nothing reaches the payee until it is saved.
    /// </summary>
    private void miAAdd_Click(object sender, RoutedEventArgs e)
    { //add attachment
      // The cap of 25 matches the fixed menu slots miA01 to miA25. A 26th attachment would have no
      // slot to show it.
      if (MainWindow.Attachments_localP.Count < 25)
      {
        OpenFileDialog openFileDialog1 = new OpenFileDialog();
        Nullable<bool> result = openFileDialog1.ShowDialog();
        if (result == true)
        {
          // The AttachedFile is created with 0, the chosen full path and two empty strings.
          // LoadAttachments and the slot handlers read the path through File.
          MainWindow.Attachments_localP.Add(new AttachedFile(0, openFileDialog1.FileName, "", ""));
          LoadAttachments();
        }
      }
      else
      {
        String tmpsWarning = "Warning";
        String tmpsWarning1 = "";
        if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
        {
          tmpsWarning = tmpsWarning1;
        }
        MessageBox.Show("The maximum number of the attachment files are 25.", tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
      }
      // Enables Save in both branches, even when the cap blocked the addition.
      btnSave.IsEnabled = true;
    }
    /// <summary>
    /// Opens the Attachments dialog with fromPayee true and IsEvent and fromRec false. After it
    /// closes, the menu is refreshed from the staging list.
    /// </summary>
    private void miAEdit_Click(object sender, RoutedEventArgs e)
    { //edit attachment
      Attachments attWin = new Attachments();
      attWin.IsEvent = false;
      attWin.fromPayee = true;
      attWin.fromRec = false;
      double w = 0;
      double h = 0;
      if (MainWindow.winSizes.TryGetValue(attWin.WinName + "W", out w))
        attWin.Width = w;
      if (MainWindow.winSizes.TryGetValue(attWin.WinName + "H", out h))
        attWin.Height = h;
      attWin.Owner = this;
      attWin.ShowDialog();
      // Rebuilds the menu from MainWindow.Attachments_localP, so it matches that list's contents
      // after the dialog.
      LoadAttachments();
      btnSave.IsEnabled = true;

    }
    /// <summary>
    /// Maps staged attachments to the 25 fixed menu slots. Index k drives menu item miA(k+1) and
    /// its icon IA(k+1). Attachments past index 24 have no slot.
    /// </summary>
    private void LoadAttachments()
    {
      // Every slot is hidden first, so slots past the current count do not keep entries from a
      // previously shown payee.
      miA01.Visibility = Visibility.Hidden;
      miA02.Visibility = Visibility.Hidden;
      miA03.Visibility = Visibility.Hidden;
      miA04.Visibility = Visibility.Hidden;
      miA05.Visibility = Visibility.Hidden;
      miA06.Visibility = Visibility.Hidden;
      miA07.Visibility = Visibility.Hidden;
      miA08.Visibility = Visibility.Hidden;
      miA09.Visibility = Visibility.Hidden;
      miA10.Visibility = Visibility.Hidden;
      miA11.Visibility = Visibility.Hidden;
      miA12.Visibility = Visibility.Hidden;
      miA13.Visibility = Visibility.Hidden;
      miA14.Visibility = Visibility.Hidden;
      miA15.Visibility = Visibility.Hidden;
      miA16.Visibility = Visibility.Hidden;
      miA17.Visibility = Visibility.Hidden;
      miA18.Visibility = Visibility.Hidden;
      miA19.Visibility = Visibility.Hidden;
      miA20.Visibility = Visibility.Hidden;
      miA21.Visibility = Visibility.Hidden;
      miA22.Visibility = Visibility.Hidden;
      miA23.Visibility = Visibility.Hidden;
      miA24.Visibility = Visibility.Hidden;
      miA25.Visibility = Visibility.Hidden;

      // s is the staging-list index shown by each block below. Each block shows its slot only when
      // Count > s.
      Int32 s = 0;

      if (MainWindow.Attachments_localP.Count > s)
      {
        miA01.Visibility = Visibility.Visible;
        // Only the file name is shown. A staged path "C:\Docs\bill.pdf" appears as "bill.pdf".
        miA01.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        // The icon is loaded only for a file that exists. Icon.ExtractAssociatedIcon gives the
        // shell icon, which passes through a GDI bitmap handle into a WPF BitmapSource.
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA01.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          // A missing file shows its name with no icon, so a stale path is still listed and can be
          // reported when clicked.
          IA01.Source = null;
        }
      }

      // Second slot, shown once at least two attachments are staged.
      s = 1;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA02.Visibility = Visibility.Visible;
        miA02.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA02.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA02.Source = null;
        }
      }

      // Third slot, shown when three or more attachments are staged.
      s = 2;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA03.Visibility = Visibility.Visible;
        miA03.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA03.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA03.Source = null;
        }
      }

      // Fourth slot, needs at least four staged attachments.
      s = 3;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA04.Visibility = Visibility.Visible;
        miA04.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA04.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA04.Source = null;
        }
      }

      // Fifth slot, needs at least five.
      s = 4;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA05.Visibility = Visibility.Visible;
        miA05.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA05.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA05.Source = null;
        }
      }

      // Sixth slot, needs at least six.
      s = 5;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA06.Visibility = Visibility.Visible;
        miA06.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA06.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA06.Source = null;
        }
      }

      // Seventh slot, needs at least seven.
      s = 6;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA07.Visibility = Visibility.Visible;
        miA07.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA07.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA07.Source = null;
        }
      }

      // Eighth slot, needs at least eight.
      s = 7;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA08.Visibility = Visibility.Visible;
        miA08.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA08.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA08.Source = null;
        }
      }

      // Ninth slot, needs at least nine.
      s = 8;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA09.Visibility = Visibility.Visible;
        miA09.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA09.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA09.Source = null;
        }
      }

      // Tenth slot, needs at least ten.
      s = 9;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA10.Visibility = Visibility.Visible;
        miA10.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA10.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA10.Source = null;
        }
      }

      // Eleventh slot, needs at least eleven.
      s = 10;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA11.Visibility = Visibility.Visible;
        miA11.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA11.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA11.Source = null;
        }
      }

      // Twelfth slot, needs at least twelve.
      s = 11;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA12.Visibility = Visibility.Visible;
        miA12.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA12.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA12.Source = null;
        }
      }

      // Thirteenth slot, needs at least thirteen.
      s = 12;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA13.Visibility = Visibility.Visible;
        miA13.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA13.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA13.Source = null;
        }
      }

      // Fourteenth slot, needs at least fourteen.
      s = 13;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA14.Visibility = Visibility.Visible;
        miA14.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA14.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA14.Source = null;
        }
      }

      // Fifteenth slot, needs at least fifteen.
      s = 14;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA15.Visibility = Visibility.Visible;
        miA15.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA15.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA15.Source = null;
        }
      }

      // Sixteenth slot, needs at least sixteen.
      s = 15;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA16.Visibility = Visibility.Visible;
        miA16.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA16.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA16.Source = null;
        }
      }

      // Seventeenth slot, needs at least seventeen.
      s = 16;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA17.Visibility = Visibility.Visible;
        miA17.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA17.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA17.Source = null;
        }
      }

      // Eighteenth slot, needs at least eighteen.
      s = 17;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA18.Visibility = Visibility.Visible;
        miA18.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA18.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA18.Source = null;
        }
      }

      // Nineteenth slot, needs at least nineteen.
      s = 18;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA19.Visibility = Visibility.Visible;
        miA19.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA19.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA19.Source = null;
        }
      }

      // Twentieth slot, needs at least twenty.
      s = 19;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA20.Visibility = Visibility.Visible;
        miA20.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA20.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA20.Source = null;
        }
      }

      // Twenty-first slot, needs at least twenty-one.
      s = 20;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA21.Visibility = Visibility.Visible;
        miA21.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA21.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA21.Source = null;
        }
      }

      // Twenty-second slot, needs at least twenty-two.
      s = 21;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA22.Visibility = Visibility.Visible;
        miA22.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA22.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA22.Source = null;
        }
      }

      // Twenty-third slot, needs at least twenty-three.
      s = 22;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA23.Visibility = Visibility.Visible;
        miA23.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA23.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA23.Source = null;
        }
      }

      // Twenty-fourth slot, needs at least twenty-four.
      s = 23;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA24.Visibility = Visibility.Visible;
        miA24.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA24.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA24.Source = null;
        }
      }

      // Last slot: index 24 is the 25th attachment, the highest count miAAdd_Click allows.
      s = 24;
      if (MainWindow.Attachments_localP.Count > s)
      {
        miA25.Visibility = Visibility.Visible;
        miA25.Header = System.IO.Path.GetFileName(MainWindow.Attachments_localP[s].File);
        if (File.Exists(MainWindow.Attachments_localP[s].File))
        {
          System.IntPtr Hicon = System.Drawing.Icon.ExtractAssociatedIcon(MainWindow.Attachments_localP[s].File).ToBitmap().GetHbitmap();
          IA25.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(Hicon, System.IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        else
        {
          IA25.Source = null;
        }
      }
    }
    /// <summary>
    /// Opens the staged attachment shown in slot miA01 with its associated program. A missing file
    /// gets a second try in portable mode, and a warning when that also fails.
    /// </summary>
    private void miA01_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA01 shows index 0 of MainWindow.Attachments_localP.
      Int32 i = 0;
      // The index is rechecked because the staging list can change after the menu was built.
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          // Exceptions from Process.Start, such as a file type with no associated program, are
          // caught and ignored, so the click then does nothing.
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          // The warning is built from three parts: the text before the path, the path itself, and
          // the text after it. Each part falls back to English when its key is missing.
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          // In portable mode, the stored path's first character (the drive letter) is replaced
          // with that of the running assembly's location. The stored path "D:\Docs\a.pdf", with
          // the program on E:, becomes "E:\Docs\a.pdf".
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              // The rebuilt path does not exist either, so the warning shows the stored path, not
              // the rebuilt one.
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            // Outside portable mode, no second path is tried.
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA02_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA02 shows index 1. It handles a missing file and portable mode exactly as
      // miA01_Click does.
      Int32 i = 1;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA03_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA03 shows index 2, with the same checks and portable-mode retry as the first slot.
      Int32 i = 2;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA04_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA04 shows index 3. It opens the file directly or falls back as miA01_Click does.
      Int32 i = 3;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA05_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA05 shows index 4, with the same open, retry and warning steps.
      Int32 i = 4;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }

    private void miA06_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA06 shows index 5. Only the index differs from miA01_Click.
      Int32 i = 5;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }

    private void miA07_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA07 shows index 6, handled like the first slot.
      Int32 i = 6;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA08_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA08 shows index 7, handled like the first slot.
      Int32 i = 7;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA09_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA09 shows index 8. A missing file leads to the same drive-letter retry in portable
      // mode.
      Int32 i = 8;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA10_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA10 shows index 9, with the same steps as miA01_Click.
      Int32 i = 9;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA11_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA11 shows index 10, handled like the first slot.
      Int32 i = 10;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA12_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA12 shows index 11, handled like the first slot.
      Int32 i = 11;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA13_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA13 shows index 12, handled like the first slot.
      Int32 i = 12;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA14_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA14 shows index 13, handled like the first slot.
      Int32 i = 13;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA15_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA15 shows index 14, handled like the first slot.
      Int32 i = 14;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA16_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA16 shows index 15, handled like the first slot.
      Int32 i = 15;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA17_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA17 shows index 16, handled like the first slot.
      Int32 i = 16;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA18_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA18 shows index 17, handled like the first slot.
      Int32 i = 17;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA19_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA19 shows index 18, handled like the first slot.
      Int32 i = 18;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA20_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA20 shows index 19, handled like the first slot.
      Int32 i = 19;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA21_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA21 shows index 20, handled like the first slot.
      Int32 i = 20;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA22_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA22 shows index 21, handled like the first slot.
      Int32 i = 21;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA23_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA23 shows index 22, handled like the first slot.
      Int32 i = 22;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA24_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA24 shows index 23, handled like the first slot.
      Int32 i = 23;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    private void miA25_Click(object sender, RoutedEventArgs e)
    {
      // Slot miA25 shows index 24, the last position the 25-item cap allows.
      Int32 i = 24;
      if (MainWindow.Attachments_localP.Count > i)
      {
        if (File.Exists(MainWindow.Attachments_localP[i].File))
        {
          try
          {
            System.Diagnostics.Process.Start(MainWindow.Attachments_localP[i].File);
          }
          catch { }
        }
        else
        {
          String tmpsAttention = "Unable to access to the";
          String tmpsAttention1 = "file.";
          String tmpsWarning = "Warning";
          String tmpsWarning1 = "";
          String tmpsAttention2 = "";
          String tmpsAttention3 = "";
          if (MainWindow.Lang.TryGetValue("1735", out tmpsAttention2))
          {
            tmpsAttention = tmpsAttention2;
          }
          if (MainWindow.Lang.TryGetValue("1737", out tmpsAttention3))
          {
            tmpsAttention1 = tmpsAttention3;
          }
          if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
          {
            tmpsWarning = tmpsWarning1;
          }
          if (MainWindow.isPortableMode)
          {
            String apppath = System.Reflection.Assembly.GetExecutingAssembly().Location[0] + MainWindow.Attachments_localP[i].File.Substring(1);
            if (File.Exists(apppath))
            {
              try
              {
                System.Diagnostics.Process.Start(apppath);
              }
              catch { }
            }
            else
            {
              MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
              return;
            }
          }
          else
          {
            MessageBox.Show(tmpsAttention + " " + MainWindow.Attachments_localP[i].File + " " + tmpsAttention1, tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
          }
        }
      }
    }
    /// <summary>
    /// The main part of the attachments split button opens the same editor as the Edit menu item.
    /// </summary>
    private void sbtnAttachments_Click(object sender, RoutedEventArgs e)
    {
      miAEdit_Click(this, null);
    }


    /// <summary>
    /// Opens the LinkNew dialog with fromPayee true and IsEvent false. After it closes, the link
    /// menu is refreshed from MainWindow.Links_localP.
    /// </summary>
    private void miLAdd_Click(object sender, RoutedEventArgs e)
    { //add link
      // The cap of 25 matches the fixed link slots miL01 to miL25.
      if (MainWindow.Links_localP.Count < 25)
      {
        LinkNew lWin = new LinkNew();
        lWin.IsEvent = false;
        lWin.fromPayee = true;
        double w = 0;
        double h = 0;
        if (MainWindow.winSizes.TryGetValue(lWin.WinName + "W", out w))
          lWin.Width = w;
        if (MainWindow.winSizes.TryGetValue(lWin.WinName + "H", out h))
          lWin.Height = h;
        lWin.Owner = this;
        lWin.ShowDialog();
        LoadLinks();
      }
      else
      {
        String tmpsWarning = "Warning";
        String tmpsWarning1 = "";
        if (MainWindow.Lang.TryGetValue("9800", out tmpsWarning1))
        {
          tmpsWarning = tmpsWarning1;
        }
        // Unlike the other messages, this text has no language lookup; only the caption is
        // localized.
        MessageBox.Show("The maximum number of the attached links are 25.", tmpsWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
      }
      btnSave.IsEnabled = true;
    }
    /// <summary>
    /// Opens the LinkEdit dialog with fromPayee true and IsEvent and fromRec false. It then reloads
    /// the link menu and enables Save, whether or not anything changed.
    /// </summary>
    private void miLEdit_Click(object sender, RoutedEventArgs e)
    { //edit link
      LinkEdit lWin = new LinkEdit();
      lWin.IsEvent = false;
      lWin.fromPayee = true;
      lWin.fromRec = false;
      double w = 0;
      double h = 0;
      if (MainWindow.winSizes.TryGetValue(lWin.WinName + "W", out w))
        lWin.Width = w;
      if (MainWindow.winSizes.TryGetValue(lWin.WinName + "H", out h))
        lWin.Height = h;
      lWin.Owner = this;
      lWin.ShowDialog();
      LoadLinks();
      btnSave.IsEnabled = true;
    }
    /// <summary>
    /// Maps staged links to the 25 fixed menu slots. Index k drives miL(k+1), and links past index
    /// 24 are not shown.
    /// </summary>
    private void LoadLinks()
    {
      // Every slot is hidden first, so a payee with fewer links does not keep entries from the one
      // shown before.
      miL01.Visibility = Visibility.Hidden;
      miL02.Visibility = Visibility.Hidden;
      miL03.Visibility = Visibility.Hidden;
      miL04.Visibility = Visibility.Hidden;
      miL05.Visibility = Visibility.Hidden;
      miL06.Visibility = Visibility.Hidden;
      miL07.Visibility = Visibility.Hidden;
      miL08.Visibility = Visibility.Hidden;
      miL09.Visibility = Visibility.Hidden;
      miL10.Visibility = Visibility.Hidden;
      miL11.Visibility = Visibility.Hidden;
      miL12.Visibility = Visibility.Hidden;
      miL13.Visibility = Visibility.Hidden;
      miL14.Visibility = Visibility.Hidden;
      miL15.Visibility = Visibility.Hidden;
      miL16.Visibility = Visibility.Hidden;
      miL17.Visibility = Visibility.Hidden;
      miL18.Visibility = Visibility.Hidden;
      miL19.Visibility = Visibility.Hidden;
      miL20.Visibility = Visibility.Hidden;
      miL21.Visibility = Visibility.Hidden;
      miL22.Visibility = Visibility.Hidden;
      miL23.Visibility = Visibility.Hidden;
      miL24.Visibility = Visibility.Hidden;
      miL25.Visibility = Visibility.Hidden;

      Int32 s = 0;

      if (MainWindow.Links_localP.Count > s)
      {
        miL01.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL01.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL01.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Second link slot, shown once at least two links are staged.
      s = 1;
      if (MainWindow.Links_localP.Count > s)
      {
        miL02.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL02.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL02.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Third link slot, needs at least three.
      s = 2;
      if (MainWindow.Links_localP.Count > s)
      {
        miL03.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL03.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL03.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Fourth link slot, needs at least four.
      s = 3;
      if (MainWindow.Links_localP.Count > s)
      {
        miL04.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL04.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL04.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Fifth link slot, needs at least five.
      s = 4;
      if (MainWindow.Links_localP.Count > s)
      {
        miL05.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL05.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL05.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Sixth link slot, needs at least six.
      s = 5;
      if (MainWindow.Links_localP.Count > s)
      {
        miL06.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL06.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL06.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Seventh link slot, needs at least seven.
      s = 6;
      if (MainWindow.Links_localP.Count > s)
      {
        miL07.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL07.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL07.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Eighth link slot, needs at least eight.
      s = 7;
      if (MainWindow.Links_localP.Count > s)
      {
        miL08.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL08.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL08.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Ninth link slot, needs at least nine.
      s = 8;
      if (MainWindow.Links_localP.Count > s)
      {
        miL09.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL09.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL09.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Tenth link slot, needs at least ten.
      s = 9;
      if (MainWindow.Links_localP.Count > s)
      {
        miL10.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL10.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL10.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Eleventh link slot, needs at least eleven.
      s = 10;
      if (MainWindow.Links_localP.Count > s)
      {
        miL11.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL11.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL11.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Twelfth link slot, needs at least twelve.
      s = 11;
      if (MainWindow.Links_localP.Count > s)
      {
        miL12.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL12.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL12.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Thirteenth link slot, needs at least thirteen.
      s = 12;
      if (MainWindow.Links_localP.Count > s)
      {
        miL13.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL13.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL13.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Fourteenth link slot, needs at least fourteen.
      s = 13;
      if (MainWindow.Links_localP.Count > s)
      {
        miL14.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL14.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL14.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Fifteenth link slot, needs at least fifteen.
      s = 14;
      if (MainWindow.Links_localP.Count > s)
      {
        miL15.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL15.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL15.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Sixteenth link slot, needs at least sixteen.
      s = 15;
      if (MainWindow.Links_localP.Count > s)
      {
        miL16.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL16.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL16.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Seventeenth link slot, needs at least seventeen.
      s = 16;
      if (MainWindow.Links_localP.Count > s)
      {
        miL17.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL17.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL17.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Eighteenth link slot, needs at least eighteen.
      s = 17;
      if (MainWindow.Links_localP.Count > s)
      {
        miL18.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL18.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL18.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Nineteenth link slot, needs at least nineteen.
      s = 18;
      if (MainWindow.Links_localP.Count > s)
      {
        miL19.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL19.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL19.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Twentieth link slot, needs at least twenty.
      s = 19;
      if (MainWindow.Links_localP.Count > s)
      {
        miL20.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL20.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL20.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Twenty-first link slot, needs at least twenty-one.
      s = 20;
      if (MainWindow.Links_localP.Count > s)
      {
        miL21.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL21.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL21.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Twenty-second link slot, needs at least twenty-two.
      s = 21;
      if (MainWindow.Links_localP.Count > s)
      {
        miL22.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL22.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL22.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Twenty-third link slot, needs at least twenty-three.
      s = 22;
      if (MainWindow.Links_localP.Count > s)
      {
        miL23.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL23.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL23.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Twenty-fourth link slot, needs at least twenty-four.
      s = 23;
      if (MainWindow.Links_localP.Count > s)
      {
        miL24.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL24.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL24.Header = MainWindow.Links_localP[s].Link;
        }
      }

      // Last link slot, index 24, the 25th link that miLAdd_Click allows.
      s = 24;
      if (MainWindow.Links_localP.Count > s)
      {
        miL25.Visibility = Visibility.Visible;
        if (MainWindow.Links_localP[s].Description != "")
        {
          miL25.Header = MainWindow.Links_localP[s].Description + " - " + MainWindow.Links_localP[s].Link;
        }
        else
        {
          miL25.Header = MainWindow.Links_localP[s].Link;
        }
      }
    }

    /// <summary>
    /// Opens the link in slot miL01 by passing its text to Process.Start. Unlike attachments, a
    /// link is not checked for existence first, and any failure is ignored.
    /// </summary>
    private void miL01_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL01 shows index 0 of MainWindow.Links_localP. The count check covers a list that
      // changed after the menu was built.
      Int32 i = 0;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL02_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL02 opens index 1, the same way as miL01_Click.
      Int32 i = 1;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL03_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL03 opens index 2.
      Int32 i = 2;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL04_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL04 opens index 3.
      Int32 i = 3;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL05_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL05 opens index 4.
      Int32 i = 4;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL06_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL06 opens index 5.
      Int32 i = 5;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL07_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL07 opens index 6.
      Int32 i = 6;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL08_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL08 opens index 7.
      Int32 i = 7;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL09_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL09 opens index 8.
      Int32 i = 8;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL10_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL10 opens index 9.
      Int32 i = 9;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL11_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL11 opens index 10.
      Int32 i = 10;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL12_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL12 opens index 11.
      Int32 i = 11;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL13_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL13 opens index 12.
      Int32 i = 12;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL14_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL14 opens index 13.
      Int32 i = 13;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL15_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL15 opens index 14.
      Int32 i = 14;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL16_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL16 opens index 15.
      Int32 i = 15;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL17_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL17 opens index 16.
      Int32 i = 16;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL18_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL18 opens index 17.
      Int32 i = 17;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL19_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL19 opens index 18.
      Int32 i = 18;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL20_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL20 opens index 19.
      Int32 i = 19;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL21_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL21 opens index 20.
      Int32 i = 20;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL22_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL22 opens index 21.
      Int32 i = 21;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL23_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL23 opens index 22.
      Int32 i = 22;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL24_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL24 opens index 23.
      Int32 i = 23;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    private void miL25_Click(object sender, RoutedEventArgs e)
    {
      // Slot miL25 opens index 24, the last position the cap of 25 allows.
      Int32 i = 24;
      if (MainWindow.Links_localP.Count > i)
      {
        try
        {
          System.Diagnostics.Process.Start(MainWindow.Links_localP[i].Link);
        }
        catch { }
      }
    }
    /// <summary>
    /// The main part of the links split button opens the same editor as the Edit menu item.
    /// </summary>
    private void sbtnLinks_Click(object sender, RoutedEventArgs e)
    {
      miLEdit_Click(this, null);
    }


    /// <summary>
    /// Picking a suggestion in the name box counts as an edit and enables Save.
    /// </summary>
    private void tboxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      btnSave.IsEnabled = true;
    }

    /// <summary>
    /// Any key press, including navigation keys, enables Save. Nothing checks whether the text
    /// actually changed.
    /// </summary>
    private void tboxWeb_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      btnSave.IsEnabled = true;
    }

    private void tboxEMail_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      btnSave.IsEnabled = true;
    }

    private void tboxAddress_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      btnSave.IsEnabled = true;
    }

    private void tboxPhone_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      btnSave.IsEnabled = true;
    }

    /// <summary>
    /// TextChanged also fires when code assigns the text, as lviewAccounts_SelectionChanged does.
    /// That is why that handler disables Save again after loading a payee.
    /// </summary>
    private void tboxNote_TextChanged(object sender, TextChangedEventArgs e)
    {
      btnSave.IsEnabled = true;
    }
    private void tboxWeb_TextChanged(object sender, TextChangedEventArgs e)
    {
      btnSave.IsEnabled = true;
    }

    private void tboxEMail_TextChanged(object sender, TextChangedEventArgs e)
    {
      btnSave.IsEnabled = true;
    }

    private void tboxAddress_TextChanged(object sender, TextChangedEventArgs e)
    {
      btnSave.IsEnabled = true;
    }

    private void tboxPhone_TextChanged(object sender, TextChangedEventArgs e)
    {
      btnSave.IsEnabled = true;
    }

    /// <summary>
    /// Handles "save and add another". It saves first and starts a blank entry only when findInData
    /// shows a successful save (0x00). A duplicate (0x01) or an empty name (0x02) leaves the form
    /// as it is.
    /// </summary>
    private void mmAnother_Click(object sender, RoutedEventArgs e)
    {
      btnSave_Click(this, null);

      if (findInData == 0x00)
      {
        btnAddNewAcc_Click(this, null);
        // Closes the split button's drop-down that holds this menu item, so the blank form is not
        // hidden behind it.
        btnSave.IsOpen = false;
      }
    }

    /// <summary>
    /// Formats a sum with thousands separators and the number of decimals set for
    /// MainWindow.Currencies[0]. The code of that currency is appended when
    /// MainWindow.ShowCurrencyCode is set.
    /// </summary>
    private String StringToCurrency(decimal sum)
    { //format the sum as a currency string
      String suml1 = "";
      String curtype = "";
      // When codes are hidden, curtype stays empty and the result ends in a single space: 1234.5
      // with Dec 2 becomes "1,234.50 " in a culture that uses comma grouping.
      if (MainWindow.ShowCurrencyCode)
      {
        curtype = MainWindow.Currencies[0].Code;
      }

      // Dec selects a format pattern from 0 to 4 decimals. With Dec 3, 1234.5 becomes "1,234.500"
      // plus the code. ToString uses the current culture's separators.
      switch (MainWindow.Currencies[0].Dec)
      {
        case 0:
          suml1 = sum.ToString("#,##0") + " " + curtype;
          break;
        case 1:
          suml1 = sum.ToString("#,##0.0") + " " + curtype;
          break;
        case 2:
          suml1 = sum.ToString("#,##0.00") + " " + curtype;
          break;
        case 3:
          suml1 = sum.ToString("#,##0.000") + " " + curtype;
          break;
        case 4:
          suml1 = sum.ToString("#,##0.0000") + " " + curtype;
          break;
      }

      // A Dec value outside 0 to 4 matches no case, so the empty string is returned and the grid
      // cell stays blank.
      return suml1;
    }
  }
}
