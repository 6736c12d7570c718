/*
 * Maps one row of the products table onto an object and adds queries on stock, document lines,
 * services, questionnaires and lot expiry. Get fills the instance from the row whose code equals
 * Codigo. Inserir and Actualizar write it back, pairing GetCampos with GetValores, so those two
 * lists must keep the same order and the same inclusion tests. Queries are built as SQL text, with
 * free text passed through EscaparTexto. Each database method catches exceptions and returns an
 * empty table, an empty object, false or 0 instead of throwing.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using ObteTo.Utilidades;
using static ObteTo.Definicoes.Constante;

namespace EvsaLin
{
    public class ProdutoRentatix : ObteTo.Definicoes.BaseRentatix
    {

        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Barra { get; set; }
        public int Servico { get; set; }
        public int ServicoTecnico { get; set; }
        public Image Foto { get; set; }
        public int CodIsencaoIva { get; set; }
        public int Lote { get; set; }
        public int Serie { get; set; }
        public int Balanca { get; set; }
        public int Orcamento { get; set; }
        public int Dimensao { get; set; }
        public int ServicoVariavel { get; set; }
        public int TaxaFormacao { get; set; }
        public int Revendedor { get; set; }
        public int Interno { get; set; }
        public int Cozinha { get; set; }
        public int Kit { get; set; }
        public double TaxaUrgente { get; set; }
        public double SuperTaxaUrgente { get; set; }
        public string Internacional { get; set; }
        /// <summary>
        /// Created with the instance and never null, so Get can assign Taxa.Codigo and GetCampos
        /// can read it without a null check. A code of 0 leaves the tax column out of inserts and
        /// updates.
        /// </summary>
        public TaxaImpostoRentatix Taxa = new TaxaImpostoRentatix();
        /// <summary>
        /// Created with the instance like Taxa. Its Codigo is written by Get and read by GetCampos
        /// and GetValores, which skip the family column while it is 0.
        /// </summary>
        public FamiliaRentatix familia = new FamiliaRentatix();

        public ProdutoRentatix() { }

        public ProdutoRentatix(object Codigo)
        {
            // The argument is converted through Conversor.GetNumero rather than cast, so callers
            // can pass a raw cell value or other object.
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// Returns this instance filled from the database. It returns a fresh empty product when
        /// Codigo is 0, when no row matches, or when anything throws. Callers must therefore use
        /// the return value, not the object they called Get on. ciclos only acts as a switch: any
        /// value above 0 also calls Get on the tax and family objects. It is not decremented or
        /// passed on.
        /// </summary>
        public ProdutoRentatix Get(int ciclos)
        {
            try
            {
                // A code of 0 is the unsaved state, so there is nothing to look up.
                if (Codigo == 0)
                {
                    return new ProdutoRentatix();
                }

                // The filter is the code column name plus " =" plus the number, so Codigo 12 gives
                // "<code column> =12".
                DataTable DataTable = ObteTo.Business.Motor.BuscarTabela_com_Criterio(Tabela, Campo.Codigo + " =" + Codigo.ToString());
                if (DataTable.Rows.Count > 0)
                {
                    // Only the first matching row is read. Column names come from the nested
                    // Campos class, which mirrors the Campo constants used when writing.
                    Descricao = DataTable.Rows[0][Campos.Descricao].ToString();
                    Barra = DataTable.Rows[0][Campos.Barra].ToString();
                    Internacional = DataTable.Rows[0][Campos.Internacional].ToString();
                    Taxa.Codigo = Conversor.GetNumero(DataTable.Rows[0][Campos.CodTaxa]);
                    familia.Codigo = Conversor.GetNumero(DataTable.Rows[0][Campos.CodFamilia]);
                    Servico = Conversor.GetNumero(DataTable.Rows[0][Campos.Servico]);
                    ServicoTecnico = Conversor.GetNumero(DataTable.Rows[0][Campos.ServicoTecnico]);
                    // The picture column is handed to Conversor.ImageFromBytes, so Foto holds an
                    // Image object, not raw bytes.
                    Foto = Conversor.ImageFromBytes(DataTable.Rows[0][Campos.Foto]);
                    CodIsencaoIva = Conversor.GetNumero(DataTable.Rows[0][Campos.CodIsencaoIva]);
                    Lote = Conversor.GetNumero(DataTable.Rows[0][Campos.Lote]);
                    Serie = Conversor.GetNumero(DataTable.Rows[0][Campos.Serie]);
                    Balanca = Conversor.GetNumero(DataTable.Rows[0][Campos.Balanca]);
                    Orcamento = Conversor.GetNumero(DataTable.Rows[0][Campos.Orcamento]);
                    Dimensao = Conversor.GetNumero(DataTable.Rows[0][Campos.Dimensao]);
                    ServicoVariavel = Conversor.GetNumero(DataTable.Rows[0][Campos.ServicoVariavel]);
                    TaxaFormacao = Conversor.GetNumero(DataTable.Rows[0][Campos.TaxaFormacao]);
                    Revendedor = Conversor.GetNumero(DataTable.Rows[0][Campos.Revendedor]);
                    Interno = Conversor.GetNumero(DataTable.Rows[0][Campos.Interno]);
                    Cozinha = Conversor.GetNumero(DataTable.Rows[0][Campos.Cozinha]);
                    Kit = Conversor.GetNumero(DataTable.Rows[0][Campos.Kit]);
                    // The two urgency rates are read as doubles. The flags above are read as
                    // integers.
                    TaxaUrgente = Conversor.GetDouble(DataTable.Rows[0][Campos.TaxaUrgente]);
                    SuperTaxaUrgente = Conversor.GetDouble(DataTable.Rows[0][Campos.SuperTaxaUrgente]);

                    // With ciclos 0 only the tax and family codes are set, and their other data
                    // stays unloaded. This gives a cheaper lookup when only the product row is
                    // needed.
                    if (ciclos > 0)
                    {
                        Taxa.Get();
                        familia.Get();
                    }
                   
                   
                }
                else return new ProdutoRentatix();

                return this;
            }
            catch (Exception ex)
            {
                // Any failure, whether in the query or a column conversion, discards the partly
                // filled state and returns an empty product with Codigo 0.
                return new ProdutoRentatix();
            }
           
        }

        /// <summary>
        /// Returns the sale lines of one document from stocksaida, with three computed columns
        /// filled per row. The query selects them as empty-string placeholders and the loop then
        /// writes the values. On error the table is returned as far as it was built, possibly
        /// empty.
        /// </summary>
        public static DataTable MostraProdutoDocumento(int CodDocumento)
        {
            DataTable DataTable = new DataTable();

            try
            {
                string sql = "select Descricao, qtdade, Abreviatura,Internacional, preco, taxa, TaxaFormacao, desconto, Observacao as Isencao,retencao as rent, Total,'' as descontoTotal, '' as ImpostoTotal, '' as Retencao from stocksaida";
                sql += " where coddocumento =" + CodDocumento.ToString();

                DataTable = ObteTo.Business.Motor.Conexao.Select(sql);

                // Columns from a select can arrive read-only. Clearing the flag lets the loop
                // write the computed values into the row.
                foreach (DataColumn dataColumn in DataTable.Columns)
                    dataColumn.ReadOnly = false;

                for (int i = 0; i < DataTable.Rows.Count; i++)
                {
                    double preco = Conversor.GetDouble(DataTable.Rows[i]["preco"]);
                    double qtdade = Conversor.GetDouble(DataTable.Rows[i]["qtdade"]);
                    double desconto = Conversor.GetDouble(DataTable.Rows[i]["desconto"]);
                    double taxa = Conversor.GetDouble(DataTable.Rows[i]["taxa"]);
                    double TaxaFormacao = Conversor.GetDouble(DataTable.Rows[i]["TaxaFormacao"]);
                    double Retencao = Conversor.GetDouble(DataTable.Rows[i]["rent"]);

                    // Tax is charged on the discounted line value, at both the tax rate and the
                    // TaxaFormacao rate. Example: preco 100, desconto 10, qtdade 2, taxa 14,
                    // TaxaFormacao 0 gives a unit price of 90, so 90 × 2 × 14 / 100 = 25.2.
                    double Impostototal = ((preco - (preco * desconto / 100)) * qtdade * taxa / 100) + ((preco - (preco * desconto / 100)) * qtdade * TaxaFormacao / 100);
                    // The discount total uses the undiscounted price: 100 × 2 × 10 / 100 = 20 for
                    // the example above.
                    double descontototal = (preco * qtdade * desconto / 100);
                    // This is a document-wide total from DocumentoRentatix, fetched again for
                    // every row. Every row of the same document therefore gets the same Retencao
                    // value, unlike the per-line "rent" column.
                    double Retencaototal = DocumentoRentatix.GetTotalRetencao(CodDocumento);

                    DataTable.Rows[i]["ImpostoTotal"] = Impostototal;
                    DataTable.Rows[i]["descontoTotal"] = descontototal;
                    DataTable.Rows[i]["Retencao"] = Retencaototal;
                }

              
            }
            catch (Exception ex)
            {
            }

            return DataTable;
        }

        /// <summary>
        /// Returns true when another product with the same barcode has an active stock row (status
        /// 1) in the default warehouse. An empty or null Barra, no match, or any exception gives
        /// false. The exclusion uses the product's own Codigo, so a product never counts as its own
        /// duplicate.
        /// </summary>
        public bool VerificarCodigoBarra()
        {

            if (string.IsNullOrEmpty(Barra))
                return false;

            try
            {
                string sql = "select stock.codigo, armazem.descricao from stock join armazem on armazem.codigo=stock.codarmazem join produtos on produtos.Codigo=stock.CodProduto where produtos.Barra like '" + EscaparTexto(Barra) + "' and codarmazem = " + ArmazemRentatix.GetArmazemPadrao().ToString() + $" and stock.CodProduto!={Codigo} and stock.status=1";
                DataTable DataTable = ObteTo.Business.Motor.Conexao.Select(sql);

                // With no rows nothing else holds the barcode. The next test returns false when
                // the first row's codigo equals this product's Codigo.
                if (DataTable.Rows.Count == 0)
                    return false;
                else if (Codigo > 0 && Conversor.GetNumero(DataTable.Rows[0][Campos.Codigo].ToString()) == Codigo)
                        return false;
                   

            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists the entry lines of a document from stockentrada. PrecoCompra is renamed Preco, and
        /// Taxa is turned from a percentage into an amount per unit: a rate of 14 on a price of 200
        /// gives 28. Errors give an empty table.
        /// </summary>
        public static DataTable MostraProdutoEntradas(int CodDocumento)
        {
            DataTable DataTable = new DataTable();

            try
            {
                string sql = "select Descricao, qtdade, Abreviatura, Custo, Total, PrecoCompra as Preco, ((Taxa * PrecoCompra)/100) as Taxa from stockentrada where coddocumento=" + CodDocumento.ToString();
                DataTable = ObteTo.Business.Motor.Conexao.Select(sql);
            }
            catch (Exception ex)
            {
            }

            return DataTable;
        }

        /// <summary>
        /// Matches services by substring of the description, so "cons" finds any description
        /// containing it. A null or empty txt becomes "%%" in the query and lists every service.
        /// </summary>
        public static DataTable BuscarServicos(string txt)
        {
            DataTable DataTable = new DataTable();

            try
            {
                var sql = "SELECT codigo,descricao FROM produtos where Servico=1 and Descricao like'%" + EscaparTexto(txt) + "%'";
                DataTable = ObteTo.Business.Motor.Conexao.Select(sql);
            }
            catch (Exception ex)
            {
            }

            return DataTable;
        }

        /// <summary>
        /// Same substring search as BuscarServicos, but over rows flagged ServicoTecnico = 1
        /// instead of Servico = 1.
        /// </summary>
        public static DataTable BuscarServicosTecnicos(string txt)
        {
            DataTable DataTable = new DataTable();

            try
            {
                var sql = "SELECT codigo,descricao FROM produtos where ServicoTecnico=1 and Descricao like'%" + EscaparTexto(txt) + "%'";
                DataTable = ObteTo.Business.Motor.Conexao.Select(sql);
            }
            catch (Exception ex)
            {
            }
            return DataTable;
        }

        /// <summary>
        /// Doubles backslashes first and then single quotes, so text can sit inside a single-quoted
        /// SQL literal. For example, O'Neil becomes O''Neil and a\b becomes a\\b. Null and empty
        /// input come back unchanged.
        /// </summary>
        private static string EscaparTexto(string valor)
        {
            if (string.IsNullOrEmpty(valor))
                return valor;

            return valor.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Builds the column list for insert and update. Each test here must match the test at the
        /// same position in GetValores, or names and values are paired wrongly. Integer flags
        /// default to 0 and so pass the "&gt;= 0" tests; only a negative value leaves its column
        /// out.
        /// </summary>
        List<string> GetCampos()
        {
            List<string> Campos = new List<string>();

            try
            {
                // An empty description leaves the column out, so an update does not blank the
                // stored description.
                if (!string.IsNullOrEmpty(Descricao))
                    Campos.Add(Campo.Descricao);

                // Barra and Internacional are always written, even when null or empty.
                Campos.Add(Campo.Barra);
                Campos.Add(Campo.Internacional);

                if (Taxa.Codigo > 0)
                    Campos.Add(Campo.CodTaxa);

                if (familia.Codigo > 0)
                    Campos.Add(Campo.CodFamilia);


                if (Servico >=0 )
                    Campos.Add(Campo.Servico);

                if (ServicoTecnico >= 0)
                    Campos.Add(Campo.ServicoTecnico);

                // Without a picture the column is omitted, so an update keeps whatever image is
                // already stored.
                if (Foto != null)
                    Campos.Add(Campo.Foto);

                if (CodIsencaoIva >= 0)
                    Campos.Add(Campo.CodIsencaoIva);

                if (Lote >= 0)
                    Campos.Add(Campo.Lote);

                if (Serie >= 0)
                    Campos.Add(Campo.Serie);

                if (Balanca >= 0)
                    Campos.Add(Campo.Balanca);

                if (Dimensao >= 0)
                    Campos.Add(Campo.Dimensao);

                if (Orcamento >= 0)
                    Campos.Add(Campo.Orcamento);

                if (ServicoVariavel >= 0)
                    Campos.Add(Campo.ServicoVariavel);

                if (TaxaFormacao >= 0)
                    Campos.Add(Campo.TaxaFormacao);

                if (Revendedor >= 0)
                    Campos.Add(Campo.Revendedor);

                if (Interno >= 0)
                    Campos.Add(Campo.Interno);

                if (Cozinha >= 0)
                    Campos.Add(Campo.Cozinha);

                if (Kit >= 0)
                    Campos.Add(Campo.Kit);

                if (TaxaUrgente >= 0)
                    Campos.Add(Campo.TaxaUrgente);

                if (SuperTaxaUrgente >= 0)
                    Campos.Add(Campo.SuperTaxaUrgente);


            }
            catch (Exception ex)
            {
            }

            return Campos;
        }

        /// <summary>
        /// Returns the values in the same order and under the same conditions as GetCampos. Any
        /// field added to one list must be added at the same point in the other.
        /// </summary>
        List<object> GetValores()
        {
            List<object> Campos = new List<object>();

            try
            {
                if (!string.IsNullOrEmpty(Descricao))
                    Campos.Add(Descricao);

                Campos.Add(Barra);
                Campos.Add(Internacional);

                if (Taxa.Codigo > 0)
                    Campos.Add(Taxa.Codigo);

                if (familia.Codigo > 0)
                    Campos.Add(familia.Codigo);

                if (Servico >= 0)
                    Campos.Add(Servico);

                if (ServicoTecnico >= 0)
                    Campos.Add(ServicoTecnico);

                // The Image object itself is passed. Turning it into bytes is left to the Conexao
                // insert and update calls.
                if (Foto != null)
                    Campos.Add(Foto);

                if (CodIsencaoIva >= 0)
                    Campos.Add(CodIsencaoIva);

                if (Lote >= 0)
                    Campos.Add(Lote);

                if (Serie >= 0)
                    Campos.Add(Serie);

                if (Balanca >= 0)
                    Campos.Add(Balanca);

                if (Dimensao >= 0)
                    Campos.Add(Dimensao);

                if (Orcamento >= 0)
                    Campos.Add(Orcamento);

                if (ServicoVariavel >= 0)
                    Campos.Add(ServicoVariavel);

                if (TaxaFormacao >= 0)
                    Campos.Add(TaxaFormacao);

                if (Revendedor >= 0)
                    Campos.Add(Revendedor);


                if (Interno >= 0)
                    Campos.Add(Interno);

                if (Cozinha >= 0)
                    Campos.Add(Cozinha);

                if (Kit >= 0)
                    Campos.Add(Kit);

                if (TaxaUrgente >= 0)
                    Campos.Add(TaxaUrgente);

                if (SuperTaxaUrgente >= 0)
                    Campos.Add(SuperTaxaUrgente);

            }
            catch (Exception ex)
            {
            }

            return Campos;
        }

        public static bool GerarBarra(int CodProduto)
        {
            bool retorno = false;

          

            return retorno;
        }

        /// <summary>
        /// Builds a code of a random eight-digit prefix followed by the document code left-padded
        /// with zeros to at least four characters. For example, "57" becomes "0057", giving
        /// something like "482913070057". Codes already four or more characters long are kept
        /// whole. A null CodDocumento throws inside the try, which is swallowed, and the result is
        /// then just the eight random digits.
        /// </summary>
        public static string CodBarraFactura(string CodDocumento)
        {
            string codigo = CodDocumento;

            Random random = new Random();

            try
            {
                while (codigo.Length < 4)
                {
                    codigo = "0" + codigo;
                }
            }
            catch (Exception ex)
            {
            }
            // Random.Next excludes its upper bound, so the prefix ranges from 10000000 to 99999998
            // and always has eight digits.
            int numeroAleatorio = random.Next(10000000, 99999999);

            return numeroAleatorio.ToString() + codigo;
        }
        /// <summary>
        /// Saves the product. A positive Codigo means it already exists, so the call is passed to
        /// Actualizar. Otherwise a new row is inserted and its generated code is stored in
        /// this.Codigo and returned.
        /// </summary>
        public int Inserir()
        {
            // This local shadows the Codigo property. this.Codigo is used wherever the property is
            // meant.
            int Codigo = 0;

            if (this.Codigo > 0)
                return Actualizar();

            try
            {
                Codigo = Conversor.GetNumero(ObteTo.Business.Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores()));
                this.Codigo = Codigo;

            }
            catch (Exception ex)
            {
                // On failure this.Codigo stays 0, so a later Inserir tries a fresh insert again.
                return 0;
            }

            return Codigo;
        }

        /// <summary>
        /// True when the product has at least one active stock row (status 1) in the default
        /// warehouse. False when it has none or when the query fails.
        /// </summary>
        public static bool VerificarProdutoNaEmpresa(int CodProduto)
        {
            bool resultado = false;

            try
            {
                string sql = "select stock.codigo, armazem.descricao from stock join armazem on armazem.codigo=stock.codarmazem  where codproduto =" + CodProduto.ToString() + " and codarmazem = " + ArmazemRentatix.GetArmazemPadrao().ToString() + " and stock.status=1";
                DataTable DataTable = ObteTo.Business.Motor.Conexao.Select(sql);

                if (DataTable.Rows.Count > 0)
                {
                    resultado = true;
                }

            }
            catch (Exception ex)
            {
            }

            return resultado;
        }

        /// <summary>
        /// Same duplicate test as VerificarCodigoBarra, but for a barcode and product given as
        /// arguments. An empty barcode gives false, as there, since products saved without one
        /// all store an empty Barra.
        /// </summary>
        public static bool VerificarBarraNaEmpresa(string Barra, int CodProduto)
        {
            bool resultado = false;

            if (string.IsNullOrEmpty(Barra))
                return false;

            try
            {
                string sql = "select stock.codigo, armazem.descricao from stock join armazem on armazem.codigo=stock.codarmazem join produtos on produtos.Codigo=stock.CodProduto where produtos.Barra like '" + EscaparTexto(Barra) + "' and codarmazem = " + ArmazemRentatix.GetArmazemPadrao().ToString() + $" and stock.CodProduto!={CodProduto} and stock.status=1";
                DataTable DataTable = ObteTo.Business.Motor.Conexao.Select(sql);

                // Unlike the instance method, any returned row means a duplicate, with no further
                // check on the first row.
                if (DataTable.Rows.Count > 0)
                {
                    resultado = true;
                }

            }
            catch (Exception ex)
            {
            }

            return resultado;
        }

        /// <summary>
        /// Returns the codes of the questionnaires linked to this product through
        /// QuestionarioProduto. Grouping collapses repeated links into one row per questionnaire.
        /// On error the list holds whatever was read before the failure, usually nothing.
        /// </summary>
        public List<int> BuscarQuestionario()
        {
            DataTable DataTable = new DataTable();
            List<int> CodQuestionario = new List<int>();

            try
            {
                string s = $@"select Questionario.Codigo from Questionario
									join QuestionarioProduto on QuestionarioProduto.CodQuestionario = Questionario.Codigo 
                                where QuestionarioProduto.CodProduto ={Codigo} 
                                group by TipoResposta,Questionario.Codigo, Questionario.Descricao;";
                DataTable = ObteTo.Business.Motor.Conexao.Select(s);

                foreach (DataRow dataRow in DataTable.Rows)
                {
                    CodQuestionario.Add(Conversor.GetNumero(dataRow["Codigo"]));
                }
            }
            catch (Exception)
            {
            }

            return CodQuestionario;
        }

        /// <summary>
        /// Same join and grouping as BuscarQuestionario, but it returns the table with description
        /// and answer type, not just the codes.
        /// </summary>
        public DataTable BuscarQuestionarioprocedimento()
        {
            DataTable DataTable = new DataTable();

            try
            {
                string s = $@"select Questionario.Codigo, Questionario.Descricao, Questionario.TipoResposta
                                from Questionario
									join QuestionarioProduto on QuestionarioProduto.CodQuestionario = Questionario.Codigo 
                                where QuestionarioProduto.CodProduto ={Codigo}
                                group by TipoResposta,Questionario.Codigo, Questionario.Descricao;";
                DataTable = ObteTo.Business.Motor.Conexao.Select(s);

            }
            catch (Exception)
            {
            }

            return DataTable;
        }


        /// <summary>
        /// Writes the current fields to the row with this.Codigo, using the same GetCampos and
        /// GetValores pairing as Inserir. The result of Conexao.Update is converted to a number,
        /// and 0 is returned if the call throws.
        /// </summary>
        public int Actualizar()
        {
            int Codigo = 0;

            try
            {
                Codigo = Conversor.GetNumero(ObteTo.Business.Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), this.Codigo));
            }
            catch (Exception ex)
            {
                return 0;
            }

            return Codigo;
        }

        /// <summary>
        /// Counts stock entries that still hold quantity and whose lot expiry date is today or
        /// earlier, as given by the application's current date formatted for MySQL. A lot expiring
        /// today is counted as expired.
        /// </summary>
        public static int TotalExpirados()
        {
            DataTable DataTable = new DataTable();
            int resultado = 0;

            try
            {
                string sql = $"select Count(StockEntrada.Actual) as Total from StockEntrada" + $@"
                                join EntradaLote on EntradaLote.CodEntrada = StockEntrada.Codigo
                                where EntradaLote.DataVencimento<='{ObteTo.Business.Motor.GetDataMysql(ObteTo.Business.Motor.getDataActual())}' and StockEntrada.Actual>0
                                ";
                DataTable = ObteTo.Business.Motor.Conexao.Select(sql);

                if (DataTable.Rows.Count > 0)
                {
                    // The count is read from the first cell. A failed query leaves the result at
                    // 0.
                    resultado = Conversor.GetNumero(DataTable.Rows[0][0]);
                }

            }
            catch (Exception ex)
            {
            }

            return resultado;
        }

        /// <summary>
        /// Counts lots still in stock that expire within DiaLote days (expiry date minus DiaLote days
        /// on or before today) and which have not yet been flagged (PorExpirar = 0). It uses the database date (CURDATE),
        /// while TotalExpirados uses the application date.
        /// </summary>
        public static int TotalPorExpirar()
        {
            DataTable DataTable = new DataTable();
            int resultado = 0;

            try
            {
                string sql = $@"SELECT COUNT(*) AS Quantidade_Expirando
                                FROM StockEntrada
                                join EntradaLote on EntradaLote.CodEntrada = StockEntrada.Codigo
                                WHERE DATE_SUB(DataVencimento, INTERVAL DiaLote DAY) <= CURDATE() and StockEntrada.Actual>0 and PorExpirar = 0;
                                ";
                DataTable = ObteTo.Business.Motor.Conexao.Select(sql);

                if (DataTable.Rows.Count > 0)
                {
                    // COUNT(*) always yields one row. Errors leave the result at 0.
                    resultado = Conversor.GetNumero(DataTable.Rows[0][0]);
                }

            }
            catch (Exception ex)
            {
            }

            return resultado;
        }

        /// <summary>
        /// Sets PorExpirar to 1 on the lots TotalPorExpirar counts. Both use the same condition, so
        /// after this call TotalPorExpirar returns 0 until more lots enter the warning window. Call
        /// it after reading the count, or the lots are never reported. It returns Conexao.Update's
        /// result, or false if it throws.
        /// </summary>
        public static bool LimparPorExpirar()
        {
            bool resultado;
            
            try
            {
                resultado = ObteTo.Business.Motor.Conexao.Update($"update entradalote join StockEntrada on entradalote.CodEntrada = StockEntrada.Codigo set PorExpirar = 1 where DATE_SUB(DataVencimento, INTERVAL DiaLote DAY) <= CURDATE() and StockEntrada.Actual>0 and PorExpirar = 0 ");

            }
            catch (Exception ex)
            {
                resultado = false;
            }

            return resultado;

        }

        /// <summary>
        /// Column names that Get uses to index result rows. Each simply repeats the matching Campo
        /// constant. The fields are static and writable, so changing one changes every later read
        /// by Get.
        /// </summary>
        public class Campos
        {
            public Campos()
            {

            }

            public static string Codigo = Campo.Codigo;
            public static string Descricao = Campo.Descricao;
            public static string Barra = Campo.Barra;
            /// <summary>
            /// Custo is defined here but Get never reads it, and GetCampos never writes it.
            /// </summary>
            public static string Custo = Campo.Custo;
            public static string CodTaxa = Campo.CodTaxa;
            public static string CodFamilia = Campo.CodFamilia;
            public static string Servico = Campo.Servico;
            public static string ServicoTecnico = Campo.ServicoTecnico;
            public static string Foto = Campo.Foto;
            public static string CodIsencaoIva = Campo.CodIsencaoIva;
            public static string Lote = Campo.Lote;
            public static string Serie = Campo.Serie;
            public static string Balanca = Campo.Balanca;
            public static string Dimensao = Campo.Dimensao;
            public static string Orcamento = Campo.Orcamento;
            public static string ServicoVariavel = Campo.ServicoVariavel;
            public static string TaxaFormacao = Campo.TaxaFormacao;
            public static string Revendedor = Campo.Revendedor;
            public static string Internacional = Campo.Internacional;
            public static string Interno = Campo.Interno;
            public static string Cozinha = Campo.Cozinha;
            public static string Kit = Campo.Kit;
            public static string TaxaUrgente = Campo.TaxaUrgente;
            public static string SuperTaxaUrgente = Campo.SuperTaxaUrgente;

           

        }

        /// <summary>
        /// The products table name, shared by Get, Inserir and Actualizar.
        /// </summary>
        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.Produtos;
    }
}
