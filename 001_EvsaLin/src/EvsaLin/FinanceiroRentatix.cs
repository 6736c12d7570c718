/*
 * Reporting queries over payments and documents, each returning a DataTable or a single number for
 * financial summaries. Every method builds its SQL text by string concatenation, dates going
 * through Motor.GetDataMysql, then runs it once through Motor.Conexao.Select. Most queries keep
 * only documents whose estado matches 'FECHADO' and split or filter them by
 * tipodocumento.financeiro ('CREDITO', 'DEBITO' or 'ISENTO'). The methods share no state of their
 * own, only Motor's connection and current company. Any exception is caught, so the caller gets
 * the empty table or zero that was set up before the query.
 */
using System;
using System.Data;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using ObteTo.Business;
namespace EvsaLin
{
    public class FinanceiroRentatix
    {
        /// <summary>
        /// Sums payment values per document type description, counting only closed debit-type
        /// documents whose payment date lies in the range. BETWEEN includes both ends, and an
        /// Inicio later than Termino matches nothing. The result has columns Total and Forma, one
        /// row per type.
        /// </summary>
        public static DataTable MostrarSaidasPorTipoDocumentos(DateTime Inicio, DateTime Termino) {
            DataTable dtaux = new DataTable();
            try {
                string cm = "select sum(pagamentos.valor) as Total, TipoDocumento.Descricao as Forma " +
                                "from pagamentos " +
                                "join documentos on documentos.codigo=pagamentos.coddocumento " +
                                "join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento " +
                                "where tipodocumento.financeiro = 'DEBITO' and documentos.estado like'FECHADO' " +
                                " and pagamentos.data between '" + Motor.GetDataMysql(Inicio) + "' and " +
                                "'" + Motor.GetDataMysql(Termino) + "' " +
                                "group by TipoDocumento.Descricao;";
                // If Select throws, dtaux keeps the empty table created above, so callers see zero
                // rows rather than an error.
                dtaux = Motor.Conexao.Select(cm);
            } catch {
            }
            return dtaux;
        }
        /// <summary>
        /// The credit-side counterpart of the query above, grouped by payment form instead of
        /// document type. It reuses the column names Forma and Total, so a caller can read either
        /// result the same way.
        /// </summary>
        public static DataTable MostrarEntradasPorFormaPagamento(DateTime Inicio, DateTime Termino)
        {
            DataTable dtaux = new DataTable();
            try
            {
                // FormaPagamento is an inner join, so payments without a matching payment form are
                // left out of the sums.
                string cm = "select FormaPagamento.Descricao as Forma , " +
                                "sum(pagamentos.valor) as Total from pagamentos " +
                                "join documentos on documentos.codigo=pagamentos.coddocumento " +
                                "join FormaPagamento on FormaPagamento.Codigo = Pagamentos.CodFormaPagamento " +
                                "join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento " +
                                "where tipodocumento.financeiro = 'CREDITO' and documentos.estado like'FECHADO' " +
                                "and pagamentos.data between '" + Motor.GetDataMysql(Inicio) + "' and " +
                                "'" + Motor.GetDataMysql(Termino) + "'" +
                                " group by FormaPagamento.Descricao    ";
                dtaux = Motor.Conexao.Select(cm);
            }
            catch
            {
            }
            return dtaux;
        }

        /// <summary>
        /// Lists each entity (Codigo, Nome) that has at least one payment on a closed, non-exempt
        /// document. GROUP BY acts as a distinct here, and there is no date filter. Entity codes 1
        /// to 3 are excluded by the codigo &gt; 3 condition.
        /// </summary>
        public static DataTable MostrarGraficoFluxoCaixaConta() {
            DataTable dtaux = new DataTable();
            try {
                string cm = "select Entidades.Codigo, Entidades.Nome from pagamentos join documentos on documentos.codigo=pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                cm +=" join Entidades on Entidades.Codigo = Documentos.CodEntidade ";
                cm +=" where tipodocumento.financeiro <> 'ISENTO' and documentos.estado like'FECHADO' and entidades.codigo > 3 group by Entidades.Codigo, Entidades.Nome";
                dtaux = Motor.Conexao.Select(cm);
            } catch (Exception) {
            }
            return dtaux;
        }

        /// <summary>
        /// Totals all payments of closed documents over every date, giving one row per financeiro
        /// value other than 'ISENTO', for example one CREDITO row and one DEBITO row.
        /// </summary>
        public static DataTable MostrarGraficoFluxoCaixa()
        {
            DataTable dtaux = new DataTable();
            try
            {

                string cm = "select tipodocumento.financeiro, sum(pagamentos.valor) as Total from pagamentos join documentos on documentos.codigo=pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                cm += " where tipodocumento.financeiro <> 'ISENTO' and documentos.estado like'FECHADO' group by tipodocumento.financeiro";
                dtaux = Motor.Conexao.Select(cm);
            }
            catch (Exception)
            {
            }
            return dtaux;
        }

        /// <summary>
        /// Same totals as the parameterless overload, but only for payments dated within
        /// Inicio..Termino inclusive.
        /// </summary>
        public static DataTable MostrarGraficoFluxoCaixa(DateTime Inicio, DateTime Termino)
        {
            DataTable dtaux = new DataTable();
            try
            {

                string cm = "select tipodocumento.financeiro, sum(pagamentos.valor) as Total from pagamentos join documentos on documentos.codigo=pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                cm += " where tipodocumento.financeiro <> 'ISENTO' and documentos.estado like'FECHADO'";
                cm += "  and pagamentos.data between '" + Motor.GetDataMysql(Inicio) + "' and '" + Motor.GetDataMysql(Termino) + "' group by tipodocumento.financeiro";
                dtaux = Motor.Conexao.Select(cm);
            }
            catch (Exception)
            {
            }
            return dtaux;
        }

        /// <summary>
        /// A codEntidade of 0 means all entities. Any other value appends an entity filter before
        /// the date clause, so 7 adds " and documentos.CodEntidade = 7".
        /// </summary>
        public static DataTable MostrarGraficoFluxoCaixa(DateTime Inicio, DateTime Termino, int codEntidade)
        {
            DataTable dtaux = new DataTable();
            try
            {

                string cm = "select tipodocumento.financeiro, " +
                                "sum(pagamentos.valor) as Total from pagamentos join documentos on documentos.codigo=pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento ";
                cm += " where tipodocumento.financeiro <> 'ISENTO' and documentos.estado like'FECHADO'";
                if (codEntidade != 0)
                {
                    cm += " and documentos.CodEntidade = " + codEntidade;
                }
                cm += "  and pagamentos.data between '" + Motor.GetDataMysql(Inicio) + "' and '" + Motor.GetDataMysql(Termino) + "' group by tipodocumento.financeiro;";
                dtaux = Motor.Conexao.Select(cm);
            }
            catch (Exception)
            {
            }
            return dtaux;
        }

        /// <summary>
        /// Lists individual documents rather than payments: closed, non-exempt documents of the
        /// current company (Motor.Empresa.Codigo), dated in the range and ordered by code. The
        /// value shown is documentos.total, not what was paid.
        /// </summary>
        public static DataTable FluxoCaixa(DateTime Inicio, DateTime Termino)
        {
            DataTable dtaux = new DataTable();
            try
            {

                string cm = "select documentos.numdocumento, tipodocumento.Descricao, documentos.Hora, tipodocumento.financeiro, documentos.total as Total from documentos";
                cm += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                // The excluded type code comes from a lookup by the RECIBO description, made while
                // the string is built. If that lookup throws, the catch returns the empty table.
                cm += " where tipodocumento.financeiro <> 'ISENTO' and documentos.estado like'FECHADO' and documentos.codempresa=" + Motor.Empresa.Codigo.ToString() + " and tipodocumento.codigo !="+TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.RECIBO).Codigo;
                cm += " and documentos.data between '" + Motor.GetDataMysql(Inicio) + "' and '" + Motor.GetDataMysql(Termino) + "' order by documentos.codigo";
                dtaux = Motor.Conexao.Select(cm);
            }
            catch (Exception)
            {
            }
            return dtaux;
        }

        public static DataTable FluxoCaixaDocuemntos(DateTime Inicio, DateTime Termino, int CodTipo, int TodosCreditoDebito)
        {
            DataTable dtaux = new DataTable();
            try
            {

                string cm = "select documentos.numdocumento, tipodocumento.Descricao, documentos.Hora, tipodocumento.financeiro, documentos.total as Total from documentos";
                cm += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                cm += " where documentos.estado like'FECHADO'";
                if (CodTipo > 0)
                {
                    cm += " and tipodocumento.financeiro <> 'ISENTO' and tipodocumento.codigo =" + CodTipo.ToString();
                }
                else
                {
                    if (CodTipo == 0 && TodosCreditoDebito == 0)
                    {
                        cm += " and tipodocumento.financeiro <> 'ISENTO'";
                    }
                    else if (TodosCreditoDebito == 1 && CodTipo == 0)
                    {
                        cm += " and tipodocumento.financeiro like 'CREDITO'";
                    }
                    else if (TodosCreditoDebito == 2 && CodTipo == 0)
                    {
                        cm += " and tipodocumento.financeiro like 'DEBITO'";
                    }
                }
                cm += " and documentos.data between '" + Motor.GetDataMysql(Inicio) + "' and '" + Motor.GetDataMysql(Termino) + "' order by documentos.codigo";
                dtaux = Motor.Conexao.Select(cm);
            }
            catch (Exception)
            {
            }
            return dtaux;
        }

        /// <summary>
        /// Builds a VAT map per document number and tax rate, from credit-document lines with a
        /// rate above zero. The net unit price is preco less desconto percent. Example: preco 200,
        /// desconto 10, QtdadeNotaCredito 3, taxa 14 gives a net unit of 180, Total 540 and Valor
        /// 14*180*3/100 = 75.6.
        /// </summary>
        public static DataTable MapadeIva(DateTime Inicio, DateTime Termino) {
            DataTable dtaux = new DataTable();
            try {
                string cm = "select documentos.numdocumento, stocksaida.Taxa, sum(stocksaida.taxa * (stocksaida.preco - (stocksaida.preco * stocksaida.desconto / 100)) * stocksaida.QtdadeNotaCredito / 100) as Valor, sum((stocksaida.Preco - (stocksaida.preco * stocksaida.desconto / 100)) * stocksaida.QtdadeNotaCredito) as Total from stocksaida";
                cm += " join Documentos on stocksaida.coddocumento = documentos.codigo join tipodocumento on tipodocumento.codigo=documentos.codtipodocumento join produtounidade on produtounidade.codigo = stocksaida.codProdutounidade";
                // The joins to produtos, impostotaxa and impostos add no columns. As inner joins,
                // they drop lines whose product or tax rows are missing.
                cm += " join produtos on produtos.codigo = produtounidade.codproduto join Impostotaxa on impostotaxa.codigo = produtos.codtaxa join impostos on impostos.codigo = impostotaxa.codimposto";
                cm += " where tipodocumento.financeiro like 'CREDITO' and documentos.estado like 'FECHADO' and stocksaida.taxa > 0 and documentos.data between '" + Motor.GetDataMysql(Inicio) + "' and '" + Motor.GetDataMysql(Termino) + "' group by stocksaida.Taxa, documentos.numdocumento";
                dtaux = Motor.Conexao.Select(cm);
            } catch (Exception) {
            }
            return dtaux;
        }

        /// <summary>
        /// Builds a stamp-duty map per closed credit document, skipping documents with retificado
        /// other than 0. Total uses preco times quantity with no discount. Example: preco 100,
        /// quantity 2, taxaselo 1 gives Total 200 and Imposto 2.
        /// </summary>
        public static DataTable MapadeSelo(DateTime Inicio, DateTime Termino) {
            DataTable dtaux = new DataTable();
            try {
                string cm = "select documentos.data, documentos.numdocumento, tipodocumento.descricao, documentos.nome, sum(StockSaida.Preco * StockSaida.QtdadeNotaCredito) as Total, sum(StockSaida.Preco * StockSaida.QtdadeNotaCredito * stocksaida.taxaselo / 100) as Imposto  from documentos";
                cm += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join stocksaida on stocksaida.coddocumento = documentos.codigo";
                cm += " where tipodocumento.financeiro like 'CREDITO' and documentos.estado like 'FECHADO' and documentos.retificado=0 and documentos.data between '" + Motor.GetDataMysql(Inicio) + "' and '" + Motor.GetDataMysql(Termino) + "'";
                cm += " group by documentos.data, documentos.numdocumento, tipodocumento.descricao, documentos.nome";
                dtaux = Motor.Conexao.Select(cm);
            } catch (Exception) {
            }
            return dtaux;
        }

        /// <summary>
        /// Builds a withholding map per closed credit document from each line's stored total.
        /// Example: total 1000 with Retencao 6.5 gives Imposto 65. Unlike MapadeSelo, this query
        /// does not check retificado.
        /// </summary>
        public static DataTable MapadeRetencoes(DateTime Inicio, DateTime Termino) {
            DataTable dtaux = new DataTable();
            try {
                string cm = "select documentos.data, documentos.numdocumento, tipodocumento.descricao, documentos.nome, sum(stocksaida.total) as Total, sum(stocksaida.total * stocksaida.Retencao / 100) as Imposto  from documentos";
                cm += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join stocksaida on stocksaida.coddocumento = documentos.codigo";
                cm += " where tipodocumento.financeiro like 'CREDITO' and documentos.estado like 'FECHADO' and documentos.data between '" + Motor.GetDataMysql(Inicio) + "' and '" + Motor.GetDataMysql(Termino) + "'";
                cm += " group by documentos.data, documentos.numdocumento, tipodocumento.descricao, documentos.nome";
                dtaux = Motor.Conexao.Select(cm);
            } catch (Exception) {
            }
            return dtaux;
        }
        /// <summary>
        /// Runs exactly the same query as the parameterless MostrarGraficoFluxoCaixa: payment
        /// totals per non-exempt financeiro over all dates.
        /// </summary>
        public static DataTable MostrarDre()
        {
            DataTable dtaux = new DataTable();
            try
            {

                string cm = "select tipodocumento.financeiro, sum(pagamentos.valor) as Total from pagamentos join documentos on documentos.codigo=pagamentos.coddocumento join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                cm += " where tipodocumento.financeiro <> 'ISENTO' and documentos.estado like'FECHADO' group by tipodocumento.financeiro";
                dtaux = Motor.Conexao.Select(cm);
            }
            catch (Exception)
            {
            }
            return dtaux;
        }

        /// <summary>
        /// Sums documentos.porpagar, the amount still open on each closed document, per non-exempt
        /// classification, with no date limit.
        /// </summary>
        public static DataTable MostrarContaPagarReceber()
        {
            DataTable dtaux = new DataTable();
            try
            {

                string cm = "select tipodocumento.financeiro, sum(documentos.porpagar) as Total from documentos join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                cm += " where tipodocumento.financeiro <> 'ISENTO' and documentos.estado like'FECHADO' group by tipodocumento.financeiro";
                dtaux = Motor.Conexao.Select(cm);
            }
            catch (Exception)
            {
            }
            return dtaux;
        }

        /// <summary>
        /// Only the DEBITO group is selected. Grouping on that single value yields at most one row,
        /// and when there is none the method returns 0.
        /// </summary>
        public static double MostrarContaPagar()
        {
            double balance = 0;
            try
            {
                DataTable dtaux = new DataTable();
                string cm = "select tipodocumento.financeiro, sum(documentos.porpagar) as Total from documentos join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
                cm += " where tipodocumento.financeiro LIKE 'DEBITO' and documentos.estado like'FECHADO'  group by tipodocumento.financeiro";
                dtaux = Motor.Conexao.Select(cm);
                if (dtaux.Rows.Count > 0)
                {
                    balance = Conversor.GetDouble(dtaux.Rows[0]["Total"]);
                }
            }
            catch (Exception)
            {
            }
            return balance;
        }

        /// <summary>
        /// Gives the same totals as MostrarDre, but with Total as the first column. The unqualified
        /// Valor refers to the only table here that has such a column.
        /// </summary>
        public static DataTable MostarCapitalGiro()
        {
            DataTable dtaux = new DataTable();
            try
            {

                string cm = "select sum(Valor) as Total, tipodocumento.financeiro from pagamentos join documentos on documentos.codigo = pagamentos.coddocumento";
                cm += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento where tipodocumento.financeiro <> 'ISENTO' and documentos.estado like'FECHADO'";
                cm += " group by tipodocumento.financeiro";
                dtaux = Motor.Conexao.Select(cm);
            }
            catch (Exception)
            {
            }
            return dtaux;
        }

        /// <summary>
        /// Returns every payment of one document, with its payment form description exposed as
        /// Finalidade. The document's estado is not checked.
        /// </summary>
        public static DataTable BuscarFormaPagamentoDocumento(int CodDocumento)
        {
            DataTable dtaux = new DataTable();
            try
            {

                string cm = "select Pagamentos.codigo, Pagamentos.Descricao, Pagamentos.data, formapagamento.descricao as Finalidade,Pagamentos.valor, Pagamentos.Recebido, Pagamentos.Moeda from Pagamentos";
                cm += " join formapagamento on formapagamento.codigo = pagamentos.codformapagamento where pagamentos.coddocumento = " + CodDocumento.ToString();
                dtaux = Motor.Conexao.Select(cm);
            }
            catch (Exception)
            { 
            }
            return dtaux;
        }

        /// <summary>
        /// Sums debit-type payments on exactly the given date. An aggregate without GROUP BY
        /// returns one row even when nothing matches, with a null sum. That value is passed to
        /// Conversor.GetDouble.
        /// </summary>
        public static double GetTotalSaidaData(DateTime data)
        {
            double valor = 0;
            try
            {
                string cm = "select sum(pagamentos.valor) as Saida from pagamentos join documentos on documentos.codigo =pagamentos.coddocumento";
                cm += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento where documentos.estado like 'FECHADO' AND tipodocumento.financeiro = 'DEBITO'";
                cm += " and pagamentos.data ='" + Motor.GetDataMysql(data) + "'";

                DataTable dtaux = Motor.Conexao.Select(cm);
                if (dtaux.Rows.Count > 0)
                {
                    valor = Conversor.GetDouble(dtaux.Rows[0][0]);
                }

            }
            catch (Exception)
            {
            }
            return valor;
        }

        /// <summary>
        /// Computes the balance up to and including data: the credit sum minus every other group.
        /// Example: CREDITO 5000 and DEBITO 3200 give 1800.
        /// </summary>
        public static double GetSaldoContabilistico(DateTime data)
        {
            double total = 0;
            try
            {
                string cm = "select sum(pagamentos.valor) as Saldo, tipodocumento.financeiro from pagamentos join documentos on documentos.codigo = pagamentos.coddocumento";
                cm += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento where documentos.estado like 'FECHADO' and tipodocumento.financeiro <> 'ISENTO'";
                cm += " and pagamentos.data <='" + Motor.GetDataMysql(data) + "'";
                cm += " group by tipodocumento.financeiro";
                DataTable dtaux = Motor.Conexao.Select(cm);
                double receita = 0;
                double despesa = 0;
                for (int i = 0; i < dtaux.Rows.Count; i++)
                {
                    // The test is an exact, case-sensitive string compare. Any group not exactly
                    // "CREDITO" is counted as expense.
                    if (dtaux.Rows[i]["financeiro"].ToString() == "CREDITO")
                    {
                        receita += Conversor.GetDouble(dtaux.Rows[i]["Saldo"]);
                    }
                    else
                    {
                        despesa += Conversor.GetDouble(dtaux.Rows[i]["Saldo"]);
                    }
                }
                total = receita - despesa;

            }
            catch (Exception)
            {
            }
            return total;
        }

        /// <summary>
        /// Computes an entity's balance from document totals, not payments, for documents with code
        /// up to CodDocumento and date up to data. Neither estado nor ISENTO is filtered. Credit
        /// types add to receita, except the RECIBO type, which counts as despesa. Debit and other
        /// types count as despesa, except PAGAMENTO_FORNECEDOR, which counts as receita. Example: a
        /// 1000 debit document and a 400 supplier payment give 400 - 1000 = -600.
        /// </summary>
        public static double GetSaldoContabilisticoFornecedor(DateTime data, int CodEntidade, int CodDocumento)
        {
            double total = 0;
            try
            {
                string cm = "select TipoDocumento.Descricao, TipoDocumento.Financeiro, sum(Documentos.Total) as Saldo from Documentos join TipoDocumento on TipoDocumento.Codigo=Documentos.CodTipoDocumento";
                cm += " where Documentos.codEntidade=" + CodEntidade.ToString() + " and documentos.Codigo<=" + CodDocumento.ToString() + " and Documentos.Data <='" + Motor.GetDataMysql(data) + "' group by TipoDocumento.Descricao, TipoDocumento.Financeiro";
                DataTable dtaux = Motor.Conexao.Select(cm);
                double receita = 0;
                double despesa = 0;
                for (int i = 0; i < dtaux.Rows.Count; i++)
                {
                    if (dtaux.Rows[i]["financeiro"].ToString() == "CREDITO")
                    {
                        // GetByDescricao runs once per row here, and again at the debit branch
                        // below. A throw in either lookup makes the method return 0.
                        if (TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.RECIBO).Descricao.Equals(dtaux.Rows[i]["Descricao"].ToString()))
                        {
                            despesa += Conversor.GetDouble(dtaux.Rows[i]["Saldo"]);
                        }
                        else
                        {
                            receita += Conversor.GetDouble(dtaux.Rows[i]["Saldo"]);
                        }
                    }
                    else
                    {
                        if (TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.PAGAMENTO_FORNECEDOR).Descricao.Equals(dtaux.Rows[i]["Descricao"].ToString()))
                        {
                            receita += Conversor.GetDouble(dtaux.Rows[i]["Saldo"]);
                        }
                        else
                        {
                            despesa += Conversor.GetDouble(dtaux.Rows[i]["Saldo"]);
                        }
                    }
                }
                total = receita - despesa;

            }
            catch (Exception)
            {
            }
            return total;
        }

        /// <summary>
        /// Same credit-minus-rest calculation as GetSaldoContabilistico, but over all payment
        /// dates.
        /// </summary>
        public static double GetSaldoContabilisticoGeral()
        {
            double total = 0;
            try
            {
                string cm = "select sum(pagamentos.valor) as Saldo, tipodocumento.financeiro from pagamentos join documentos on documentos.codigo = pagamentos.coddocumento";
                cm += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento where documentos.estado like 'FECHADO' and tipodocumento.financeiro <> 'ISENTO'";
                cm += " group by tipodocumento.financeiro";
                DataTable dtaux = Motor.Conexao.Select(cm);
                double receita = 0;
                double despesa = 0;
                for (int i = 0; i < dtaux.Rows.Count; i++)
                {
                    if (dtaux.Rows[i]["financeiro"].ToString() == "CREDITO")
                    {
                        receita += Conversor.GetDouble(dtaux.Rows[i]["Saldo"]);
                    }
                    else
                    {
                        despesa += Conversor.GetDouble(dtaux.Rows[i]["Saldo"]);
                    }
                }
                total = receita - despesa;
            }
            catch (Exception)
            {
            }
            return total;
        }
    }
}
