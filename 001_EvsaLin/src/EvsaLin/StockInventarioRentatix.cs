/*
 * Maps rows of the stock-inventory table to objects and back, using the same Get,
 * GetCampos/GetValores and Inserir/Actualizar pattern as StockEntradaRentatix. Each row holds
 * codes for a document, stock and product unit, plus a stock figure, a counted quantity, a
 * difference, a price and a total. Unlike the entry class, Inserir does not read back the
 * generated key. Static helpers list a document's rows, either raw or joined with stock, warehouse
 * and product data. FazerInventario applies a count by writing to the stock-entry table and the
 * stock record, not to this table.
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
    /// Nested Documento, Stock and produtoUnidade are always created with the instance, and only
    /// their Codigo is persisted.
    /// </summary>
    public class StockInventarioRentatix
    {
        #region Campos
        public int Codigo { get; set; }
        public String Descricao { get; set; }
        /// <summary>
        /// Stored in the column named by Constante.Campo.Stock. BuscarProdutoInventario reads that
        /// column as stockinventario.stock, aliased estoque.
        /// </summary>
        public double StockFisico { get; set; }
        public double Qtdade { get; set; }
        /// <summary>
        /// The only numeric field GetCampos and GetValores always include, so a negative value is
        /// stored. Negative values of the other numeric fields are left out.
        /// </summary>
        public double Diferenca { get; set; }
        public double Preco { get; set; }
        public double Total { get; set; }
        public String Observacao { get; set; }
        
        public DocumentoRentatix Documento = new DocumentoRentatix();
        public StockRentatix Stock = new StockRentatix();
        public ProdutoUnidadeRentatix produtoUnidade = new ProdutoUnidadeRentatix();
        #endregion

        /// <summary>
        /// Table name used by Get, GetByDocumento, Inserir and Actualizar.
        /// </summary>
        public static string Tabela = Constante.Tabela.StockInventario;

        public StockInventarioRentatix() { }
        /// <summary>
        /// Accepts any object and converts it with Conversor.GetNumero, matching the entry class
        /// constructor.
        /// </summary>
        public StockInventarioRentatix(object Codigo) { this.Codigo = Conversor.GetNumero(Codigo); }

        /// <summary>
        /// Same loading rules as StockEntradaRentatix.Get: any failure yields a new empty instance.
        /// </summary>
        public StockInventarioRentatix Get(int ciclos)
        {
            try
            {
                if (this.Codigo == 0) return new StockInventarioRentatix();
                DataTable Tb = Motor.BuscarTabela_com_Criterio(StockInventarioRentatix.Tabela, Constante.Campo.Codigo + " =" + this.Codigo.ToString());
                if (Tb.Rows.Count <= 0) return new StockInventarioRentatix();
                this.Documento.Codigo = Conversor.GetNumero(Tb.Rows[0][StockInventarioRentatix.Campos.CodDocumento]);
                this.Stock.Codigo = Conversor.GetNumero(Tb.Rows[0][StockInventarioRentatix.Campos.CodStock]);
                this.produtoUnidade.Codigo = Conversor.GetNumero(Tb.Rows[0][StockInventarioRentatix.Campos.CodProdutoUnidade]);
                this.Descricao = Tb.Rows[0][StockInventarioRentatix.Campos.Descricao].ToString();
                this.StockFisico = Conversor.GetDouble(Tb.Rows[0][StockInventarioRentatix.Campos.StockFisico]);
                this.Qtdade = Conversor.GetDouble(Tb.Rows[0][StockInventarioRentatix.Campos.Qtdade]);
                this.Diferenca = Conversor.GetDouble(Tb.Rows[0][StockInventarioRentatix.Campos.Diferenca]);
                this.Preco = Conversor.GetDouble(Tb.Rows[0][StockInventarioRentatix.Campos.Preco]);
                this.Total = Conversor.GetDouble(Tb.Rows[0][StockInventarioRentatix.Campos.Total]);
                this.Observacao = Tb.Rows[0][StockInventarioRentatix.Campos.Observacao].ToString();
              
                // With ciclos 0 or less, the nested objects hold only their codes. Otherwise each
                // gets the same ciclos value.
                if (ciclos <= 0) return this;
                this.Documento.Get(ciclos);
                this.Stock.Get(ciclos);
                this.produtoUnidade.Get(ciclos);
                return this;
            }
            catch (Exception ex)
            {
                return new StockInventarioRentatix();
            }
        }

        /// <summary>
        /// Returns every column of this table for the document, through
        /// Motor.BuscarTabela_com_Criterio. Any exception yields an empty table.
        /// </summary>
        public static DataTable GetByDocumento(int CodDocumento)
        {
            DataTable Tb = new DataTable();
            try
            {
                String criterio = " CodDocumento=" + CodDocumento.ToString();
                Tb = Motor.BuscarTabela_com_Criterio(Tabela, criterio);
            }
            catch (Exception ex)
            {

            }
            return Tb;
        }

        /// <summary>
        /// Must stay aligned with GetValores: same conditions, same order, one value per column.
        /// Codes are added only above 0, strings only when non-empty, and numbers at 0 or more. The
        /// one exception is Diferenca.
        /// </summary>
        private List<String> GetCampos()
        {
            List<String> lista = new List<String>();
            try
            {
                if (this.Documento.Codigo > 0) lista.Add(Campos.CodDocumento);
                if (this.Stock.Codigo > 0) lista.Add(Campos.CodStock);
                if (this.produtoUnidade.Codigo > 0) lista.Add(Campos.CodProdutoUnidade);
                if (!String.IsNullOrEmpty(this.Descricao)) lista.Add(Campos.Descricao);
                if (this.StockFisico >= 0) lista.Add(Campos.StockFisico);
                if (this.Qtdade >= 0) lista.Add(Campos.Qtdade);
                lista.Add(Campos.Diferenca);
                if (this.Preco >= 0) lista.Add(Campos.Preco);
                if (this.Total >= 0) lista.Add(Campos.Total);
                if (!String.IsNullOrEmpty(this.Observacao)) lista.Add(Campos.Observacao);
            }
            catch (Exception ex)
            {
            }
            return lista;
        }

        /// <summary>
        /// Mirror of GetCampos. For example, StockFisico 8, Qtdade 5 and Diferenca -3 add 8, 5 and
        /// -3 at the same positions as their column names.
        /// </summary>
        private List<Object> GetValores()
        {
            List<Object> lista = new List<Object>();
            try
            {
                if (this.Documento.Codigo > 0) lista.Add(this.Documento.Codigo);
                if (this.Stock.Codigo > 0) lista.Add(this.Stock.Codigo);
                if (this.produtoUnidade.Codigo > 0) lista.Add(this.produtoUnidade.Codigo);
                if (!String.IsNullOrEmpty(this.Descricao)) lista.Add(this.Descricao);
                if (this.StockFisico >= 0) lista.Add(this.StockFisico);
                if (this.Qtdade >= 0) lista.Add(this.Qtdade);
                lista.Add(this.Diferenca);
                if (this.Preco >= 0) lista.Add(this.Preco);
                if (this.Total >= 0) lista.Add(this.Total);
                if (!String.IsNullOrEmpty(this.Observacao)) lista.Add(this.Observacao);
            }
            catch (Exception ex)
            {
            }
            return lista;
        }

        /// <summary>
        /// Delegates to Actualizar when Codigo is already set. Insert only returns a bool, so
        /// Codigo stays 0 afterwards, and a second Inserir on the same instance adds another row.
        /// </summary>
        public bool Inserir()
        {
            bool retorno = false;
            if (this.Codigo > 0) return Actualizar();
            try
            {
                retorno = Motor.Conexao.Insert(Tabela, this.GetCampos(), this.GetValores());
            }
            catch (Exception ex)
            {
                return false;
            }
            return retorno;
        }

        /// <summary>
        /// Updates the row keyed by Codigo with the columns GetCampos selects. Exceptions yield
        /// false.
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
        /// Same zero-then-insert sequence as StockEntradaRentatix.FazerInventario. This version
        /// does not apply the product-unit cost override, and it leaves Taxa and PrecoCompra at 0.
        /// </summary>
        public static void FazerInventario(int CodDocumento, int CodStock, int CodProdutoUnidade, double Qtdade, String Descricao)
        {
            try
            {
                // Zeroes Actual in the stock-entry table, not in the inventory table. The insert
                // below runs only when this update succeeds.
                string consulta = "update stockentrada set actual =0 where codstock=" + CodStock.ToString();
                bool r = Motor.Conexao.Update(consulta);

                if (r)
                {
                    // Uses this class's GetUltimoCusto, which does not filter by document type.
                    double custo = GetUltimoCusto(CodStock, CodProdutoUnidade);

                    ProdutoUnidadeRentatix ProdUnidade = new ProdutoUnidadeRentatix((object)CodProdutoUnidade).Get(1);

                    StockEntradaRentatix entrada = new StockEntradaRentatix();
                    entrada.Codigo = 0;
                    entrada.Documento.Codigo = CodDocumento;
                    entrada.ProdutoUnidade.Codigo = CodProdutoUnidade;
                    entrada.Stock.Codigo = CodStock;
                    entrada.Custo = custo;
                    entrada.Qtdade = Qtdade;
                    entrada.Descricao = Descricao;
                    // For example, custo 3 and Qtdade 10 give Total 30. Custo and Total are the
                    // only money fields set, since Taxa and PrecoCompra keep their default 0.
                    entrada.Total = custo * Qtdade;
                    // Abreviatura here comes from the unit's Descricao, whereas the
                    // StockEntradaRentatix version uses Unidade.Unidade.
                    entrada.Abreviatura = ProdUnidade.Unidade.Descricao;
                    entrada.QtdadeUnidade = ProdUnidade.Qtdade;
                    // Actual below and stock.Qtdade afterwards both receive the same computed
                    // amount for ProdUnidade.Codigo.
                    entrada.Actual = Motor.AdicionarQuantidadeUnidade(ProdUnidade.Codigo, Qtdade);
                    entrada.Revendedor = 0;
                    entrada.CodFornecedor = 0;
                    // The stock record is rewritten only after the entry insert returns true, with
                    // Inventario reset to 0.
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
        /// Takes the cost of the newest stock-entry row (highest codigo) for the stock and product
        /// unit, whatever its document type. Returns 0 when none exist or on error.
        /// </summary>
        public static double GetUltimoCusto(int CodStock, int CodProdutoUnidade)
        {
            double retorno = 0;
            try
            {
                String consulta = "select custo from stockentrada where codstock=" + CodStock.ToString() + " and codprodutounidade=" + CodProdutoUnidade.ToString() + " order by codigo desc limit 1";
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

        /// <summary>
        /// Builds display rows for a document's inventory lines. The info column is stock plus
        /// diferenca, so a stock of 10 with diferenca -3 shows 7. Every join is an inner join, so a
        /// line appears only when its stock, warehouse, product unit, product and unit rows all
        /// exist. Any exception returns an empty table.
        /// </summary>
        public static DataTable BuscarProdutoInventario(int CodDocumento)
        {
            DataTable Retorno = new DataTable();

            try
            {
                String comando = String.Format("select stockinventario.Codigo, produtounidade.CodProduto, stockinventario.coddocumento, stockinventario.Descricao, "+
                                "stockinventario.stock as estoque, stockinventario.qtdade, stockinventario.diferenca, (stockinventario.stock + stockinventario.diferenca) as info, "+
                                "armazem.Descricao as Armazem, stock.CodArmazem, produtos.Barra, produtos.CodFamilia from stockinventario "+
                                "join stock on stock.Codigo = stockinventario.CodStock "+
                                "join armazem on armazem.Codigo = stock.CodArmazem "+
								"join produtounidade on produtounidade.codigo = stockinventario.codprodutounidade "+
                                "join produtos on produtos.Codigo = produtounidade.CodProduto "+
                                "join unidades on unidades.codigo = produtounidade.codunidade "+
								"where stockinventario.coddocumento = {0} order by codigo asc", CodDocumento);
                Object resultado = Motor.Conexao.Select(comando);
                Retorno = (DataTable)resultado;
            }
            catch { }

            return Retorno;
        }

        /// <summary>
        /// Column names for this table, resolved from Constante.Campo. StockFisico maps to the
        /// Stock constant.
        /// </summary>
        public class Campos
        {
            public Campos() { }
            public static String Codigo = Constante.Campo.Codigo;
            public static String CodDocumento = Constante.Campo.CodDocumento;
            public static String CodStock = Constante.Campo.CodStock;
            public static String CodProdutoUnidade = Constante.Campo.CodProdutoUnidade;
            public static String Descricao = Constante.Campo.Descricao;
            public static String StockFisico = Constante.Campo.Stock;
            public static String Qtdade = Constante.Campo.Qtdade;
            public static String Diferenca = Constante.Campo.Diferenca;
            public static String Preco = Constante.Campo.Preco;
            public static String Total = Constante.Campo.Total;
            public static String Observacao = Constante.Campo.Observacao;
        }
    }
}
