/*
 * Maps rows of the table named by Tabela to a code and description pair, and reads, inserts,
 * updates, deletes and checks for duplicate descriptions in it through Motor. A lookup fills the
 * calling instance and returns it on a hit, or returns a new instance with Codigo 0 on a miss or
 * error, so callers check the returned Codigo. Inserir becomes Actualizar when Codigo is already
 * positive, and both take their column and value lists from GetCampos and GetValores, which must
 * stay in step. Database errors are caught and come back as false or an empty instance.
 */
using static ObteTo.Definicoes.Constante;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Conversor = ObteTo.Utilidades.Conversor;

namespace ObteTo.Business.Financeiro
{
    public class FinalidadePagamentoRentatix
    {
        /// <summary>
        /// Table name used by Get, Inserir, Actualizar, Eliminar and Verificar.
        /// </summary>
        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.Finalidadepagamento;

        public int Codigo { get; set; }
        public string Descricao { get; set; }

        /// <summary>
        /// Column names used both to read DataTable rows and to build the column list for writes.
        /// </summary>
        public class Campos
        {
            public static string Codigo = Campo.Codigo;
            public static string Descricao = Campo.Descricao;
        }
        public FinalidadePagamentoRentatix() { }
        public FinalidadePagamentoRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        public FinalidadePagamentoRentatix Get()
        {
            try
            {
                // Code 0 means no record, so no query is run.
                if (Codigo == 0)
                    return new FinalidadePagamentoRentatix();

                // The criterion is built as text: the code column, " =" and the number, so Codigo
                // 7 ends in " =7".
                DataTable dt = Motor.BuscarTabela_com_Criterio(Tabela, Campo.Codigo + " =" + Codigo.ToString());
                if (dt.Rows.Count > 0)
                {
                    // Only the first row is read, and Codigo keeps its current value, so the
                    // returned object still has its code.
                    Descricao = dt.Rows[0][Campos.Descricao].ToString();

                    return this;
                }
                return new FinalidadePagamentoRentatix();
            }
            catch (Exception)
            {
                return new FinalidadePagamentoRentatix();
            }
        }
        public FinalidadePagamentoRentatix Get(string descricao)
        {
            try
            {
                if (string.IsNullOrEmpty(descricao))
                    return new FinalidadePagamentoRentatix();

                // Backslashes and single quotes are doubled before the value goes inside quotes,
                // so a'b becomes 'a''b'.
                DataTable dt = Motor.BuscarTabela_com_Criterio(Tabela, Campo.Descricao + " ='" + descricao.Replace("\\", "\\\\").Replace("'", "''") + "'");
                if (dt.Rows.Count > 0)
                {
                    Codigo = Conversor.GetNumero(dt.Rows[0][Campos.Codigo]);
                    Descricao = dt.Rows[0][Campos.Descricao].ToString();

                    return this;
                }
                return new FinalidadePagamentoRentatix();
            }
            catch (Exception)
            {
                return new FinalidadePagamentoRentatix();
            }
        }
        /// <summary>
        /// Each entry here pairs with one in GetValores. Both methods add an entry only when
        /// Descricao is non-empty, so the two lists are either both empty or both hold one item at
        /// the same index.
        /// </summary>
        List<string> GetCampos()
        {
            List<string> campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao)) campos.Add(Campos.Descricao);

            }
            catch (Exception)
            {

            }
            return campos;
        }
        List<object> GetValores()
        {
            List<object> valores = new List<object>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao)) valores.Add(Descricao);


            }
            catch (Exception)
            {
            }
            return valores;
        }
        public bool Inserir()
        {
            bool retorno = false;

            // A positive code means the row already exists, so the call becomes an update. Codigo
            // 0 or below goes to Insert, and the new row's code is not copied back onto this
            // object.
            if (Codigo > 0) //---não e insersão
                return Actualizar();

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
        public bool Actualizar()
        {
            bool retorno = false;
            try
            {
                // Codigo is passed separately to Update to identify the row.
                retorno = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception)
            {
                return false;
            }
            return retorno;
        }
        public bool Eliminar()
        {
            bool retorno = false;
            try
            {
                // Deletes by code alone, so Codigo 0 gives a criterion ending in "=0".
                retorno = Motor.Conexao.Delete(Tabela, Campos.Codigo + "=" + Codigo.ToString());
            }
            catch (Exception)
            {
                return false;
            }
            return retorno;
        }
        /// <summary>
        /// Returns true when a row with this description exists whose codigo differs from Codigo,
        /// so an edit can pass its own code and not match itself. The default of 0 checks every row
        /// whose codigo is not 0. A null descricao is compared as an empty string. Any exception,
        /// including a failed cast of the Select result, gives false.
        /// </summary>
        public static bool Verificar(string descricao,int Codigo=0)
        {
            DataTable dtResult = new DataTable();
            try
            {
                string query = $"select * from {Tabela} where Descricao = '{descricao?.Replace("\\", "\\\\").Replace("'", "''")}' and codigo != {Codigo};";
                object result = Motor.Conexao.Select(query);
                dtResult = (DataTable)result;

                if (dtResult.Rows.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception)
            {

            }
            return false;
        }
    }
}
