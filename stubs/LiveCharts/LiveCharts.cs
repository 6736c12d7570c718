// Stand-in for LiveCharts (core assembly, not served here): plain collections that hold the chart
// values and series; nothing is drawn. Only what 004_ObteTo uses: ChartValues<T>, SeriesCollection,
// IObservableChartPoint, plus IChartValues / ISeriesView, the types these link through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LiveCharts.Definitions.Series;

namespace LiveCharts
{
    public interface IChartValues : IList
    {
    }

    public interface IObservableChartPoint
    {
        event Action PointChanged;
    }

    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
        public ChartValues() { }

        public ChartValues(IEnumerable<T> collection) : base(collection) { }
    }

    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }
}

namespace LiveCharts.Definitions.Series
{
    public interface ISeriesView
    {
        string Title { get; set; }
        IChartValues Values { get; set; }
    }
}
