/*
 * Manages access profiles: loading by code, saving with description, status and position, and
 * deleting. Inserir returns the new key and keeps it in Codigo. A positive Codigo turns Inserir
 * into Actualizar, which returns Codigo on success. Eliminar refuses a profile that is still
 * assigned to a user, then deletes the profile's permission rows before the profile itself.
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
    public class PerfilRentatix
    {
        public static string Tabela = Definicoes.Constante.Tabela.Perfil;

        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public int Status { get; set; }
        public int Pos { get; set; }
        public class Campos
        {
            public static string Codigo = Definicoes.Constante.Campo.Codigo;
            public static string Descricao = Definicoes.Constante.Campo.Descricao;
            public static string Status = Definicoes.Constante.Campo.status;
            public static string Pos = Definicoes.Constante.Campo.Pos;
        }
        public PerfilRentatix() { }
        public PerfilRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Fills Descricao, Status and Pos from the row and returns this instance. A zero code, a
        /// missing row or an exception returns a new empty profile.
        /// </summary>
        public PerfilRentatix Get()
        {
           try
            {
                if (Codigo == 0)
                    return new PerfilRentatix();
                DataTable table = Motor.BuscarTabela_com_Criterio(Tabela, Definicoes.Constante.Campo.Codigo + " =" + Codigo);
                if (table.Rows.Count > 0)
                {
                    Descricao = table.Rows[0][Campos.Descricao].ToString();
                    Status = Conversor.GetNumero(table.Rows[0][Campos.Status]);
                    Pos = Conversor.GetNumero(table.Rows[0][Campos.Pos]);
                    return this;
                }
                return new PerfilRentatix();
            }
            catch(Exception)
            {
                return new PerfilRentatix();
            }
        }
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao))
                    Campos.Add(PerfilRentatix.Campos.Descricao);
                // Status and Pos default to 0, which passes these tests, so both columns are
                // written on every save unless they are set negative. The order must match
                // GetValores.
                if (Status >= 0)
                    Campos.Add(PerfilRentatix.Campos.Status);
                if (Pos >= 0)
                    Campos.Add(PerfilRentatix.Campos.Pos);
            }
            catch(Exception) { }
            return Campos;
        }

        private List<object> GetValores()
        {
            List<object> Valores = new List<object>();
            try
            {
                if (!string.IsNullOrEmpty(Descricao))
                    Valores.Add(Descricao);
                if (Status >= 0)
                    Valores.Add(Status);
                if (Pos >= 0)
                    Valores.Add(Pos);
            }
            catch (Exception) {
            }
            return Valores;
        }

        /// <summary>
        /// An existing profile is updated, and its Codigo is returned. A new one is inserted, and
        /// its key is converted, stored and returned. Any failure gives 0.
        /// </summary>
        public int Inserir()
        {
            int retorno = 0;
            if (Codigo > 0)
                return Actualizar();
            
            try
            {
                retorno = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores()));
                Codigo = retorno;
            }
            catch (Exception)
            {
                return 0;
            }
            return retorno;
        }
        /// <summary>
        /// Codigo is returned when the update succeeds; 0 otherwise.
        /// </summary>
        public int Actualizar()
        {
            bool retorno = false;
            try
            {
                retorno = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception)
            {
                return 0;
            }
            return retorno ? Codigo : 0;
        }
        public bool Eliminar()
        {
            bool retorno = false;
            try
            {
                // A profile that a user holds is refused by usuarios' key (CodPerfil); stop before its
                // permissions are deleted.
                if (Motor.Conexao.Select("SELECT Codigo FROM " + UsuariosRentatix.Tabela + " WHERE " + UsuariosRentatix.Campos.CodPerfil + " = @p0 LIMIT 1", Codigo).Rows.Count > 0)
                    return false;
                // Permission rows that refer to this profile are removed first, so the profile row
                // is no longer referenced when it is deleted. The boolean result of this delete is
                // not checked.
                Motor.Conexao.Delete(PerfilAcessoRentatix.Tabela, PerfilAcessoRentatix.Campos.CodPerfil + " = " + Codigo);
                // The method's result reflects only this delete of the profile row.
                retorno = Motor.Conexao.Delete(Tabela, Campos.Codigo + " = " + Codigo);
            }
            catch
            {
                return false;
            }
            return retorno;
        }    
    }
}
