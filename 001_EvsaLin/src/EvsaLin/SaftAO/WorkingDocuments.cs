/*
 * Builds the SAF-T AO working-documents section from closed or annulled PROFORMA, ORCAMENTO and
 * CONSULTA_DE_MESA documents, and holds the queries it shares with the payments section.
 * GerarDocumentos reads the header rows from SaftDocumentos.Documentos. For each header it fetches
 * the stock-exit lines through SaftDocumentos.Linhas using the stored Codigo. It then recomputes
 * line amounts and document totals from price, discount, quantity and rate, not from the
 * document's stored total.
 */
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;

namespace EvsaLin.SaftAO
{
    /// <summary>
    /// Documentos de conferência do período (proformas, orçamentos e consultas de mesa), no
    /// mesmo formato que SalesInvoices.
    /// </summary>
    [DataContract]
    public class WorkingDocuments
    {
        [DataMember(Order = 1)]
        public int NumberOfEntries = 0;
        [DataMember(Order = 2)]
        public string TotalDebit = "0";
        [DataMember(Order = 3)]
        public string TotalCredit = "0";
        [DataMember(Order = 4)]
        public WorkDocument[] WorkDocument1 = new WorkDocument[0];

        public static WorkingDocuments GerarDocumentos(DateTime inicio, DateTime fim)
        {
            WorkingDocuments retorno = new WorkingDocuments();
            try
            {
                DataTable tabela = SaftDocumentos.Documentos(inicio, fim, Constante.TipoDocumentos.PROFORMA, Constante.TipoDocumentos.ORCAMENTO, Constante.TipoDocumentos.CONSULTA_DE_MESA);
                List<WorkDocument> lista = new List<WorkDocument>();
                double total = 0;
                foreach (DataRow linha in tabela.Rows)
                {
                    WorkDocument doc = new WorkDocument();
                    // Codigo is kept on the document so that the line query below can find its
                    // stocksaida rows.
                    doc.Codigo = Conversor.GetNumero(linha["Codigo"]);
                    doc.DocumentNumber = linha["numdocumento"].ToString();
                    doc.Hash = linha["Hash"].ToString();
                    // The status is "A" when the document is annulled and "N" otherwise; the same
                    // Hora value feeds both WorkStatusDate and SystemEntryDate.
                    doc.DocumentStatus.WorkStatus = SaftMotor.GetInvoiceStatus(linha["Estado"].ToString(), linha["descricao"].ToString());
                    doc.DocumentStatus.WorkStatusDate = SaftMotor.FormatData(linha["Hora"].ToString());
                    doc.DocumentStatus.SourceID = linha["CodUsuario"].ToString();
                    doc.WorkDate = Conversor.FormatoData(Conversor.GetDateTime(linha["Data"]));
                    doc.Period = Conversor.GetDateTime(linha["Data"]).Month.ToString();
                    // WorkType is the stored abbreviation of the document type, taken from the
                    // tipodocumento join.
                    doc.WorkType = linha["abreviatura"].ToString();
                    doc.SourceID = linha["CodUsuario"].ToString();
                    doc.SystemEntryDate = SaftMotor.FormatData(linha["Hora"].ToString());
                    doc.CustomerID = linha["CodEntidade"].ToString();

                    List<DocumentoWorkLine> linhas = new List<DocumentoWorkLine>();
                    double valor = 0, valorIva = 0;
                    foreach (DataRow s in SaftDocumentos.Linhas(doc.Codigo).Rows)
                    {
                        DocumentoWorkLine line = new DocumentoWorkLine();
                        // Desconto is a percentage taken off the unit price: Preco 200 with
                        // Desconto 10 gives 180, and with Qtdade 3 the line credits 540.
                        double preco = Conversor.GetDouble(s["Preco"]) * (1 - Conversor.GetDouble(s["Desconto"]) / 100);
                        double qtd = Conversor.GetDouble(s["Qtdade"]);
                        line.LineNumber = linhas.Count + 1;
                        line.ProductCode = s["CodProduto"].ToString();
                        line.ProductDescription = Motor.RetirarCaracteresEspeciais(s["Produto"].ToString());
                        line.Description = line.ProductDescription;
                        line.Quantity = qtd;
                        line.UnitPrice = Conversor.GetDoubleAssinatura(preco);
                        line.TaxPointDate = doc.WorkDate;
                        line.CreditAmount = Conversor.GetDoubleAssinatura(preco * qtd);
                        line.Tax.TaxPercentage = Conversor.GetDouble(s["Taxa"]);
                        // A zero rate marks the line as exempt, with tax code ISE and exemption
                        // code M00; any other rate leaves the tax code and exemption fields at
                        // their defaults.
                        if (line.Tax.TaxPercentage == 0)
                        {
                            line.Tax.TaxCode = "ISE";
                            line.TaxExemptionReason = "Regime transitorio";
                            line.TaxExemptionCode = "M00";
                        }
                        valor += preco * qtd;
                        // Tax accumulates line by line at each line's own rate: the 540 line at
                        // Taxa 14 adds 75.6, so that document alone totals net 540, tax 75.6 and
                        // gross 615.6.
                        valorIva += preco * qtd * line.Tax.TaxPercentage / 100;
                        linhas.Add(line);
                    }
                    doc.Line1 = linhas.ToArray();
                    doc.DocumentTotals.NetTotal = Conversor.GetDoubleAssinatura(valor);
                    doc.DocumentTotals.TaxPayable = Conversor.GetDoubleAssinatura(valorIva);
                    doc.DocumentTotals.GrossTotal = Conversor.GetDoubleAssinatura(valor + valorIva);
                    // TotalCredit sums the net amounts of non-annulled documents only, without
                    // tax.
                    if (doc.DocumentStatus.WorkStatus == "N")
                        total += valor;
                    lista.Add(doc);
                }
                retorno.NumberOfEntries = lista.Count;
                retorno.TotalCredit = Conversor.GetDoubleAssinatura(total);
                retorno.WorkDocument1 = lista.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
            return retorno;
        }
    }

    /// <summary>
    /// Consultas que WorkingDocuments e Payments partilham.
    /// </summary>
    internal static class SaftDocumentos
    {
        /// <summary>
        /// Documentos fechados ou anulados da empresa, dos tipos dados, entre as duas datas.
        /// </summary>
        public static DataTable Documentos(DateTime inicio, DateTime fim, params string[] tipos)
        {
            // Parameters are positional: @p0 is the company, @p1 and @p2 are the dates, and each
            // type name takes the next marker, so three types produce "@p3, @p4, @p5" in the IN
            // list.
            List<object> valores = new List<object> { Motor.Empresa.Codigo, inicio.Date, fim.Date };
            List<string> marcas = new List<string>();
            foreach (string tipo in tipos)
            {
                marcas.Add("@p" + valores.Count);
                valores.Add(tipo);
            }
            // Types are matched by tipodocumento.descricao and dates by day, so the end date is
            // included whole; rows come back ordered by entry time (hora).
            return Motor.Conexao.Select("select documentos.codigo, documentos.numdocumento, documentos.hash, documentos.hora, documentos.data, documentos.codusuario, documentos.codentidade, documentos.total,"
                + " tipodocumento.descricao, tipodocumento.abreviatura, estado.Descricao as Estado from documentos"
                + " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join estado on estado.Codigo = documentos.CodEstado"
                + " where (estado.Descricao = 'FECHADO' or estado.Descricao = 'ANULADO') and documentos.codempresa = @p0 and date(documentos.data) between @p1 and @p2"
                + " and tipodocumento.descricao in (" + string.Join(", ", marcas) + ") order by documentos.hora", valores.ToArray());
        }

        /// <summary>
        /// Returns the lines of one document: each stocksaida row is joined through its product
        /// unit to the product, so CodProduto is the product's Codigo, not the unit's.
        /// </summary>
        public static DataTable Linhas(int codDocumento)
        {
            return Motor.Conexao.Select("select stocksaida.*, produtos.Codigo as CodProduto, produtos.Descricao as Produto from stocksaida"
                + " join produtounidade on produtounidade.Codigo = stocksaida.CodProdutoUnidade join produtos on produtos.Codigo = produtounidade.CodProduto"
                + " where stocksaida.CodDocumento = @p0", codDocumento);
        }
    }
}
