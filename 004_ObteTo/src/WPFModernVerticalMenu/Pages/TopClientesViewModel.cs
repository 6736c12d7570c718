/*
 * Feeds a column chart of the ten entities with the largest totals. AtualizarDados sums documents
 * in the closed state whose type is marked CREDITO, for the current module and company, within the
 * given days. It then publishes the names as labels and the totals as one ColumnSeries. The
 * constructor runs it once, and later calls replace both properties, raising PropertyChanged.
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
    /// Os dez clientes com mais compras no intervalo (documentos de venda fechados da empresa e
    /// do módulo), numa série de colunas.
    /// </summary>
    public class TopClientesViewModel : INotifyPropertyChanged
    {
        private SeriesCollection _seriesTopClientes;
        private string[] _labelsTopClientes;

        public SeriesCollection SeriesTopClientes
        {
            get => _seriesTopClientes;
            set { _seriesTopClientes = value; OnPropertyChanged(nameof(SeriesTopClientes)); }
        }

        public string[] LabelsTopClientes
        {
            get => _labelsTopClientes;
            set { _labelsTopClientes = value; OnPropertyChanged(nameof(LabelsTopClientes)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TopClientesViewModel(DateTime inicio, DateTime fim)
        {
            AtualizarDados(inicio, fim);
        }

        public void AtualizarDados(DateTime dataInicio, DateTime dataFim)
        {
            // Grouping by Codigo as well as Nome keeps two entities that share a name as separate
            // bars. Both dates are cut to whole days, so the range includes its first and last day
            // in full. Fewer than ten rows come back when fewer entities have documents.
            DataTable dt = Motor.Conexao.Select(@"select entidades.Nome, sum(documentos.Total) Total from documentos
    join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento join entidades on entidades.Codigo = documentos.CodEntidade
    where documentos.CodEstado = @p0 and tipodocumento.Financeiro = 'CREDITO' and date(documentos.Data) between @p1 and @p2
    and documentos.CodModulo = @p3 and documentos.CodEmpresa = @p4 group by entidades.Codigo, entidades.Nome order by Total desc limit 10",
                EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), dataInicio.Date, dataFim.Date, Motor.Modulo, Motor.Empresa.Codigo);
            // Names and totals come from the same ordered rows, so label i belongs to column i,
            // the largest first.
            LabelsTopClientes = dt.Rows.Cast<DataRow>().Select(r => r["Nome"].ToString()).ToArray();
            // A new collection is assigned each time, so the setter notifies bindings of the new
            // series.
            SeriesTopClientes = new SeriesCollection
            {
                new ColumnSeries
                {
                    Title = "Clientes",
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
