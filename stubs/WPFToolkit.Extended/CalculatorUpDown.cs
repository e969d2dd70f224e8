// Small stand-in for the Extended WPF Toolkit's class CalculatorUpDown, written for this project
// because no registry serves that toolkit. A decimal box (Text and Value kept in step) with
// up/down buttons and a drop-down Calculator.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace Microsoft.Windows.Controls
{
    /// <summary>
    /// This stub derives straight from Control and declares its own Value, Text, Minimum and
    /// FormatString, whereas the toolkit's CalculatorUpDown inherits them from its DecimalUpDown
    /// and numeric up/down base classes.
    /// </summary>
    public class CalculatorUpDown : Control
    {
        private static readonly ControlTemplate DefaultTemplate = Parts.UpDown(typeof(CalculatorUpDown), true, true, true);

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(decimal?), typeof(CalculatorUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((CalculatorUpDown)d).OnValueChanged(e), (d, v) => ((CalculatorUpDown)d).Clamp((decimal?)v)));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(CalculatorUpDown),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((CalculatorUpDown)d).OnTextChanged()));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(decimal?), typeof(CalculatorUpDown),
            new FrameworkPropertyMetadata(null, (d, e) => d.CoerceValue(ValueProperty)));

        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register(
            nameof(FormatString), typeof(string), typeof(CalculatorUpDown),
            new FrameworkPropertyMetadata(null, (d, e) => ((CalculatorUpDown)d).ShowValue()));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(CalculatorUpDown),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((CalculatorUpDown)d).OnIsOpenChanged((bool)e.NewValue)));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(CalculatorUpDown));

        static CalculatorUpDown()
        {
            FocusableProperty.OverrideMetadata(typeof(CalculatorUpDown), new FrameworkPropertyMetadata(false));
        }

        public CalculatorUpDown()
        {
            Template = DefaultTemplate;
        }

        public decimal? Value
        {
            get => (decimal?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public decimal? Minimum
        {
            get => (decimal?)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public string FormatString
        {
            get => (string)GetValue(FormatStringProperty);
            set => SetValue(FormatStringProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        // What the drop-down calculator shows; setting it starts the calculator from that number.
        public string DisplayText
        {
            get { ApplyTemplate(); return calculator?.Display ?? ""; }
            set { ApplyTemplate(); calculator?.SetDisplay(value); }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        private TextBox textBox;
        private Calculator calculator;
        private bool syncing;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            textBox = GetTemplateChild("PART_TextBox") as TextBox;
            if (GetTemplateChild("PART_Up") is RepeatButton up) up.Click += (s, e) => Step(1m);
            if (GetTemplateChild("PART_Down") is RepeatButton down) down.Click += (s, e) => Step(-1m);
            if (GetTemplateChild("PART_Popup") is Popup popup)
            {
                calculator = new Calculator();
                calculator.Calculated += result =>
                {
                    SetCurrentValue(ValueProperty, result);
                    SetCurrentValue(IsOpenProperty, false);
                };
                popup.Child = Parts.Frame(calculator);
                popup.Opened += (s, e) => Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => calculator.Focus()));
            }
        }

        /// <summary>
        /// Only Minimum is enforced here, because this stub has no Maximum property, unlike the
        /// toolkit's numeric up/downs.
        /// </summary>
        private decimal? Clamp(decimal? value)
        {
            if (value.HasValue && Minimum.HasValue && value.Value < Minimum.Value) return Minimum;
            return value;
        }

        /// <summary>
        /// The step is fixed at 1 and any overflow is dropped silently, whereas the toolkit's
        /// numeric up/downs take the step from an Increment property.
        /// </summary>
        private void Step(decimal delta)
        {
            try { SetCurrentValue(ValueProperty, (Value ?? 0m) + delta); }
            catch (OverflowException) { }
        }

        private void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            if (!syncing) ShowValue();
            RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        // Text typed into the box is parsed into Value but left as typed until the box loses focus;
        // Text set from code is shown formatted straight away.
        private void OnTextChanged()
        {
            if (syncing) return;
            syncing = true;
            try
            {
                SetCurrentValue(ValueProperty, decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal parsed) ? parsed : (decimal?)null);
            }
            finally { syncing = false; }
            if (!IsKeyboardFocusWithin) ShowValue();
        }

        private void ShowValue()
        {
            syncing = true;
            try
            {
                string format = string.IsNullOrEmpty(FormatString) ? null : FormatString;
                SetCurrentValue(TextProperty, Value.HasValue ? Value.Value.ToString(format, CultureInfo.CurrentCulture) : "");
            }
            finally { syncing = false; }
        }

        private void OnIsOpenChanged(bool open)
        {
            ApplyTemplate();
            if (calculator == null) return;
            if (open)
            {
                calculator.SetDisplay(Value?.ToString(CultureInfo.CurrentCulture));
            }
            else if (calculator.IsKeyboardFocusWithin && textBox != null)
            {
                textBox.Focus();
                textBox.CaretIndex = textBox.Text.Length;
            }
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (!(bool)e.NewValue) ShowValue();
        }

        // While the calculator is open but the keyboard is still in the text box (the key that
        // opened it), keys go to the calculator instead of the text.
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            if (IsOpen && calculator != null && !calculator.IsKeyboardFocusWithin && calculator.Input(e.Text))
                e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!IsOpen || calculator == null || e.Handled) return;
            if (e.Key == Key.Escape)
            {
                SetCurrentValue(IsOpenProperty, false);
                e.Handled = true;
            }
            else if (!calculator.IsKeyboardFocusWithin && calculator.HandleKey(e.Key))
            {
                e.Handled = true;
            }
        }
    }
}
