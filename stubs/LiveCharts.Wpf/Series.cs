// Stand-in for LiveCharts.Wpf (not served here): LineSeries and ColumnSeries as plain classes that
// hold Title, Values and StrokeThickness (the members 004_ObteTo sets); nothing is drawn.
using LiveCharts.Definitions.Series;

namespace LiveCharts.Wpf.Charts.Base
{
    public abstract class Series : ISeriesView
    {
        public string Title { get; set; }
        public IChartValues Values { get; set; }
        public double StrokeThickness { get; set; }
    }
}

namespace LiveCharts.Wpf
{
    public class LineSeries : Charts.Base.Series
    {
    }

    public class ColumnSeries : Charts.Base.Series
    {
    }
}
