/*
 * Loads and saves rows of the country table, which has a code and a description. Get fills
 * Descricao from the row matching Codigo, and Inserir writes a new row from the description.
 * Errors are logged to Debug and turn into a blank instance or false.
 */
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace Comunicacao
{
    public class PaisesRentatix
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public PaisesRentatix()
        {

        }
        public PaisesRentatix(object Codigo)
        {
            this.Codigo = Codigo.GetNumero();
        }
        public class Campos
        {
            public static string Codigo = Campo.Codigo;
            public static string Descricao = Campo.Descricao;
        }
        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.Paises;

        /// <summary>
        /// Returns this instance with Descricao filled, or a new blank instance when Codigo is 0,
        /// no row matches or the query throws; ProvinciasRentatix.Get ignores the result and relies
        /// on this instance being filled.
        /// </summary>
        public PaisesRentatix Get()
        {
            try
            {
                if (Codigo == 0) return new PaisesRentatix();
                DataTable Dados = Motor.BuscarTabela_com_Criterio(Tabela, Campo.Codigo + " =" + Codigo.ToString());
                if (Dados.Rows.Count > 0)
                {
                    Descricao = Dados.Rows[0][Campos.Descricao].ToString();
                    return this;
                }
                return new PaisesRentatix();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                return new PaisesRentatix();
            }
        }

        /// <summary>
        /// Lists the description column only when Descricao is set; GetValores tests the same
        /// condition so the two lists stay the same length.
        /// </summary>
        List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao)) Campos.Add(PaisesRentatix.Campos.Descricao);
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
        /// Always inserts, even when Codigo is set, and does not read back the new code.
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
