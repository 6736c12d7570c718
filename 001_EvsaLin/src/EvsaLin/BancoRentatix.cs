/*
 * Maps one bank row to a code and description. Get fills Descricao from the row with the matching
 * code, and Inserir or Actualizar write it back. GetCampos and GetValores build matching column
 * and value lists for the connection, so a blank description sends no columns. A positive code
 * turns Inserir into an update of that row.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;

namespace EvsaLin
{
    public class BancoRentatix
    {
        public static string Tabela = Constante.Tabela.Bancos;
        public int Codigo { get; set; }
        public string Descricao { get; set; }

        public BancoRentatix() { }

        public BancoRentatix(Object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// Returns this instance, filled in, when a row is found. A zero code, no matching row or
        /// any exception gives a fresh empty instance instead, so callers must use the returned
        /// object. For code 5 the criterion is the code column followed by " =5".
        /// </summary>
        public BancoRentatix Get()
        {
            try
            {
                if (Codigo == 0) return new BancoRentatix();
                System.Data.DataTable Tab = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());
                if (Tab.Rows.Count <= 0) return new BancoRentatix();
                Descricao = Tab.Rows[0][Campos.Descricao].ToString();

                return this;
            }
            catch (Exception) { return new BancoRentatix(); }
        }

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
        /// A positive code means the row already exists, so the call becomes an update. An
        /// exception from the insert becomes false.
        /// </summary>
        public bool Inserir()
        {
            bool Result = false;
            if (Codigo > 0) return Actualizar();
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

        public bool Actualizar()
        {
            bool Result = false;

            try
            {
                Result = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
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
