/*
 * Maps rows of the units table onto UnidadeRentatix objects that hold a description and a unit
 * value. Get fills an instance whose Codigo is set, returning itself on a match and a fresh empty
 * object otherwise. Inserir updates through Actualizar when Codigo is set and inserts otherwise,
 * and both send the index-matched column and value lists from GetCampos and GetValores. Eliminar
 * deletes the row whose code equals Codigo.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EvsaLin
{
    public class UnidadeRentatix
    {
        #region Modelo
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Unidade { get; set; }

        #endregion


        #region Constructor

        public UnidadeRentatix()
        {

        }

        /// <summary>
        /// Only sets Codigo through Conversor.GetNumero; Get loads Descricao and Unidade.
        /// </summary>
        public UnidadeRentatix(object Codigo)
        {
            this.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Codigo);
        }

        #endregion

        #region metodos
        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.Unidades;

        public class Campos
        {
            public Campos()
            {
            }

            public static string Codigo = ObteTo.Definicoes.Constante.Campo.Codigo;
            public static string Descricao = ObteTo.Definicoes.Constante.Campo.Descricao;
            public static string Unidade = ObteTo.Definicoes.Constante.Campo.Unidade;
        }

        /// <summary>
        /// Returns a new empty instance with Codigo 0 when Codigo is 0, when no row matches, or
        /// when the lookup throws. Use the returned object rather than this instance, which is left
        /// unchanged on a miss.
        /// </summary>
        public UnidadeRentatix Get()
        {
            try
            {
                if (Codigo == 0)
                    return new UnidadeRentatix();

                // The local DataTable named Tabela hides the static table name, so the static
                // field is reached through UnidadeRentatix.Tabela.
                System.Data.DataTable Tabela = ObteTo.Business.Motor.BuscarTabela_com_Criterio(UnidadeRentatix.Tabela, ObteTo.Definicoes.Constante.Campo.Codigo + " =" + Codigo.ToString());

                if (Tabela.Rows.Count > 0)
                {
                    // Only the first matching row is read.
                    Descricao = Tabela.Rows[0][Campos.Descricao].ToString();
                    Unidade = Tabela.Rows[0][Campos.Unidade].ToString();
                }
                else
                {
                    return new UnidadeRentatix();
                }
                return this;
            }
            catch (Exception)
            {
                return new UnidadeRentatix();
            }
        }

        /// <summary>
        /// Adds Descricao and then Unidade, each only when it is non-empty, and GetValores must
        /// follow the same order. With both empty, the lists are empty. Example: Descricao Caixa
        /// with an empty Unidade gives the single column Descricao with the value Caixa.
        /// </summary>
        private System.Collections.Generic.List<string> GetCampos()
        {

            System.Collections.Generic.List<string> lst_Campos = new System.Collections.Generic.List<string>();

            try
            {
                if (!string.IsNullOrEmpty(this.Descricao))
                {
                    lst_Campos.Add(Campos.Descricao);
                }
                if (!string.IsNullOrEmpty(this.Unidade))
                {
                    lst_Campos.Add(Campos.Unidade);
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
                if (!string.IsNullOrEmpty(this.Unidade))
                {
                    lstDados.Add(Unidade);
                }
            }
            catch (Exception)
            {

            }


            return lstDados;
        }

        /// <summary>
        /// A Codigo above 0 routes to Actualizar; otherwise a new row is inserted. Returns false on
        /// an exception.
        /// </summary>
        public bool Inserir()
        {
            bool result = false;


            if (this.Codigo > 0)
            {
                return this.Actualizar();
            }
            else
            {
                try
                {
                    result = ObteTo.Business.Motor.Conexao.Insert(Tabela, GetCampos(), this.GetValores());
                    return result;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Passes Codigo to Update as the row key. An empty Descricao or Unidade is left out of the
        /// Update call instead of being written as empty.
        /// </summary>
        public bool Actualizar()
        {
            bool result = false;

            try
            {

                result = ObteTo.Business.Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), this.Codigo);
                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the rows whose code equals Codigo, so a Codigo of 0 gives the criterion codigo =
        /// 0. Returns false on an exception.
        /// </summary>
        public bool Eliminar()
        {
            bool result = false;
            try
            {
                result = ObteTo.Business.Motor.Conexao.Delete(Tabela, Campos.Codigo + " = " + this.Codigo.ToString());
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
