/*
 * Maps rows of the document type table onto TipoDocumentoRentatix objects and reads and writes
 * them through Motor and its Conexao. An instance built with a code is filled by Get, which
 * returns itself when a row matches and a fresh empty object otherwise. GetByDescricao does the
 * same lookup by description and fills a new object. TipoDocumentoPOS returns a code and
 * description table of the types whose Pos column is 1, narrowed further when the active module is
 * the energy module. Inserir writes a new row from the matching column and value lists built by
 * GetCampos and GetValores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ObteTo.Utilidades;
using ObteTo.Business;
using ObteTo.Definicoes;

namespace EvsaLin
{
    public class TipoDocumentoRentatix
    {
        #region Modelo
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Abreviatura { get; set; }
        public string Stock { get; set; }
        public string Financeiro { get; set; }
        public int POS { get; set; }

        #endregion


        #region Constructor

        public TipoDocumentoRentatix()
        {

        }

        /// <summary>
        /// Only sets Codigo, converted by Conversor.GetNumero; the other properties stay unset
        /// until Get is called.
        /// </summary>
        public TipoDocumentoRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        #endregion

        #region metodos
        public static string Tabela = Constante.Tabela.TipoDocumento;

        /// <summary>
        /// Holds the column names used as keys when reading rows and as the column list passed to
        /// Insert.
        /// </summary>
        public class Campos
        {
            public Campos()
            {
            }

            public static string Codigo = Constante.Campo.Codigo;
            public static string Descricao = Constante.Campo.Descricao;
            public static string Abreviatura = Constante.Campo.Abreviatura;
            public static string Financeiro = Constante.Campo.Financeiro;
            public static string Stock = Constante.Campo.Stock;
            public static string POS = Constante.Campo.Pos;
        }

        /// <summary>
        /// Returns this when a row matches, otherwise a new empty instance with Codigo 0. Callers
        /// should use the returned object, because on a miss this instance is left as it was, and
        /// on an error it may be partly filled.
        /// </summary>
        public TipoDocumentoRentatix Get()
        {
            try
            {
                if (Codigo == 0)
                    return new TipoDocumentoRentatix();

                // The local DataTable named Tabela hides the static table name, so the static
                // field has to be reached through the class name TipoDocumentoRentatix.Tabela.
                System.Data.DataTable Tabela = ObteTo.Business.Motor.BuscarTabela_com_Criterio(TipoDocumentoRentatix.Tabela, ObteTo.Definicoes.Constante.Campo.Codigo + " =" + Codigo.ToString());

                if (Tabela.Rows.Count > 0)
                {
                    // Only the first matching row is read.
                    Descricao = Tabela.Rows[0][Campos.Descricao].ToString();
                    Abreviatura = Tabela.Rows[0][Campos.Abreviatura].ToString();
                    this.Financeiro = Tabela.Rows[0][Campos.Financeiro].ToString();
                    this.Stock = Tabela.Rows[0][Campos.Stock].ToString();
                    this.POS = Conversor.GetNumero(Tabela.Rows[0][Campos.POS]);
                }
                else
                {
                    return new TipoDocumentoRentatix();
                }
                return this;
            }
            catch (Exception)
            {
                return new TipoDocumentoRentatix();
            }
        }

        /// <summary>
        /// Returns an empty table if either query throws.
        /// </summary>
        public static System.Data.DataTable TipoDocumentoPOS()
        {
            DataTable DtDados = new DataTable();
            try
            {
                DtDados = Motor.Conexao.Select("select codigo, descricao  from tipodocumento where Pos = 1;");
                // In the energy module, the first result is replaced by a second query that also
                // excludes the row with code 2.
                if (ObteTo.Business.Motor.Modulo == Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Modulos, Constante.Modulos.ENERGIA))
                {
                    DtDados = Motor.Conexao.Select("select codigo, descricao  from tipodocumento where Pos = 1 and Codigo != 2;");
                }
            }
            catch
            {
            }
            return DtDados;
        }

        /// <summary>
        /// Matches with like, so wildcard characters in Descricao work as patterns, and null is
        /// treated as empty. Returns the first matching row in a new object, or an empty instance
        /// with Codigo 0 when nothing matches or the lookup fails.
        /// </summary>
        public static TipoDocumentoRentatix GetByDescricao(string Descricao)
        {
            TipoDocumentoRentatix dados = new TipoDocumentoRentatix();
            try
            {
                // Backslashes and single quotes are doubled so that the value stays inside the
                // quoted literal; for example, d'água becomes d''água.
                DataTable Tabela = Motor.BuscarTabela_com_Criterio(TipoDocumentoRentatix.Tabela, TipoDocumentoRentatix.Campos.Descricao + " like '" + (Descricao ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'");

                if (Tabela.Rows.Count > 0)
                {
                    dados.Codigo = Conversor.GetNumero(Tabela.Rows[0][Campos.Codigo]);
                    dados.Descricao = Tabela.Rows[0][Campos.Descricao].ToString();
                    dados.Abreviatura = Tabela.Rows[0][Campos.Abreviatura].ToString();
                    dados.Financeiro = Tabela.Rows[0][Campos.Financeiro].ToString();
                    dados.Stock = Tabela.Rows[0][Campos.Stock].ToString();
                    dados.POS = Conversor.GetNumero(Tabela.Rows[0][Campos.POS]);
                }
                else
                {
                    return new TipoDocumentoRentatix();
                }
            }
            catch (Exception)
            {
                return new TipoDocumentoRentatix();
            }
            return dados;
        }

        /// <summary>
        /// GetCampos and GetValores must add entries in the same order and under the same
        /// conditions, because Insert receives them as index-matched column and value lists.
        /// </summary>
        private System.Collections.Generic.List<string> GetCampos()
        {

            System.Collections.Generic.List<string> lst_Campos = new System.Collections.Generic.List<string>();

            try
            {
                // Only Descricao is written, and only when it is non-empty. Abreviatura, Stock,
                // Financeiro and POS are never sent by Inserir.
                if (!string.IsNullOrEmpty(this.Descricao))
                {
                    lst_Campos.Add(Campos.Descricao);
                }

            }
            catch (Exception)
            {
            }
            return lst_Campos;
        }

        private System.Collections.Generic.List<object> GetValores()
        {

            System.Collections.Generic.List<object> lstDados = new System.Collections.Generic.List<object>();

            try
            {
                if (!string.IsNullOrEmpty(this.Descricao))
                {
                    lstDados.Add(Descricao);
                }
            }
            catch (Exception)
            {

            }


            return lstDados;
        }

        /// <summary>
        /// Inserts without checking Codigo and returns false on an exception. With Descricao empty,
        /// both lists passed to Insert are empty.
        /// </summary>
        public bool Inserir()
        {
            bool result = false;
            try
            {
                result = Motor.Conexao.Insert(Tabela, GetCampos(), this.GetValores());
                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
