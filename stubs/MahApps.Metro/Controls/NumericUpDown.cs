// Stand-in for MahApps.Metro.Controls.NumericUpDown (MahApps.Metro, not served here): a plain WPF
// TextBox whose text follows Value. Value is kept between Minimum and Maximum as in MahApps, and a
// change raises ValueChanged. Used members: Value, Minimum, Maximum, Interval, ValueChanged
// (IsReadOnly and Visibility come from TextBox/UIElement).
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Built on a plain TextBox with no up and down buttons. In MahApps, NumericUpDown draws its
    /// own buttons and also steps the value with the arrow keys and the mouse wheel.
    /// </summary>
    public class NumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double?), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(double.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(double.MaxValue, OnRangeChanged));

        /// <summary>
        /// Stored but never read here. In MahApps, Interval is the amount each button press, arrow
        /// key or wheel step adds or subtracts.
        /// </summary>
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register(
            nameof(Interval), typeof(double), typeof(NumericUpDown), new FrameworkPropertyMetadata(1d));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double?>), typeof(NumericUpDown));

        private bool fromText;

        public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double Interval { get => (double)GetValue(IntervalProperty); set => SetValue(IntervalProperty, value); }

        public event RoutedPropertyChangedEventHandler<double?> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            var n = (NumericUpDown)d;
            if (value is double v) return Math.Max(n.Minimum, Math.Min(n.Maximum, v));
            return value;
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => d.CoerceValue(ValueProperty);

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var n = (NumericUpDown)d;
            if (!n.fromText) n.Text = ((double?)e.NewValue)?.ToString(CultureInfo.CurrentCulture) ?? "";
            n.RaiseEvent(new RoutedPropertyChangedEventArgs<double?>((double?)e.OldValue, (double?)e.NewValue, ValueChangedEvent));
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (fromText) return;
            fromText = true;
            try
            {
                if (string.IsNullOrWhiteSpace(Text)) Value = null;
                else if (double.TryParse(Text, NumberStyles.Any, CultureInfo.CurrentCulture, out double v)) Value = v;
            }
            finally { fromText = false; }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            Text = Value?.ToString(CultureInfo.CurrentCulture) ?? "";
        }
    }
}
