// Stand-in for LiveCharts.Wpf's CartesianChart (a renderer, not served here): it holds the series
// bound to it and draws nothing.
using System.Windows;
using System.Windows.Controls;

namespace LiveCharts.Wpf
{
    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register(nameof(Series), typeof(SeriesCollection), typeof(CartesianChart));

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }
    }
}
