/*
 * Feeds a line chart with daily totals. AtualizarDados selects documents in the closed state whose
 * document type is marked CREDITO, for the current module and company, and sums them per day. It
 * then publishes the day labels, the totals as one LineSeries, and their overall sum. The
 * constructor runs it once, and any later call replaces all three properties, each of which raises
 * PropertyChanged for bound views.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Utilidades;
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace WPFModernVerticalMenu.Pages
{
    /// <summary>
    /// Faturação por dia no intervalo: o total dos documentos de venda fechados da empresa e do
    /// módulo, numa série de linha.
    /// </summary>
    public class FaturamentoViewModel : INotifyPropertyChanged
    {
        private SeriesCollection _seriesFaturamento;
        private string[] _labelsFaturamento;

        public SeriesCollection SeriesFaturamento
        {
            get => _seriesFaturamento;
            set { _seriesFaturamento = value; OnPropertyChanged(nameof(SeriesFaturamento)); }
        }

        public string[] LabelsFaturamento
        {
            get => _labelsFaturamento;
            set { _labelsFaturamento = value; OnPropertyChanged(nameof(LabelsFaturamento)); }
        }

        private double _totalFaturado;

        public double TotalFaturado
        {
            get => _totalFaturado;
            private set { _totalFaturado = value; OnPropertyChanged(nameof(TotalFaturado)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public FaturamentoViewModel(DateTime inicio, DateTime fim)
        {
            AtualizarDados(inicio, fim);
        }

        public void AtualizarDados(DateTime dataInicio, DateTime dataFim)
        {
            // Both dates are cut to whole days and compared with date(Data), so both ends are
            // inclusive: 01/03 to 03/03 covers three days. A day with no matching document returns
            // no row, so it is missing from the chart rather than shown as zero.
            DataTable dt = Motor.Conexao.Select(@"select date(documentos.Data) Dia, sum(documentos.Total) Total from documentos
    join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
    where documentos.CodEstado = @p0 and tipodocumento.Financeiro = 'CREDITO' and date(documentos.Data) between @p1 and @p2
    and documentos.CodModulo = @p3 and documentos.CodEmpresa = @p4 group by date(documentos.Data) order by Dia",
                EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), dataInicio.Date, dataFim.Date, Motor.Modulo, Motor.Empresa.Codigo);
            // Labels and values come from the same rows in the same order, so label i names point
            // i. The dd/MM format drops the year.
            LabelsFaturamento = dt.Rows.Cast<DataRow>().Select(r => Conversor.GetDateTime(r["Dia"]).ToString("dd/MM")).ToArray();
            // The sum is 0 when the query returns no rows.
            TotalFaturado = dt.Rows.Cast<DataRow>().Sum(r => Conversor.GetDouble(r["Total"]));
            // A new collection is assigned on every refresh, so the setter's PropertyChanged makes
            // bindings pick up the new series.
            SeriesFaturamento = new SeriesCollection
            {
                new LineSeries
                {
                    Title = "Faturação",
                    Values = new ChartValues<double>(dt.Rows.Cast<DataRow>().Select(r => Conversor.GetDouble(r["Total"])))
                }
            };
        }

        private void OnPropertyChanged(string nome)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nome));
        }
    }
}
