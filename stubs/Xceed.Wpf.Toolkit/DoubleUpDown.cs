// Stand-in for Xceed.Wpf.Toolkit.DoubleUpDown (Extended.Wpf.Toolkit, not served here): a plain WPF
// TextBox whose Text and Value follow each other (Value shown with the current culture, typed text
// parsed with it); a change of Value raises ValueChanged. Minimum and ShowButtonSpinner are only
// held, as 004's XAML sets them; no spinner is drawn.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Derives straight from TextBox, while the toolkit's DoubleUpDown is a templated control that
    /// holds its text box inside its template.
    /// </summary>
    public class DoubleUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double?), typeof(DoubleUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double?), typeof(DoubleUpDown), new FrameworkPropertyMetadata(double.MinValue));

        public static readonly DependencyProperty ShowButtonSpinnerProperty = DependencyProperty.Register(
            nameof(ShowButtonSpinner), typeof(bool), typeof(DoubleUpDown), new FrameworkPropertyMetadata(true));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DoubleUpDown));

        private bool fromText;

        public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double? Minimum { get => (double?)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public bool ShowButtonSpinner { get => (bool)GetValue(ShowButtonSpinnerProperty); set => SetValue(ShowButtonSpinnerProperty, value); }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var u = (DoubleUpDown)d;
            if (!u.fromText) u.Text = ((double?)e.NewValue)?.ToString(CultureInfo.CurrentCulture) ?? "";
            u.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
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
    }
}
