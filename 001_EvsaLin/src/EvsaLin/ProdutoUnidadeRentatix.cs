/*
 * Maps one row of the product-unit table to and from the database through ObteTo.Business.Motor. A
 * row links a product to a unit and carries its quantity, cost, prices and active flag. Get loads
 * a row by Codigo, and GetDataRows fills the object from a row already fetched; both can cascade
 * loads into Produto and Unidade when ciclos is positive. Inserir and Actualizar write through the
 * column and value lists built by GetCampos and GetValores, which are paired by position. Static
 * helpers query by product and unit, read the prices of the unit described as "UNIDADE", check for
 * active duplicates and list a product's active units.
 */
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvsaLin
{
    /// <summary>
    /// Produto Unidade
    /// </summary>
    public class ProdutoUnidadeRentatix : ObteTo.Definicoes.BaseRentatix
    {

        /// <summary>
        /// Tabela
        /// </summary>
        public static string Tabela = Constante.Tabela.ProdutoUnidade;

        /// <summary>
        /// Produto associado a unidade
        /// </summary>
        public ProdutoRentatix Produto = new ProdutoRentatix();
        /// <summary>
        /// Unidade do produto
        /// </summary>
        public UnidadeRentatix Unidade = new UnidadeRentatix();
        /// <summary>
        /// Codigo da unidade do Produto
        /// </summary>
        public int Codigo { get; set; }
        /// <summary>
        /// Quantidade da Unidade do Produto
        /// </summary>
        public double Qtdade { get; set; }
        /// <summary>
        /// Preço de venda
        /// </summary>
        public double PrecoVenda { get; set; }
        /// <summary>
        /// preço da uniadde
        /// </summary>
        public double Preco { get; set; }
        /// <summary>
        /// Se Preco da Unidade
        /// 1 Activo, 
        /// 2 inctivo
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// Campos
        /// </summary>
        public class Campos
        {
            public Campos() { }

            public static string Codigo = Constante.Campo.Codigo;
            public static string CodProduto = Constante.Campo.CodProduto;
            public static string CodUnidade = Constante.Campo.CodUnidade;
            public static string Qtdade = Constante.Campo.Qtdade;
            public static string PrecoVenda = Constante.Campo.PrecoVenda;
            public static string Preco = Constante.Campo.Preco;
            public static string status = Constante.Campo.status;
            public static string Custo = Constante.Campo.Custo;
        }
        /// <summary>
        /// Custo da Unidade
        /// </summary>
        public double Custo { get; set; }
        /// <summary>
        /// Construtor
        /// </summary>
        public ProdutoUnidadeRentatix() { }
        /// <summary>
        /// Construtor com codigo passado
        /// </summary>
        /// <param name="Codigo"></param>
        public ProdutoUnidadeRentatix(object Codigo)
        {
            // The incoming object goes through Conversor.GetNumero, so a raw cell or boxed value
            // can be passed. Only Codigo is set here, so Get must be called to load the other
            // fields.
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Carregar
        /// </summary>
        /// <param name="ciclos">1 carregar todos os do produto, 0 somente a unidade</param>
        /// <returns></returns>
        public ProdutoUnidadeRentatix Get(int ciclos)
        {
            try
            {
                // With no code there is nothing to look up, and a new empty instance is returned
                // instead of this. Callers must use the return value rather than assume this was
                // filled.
                if (this.Codigo == 0) { return new ProdutoUnidadeRentatix(); }
                DataTable g = ObteTo.Business.Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + this.Codigo);
                if (g.Rows.Count > 0)
                {
                    // Only the first matching row is read, and Produto and Unidade receive just
                    // their codes at this point.
                    this.Produto.Codigo = Conversor.GetNumero(g.Rows[0][Campos.CodProduto]);
                    this.Unidade.Codigo = Conversor.GetNumero(g.Rows[0][Campos.CodUnidade]);
                    this.Qtdade = Conversor.GetDouble(g.Rows[0][Campos.Qtdade]);
                    this.Custo = Conversor.GetDouble(g.Rows[0][Campos.Custo]);
                    this.PrecoVenda = Conversor.GetDouble(g.Rows[0][Campos.PrecoVenda]);
                    this.Preco = Conversor.GetDouble(g.Rows[0][Campos.Preco]);
                    this.status = Conversor.GetNumero(g.Rows[0][Campos.status]);
                    // A positive ciclos cascades the load: Produto.Get receives the same ciclos
                    // value, while Unidade.Get takes none. With 0, the related objects keep only
                    // their codes.
                    if (ciclos > 0)
                    {
                        this.Produto.Get(ciclos);
                        this.Unidade.Get();
                    }
                    // On success the same instance is returned, now filled from the row.
                    return this;
                }
                else { return new ProdutoUnidadeRentatix(); }
            }
            catch (Exception Ex)
            {
                // Any failure in the query or the conversions yields a new empty instance, so an
                // error looks the same as a missing row.
                return new ProdutoUnidadeRentatix();
            }
        }
        /// <summary>
        /// Get DataRows
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public ProdutoUnidadeRentatix GetDataRows(DataRow dt, int ciclos)
        {
            try
            {
                if (dt == null) { return new ProdutoUnidadeRentatix(); }
                // Unlike Get, this method does not read Codigo from the row, so Codigo keeps
                // whatever value this instance already had.
                this.Produto.Codigo = Conversor.GetNumero(dt[Campos.CodProduto]);
                this.Unidade.Codigo = Conversor.GetNumero(dt[Campos.CodUnidade]);
                this.Qtdade = Conversor.GetDouble(dt[Campos.Qtdade]);
                this.Custo = Conversor.GetDouble(dt[Campos.Custo]);
                this.PrecoVenda = Conversor.GetDouble(dt[Campos.PrecoVenda]);
                this.Preco = Conversor.GetDouble(dt[Campos.Preco]);
                this.status = Conversor.GetNumero(dt[Campos.status]);
                if (ciclos > 0)
                {
                    this.Produto.Get(ciclos);
                    this.Unidade.Get();
                }
                return this;
            }
            catch (Exception Ex)
            {
                // The row must contain every column named in Campos that is read above. A missing
                // column throws, and the catch then returns an empty instance.
                return new ProdutoUnidadeRentatix();
            }
        }
        /// <summary>
        /// Buscar codigo da Ptuniadde pelo Produto
        /// </summary>
        /// <param name="CodProduto"></param>
        /// <returns></returns>
        public static int GetByProdutoUnidade(int CodProduto, int CodUnidade)
        {
            int Result = 0;
            try
            {
                // The filter matches on both product and unit with no status filter, so inactive
                // rows are found too.
                string Crit = "codproduto =" + CodProduto + " and codunidade=" + CodUnidade;
                DataTable dt = ObteTo.Business.Motor.BuscarTabela_com_Criterio(Tabela, Crit);
                if (dt.Rows.Count > 0)
                {
                    // The first column of the first matching row is read as a number. Result stays
                    // 0 when nothing matches or the query throws.
                    Result = Conversor.GetNumero(dt.Rows[0][0]);
                }
            }
            catch (Exception Ex)
            {
            }
            return Result;
        }
        /// <summary>
        /// Buscar preço da Unidade Padrão
        /// </summary>
        /// <param name="CodProduto"></param>
        /// <returns></returns>
        public static double GetByPrecoUnidade(int CodProduto)
        {
            double Result = 0;
            try
            {
                // The standard unit's code comes from looking up the unit table entry described as
                // "UNIDADE", and that code is concatenated into the criterion.
                string Crit = "codproduto =" + CodProduto + " and codunidade=" + ObteTo.Business.Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE");
                DataTable dt = ObteTo.Business.Motor.BuscarTabela_com_Criterio(Tabela, Crit);
                if (dt.Rows.Count > 0)
                {
                    // The price is read by the literal column name "Preco" rather than through
                    // Campos. The method returns 0 when no row matches or anything throws.
                    Result = Conversor.GetDouble(dt.Rows[0]["Preco"]);
                }
            }
            catch (Exception Ex)
            {

            }
            return Result;
        }
        /// <summary>
        /// Buscar preço da venda na Unidade Padrão
        /// </summary>
        /// <param name="CodProduto"></param>
        /// <returns></returns>
        public static double GetByPrecoVendaUnidade(int CodProduto)
        {
            double Result = 0;
            try
            {
                string Crit = "codproduto =" + CodProduto + " and codunidade=" + ObteTo.Business.Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE");
                DataTable dt = ObteTo.Business.Motor.BuscarTabela_com_Criterio(Tabela, Crit);
                if (dt.Rows.Count > 0)
                {
                    // This reads PrecoVenda instead of Preco and otherwise behaves like
                    // GetByPrecoUnidade, including returning 0 on no match or on error.
                    Result = Conversor.GetDouble(dt.Rows[0]["PrecoVenda"]);
                }
            }
            catch (Exception Ex)
            { }
            return Result;
        }
        /// <summary>
        /// Buscar se existe Unidade
        /// </summary>
        /// <param name="CodProduto"></param>
        /// <returns></returns>
        public static bool VerificarUnidade(int CodProduto, int CodUnidade, int codProdutoUnidade)
        {
            bool Existe = false;
            try
            {
                // Only active rows are considered, following the convention that a status of 1
                // means active.
                string Crit = "codproduto =" + CodProduto + " and codunidade=" + CodUnidade + " and status=1";
                DataTable dt = ObteTo.Business.Motor.BuscarTabela_com_Criterio(Tabela, Crit);
                if (dt.Rows.Count > 0)
                {
                    // A match whose first column equals codProdutoUnidade is the record being
                    // edited, so it does not count as a duplicate. For example, if the active row
                    // holds 7, passing 7 gives false and passing 0 for a new record gives true.
                    // Only the first matching row is compared.
                    if (Conversor.GetNumero(dt.Rows[0][0]) != codProdutoUnidade)
                    {
                        Existe = true;
                    }
                }
            }
            catch (Exception Ex)
            {
            }
            return Existe;
        }
        /// <summary>
        /// Obter preço da Unidade Padrão
        /// </summary>
        /// <param name="CodProduto"></param>
        /// <returns></returns>
        public static double GetPrecoUnidadePadrao(int CodProduto)
        {
            double Result = 0;
            try
            {
                // Same standard-unit criterion as GetByPrecoVendaUnidade, without a status filter: it
                // returns PrecoVenda from whichever matching row comes first.
                DataTable dt = ObteTo.Business.Motor.BuscarTabela_com_Criterio(Tabela, "CodProduto=" + CodProduto + " and codunidade=" + ObteTo.Business.Motor.BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE"));
                if (dt.Rows.Count > 0)
                {
                    Result = Conversor.GetDouble(dt.Rows[0][Campos.PrecoVenda]);
                }
            }
            catch (Exception Ex)
            {
                // Unlike the other static lookups, an error here is rethrown with its original
                // stack instead of becoming 0.
                throw;
            }
            return Result;
        }
        /// <summary>
        /// GetCampos
        /// </summary>
        /// <returns></returns>
        private List<string> GetCampos()
        {
            // The lists from GetCampos and GetValores are paired by position. Each condition and
            // its order here must match GetValores exactly, or values land in the wrong columns.
            List<string> Campos = new List<string>();
            try
            {
                // Product and unit codes are sent only when positive, so an update with a zero
                // code leaves that column untouched. The numeric fields are sent whenever they are
                // non-negative, so their default of 0 is written as well.
                if (this.Produto.Codigo > 0) Campos.Add(ProdutoUnidadeRentatix.Campos.CodProduto);
                if (this.Unidade.Codigo > 0) Campos.Add(ProdutoUnidadeRentatix.Campos.CodUnidade);
                if (this.Qtdade >= 0) Campos.Add(ProdutoUnidadeRentatix.Campos.Qtdade);
                if (this.PrecoVenda >= 0) Campos.Add(ProdutoUnidadeRentatix.Campos.PrecoVenda);
                if (this.Preco >= 0) Campos.Add(ProdutoUnidadeRentatix.Campos.Preco);
                if (this.status >= 0) Campos.Add(ProdutoUnidadeRentatix.Campos.status);
                if (this.Custo >= 0) Campos.Add(ProdutoUnidadeRentatix.Campos.Custo);
            }
            catch (Exception Ex)
            { }
            return Campos;
        }
        /// <summary>
        /// GetValores
        /// </summary>
        /// <returns></returns>
        private List<object> GetValores()
        {
            List<object> Valores = new List<object>();
            try
            {
                // Mirrors GetCampos condition for condition and in the same order.
                if (this.Produto.Codigo > 0) Valores.Add(this.Produto.Codigo);
                if (this.Unidade.Codigo > 0) Valores.Add(this.Unidade.Codigo);
                if (this.Qtdade >= 0) Valores.Add(this.Qtdade);
                if (this.PrecoVenda >= 0) Valores.Add(this.PrecoVenda);
                if (this.Preco >= 0) Valores.Add(this.Preco);
                if (this.status >= 0) Valores.Add(this.status);
                if (this.Custo >= 0) Valores.Add(this.Custo);
            }
            catch (Exception Ex)
            { }
            return Valores;
        }
        /// <summary>
        /// Inserir
        /// </summary>
        /// <returns></returns>
        public bool Inserir()
        {
            bool Resultado = false;
            // An existing code turns the insert into an update, so Inserir can serve as a single
            // save call.
            if (this.Codigo > 0) { return this.Actualizar(); }
            // Status is set before the lists are built, so the new row is stored as active (1).
            // This makes it visible to status-filtered queries such as GetByProduto and
            // VerificarUnidade.
            this.status = 1;
            try
            {
                // Returns whatever the connection's Insert reports; the new row's code is not read
                // back into Codigo.
                Resultado = ObteTo.Business.Motor.Conexao.Insert(Tabela, this.GetCampos(), this.GetValores());
            }
            catch (Exception Ex)
            {
                return false;
            }
            return Resultado;
        }
        /// <summary>
        /// Edictar
        /// </summary>
        /// <returns></returns>
        public bool Actualizar()
        {
            bool Resultado = false;
            try
            {
                // The row is targeted by this.Codigo, so Codigo must be set (for example by Get or
                // the constructor) before this call. Any exception becomes false.
                Resultado = ObteTo.Business.Motor.Conexao.Update(Tabela, this.GetCampos(), this.GetValores(), this.Codigo);
            }
            catch (Exception Ex)
            {
                return false;
            }
            return Resultado;
        }
        /// <summary>
        /// Get por produto
        /// </summary>
        /// <param name="CodProduto"></param>
        /// <returns></returns>
        public static DataTable GetByProduto(int CodProduto)
        {
            DataTable Resultado = new DataTable();
            try
            {
                // Joins to the unit table to get its description and unit columns, and keeps only
                // active rows for the given product.
                string Sql = "select ProdutoUnidade.Codigo, Unidades.Descricao, ProdutoUnidade.Qtdade, ProdutoUnidade.Preco, ProdutoUnidade.PrecoVenda, CodProduto, CodUnidade, status, Custo, unidades.Unidade "
                            + " from ProdutoUnidade join Unidades on Unidades.Codigo = ProdutoUnidade.CodUnidade where CodProduto=" + CodProduto + " and produtounidade.status=1";
                dynamic dynamicDt = ObteTo.Business.Motor.Conexao.Select(Sql);
                // The untyped Select result is cast to DataTable. If anything fails, the empty
                // table created above is returned, so callers see no rows rather than an error.
                Resultado = (DataTable)dynamicDt;
            }
            catch (Exception)
            {

            }
            return Resultado;

        }
        /// <summary>
        /// Saber se existe produto na Unidade
        /// </summary>
        /// <param name="Codunidade"></param>
        /// <returns></returns>
        public static bool TemProdiuto(int Codunidade)
        {
            bool yass = false;
            try
            {
                // There is no status filter here, so inactive product-unit rows also make the unit
                // count as in use.
                string Sql = "select ProdutoUnidade.Codigo, Unidades.Descricao, ProdutoUnidade.Qtdade, ProdutoUnidade.Preco, ProdutoUnidade.PrecoVenda "
                            + " from ProdutoUnidade join Unidades on Unidades.Codigo = ProdutoUnidade.CodUnidade where Unidades.Codigo=" + Codunidade;
                dynamic dynamicDt = ObteTo.Business.Motor.Conexao.Select(Sql);
                DataTable Resultado = dynamicDt;
                // True when at least one row references the unit; false when there are no rows or
                // when any error occurs.
                if (Resultado.Rows.Count > 0)
                {
                    yass = true;
                }
            }
            catch (Exception Ex)
            {

            }

            return yass;
        }
    }
}
