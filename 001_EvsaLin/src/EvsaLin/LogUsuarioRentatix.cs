/*
 * Records a user log entry with a date, password text and status linked to a user, and reads one
 * back by code. Get copies the row and loads the user only when ciclos is positive. Inserir stamps
 * the entry with the current user from Motor and status 1 before writing, and keeps the returned
 * key in Codigo. GetCampos and GetValores supply matching column and value lists for both the
 * insert and the update.
 */
using Comunicacao;
using ObteTo.Business;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using Definicoes = ObteTo.Definicoes;

namespace EvsaLin
{
    public class LogUsuarioRentatix
    {
        public static string Tabela = Definicoes.Constante.Tabela.LogUsuario;

        public int Codigo { get; set; }
        public UsuariosRentatix usuario = new UsuariosRentatix();
        public DateTime Data { get; set; }
        public string Senha { get; set; }
        public int status { get; set; }

        public static class Campos
        {
            public static string Codigo = Definicoes.Constante.Campo.Codigo;
            /// <summary>
            /// The Data property is stored in the expiration-date column, not in a generic date
            /// column.
            /// </summary>
            public static string Data = Definicoes.Constante.Campo.DataExpiracao;
            public static string Senha = Definicoes.Constante.Campo.Senha;
            public static string CodUsuario = Definicoes.Constante.Campo.CodUsuario;
            public static string Status = Definicoes.Constante.Campo.status;
        }

        public LogUsuarioRentatix()
        {
        }

        public LogUsuarioRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// A code of zero or less, no matching row, or any exception returns a new empty object.
        /// With ciclos of 0 or less, only usuario.Codigo is set and the user itself is not loaded.
        /// </summary>
        public LogUsuarioRentatix Get(int ciclos)
        {
            try
            {
                if (this.Codigo <= 0) { return new LogUsuarioRentatix(); }
                DataTable dataTable = Motor.BuscarTabela_com_Criterio(Tabela, Definicoes.Constante.Campo.Codigo + " = " + this.Codigo);
                if (dataTable.Rows.Count <= 0) { return new LogUsuarioRentatix(); }
                this.usuario.Codigo = Conversor.GetNumero(dataTable.Rows[0][Campos.CodUsuario]);
                this.Data = Conversor.GetDateTime(dataTable.Rows[0][Campos.Data]);
                this.Senha = (dataTable.Rows[0][Campos.Senha]).ToString();
                this.status = Conversor.GetNumero(dataTable.Rows[0][Campos.Status]);
                if (ciclos <= 0) { return this; }
                this.usuario.Get(ciclos);
                return this;
            }
            catch (Exception)
            {
                return new LogUsuarioRentatix();
            }
        }

        private List<string> GetCampos()
        {
            List<string> list = new List<string>();
            try
            {
                if (this.Data != new DateTime())
                    list.Add(Campos.Data);
                if (!string.IsNullOrEmpty(this.Senha))
                    list.Add(Campos.Senha);
                if (this.usuario.Codigo > 0)
                    list.Add(Campos.CodUsuario);
                // status defaults to 0, which passes this test, so it is written on every save
                // unless it is set negative. Keep the same order here and in GetValores so columns
                // and values line up.
                if (this.status >= 0)
                    list.Add(Campos.Status);
            }
            catch (Exception)
            {
            }
            return list;
        }

        private List<object> GetValores()
        {
            List<object> list = new List<object>();
            try
            {
                if (this.Data != new DateTime())
                    list.Add(this.Data);
                if (!string.IsNullOrEmpty(this.Senha))
                    list.Add(this.Senha);
                if (this.usuario.Codigo > 0)
                    list.Add(this.usuario.Codigo);
                if (this.status >= 0)
                    list.Add(this.status);
            } catch (Exception)
            {
            }
            return list;
        }

        public bool Inserir()
        {
            bool result = false;
            try
            {
                // An existing entry is updated as it stands. Only a new entry gets the current
                // user and status 1 assigned, which overwrites any values set beforehand.
                if (this.Codigo > 0)
                    return this.Actualizar();
                this.usuario.Codigo = Conversor.GetNumero(Motor.UtilizadorCodigo);
                this.status = 1;
                string codigo = Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores());
                this.Codigo = Conversor.GetNumero(codigo);
                if (this.Codigo > 0)
                    result = true;
            }
            catch (Exception)
            {
                return false;
            }
            return result;
        }

        /// <summary>
        /// Writes the current field lists to the row with this Codigo. Any exception gives false.
        /// </summary>
        public bool Actualizar()
        {
            bool result = false;
            try
            {
                result = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), this.Codigo);
            }
            catch (Exception)
            {
                return false;
            }
            return result;
        }
    }
}
