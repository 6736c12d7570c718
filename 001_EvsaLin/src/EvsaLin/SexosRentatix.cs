/*
 * Loads the description of a gender by its code from the Sexos table.
 */
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;

namespace EvsaLin
{
    /// <summary>
    /// Género (tabela Sexos), como EstadoCivilRentatix.
    /// </summary>
    public class SexosRentatix
    {
        public static string Tabela = Constante.Tabela.Sexos;
        public int Codigo { get; set; }
        public string Descricao { get; set; }

        public SexosRentatix() { }

        public SexosRentatix(Object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// Fills Descricao and returns this when a row matches Codigo. A zero code, no matching row
        /// or any exception returns a new empty instance instead, so in those cases callers get a
        /// different object than the one they called.
        /// </summary>
        public SexosRentatix Get()
        {
            try
            {
                if (Codigo == 0) return new SexosRentatix();
                System.Data.DataTable Tab = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());
                if (Tab.Rows.Count <= 0) return new SexosRentatix();
                Descricao = Tab.Rows[0][Campos.Descricao].ToString();

                return this;
            }
            catch (Exception) { return new SexosRentatix(); }
        }

        /// <summary>
        /// Holds the column names used to read rows of this table, taken from Constante.Campo.
        /// </summary>
        public class Campos
        {
            public Campos() { }
            public static string Codigo = Constante.Campo.Codigo;
            public static string Descricao = Constante.Campo.Descricao;
        }
    }
}
