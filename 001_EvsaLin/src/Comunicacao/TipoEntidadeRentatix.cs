/*
 * Loads and saves rows of the entity type table, which holds a code and a description.
 * EntidadeRentatix keeps one of these and calls its Get only when asked to load linked records, so
 * Descricao stays empty until then. Errors are logged to Debug and give a blank instance or false.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Collections.Generic;
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;

namespace Comunicacao
{
    public class TipoEntidadeRentatix
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public TipoEntidadeRentatix()
        {

        }
        public TipoEntidadeRentatix(object Codigo)
        {
            this.Codigo = Codigo.GetNumero();
        }
        public class Campos
        {
            public static string Codigo = Campo.Codigo;
            public static string Descricao = Campo.Descricao;
        }
        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.TipoEntidades;

        /// <summary>
        /// Fills Descricao from the row with this Codigo and returns this instance; a code of 0, a
        /// missing row or a failed query gives a new blank instance and leaves this one unchanged.
        /// </summary>
        public TipoEntidadeRentatix Get()
        {
            try
            {
                if (Codigo == 0) return new TipoEntidadeRentatix();
                DataTable Dados = Motor.BuscarTabela_com_Criterio(Tabela, Campo.Codigo + " =" + Codigo.ToString());
                if (Dados.Rows.Count > 0)
                {
                    Descricao = Dados.Rows[0][Campos.Descricao].ToString();
                    return this;
                }
                return new TipoEntidadeRentatix();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return new TipoEntidadeRentatix();
            }
        }

        /// <summary>
        /// Lists the description column only when it is set, matching GetValores in count and
        /// order.
        /// </summary>
        List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao)) Campos.Add(TipoEntidadeRentatix.Campos.Descricao);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Campos;
        }
        List<object> GetValores()
        {
            List<object> Valores = new List<object>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao)) Valores.Add(Descricao);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return Valores;
        }

        /// <summary>
        /// Inserts a new row from Descricao without checking Codigo and without reading back the
        /// new code; false on an exception.
        /// </summary>
        public bool Inserir()
        {
            bool Resposta = false;
            try
            {
                Resposta = Motor.Conexao.Insert(Tabela, GetCampos(), GetValores());
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return false;
            }
            return Resposta;
        }
    }
}
