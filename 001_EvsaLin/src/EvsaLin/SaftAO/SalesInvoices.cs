    /*
     * Builds the sales-invoice section of a tax export. GerarDocumentos queries the working
     * company's closed and cancelled sales documents in a date range. For each document it loads
     * the stock-out lines and turns them into Line objects carrying discounted prices, tax and
     * exemption data. It sums net value, tax and discount into the invoice's DocumentTotals, and
     * also adds the debit and credit amounts of closed documents to the section's TotalDebit and
     * TotalCredit. The connection, company and several lookups come from ObteTo.Business.Motor, so
     * those must be ready before the call.
     */
    using ObteTo.Definicoes;
    using ObteTo.Utilidades;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        /// <summary>
        /// Members serialize by their Order values: entry count, debit total, credit total, then
        /// the invoice array.
        /// </summary>
        [DataContract]
        public class SalesInvoices
        {
            /// <summary>
            /// Stays 0 when the query finds nothing; otherwise it is set to the number of returned
            /// rows.
            /// </summary>
            [DataMember(Order = 1)]
            public int NumberOfEntries = 0;
            /// <summary>
            /// Both totals are strings produced by Conversor.GetDoubleAssinatura, and an empty
            /// section keeps these "0" defaults.
            /// </summary>
            [DataMember(Order = 2)]
            public string TotalDebit = "0";
            [DataMember(Order = 3)]
            public string TotalCredit = "0";
            /// <summary>
            /// Starts as a zero-length array, so code reading Invoice1 on an empty result gets no
            /// null.
            /// </summary>
            [DataMember(Order = 4)]
            public InvoiceF[] Invoice1 = new InvoiceF[0];

            /// <summary>
            /// Returns one invoice per closed or cancelled sales document of the working company dated between inicio and
            /// fim, ordered by time; if nothing matches, an empty SalesInvoices with zero totals
            /// comes back, and any step that throws passes its error to the caller.
            /// </summary>
            public static SalesInvoices GerarDocumentos(DateTime inicio, DateTime fim)
            {
                // retorno is only filled and returned when rows exist; otherwise control falls
                // through to the fresh empty object at the end.
                SalesInvoices retorno = new SalesInvoices();
                List<InvoiceF> lista = new List<InvoiceF>();
                string fimD = ObteTo.Business.Motor.GetDataMysql(fim);
                try
                {
                    // Neither the stock nor the financial side of the document type may be ISENTO,
                    // and the state must be FECHADO or ANULADO. The two types found by the COMPRA
                    // and NOTA_DE_DEBITO descriptions are excluded by code, and those lookups run
                    // while the string is built.
                    string select = "select documentos.codigo, documentos.numdocumento, documentos.hash, Documentos.Hora, tipodocumento.descricao, documentos.data,";
                    select += "  documentos.codusuario, documentos.codentidade, documentos.total, estado.Descricao as Estado, tipodocumento.financeiro from documentos";
                    select += "  join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento  join estado on estado.Codigo = documentos.CodEstado where Tipodocumento.stock <> 'ISENTO' " +
                             "AND Tipodocumento.Financeiro <> 'ISENTO' AND  (estado.Descricao = 'FECHADO' or estado.Descricao = 'ANULADO') " +
                             $" AND Tipodocumento.codigo <> {TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.COMPRA).Codigo}" +
                             $" AND Tipodocumento.codigo <> {TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.NOTA_DE_DEBITO).Codigo}";
                    // The company is bound as @p0 from Motor.Empresa.Codigo, while the dates are
                    // inserted as text from GetDataMysql; BETWEEN includes both ends.
                    select += " and documentos.codempresa = @p0 and documentos.data between '" + ObteTo.Business.Motor.GetDataMysql(inicio) + "' and '" + ObteTo.Business.Motor.GetDataMysql(fim) + "'";
                    // Sorting by Hora makes Invoice1 follow the time column, earliest first.
                    select += " order by Hora asc";
                    // Select returns object, so the cast throws if it is not a DataTable, and that
                    // error reaches the caller through the rethrow below.
                    object o = ObteTo.Business.Motor.Conexao.Select(select, ObteTo.Business.Motor.Empresa.Codigo);
                    DataTable tabela = (DataTable)o;
                    if (tabela.Rows.Count > 0)
                    {
                        double credit = 0;
                        double debit = 0;
                        // totalL collects credit-side and totalA debit-side amounts of closed
                        // documents only; they become TotalCredit and TotalDebit.
                        double totalL = 0;
                        double totalA = 0;
                        double totalF = 0;
                        for (int i = 0; i < tabela.Rows.Count; i++)
                        {
                            InvoiceF inv = new InvoiceF();
                            inv.Codigo = Conversor.GetNumero(tabela.Rows[i]["Codigo"]);
                            inv.InvoiceNo = tabela.Rows[i]["numdocumento"].ToString();
                            inv.InvoiceType = SaftMotor.GetInvocieType(tabela.Rows[i]["descricao"].ToString());
                            // Start time and status date come from Hora through
                            // SaftMotor.FormatData, while the end date and invoice date come from
                            // Data through Conversor.FormatoData.
                            inv.MovementStartTime = SaftMotor.FormatData(tabela.Rows[i]["Hora"].ToString());
                            inv.DocumentStatus.InvoiceStatusDate = SaftMotor.FormatData(tabela.Rows[i]["Hora"].ToString());
                            inv.MovementEndTime = Conversor.FormatoData(Conversor.GetDateTime(tabela.Rows[i]["Data"].ToString()));
                            inv.InvoiceDate = Conversor.FormatoData(Conversor.GetDateTime(tabela.Rows[i]["Data"]));
                            // Period is the month number without padding, so a Data in March gives
                            // "3".
                            inv.Period = Conversor.GetDateTime(tabela.Rows[i]["Data"]).Month.ToString();
                            // The status code depends on both the state description and the
                            // document type description.
                            inv.DocumentStatus.InvoiceStatus = SaftMotor.GetInvoiceStatus(tabela.Rows[i]["Estado"].ToString(), tabela.Rows[i]["descricao"].ToString());
                            inv.DocumentStatus.SourceID = tabela.Rows[i]["CodUsuario"].ToString();
                            inv.ShipFrom.Address = new Address("Viana");
                            inv.Hash = tabela.Rows[i]["Hash"].ToString();
                            if (inv.DocumentStatus.InvoiceStatus.Equals("A"))
                            {
                                inv.DocumentStatus.Reason = "";
                            }
                            // InvoiceDate is overwritten with MovementEndTime, so both end up as
                            // the formatted Data value; SystemEntryDate likewise copies the
                            // Hora-based start time.
                            inv.InvoiceDate = inv.MovementEndTime;
                            inv.SourceID = tabela.Rows[i]["CodUsuario"].ToString();
                            inv.SystemEntryDate = inv.MovementStartTime;
                            inv.CustomerID = tabela.Rows[i]["CodEntidade"].ToString();
                            // The complete document is loaded once per row, and its Estado below
                            // decides whether line amounts count toward the section totals.
                            DocumentoRentatix doc = new DocumentoRentatix(Conversor.GetNumero(tabela.Rows[i]["Codigo"])).Get(DocumentoRentatix.Obter.Completo);
                            // Per-invoice sums over its lines: descontoT adds the per-unit
                            // discounts, valorIva the tax and valor the net value after discount.
                            double descontoT = 0;
                            double valorIva = 0;
                            double valor = 0;
                            select = "select*FROM stocksaida where coddocumento=" + Conversor.GetNumero(tabela.Rows[i]["Codigo"]).ToString();
                            DataTable tab = ObteTo.Business.Motor.Conexao.Select(select);
                            List<Line> lis = new List<Line>();
                            // Line numbers restart at 1 for each invoice and follow the row order
                            // of the stocksaida query.
                            int c = 1;
                            for (int j = 0; j < tab.Rows.Count; j++)
                            {
                                StockSaidaRentatix stock = new StockSaidaRentatix(
                                    Conversor.GetNumero(tab.Rows[j]["Codigo"])).Get(StockSaidaRentatix.Obter.Completa);
                                Line line = new Line();
                                line.LineNumber = c++;
                                int codigo = stock.ProdutoUnidade.Produto.Codigo;
                                if (codigo == 0)
                                {//se nao tem codigo, tentar encontrar pela descrição
                                    codigo = ObteTo.Business.Motor.BuscarCodigoPelaDescricao(ProdutoRentatix.Tabela, stock.ProdutoUnidade.Produto.Descricao);
                                }
                                line.ProductCode = codigo.ToString();
                                // Description and ProductDescription both receive the product
                                // description after RetirarCaracteresEspeciais.
                                line.ProductDescription = ObteTo.Business.Motor.RetirarCaracteresEspeciais(stock.ProdutoUnidade.Produto.Descricao);
                                line.Description = ObteTo.Business.Motor.RetirarCaracteresEspeciais(stock.ProdutoUnidade.Produto.Descricao);
                                line.Quantity = Conversor.GetDoubleAssinatura(stock.Qtdade);
                                line.TaxPointDate = Conversor.FormatoData(stock.Documento.Data);
                                // Unit price after the percentage discount: Preco 1000 with
                                // Desconto 10 gives 1000 - 1000*10/100 = 900.
                                line.UnitPrice = Conversor.GetDoubleAssinatura(stock.Preco - stock.Preco * stock.Desconto / 100);
                                line.TaxBase = Conversor.GetNumero(stock.Taxa);
                                line.Tax.TaxPercentage = stock.Taxa;

                                // Only an exact rate of 0 takes this path. The reason and code
                                // fall back to literals when the stored values are empty, and
                                // TaxCode becomes ISE.
                                if (stock.Taxa == 0)
                                {
                                    line.TaxExemptionReason = ObteTo.Business.Motor.RetirarCaracteresEspeciais(stock.Isencao);
                                    if (string.IsNullOrEmpty(stock.Isencao))
                                    {
                                        line.TaxExemptionReason = ObteTo.Business.Motor.RetirarCaracteresEspeciais("Regime transitório");
                                    }
                                    line.TaxExemptionCode = stock.MotivoIsencao;
                                    if (string.IsNullOrEmpty(stock.MotivoIsencao))
                                    {
                                        line.TaxExemptionCode = "M00";
                                    }
                                    line.Tax.TaxCode = "ISE";
                                }

                                // Checks whether this document is recorded as a credit note. The
                                // query runs once per line but always uses the invoice's own code,
                                // so every line gets the same reference. Only the first matching
                                // row is used, supplying the other document's number and the
                                // Observacao text as the reason.
                                DataTable dt = ObteTo.Business.Motor.BuscarTabela_com_Criterio(Constante.Tabela.DocumentoNotaCredito,
                                    $"codnotacredito = {Conversor.GetNumero(tabela.Rows[i]["Codigo"])}");
                                if (dt.Rows.Count > 0)
                                {
                                    DocumentoRentatix documentoNotaCredito = new DocumentoRentatix(Conversor.GetNumero(dt.Rows[0][Constante.Campo.CodDocumento])).Get(DocumentoRentatix.Obter.Resumido);
                                    line.References.Reference = documentoNotaCredito.NumDocumento;
                                    line.References.Reason = dt.Rows[0]["Observacao"].ToString();
                                }

                                // SettlementAmount is the per-unit discount, not multiplied by
                                // quantity. With Preco 1000, Desconto 10 and Qtdade 3 it is 100
                                // here, while valor grows by 900*3 = 2700 and valorIva at Taxa 14
                                // grows by 14*900*3/100 = 378.
                                line.SettlementAmount = stock.Preco * stock.Desconto / 100;
                                descontoT += stock.Preco * stock.Desconto / 100;
                                valorIva += stock.Taxa * (stock.Preco - stock.Preco * stock.Desconto / 100) * stock.Qtdade / 100;
                                valor += (stock.Preco - stock.Preco * stock.Desconto / 100) * stock.Qtdade;
                                // The Financeiro value of the line's own document type picks the
                                // side: DEBITO fills DebitAmount and any other value fills
                                // CreditAmount. Lines of cancelled documents keep their amounts
                                // but add nothing to the section totals.
                                if (stock.Documento.TipoDocumento.Financeiro.Equals("DEBITO"))
                                {
                                    line.DebitAmount = Conversor.GetDoubleAssinatura((stock.Preco - stock.Preco * stock.Desconto / 100) * stock.Qtdade);
                                    if (doc.Estado.Codigo == EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO))
                                    {
                                        totalA += (stock.Preco - stock.Preco * stock.Desconto / 100) * stock.Qtdade;
                                    }
                                }
                                else
                                {//nota credito
                                    line.CreditAmount = Conversor.GetDoubleAssinatura((stock.Preco - stock.Preco * stock.Desconto / 100) * stock.Qtdade);
                                    if (doc.Estado.Codigo == EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO))
                                    {
                                        totalL += (stock.Preco - stock.Preco * stock.Desconto / 100) * stock.Qtdade;
                                    }
                                }
                                lis.Add(line);
                            }
                            totalF += valor;
                            inv.Line1 = lis.ToArray();
                            // Continuing the example, GrossTotal is 2700 + 378 = 3078;
                            // CurrencyAmount parses that formatted string back into a number.
                            inv.DocumentTotals.GrossTotal = Conversor.GetDoubleAssinatura(valorIva + valor);
                            inv.DocumentTotals.TaxPayable = Conversor.GetDoubleAssinatura(valorIva);
                            inv.DocumentTotals.NetTotal = Conversor.GetDoubleAssinatura(valor);
                            inv.DocumentTotals.Currency.CurrencyAmount = Conversor.GetDouble(inv.DocumentTotals.GrossTotal);
                            // The settlement holds the summed per-unit discounts and the invoice's
                            // end date.
                            inv.DocumentTotals.Settlement.SettlementAmount = descontoT;
                            inv.DocumentTotals.Settlement.SettlementDate = inv.MovementEndTime;

                            inv.HashControl = "1";
                            lista.Add(inv);
                        }
                        // Cancelled documents are counted here even though the totals only include
                        // closed ones.
                        retorno.NumberOfEntries = tabela.Rows.Count;
                        retorno.TotalCredit = Conversor.GetDoubleAssinatura(totalL);
                        retorno.TotalDebit = Conversor.GetDoubleAssinatura(totalA);
                        retorno.Invoice1 = lista.ToArray();
                        return retorno;
                    }
                }
                catch (Exception)
                {
                    // Rethrows with the original stack trace, so any failed query or lookup aborts
                    // the whole section.
                    throw;
                }
                // Reached only when the main query returns no rows.
                return new SalesInvoices();
            }
        }
    }
