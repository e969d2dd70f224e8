// Small stand-in for the Extended WPF Toolkit's class DateTimePicker, written for this project
// because no registry serves that toolkit. A date-and-time box (typed text parsed into Value with
// the current culture) with a drop-down Calendar for picking the date.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Calendar = System.Windows.Controls.Calendar;

namespace Microsoft.Windows.Controls
{
    /// <summary>
    /// This stub's text always uses the culture's short date and time pattern ("g"), whereas the
    /// toolkit's DateTimePicker has Format and FormatString properties that choose how the value is
    /// shown.
    /// </summary>
    public class DateTimePicker : Control
    {
        private static readonly ControlTemplate DefaultTemplate = Parts.UpDown(typeof(DateTimePicker), false, false, true);

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((DateTimePicker)d).OnValueChanged()));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((DateTimePicker)d).OnIsOpenChanged((bool)e.NewValue)));

        static DateTimePicker()
        {
            FocusableProperty.OverrideMetadata(typeof(DateTimePicker), new FrameworkPropertyMetadata(false));
        }

        public DateTimePicker()
        {
            Template = DefaultTemplate;
        }

        public DateTime? Value
        {
            get => (DateTime?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        private TextBox textBox;
        private Calendar calendar;
        private bool syncing;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            textBox = GetTemplateChild("PART_TextBox") as TextBox;
            if (textBox != null)
            {
                textBox.TextChanged += (s, e) => OnTextChanged();
                ShowValue();
            }
            if (GetTemplateChild("PART_Popup") is Popup popup)
            {
                calendar = new Calendar();
                calendar.SelectedDatesChanged += (s, e) => OnDatePicked();
                popup.Child = Parts.Frame(calendar);
            }
        }

        private void OnValueChanged()
        {
            if (!syncing) ShowValue();
        }

        // Typed text is parsed into Value (empty or unparsable text gives null) but left as typed
        // until the box loses focus.
        private void OnTextChanged()
        {
            if (syncing) return;
            syncing = true;
            try
            {
                SetCurrentValue(ValueProperty, DateTime.TryParse(textBox.Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime parsed) ? parsed : (DateTime?)null);
            }
            finally { syncing = false; }
        }

        private void ShowValue()
        {
            if (textBox == null) return;
            syncing = true;
            try { textBox.Text = Value.HasValue ? Value.Value.ToString("g", CultureInfo.CurrentCulture) : ""; }
            finally { syncing = false; }
        }

        // A date picked in the calendar keeps the time of day already in Value.
        private void OnDatePicked()
        {
            if (syncing || !(calendar.SelectedDate is DateTime date)) return;
            SetCurrentValue(ValueProperty, date.Date + (Value?.TimeOfDay ?? TimeSpan.Zero));
            SetCurrentValue(IsOpenProperty, false);
            Mouse.Capture(null);
        }

        private void OnIsOpenChanged(bool open)
        {
            ApplyTemplate();
            if (!open || calendar == null) return;
            syncing = true;
            try
            {
                calendar.SelectedDate = Value?.Date;
                calendar.DisplayDate = Value?.Date ?? DateTime.Today;
            }
            finally { syncing = false; }
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (!(bool)e.NewValue) ShowValue();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (IsOpen && !e.Handled && e.Key == Key.Escape)
            {
                SetCurrentValue(IsOpenProperty, false);
                e.Handled = true;
            }
        }
    }
}
