    /*
     * GerarTaxas builds the tax table from stock-out lines in the date range. It runs one grouped
     * query for the working company and turns each distinct combination into a TaxTableEntry,
     * marking non-positive rates as ISE. The entries are kept in TaxTableEntry1, which the
     * serializer omits only when it is null, so an empty result still serializes as an empty
     * array.
     */
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class TaxTable
        {
            [DataMember(EmitDefaultValue = false)]
            public TaxTableEntry[] TaxTableEntry1 = new TaxTableEntry[0];

            public TaxTable() { }
            public TaxTable(TaxTableEntry[] TaxTableEntry)
            {
                TaxTableEntry1 = TaxTableEntry;
            }

            /// <summary>
            /// Builds one entry for each distinct tax code, abbreviation and line rate used on
            /// closed documents with stock DEBITO and financial CREDITO. Errors are passed on to
            /// the caller.
            /// </summary>
            public static TaxTable GerarTaxas(DateTime inicio, DateTime fim)
            {
                List<TaxTableEntry> lista = new List<TaxTableEntry>();
                try
                {
                    string select = "select impostotaxa.codigo, impostos.abreviatura, stocksaida.taxa from stocksaida";
                    // Because these are inner joins, a stock-out line counts only if it links
                    // through stocksaidaentrada to a stock entry and its product has a tax rate
                    // record.
                    select += " \r\njoin stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo\r\njoin stockentrada on stockentrada.codigo = stocksaidaentrada.CodStockEntrada " +
                              "\r\njoin stock on stock.codigo = stockentrada.codstock";
                    select += " join produtos on produtos.codigo = stock.codproduto join impostotaxa on impostotaxa.codigo = produtos.codtaxa";
                    select += " join impostos on impostos.codigo = impostotaxa.codimposto join documentos on documentos.codigo = stocksaida.coddocumento";
                    select += " join Tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join estado on estado.Codigo = documentos.CodEstado";
                    select += " where Tipodocumento.stock = 'DEBITO' AND Tipodocumento.Financeiro = 'CREDITO'" + " AND estado.Descricao = 'FECHADO'";
                    select += " and documentos.codempresa = @p0 and documentos.data between '" + ObteTo.Business.Motor.GetDataMysql(inicio) + "' and '" + ObteTo.Business.Motor.GetDataMysql(fim) + "'";
                    // Two 14% lines on the same rate record collapse into one entry, while a line
                    // of that record stored at 0 adds a second entry. The record code only groups
                    // rows, and Description comes from the abbreviation.
                    select += " GROUP BY impostotaxa.codigo, impostos.abreviatura, stocksaida.taxa";
                    DataTable tabela = ObteTo.Business.Motor.Conexao.Select(select, ObteTo.Business.Motor.Empresa.Codigo);
                    for (int i = 0; i < tabela.Rows.Count; i++)
                    {
                        TaxTableEntry taxTableEntry = new TaxTableEntry();
                        taxTableEntry.TaxPercentage = ObteTo.Utilidades.Conversor.GetDouble(tabela.Rows[i]["Taxa"]);
                        taxTableEntry.Description = tabela.Rows[i]["abreviatura"].ToString();
                        // Rates of 0 or below take ISE, and all others keep the NOR default.
                        if (taxTableEntry.TaxPercentage <= 0)
                        {
                            taxTableEntry.TaxCode = "ISE";
                        }
                        lista.Add(taxTableEntry);
                    }
                }
                catch (Exception ex) { throw; }
                TaxTable ta = new TaxTable(lista.ToArray());
                return ta;
            }
        }
    }
