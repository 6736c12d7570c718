/*
 * Stores and loads restaurant locations, each a code plus a description. Get loads Descricao for
 * the current Codigo in place. Inserir writes a new row or, when Codigo is already positive,
 * switches to Actualizar, and both send the lists from GetCampos and GetValores to Motor.Conexao.
 * Eliminar removes by Codigo, and static Verificar searches for the same description under another
 * code.
 */
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using Constante = ObteTo.Definicoes.Constante;

namespace ObteTo.Business.Restaurante
{
    public class LocalRentatix
    {
        public static String Tabela = Constante.Tabela.Local;

        public int Codigo { get; set; }
        public String Descricao { get; set; }

        public LocalRentatix()
        {
        }

        public LocalRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// A zero code skips the query. A miss or exception returns a new instance with Codigo 0
        /// rather than null, while a hit returns this with Descricao set.
        /// </summary>
        public LocalRentatix Get()
        {
            try
            {
                if (this.Codigo == 0)
                    return new LocalRentatix();

                DataTable dados = new DataTable();
                dados = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo);

                if (dados.Rows.Count > 0)
                {
                    this.Descricao = dados.Rows[0][LocalRentatix.Campos.Descricao].ToString();

                    return this;
                }

                return new LocalRentatix();
            }
            catch (Exception)
            {
                return new LocalRentatix();
            }
        }

        #region Metodos Privados

        /// <summary>
        /// Only a non-empty Descricao is sent. GetValores repeats the same test so both lists keep
        /// the same length, and an empty description yields two empty lists.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> lista = new List<string>();
            try
            {
                if (!String.IsNullOrEmpty(this.Descricao))
                    lista.Add(Campos.Descricao);
            }
            catch (Exception)
            {
            }
            return lista;
        }

        private List<object> GetValores()
        {
            List<object> lista = new List<object>();
            try
            {
                if (!String.IsNullOrEmpty(this.Descricao))
                    lista.Add(this.Descricao);
            }
            catch (Exception)
            {
            }
            return lista;
        }

        #endregion

        #region Metodos Publicos

        /// <summary>
        /// An object with a positive code is updated instead of inserted. Insert returns only a
        /// bool, so a newly saved object keeps Codigo 0.
        /// </summary>
        public bool Inserir()
        {
            bool b = false;
            if (this.Codigo > 0)
                return this.Actualizar();
            try
            {
                b = Motor.Conexao.Insert(Tabela, this.GetCampos(), this.GetValores());
            }
            catch (Exception)
            {
                return false;
            }
            return b;
        }

        public bool Actualizar()
        {
            bool b = false;
            try
            {
                b = Motor.Conexao.Update(Tabela, this.GetCampos(), this.GetValores(), this.Codigo);
            }
            catch (Exception)
            {
                return false;
            }
            return b;
        }

        /// <summary>
        /// Deletes by Codigo and reports Motor.Conexao's result, or false on an exception.
        /// </summary>
        public bool Eliminar()
        {
            bool b = false;
            try
            {
                b = Motor.Conexao.Delete(Tabela, Campos.Codigo + "=" + this.Codigo);
            }
            catch (Exception)
            {
                return false;
            }
            return b;
        }

        /// <summary>
        /// Returns true if a location other than Codigo has exactly this description, so an edit of
        /// location 4 passes Codigo 4 to exclude itself. Null becomes empty, and backslashes and
        /// single quotes are doubled before the text is placed in the quoted literal. Failures read
        /// as no duplicate.
        /// </summary>
        public static Boolean Verificar(String descricao, int Codigo = 0)
        {
            DataTable dt_conta = new DataTable();
            try
            {
                String descricaoSegura = (descricao ?? String.Empty).Replace("\\", "\\\\").Replace("'", "''");
                String SELECT = String.Format("select * from local where Descricao = '{0}' and codigo != {1};",
                                               descricaoSegura, Codigo);
                object obj_conta = Motor.Conexao.Select(SELECT);
                dt_conta = (DataTable)obj_conta;
                if (dt_conta.Rows.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Column names shared by Get and GetCampos.
        /// </summary>
        public class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string Descricao = Constante.Campo.Descricao;
        }

        #endregion
    }
}
