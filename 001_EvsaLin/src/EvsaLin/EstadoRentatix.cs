/*
 * Maps rows of the state table to a code and description, and looks up state codes by name. Get
 * fills the description for a known code. Inserir writes a new row from whichever fields are set,
 * using GetCampos and GetValores. The two GetIdEstado overloads search the Descricao column for a
 * state name and return its Codigo. The Status enum supplies those names.
 */
using ObteTo.Business;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using Definicoes = ObteTo.Definicoes;

namespace EvsaLin
{
    public class EstadoRentatix
    {
        public static string Tabela = Definicoes.Constante.Tabela.Estado;

        public int Codigo { get; set; }
        public string Descricao { get; set; }

        /// <summary>
        /// The names are what matter here. GetIdEstado searches for the text of the name, for
        /// example MANUTENSAO, so the Codigo stored in the table need not equal the enum's numeric
        /// value (ABERTO is 0, FECHADO is 1, and so on).
        /// </summary>
        public enum Status
        {
            ABERTO = 0,
            FECHADO,
            RETIFICADO,
            ANULADO,
            ATIVO,
            PENDENTE,
            INATIVO,
            BOM,
            MANUTENSAO,
            AVARIADO
        }

        public class Campos
        {
            public static string Codigo = Definicoes.Constante.Campo.Codigo;
            public static string Descricao = Definicoes.Constante.Campo.Descricao;
        }
        public EstadoRentatix() { }
        public EstadoRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// A row is copied into this instance and the instance is returned. A zero code, no
        /// matching row, or any exception returns a new empty instance instead, so callers must use
        /// the return value rather than assume this object was filled.
        /// </summary>
        public EstadoRentatix Get()
        {
            try
            {
                if (Codigo == 0)
                    return new EstadoRentatix();
                DataTable table = Motor.BuscarTabela_com_Criterio(Tabela, Definicoes.Constante.Campo.Codigo + " =" + Codigo);
                if (table.Rows.Count > 0)
                {
                    Descricao = table.Rows[0][Campos.Descricao].ToString();
                    return this;
                }
                return new EstadoRentatix();
            }
            catch (Exception)
            {
                return new EstadoRentatix();
            }
        }
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao))
                    Campos.Add(EstadoRentatix.Campos.Descricao);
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
            catch (Exception)
            {
            }
            return Valores;
        }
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
        /// <summary>
        /// Uses the enum name as the description. When no row matches, Rows[0] throws, which is
        /// caught, so 0 means "not found" as well as "error".
        /// </summary>
        public static int GetIdEstado(Status status)
        {
            try
            {
                DataTable dt = new DataTable();
                string qRY = "SELECT * FROM estado where Descricao='" + status.ToString() + "'";
                dt = (DataTable)(Motor.Conexao.Select(qRY));
                return Conversor.GetNumero(dt.Rows[0]["Codigo"]);
            }
            catch
            {
                return 0;
            }
        }
        public static int GetIdEstado(string status)
        {
            try
            {
                DataTable dt = new DataTable();
                // Null becomes an empty string. Backslashes and single quotes are doubled so the
                // text stays inside the quoted literal, for example Bom's becomes Bom''s.
                string qRY = "SELECT * FROM estado where Descricao='" + (status ?? "").Replace("\\", "\\\\").Replace("'", "''") + "'";
                dt = (DataTable)(Motor.Conexao.Select(qRY));
                return Conversor.GetNumero(dt.Rows[0]["Codigo"]);
            }
            catch
            {
                return 0;
            }
        }
    }
}
