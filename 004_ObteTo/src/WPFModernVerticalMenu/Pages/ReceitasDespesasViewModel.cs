/*
 * Builds a per-day revenue and expense line chart for LiveCharts from closed documents in a date
 * range, and derives summary figures from it. CarregarDadosFinanceiros queries the database,
 * stores the rows in _listaFinanceira and calls AtualizarGrafico, which rebuilds Labels and
 * SeriesReceitasDespesas and raises PropertyChanged. Loading runs from the constructor, from each
 * DataInicio or DataFim assignment and from AtualizarDados. CalcularResumoFinanceiro mixes the
 * loaded list with three further queries, while CalcularResumo works from the loaded list alone.
 */
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace WPFModernVerticalMenu.Pages
{
    public class ReceitasDespesasViewModel : INotifyPropertyChanged
    {
        
        private SeriesCollection _seriesReceitasDespesas;
        /// <summary>
        /// Holds one DadosFinanceiros per day of the loaded range; the chart and both summary
        /// methods read from it.
        /// </summary>
        private ObservableCollection<DadosFinanceiros> _listaFinanceira;
        private DateTime _dataInicio;
        private DateTime _dataFim;
        private string[] _labels;
        public SeriesCollection SeriesReceitasDespesas
        {
            get => _seriesReceitasDespesas;
            set
            {
                _seriesReceitasDespesas = value;
                OnPropertyChanged(nameof(SeriesReceitasDespesas));
            }
        }
        public string[] Labels
        {
            get => _labels;
            set
            {
                _labels = value;
                OnPropertyChanged(nameof(Labels));
            }
        }
        /// <summary>
        /// Assigning reloads at once, using the new start and the currently stored end, before
        /// PropertyChanged for DataInicio is raised.
        /// </summary>
        public DateTime DataInicio
        {
            get => _dataInicio;
            set
            {
                _dataInicio = value;
                CarregarDadosFinanceiros();  // Chama atualização automática
                OnPropertyChanged(nameof(DataInicio));
            }
        }

        /// <summary>
        /// Mirrors DataInicio: it reloads with the stored start and the new end before notifying.
        /// </summary>
        public DateTime DataFim
        {
            get => _dataFim;
            set
            {
                _dataFim = value;
                CarregarDadosFinanceiros();  // Chama atualização automática
                OnPropertyChanged(nameof(DataFim));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Writes the fields directly rather than through the setters, so only one load runs. If
        /// that load fails, the list stays empty and Labels and SeriesReceitasDespesas stay null.
        /// </summary>
        public ReceitasDespesasViewModel(DateTime inicio, DateTime fim)
        {
            _listaFinanceira = new ObservableCollection<DadosFinanceiros>();
            _dataInicio = inicio;
            _dataFim = fim;
            CarregarDadosFinanceiros();
        }

        /// <summary>
        /// Reads DataInicio and DataFim, so it always queries the range currently stored in the
        /// fields.
        /// </summary>
        private void CarregarDadosFinanceiros()
        {
            try
            {
                // Rows are grouped by date, so a day with both sides yields one row. For example,
                // 100 of credit and 40 of debit give (100, 40). BETWEEN includes both end dates,
                // and ISENTO types never appear.
                string sql = $@"
                SELECT documentos.Data, tipodocumento.Financeiro, tipodocumento.Descricao, documentos.Total, sum(if(tipodocumento.Financeiro = 'CREDITO', documentos.Total, 0)) as CREDITO,
                sum(if(tipodocumento.Financeiro = 'DEBITO', documentos.Total, 0)) as DEBITO
                FROM documentos 
                JOIN tipodocumento ON tipodocumento.Codigo = documentos.CodTipoDocumento
                WHERE documentos.CodEstado = {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)}
                and (documentos.CodTipoDocumento <> {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.NOTA_DE_CREDITO).Codigo}
                or documentos.CodTipoDocumento = {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.COMPRA).Codigo}
                or documentos.CodTipoDocumento = {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.Factura_Recibo).Codigo}
                or documentos.CodTipoDocumento = {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.FACTURA).Codigo}
                OR documentos.CodTipoDocumento = {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.NOTA_DE_PAGAMENTO).Codigo})
                AND documentos.Data BETWEEN '{Motor.GetDataMysql(DataInicio)}' AND '{Motor.GetDataMysql(DataFim)}'
                AND documentos.CodEmpresa = {Motor.Empresa.Codigo}
                AND documentos.CodModulo = {Motor.Modulo}
                and tipodocumento.Financeiro <> 'ISENTO'
                GROUP BY documentos.Data";

                DataTable dt = Motor.Conexao.Select(sql);
                var listaFinanceira = new List<DadosFinanceiros>();
                // Only the Data, CREDITO and DEBITO columns are read, by name.
                foreach (DataRow row in dt.Rows)
                {
                    listaFinanceira.Add(new DadosFinanceiros
                    {
                        Data = Conversor.GetDate(row["Data"]),
                        Receita = Conversor.GetDouble(row["CREDITO"]),
                        Despesa = Conversor.GetDouble(row["DEBITO"])
                    });
                }

                // The field is replaced only after every row is converted, so a failure anywhere
                // above leaves the previous list and chart as they were.
                _listaFinanceira = new ObservableCollection<DadosFinanceiros>(listaFinanceira);

                AtualizarGrafico();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each setter triggers a load, so this runs three loads. The first uses the new start with
        /// the old end, and the last two use both new dates; the final state reflects the new
        /// range.
        /// </summary>
        public void AtualizarDados(DateTime dataInicio, DateTime dataFim)
        {
            DataInicio = dataInicio;
            DataFim = dataFim;
            CarregarDadosFinanceiros();
        }
        /// <summary>
        /// Each label is the day, the current culture's abbreviated month name and the four-digit
        /// year.
        /// </summary>
        private void AtualizarGrafico()
        {
            // Labels and both series come from the same list in the same order, so index i of
            // Labels names point i of each series.
            Labels = _listaFinanceira
                .Select(x => x.Data.ToString("dd/MMM/yyyy"))
                .ToArray();

            SeriesReceitasDespesas = new SeriesCollection
                {
                    new LineSeries
                    {
                        // The Receitas line plots each day's CREDITO sum and the Despesas line its
                        // DEBITO sum.
                        Title = "Receitas",
                        Values = new ChartValues<double>(_listaFinanceira.Select(x => x.Receita)),
                        StrokeThickness = 1
                    },
                    new LineSeries
                    {
                        Title = "Despesas",
                        Values = new ChartValues<double>(_listaFinanceira.Select(x => x.Despesa)),
                        StrokeThickness = 1
                    }
                };
        }

        /// <summary>
        /// Result of both summary methods. A fresh instance has every figure at zero, which is what
        /// the empty and failure paths return.
        /// </summary>
        public class ResumoFinanceiro
        {
            public double TotalVendas { get; set; }
            public double TotalDespesas { get; set; }
            public double TotalLucro { get; set; }
            public double TaxaCrescimento { get; set; }
            public int NumeroVendas { get; set; }
        }

        /// <summary>
        /// Sales and expenses are summed from the loaded list. Three queries then add the invoice
        /// count, the previous month's credit total and the stock-based profit, using the current
        /// DataInicio and DataFim.
        /// </summary>
        public ResumoFinanceiro CalcularResumoFinanceiro()
        {
            try
            {
                // With no loaded rows, it returns an all-zero summary without running any query.
                if (_listaFinanceira == null || !_listaFinanceira.Any())
                    return new ResumoFinanceiro();

                double totalVendas = _listaFinanceira.Sum(x => x.Receita);
                double totalDespesas = _listaFinanceira.Sum(x => x.Despesa);
                double totalLucro = totalVendas - totalDespesas;

                string sql = $@"SELECT Count(documentos.Codigo) as total
        FROM documentos 
        JOIN tipodocumento ON tipodocumento.Codigo = documentos.CodTipoDocumento
        WHERE documentos.CodEstado = {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)}
        AND (documentos.CodTipoDocumento = {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.Factura_Recibo).Codigo}
        or documentos.CodTipoDocumento = {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.FACTURA).Codigo})
        AND documentos.Data BETWEEN '{Motor.GetDataMysql(DataInicio)}' AND '{Motor.GetDataMysql(DataFim)}'
        AND documentos.CodEmpresa = {Motor.Empresa.Codigo}";

                DataTable dt = Motor.Conexao.Select(sql);
                // COUNT without GROUP BY returns exactly one row, so Rows[0] exists even when
                // nothing matches.
                int totalNumeroVendas = Conversor.GetNumero(dt.Rows[0][0]);

                // mesAnterior is the first day of the month before DataInicio's month, and
                // inicioMesAnterior is the last day of that month. A start in month 3 gives day 1
                // through day 28 or 29 of month 2, and a start in month 1 gives month 12 of the
                // previous year.
                var mesAtual = DataInicio;
                var mesAnterior = new DateTime(mesAtual.Year, mesAtual.Month, 1).AddMonths(-1);
                var inicioMesAnterior = mesAnterior.AddMonths(1).AddDays(-1);

                sql = $@"
        SELECT documentos.Data, tipodocumento.Financeiro, tipodocumento.Descricao, sum(documentos.Total) as Total
        FROM documentos 
        JOIN tipodocumento ON tipodocumento.Codigo = documentos.CodTipoDocumento
        WHERE documentos.CodEstado = {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)}
        AND (documentos.CodTipoDocumento <> {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.NOTA_DE_CREDITO).Codigo}
        or documentos.CodTipoDocumento = {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.COMPRA).Codigo}
        or documentos.CodTipoDocumento = {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.Factura_Recibo).Codigo}
        or documentos.CodTipoDocumento = {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.FACTURA).Codigo}
        or documentos.CodTipoDocumento = {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.NOTA_DE_PAGAMENTO).Codigo})
        AND documentos.Data BETWEEN '{Motor.GetDataMysql(mesAnterior)}' AND '{Motor.GetDataMysql(inicioMesAnterior)}'
        AND documentos.CodEmpresa = {Motor.Empresa.Codigo}
        GROUP BY documentos.Data, tipodocumento.Financeiro";
                DataTable dt2 = Motor.Conexao.Select(sql);
                // Rows are grouped by date and Financeiro, so each CREDITO row is one day's credit
                // sum; adding them gives the previous month's credit total.
                var totalDoMesPassado = dt2.AsEnumerable().Where(r => r.Field<string>("Financeiro") == "CREDITO").Sum(r => Conversor.GetDouble(r["Total"] ?? 0));

                double taxaCrescimento = 0.0;
                // Growth compares the selected range's sales with the whole previous month, as a
                // percentage: 150 against 100 gives 50. With no previous credit it stays 0.
                if (totalDoMesPassado > 0)
                    taxaCrescimento = ((totalVendas - totalDoMesPassado) / totalDoMesPassado) * 100;


                // Profit per stock exit is (Preco minus Custo) times QtdadeNotaCredito, summed
                // over closed FACTURA and Factura_Recibo documents in the range. For example,
                // Preco 10, Custo 6 and quantity 3 give 12.
                sql = $@"select sum(stocksaida.Preco * stocksaida.QtdadeNotaCredito - stocksaida.Custo * stocksaida.QtdadeNotaCredito) as LUCRO 
                                from stocksaida join documentos on documentos.Codigo = stocksaida.CodDocumento
                                join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
                                where documentos.CodModulo = {Motor.Modulo} and (tipodocumento.codigo  = {Motor.GetCodigoPelaDescricao(Tabela.TipoDocumento, TipoDocumentos.FACTURA)} or tipodocumento.codigo  = {Motor.GetCodigoPelaDescricao(Tabela.TipoDocumento, TipoDocumentos.Factura_Recibo)} ) 
                                and documentos.Data between  '{Motor.GetDataMysql(DataInicio)}' AND '{Motor.GetDataMysql(DataFim)}'
                                AND documentos.CodEmpresa = {Motor.Empresa.Codigo} and  documentos.CodEstado = {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)}
                                ;";

                dt = Motor.Conexao.Select(sql);
                totalLucro = dt.AsEnumerable().Sum(r => Conversor.GetDouble(r["LUCRO"] ?? 0));
                return new ResumoFinanceiro
                {
                    TotalVendas = totalVendas,
                    TotalDespesas = totalDespesas,
                    TotalLucro = totalLucro,
                    TaxaCrescimento = taxaCrescimento,
                    NumeroVendas = totalNumeroVendas
                };
            }
            catch (Exception ex)
            {
                // Any exception in the sums or the three queries discards every figure: the
                // message goes to the console and an all-zero summary is returned.
                Console.WriteLine("Erro ao calcular resumo financeiro: " + ex.Message);
                return new ResumoFinanceiro();
            }
        }

        /// <summary>
        /// Works only from the loaded list, with no database access, and mirrors the figures of
        /// CalcularResumoFinanceiro.
        /// </summary>
        public ResumoFinanceiro CalcularResumo()
        {
            var totais = _listaFinanceira
                .Where(x => x.Data >= DataInicio && x.Data <= DataFim)
                .ToList();

            double totalVendas = totais.Sum(x => x.Receita);
            double totalDespesas = totais.Sum(x => x.Despesa);
            double lucro = totalVendas - totalDespesas;
            // Rows are per day, so NumeroVendas here counts loaded days, not documents.
            int numeroVendas = totais.Count;

            // Exemplo de cálculo de crescimento baseado no mês anterior
            var mesAtual = DataInicio;
            // January wraps to month 12 of the previous year; every other month steps back by one
            // within the same year.
            var mesAnterior = mesAtual.Month == 1
                ? 12  // Dezembro
                : mesAtual.Month - 1;

            var anoAnterior = mesAnterior == 12
                ? mesAtual.Year - 1
                : mesAtual.Year;

            // Only already loaded rows are searched, so this total is nonzero only when the loaded
            // range reaches into the previous month; otherwise growth is 0.
            var listaMesAnterior = _listaFinanceira
                .Where(x => x.Data.Month == mesAnterior && x.Data.Year == anoAnterior)
                .ToList();

            double totalVendasMesAnterior = listaMesAnterior.Sum(x => x.Receita);
            // The result is rounded to two decimals, so 130 against 120 gives 8.33.
            double taxaCrescimento = totalVendasMesAnterior > 0
                ? ((totalVendas - totalVendasMesAnterior) / totalVendasMesAnterior) * 100
                : 0;

            return new ResumoFinanceiro
            {
                TotalVendas = totalVendas,
                TotalDespesas = totalDespesas,
                TotalLucro = lucro,
                TaxaCrescimento = Math.Round(taxaCrescimento, 2),
                NumeroVendas = numeroVendas
            };
        }

        private void OnPropertyChanged(string nome)
        {
            // Does nothing when nobody is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nome));
        }
    }

    /// <summary>
    /// One day's totals: Receita comes from the CREDITO sum and Despesa from the DEBITO sum.
    /// </summary>
    public class DadosFinanceiros
    {
        public DateTime Data { get; set; }
        public double Receita { get; set; }
        public double Despesa { get; set; }
    }
}
