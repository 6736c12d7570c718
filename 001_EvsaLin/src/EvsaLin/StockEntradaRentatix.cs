/*
 * Maps one row of the stock-entry table to an object and back, and adds static queries that total,
 * look up and adjust entries. Get reads a row by Codigo into the scalar properties and into the
 * codes of the nested Documento, Stock and ProdutoUnidade objects, and loads those objects further
 * only when ciclos is above zero. GetCampos and GetValores build column and value lists under the
 * same conditions, and Inserir and Actualizar hand both lists to Motor.Conexao. Inserir also
 * stores the generated key back into Codigo. FazerInventario strings these steps together: it
 * zeroes the remaining quantity of every entry for a stock, inserts one new entry and then
 * rewrites the stock record. Most methods catch exceptions and fall back to 0, false, an empty
 * table or a new instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using ObteTo.Business;
using System.Windows.Forms;

namespace EvsaLin
{
    /// <summary>
    /// A new instance has Codigo 0, empty nested objects and every numeric property at 0, so
    /// Inserir on it creates a row rather than updating one.
    /// </summary>
    public class StockEntradaRentatix
    {
        #region Campos
        /// <summary>
        /// Primary key, where 0 means not stored yet. Get returns an empty instance for 0, and
        /// Inserir switches to Actualizar for any value above 0.
        /// </summary>
        public int Codigo { get; set; }
        public double Qtdade { get; set; }
        /// <summary>
        /// Remaining quantity of this entry. AumetarEntrada and DiminuirEntrada shift it,
        /// FazerInventario sets it to 0 for every entry of a stock, and GetByProduto and
        /// GetTotalPorVender only count rows where it is above 0.
        /// </summary>
        public double Actual { get; set; }
        public String Descricao { get; set; }
        public double Custo { get; set; }
        public double Taxa { get; set; }
        public double PrecoCompra { get; set; }
        public double Total { get; set; }
        public double QtdadeUnidade { get; set; }
        public String Abreviatura { get; set; }
        public double Revendedor { get; set; }
        public int CodFornecedor { get; set; }
        
        /// <summary>
        /// The nested objects are created with the instance and are never null. GetCampos and
        /// GetValores only persist their Codigo.
        /// </summary>
        public DocumentoRentatix Documento = new DocumentoRentatix();
        public ProdutoUnidadeRentatix ProdutoUnidade = new ProdutoUnidadeRentatix();
        public StockRentatix Stock = new StockRentatix();
        #endregion

        /// <summary>
        /// Table name used by the instance methods and GetByDocumento. The other static queries
        /// write stockentrada literally in their SQL.
        /// </summary>
        public static string Tabela = Constante.Tabela.StockEntrada;

        public StockEntradaRentatix() { }
        /// <summary>
        /// The argument goes through Conversor.GetNumero, so a raw DataRow cell can be passed
        /// straight in, as GetByProduto does.
        /// </summary>
        public StockEntradaRentatix(object Codigo) { this.Codigo = Conversor.GetNumero(Codigo); }

        /// <summary>
        /// Returns this when the row loads. When Codigo is 0, no row matches or anything throws, it
        /// returns a separate empty instance, so callers must use the return value. For example,
        /// Get(0) fills the scalars and the three nested codes only, while Get(1) also calls Get(1)
        /// on Documento, Stock and ProdutoUnidade.
        /// </summary>
        public StockEntradaRentatix Get(int ciclos)
        {
            try
            {
                if (this.Codigo == 0) return new StockEntradaRentatix();
                DataTable Tb = Motor.BuscarTabela_com_Criterio(StockEntradaRentatix.Tabela, Constante.Campo.Codigo + " =" + this.Codigo.ToString());
                if (Tb.Rows.Count <= 0) return new StockEntradaRentatix();
                // Only the first row is read. Codigo is the key, so at most one row is expected.
                this.Documento.Codigo = Conversor.GetNumero(Tb.Rows[0][StockEntradaRentatix.Campos.CodDocumento]);
                this.Stock.Codigo = Conversor.GetNumero(Tb.Rows[0][StockEntradaRentatix.Campos.CodStock]);
                this.ProdutoUnidade.Codigo = Conversor.GetNumero(Tb.Rows[0][StockEntradaRentatix.Campos.CodProdutoUnidade]);
                this.Descricao = Tb.Rows[0][StockEntradaRentatix.Campos.Descricao].ToString();
                this.Qtdade = Conversor.GetDouble(Tb.Rows[0][StockEntradaRentatix.Campos.Qtdade]);
                this.Custo = Conversor.GetDouble(Tb.Rows[0][StockEntradaRentatix.Campos.Custo]);
                this.Taxa = Conversor.GetDouble(Tb.Rows[0][StockEntradaRentatix.Campos.Taxa]);
                this.PrecoCompra = Conversor.GetDouble(Tb.Rows[0][StockEntradaRentatix.Campos.PrecoCompra]);
                this.Actual = Conversor.GetDouble(Tb.Rows[0][StockEntradaRentatix.Campos.Actual]);
                this.Total = Conversor.GetDouble(Tb.Rows[0][StockEntradaRentatix.Campos.Total]);
                this.QtdadeUnidade = Conversor.GetDouble(Tb.Rows[0][StockEntradaRentatix.Campos.QtdadeUnidade]);
                this.Revendedor = Conversor.GetDouble(Tb.Rows[0][StockEntradaRentatix.Campos.Revendedor]);
                this.CodFornecedor = Conversor.GetNumero(Tb.Rows[0][StockEntradaRentatix.Campos.CodFornecedor]);
                this.Abreviatura = Tb.Rows[0][StockEntradaRentatix.Campos.Abreviatura].ToString();
                // The same ciclos value is passed unchanged to each nested Get.
                if (ciclos <= 0) return this;
                this.Documento.Get(ciclos);
                this.Stock.Get(ciclos);
                this.ProdutoUnidade.Get(ciclos);
                return this;
            }
            catch (Exception ex)
            {
                return new StockEntradaRentatix();
            }
        }

        /// <summary>
        /// Builds the column list in the same order and under the same conditions as GetValores, so
        /// index i of each list forms one column/value pair. A change to one list must be mirrored
        /// in the other. Codes are written only when above 0 and strings only when non-empty. Most
        /// numbers are written when 0 or more, so a negative value leaves the stored column as it
        /// is. QtdadeUnidade is written only when strictly above 0.
        /// </summary>
        private List<String> GetCampos()
        {
            List<String> lista = new List<String>();
            try
            {
                if (this.Documento.Codigo > 0) lista.Add(Campos.CodDocumento);
                if (this.Stock.Codigo > 0) lista.Add(Campos.CodStock);
                if (!String.IsNullOrEmpty(this.Descricao)) lista.Add(Campos.Descricao);
                if (this.Qtdade >= 0) lista.Add(Campos.Qtdade);
                if (this.Custo >= 0) lista.Add(Campos.Custo);
                if (this.Taxa >= 0) lista.Add(Campos.Taxa);
                if (this.PrecoCompra >= 0) lista.Add(Campos.PrecoCompra);
                if (this.Actual >= 0) lista.Add(Campos.Actual);
                if (this.Total >= 0) lista.Add(Campos.Total);
                if (this.ProdutoUnidade.Codigo > 0) lista.Add(Campos.CodProdutoUnidade);
                if (this.QtdadeUnidade > 0) lista.Add(Campos.QtdadeUnidade);
                if (!String.IsNullOrEmpty(this.Abreviatura)) lista.Add(Campos.Abreviatura);
                // Constante.Campo.Revendedor and Constante.Campo.CodFornecedor are the same values
                // that Campos.Revendedor and Campos.CodFornecedor hold.
                if (this.Revendedor >= 0) lista.Add(Constante.Campo.Revendedor);
                if (this.CodFornecedor >= 0) lista.Add(Constante.Campo.CodFornecedor);
            }
            catch (Exception ex)
            {
            }
            return lista;
        }

        /// <summary>
        /// Values for GetCampos, added in the same order with the same tests. For example,
        /// Descricao "" with Qtdade 3 leaves out both the Descricao column and its value, so the
        /// pairs stay aligned.
        /// </summary>
        private List<Object> GetValores()
        {
            List<Object> lista = new List<Object>();
            try
            {
                if (this.Documento.Codigo > 0) lista.Add(this.Documento.Codigo);
                if (this.Stock.Codigo > 0) lista.Add(this.Stock.Codigo);
                if (!String.IsNullOrEmpty(this.Descricao)) lista.Add(this.Descricao);
                if (this.Qtdade >= 0) lista.Add(this.Qtdade);
                if (this.Custo >= 0) lista.Add(this.Custo);
                if (this.Taxa >= 0) lista.Add(this.Taxa);
                if (this.PrecoCompra >= 0) lista.Add(this.PrecoCompra);
                if (this.Actual >= 0) lista.Add(this.Actual);
                if (this.Total >= 0) lista.Add(this.Total);
                if (this.ProdutoUnidade.Codigo > 0) lista.Add(this.ProdutoUnidade.Codigo);
                if (this.QtdadeUnidade > 0) lista.Add(this.QtdadeUnidade);
                if (!String.IsNullOrEmpty(this.Abreviatura)) lista.Add(this.Abreviatura);
                if (this.Revendedor >= 0) lista.Add(this.Revendedor);
                if (this.CodFornecedor >= 0) lista.Add(this.CodFornecedor);
            }
            catch (Exception ex)
            {

            }
            return lista;
        }

        /// <summary>
        /// An instance that already has a key is updated instead of inserted. Otherwise the new
        /// row's key becomes Codigo, and the method returns true only when that key is above 0.
        /// </summary>
        public bool Inserir()
        {
            bool retorno = false;
            if (this.Codigo > 0) return Actualizar();
            try
            {
                Codigo = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Tabela, this.GetCampos(), this.GetValores()));
                if (Codigo > 0)
                {
                    retorno = true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return retorno;
        }

        /// <summary>
        /// Rewrites only the columns that GetCampos selects, on the row whose key is Codigo.
        /// </summary>
        public bool Actualizar()
        {
            bool retorno = false;
            try
            {
                retorno = Motor.Conexao.Update(Tabela, this.GetCampos(), this.GetValores(), this.Codigo);
            }
            catch (Exception ex)
            {
                return false;
            }
            return retorno;
        }

        /// <summary>
        /// Deletes by Codigo. Any exception is swallowed, and the method then returns false.
        /// </summary>
        public bool Eliminar()
        {
            bool retorno = false;
            try
            {
                retorno = Motor.Conexao.Delete(Tabela, StockEntradaRentatix.Campos.Codigo + " = " + this.Codigo.ToString());
            }
            catch { }
            return retorno;
        }

        #region Metodos Estaticos
        /// <summary>
        /// Lists a document's entries joined with their product unit, keeping rows whose
        /// description contains the filter text. Backslashes and single quotes are doubled before
        /// they go into the LIKE literal, so O'Neil becomes O''Neil. A null Descricao becomes
        /// empty, which gives '%%' and matches every entry of the document.
        /// </summary>
        public static DataTable GetByDocumento(int CodDocumento, String Descricao)
        {
            DataTable resul = new DataTable();
            try
            {
                String filtro = (Descricao ?? String.Empty).Replace("\\", "\\\\").Replace("'", "''");
                String consulta = "select * from " + Tabela + " join produtounidade on produtounidade.Codigo = stockentrada.Codprodutounidade where " +
                                    Campos.CodDocumento + "=" + CodDocumento.ToString() + " and " + Campos.Descricao + " like'%" + filtro + "%'";
                Object resultado = Motor.Conexao.Select(consulta);
                resul = (DataTable)resultado;
            }
            catch (Exception ex) { }
            return resul;
        }

        /// <summary>
        /// Sums Total over entries whose document has codtipodocumento 10, estado FECHADO and the
        /// current company. Any exception returns 0.
        /// </summary>
        public static double GetTotalCusto()
        {
            double retorno = 0;
            try
            {
                String comando = "select sum(stockentrada.Total) as Total  from stockentrada join documentos on documentos.codigo = stockentrada.coddocumento ";
                comando += " where documentos.codtipodocumento = 10 and documentos.estado like 'FECHADO' and documentos.codempresa=" + ObteTo.Business.Motor.Empresa.Codigo.ToString();
                Object resultado = Motor.Conexao.Select(comando);
                DataTable tb = (DataTable)resultado;
                retorno = Conversor.GetDouble(tb.Rows[0][0]);
            }
            catch (Exception ex) { }
            return retorno;
        }

        public static double GetTotalPorVender()
        {
            double Retorno = 0;
            String comando = "select sum(stockentrada.actual/produtounidade.qtdade) as qtdade, sum((stockentrada.actual/produtounidade.qtdade)*produtounidade.precovenda) as Total from stockentrada";
            comando += " join produtounidade on produtounidade.codigo = stockentrada.codprodutounidade join produtos on produtos.codigo = produtounidade.codproduto";
            comando += " join documentos on documentos.codigo=stockentrada.coddocumento where produtos.servico = 0 and documentos.codempresa = @p0 and stockentrada.actual > 0";
            try
            {
                Object resultado = Motor.Conexao.Select(comando, Motor.Empresa.Codigo);
                DataTable tb = (DataTable)resultado;
                if (tb.Rows.Count > 0)
                {
                    Retorno += Conversor.GetDouble(tb.Rows[0]["Total"]);
                }
            }
            catch (Exception ex) { }
            return Retorno;
        }

        /// <summary>
        /// Loads the entry without nested objects, adds Qtdade to Actual and saves through
        /// Actualizar. That call writes every column GetCampos selects, not just Actual.
        /// </summary>
        public static void AumetarEntrada(int CodEntrada, double Qtdade)
        {
            try
            {
                StockEntradaRentatix entrada = new StockEntradaRentatix((object)CodEntrada).Get(0);
                entrada.Actual += Qtdade;
                entrada.Actualizar();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Finds an entry with remaining quantity for any stock of the product and loads it one
        /// level deep. The query has no ORDER BY, so when several rows match, the database decides
        /// which comes first. If none match, an empty instance is returned.
        /// </summary>
        public static StockEntradaRentatix GetByProduto(int CodProduto)
        {
            StockEntradaRentatix retorno = new StockEntradaRentatix();
            try
            {
                String consulta = String.Format("SELECT stockentrada.Codigo from stockentrada " +
                                "join stock on stock.Codigo = stockentrada.CodStock " +
                                "where stock.CodProduto = {0} and stockentrada.Actual > 0 ;", CodProduto);
                DataTable tb = Motor.Conexao.Select(consulta);
                if (tb.Rows.Count > 0)
                {
                    retorno = new StockEntradaRentatix(tb.Rows[0][0]).Get(1);
                }
            }
            catch { }
            return retorno;
        }

        /// <summary>
        /// Expresses the entry's cost in the unit of the given ProdutoUnidade. The entry must be
        /// loaded deep enough to fill Stock.Produto and ProdutoUnidade.Qtdade, and the argument
        /// must have its Unidade and Qtdade filled.
        /// </summary>
        public static double GetCustoEntrada(StockEntradaRentatix stockEntrada, ProdutoUnidadeRentatix ProdutoUnidade)
        {
            double retorno = 0;
            try
            {
                if (stockEntrada.Stock.Produto.Kit == 1)
                {
                }
                else
                {
                    retorno = stockEntrada.Custo;
                    // When the units match, Custo is returned as stored. Otherwise, with Custo 60
                    // and an entry unit qtdade of 12, a target whose Unidade.Codigo is 1 gives 60
                    // / 12 = 5. Any other target with qtdade 6 gives 60 / (12 / 6) = 30.
                    if (stockEntrada.ProdutoUnidade.Codigo != ProdutoUnidade.Codigo)
                    {
                        if (ProdutoUnidade.Unidade.Codigo == 1)
                        {
                            retorno = stockEntrada.Custo / stockEntrada.ProdutoUnidade.Qtdade;
                        }
                        else
                        {
                            retorno = stockEntrada.Custo / (stockEntrada.ProdutoUnidade.Qtdade / ProdutoUnidade.Qtdade);
                        }
                    }
                }
                
            }
            catch (Exception ex) { }
            return retorno;
            
        }

        /// <summary>
        /// Mirror of AumetarEntrada. Actual alone is written, so a value below zero is stored too.
        /// </summary>
        public static void DiminuirEntrada(int CodEntrada, double Qtdade)
        {
            try
            {
                StockEntradaRentatix entrada = new StockEntradaRentatix((object)CodEntrada).Get(0);
                entrada.Actual -= Qtdade;
                Motor.Conexao.Update(Tabela, new List<String> { Campos.Actual }, new List<Object> { entrada.Actual }, entrada.Codigo);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Resets a stock to a counted quantity. Every entry of the stock first has Actual set to
        /// 0, so the single entry inserted here carries the whole counted amount. Nothing else runs
        /// unless that update reports success.
        /// </summary>
        public static void FazerInventario(int CodDocumento, int CodStock, int CodProdutoUnidade, double Qtdade, String Descricao)
        {
            try
            {
                string consulta = "update stockentrada set actual =0 where codstock=" + CodStock.ToString();
                bool r = Motor.Conexao.Update(consulta);

                if (r)
                {
                    // Starts from the last purchase cost and switches to the product unit's own
                    // Custo when that is above 0.
                    double custo = GetUltimoCusto(CodStock, CodProdutoUnidade);

                    ProdutoUnidadeRentatix ProdUnidade = new ProdutoUnidadeRentatix((object)CodProdutoUnidade).Get(1);
                    if (ProdUnidade.Custo > 0)
                    {
                        custo = ProdUnidade.Custo;
                    }
                    
                    StockEntradaRentatix entrada = new StockEntradaRentatix();
                    entrada.Codigo = 0;
                    entrada.Documento.Codigo = CodDocumento;
                    entrada.ProdutoUnidade.Codigo = CodProdutoUnidade;
                    entrada.Stock.Codigo = CodStock;
                    entrada.Taxa = 0;
                    entrada.PrecoCompra = custo;
                    entrada.Custo = custo;
                    entrada.Qtdade = Qtdade;
                    entrada.Descricao = Descricao;
                    // For example, custo 2.5 and Qtdade 40 give Total 100.
                    entrada.Total = custo * Qtdade;
                    entrada.Abreviatura = ProdUnidade.Unidade.Unidade;
                    entrada.QtdadeUnidade = ProdUnidade.Qtdade;
                    entrada.Actual = Motor.AdicionarQuantidadeUnidade(ProdUnidade.Codigo, Qtdade);
                    entrada.Revendedor = 0;
                    entrada.CodFornecedor = 0;
                    // The stock record is rewritten only after the entry row exists. Its Qtdade
                    // takes the same computed amount as Actual, and Inventario is reset to 0.
                    if (entrada.Inserir())
                    {
                        StockRentatix stock = new StockRentatix((object)CodStock).Get(0);
                        stock.Qtdade = Motor.AdicionarQuantidadeUnidade(ProdUnidade.Codigo, Qtdade);
                        stock.Inventario = 0;
                        stock.Actualizar();
                    }
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Returns the cost of the newest entry (highest codigo) for this stock and product unit
        /// whose document type matches the one found by the COMPRA description. Returns 0 when
        /// there is none or on error.
        /// </summary>
        public static double GetUltimoCusto(int CodStock, int CodProdutoUnidade)
        {
            double retorno = 0;
            try
            {
                String consulta = "select custo from stockentrada join documentos on documentos.Codigo=stockentrada.CodDocumento where codstock=" + CodStock.ToString() + " and codprodutounidade=" + CodProdutoUnidade.ToString() + " and documentos.codtipodocumento = " +
                                    TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.COMPRA).Codigo.ToString() + " order by stockentrada.codigo desc limit 1";
                Object resultado = Motor.Conexao.Select(consulta);
                DataTable tb = (DataTable)resultado;
                if (tb.Rows.Count > 0)
                {
                    retorno = Conversor.GetDouble(tb.Rows[0][0]);
                }
            }
            catch (Exception ex) { }
            return retorno;
        }
        #endregion

        /// <summary>
        /// Column names taken from Constante.Campo. Get and the lists above use them to address the
        /// table's columns.
        /// </summary>
        public class Campos
        {
            public Campos() { }
            public static String Codigo = Constante.Campo.Codigo;
            public static String CodDocumento = Constante.Campo.CodDocumento;
            public static String CodStock = Constante.Campo.CodStock;
            public static String Descricao = Constante.Campo.Descricao;
            public static String Custo = Constante.Campo.Custo;
            public static String Taxa = Constante.Campo.Taxa;
            public static String PrecoCompra = Constante.Campo.PrecoCompra;
            public static String Qtdade = Constante.Campo.Qtdade;
            public static String Actual = Constante.Campo.Actual;
            public static String Total = Constante.Campo.Total;
            public static String CodProdutoUnidade = Constante.Campo.CodProdutoUnidade;
            public static String QtdadeUnidade = Constante.Campo.QtdadeUnidade;
            public static String Abreviatura = Constante.Campo.Abreviatura;
            public static String Revendedor = Constante.Campo.Revendedor;
            public static String CodFornecedor = Constante.Campo.CodFornecedor;
        }
    }
}
