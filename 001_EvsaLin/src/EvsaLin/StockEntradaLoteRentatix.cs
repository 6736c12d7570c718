/*
 * Represents a lot of a stock entry, read from and written to the lot table through
 * ObteTo.Business.Motor. A lot has a number or description, expiry days, expired and
 * about-to-expire flags, and manufacture and expiry dates. Get loads a row by Codigo and, when
 * ciclo is positive, cascades into the related Entrada. Inserir either creates a row or, when
 * Codigo is already set, hands off to Actualizar. Both send the column and value lists built by
 * GetCampos and GetValores.
 */
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;

namespace EvsaLin
{
    /// <summary>
    /// StockEntradaLote
    /// </summary>
    public class StockEntradaLoteRentatix
    {
        /// <summary>
        /// Tabela
        /// </summary>
        public static string Tabela = Constante.Tabela.EntradaLote;

        /// <summary>
        /// Codigo
        /// </summary>
        public int Codigo { get; set; }
        /// <summary>
        /// Descrição/ Nº de Lote
        /// </summary>
        public string Descricao { get; set; }
        /// <summary>
        /// Entrada relacionada
        /// </summary>
        public StockEntradaRentatix Entrada = new StockEntradaRentatix();
        /// <summary>
        /// Dias para Expirar
        /// </summary>
        public int Dias { get; set; }
        /// <summary>
        /// Expirado
        /// 0 nao 1 sim
        /// </summary>
        public int Expirado { get; set; }
        /// <summary>
        /// Por Expirar
        /// 0 nao 1 sim
        /// </summary>
        public int PorExpirar { get; set; }
        /// <summary>
        /// Expiracao do lote
        /// </summary>
        public DateTime DataExpiracao { get; set; }
        /// <summary>
        /// Data de fabrico do Lote
        /// </summary>
        public DateTime DataFabrico { get; set; }
        /// <summary>
        /// Campos
        /// </summary>
        public class Campos
        {
            public Campos() { }
            public static string Codigo = Constante.Campo.Codigo;
            public static string Descricao = Constante.Campo.Descricao;
            public static string CodEntrada = Constante.Campo.CodEntrada;
            public static string Dias = Constante.Campo.DiaLote;
            /// <summary>
            /// Expirado
            /// 0 nao 1 sim
            /// </summary>
            public static string Expirado = Constante.Campo.Expirado;
            /// <summary>
            /// Por Expirar
            /// 0 nao 1 sim
            /// </summary>
            public static string PorrExpirar = Constante.Campo.PorExpirar;
            /// <summary>
            /// Expiracao do lote
            /// </summary>
            public static string Expiracao = Constante.Campo.DataVencimento;
            /// <summary>
            /// Data de fabrico do Lote
            /// </summary>
            public static string Fabrico = Constante.Campo.DataFabrico;
        }
        /// <summary>
        /// Construtor
        /// </summary>
        public StockEntradaLoteRentatix() { }
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="Codigo"></param>
        public StockEntradaLoteRentatix(object Codigo)
        {
            // Only Codigo is set here, so Get must follow to load the other fields.
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Obter pelo Codigo
        /// </summary>
        /// <returns>objecto</returns>
        public StockEntradaLoteRentatix Get(int ciclo)
        {
            try
            {
                // A zero code returns a new empty instance rather than this, so the caller must
                // use the return value.
                if (this.Codigo == 0) { return new StockEntradaLoteRentatix(); }
                System.Data.DataTable g = ObteTo.Business.Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + this.Codigo);
                if (g.Rows.Count > 0)
                {
                    this.Descricao = g.Rows[0][Campos.Descricao].ToString();
                    // The entry code is turned into a string before conversion, so a DBNull cell
                    // becomes an empty string first.
                    this.Entrada.Codigo = Conversor.GetNumero(g.Rows[0][Campos.CodEntrada].ToString());
                    this.Dias = Conversor.GetNumero(g.Rows[0][Campos.Dias]);
                    this.Expirado = Conversor.GetNumero(g.Rows[0][Campos.Expirado]);
                    this.PorExpirar = Conversor.GetNumero(g.Rows[0][Campos.PorrExpirar]);
                    // Dates go through Conversor.GetDateTime. Their column names come from Campos,
                    // where Expiracao maps to the DataVencimento constant.
                    this.DataExpiracao = Conversor.GetDateTime(g.Rows[0][Campos.Expiracao]);
                    this.DataFabrico = Conversor.GetDateTime(g.Rows[0][Campos.Fabrico]);
                    // A positive ciclo passes the same value on to Entrada.Get; zero leaves
                    // Entrada holding only its code.
                    if (ciclo > 0)
                    {
                        this.Entrada.Get(ciclo);
                    }
                    return this;
                }
                else { return new StockEntradaLoteRentatix(); }
            }
            catch (Exception Ex)
            {
                // Errors and missing rows both produce an empty instance, so callers cannot tell
                // them apart.
                return new StockEntradaLoteRentatix();
            }
        }

        #region Modificação
        /// <summary>
        /// GetCampos
        /// </summary>
        /// <returns></returns>
        private List<string> GetCampos()
        {
            // Paired by position with GetValores. Each condition and its order must match there,
            // or values shift into the wrong columns.
            List<string> Campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(this.Descricao)) Campos.Add(Constante.Campo.Descricao);
                if (this.Entrada.Codigo > 0) Campos.Add(Constante.Campo.CodEntrada);
                // Dias is sent only when positive, so 0 days cannot be written. The two flags are
                // sent whenever non-negative, so their default of 0 is always written.
                if (this.Dias > 0) Campos.Add(Constante.Campo.DiaLote);
                if (this.Expirado >= 0) Campos.Add(Constante.Campo.Expirado);
                if (this.PorExpirar >= 0) Campos.Add(Constante.Campo.PorExpirar);
                // Unset dates equal default(DateTime) and are left out, so an unfilled date does
                // not overwrite the stored one on update.
                if (this.DataExpiracao != default(DateTime)) Campos.Add(Constante.Campo.DataVencimento);
                if (this.DataFabrico != default(DateTime)) Campos.Add(Constante.Campo.DataFabrico);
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
                if (!string.IsNullOrEmpty(this.Descricao)) Valores.Add(this.Descricao);
                if (this.Entrada.Codigo > 0) Valores.Add(this.Entrada.Codigo);
                if (this.Dias > 0) Valores.Add(this.Dias);
                if (this.Expirado >= 0) Valores.Add(this.Expirado);
                if (this.PorExpirar >= 0) Valores.Add(this.PorExpirar);
                if (this.DataExpiracao != default(DateTime)) Valores.Add(this.DataExpiracao);
                if (this.DataFabrico != default(DateTime)) Valores.Add(this.DataFabrico);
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
            // An existing code turns the insert into an update. Unlike the product-unit class, no
            // status value is forced before inserting.
            if (this.Codigo > 0) { return this.Actualizar(); }
            try
            {
                // Returns the connection's result; the new row's code is not read back into
                // Codigo.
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
                // The row is targeted by this.Codigo, and any exception becomes false.
                Resultado = ObteTo.Business.Motor.Conexao.Update(Tabela, this.GetCampos(), this.GetValores(), this.Codigo);
            }
            catch (Exception Ex)
            {
                return false;
            }
            return Resultado;
        }
        #endregion
    }
}
