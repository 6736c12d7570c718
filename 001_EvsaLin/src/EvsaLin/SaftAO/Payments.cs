/*
 * Builds the SAF-T AO payments section for a date range. Each closed or annulled receipt from
 * SaftDocumentos.Documentos becomes one PaymentF. A second query per receipt turns the invoices
 * that receipt settles into numbered LinePay lines. NumberOfEntries, TotalCredit and Payment1 are
 * set only after every row has been read.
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
    /// Recibos do período, cada um com as facturas que liquida (tabela Recibo).
    /// </summary>
    [DataContract]
    public class Payments
    {
        [DataMember(Order = 1)]
        public int NumberOfEntries = 0;
        [DataMember(Order = 2)]
        public string TotalDebit = "0";
        [DataMember(Order = 3)]
        public string TotalCredit = "0";
        [DataMember(Order = 4)]
        public PaymentF[] Payment1 = new PaymentF[0];

        /// <summary>
        /// Reads RECIBO documents whose date falls between inicio and fim, with both days included
        /// whole. Any database or conversion failure propagates to the caller and no partial object
        /// is returned.
        /// </summary>
        public static Payments GerarPagamentos(DateTime inicio, DateTime fim)
        {
            Payments retorno = new Payments();
            try
            {
                DataTable tabela = SaftDocumentos.Documentos(inicio, fim, Constante.TipoDocumentos.RECIBO);
                List<PaymentF> lista = new List<PaymentF>();
                double total = 0;
                foreach (DataRow linha in tabela.Rows)
                {
                    PaymentF pag = new PaymentF();
                    pag.PaymentRefNo = linha["numdocumento"].ToString();
                    pag.TransactionDate = Conversor.FormatoData(Conversor.GetDateTime(linha["Data"]));
                    // Period is the month number without padding, so a receipt from March gives
                    // "3", not "03".
                    pag.Period = Conversor.GetDateTime(linha["Data"]).Month.ToString();
                    pag.PaymentType = "RG";
                    pag.SourceID = linha["CodUsuario"].ToString();
                    pag.SystemEntryDate = SaftMotor.FormatData(linha["Hora"].ToString());
                    pag.CustomerID = linha["CodEntidade"].ToString();
                    // GetInvoiceStatus gives "A" for an ANULADO receipt and "N" otherwise; because
                    // only FECHADO and ANULADO documents are read, "N" means closed.
                    pag.DocumentStatus.PaymentStatus = SaftMotor.GetInvoiceStatus(linha["Estado"].ToString(), linha["descricao"].ToString());
                    pag.DocumentStatus.PaymentStatusDate = pag.SystemEntryDate;
                    pag.DocumentStatus.SourceID = pag.SourceID;

                    double valor = Conversor.GetDouble(linha["Total"]);
                    pag.PaymentMethod.PaymentAmount = valor;
                    pag.PaymentMethod.PaymentDate = pag.TransactionDate;

                    List<LinePay> linhas = new List<LinePay>();
                    // Settled invoices are the recibo rows whose CodRecibo is this receipt's
                    // Codigo, joined to documentos through CodFactura for the invoice number and
                    // date; a receipt with no recibo rows gets an empty Line array.
                    DataTable facturas = Motor.Conexao.Select("select recibo.*, documentos.NumDocumento, documentos.Data from " + Constante.Tabela.recibo
                        + " join documentos on documentos.Codigo = recibo.CodFactura where recibo.CodRecibo = @p0", Conversor.GetNumero(linha["Codigo"]));
                    foreach (DataRow f in facturas.Rows)
                    {
                        LinePay line = new LinePay();
                        line.LineNumber = linhas.Count + 1;
                        line.SourceDocumentID.OriginatingON = f["NumDocumento"].ToString();
                        line.SourceDocumentID.InvoiceDate = Conversor.FormatoData(Conversor.GetDateTime(f["Data"]));
                        // Each line credits the amount recorded as received for that invoice, not
                        // the invoice's total.
                        line.CreditAmount = Conversor.GetDoubleAssinatura(Conversor.GetDouble(f["Recebido"]));
                        linhas.Add(line);
                    }
                    pag.Line = linhas.ToArray();
                    pag.DocumentTotals.NetTotal = Conversor.GetDoubleAssinatura(valor);
                    pag.DocumentTotals.GrossTotal = Conversor.GetDoubleAssinatura(valor);
                    // Annulled receipts stay in the list and count in NumberOfEntries but add
                    // nothing to TotalCredit; receipts of 1000 and 500 with the second annulled
                    // give 2 entries and a total of 1000.
                    if (pag.DocumentStatus.PaymentStatus == "N")
                        total += valor;
                    lista.Add(pag);
                }
                retorno.NumberOfEntries = lista.Count;
                retorno.TotalCredit = Conversor.GetDoubleAssinatura(total);
                retorno.Payment1 = lista.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
            return retorno;
        }
    }
}
