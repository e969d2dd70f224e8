/*
 * Shows the events in the shared static ListEvents collection in a read-only list window. On load
 * it builds a GridView whose column headers are looked up in MainWindow.Lang, with English
 * defaults. It copies each event into an anonymous row object, turning the numeric priority into a
 * localized label. On close it stores the window size in MainWindow.winSizes. Alt+minus shrinks
 * the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Documents;

namespace obbevan
{
    public partial class RecEventList : Window
    {
        
        /// <summary>
        /// Shared across the program and read only once, in Window_Loaded. Rows are copies, so
        /// later changes to this collection appear only after the window is opened again.
        /// </summary>
        public static ObservableCollection<Event>
             ListEvents = new ObservableCollection<Event>();

        /// <summary>
        /// Prefix for the size keys written in Window_Closing, such as "RecEventListW".
        /// </summary>
        public string WinName = "RecEventList";
        /// <summary>
        /// Localized priority labels, indexed by the numeric priority value. Filled by
        /// FillPriorityList.
        /// </summary>
        List<string> PriorityList = new List<string>();

        public RecEventList()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // Must run before the row loop below, because that loop indexes PriorityList.
            FillPriorityList();


            string title = "Subject",
                  time = "Date/time",
                  cat = "Category",
                  prio = "Priority",
                  where = "Where",
                  note = "Notes";

            string sTemp = "";

            // Each lookup replaces an English default only when the key exists, so a missing
            // translation leaves the default header.
            if (MainWindow.Lang.TryGetValue("9916", out sTemp))
            {
                title = sTemp;
            }
            if (MainWindow.Lang.TryGetValue("9922", out sTemp))
            {
                time = sTemp;
            }
            if (MainWindow.Lang.TryGetValue("9903", out sTemp))
            {
                cat = sTemp;
            }
            if (MainWindow.Lang.TryGetValue("9917", out sTemp))
            {
                prio = sTemp;
            }
            if (MainWindow.Lang.TryGetValue("9918", out sTemp))
            {
                where = sTemp;
            }
            if (MainWindow.Lang.TryGetValue("9907", out sTemp))
            {
                note = sTemp;
            }


            GridView gridViewLoS = new GridView();
            gridViewLoS.AllowsColumnReorder = true;

            //1 Nr
            gridViewLoS.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                Header = "#",
                Width = Double.NaN
            });

            //2 Subject
            gridViewLoS.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Subject"),
                Header = title,
                Width = Double.NaN
            });

            //3 Date
            gridViewLoS.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Date"),
                Header = time,
                Width = Double.NaN
            });

            //4 category
            gridViewLoS.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Category"),
                Header = cat,
                Width = Double.NaN
            });

            //5 priority
            gridViewLoS.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Priority"),
                Header = prio,
                Width = Double.NaN
            });

            //6 where
            gridViewLoS.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Where"),
                Header = where,
                Width = Double.NaN
            });

            //7 note

            gridViewLoS.Columns.Add(new GridViewColumn()
            {
                HeaderContainerStyle = (Style)FindResource("GridViewColumnHeaderStyle_Left"),
                DisplayMemberBinding = new Binding("Note"),
                Header = note,
                Width = Double.NaN
            });

            // Rows are added to Items directly rather than through ItemsSource, so the list is
            // cleared first.
            lstvEvents.View = gridViewLoS;
            lstvEvents.Items.Clear();

            GridView g = (GridView)lstvEvents.View;
            foreach (GridViewColumn col in g.Columns)
            {
                // The index column is found by its header text, so its header must stay "#" and no
                // translated header may equal it.
                if (((string)col.Header).Equals("#"))
                {
                    col.CellTemplate = (DataTemplate)this.FindResource("RightAlignTemplate_DelAccNo");
                }
                else
                {
                    // Setting the width to its actual size and then back to NaN makes WPF size
                    // auto-width columns to their content again.
                    if (Double.IsNaN(col.Width))
                    {
                        col.Width = col.ActualWidth;
                    }

                    col.Width = Double.NaN;
                }
            }

            int nCount = 0;

            foreach (Event eEvent in ListEvents)
            {
                nCount++;

                // Each row numbers events from 1 in collection order. The date is the culture's
                // short date and short time joined by a space.
                lstvEvents.Items.Add(
                    new
                    {
                        Index = nCount,
                        Subject = eEvent.Subject,
                        Date = eEvent.Date_Time.ToShortDateString() + " " + eEvent.Date_Time.ToShortTimeString(),
                        Category = eEvent.Category,
                        Priority = PriorityList[(int)eEvent.Priority],
                        Where = eEvent.Where,
                        Note = eEvent.Note,
                    });
            }
        }

        /// <summary>
        /// Builds a four-entry table whose slot 0 is blank. A priority cast to 2 gives medium, and
        /// 3 gives high. Any value outside 0 to 3 throws when indexed in Window_Loaded.
        /// </summary>
        private void FillPriorityList()
        {
            string
                low = "Low",
                medium = "Medium",
                high = "High";

            string sTemp = "";

            if (MainWindow.Lang.TryGetValue("9919", out sTemp))
            {
                low = sTemp;
            }
            if (MainWindow.Lang.TryGetValue("9920", out sTemp))
            {
                medium = sTemp;
            }
            if (MainWindow.Lang.TryGetValue("9921", out sTemp))
            {
                high = sTemp;
            }

            // Clearing first keeps repeated loads from appending a second set of labels and
            // shifting the indexes.
            PriorityList.Clear();
            PriorityList.Add("");
            PriorityList.Add(low);
            PriorityList.Add(medium);
            PriorityList.Add(high);

        }



        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Sizes are saved only in the Normal state, so maximized or minimized dimensions are
            // not stored.
            if (WindowState == WindowState.Normal)
            {
                // Removing the keys before adding them keeps Add from meeting a key that an
                // earlier close already stored.
                MainWindow.winSizes.Remove(WinName + "W");
                MainWindow.winSizes.Remove(WinName + "H");
                MainWindow.winSizes.Add(WinName + "W", this.ActualWidth);
                MainWindow.winSizes.Add(WinName + "H", this.ActualHeight);
            }
        }


        private void WindowCloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnDragMoveWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }


        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // SystemKey is set when Alt is held, so this reacts to Alt+minus.
            if (e.SystemKey == Key.OemMinus)
            {
                // Divides by 1.10, so a width of 1100 becomes 1000. Each press shrinks the window
                // again.
                this.Width = this.ActualWidth / 1.10;
                this.Height = this.ActualHeight / 1.10;
            }

        }
    }
}
