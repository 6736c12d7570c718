/*
 * Reads and writes rows of the stock table, where each row is one product's quantity in one
 * warehouse, and builds reporting queries over stock, products, units and documents. Instances
 * load a row with Get or GetFromCodProduto, optionally cascading into the warehouse and product
 * objects, and save it back through Inserir or Actualizar. Both save paths build parallel column
 * and value lists from the same conditions. The static helpers send SQL text through
 * Business.Motor.Conexao and return a DataTable, array or code, and they return empty results or
 * zero when an exception is thrown. Several queries limit results to the company in
 * Business.Motor.Empresa.
 */
using ObteTo.Database;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Business = ObteTo.Business;

namespace EvsaLin
{
    public class StockRentatix
    {
        public int Codigo { get; set; }
        /// <summary>
        /// Created up front so that loading can assign Armazem.Codigo directly and GetCampos can
        /// read it without a null check.
        /// </summary>
        public ArmazemRentatix Armazem = new ArmazemRentatix();
        public ProdutoRentatix Produto = new ProdutoRentatix();
        public Double Qtdade { get; set; }
        public int status { get; set; }
        public int Inventario { get; set; }

        /// <summary>
        /// Table and column names come from shared constants, so the SQL built here and by
        /// Business.Motor use the same identifiers.
        /// </summary>
        public static String Tabela = ObteTo.Definicoes.Constante.Tabela.Stock;
        public class Campos
        {
            public static String Codigo = ObteTo.Definicoes.Constante.Campo.Codigo;
            public static String CodArmazem = ObteTo.Definicoes.Constante.Campo.CodArmazem;
            public static String CodProduto = ObteTo.Definicoes.Constante.Campo.CodProduto;
            public static String Qtdade = ObteTo.Definicoes.Constante.Campo.Qtdade;
            public static String Inventario = ObteTo.Definicoes.Constante.Campo.Inventario;
            public static String Status = ObteTo.Definicoes.Constante.Campo.status;
        }
        public StockRentatix() { }
        public StockRentatix(Object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Loads by this.Codigo and, on success, returns this with its fields filled from the first
        /// matching row. When Codigo is 0, no row matches or an exception is thrown, it returns a
        /// new blank object instead, so callers must use the returned reference. When ciclos is
        /// above zero, the warehouse and product are loaded too, and ciclos is passed on unchanged
        /// to the product.
        /// </summary>
        public StockRentatix Get(int ciclos)
        {
            try
            {
                if (this.Codigo == 0) return new StockRentatix();

                DataTable Dados = Business.Motor.BuscarTabela_com_Criterio(StockRentatix.Tabela, ObteTo.Definicoes.Constante.Campo.Codigo + " =" + this.Codigo.ToString());
                if (Dados.Rows.Count > 0)
                {
                    this.Armazem.Codigo = Conversor.GetNumero(Dados.Rows[0][StockRentatix.Campos.CodArmazem]);
                    this.Produto.Codigo = Conversor.GetNumero(Dados.Rows[0][StockRentatix.Campos.CodProduto]);
                    this.Qtdade = Conversor.GetDouble(Dados.Rows[0][StockRentatix.Campos.Qtdade]);
                    this.Inventario = Conversor.GetNumero(Dados.Rows[0][StockRentatix.Campos.Inventario]);
                    this.status = Conversor.GetNumero(Dados.Rows[0][StockRentatix.Campos.Status]);

                    if (ciclos > 0)
                    {
                        this.Armazem.Get();
                        this.Produto.Get(ciclos);
                    }
                    return this;
                }
                else
                    return new StockRentatix();
            }
            catch (Exception e)
            {
                return new StockRentatix();
            }
        }
        /// <summary>
        /// Works like Get, but looks the row up by product code and also sets Codigo from it. Only
        /// the first row returned is used, so for a product stocked in several warehouses, the
        /// warehouse picked depends on the row order the query returns.
        /// </summary>
        public StockRentatix GetFromCodProduto(int ciclos, int CodProduto)
        {
            try
            {
                if (CodProduto == 0) return new StockRentatix();

                DataTable Dados = Business.Motor.BuscarTabela_com_Criterio(StockRentatix.Tabela, ObteTo.Definicoes.Constante.Campo.CodProduto + " =" + CodProduto.ToString());
                if (Dados.Rows.Count > 0)
                {
                    this.Codigo = Conversor.GetNumero(Dados.Rows[0][StockRentatix.Campos.Codigo]);
                    this.Armazem.Codigo = Conversor.GetNumero(Dados.Rows[0][StockRentatix.Campos.CodArmazem]);
                    this.Produto.Codigo = Conversor.GetNumero(Dados.Rows[0][StockRentatix.Campos.CodProduto]);
                    this.Qtdade = Conversor.GetDouble(Dados.Rows[0][StockRentatix.Campos.Qtdade]);
                    this.Inventario = Conversor.GetNumero(Dados.Rows[0][StockRentatix.Campos.Inventario]);
                    this.status = Conversor.GetNumero(Dados.Rows[0][StockRentatix.Campos.Status]);

                    if (ciclos > 0)
                    {
                        this.Armazem.Get();
                        this.Produto.Get(ciclos);
                    }
                    return this;
                }
                            else
                                return new StockRentatix();
                        }
            catch (Exception e)
            {
                return new StockRentatix();
            }
        }
        /// <summary>
        /// Returns the stock code of a non-internal product in the given warehouse whose
        /// description or barcode matches the text. The pattern has no added wildcards, so plain
        /// text must match the whole value, although any % or _ the caller includes still act as
        /// wildcards. It returns 0 when nothing matches or the query fails.
        /// </summary>
        public static int getCodStockProdutoBarra(string descricaoBarra, int codArmazem)
        {
            int cod = 0;
            try
            {
                // Each value is passed through EscaparTexto before it is placed inside the quoted
                // LIKE literal.
                string criterio = "select stock.codigo from stock join produtos on stock.codproduto=produtos.codigo where produtos.interno=0 and codarmazem=" + codArmazem.ToString()
                    + " and (produtos.descricao like '" + EscaparTexto(descricaoBarra) + "' or produtos.barra like '" + EscaparTexto(descricaoBarra) + "')";
               
                object obj=Business.Motor.Conexao.Select(criterio);

                DataTable Dados = (DataTable)obj;
              
                    if (Dados.Rows.Count > 0)
                    {
                        cod = Conversor.GetNumero(Dados.Rows[0][0]);
                    }
            }
            catch (Exception e)
            {
            }
            return cod;
        }
        /// <summary>
        /// Searches active stock (status 1) in one warehouse by partial description or barcode and
        /// by partial family name. Joining produtounidade yields one row per unit defined for the
        /// product, with the quantity expressed in that unit. For example, 24 in stock with a unit
        /// of quantity 12 gives 2. A null Descricao or familia becomes an empty pattern, which
        /// matches every non-null value.
        /// </summary>
        public static DataTable BuscarListaProduto(int CodArmazem, String Descricao, Boolean Servico, string familia)
        {
            DataTable Dados = new DataTable();

            try
            {
                String criterio = "select stock.Codigo, produtos.Descricao, stock.Qtdade/produtounidade.Qtdade as Qtdade, unidades.Unidade, produtos.Servico, produtounidade.precovenda as Preco from stock";
                criterio += " join produtos on produtos.Codigo=stock.CodProduto join produtounidade on produtounidade.CodProduto= produtos.Codigo";
                criterio = criterio + " join unidades on unidades.Codigo=produtounidade.CodUnidade join familias on familias.Codigo = produtos.CodFamilia where stock.status=1 and produtos.Servico= " + (Servico == true ? "1" : "0") + " and stock.CodArmazem=" + CodArmazem + " and (produtos.Descricao like '%" + EscaparTexto(Descricao) + "%' or produtos.Barra like '%" + EscaparTexto(Descricao) + "%')  and familias.Descricao like '%" + EscaparTexto(familia) + "%' ";
                object obj = Business.Motor.Conexao.Select(criterio);

               
                Dados = (DataTable)obj;
            }
            catch (Exception e)
            {
            }

            return Dados;
        }

        /// <summary>
        /// Returns the descriptions of all products with the given service flag, whether or not
        /// they have stock. An empty array is returned when there are no rows or the query fails.
        /// </summary>
        public static string[] ListaArtigos(Boolean servico)
        {
            DataTable Dados = new DataTable();
            string[] Lista = new string[0];

            try
            {

                string criterio = "select produtos.Descricao as list from produtos";
                criterio = criterio + " where produtos.Servico= " + (servico == true ? 1 : 0).ToString();
                object obj = Business.Motor.Conexao.Select(criterio);


                Dados = (DataTable)obj;
                if (Dados.Rows.Count > 0)
                {
                    Lista = new string[Dados.Rows.Count];
                    for (int i = 0; i < Dados.Rows.Count; i++) Lista[i] = Conversor.GetString(Dados.Rows[i][0]);
                }
            }
            catch
            {

            }

            return Lista;
        }
        
        /// <summary>
        /// criterio is raw SQL that is appended after "and", so it must be a complete condition
        /// such as "1=1". If it is empty, the statement is malformed, the exception is swallowed
        /// and an empty table comes back. Only active stock in the current company's warehouses is
        /// listed, sorted by description.
        /// </summary>
        public static DataTable StockVenda( string criterio)
        {
            DataTable Dados = new DataTable();
            try
            {
                string sql = "select produtos.descricao, stock.qtdade from stock join produtos on produtos.codigo = stock.codproduto";
                sql = sql + " join armazem on armazem.codigo = stock.codarmazem where stock.status = 1 and armazem.codempresa = " + Business.Motor.Empresa.Codigo.ToString() + " and " + criterio + " order by descricao";
                object obj = Business.Motor.Conexao.Select(sql);
                
                Dados = (DataTable)obj;
            }
            catch (Exception e)
            {

            }
            return Dados;
        }
        /// <summary>
        /// Lists prices per product unit for products stocked in any warehouse of the current
        /// company. Because stock is joined per warehouse, a product held in two warehouses appears
        /// twice for each unit. Unlike the other reports, there is no status filter, and criterio
        /// must be a non-empty SQL condition.
        /// </summary>
        public static DataTable StockListaPreco(string criterio)
        {
            DataTable Dados = new DataTable();
            try
            {
                string sql = string.Format(@"select produtos.Descricao, produtounidade.PrecoVenda as Preco, unidades.Abreviatura from produtounidade 
                                join produtos on produtos.Codigo = produtounidade.CodProduto
                                join unidades on unidades.Codigo = produtounidade.CodUnidade
                                join stock on stock.CodProduto = produtos.Codigo
                                join armazem on armazem.Codigo = stock.CodArmazem
                                where armazem.CodEmpresa = {0} and {1} order by produtos.Descricao", Business.Motor.Empresa.Codigo, criterio);
                object obj = Business.Motor.Conexao.Select(sql);


                Dados = (DataTable)obj;
            }
            catch (Exception e)
            {

            }
            return Dados;
        }
        /// <summary>
        /// Values the inventory: active, non-service stock with a positive quantity, priced with
        /// the unit whose code is 1. Total is price times quantity, so 4 units at 2.5 give 10.
        /// </summary>
        public static DataTable StockInventario( string criterio)
        {
            DataTable Dados = new DataTable();
            try
            {
                String sql = "select produtos.descricao, stock.qtdade, produtounidade.precovenda as Preco, (produtounidade.precovenda * stock.qtdade) as Total from stock";
                sql += " join produtos on produtos.codigo = stock.codproduto join produtounidade on produtounidade.codproduto=produtos.codigo";
                sql = sql + " join armazem on armazem.codigo = stock.codarmazem where stock.status = 1 and stock.qtdade>0 and produtos.servico=0 and  produtounidade.codunidade =1 and armazem.codempresa = " + Business.Motor.Empresa.Codigo.ToString() + " and  " + criterio + " order by descricao";
                object obj = Business.Motor.Conexao.Select(sql);


                Dados = (DataTable)obj;
            }
            catch (Exception e)
            {

            }
            return Dados;
        }
  /// <summary>
  /// Sums entries per stock-entry description for closed documents of the current company whose
  /// date falls in the range, with BETWEEN including both ends. Entrada is qtdade times
  /// qtdadeunidade, for example 3 boxes of 12 giving 36. Actual is the remaining amount, and Saida
  /// is the difference, so an Actual of 10 gives a Saida of 26.
  /// </summary>
  public static DataTable StockEntradaSaida( DateTime Inicio, DateTime Termino, string Criterio)
        {
            DataTable Dados = new DataTable();
            try
            {
                String sql = "select stockentrada.descricao, sum(stockentrada.qtdade * stockentrada.qtdadeunidade) as entrada, sum(stockentrada.qtdade * stockentrada.qtdadeunidade - stockentrada.actual) as Saida, sum(stockentrada.actual) as Actual from stockentrada";
                sql += " join documentos on documentos.codigo = stockentrada.coddocumento join stock on stock.codigo=stockentrada.codstock join produtos on produtos.codigo=stock.codproduto";
                sql = sql + " where documentos.estado like 'FECHADO' and documentos.codempresa = " + Business.Motor.Empresa.Codigo.ToString() + " and " + Criterio + " and documentos.data between '" + Business.Motor.GetDataMysql(Inicio) + "' and '" + Business.Motor.GetDataMysql(Termino) + "'";
                sql += " group by stockentrada.descricao order by stockentrada.descricao "; 
                object obj = Business.Motor.Conexao.Select(sql);


                Dados = (DataTable)obj;
            }
            catch (Exception e)
            {

            }
            return Dados;
        }
        /// <summary>
        /// Returns the first column of the first stock row for this product and warehouse, which is
        /// read as the stock code. It returns 0 when there is no row or the lookup fails.
        /// </summary>
        public static int GetByProdutoArmazem(int CodProduto, int CodArmazem)
        {
            int cod = 0;
            try
            {

                String sql = " Codproduto=" + CodProduto.ToString() + " and codarmazem =" + CodArmazem.ToString();
                DataTable Dados = Business.Motor.BuscarTabela_com_Criterio(StockRentatix.Tabela, sql);
                if (Dados.Rows.Count > 0)
                {
                    cod = Conversor.GetNumero(Dados.Rows[0][0]);
                }


            }
            catch (Exception e)
            {

            }
            return cod;
        }
        /// <summary>
        /// Must apply exactly the same conditions, in the same order, as GetValores, because the
        /// two lists are paired by position. Warehouse and product are left out when their code is
        /// 0, so an update keeps the stored value. Inventario and status are left out only when
        /// negative, and Qtdade is always included.
        /// </summary>
        List<String> GetCampos()
        {
            List<String> Campos = new List<string>();
            try
            {
                if (this.Armazem.Codigo > 0) Campos.Add(StockRentatix.Campos.CodArmazem);
                if (this.Produto.Codigo > 0) Campos.Add(StockRentatix.Campos.CodProduto);
                Campos.Add(StockRentatix.Campos.Qtdade);
                if (this.Inventario >= 0) Campos.Add(StockRentatix.Campos.Inventario);
                if (this.status >= 0) Campos.Add(StockRentatix.Campos.Status);

            }
            catch (Exception e)
            {

            }
            return Campos;
        }
        List<Object> GetValores()
        {
            List<Object> Valores = new List<Object>();
            try
            {
                if (this.Armazem.Codigo > 0) Valores.Add(this.Armazem.Codigo);
                if (this.Produto.Codigo > 0) Valores.Add(this.Produto.Codigo);
                Valores.Add(this.Qtdade);
                if (this.Inventario >= 0) Valores.Add(this.Inventario);
                if (this.status >= 0) Valores.Add(this.status);
            }
            catch (Exception e)
            {

            }
            return Valores;
        }
        /// <summary>
        /// A positive Codigo turns the call into an update. Otherwise the row is created empty and
        /// active, with quantity and inventory 0 and status 1, overriding whatever the caller set.
        /// The new key is stored in Business.Motor.Carrega.Codigo, not in this.Codigo, so callers
        /// must read it from there.
        /// </summary>
        public Boolean Inserir()
        {
            Boolean Inserido = false;

            if (this.Codigo > 0)
                return this.Actualizar();
            else
            {
                this.Qtdade = 0;
                this.Inventario = 0;
                this.status = 1;
                try
                {
                    Business.Motor.Carrega.Codigo = Business.Motor.Conexao.InsertGetCodigo(StockRentatix.Tabela, this.GetCampos(), this.GetValores());
                    // Success is judged only by getting a positive key back from the insert.
                    if (Conversor.GetNumero(Business.Motor.Carrega.Codigo) > 0)
                    {
                        Inserido = true;
                    }
                }
                catch (Exception e)
                {
                    return false;
                }

                return Inserido;
            }
        }
        /// <summary>
        /// Writes the columns chosen by GetCampos to the row with this.Codigo. It returns the
        /// connection's result, or false if an exception is thrown.
        /// </summary>
        public Boolean Actualizar()
        {
            Boolean Actualizado = false;
            try
            {
                Actualizado = Business.Motor.Conexao.Update(StockRentatix.Tabela, this.GetCampos(), this.GetValores(), this.Codigo);
            }
            catch (Exception e)
            {

                return false;
            }

            return Actualizado;
        }
        public DataTable MostrarProdutoArmazemPadrao()
        {
            DataTable Dados = new DataTable();
            try
            {
             
            }
            catch (Exception e)
            {
            }

            return Dados;
        }
        /// <summary>
        /// Read-modify-write: loads the row without cascading, adds Qtdade, and saves. The saved
        /// row rewrites the other columns with the values just read. Exceptions are swallowed, and
        /// the caller gets no indication of success.
        /// </summary>
        public static void AumetarStock(int CodStock, double Qtdade)
        {
            try
            {
                StockRentatix st = new StockRentatix(CodStock).Get(0);
                st.Qtdade += Qtdade;
                st.Actualizar();
            }
            catch
            {

            }

        }
         /// <summary>
         /// Mirrors AumetarStock with subtraction; nothing here stops the quantity from going below
         /// zero.
         /// </summary>
         public static void DiminuirStock(int CodStock, double Qtdade)
        {
            try
            {
                StockRentatix st = new StockRentatix(CodStock).Get(0);
                st.Qtdade -= Qtdade;
                st.Actualizar();
            }
            catch
            {

            }

        }
        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a single-quoted SQL
        /// literal, turning O'Neil into O''Neil. Null is returned as null, and string concatenation
        /// then inserts nothing.
        /// </summary>
        private static string EscaparTexto(string valor)
        {
            return valor == null ? null : valor.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
