/*
 * Event-editing handlers for the Search window: they delete selected events, save edits from the
 * detail panel back into MainWindow.Events, and switch the date-filter controls on or off. List
 * rows are matched to positions in MainWindow.Events through EventConn, whose entries pair a row
 * index (List) with an index into the shared collection (Trans). After an edit or delete,
 * MainWindow's save, change and update flags are set and btnSearch1_Click is re-run to rebuild the
 * list, and then the previous selection index is put back. The date checkbox handlers re-run the
 * search only once WinLoaded is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Printing;
using System.Printing.Interop;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.Win32;
namespace obbevan {
    public partial class Search : Window {
        /// <summary>
        /// Each selected row is looked up in EventConn to find its event's position in
        /// MainWindow.Events, and that event is removed; nothing happens when no row is selected.
        /// </summary>
        private void btnDelete1_Click(object sender, RoutedEventArgs e) {
                // The index is kept before the list is rebuilt, so the selection can be placed
                // near the same spot afterwards.
                int OldSelectIndex = this.lstvEvent.SelectedIndex;
                if (this.lstvEvent.SelectedIndex != -1) {
                    // Called before the loop, which reads selectedIndicesEvent.
                    GetSelectedIndicesEvent();
                    foreach (int selectedsIndex in selectedIndicesEvent) {
                        foreach (TransConnection conn in EventConn) {
                            if (Convert.ToDecimal(selectedsIndex) == conn.List) {
                                MainWindow.Events.RemoveAt(conn.Trans);
                            }
                        }
                    }
                    
                    MainWindow.NeedDocumentSave = true;
                    MainWindow.IsTransChange = true;
                    MainWindow.needUpdate = true;
                    // Re-runs the search so the list no longer shows the removed events, which
                    // also rebuilds the row-to-event mapping.
                    btnSearch1_Click(this, null);
                    // With OldSelectIndex 5, a rebuilt list of 8 rows selects row 5 again, while a
                    // list of 5 rows selects row 4. If the list is now empty, 0 - 1 gives -1,
                    // which means no selection.
                    if (this.lstvEvent.Items.Count > OldSelectIndex) {
                        this.lstvEvent.SelectedIndex = OldSelectIndex;
                    } else {
                        this.lstvEvent.SelectedIndex = OldSelectIndex - 1;
                    }
                }
            }
        private void btnSaveEvent_Click(object sender, RoutedEventArgs e) {
            string windowCaption = "Warning";
            string message2 = "Please fill the 'Subject' field.";
            string caption1 = "";
            string message1 = "";
            // The localized caption and message come from MainWindow.Lang by key, and the English
            // defaults stay when a key is missing.
            if (MainWindow.Lang.TryGetValue("9800", out caption1)) {
                windowCaption = caption1;
            }
            if (MainWindow.Lang.TryGetValue("2324", out message1)) {
                message2 = message1;
            }
            // A save goes ahead when Subject is not blank, or when several rows are selected and
            // Subject was not edited, because a blank subject then means each event keeps its own.
            if (!(string.IsNullOrWhiteSpace(this.tboxSubject.Text)) || (!IsEventSubjectModified && this.lstvEvent.SelectedItems.Count > 1)) {
                string cat = "";
                byte pri = 0;
                if (this.cmbCategory1.SelectedValue != null) {
                    cat = this.cmbCategory1.SelectedValue.ToString();
                }
                // The priority stored is the selected position in the combo box, converted to a
                // byte.
                if (this.cboxPriority1.SelectedValue != null || this.cboxPriority1.SelectedIndex != -1) {
                    pri = Convert.ToByte(this.cboxPriority1.SelectedIndex);
                }
                // Kept so the same row can be selected again after btnSearch1_Click rebuilds the
                // list.
                int selIndex = this.lstvEvent.SelectedIndex;
                if (this.lstvEvent.SelectedIndex != -1) {
                    // With one row selected, the event is rebuilt entirely from the form fields.
                    // Removing it and inserting at the same conn.Trans keeps its place in
                    // MainWindow.Events.
                    if (this.lstvEvent.SelectedItems.Count == 1) {
                        foreach (TransConnection conn in EventConn) {
                            if (Convert.ToDecimal(this.lstvEvent.SelectedIndex) == conn.List) {
                                MainWindow.Events.RemoveAt(conn.Trans);

                                MainWindow.Events.Insert(conn.Trans, new Event(this.tboxSubject.Text, Convert.ToDateTime(this.dpDateTime.Value), cat, pri, tboxNote1.Text, this.cmbWhere.Text));
                            }
                        }
                    } else if (this.lstvEvent.SelectedItems.Count > 1) {
                        // With several rows selected, each field is merged per event. If its
                        // Modified flag is not set, a non-empty form value is applied and an empty
                        // one keeps the event's own value. If the flag is set, the form value is
                        // applied even when empty, so clearing a field clears it on every selected
                        // event.
                        foreach (int selectedsIndex in selectedIndicesEvent) {
                            foreach (TransConnection conn in EventConn) {
                                if (Convert.ToDecimal(selectedsIndex) == conn.List) {
                                    string subject = "";
                                    string category = "";
                                    byte priority = 0;
                                    string where = "";
                                    string notes = "";
                                    // For example, an unedited blank Subject keeps each event's
                                    // subject, while an unedited "Dentist" sets every selected
                                    // event's subject to "Dentist".
                                    if (!IsEventSubjectModified) {
                                        if (tboxSubject.Text != "") {
                                            subject = tboxSubject.Text;
                                        } else {
                                            subject = MainWindow.Events[conn.Trans].Subject;
                                        }
                                    } else if (IsEventSubjectModified) {
                                        subject = tboxSubject.Text;
                                    }
                                    string selectedCat = "";
                                    if (this.cmbCategory1.SelectedValue != null) {
                                        selectedCat = this.cmbCategory1.SelectedValue.ToString();
                                    }
                                    if (!IsEventCatModified) {
                                        if (selectedCat != "") {
                                            category = selectedCat;
                                        } else {
                                            category = MainWindow.Events[conn.Trans].Category;
                                        }
                                    } else if (IsEventCatModified) {
                                        category = selectedCat;
                                    }
                                    // Priority 0 counts as "no value" when the field is unedited.
                                    // So selecting index 0 without editing keeps each event's
                                    // priority, while index 2 gives every selected event priority
                                    // 2.
                                    byte selectedPriority = 0;
                                    if (this.cboxPriority1.SelectedValue != null) {
                                        selectedPriority = Convert.ToByte(this.cboxPriority1.SelectedIndex);
                                    }
                                    if (!IsEventPriorityModified) {
                                        if (selectedPriority != 0) {
                                            priority = selectedPriority;
                                        } else {
                                            priority = MainWindow.Events[conn.Trans].Priority;
                                        }
                                    } else if (IsEventPriorityModified) {
                                        priority = selectedPriority;
                                    }
                                    string selectedWhere = "";
                                    if (this.cmbWhere.Text != null) {
                                        selectedWhere = this.cmbWhere.Text;
                                    }
                                    if (!IsEventWhereModified) {
                                        if (selectedWhere != "") {
                                            where = selectedWhere;
                                        } else {
                                            where = MainWindow.Events[conn.Trans].Where;
                                        }
                                    } else if (IsEventWhereModified) {
                                        where = selectedWhere;
                                    }
                                    if (!IsEventNoteModified) {
                                        if (tboxNote1.Text != "") {
                                            notes = tboxNote1.Text;
                                        } else {
                                            notes = MainWindow.Events[conn.Trans].Note;
                                        }
                                    } else if (IsEventNoteModified) {
                                        notes = tboxNote1.Text;
                                    }
                                    // The date picker holds the date the selected events share;
                                    // when they differ it is empty and each event keeps its own.
                                    DateTime date = this.dpDateTime.Value ?? MainWindow.Events[conn.Trans].Date_Time;
                                    // The merged event replaces the old one at the same position,
                                    // leaving the order of MainWindow.Events unchanged.
                                    MainWindow.Events.RemoveAt(conn.Trans);

                                    MainWindow.Events.Insert(conn.Trans, new Event(subject, date, category, priority, notes, where));
                                }
                            }
                        }
                    }
                }
                
                MainWindow.NeedDocumentSave = true;
                MainWindow.IsTransChange = true;
                MainWindow.needUpdate = true;
                btnSearch1_Click(this, null);
                // Selection is restored by index after the rebuild, and the details panel is
                // hidden until a row is picked again.
                this.lstvEvent.SelectedIndex = selIndex;
                this.borderDetails1.Visibility = Visibility.Collapsed;
            } else {
                // Reached when Subject is blank and either one row is selected or Subject was
                // edited in a multi-selection.
                MessageBox.Show(message2, windowCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        /// <summary>
        /// Turns on the date filter. The cboxDType1 index decides which pickers can be used: 0
        /// enables both start and end, 1 or 2 enables only start, and 3 or 4 enables neither. Any
        /// other index leaves the pickers as they were.
        /// </summary>
        private void cboxDate1_Checked(object sender, RoutedEventArgs e) {
            this.cboxDType1.IsEnabled = true;

            if (this.cboxDType1.SelectedIndex == 0) {
                this.tblockAnd1.Foreground = Brushes.Black;
                this.dpStart1.IsEnabled = true;
                this.dpEnd1.IsEnabled = true;
            }
            if (this.cboxDType1.SelectedIndex == 1 || this.cboxDType1.SelectedIndex == 2) {
                this.tblockAnd1.Foreground = Brushes.Black;
                this.dpStart1.IsEnabled = true;
                this.dpEnd1.IsEnabled = false;
            }
            if (this.cboxDType1.SelectedIndex == 3 || this.cboxDType1.SelectedIndex == 4) {
                this.tblockAnd1.Foreground = Brushes.Black;
                this.dpStart1.IsEnabled = false;
                this.dpEnd1.IsEnabled = false;
            }
            this.cboxDType1.Focus();
            // The WinLoaded guard keeps this handler from running a search while the window is
            // still loading.
            if (WinLoaded) {
                 btnSearch1_Click(this, null);
            }
        }
        /// <summary>
        /// Turns off the date filter by disabling the type box and both pickers and greying the
        /// "and" label, then re-runs the search without the date condition once the window has
        /// loaded.
        /// </summary>
        private void cboxDate1_Unchecked(object sender, RoutedEventArgs e) {
            this.cboxDType1.IsEnabled = false;
            this.dpStart1.IsEnabled = false;
            this.tblockAnd1.Foreground = Brushes.Gray;
            this.dpEnd1.IsEnabled = false;
            if (WinLoaded) {
                 btnSearch1_Click(this, null);
            }
        }
    }
}
