/*
 * Sums the totals of closed documents per document type within a date range, for the current
 * module and company, and exposes them as one LiveCharts column series with matching labels. The
 * constructor and AtualizarDados run the same query, fill ListaDocumentos from it and pass it to
 * AtualizarGrafico. AtualizarGrafico's property setters raise PropertyChanged so that bound charts
 * redraw. Documento is the row type of the list.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Utilidades;
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace WPFModernVerticalMenu.Pages
{
    public class DocumentosViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// An auto-property, so replacing the collection raises no PropertyChanged; charts follow
        /// SeriesDocumentos and LabelsDocumentos instead.
        /// </summary>
        public ObservableCollection<Documento> ListaDocumentos { get; set; }

        private string[] _labelsDocumentos;

        public SeriesCollection SeriesDocumentos
        {
            get => _seriesDocumentos;
            set
            {
                _seriesDocumentos = value;
                OnPropertyChanged(nameof(SeriesDocumentos));
            }
        }

        public string[] LabelsDocumentos
        {
            get => _labelsDocumentos;
            set
            {
                _labelsDocumentos = value;
                OnPropertyChanged(nameof(LabelsDocumentos));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private SeriesCollection _seriesDocumentos;

        /// <summary>
        /// Failures are swallowed here. If anything throws, AtualizarGrafico is skipped, so both
        /// chart properties stay null and ListaDocumentos may be null or partly filled.
        /// </summary>
        public DocumentosViewModel(DateTime inicio, DateTime fim)
        {
            try
            {
                // Rows come out in ascending Total order, so the chart's columns run from the
                // smallest type to the largest. The '--' line is a SQL comment, so documents of
                // every Financeiro kind are summed, and BETWEEN includes both end dates.
                string sql = $@"select sum(documentos.Total) Total, tipodocumento.Descricao  from documentos 
    join tipodocumento on tipodocumento.Codigo=documentos.CodTipoDocumento where documentos.CodEstado = {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)}
 -- AND tipodocumento.Financeiro like 'CREDITO' 
and documentos.Data between '{Motor.GetDataMysql(inicio)}' and '{Motor.GetDataMysql(fim)}' AND documentos.CodModulo = {Motor.Modulo} and documentos.CodEmpresa = {Motor.Empresa.Codigo} 
    group by tipodocumento.Descricao order by Total";
                DataTable dt = Motor.Conexao.Select(sql);

                ListaDocumentos = new ObservableCollection<Documento>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Column 1 is Descricao and column 0 is the summed Total, matching the SELECT
                    // order.
                    ListaDocumentos.Add(new Documento { Nome = dt.Rows[i][1].ToString(), Total = Conversor.GetDouble(dt.Rows[i][0]) });
                }
                AtualizarGrafico();
            }
            catch { }
        }
        public void AtualizarDados(DateTime dataInicio, DateTime dataFim)
        {
            try
            {
                string sql = $@"select sum(documentos.Total) Total, tipodocumento.Descricao  from documentos 
        join tipodocumento on tipodocumento.Codigo=documentos.CodTipoDocumento where documentos.CodEstado = {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)} 
            -- AND  tipodocumento.Financeiro like 'CREDITO'
        and documentos.Data between '{Motor.GetDataMysql(dataInicio)}' and '{Motor.GetDataMysql(dataFim)}' AND documentos.CodModulo = {Motor.Modulo} and documentos.CodEmpresa = {Motor.Empresa.Codigo} 
        group by tipodocumento.Descricao order by Total";
                DataTable dt = Motor.Conexao.Select(sql);
                ListaDocumentos = new ObservableCollection<Documento>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ListaDocumentos.Add(new Documento { Nome = dt.Rows[i][1].ToString(), Total = Conversor.GetDouble(dt.Rows[i][0]) });
                }
            }
            catch
            {
                ListaDocumentos = new ObservableCollection<Documento>();
            }
            // This call is outside the try, so the chart is redrawn even after a failed query,
            // from the emptied list.
            AtualizarGrafico();
        }

        /// <summary>
        /// Labels and values come from ListaDocumentos in the same order, so label i names column
        /// i; an empty list gives an empty chart with one series. ListaDocumentos must be non-null
        /// when this runs.
        /// </summary>
        private void AtualizarGrafico()
        {
            LabelsDocumentos = ListaDocumentos.Select(d => d.Nome).ToArray();
            SeriesDocumentos = new SeriesCollection
                {
                    new ColumnSeries
                    {
                        Title = "Totais",
                        Values = new ChartValues<double>(ListaDocumentos.Select(d => d.Total))
                    }
                };
        }

        private void OnPropertyChanged(string nome)
        {
            // With no subscribers, the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nome));
        }
    }

    /// <summary>
    /// One column of the chart: Nome is the type description and Total is that type's summed
    /// document total.
    /// </summary>
    public class Documento
    {
        public string Nome { get; set; }
        public double Total { get; set; }
    }
}
