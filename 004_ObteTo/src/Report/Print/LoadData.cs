/*
 * Builds the data sources for printed documents and reports. Each public loader puts SQL text
 * together from the id it receives, runs it through Conexao.Select, and maps the rows into Cache*
 * objects whose numbers are already formatted as strings, mostly with "N2". Totals, spelled-out
 * amounts and newline-joined summaries are written onto the first element of the returned list.
 * The two header loaders that read documents also add one to the Via counter in the database and
 * record Ordem, Via and Provincia on the instance; LoadNotapagamento later reads Provincia. Some
 * loaders catch exceptions and show them in a message box, while others let the exceptions reach
 * the caller.
 */
using Rentatix.Cache;
using EvsaLin;
using EvsaLin.Financeiro;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Definicoes;
using ObteTo.Report.CacheDatas.Documento;
using ObteTo.Report.CacheDatas.Guiaremessa;
using ObteTo.Report.CacheDatas.Nota;
using ObteTo.Report.CacheDatas.Pagamento;
using ObteTo.Report.CacheDatas.Pedido;
using ObteTo.Report.CacheDatas.Produto;
using ObteTo.Report.CacheDatas.Resumoiva;
using ObteTo.Report.CacheDatas.Totalizador;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
// The printing code (Returndados, the report viewer) shows its errors in WinForms message boxes.
using MessageBox = System.Windows.Forms.MessageBox;
using ObteTo.Report.CacheDatas.Avisovencimento;
using ObteTo.Report.CacheDatas.Recibo;
using ObteTo.Properties;

namespace ObteTo.Report.Print
{
    /// <summary>
    /// Instances carry state from one call to the next: the query text, the captured province, and
    /// the Ordem and Via values of the last header loaded. The line-number list is static and
    /// therefore shared by every instance.
    /// </summary>
    class LoadData
    {
        /// <summary>
        /// Holds the SQL text the current loader is building; every loader overwrites it.
        /// LoadDocumento(object) declares a local variable of the same name, so that method leaves
        /// this field as it was.
        /// </summary>
        string query = string.Empty;
        DataTable Dados = new DataTable();
        /// <summary>
        /// Stays empty until LoadDocumento(string) or LoadDocumentoturno runs. It then holds the
        /// text before the first comma of the company address, which the SQL builds as "Provincia,
        /// Cidade, Rua, Edificio"; for "A, B, C, D" it holds "A". LoadNotapagamento prints this
        /// value in its "Aos" line, so that call must come after a header load on the same
        /// instance.
        /// </summary>
        string Provincia = string.Empty;
        static int cont = 0;
        /// <summary>
        /// Static list of the line numbers addLinha has already handed out. LoadProduto and
        /// LoadServicos replace it with an empty list before mapping. LoadProdutotruno does not, so
        /// its numbering continues from whatever list an earlier call left behind.
        /// </summary>
        static List<int> linhas;
        /// <summary>
        /// Document number of the first header row loaded by LoadDocumento(string) or
        /// LoadDocumentoturno. It stays null until one of them succeeds with at least one row.
        /// </summary>
        public string Ordem { get; private set; }
        /// <summary>
        /// Print counter of the first header row, read before the database increment. It is
        /// therefore the count as it stood before this print, and 0 until a header is loaded.
        /// </summary>
        public int Via { get; private set; }

        /// <summary>
        /// Builds the signature text: the characters at positions 0, 10, 20 and 30 of the hash, a
        /// dash, then CacheRentatix.MensagemFactura. For a hash beginning
        /// "ABCDEFGHIJKLMNOPQRSTUVWXYZabcde" the prefix is "AKUe-".
        /// </summary>
        private string GetMensagemAssinatura(string hash)
        {
            string ass = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(hash))
                {
                    // The hash needs at least 31 characters. With a shorter hash, Substring throws
                    // ArgumentOutOfRangeException, the catch returns ass, and the whole signature
                    // line comes out empty.
                    return hash.Substring(0, 1) + hash.Substring(10, 1) + hash.Substring(20, 1) + hash.Substring(30, 1) + "-" + CacheRentatix.MensagemFactura;
                }
                // A null or empty hash gives the invoice message alone, with no prefix and no
                // dash.
                return CacheRentatix.MensagemFactura;
            }
            catch (Exception)
            {
                return ass;
            }
        }

        /// <summary>
        /// Formats a duration in its largest non-zero unit only, with no spaces. Examples: 1 day
        /// gives "1 Dia", 3 days 5 h gives "3 Dias", 2 h 7 m gives "2h:07m", and 4 m 30 s gives
        /// "4m:30s". LoadAvisovendimento passes a difference of two dates at midnight, so only the
        /// day branch or the zero branch applies there.
        /// </summary>
        private string TempoAberto(TimeSpan timeSpan)
        {
            // Days take precedence, and the hours and minutes of a multi-day span are dropped.
            if (timeSpan.Days >= 1)
            {
                if (timeSpan.Days == 1)
                    return timeSpan.Days + " Dia";
                else
                    return timeSpan.Days + " Dias";
            }
            else if (timeSpan.Hours >= 1)
            {
                // A single-digit minute count gets a leading zero, so 5 minutes prints as "05"
                // after the hours.
                if (timeSpan.Minutes.ToString().Length == 1)
                {
                    return timeSpan.Hours + "h:0" + timeSpan.Minutes + "m";
                }
                else
                {
                    return timeSpan.Hours + "h:" + timeSpan.Minutes + "m";
                }

            }
            else if (timeSpan.Minutes >= 1)
            {
                // Same zero padding for seconds: 9 seconds prints as "09".
                if (timeSpan.Seconds.ToString().Length == 1)
                {
                    return timeSpan.Minutes + "m:0" + timeSpan.Seconds + "s";
                }
                else
                {
                    return timeSpan.Minutes + "m:" + timeSpan.Seconds + "s";
                }
            }
            else if (timeSpan.Seconds >= 1)
            {
                return timeSpan.Seconds + "s";
            }
            else if (timeSpan.Seconds != 1)
            {
                return "0s";
            }

            return "";

        }

        /// <summary>
        /// Variant of TempoAberto with spaces before the unit letters and a second unit for spans
        /// of a day or more. Examples: 1 day 3 h gives "1 Dia:03h", 2 days 0 h 45 m gives "2
        /// Dias:45m", and 5 h 12 m gives "5 h:12m". LoadConfirmacaotruno lower-cases the result.
        /// </summary>
        private string TempoAberto2(TimeSpan timeSpan)
        {
            if (timeSpan.Days >= 1)
            {
                if (timeSpan.Days == 1)
                {
                    // When the hour part is zero, the second unit falls back to minutes, so 1 day
                    // 0 h 8 m gives "1 Dia:08m".
                    if (timeSpan.Hours > 0)
                    {
                        if (timeSpan.Hours.ToString().Length == 1)
                        {
                            return timeSpan.Days + " Dia:0" + timeSpan.Hours + "h";
                        }
                        else
                        {
                            return timeSpan.Days + " Dia:" + timeSpan.Hours + "h";
                        }
                    }
                    else
                    {
                        if (timeSpan.Minutes.ToString().Length == 1)
                        {
                            return timeSpan.Days + " Dia:0" + timeSpan.Minutes + "m";
                        }
                        else
                        {
                            return timeSpan.Days + " Dia:" + timeSpan.Minutes + "m";
                        }
                    }
                }
                else
                {
                    // Plural branch, with the same hour-then-minute fallback as the singular one.
                    if (timeSpan.Hours > 0)
                    {
                        if (timeSpan.Hours.ToString().Length == 1)
                        {
                            return timeSpan.Days + " Dias:0" + timeSpan.Hours + "h";
                        }
                        else
                        {
                            return timeSpan.Days + " Dias:" + timeSpan.Hours + "h";
                        }
                    }
                    else
                    {
                        if (timeSpan.Minutes.ToString().Length == 1)
                        {
                            return timeSpan.Days + " Dias:0" + timeSpan.Minutes + "m";
                        }
                        else
                        {
                            return timeSpan.Days + " Dias:" + timeSpan.Minutes + "m";
                        }


                    }
                }
            }
            else if (timeSpan.Hours >= 1)
            {
                // Below a day: hours plus zero-padded minutes, with a space before the "h".
                if (timeSpan.Minutes.ToString().Length == 1)
                {
                    return timeSpan.Hours + " h:0" + timeSpan.Minutes + "m";
                }
                else
                {
                    return timeSpan.Hours + " h:" + timeSpan.Minutes + "m";
                }
            }
            else if (timeSpan.Minutes >= 1)
            {
                if (timeSpan.Seconds.ToString().Length == 1)
                {
                    return timeSpan.Minutes + " m:0" + timeSpan.Seconds + "s";
                }
                else
                {
                    return timeSpan.Minutes + " m:" + timeSpan.Seconds + "s";
                }
            }
            else if (timeSpan.Seconds >= 1)
            {
                // Below a minute: whole seconds only, for example "42 s".
                return timeSpan.Seconds + " s";
            }
            else if (timeSpan.Seconds != 1)
            {
                // A zero span gives "0 s".
                return "0 s";
            }

            return "";
        }

        /// <summary>
        /// Reads the active bank accounts of the current company (Empresa.Codigo) and builds one
        /// HTML fragment per account: the bank name in grey, a line break, then the account number
        /// and the Iban. Every header loader calls it once per header row, so the query runs that
        /// many times. With no active account it returns "Sem Coordenadas".
        /// </summary>
        static string CarregarContasBancarias()
        {
            string Ncontacordenada = "";
            string Nibam = "";
            string descricao = "";
            string[] coordenadas;
            string query =
              String.Format(@"
              SELECT contabancaria.Descricao as Numero, Iban, bancos.descricao  FROM contabancaria
 inner join bancos on bancos.Codigo = contabancaria.CodBanco where contabancaria.status =1 and contabancaria.CodEmpresa = {0};
                ", Empresa.Codigo);
            DataTable dt = Conexao.Select(query);
            coordenadas = new string[dt.Rows.Count];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Ncontacordenada = dt.Rows[i]["Numero"].ToString();
                    string Bancos = "<font color='#555555'>" + dt.Rows[i]["descricao"].ToString() + "</font>";
                    Nibam = dt.Rows[i]["Iban"].ToString();
                    // Shape of one entry: grey bank name, '\n', "<b>CONTA:</b> number <b>|</b>
                    // iban<br>". Entries differ in length only through the bank name, the number
                    // and the Iban.
                    coordenadas[i] = Bancos + '\n' + "<b>CONTA:</b> " + Ncontacordenada + " <b>|</b> " + Nibam + "<br>";
                }

                // Starting from null works because null + string in C# yields the string, so the
                // first += gives the first entry with nothing before it.
                descricao = null;

                // ordena meu array
                for (int i = 0; i < coordenadas.Length; i++)
                {
                    for (int j = 0; j < (coordenadas.Length) - 1; j++)
                    {
                        if (coordenadas[j].Length > coordenadas[j + 1].Length)
                        {
                            string aux = coordenadas[j];
                            coordenadas[j] = coordenadas[j + 1];
                            coordenadas[j + 1] = aux;
                        }
                    }
                }
                // Appending from the end puts the longest entry first. With lengths 40, 55 and 48
                // the result is the 55 entry, then the 48, then the 40.
                for (int i = coordenadas.Length - 1; i >= 0; i--)
                {
                    descricao += coordenadas[i];
                }



                int tamanho = 0;
                tamanho = descricao.Length;
                // A substring from 0 over the full length is the whole string, so the method
                // returns the concatenation unchanged.
                return descricao.Substring(0, tamanho);
            }
            return "Sem Coordenadas";
        }

        /// <summary>
        /// Returns the first integer at or above index that linhas does not yet hold, and records
        /// it. With linhas {1, 2, 3} and index 2, it tries 2 and 3, returns 4, and linhas becomes
        /// {1, 2, 3, 4}.
        /// </summary>
        private int addLinha(int index, ref int cont)
        {
            int res = index;
            // When linhas has never been created, Contains throws, the empty catch swallows the
            // exception, and index comes back unchanged without being recorded.
            try
            {
                while (linhas.Contains(res))
                {
                    res++;
                }
                linhas.Add(res);
            }
            catch
            {

            }
            return res;
        }
        /// <summary>
        /// Loads the sale lines of one document from stocksaida in insertion order (by Codigo). Any
        /// failure, whether in the query or in a conversion, is swallowed and the list comes back
        /// empty, because Produto is only replaced once ToList finishes.
        /// </summary>
        public List<Cacheproduto> LoadProduto(string IdDocumento)
        {
            // Clears the static numbering so this document's lines start again from 1.
            linhas = new List<int>();
            List<Cacheproduto> Produto = new List<Cacheproduto>();
            DataTable Dados;
            try
            {
                // IdDocumento is concatenated straight into the SQL text, so it has to be a
                // numeric code for the query to parse. string.Format receives no arguments, so
                // braces in the text would be read as placeholders.
                query = string.Format(@"
                    SELECT Descricao,Preco as Precounitario,stocksaida.qtdade as Quantiadade, Desconto,stocksaida.Qtdade as Quantiadade,
                    (Preco + (Preco*Taxa/100)) as PrecoOriginal,MotivoIsencao as Motivo,Observacao as Obsvenda,Taxa as Imposto,
                    Abreviatura as Unidade, stocksaida.Multa   FROM stocksaida
                    where CodDocumento = " + IdDocumento + @"
                    order by stocksaida.Codigo;
                    ");
                // This local DataTable hides the field of the same name.
                Dados = Conexao.Select(query);

                // ToList evaluates the rows in order, so addLinha is called in row order. The base
                // number is the row index plus 1 when Motivo is blank, plus 2 when only Obsvenda
                // is blank, and plus 3 when both are present. addLinha then pushes past any number
                // already taken. For example, row 0 with both notes gives 3, and row 1 without
                // Motivo asks for 2 and gets 2.
                Produto = (from DataRow dts in Dados.AsEnumerable()
                           select new Cacheproduto
                           {
                               // Columns are read by position. Column 2 is the quantity and column
                               // 5 is PrecoOriginal, which is Preco plus Taxa percent. The line
                               // total is therefore the tax-inclusive unit price times the
                               // quantity: Preco 100, Taxa 14 and quantity 2 give 114 × 2 =
                               // "228.00", while Desconto appears as a separate field. An empty
                               // unit or the word "UNIDADE" prints as "UN", and blank Motivo or
                               // Obsvenda become null.
                               Descricao = dts[0].ToString(),
                               precounitario = Convert.ToDouble(dts[1]).ToString("N2"),
                               quantidade = Convert.ToDouble(dts[2]).ToString(),
                               Desconto = Convert.ToDouble(dts[3]).ToString("N2"),
                               total = (Convert.ToDouble(dts[5]) * Convert.ToDouble(dts[2])).ToString("N2"),
                               Motivo = string.IsNullOrWhiteSpace(dts["Motivo"].ToString()) ? null : dts["Motivo"].ToString(),
                               Obsvenda = string.IsNullOrWhiteSpace(dts["Obsvenda"].ToString()) ? null : dts["Obsvenda"].ToString(),
                               Taxaimposto = Convert.ToDouble(dts["Imposto"]).ToString(),
                               Unidade = !string.IsNullOrEmpty(dts["Unidade"].ToString()) && dts["Unidade"].ToString() != "UNIDADE" ? dts["Unidade"].ToString() : "UN",
                               Multa = Conversor.GetDouble(dts["Multa"]).ToString("N2"),
                               linha = dts.Table.Rows.IndexOf(dts) == 0 ? string.IsNullOrWhiteSpace(dts["Motivo"].ToString()) ? addLinha(1, ref cont) : string.IsNullOrWhiteSpace(dts["Obsvenda"].ToString()) ? addLinha(2, ref cont) : addLinha(3, ref cont) : string.IsNullOrWhiteSpace(dts["Motivo"].ToString()) ? addLinha(dts.Table.Rows.IndexOf(dts) + 1, ref cont) : string.IsNullOrWhiteSpace(dts["Obsvenda"].ToString()) ? addLinha(dts.Table.Rows.IndexOf(dts) + 2, ref cont) : addLinha(dts.Table.Rows.IndexOf(dts) + 3, ref cont)
                           }).ToList();
            }
            catch { }

            // Reached after a success or after a swallowed exception; in the second case the list
            // is the empty one created above.
            return Produto;
        }
        

        /// <summary>
        /// Loads the service-order parts attached to one document. There is no try block, so
        /// database or conversion errors reach the caller.
        /// </summary>
        public List<Cacheservico> LoadServicos(string IdDocumento)
        {
            linhas = new List<int>();
            List<Cacheservico> Produto = new List<Cacheservico>();

            // The left joins on marcas and tipo_pecas keep parts that have no brand or piece type.
            // Total is computed in SQL as Precounitario × Quantiadade.
            query = string.Format(@"
                    SELECT Dataentrada, DataPrevista, Cor, Quantiadade, Precounitario,Precounitario * Quantiadade as Total, pecas_ordem.Observacao, tipo_pecas.Descricao as Pecas, marcas.Descricao as Marcas, produtos.Descricao FROM ordens_servicos
join pecas_ordem on pecas_ordem.CodOrdem = ordens_servicos.Codigo
left join marcas on marcas.Codigo = pecas_ordem.CodMarca
join produtos on produtos.Codigo = pecas_ordem.CodServico
left join tipo_pecas on tipo_pecas.Codigo = pecas_ordem.CodPeca
where ordens_servicos.CodDocumento = " + IdDocumento + @"
;
                    ");
            DataTable Dados = Conexao.Select(query);

            // The linha offset depends only on the observation in column 6: a blank observation
            // gives row index + 1, anything else gives row index + 3, before addLinha skips
            // numbers already taken. Quantities are formatted with two decimals here, unlike
            // LoadProduto.
            Produto = (from DataRow dts in Dados.AsEnumerable()
                       select new Cacheservico
                       {
                           Dataentrada = dts[0].ToString(),
                           DataPrevista = Convert.ToString(dts[1]),
                           Cor = Conversor.GetString(dts[2]),
                           Quantiadade = Convert.ToDouble(dts[3]).ToString("N2"),
                           Precounitario = Convert.ToDouble(dts[4]).ToString("N2"),
                           total = Convert.ToDouble(dts[5]).ToString("N2"),
                           Observacao = Conversor.GetString(dts[6]),
                           Pecas = Conversor.GetString(dts[7]),
                           Marcas = Conversor.GetString(dts[8]),
                           Descricao = Conversor.GetString(dts[9]),
                           linha = dts.Table.Rows.IndexOf(dts) == 0 ? string.IsNullOrWhiteSpace(Conversor.GetString(dts[6])) ? addLinha(1, ref cont) : string.IsNullOrWhiteSpace(Conversor.GetString(dts[6])) ? addLinha(2, ref cont) : addLinha(3, ref cont) : string.IsNullOrWhiteSpace(Conversor.GetString(dts[6])) ? addLinha(dts.Table.Rows.IndexOf(dts) + 1, ref  cont) : string.IsNullOrWhiteSpace(Conversor.GetString(dts[6])) ? addLinha(dts.Table.Rows.IndexOf(dts) + 2, ref cont) : addLinha(dts.Table.Rows.IndexOf(dts) + 3, ref cont)
                       }).ToList();


            return Produto;
        }

        /// <summary>
        /// Loads the inventory count lines of one document. The description comes from the
        /// inventory row, or from the product when the row has none.
        /// </summary>
        public List<Cacheprodutoinventario> LoadProdutoinventario(string IdDocumento)
        {
            List<Cacheprodutoinventario> Produto = new List<Cacheprodutoinventario>();
            // Info is ready-made HTML. RUPTURA is bold red, CERTO is bold green, and any other
            // observation is bold amber, so the report shows it as markup rather than plain text.
            query = @"SELECT if(stockinventario.Descricao is null,produtos.Descricao,stockinventario.Descricao) as Descricao,stock as Estoque,stockinventario.Qtdade,Diferenca,
					if(stockinventario.Observacao='RUPTURA', concat('<font color=''#DF0011''>','<b>', stockinventario.Observacao,'</b>','</font>'), 
					if(stockinventario.Observacao='CERTO',concat(' <font color=''#65E658''>', '<b>', stockinventario.Observacao,'</b>','</font>'),
					concat(' <font color=''#D7AB69''>', '<b>', stockinventario.Observacao,'</b>','</font>'))) as Info, unidades.Descricao as Unidade
					FROM stockinventario
                    join produtounidade on produtounidade.Codigo = stockinventario.CodProdutoUnidade
                    join unidades on unidades.Codigo = produtounidade.CodUnidade
					inner join produtos on  produtos.Codigo=produtounidade.CodProduto
                    where stockinventario.CodDocumento=" + IdDocumento;
            DataTable Dados = Conexao.Select(query);

            Produto = (from DataRow dts in Dados.AsEnumerable()
                       select new Cacheprodutoinventario
                       {
                           Descricao = dts[0].ToString(),
                           Estoque = Convert.ToDouble(dts[1]).ToString("N2"),
                           Qtdade = Convert.ToDouble(dts[2]).ToString("N2"),
                           Diferenca = Convert.ToDouble(dts[3]) > 0 ? "+" + Convert.ToDouble(dts[3]).ToString("N2") : Convert.ToDouble(dts[3]).ToString("N2"),
                           Info = dts[4].ToString(),
                       }).ToList();
            return Produto;
        }

        /// <summary>
        /// IdDocumento here is a turnovendedor code, not a document code. The result is one summary
        /// row for a cashier shift, with the cashier, the confirming supervisor (both left-joined)
        /// and the closing amounts.
        /// </summary>
        public List<Cacheconfirmacaotruno> LoadConfirmacaotruno(string IdDocumento)
        {
            List<Cacheconfirmacaotruno> Produto = new List<Cacheconfirmacaotruno>();
            query = @" SELECT turnovendedor.Codigo,entidades.Nome,Abertura,ValorFinalBank,
                    Numerario,Fecho,ValorInicial,Informado, confirmarturno.Data as confirmacao,
                    turnovendedor.NumeroVenda,turnovendedor.Quebra,superv.Nome as supervisor, Excesso FROM turnovendedor
                    inner join usuarios on usuarios.Codigo=turnovendedor.CodUsuario
                    inner join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
                    inner join entidades on entidades.Codigo = funcionarios.CodEntidade
                    left join confirmarturno on confirmarturno.CodTurno=turnovendedor.Codigo
                     left join funcionarios as fsuperv on fsuperv.Codigo=confirmarturno.CodSupervisor
                     left join entidades as  superv on superv.Codigo=fsuperv.CodEntidade
                    where  turnovendedor.Codigo=" + IdDocumento + @"
                    ";

            // Credit and debit totals for the shift are read before the query. Elements 0 and 1
            // feed TotalCredito and TotalDebito.
            double[] valores = DocumentSystem.GetCreditoandDebito(IdDocumento);
            DataTable Dados = Conexao.Select(query);
            // Dates use "dd/MM/yyy"; a three-letter year specifier still prints a four-digit year
            // in full. Fecho must be non-null, because Convert.ToDateTime throws on DBNull. A
            // missing confirmation date or supervisor prints as "N/D".
            Produto = (from DataRow dts in Dados.AsEnumerable()
                       select new Cacheconfirmacaotruno
                       {
                           // Tempoaberto is closing minus opening time, and Tempofechado is now
                           // minus closing time, both through TempoAberto2. Saldo adds the cash,
                           // bank and opening amounts: 500 + 300 + 100 gives "900.00".
                           Nturno = dts[0].ToString(),
                           Operador = dts[1].ToString(),
                           DataAbertura = Convert.ToDateTime(dts[2]).ToString("dd/MM/yyy HH:mm:ss"),
                           ValorFinalBancario = Convert.ToDouble(dts[3]).ToString("N2"),
                           ValorFinalNumerario = Convert.ToDouble(dts[4]).ToString("N2"),
                           DataFecho = Convert.ToDateTime(dts[5]).ToString("dd/MM/yyy HH:mm:ss"),
                           ValorInicial = Convert.ToDouble(dts[6]).ToString("N2"),
                           ValorInformado = Convert.ToDouble(dts[7]).ToString("N2"),
                           Dataconfirmacao = string.IsNullOrEmpty(dts[8].ToString()) ? "N/D" : Convert.ToDateTime(dts[8]).ToString("dd/MM/yyy HH:mm:ss"),
                           CaixaTurno = dts[9].ToString(),
                           Quebra = Convert.ToDouble(dts[10]).ToString("N2"),
                           Supervisor = string.IsNullOrEmpty(dts[11].ToString()) ? "N/D" : dts[11].ToString(),
                           Excesso = Convert.ToDouble(dts[12]).ToString("N2"),
                           TotalCredito = valores[0].ToString("N2"),
                           TotalDebito = valores[1].ToString("N2"),
                           Tempoaberto = TempoAberto2(Convert.ToDateTime(dts[5]) - Convert.ToDateTime(dts[2])).ToLower(),
                           Tempofechado = TempoAberto2(DateTime.Now - Convert.ToDateTime(dts[5])).ToLower(),
                           Saldo = (Convert.ToDouble(dts[4]) + Convert.ToDouble(dts[3]) + Convert.ToDouble(dts[6])).ToString("N2")



                       }).ToList();

            return Produto;
        }

        /// <summary>
        /// Lists the payments of every closed document in one shift (IdDocumento is the shift
        /// code), newest document first.
        /// </summary>
        public List<Cachepagamento> LoadPagamentotruno(string IdDocumento)
        {
            List<Cachepagamento> Pagamento = new List<Cachepagamento>();

            // Excludes four document types (purchase, credit note, invoice and value transfer) and
            // any type whose Financeiro is ISENTO. The closed-state id comes from EstadoRentatix
            // at call time.
            query = string.Format(@"SELECT pagamentos.Descricao as Descricaopagamento,pagamentos.Valor,pagamentos.Recebido as ValorPago,pagamentos.Taxa as ValorIva, pagamentos.Troco 
                            FROM pagamentos
                             inner join formapagamento on formapagamento.Codigo=pagamentos.CodFormaPagamento
                             inner join documentos on documentos.Codigo=pagamentos.CodDocumento
                             inner join estado on estado.Codigo=documentos.CodEstado
                             inner join tipodocumento on tipodocumento.Codigo=documentos.CodTipoDocumento
                             where documentos.CodTurno={0} 
                             and documentos.codestado = {1}
                             and tipodocumento.Descricao!='{2}' 
                             and tipodocumento.Descricao!='{3}'  
                             and tipodocumento.Descricao!='{4}'
                             and tipodocumento.Descricao!='{5}' 
                             and tipodocumento.Financeiro!='ISENTO'
                             order by documentos.Codigo desc ", IdDocumento, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), Constante.TipoDocumentos.COMPRA, Constante.TipoDocumentos.NOTA_DE_CREDITO, Constante.TipoDocumentos.FACTURA, Constante.TipoDocumentos.TRANSFERENCIADEVALOR);
            DataTable Dados = Conexao.Select(query);
            // ValorPagoSoma starts as each row's own received amount, so a single payment already
            // shows its sum.
            Pagamento = (from DataRow dts in Dados.AsEnumerable()
                         select new Cachepagamento
                         {
                             Descricaopagamento = dts[0].ToString(),
                             ValorPago = Convert.ToDouble(dts[2]).ToString("N2"),
                             Troco = Convert.ToDouble(dts[4]).ToString("N2"),
                             ValorPagoSoma = Convert.ToDouble(dts[2]).ToString("N2"),
                         }).ToList();


            // With two or more payments, the first row carries the totals. Each N2 string is
            // parsed back with the current culture, so the sums use the rounded values: 1,000.00
            // and 250.50 give ValorPagoSoma 1,250.50.
            if (Pagamento.Count > 1)
            {
                double Troco = 0;
                double ValorPago = 0;
                for (int i = 0; i < Pagamento.Count; i++)
                {
                    Troco += Convert.ToDouble(Pagamento[i].Troco);
                    ValorPago += Convert.ToDouble(Pagamento[i].ValorPago);
                }
                Pagamento[0].Troco = Troco.ToString("N2");
                Pagamento[0].ValorPagoSoma = ValorPago.ToString("N2");

            }

            return Pagamento;
        }

        /// <summary>
        /// Builds one header row per closed, non-zero document of a shift, excluding payment notes
        /// and ISENTO types, ordered by document type. It then applies the same first-row extras as
        /// LoadDocumento(string).
        /// </summary>
        public List<Cachedocumento> LoadDocumentoturno(string IdDocumento)
        {
            List<Cachedocumento> Documeto = new List<Cachedocumento>();
            // The group by documentos.Codigo leaves one row per document, even when the left join
            // on moradas finds several addresses for the client. Documento is filled from
            // tipodocumento.Financeiro here, whereas LoadDocumento(string) uses the type
            // description.
            query = string.Format(@"SELECT Hora as DataFecho,DataVencimento,documentos.Nome as Nomeentidade,entidades.Nome as NomeUsuario,Observacao,empresas.Descricao NomeEmpresa, LocalEntrega as Enderecodisposicao,
   empresas.Email as EmailEmpresa,Empresas.Telefone as TelefoneEmpresa,Empresas.Site as SiteEmpresa,Logotipo as LogoEmpresa,NumDocumento as Ndoc,Hash
,Via,concat(Provincia,', ', Cidade,', ', Rua, ', ', Edificio) as EnderecoEmpresa,moradas.Descricao as Enderecoentidade, 
cliente.Contribuinte as ContribuenteEntidade, empresas.nif as ContribuenteEmpresa, tipodocumento.Descricao, LocalEntrega as ScriptConta, LocalEntrega, estado.Descricao as Estado,  tipodocumento.Financeiro FROM documentos
                 inner join  tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
                join usuarios on usuarios.Codigo = documentos.CodUsuario
                join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
                join entidades on entidades.Codigo = funcionarios.CodEntidade
                join entidades as cliente on cliente.Codigo = documentos.CodEntidade
                join estado on estado.Codigo = documentos.CodEstado
                left join moradas on moradas.CodEntidade = cliente.Codigo
                join empresas on empresas.Codigo = documentos.CodEmpresa
                 where tipodocumento.Financeiro!='ISENTO'
                 and documentos.CodTurno={0}
                 and documentos.CodEstado={1}
                 and tipodocumento.Descricao!='{2}'
                 and documentos.Total>0.00
                 group by documentos.Codigo order by tipodocumento.Descricao
                    ", IdDocumento, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO), Constante.TipoDocumentos.NOTA_DE_PAGAMENTO);
            try
            {

                DataTable Dados = Conexao.Select(query);
                // An empty shift returns before the Via update, so nothing is written and Ordem,
                // Via and Provincia keep their earlier values.
                if (Dados.Rows.Count == 0)
                    return Documeto;
                foreach (DataRow dts in Dados.Rows)
                {
                    // A missing date prints as the current time. A blank taxpayer number prints as
                    // "CONSUMIDOR FINAL". The QR code here encodes only the document number. An
                    // annulled document gets the ANULADO image in TriallSoft.
                    Cachedocumento dct = new Cachedocumento
                    {
                        DataFecho = !string.IsNullOrWhiteSpace(dts["DataFecho"].ToString()) ? Convert.ToDateTime(dts["DataFecho"]).ToString("dd-MM-yyy HH:mm:ss") : DateTime.Now.ToString("dd-MM-yyy HH:mm:ss"),
                        DataVencimento = !string.IsNullOrWhiteSpace(dts["DataVencimento"].ToString()) ? Convert.ToDateTime(dts["DataVencimento"]).ToString("dd-MM-yyy") : DateTime.Now.ToString("dd-MM-yyy"),
                        Nomeentidade = Conversor.GetString(dts["Nomeentidade"]),
                        NomeUsuario = Conversor.GetString(dts["NomeUsuario"]),
                        Observacao = string.IsNullOrWhiteSpace(dts["Observacao"].ToString()) ? null : dts["Observacao"].ToString(),
                        NomeEmpresa = Conversor.GetString(dts["NomeEmpresa"]),
                        Enderecodisposicao = Conversor.GetString(dts["LocalEntrega"]),
                        Email = Conversor.GetString(dts["EmailEmpresa"]),
                        Telefone = Conversor.GetString(dts["TelefoneEmpresa"]),
                        SiteEmpresa = Conversor.GetString(dts["SiteEmpresa"]),
                        Imagem = string.IsNullOrWhiteSpace(dts["LogoEmpresa"].ToString()) ? null : (byte[])dts["LogoEmpresa"],
                        Ndoc = Conversor.GetString(dts["Ndoc"]),
                        Qrcord = ConversorImagens.buscarQr(dts["Ndoc"].ToString()),
                        SMSSoft = GetMensagemAssinatura(dts["Hash"].ToString()),
                        Via = Conversor.GetNumero(dts["Via"]),
                        EnderecoEmpresa = Conversor.GetString(dts["EnderecoEmpresa"]),
                        Enderecoentidade = Conversor.GetString(dts["Enderecoentidade"]),
                        ContribuenteEntidade = string.IsNullOrWhiteSpace(dts["ContribuenteEntidade"].ToString()) ? "CONSUMIDOR FINAL" : dts["ContribuenteEntidade"].ToString(),
                        ContribuenteEmpresa = Conversor.GetString(dts["ContribuenteEmpresa"]),
                        Documento = Conversor.GetString(dts["Financeiro"]),
                        dadostransferencia = CarregarContasBancarias(),
                        TriallSoft = Conversor.GetString(dts["Estado"]) == "ANULADO" ? Conversor.ImageFromBytes(Resources.ANULADO).ImagemParaByte() : null

                    };
                    Documeto.Add(dct);
                }
                // Adds one to the print counter of every document in the shift, with NULL becoming
                // 1. This runs after the rows were read, so the printed Via is the value as it
                // stood before this print.
                query = "update documentos set  Via= if(via is null,1, via + 1 )  where CodTurno=" + IdDocumento;
                Conexao.Update(query);
                Ordem = Documeto[0].Ndoc;
                Documeto[0].SMSSoft3 = "DOCUMENTO INTERNO. NÃO SERVE DE FACTURA. EMITIDO POR PROGRAMA VALIDADO " + CacheRentatix.Certificacao + " | © ObteTo";
                Documeto[0].SMSSoft2 = CacheRentatix.Processo;
                // Takes the province from the formatted company address. An address with no comma
                // makes IndexOf return -1, Substring throws, and the message box reports the
                // exception after the update has already run.
                Provincia = Documeto[0].EnderecoEmpresa.Substring(0, Documeto[0].EnderecoEmpresa.IndexOf(","));
                // In trial mode the demo image replaces TriallSoft on the first row only,
                // including an ANULADO image set above.
                Documeto[0].TriallSoft = CacheRentatix.TriallSoft ? Conversor.ImageFromBytes(Resources.DEMO_A4_copy).ImagemParaByte() : Documeto[0].TriallSoft;
                Via = Documeto[0].Via;

            }
            catch (Exception Ex)
            {
                // Errors are shown and whatever rows were already added are still returned.
                MessageBox.Show(Ex.Message);
            }


            return Documeto;
        }

        /// <summary>
        /// Aggregates the credit-type, stock-debiting lines of every closed document in a shift,
        /// one row per product and warehouse, with the best-selling first. Columns outside the
        /// group by come from one of the grouped rows.
        /// </summary>
        public List<Cacheproduto> LoadProdutotruno(string IdDocumento)
        {
            List<Cacheproduto> Produto = new List<Cacheproduto>();

            // The stock joins exist to reach CodProduto and CodArmazem for the grouping. A sale
            // line linked to several stock entries appears once per link before grouping.
            query = string.Format(@"
                            SELECT stocksaida.Descricao,stocksaida.Preco as Precounitario,stocksaida.qtdade as Quantiadade, 
                            Desconto,stocksaida.Qtdade as Quantiadade, (stocksaida.Preco + (stocksaida.Preco*stocksaida.Taxa/100)) as PrecoOriginal, 
                            stocksaida.MotivoIsencao as Motivo,stocksaida.Observacao as Obsvenda,stocksaida.Taxa as Imposto, 
                            stocksaida.Abreviatura as Unidade  FROM stocksaida  
                            inner join documentos on documentos.Codigo = stocksaida.CodDocumento 
                            join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo 
                            join stockentrada on stockentrada.Codigo = stocksaidaentrada.CodStockEntrada 
                            join stock on stock.Codigo = stockentrada.CodStock  
                            inner join armazem on armazem.Codigo= stock.CodArmazem 
                            inner join tipodocumento on documentos.CodTipoDocumento=tipodocumento.Codigo 
                            where documentos.CodTurno={0} 
                            and tipodocumento.Financeiro='CREDITO' 
                            and tipodocumento.stock='DEBITO' 
                            and documentos.CodEstado={1} 
                            group by stock.CodProduto,stock.CodArmazem 
                            order by sum(stocksaida.qtdade) DESC 
                                        ", IdDocumento, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO));

            DataTable Dados = Conexao.Select(query);
            // Same value and linha rules as LoadProduto, except that only an empty unit becomes
            // "UN". linhas is not reset here, so the numbers continue from the previous
            // LoadProduto or LoadServicos call, or stay equal to the requested index when no list
            // exists yet.
            Produto = (from DataRow dts in Dados.AsEnumerable()
                       select new Cacheproduto
                       {
                           Descricao = dts[0].ToString(),
                           precounitario = Convert.ToDouble(dts[1]).ToString("N2"),
                           quantidade = Convert.ToDouble(dts[2]).ToString(),
                           Desconto = Convert.ToDouble(dts[3]).ToString("N2"),
                           total = (Convert.ToDouble(dts[5]) * Convert.ToDouble(dts[2])).ToString("N2"),
                           Motivo = string.IsNullOrWhiteSpace(dts["Motivo"].ToString()) ? null : dts["Motivo"].ToString(),
                           Obsvenda = string.IsNullOrWhiteSpace(dts["Obsvenda"].ToString()) ? null : dts["Obsvenda"].ToString(),
                           Taxaimposto = Convert.ToDouble(dts["Imposto"]).ToString(),
                           Unidade = string.IsNullOrEmpty(dts["Unidade"].ToString()) ? "UN" : dts["Unidade"].ToString(),
                           linha = dts.Table.Rows.IndexOf(dts) == 0 ? string.IsNullOrWhiteSpace(dts["Motivo"].ToString()) ? addLinha(1, ref cont) : string.IsNullOrWhiteSpace(dts["Obsvenda"].ToString()) ? addLinha(2, ref cont) : addLinha(3, ref cont) : string.IsNullOrWhiteSpace(dts["Motivo"].ToString()) ? addLinha(dts.Table.Rows.IndexOf(dts) + 1, ref cont) : string.IsNullOrWhiteSpace(dts["Obsvenda"].ToString()) ? addLinha(dts.Table.Rows.IndexOf(dts) + 2, ref cont) : addLinha(dts.Table.Rows.IndexOf(dts) + 3, ref cont)
                       }).ToList();
            if (Produto.Count == 0)
            {
                Produto = new List<Cacheproduto>();
            }

            return Produto;
        }

        /// <summary>
        /// Loads the stock write-off lines of one document, with origin warehouse, cost, sale price
        /// and lot ("Sem lote" when none). The document total and its spelled-out form go on the
        /// first row.
        /// </summary>
        public List<Cacheprodutobaixa> LoadProdutobaixa(string IdDocumento)
        {
            List<Cacheprodutobaixa> Baixas = new List<Cacheprodutobaixa>();
            // The group by CodStockSaida collapses a line drawn from several stock entries into
            // one row; cost and lot then come from one of those entries.
            query = @"SELECT 
					stocksaida.Descricao,
					origem.Descricao as Origem,
					destino.Descricao as Destino,
					stockentrada.Custo,
					stocksaida.Qtdade,
					produtounidade.PrecoVenda,
					(produtounidade.PrecoVenda*stocksaida.Qtdade) as subtotal,
					if(entradalote.Descricao is null,'Sem lote',entradalote.Descricao) as lote
					FROM stocksaida
                    inner join produtounidade on produtounidade.Codigo = stocksaida.CodProdutoUnidade
                    join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
					inner join stockentrada on  stockentrada.Codigo= stocksaidaentrada.CodStockEntrada 
                    inner join stock on stock.Codigo = stockentrada.CodStock
					inner join armazem as origem on  origem.Codigo= stock.CodArmazem
					left join armazem as destino on  destino.Codigo= stock.CodArmazem
					left join entradalote on entradalote.CodEntrada= stocksaidaentrada.CodStockEntrada 
					where stocksaida.CodDocumento=" + IdDocumento + " group by stocksaidaentrada.CodStockSaida ";
            DataTable Dados = Conexao.Select(query);

            // DataTable.Compute returns DBNull when no row passes the filter. Its ToString is
            // empty, which maps the total to 0. Subtotals 120 and 80 give 200.
            double Total = Convert.ToDouble(string.IsNullOrWhiteSpace(Dados.Compute("sum(subtotal)", "subtotal>0").ToString()) ? 0 : Dados.Compute("sum(subtotal)", "subtotal>0"));
            Baixas = (from DataRow dts in Dados.AsEnumerable()
                      select new Cacheprodutobaixa
                      {
                          Descricao = dts[0].ToString(),
                          Origem = dts[1].ToString(),
                          Destino = string.IsNullOrWhiteSpace(dts[2].ToString()) ? null : dts[2].ToString(),
                          Custo = Convert.ToDouble(dts[3]).ToString("N2"),
                          Qtidade = Convert.ToDouble(dts[4]).ToString("N2"),
                          PrecoVenda = Convert.ToDouble(dts[5]).ToString("N2"),
                          subtotal = Convert.ToDouble(dts[6]).ToString("N2"),
                          lote = dts[7].ToString(),
                          serie = null,
                          Unidade = null,
                      }).ToList();
            // Writes the grand total and Conversor.Extenso's text of it onto the first row; the
            // report reads these from that row.
            Baixas[0].TotalGeral = Total.ToString("N2");
            Baixas[0].TotalGeralExtenso = Conversor.Extenso(Convert.ToDecimal(Total));

            return Baixas;
        }

        /// <summary>
        /// Same output as LoadProdutobaixa, but for warehouse transfers. The destination warehouse
        /// comes from the transfer row, and the lot from the entry the transfer drew on.
        /// </summary>
        public List<Cacheprodutobaixa> LoadProdutobaixa2(string IdDocumento)
        {
            List<Cacheprodutobaixa> Baixas = new List<Cacheprodutobaixa>();
            query = @"
                    SELECT 
					transferenciaprodutoarmazem.Descricao,
					origem.Descricao as Origem,
					destino.Descricao as Destino,
					stockentrada.Custo,
					transferenciaprodutoarmazem.Qtdade,
					produtounidade.PrecoVenda,
					(produtounidade.PrecoVenda*transferenciaprodutoarmazem.Qtdade) as subtotal,
					if(entradalote.Descricao is null,'Sem lote',entradalote.Descricao) as lote
					FROM transferenciaprodutoarmazem
                    inner join produtounidade on produtounidade.Codigo = transferenciaprodutoarmazem.CodProdutoUnidade
					inner join stockentrada on  stockentrada.Codigo= transferenciaprodutoarmazem.CodEntrada
                    inner join stock on stock.Codigo = stockentrada.CodStock
					left join armazem as origem on  origem.Codigo= stock.CodArmazem
					left join armazem as destino on  destino.Codigo= transferenciaprodutoarmazem.CodArmazemDestino
					left join entradalote on entradalote.CodEntrada= transferenciaprodutoarmazem.CodEntrada
					where transferenciaprodutoarmazem.CodDocumento=" + IdDocumento;

            DataTable Dados = Conexao.Select(query);
            // Sums only positive subtotals; no positive row gives DBNull and then 0.
            double Total = Convert.ToDouble(string.IsNullOrWhiteSpace(Dados.Compute("sum(subtotal)", "subtotal>0").ToString()) ? 0 : Dados.Compute("sum(subtotal)", "subtotal>0"));


            Baixas = (from DataRow dts in Dados.AsEnumerable()
                      select new Cacheprodutobaixa
                      {
                          Descricao = dts[0].ToString(),
                          Origem = dts[1].ToString(),
                          Destino = string.IsNullOrWhiteSpace(dts[2].ToString()) ? null : dts[2].ToString(),
                          Custo = Convert.ToDouble(dts[3]).ToString("N2"),
                          Qtidade = Convert.ToDouble(dts[4]).ToString("N2"),
                          PrecoVenda = Convert.ToDouble(dts[5]).ToString("N2"),
                          subtotal = Convert.ToDouble(dts[6]).ToString("N2"),
                          lote = dts[7].ToString(),
                          serie = null,
                          Unidade = null,
                      }).ToList();
            Baixas[0].TotalGeral = Total.ToString("N2");
            Baixas[0].TotalGeralExtenso = Conversor.Extenso(Convert.ToDecimal(Total));
            return Baixas;

        }

        /// <summary>
        /// Lists the overdue, unpaid documents of type code 1 for one entity, issued between the
        /// two dates. The bounds are converted by Conversor.GetDataTimeMysqlStartAnd, with true for
        /// the start and false for the end.
        /// </summary>
        public List<Cacheavisovencimento> LoadAvisovendimento(DateTime inicio, DateTime fim, string CodEntidade)
        {
            List<Cacheavisovencimento> Avisovencimento = new List<Cacheavisovencimento>();

            // Overdue means the due date is not after the database's current time and PorPagar is
            // not zero.
            query = @"
                       SELECT  concat(tipodocumento.Descricao,' N.º ',documentos.NumDocumento) as documentos, documentos.Data as DataFecho,DataVencimento,Total,PorPagar FROM documentos
                       join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
                       where  now() >=DataVencimento AND PorPagar!=0.00
                       and documentos.CodTipoDocumento=1
                       and documentos.CodEntidade= " + CodEntidade + @"
                       and documentos.Data between '" + Conversor.GetDataTimeMysqlStartAnd(inicio, true) + "' and '" + Conversor.GetDataTimeMysqlStartAnd(fim, false) + @"' 
                    ";

            DataTable Dados = Conexao.Select(query);
            // No overdue document returns the empty list before the totals are computed.
            if (Dados.Rows.Count == 0)
            {
                return Avisovencimento;
            }
            // Both totals add only positive values, so a negative pending amount does not reduce
            // ValorpendenteAll.
            double Total = Convert.ToDouble(string.IsNullOrWhiteSpace(Dados.Compute("sum(Total)", "Total>0").ToString()) ? 0 : Dados.Compute("sum(Total)", "Total>0"));
            double Pendente = Convert.ToDouble(string.IsNullOrWhiteSpace(Dados.Compute("sum(PorPagar)", "PorPagar>0").ToString()) ? 0 : Dados.Compute("sum(PorPagar)", "PorPagar>0"));
            // Atraso subtracts dates at midnight, so it is always whole days: a document due ten
            // days ago shows "10 dias", and one due today shows "0s".
            Avisovencimento = (from DataRow dts in Dados.AsEnumerable()
                               select new Cacheavisovencimento
                               {
                                   Documento = dts[0].ToString(),
                                   Dataemissao = Convert.ToDateTime(dts[1]).ToString("dd-MM-yyyy"),
                                   Datavencimento = Convert.ToDateTime(dts[2]).ToString("dd-MM-yyyy"),
                                   Valororigem = Convert.ToDouble(dts[3]).ToString("N2"),
                                   Valorpendente =Convert.ToDouble(dts[4]).ToString("N2"),
                                   Atraso=TempoAberto(DateTime.Now.Date- Convert.ToDateTime(dts["DataVencimento"]).Date).ToLower()
                               }).ToList();
            // The totals for all rows sit on the first row only.
            Avisovencimento[0].ValororigemAll = Total.ToString("N2");
            Avisovencimento[0].ValorpendenteAll = Pendente.ToString("N2");
            // The pending total passes through its default string form into decimal.Parse before
            // it is spelled out, and the words are upper-cased.
            Avisovencimento[0].ValorpendenteAllextenso = Conversor.Extenso((decimal.Parse(Pendente.ToString()))).ToUpper();

            return Avisovencimento;
        }

        /// <summary>
        /// Loads the stock entry lines of one document, with unit, warehouse, cost, sale price and
        /// lot. Errors are caught and shown with the full exception text, and the list, empty or
        /// complete, is returned.
        /// </summary>
        public List<Cacheprodutoentrada> LoadProdutoEntrada(string IdDocumento)
        {
            List<Cacheprodutoentrada> Dadosprodutoentrada = new List<Cacheprodutoentrada>();

            try
            {
             // The description falls back to the product's when the entry row has none. The left
             // join on entradalote keeps entries that have no lot.
             query = @"
                SELECT 
                if(stockentrada.Descricao is null,produtos.Descricao,stockentrada.Descricao )  as  Descricao,
                unidades.Unidade,
                armazem.Descricao as armazem,
                stockentrada.Qtdade,
                stockentrada.Custo,
                produtounidade.PrecoVenda, 
                (produtounidade.PrecoVenda * stockentrada.Qtdade) as Subtotal,
                if(entradalote.Descricao is null,'Sem lote',entradalote.Descricao) as lote
                    FROM stockentrada
                    join produtounidade on produtounidade.Codigo = stockentrada.CodProdutoUnidade
                inner join produtos on produtos.Codigo=produtounidade.CodProduto
                join stock on stock.Codigo = stockentrada.CodStock
                inner join unidades on unidades.Codigo=produtounidade.CodUnidade
                inner join armazem on  armazem.Codigo=stock.CodArmazem
                left join entradalote on entradalote.CodEntrada=stockentrada.Codigo
                where stockentrada.CodDocumento=" + IdDocumento + @"
                    ";

                DataTable Dados = Conexao.Select(query);
                // Returns early so the first-row totals below are never written to an empty list.
                if(Dados.Rows.Count == 0)
                {
                    return Dadosprodutoentrada;
                }

                // Each total adds only values above zero, and Compute's DBNull for "none" maps to
                // 0. Custo is a plain sum of the unit cost column, not cost times quantity.
                double Total = Convert.ToDouble(string.IsNullOrWhiteSpace(Dados.Compute("sum(subtotal)", "subtotal>0.00").ToString()) ? 0 : Dados.Compute("sum(subtotal)", "subtotal>0.00"));
                double Custo = Convert.ToDouble(string.IsNullOrWhiteSpace(Dados.Compute("sum(Custo)", "Custo>0.00").ToString()) ? 0 : Dados.Compute("sum(Custo)", "Custo>0.00"));
                double Quantidade = Convert.ToDouble(string.IsNullOrWhiteSpace(Dados.Compute("sum(Qtdade)", "Qtdade>0.00").ToString()) ? 0 : Dados.Compute("sum(Qtdade)", "Qtdade>0.00"));
                // A sale price of 0 prints "Variado" and makes the subtotal "Indeterm.", even
                // though column 6 holds 0 × quantity.
                Dadosprodutoentrada = (from DataRow dts in Dados.AsEnumerable()
                                       select new Cacheprodutoentrada
                                       {
                                           Descricao = dts[0].ToString(),
                                           Unidade = dts[1].ToString(),
                                           armazem = dts[2].ToString(),
                                           QtdEntrada = Convert.ToDouble(dts[3]).ToString("N2"),
                                           Custo = Convert.ToDouble(dts[4]).ToString("N2"),
                                           PrecoVenda = Convert.ToDouble(dts[5]) == 0 ? "Variado" : Convert.ToDouble(dts[5]).ToString("N2"),
                                           subtotal = Convert.ToDouble(dts[5]) == 0 ? "Indeterm." : Convert.ToDouble(dts[6]).ToString("N2"),
                                           lote = dts["lote"].ToString()
                                       }).ToList();
                // Total sale value, total cost, total quantity and the spelled-out total all go on
                // the first row.
                Dadosprodutoentrada[0].TotalGeral = Total.ToString("N2");
                Dadosprodutoentrada[0].TotalCusto = Custo.ToString("N2");
                Dadosprodutoentrada[0].TotalQuantidade = Quantidade.ToString("N2");
                Dadosprodutoentrada[0].TotalGeralExtenso = Conversor.Extenso(Convert.ToDecimal(Total));
            }
            catch (Exception Ex)
            {

                MessageBox.Show("Erro ao imprimir "+ Ex);
            }

            return Dadosprodutoentrada;

        }

        /// <summary>
        /// Loads the payments of one payment note, together with the purpose of the outgoing
        /// document. Each row repeats its own amount in words.
        /// </summary>
        public List<CacheNotapagamento> LoadNotapagamento(string IdDocumento)
        {
            List<CacheNotapagamento> Notapagamento = new List<CacheNotapagamento>();

            query = @"
                        SELECT pagamentos.Descricao as Descricaopagamento,finalidadepagamento.Descricao as finalidade,pagamentos.Data as Datapagamento,pagamentos.Valor FROM pagamentos
                        inner join DocumentoSaida on pagamentos.CodDocumento=DocumentoSaida.CodDocumento
                        join finalidadepagamento on finalidadepagamento.Codigo = DocumentoSaida.CodMotivo
                        where pagamentos.CodDocumento=" + IdDocumento + @";
                    ";
            DataTable Dados = Conexao.Select(query);

            // Aos joins the upper-cased Provincia to the payment date, for example "X aos
            // 05/03/2021". It depends on a header loader having set Provincia on this instance,
            // otherwise only " aos date" remains.
            Notapagamento = (from DataRow dts in Dados.AsEnumerable()
                             select new CacheNotapagamento
                             {
                                 Descricaopagamento = dts[0].ToString(),
                                 Finalidade = dts[1].ToString(),
                                 Datapagamento = Convert.ToDateTime(dts[2]).ToString("dd-MM-yyyy HH:mm:ss"),
                                 ValorPago = Convert.ToDouble(dts[3]).ToString("N2"),
                                 ValorPagoextenso = Conversor.Extenso(Convert.ToDecimal(dts[3])),
                                 Aos = Conversor.MaiString(Provincia) + " aos " + Convert.ToDateTime(dts[2]).ToString("dd/MM/yyyy"),

                             }).ToList();

            return Notapagamento;
        }

        /// <summary>
        /// Builds the account statement of one entity from DocumentCustom.Extrato2, read by
        /// position: date, document, debit, credit.
        /// </summary>
        public List<Cachecontacorrente> LoadContacorrente(string CodEntidade, DateTime Inicio, DateTime fim)
        {
            List<Cachecontacorrente> Contacorrente = new List<Cachecontacorrente>();
            DataTable Dados = DocumentCustom.Extrato2(CodEntidade, Inicio, fim);
            // An entity with no movements returns the empty list before the first-row totals.
            if (Dados.Rows.Count == 0)
            {
                return Contacorrente;
            }

            // Totals add only strictly positive credits and debits.
            double TotalCredito = Conversor.GetDouble(Dados.Compute("sum(CREDITO)", "CREDITO>0.00"));
            double TotalDebito = Conversor.GetDouble(Dados.Compute("sum(DEBITO)", "DEBITO>0.00"));
            // Saldo is total credit minus total debit: 500 credit and 650 debit give "-150.00".
            double Saldo = TotalCredito - TotalDebito;
            // Each row's Saldo is that row's credit minus its debit, not a running balance: a row
            // with 0 credit and 200 debit shows "-200.00".
            Contacorrente = (from DataRow dts in Dados.AsEnumerable()
                             select new Cachecontacorrente
                             {
                                 Data = Convert.ToDateTime(dts[0]).ToString("dd-MM-yyyy"),
                                 Documento = dts[1].ToString(),
                                 Debito = Convert.ToDouble(dts[2]).ToString("N2"),
                                 Credito = Convert.ToDouble(dts[3]).ToString("N2"),
                                 Saldo = (Convert.ToDouble(dts[3]) - Convert.ToDouble(dts[2])).ToString("N2")
                             }).ToList();
            Contacorrente[0].Debitoall = TotalDebito.ToString("N2");
            Contacorrente[0].Creditoall = TotalCredito.ToString("N2");
            Contacorrente[0].SaldoCliente = Saldo.ToString("N2");
            // The filter label is built from the requested bounds, not from the dates found, for
            // example "(De 01-01-2021 a 31-01-2021)".
            Contacorrente[0].datafiltro = "(De " + Inicio.ToString("dd-MM-yyyy") + " a " + fim.ToString("dd-MM-yyyy") + ")";
            return Contacorrente;
        }

        /// <summary>
        /// Turns one value transfer into two statement rows: the credit side with ContaCredito and
        /// its amount, then the debit side with ContaDebito and its amount.
        /// </summary>
        public List<CacheTransferencia> LoadTransferencia(string IdDocumento)
        {
            List<CacheTransferencia> TransferenciaValor = new List<CacheTransferencia>();
            query = @"
    SELECT pagamentoCredito.Data as Datapagamento, ContaCredito,ContaDebito,pagamentoCredito.Valor as Credito,pagamentoDebito.Valor as Debito,pagamentoCredito.Descricao,pagamentoDebito.Descricao FROM transferenciavalor
inner join pagamentos as pagamentoCredito on pagamentoCredito.Codigo=transferenciavalor.CodpagamentoCredito
inner join pagamentos as pagamentoDebito on pagamentoDebito.Codigo=transferenciavalor.CodpagamentoDebito
where transferenciavalor.CodDocumento=" + IdDocumento + @"
                    ";
            // Only the first result row is read, and the document must have a transfer row,
            // because Rows[0] throws when the result is empty.
            DataTable Dados = Conexao.Select(query);
            // Row 0 puts the credit amount against a zero debit; row 1 does the reverse with the
            // debit payment's description. Both rows take the date of the credit payment.
            for (int i = 0; i < 2; i++)
            {
                CacheTransferencia dggh = new CacheTransferencia
                {
                    Data = Convert.ToDateTime(Dados.Rows[0][0]).ToString("dd-MM-yyyy"),
                    ContaCordenada = i == 0 ? Dados.Rows[0][1].ToString() : Dados.Rows[0][2].ToString(),
                    Credito = i == 0 ? Convert.ToDouble(Dados.Rows[0][3]).ToString("N2") : Convert.ToDouble(0).ToString("N2"),
                    Debito = i == 0 ? Convert.ToDouble(0).ToString("N2") : Convert.ToDouble(Dados.Rows[0][4]).ToString("N2"),
                    Descricao = i == 0 ? Dados.Rows[0][5].ToString() : Dados.Rows[0][6].ToString()
                };
                TransferenciaValor.Add(dggh);
                if (i == 1)
                    break;
            }
            return TransferenciaValor;
        }
        /// <summary>
        /// Builds shelf-label data for every product that has stock in one warehouse, sorted by
        /// name. Width and Height size the barcode images.
        /// </summary>
        public List<CacheprodutoEtiqueta> LoadprodutoEtiqueta(int Width, int Height, bool Estoque, bool Produto, string IdArmazem)
        {
            List<CacheprodutoEtiqueta> Produtoetiqueta = new List<CacheprodutoEtiqueta>();

            // Produto true selects Servico = 0 and false selects Servico = 1. The group by keeps
            // one row per product and sale price, so a product sold at two prices yields two
            // labels.
            query = String.Format(@" SELECT produtos.Descricao,produtos.barra as CodBarra,produtounidade.PrecoVenda,impostotaxa.Taxa as Percentagem  FROM produtos
 inner join produtounidade on produtounidade.CodProduto = produtos.Codigo
 inner join impostotaxa on impostotaxa.Codigo = produtos.CodTaxa
 inner join stock on stock.CodProduto = produtos.Codigo
 inner join armazem on armazem.Codigo = stock.CodArmazem
 where produtos.Servico = {0} 
  and stock.CodArmazem={1} 
 group by produtos.Codigo,produtounidade.PrecoVenda ORDER BY produtos.Descricao ASC ;", (Produto ? 0 : 1), IdArmazem);



            DataTable Dados = Conexao.Select(query);


            // With no stored barcode the image encodes the description instead and CodBar stays
            // null. Imposto reads like "IVA: 14%".
            Produtoetiqueta = (from DataRow dts in Dados.AsEnumerable()
                               select new CacheprodutoEtiqueta
                               {
                                   Descricao = dts[0].ToString(),
                                   Barcod = string.IsNullOrWhiteSpace(dts[1].ToString()) ? ConversorImagens.buscarBarcod(dts[0].ToString(), Width, Height) : ConversorImagens.buscarBarcod(dts[1].ToString(), Width, Height),
                                   Preco = Convert.ToDouble(dts[2]).ToString("N2"),
                                   Imposto = "IVA: " + Convert.ToDouble(dts[3]).ToString() + "%",
                                   CodBar=string.IsNullOrWhiteSpace(dts[1].ToString()) ? null : dts[1].ToString()


                               }).ToList();

            return Produtoetiqueta;
        }
        /// <summary>
        /// Loads the invoices settled by one receipt, one row per invoice. TotalExtenso spells out
        /// the receipt document's total, so it repeats on every row.
        /// </summary>
        public List<Cacherecibo> LoadRecibo(string IdRecibo)
        {
            List<Cacherecibo> Recibo = new List<Cacherecibo>();

            // totalliquidado is recovered plus received for that invoice, and Porliquidar is the
            // invoice's current PorPagar.
            query = @"
            SELECT 
            recibo.Retido,
             recibo.recuperado, 
             recibo.recebido, 
             fact.NumDocumento as FACNUN,
             documentos.NumDocumento as Ndoc,
             fact.total,
             recibo.desconto, 
             recibo.Imposto,
             recibo.NotaCredito,
             (fact.PorPagar) as Porliquidar,
              ( recibo.recuperado+recibo.recebido)  as totalliquidado,
             documentos.Total
             FROM recibo
            inner join  documentos on  recibo.CodRecibo=documentos.Codigo 
            inner join  documentos as fact on  fact.Codigo=recibo.CodFactura
            where recibo.CodRecibo= " + IdRecibo;

            DataTable Dados = Conexao.Select(query);

            Recibo = (from DataRow dts in Dados.AsEnumerable()
                      select new Cacherecibo
                      {
                          Retido = Convert.ToDouble(dts[0]).ToString("N2"),
                          recuperado = Convert.ToDouble(dts[1]).ToString("N2"),
                          recebido = Convert.ToDouble(dts[2]).ToString("N2"),
                          Ordemfactura = dts[3].ToString(),
                          OrdemRecibo = dts[4].ToString(),
                          TotalFactura = Convert.ToDouble(dts[5]).ToString("N2"),
                          desconto = Convert.ToDouble(dts[6]).ToString("N2"),
                          Imposto = Convert.ToDouble(dts[7]).ToString("N2"),
                          NotaCredito = Convert.ToDouble(dts[8]).ToString("N2"),
                          Porliquidar = Convert.ToDouble(dts[9]).ToString("N2"),
                          totalliquidado = Convert.ToDouble(dts[10]).ToString("N2"),
                          TotalExtenso = Conversor.Extenso(Convert.ToDecimal(dts[11]))
                      }).ToList();

            return Recibo;
        }

        /// <summary>
        /// Same output shape as LoadRecibo but read from PagamentoFornecedor, with the Entregue
        /// amount mapped to recebido and to totalliquidado.
        /// </summary>
        public List<Cacherecibo> LoadReciboFornecedor(string IdRecibo)
        {
            List<Cacherecibo> Recibo = new List<Cacherecibo>();

            query = @"
            SELECT 
            PagamentoFornecedor.Retido,
             PagamentoFornecedor.recuperado, 
             PagamentoFornecedor.Entregue recebido, 
             fact.NumDocumento as FACNUN,
             documentos.NumDocumento as Ndoc,
             fact.total,
             PagamentoFornecedor.desconto, 
             PagamentoFornecedor.Imposto,
             PagamentoFornecedor.NotaCredito,
             (fact.PorPagar) as Porliquidar,
              ( PagamentoFornecedor.recuperado+PagamentoFornecedor.Entregue)  as totalliquidado,
             documentos.Total
             FROM PagamentoFornecedor
            inner join  documentos on  PagamentoFornecedor.CodRecibo=documentos.Codigo 
            inner join  documentos as fact on  fact.Codigo=PagamentoFornecedor.CodFactura
            where PagamentoFornecedor.CodRecibo= " + IdRecibo;

            DataTable Dados = Conexao.Select(query);

            Recibo = (from DataRow dts in Dados.AsEnumerable()
                      select new Cacherecibo
                      {
                          Retido = Convert.ToDouble(dts[0]).ToString("N2"),
                          recuperado = Convert.ToDouble(dts[1]).ToString("N2"),
                          recebido = Convert.ToDouble(dts[2]).ToString("N2"),
                          Ordemfactura = dts[3].ToString(),
                          OrdemRecibo = dts[4].ToString(),
                          TotalFactura = Convert.ToDouble(dts[5]).ToString("N2"),
                          desconto = Convert.ToDouble(dts[6]).ToString("N2"),
                          Imposto = Convert.ToDouble(dts[7]).ToString("N2"),
                          NotaCredito = Convert.ToDouble(dts[8]).ToString("N2"),
                          Porliquidar = Convert.ToDouble(dts[9]).ToString("N2"),
                          totalliquidado = Convert.ToDouble(dts[10]).ToString("N2"),
                          TotalExtenso = Conversor.Extenso(Convert.ToDecimal(dts[11]))
                      }).ToList();

            return Recibo;
        }

        /// <summary>
        /// Loads the payments of one document, with the change-giving row first because of the
        /// order by Troco descending. The totals go onto that row.
        /// </summary>
        public List<Cachepagamento> LoadPagamento(string IdDocumento)
        {
            List<Cachepagamento> Pagamento = new List<Cachepagamento>();

            query = @"SELECT pagamentos.Descricao as Descricaopagamento,Valor,Recebido as ValorPago,Taxa as ValorIva, Troco FROM pagamentos
                       where CodDocumento=" + IdDocumento + @"
                       order by Troco desc;
                       ";

            DataTable Dados = Conexao.Select(query);
            Pagamento = (from DataRow dts in Dados.AsEnumerable()
                         select new Cachepagamento
                         {
                             Descricaopagamento = dts[0].ToString(),
                             ValorPago = Convert.ToDouble(dts[2]).ToString("N2"),
                             Troco = Convert.ToDouble(dts[4]).ToString("N2"),
                             ValorPagoSoma = Convert.ToDouble(dts[2]).ToString("N2"),
                         }).ToList();


            // With several payments, the first row's Troco and ValorPagoSoma become sums of the
            // rounded per-row values: payments 100.00 and 50.00 with change 0.00 and 10.00 give a
            // sum of 150.00 and change of 10.00.
            if (Pagamento.Count > 1)
            {
                double Troco = 0;
                double ValorPago = 0;
                for (int i = 0; i < Pagamento.Count; i++)
                {
                    Troco += Convert.ToDouble(Pagamento[i].Troco);
                    ValorPago += Convert.ToDouble(Pagamento[i].ValorPago);
                }
                Pagamento[0].Troco = Troco.ToString("N2");
                Pagamento[0].ValorPagoSoma = ValorPago.ToString("N2");

            }

            return Pagamento;
        }

        /// <summary>
        /// Loads the payments made against one receipt, with the payment method description as
        /// Referencia.
        /// </summary>
        public List<Cachepagamentorecibo> LoadPagamentoRecibo(string IdRecibo)
        {
            List<Cachepagamentorecibo> Pagamento = new List<Cachepagamentorecibo>();

            query = @"SELECT formapagamento.Descricao,pagamentos.Descricao as Descricaopagamento, Data as Datapagamento,pagamentos.Recebido as ValorPago, pagamentos.Valor FROM pagamentos
                       join formapagamento on formapagamento.Codigo = pagamentos.CodFormaPagamento
                        where pagamentos.CodDocumento=" + IdRecibo + @"
                       ";

            DataTable Dados = Conexao.Select(query);
            // For each row, ValorPagoSoma starts as the payment's Valor, not its received amount.
            // A single payment therefore keeps Valor there.
            Pagamento = (from DataRow dts in Dados.AsEnumerable()
                         select new Cachepagamentorecibo
                         {
                             Referencia = dts[0].ToString(),
                             Descricaopagamento = dts[1].ToString(),
                             Data = Convert.ToDateTime(dts[2]).ToString("dd-MM-yyyy"),
                             ValorPago = Convert.ToDouble(dts[3]).ToString("N2"),
                             ValorPagoSoma = Convert.ToDouble(dts[4]).ToString("N2"),
                         }).ToList();


            // With several payments, the first row's ValorPagoSoma becomes the sum of the received
            // amounts instead.
            if (Pagamento.Count > 1)
            {

                double ValorPago = 0;
                for (int i = 0; i < Pagamento.Count; i++)
                {

                    ValorPago += Convert.ToDouble(Pagamento[i].ValorPago);
                }

                Pagamento[0].ValorPagoSoma = ValorPago.ToString("N2");

            }

            return Pagamento;
        }

        /// <summary>
        /// Loads the payments of one supplier document. The Descricao column is selected twice, so
        /// Descricaopagamento and Descricao carry the same text.
        /// </summary>
        public List<Cachepagamentofornecedor> LoadPagamentoFornecedor(string IdDocumento)
        {
            List<Cachepagamentofornecedor> Pagamento = new List<Cachepagamentofornecedor>();

            query = @"SELECT Data as Datapagamento, Descricao as Descricaopagamento,pagamentos.Descricao,Valor FROM pagamentos
                      where pagamentos.CodDocumento=" + IdDocumento + @"
                       ";

            DataTable Dados = Conexao.Select(query);
            // A blank Valor leaves both Valor and Tempagamento null. Otherwise Tempagamento holds
            // the "##" marker for the report.
            Pagamento = (from DataRow dts in Dados.AsEnumerable()
                         select new Cachepagamentofornecedor
                         {
                             Datapagamento = Convert.ToDateTime(dts[0]).ToString("dd-MM-yyyy"),
                             Descricaopagamento = dts[1].ToString(),
                             Descricao = dts[2].ToString(),
                             Valor = string.IsNullOrWhiteSpace(dts[3].ToString()) ? null : Convert.ToDouble(dts[3]).ToString("N2"),
                             Tempagamento = string.IsNullOrWhiteSpace(dts[3].ToString()) ? null : "##"
                         }).ToList();


            return Pagamento;
        }

        /// <summary>
        /// Computes the financial summary of one document from its sale lines: the net sum,
        /// discount, taxes, retention, the total, its words, and a counter-value in the secondary
        /// currency.
        /// </summary>
        public List<CacheTotalizador> LoadTotalizador(string IdDocumento)
        {
            List<CacheTotalizador> Totalizador = new List<CacheTotalizador>();

            // Example line: Preco 100, Qtdade 2, Taxa 14, Desconto 10, TaxaFormacao 0, Multa 0,
            // Retencao 6.5. Net is 200. Discount is 114 × (10 × 2 / 100) = 22.80, taken from the
            // tax-inclusive price. Tax is 28. TOTAL is 200 − 22.80 + 28 = 205.20. RETENCAO is (200
            // − 20) × 6.5 / 100 = 11.70.
            query = String.Format(@"
                    SELECT  
                        SUM(Preco * stocksaida.Qtdade) - 
                        SUM((Preco + (Preco * Taxa / 100)) * (Desconto * Qtdade / 100)) + SUM((Preco * stocksaida.Qtdade) * TaxaFormacao / 100) + 
                        SUM((Preco * stocksaida.Qtdade) * Taxa / 100) + SUM(Multa) AS TOTAL, 
    
                        SUM(Preco * stocksaida.Qtdade) AS TOTALLIQUIDO, 
    
                        SUM((Preco + (Preco * Taxa / 100)) * (Desconto * Qtdade / 100)) AS DESCONTO,
    
                        (SUM((Preco * stocksaida.Qtdade) * Taxa / 100) + SUM((Preco * stocksaida.Qtdade) * TaxaFormacao / 100)) AS IMPOSTO,
    
                        SUM(
                            (
                                (Preco * stocksaida.Qtdade)
                                -
                                ((Preco * stocksaida.Qtdade) * Desconto / 100)
                            )
                            * stocksaida.Retencao / 100
                        ) AS RETENCAO, 
    
                        Desconto  

                    FROM stocksaida
                    INNER JOIN documentos ON stocksaida.CodDocumento = documentos.Codigo 
                    WHERE documentos.Codigo = " + IdDocumento + @"  
                 ");
            // Runs before any CacheFinanca value is read in this method, and every Totalizador
            // call repeats it.
            CacheFinanc.LoadCache(Empresa.Codigo);
            // The exchange rate is fetched on every call, even when Secundaria is 1 or less and
            // the counter-value ends up as 0.
            CambioRentatix cambioRentatix = new CambioRentatix(CambioRentatix.GetCodigoCambioMoeda(CacheFinanca.Secundaria)).Get(2);

            DataTable Dados = Conexao.Select(query);
            Totalizador = (from DataRow dts in Dados.AsEnumerable()
                           select new CacheTotalizador
                           {
                               // When Retencaoinfo is off, the retention is deducted from the
                               // printed total and its words: 205.20 − 11.70 gives 193.50.
                               // CONTRAVALOR converts that same figure as total × ValorPretendido
                               // / ValorOrigem.
                               TOTAL = CacheFinanca.Retencaoinfo ? Convert.ToDouble(dts[0]).ToString("N2") : (Convert.ToDouble(dts[0]) - Convert.ToDouble(dts[4])).ToString("N2"),
                               TOTALLIQUIDO = Convert.ToDouble(dts[1]).ToString("N2"),
                               DESCONTO = Convert.ToDouble(dts[2]).ToString("N2"),
                               IMPOSTO = Convert.ToDouble(dts[3]).ToString("N2"),
                               RETENCAO = Convert.ToDouble(dts[4]).ToString("N2"),
                               TOTALEXTENSO = Conversor.Extenso(CacheFinanca.Retencaoinfo ? Convert.ToDouble(dts[0]) : Convert.ToDouble(dts[0]) - Convert.ToDouble(dts[4])),
                               CONTRAVALOR = CacheFinanca.Secundaria <= 1 ? 0.ToString("N2") : (Convert.ToDouble(CacheFinanca.Retencaoinfo ? Convert.ToDouble(dts[0]) : Convert.ToDouble(dts[0]) - Convert.ToDouble(dts[4])) *  cambioRentatix.ValorPretendido / cambioRentatix.ValorOrigem).ToString("N2"),
                           }).ToList();
            return Totalizador;
        }
        /// <summary>
        /// Loads the origin documents and reasons recorded for one credit note. origem is HTML text
        /// with the origin document number in bold grey.
        /// </summary>
        public List<Cachenota> LoadNotacredito(string IdDocumento)
        {
            List<Cachenota> Notacredito = new List<Cachenota>();

            query = @"
            SELECT concat('Documento de origem: ','<b><font color=''#555555''>',Numdocumento,'</font></b>') as origem, DocumentoNotaCredito.Descricao as Tipo, DocumentoNotaCredito.Nota as Motivo FROM DocumentoNotaCredito
            inner join documentos on  documentos.Codigo = DocumentoNotaCredito.CodDocumento
            where CodNotacredito=" + IdDocumento + @"
                 ";
            DataTable Dados = Conexao.Select(query);
            Notacredito = (from DataRow dts in Dados.AsEnumerable()
                           select new Cachenota
                           {
                               origem=dts["origem"].ToString(),
                               Tipo = dts["Tipo"].ToString(),
                               Motivo = dts["Motivo"].ToString(),
                           }).ToList();
            return Notacredito;
        }

        /// <summary>
        /// Builds the kitchen or bar ticket for one order line, with its table. The operator comes
        /// from UtilizadorNome and the time is the moment of printing, not a stored time.
        /// </summary>
        public List<Cachepedido> LoadPedido(string Idmovvenda)
        {
            List<Cachepedido> Notacredito = new List<Cachepedido>();

            query = @"
             SELECT movvendas.Descricao,movvendas.Quantiadade,movvendas.Obsvenda,rest_mesas.Descricao as mesa FROM movvendas
             inner join rest_mesas on rest_mesas.Idmesas=movvendas.IdMesa
             where movvendas.Idmovvendas=" + Idmovvenda + @"
                 ";
            DataTable Dados = Conexao.Select(query);
            // The quantity is parsed with the current culture and printed without fixed decimals,
            // so 2.0 prints as "2". NumeroPedido echoes the id that was passed in.
            Notacredito = (from DataRow dts in Dados.AsEnumerable()
                           select new Cachepedido
                           {
                               descricao = dts[0].ToString(),
                               quantidade = double.Parse((dts[1]).ToString()).ToString(),
                               obspedido = dts[2].ToString(),
                               Mesa = dts[3].ToString(),
                               Operador = UtilizadorNome,
                               Data = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"),
                               NumeroPedido = Idmovvenda
                           }).ToList();
            return Notacredito;
        }

        /// <summary>
        /// Loads the transport details of one delivery note. DataEntrega must hold a date, because
        /// a NULL value makes Convert.ToDateTime of an empty string throw.
        /// </summary>
        public List<CacheGuiaremessa> LoadGuiaremessa(string IdDocumento)
        {
            List<CacheGuiaremessa> Guiaremessa = new List<CacheGuiaremessa>();

            query = @"
            SELECT LocalOrigem,LocalEntrega,Viatura,Matricula,DataEntrega FROM guiaremessa where CodDocumento=" + IdDocumento + @"
                 ";
            DataTable Dados = Conexao.Select(query);
            Guiaremessa = (from DataRow dts in Dados.AsEnumerable()
                           select new CacheGuiaremessa
                           {
                               LocalOrigem = dts[0].ToString(),
                               LocalEntrega = dts[1].ToString(),
                               Viatura = dts[2].ToString(),
                               Matricula = dts[3].ToString(),
                               DataEntrega = Convert.ToDateTime(dts[4].ToString()).ToString("dd-MM-yyyy")
                           }).ToList();
            return Guiaremessa;
        }

        /// <summary>
        /// Builds the VAT summary of one document, one row per tax rate. It then joins the rows
        /// into newline-separated columns on the first element, so the report can print them as a
        /// single block.
        /// </summary>
        public List<CacheResumoiva> LoadResumoiva(string IdDocumento)
        {
            List<CacheResumoiva> Resumoiva = new List<CacheResumoiva>();
            try
            {


                // Tax and incidence are computed on the discounted price. Preco 100, Desconto 10,
                // Qtdade 3 and Taxa 14 give an incidence of 90 × 3 = 270.00 and a tax of 14 × 270
                // / 100 = 37.80. Rows sharing a rate merge, and the description and exemption
                // reason come from one of them.
                query = @"select impostotaxa.Descricao,  stocksaida.TAXA, 
sum(stocksaida.Taxa * (stocksaida.Preco - (stocksaida.Preco * stocksaida.Desconto / 100)) * stocksaida.Qtdade / 100) as IMPOSTO, 
sum((stocksaida.Preco - (stocksaida.Preco * stocksaida.Desconto / 100)) * stocksaida.Qtdade) as INCIDENCIA , motivoisensao.Motivo
from stocksaida
inner join produtounidade on produtounidade.Codigo = stocksaida.CodProdutoUnidade
inner join produtos on produtos.Codigo = produtounidade.CodProduto 
inner join documentos on stocksaida.CodDocumento = documentos.Codigo 
inner join impostotaxa on produtos.CodTaxa=impostoTaxa.Codigo 
left join motivoisensao on motivoisensao.Codigo = produtos.CodIsencaoIva
where documentos.Codigo = " + IdDocumento + @"
group by stocksaida.Taxa 
order by impostotaxa.Codigo;
                 ";
                DataTable Dados = Conexao.Select(query);
                Resumoiva = (from DataRow dts in Dados.AsEnumerable()
                             select new CacheResumoiva
                             {
                                 codigoimposto = dts[0].ToString(),
                                 taxa = Convert.ToDouble(dts[1].ToString()).ToString(),
                                 valorimposto = Convert.ToDouble(dts[2].ToString()).ToString("N2"),
                                 incedencia = Convert.ToDouble(dts[3].ToString()).ToString("N2"),
                                 Motivo = Conversor.GetString(dts["Motivo"].ToString())
                             }).ToList();
                // For rates 0 and 14 the joined values become "0\n14". Only the last row adds no
                // trailing newline, so each column holds exactly one line per rate.
                string taxa = string.Empty, codigoimposto = string.Empty, valorimposto = string.Empty, incedencia = string.Empty, Motivo = string.Empty;
                for (int i = 0; i < Resumoiva.Count; i++)
                {
                    taxa += i + 1 == Resumoiva.Count ? Resumoiva[i].taxa : Resumoiva[i].taxa + '\n';
                    codigoimposto += i + 1 == Resumoiva.Count ? Resumoiva[i].codigoimposto : Resumoiva[i].codigoimposto + '\n';
                    valorimposto += i + 1 == Resumoiva.Count ? Resumoiva[i].valorimposto : Resumoiva[i].valorimposto + '\n';
                    incedencia += i + 1 == Resumoiva.Count ? Resumoiva[i].incedencia : Resumoiva[i].incedencia + '\n';
                    Motivo += i + 1 == Resumoiva.Count ? Resumoiva[i].Motivo : Resumoiva[i].Motivo + '\n';

                }
                // A document without lines leaves the list empty, so indexing the first element
                // throws. The catch then shows the message, and the empty list is returned.
                Resumoiva[0].codigoimpostoAll = codigoimposto;
                Resumoiva[0].taxaAll = taxa;
                Resumoiva[0].valorimpostoAll = valorimposto;
                Resumoiva[0].incedenciaAll = incedencia;
                Resumoiva[0].motivoAll = Motivo;

            }
            catch (Exception Ex)
            {

                MessageBox.Show(Ex.Message);
            }

            return Resumoiva;
        }

        /// <summary>
        /// Builds the printable header of one document: company, client, operator, dates, logo, QR
        /// code and signature. It also adds one to the document's print counter and sets Ordem, Via
        /// and Provincia.
        /// </summary>
        public List<Cachedocumento> LoadDocumento(string IdDocumento)
        {
            List<Cachedocumento> Documeto = new List<Cachedocumento>();
            try
            {

                query = @"
                               SELECT Hora as DataFecho,DataVencimento,documentos.Nome as Nomeentidade,entidades.Nome as NomeUsuario,Observacao,empresas.Descricao NomeEmpresa, LocalEntrega as Enderecodisposicao,
   empresas.Email as EmailEmpresa,Empresas.Telefone as TelefoneEmpresa,Empresas.Site as SiteEmpresa,Logotipo as LogoEmpresa,NumDocumento as Ndoc,Hash
,Via,concat(Provincia,', ', Cidade,', ', Rua, ', ', Edificio) as EnderecoEmpresa,moradas.Descricao as Enderecoentidade, 
cliente.Contribuinte as ContribuenteEntidade, empresas.nif as ContribuenteEmpresa, tipodocumento.Descricao, LocalEntrega as ScriptConta, LocalEntrega, estado.Descricao as Estado
                         FROM documentos
                         inner join tipodocumento on tipodocumento.Codigo=documentos.CodTipoDocumento
                         join usuarios on usuarios.Codigo = documentos.CodUsuario
                         join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
                         join entidades on entidades.Codigo = funcionarios.CodEntidade
                         join entidades as cliente on cliente.Codigo = documentos.CodEntidade
                         join estado on estado.Codigo = documentos.CodEstado
                         left join moradas on moradas.CodEntidade = cliente.Codigo
                         join empresas on empresas.Codigo = documentos.CodEmpresa
                         where documentos.Codigo=" + IdDocumento + @"
                 ";

                // Runs before the rows are mapped, once per call, ahead of the Observacao prefix
                // read below.
                CachePrin.LoadCache(Empresa.Codigo);
                DataTable Dados = Conexao.Select(query);
                // A missing document returns before the counter update, leaving Ordem, Via and
                // Provincia unchanged.
                if (Dados.Rows.Count == 0)
                    return Documeto;

                foreach (DataRow dts in Dados.Rows)
                {
                    string linkbase = "https://portaldocontribuinte.minfin.gov.ao/faturaeletronica/consultar-qrcode";
                    // The document number is percent-encoded before it goes into the query string,
                    // so a "/" in "FT A/12" becomes %2F and the space becomes %20. The link also
                    // carries the company Nif as the issuer.
                    string documentoEncoded = Uri.EscapeDataString(dts["Ndoc"].ToString());
                    string linkFinal = linkbase + "?emissor=" + Empresa.Nif + "&document=" + documentoEncoded;

                    // Observacao always starts with CachePrint.Mensagem and " - ". A blank note
                    // concatenates null, so only the prefix and the dash remain. The QR image
                    // encodes the link and has the resource logo placed on it.
                    Cachedocumento dct = new Cachedocumento
                    {
                        DataFecho = !string.IsNullOrWhiteSpace(dts["DataFecho"].ToString()) ? Convert.ToDateTime(dts["DataFecho"]).ToString("dd-MM-yyy HH:mm:ss") : DateTime.Now.ToString("dd-MM-yyy HH:mm:ss"),
                        DataVencimento = !string.IsNullOrWhiteSpace(dts["DataVencimento"].ToString()) ? Convert.ToDateTime(dts["DataVencimento"]).ToString("dd-MM-yyy") : DateTime.Now.ToString("dd-MM-yyy"),
                        Nomeentidade = Conversor.GetString(dts["Nomeentidade"]),
                        NomeUsuario = Conversor.GetString(dts["NomeUsuario"]),
                        Observacao = CachePrint.Mensagem+" - "+ (string.IsNullOrWhiteSpace(dts["Observacao"].ToString()) ? null : dts["Observacao"].ToString()),                        
                        NomeEmpresa = Conversor.GetString(dts["NomeEmpresa"]),
                        Enderecodisposicao = Conversor.GetString(dts["LocalEntrega"]),
                        Email = Conversor.GetString(dts["EmailEmpresa"]),
                        Telefone = Conversor.GetString(dts["TelefoneEmpresa"]),
                        SiteEmpresa = Conversor.GetString(dts["SiteEmpresa"]),
                        Imagem = string.IsNullOrWhiteSpace(dts["LogoEmpresa"].ToString()) ? null : (byte[])dts["LogoEmpresa"],
                        Ndoc = Conversor.GetString(dts["Ndoc"]),
                        Qrcord =  ConversorImagens.buscarQr(linkFinal, Conversor.ImageFromBytes(Resources.logo_agt)),
                        SMSSoft = GetMensagemAssinatura(dts["Hash"].ToString()),
                        Via = Conversor.GetNumero(dts["Via"]),
                        EnderecoEmpresa = Conversor.GetString(dts["EnderecoEmpresa"]),
                        Enderecoentidade = Conversor.GetString(dts["Enderecoentidade"]),
                        ContribuenteEntidade = string.IsNullOrWhiteSpace(dts["ContribuenteEntidade"].ToString()) ? "CONSUMIDOR FINAL" : dts["ContribuenteEntidade"].ToString(),
                        ContribuenteEmpresa = Conversor.GetString(dts["ContribuenteEmpresa"]),
                        Documento = Conversor.GetString(dts["Descricao"]),
                        dadostransferencia = CarregarContasBancarias(),
                        TriallSoft = Conversor.GetString(dts["Estado"]) == "ANULADO" ? Conversor.ImageFromBytes(Resources.ANULADO).ImagemParaByte() : null
                    };
                    Documeto.Add(dct);
                }
                // Adds one to this document's print counter, with NULL becoming 1. The Via already
                // read and returned is the value before this print.
                query = "update documentos set  Via= if(via is null,1, via + 1 )  where Codigo=" + IdDocumento;
                Conexao.Update(query);
                // Same first-row extras as LoadDocumentoturno: the internal-document footer with
                // the certification text, the process text, the province taken from the address,
                // and the trial overlay.
                Ordem = Documeto[0].Ndoc;
                Documeto[0].SMSSoft3 = "DOCUMENTO INTERNO. NÃO SERVE DE FACTURA. EMITIDO POR PROGRAMA VALIDADO " + CacheRentatix.Certificacao + " | © ObteTo";
                Documeto[0].SMSSoft2 = CacheRentatix.Processo;
                Provincia = Documeto[0].EnderecoEmpresa.Substring(0, Documeto[0].EnderecoEmpresa.IndexOf(","));
                Documeto[0].TriallSoft = CacheRentatix.TriallSoft ? Conversor.ImageFromBytes(Resources.DEMO_A4_copy).ImagemParaByte() : Documeto[0].TriallSoft;
                Via = Documeto[0].Via;

            }
            catch (Exception Ex)
            {
                // The error is shown, and whatever rows exist at that point are returned.
                MessageBox.Show(Ex.Message);
            }


            return Documeto;
        }

        /// <summary>
        /// Builds a header for an entity instead of a document, for reports that have no document
        /// of their own. It takes the client's address, taxpayer number and name from the database,
        /// and everything else from the user and company caches.
        /// </summary>
        public List<Cachedocumento> LoadDocumento(object CodEntidade)
        {
            List<Cachedocumento> Documeto = new List<Cachedocumento>();
            try
            {

                string Enderecoentidade = string.Empty;
                string ContribuenteEntidade = string.Empty;
                string Nomeentidade = string.Empty;
                DataTable Dados = new DataTable();
                // CodEntidade is formatted straight into the SQL text. With several addresses, the
                // first row returned is used, and an entity with none keeps an empty address.
                string query = $@"
             SELECT Descricao FROM entidades
inner join moradas on entidades.Codigo=moradas.CodEntidade  
where entidades.Codigo= {CodEntidade}
                             ";
                Dados = Conexao.Select(query);
                if (Dados.Rows.Count > 0)
                {
                    Enderecoentidade = Dados.Rows[0]["Descricao"]?.ToString() ?? "";
                }

                query = $@" 
          SELECT Contribuinte FROM entidades where Codigo={CodEntidade}
          ";
                Dados = Conexao.Select(query);
                if (Dados.Rows.Count > 0)
                {
                    // A blank taxpayer number becomes null, and the initializer below then prints
                    // it as "CONSUMIDOR FINAL".
                    ContribuenteEntidade = string.IsNullOrWhiteSpace(Dados.Rows[0][0].ToString()) ? null : Dados.Rows[0][0].ToString();
                }

                query = null;
                // The query reads the whole entity row, of which only Nome is used.
                query = "SELECT * FROM entidades where Codigo=" + CodEntidade;

                Dados = Conexao.Select(query);
                if (Dados.Rows.Count > 0)
                {
                    Nomeentidade = Dados.Rows[0]["Nome"].ToString();
                }
                // The dates are the current time, Via is fixed at 1, and there is no QR code, logo
                // or document number. Nothing is written back to the database, and Ordem, Via and
                // Provincia on this instance stay as they were.
                Cachedocumento dct = new Cachedocumento
                {
                    DataFecho = DateTime.Now.ToString("dd-MM-yyy HH:mm:ss"),
                    DataVencimento = DateTime.Now.ToString("dd-MM-yyy"),
                    Nomeentidade = Nomeentidade,
                    NomeUsuario = CacheUser.Nomecompleto,
                    Observacao = null,
                    NomeEmpresa = CacheEmpresa.Nome,
                    Enderecodisposicao = null,
                    Email = CacheEmpresa.Email,
                    Telefone = CacheEmpresa.Telefone,
                    SiteEmpresa = CacheEmpresa.WebSite,
                    Imagem = null,
                    Ndoc = null,
                    Qrcord = null,
                    SMSSoft = null,
                    Via = 1,
                    EnderecoEmpresa = CacheEmpresa.Endereco,
                    Enderecoentidade = Enderecoentidade,
                    ContribuenteEntidade = string.IsNullOrWhiteSpace(ContribuenteEntidade) ? "CONSUMIDOR FINAL" : ContribuenteEntidade,
                    ContribuenteEmpresa = CacheEmpresa.Nif,
                    Documento = null,
                    dadostransferencia = CarregarContasBancarias(),

                };
                Documeto.Add(dct);
                // Adds the same footer, process text and trial overlay as the document headers.
                // TriallSoft is null before this line, so in non-trial mode it stays null.
                Documeto[0].SMSSoft3 = "DOCUMENTO INTERNO. NÃO SERVE DE FACTURA. EMITIDO POR PROGRAMA VALIDADO " + CacheRentatix.Certificacao + " | © ObteTo";
                Documeto[0].SMSSoft2 = CacheRentatix.Processo;
                Documeto[0].TriallSoft = CacheRentatix.TriallSoft ? Conversor.ImageFromBytes(Resources.DEMO_A4_copy).ImagemParaByte() : Documeto[0].TriallSoft;


            }
            catch (Exception Ex)
            {
                // Any failure in the three lookups is shown, and the list comes back empty or with
                // its single header.
                MessageBox.Show(Ex.Message);
            }


            return Documeto;
        }
    }
}
