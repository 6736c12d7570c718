/*
 * Holds a module's code and description. Get reads the description for a known code. Inserir adds
 * a row containing only the description when it is non-empty. No update or delete is available,
 * and Inserir neither returns nor stores the new key.
 */
using ObteTo.Business;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using Definicoes = ObteTo.Definicoes;

namespace EvsaLin
{
    public class ModuloRentatix
    {
        public static string Tabela = Definicoes.Constante.Tabela.Modulos;

        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public class Campos
        {
            public static string Codigo = Definicoes.Constante.Campo.Codigo;
            public static string Descricao = Definicoes.Constante.Campo.Descricao;
        }
        public ModuloRentatix(){ }
        public ModuloRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// A found row fills this instance, which is then returned. A zero code, a missing row or
        /// an exception returns a new empty instance.
        /// </summary>
        public ModuloRentatix Get()
        {
            try
            {
                if (Codigo == 0)
                    return new ModuloRentatix();
                DataTable table = Motor.BuscarTabela_com_Criterio(Tabela, Definicoes.Constante.Campo.Codigo + " =" + Codigo);
                if (table.Rows.Count > 0)
                {
                    Descricao = table.Rows[0][Campos.Descricao].ToString();
                    return this;
                }
                return new ModuloRentatix();
            }
            catch (Exception)
            {
                return new ModuloRentatix();
            }
        }
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao))
                    Campos.Add(ModuloRentatix.Campos.Descricao);
            }
            catch (Exception) { }
            return Campos;
        }
        private List<object> GetValores()
        {
            List<object> Valores = new List<object>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao))
                    Valores.Add(Descricao);
            }
            catch (Exception) { }
            return Valores;
        }
        /// <summary>
        /// Always inserts, even when Codigo is already set, and passes on the connection's boolean
        /// result. An empty Descricao produces empty column and value lists.
        /// </summary>
        public bool Inserir()
        {
            bool retorno = false;
            try
            {
                retorno = Motor.Conexao.Insert(Tabela, GetCampos(), GetValores());
            }
            catch (Exception)
            {
                return false;
            }
            return retorno;
        }
        
    }
}
