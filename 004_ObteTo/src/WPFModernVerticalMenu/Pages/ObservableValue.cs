using LiveCharts;
using System;

namespace WPFModernVerticalMenu.Pages
{
    /// <summary>
    /// Classe reativa requerida pelo LiveCharts.
    /// Dispara o PointChanged sempre que Value muda.
    /// </summary>
    public class ObservableValue : IObservableChartPoint
    {
        private double _value;

        public event Action PointChanged;

        /// <summary>
        /// PointChanged fires on every assignment, even an unchanged value, so each set prompts a
        /// redraw.
        /// </summary>
        public double Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPointChanged();
            }
        }

        protected void OnPointChanged()
        {
            PointChanged?.Invoke();    //<- LiveCharts escuta este evento para atualizar o gráfico
        }
    }
}
