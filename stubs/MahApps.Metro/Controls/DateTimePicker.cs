// Stand-in for MahApps.Metro.Controls.DateTimePicker (MahApps.Metro, not served here): a plain WPF
// DatePicker (which brings DisplayDateStart / DisplayDateEnd) with SelectedDateTime kept in step
// with the picked date; the time of day is kept from the previous SelectedDateTime. A change raises
// SelectedDateTimeChanged.
using System;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Derives from WPF's DatePicker, so only a date can be picked here. MahApps' DateTimePicker
    /// also lets the user choose the time of day.
    /// </summary>
    public class DateTimePicker : DatePicker
    {
        public static readonly DependencyProperty SelectedDateTimeProperty = DependencyProperty.Register(
            nameof(SelectedDateTime), typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedDateTimeChanged));

        public static readonly RoutedEvent SelectedDateTimeChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(SelectedDateTimeChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<DateTime?>), typeof(DateTimePicker));

        public DateTime? SelectedDateTime { get => (DateTime?)GetValue(SelectedDateTimeProperty); set => SetValue(SelectedDateTimeProperty, value); }

        public event RoutedPropertyChangedEventHandler<DateTime?> SelectedDateTimeChanged
        {
            add => AddHandler(SelectedDateTimeChangedEvent, value);
            remove => RemoveHandler(SelectedDateTimeChangedEvent, value);
        }

        private static void OnSelectedDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = (DateTimePicker)d;
            var value = (DateTime?)e.NewValue;
            if (p.SelectedDate != value?.Date) p.SelectedDate = value?.Date;
            p.RaiseEvent(new RoutedPropertyChangedEventArgs<DateTime?>((DateTime?)e.OldValue, value, SelectedDateTimeChangedEvent));
        }

        protected override void OnSelectedDateChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDateChanged(e);
            var date = SelectedDate;
            if (date != SelectedDateTime?.Date)
                SelectedDateTime = date.HasValue ? date.Value.Date + (SelectedDateTime?.TimeOfDay ?? TimeSpan.Zero) : (DateTime?)null;
        }
    }
}
