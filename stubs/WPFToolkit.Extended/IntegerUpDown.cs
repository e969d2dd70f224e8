// Small stand-in for the Extended WPF Toolkit's class IntegerUpDown, written for this project
// because no registry serves that toolkit. A whole-number box (Text and Value kept in step) with
// up/down buttons, clamped to Minimum and Maximum.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Windows.Controls
{
    /// <summary>
    /// A whole-number up-down box whose template is built in code and set as a local value in the
    /// constructor, so a Style or theme cannot replace it, unlike the toolkit control, which takes
    /// its template from its theme style. The arrow buttons always step Value by exactly 1 and
    /// there is no Increment setting, whereas the toolkit's numeric up-downs step by an Increment
    /// property that defaults to 1.
    /// </summary>
    public class IntegerUpDown : Control
    {
        private static readonly ControlTemplate DefaultTemplate = Parts.UpDown(typeof(IntegerUpDown), true, true, false);

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((IntegerUpDown)d).OnValueChanged(e), (d, v) => ((IntegerUpDown)d).Clamp((int?)v)));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((IntegerUpDown)d).OnTextChanged()));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, (d, e) => d.CoerceValue(ValueProperty)));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, (d, e) => d.CoerceValue(ValueProperty)));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(IntegerUpDown));

        static IntegerUpDown()
        {
            FocusableProperty.OverrideMetadata(typeof(IntegerUpDown), new FrameworkPropertyMetadata(false));
        }

        public IntegerUpDown()
        {
            Template = DefaultTemplate;
        }

        public int? Value
        {
            get => (int?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public int? Minimum
        {
            get => (int?)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public int? Maximum
        {
            get => (int?)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        private bool syncing;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Up") is RepeatButton up) up.Click += (s, e) => Step(1);
            if (GetTemplateChild("PART_Down") is RepeatButton down) down.Click += (s, e) => Step(-1);
        }

        private int? Clamp(int? value)
        {
            if (!value.HasValue) return null;
            if (Maximum.HasValue && value.Value > Maximum.Value) return Maximum;
            if (Minimum.HasValue && value.Value < Minimum.Value) return Minimum;
            return value;
        }

        // A step by the arrows moves focus into the text box, so the box's LostFocus follows when
        // the user moves on.
        private void Step(int delta)
        {
            (GetTemplateChild("PART_TextBox") as UIElement)?.Focus();
            long next = (long)(Value ?? 0) + delta;
            if (next >= int.MinValue && next <= int.MaxValue) SetCurrentValue(ValueProperty, (int)next);
        }

        private void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            if (!syncing) ShowValue();
            RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        // Text typed into the box is parsed into Value but left as typed until the box loses focus;
        // Text set from code is shown normalised straight away.
        private void OnTextChanged()
        {
            if (syncing) return;
            syncing = true;
            try
            {
                SetCurrentValue(ValueProperty, int.TryParse(Text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out int parsed) ? parsed : (int?)null);
            }
            finally { syncing = false; }
            if (!IsKeyboardFocusWithin) ShowValue();
        }

        private void ShowValue()
        {
            syncing = true;
            try { SetCurrentValue(TextProperty, Value.HasValue ? Value.Value.ToString(CultureInfo.CurrentCulture) : ""); }
            finally { syncing = false; }
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (!(bool)e.NewValue) ShowValue();
        }
    }
}
