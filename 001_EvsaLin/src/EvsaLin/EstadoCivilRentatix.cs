/*
 * Maps one marital-status row to a code and description, read with Get and added with Inserir.
 * GetCampos and GetValores build matching column and value lists for the connection's Insert, so
 * an empty description sends no columns.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;

namespace EvsaLin
{
    public class EstadoCivilRentatix
    {
        public static string Tabela = Constante.Tabela.EstadoCivil;
        public int Codigo { get; set; }
        public string Descricao { get; set; }

        public EstadoCivilRentatix() { }

        public EstadoCivilRentatix(Object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// Returns this instance, filled in, only when a row matches. A zero code, no row or any
        /// exception returns a new empty instance.
        /// </summary>
        public EstadoCivilRentatix Get()
        {
            try
            {
                if (Codigo == 0) return new EstadoCivilRentatix();
                System.Data.DataTable Tab = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());
                if (Tab.Rows.Count <= 0) return new EstadoCivilRentatix();
                Descricao = Tab.Rows[0][Campos.Descricao].ToString();

                return this;
            }
            catch (Exception) { return new EstadoCivilRentatix(); }
        }

        /// <summary>
        /// The code column is never included, so an insert sends at most the description.
        /// </summary>
        private List<String> GetCampos()
        {
            List<string> Cps = new List<string>();
            try
            {
                if (!String.IsNullOrEmpty(Descricao)) Cps.Add(Campos.Descricao);
            }
            catch (Exception) { }
            return Cps;
        }

        private List<Object> GetValores()
        {
            List<Object> Vals = new List<object>();
            try
            {
                if (!String.IsNullOrEmpty(Descricao)) Vals.Add(Descricao);
            }
            catch (Exception) { }
            return Vals;
        }

        /// <summary>
        /// Unlike the bank and account classes, there is no update path here. Every call inserts,
        /// whatever Codigo holds, and an exception yields false.
        /// </summary>
        public bool Inserir()
        {
            bool Result = false;
            try
            {
                Result = Motor.Conexao.Insert(Tabela, GetCampos(), GetValores());
            }
            catch (Exception e)
            {
                return false;
            }
            return Result;
        }

        public class Campos
        {
            public Campos() { }
            public static string Codigo = Constante.Campo.Codigo;
            public static string Descricao = Constante.Campo.Descricao;
        }
    }
}
