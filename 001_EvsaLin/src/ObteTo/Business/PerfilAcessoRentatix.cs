/*
 * Links access profiles to access rights through rows pairing CodPerfil with CodAcesso; a row's
 * presence grants the right. Check adds or removes a pairing, Checked and TemPerfilAcesso test
 * whether one exists, and Get and GetByPerfilAcesso load a pairing into an instance whose Perfil
 * and Acesso carry only their Codigo. Profile 1 counts as holding every right in TemPerfilAcesso
 * without any lookup. Methods catch exceptions and report failure as an empty instance, zero or
 * false.
 */
namespace ObteTo.Business
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;
    using ObteTo.Utilidades;
    using ObteTo.Utilidades.Cryptography;
    using ObteTo.Database;
    using Constante = ObteTo.Definicoes.Constante;
    using EvsaLin;

    public class PerfilAcessoRentatix
    {
        public static String Tabela = Constante.Tabela.PerfilAcessos;

        public int Codigo { get; set; }

        /// <summary>
        /// Only Codigo of these nested objects is set or read here. They are created at
        /// construction so the constructors and loaders can assign codes without null checks.
        /// </summary>
        public AcessoRentatix Acesso = new AcessoRentatix();
        public PerfilRentatix Perfil = new PerfilRentatix();

        public PerfilAcessoRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        public PerfilAcessoRentatix()
        {
        }
        public PerfilAcessoRentatix(object CodPerfil, object CodAcesso)
        {
            this.Perfil.Codigo = Conversor.GetNumero(CodPerfil);
            this.Acesso.Codigo = Conversor.GetNumero(CodAcesso);
        }
        /// <summary>
        /// Loads the first row matching a raw criteria string. No rows or an error gives an empty
        /// instance with Codigo 0, and Checked relies on that to mean no pairing.
        /// </summary>
        public static PerfilAcessoRentatix Get(string Criterios)
        {
            try
            {
                DataTable dados = Motor.BuscarTabela_com_Criterio(Tabela, Criterios);

                if (dados.Rows.Count == 0)
                    return new PerfilAcessoRentatix();

                PerfilAcessoRentatix PA = new PerfilAcessoRentatix(dados.Rows[0][PerfilAcessoRentatix.Campos.Codigo]);
                PA.Perfil.Codigo = Conversor.GetNumero(dados.Rows[0][PerfilAcessoRentatix.Campos.CodPerfil]);
                PA.Acesso.Codigo = Conversor.GetNumero(dados.Rows[0][PerfilAcessoRentatix.Campos.CodAcesso]);

                return PA;
            }
            catch (Exception)
            {
                return new PerfilAcessoRentatix();
            }
        }

        /// <summary>
        /// Unlike Get, this reads row 0 without checking the count, so a missing pairing raises
        /// inside the try and ends as an empty instance with every code 0.
        /// </summary>
        public static PerfilAcessoRentatix GetByPerfilAcesso(object CodPerfil, object CodAcesso)
        {
            try
            {
                string Criterios = "CodPerfil =" + Conversor.GetNumero(CodPerfil) + " and CodAcesso=" + Conversor.GetNumero(CodAcesso);

                DataTable dados = Motor.BuscarTabela_com_Criterio(Tabela, Criterios);
                PerfilAcessoRentatix PA = new PerfilAcessoRentatix(dados.Rows[0][PerfilAcessoRentatix.Campos.Codigo]);
                PA.Perfil.Codigo = Conversor.GetNumero(dados.Rows[0][PerfilAcessoRentatix.Campos.CodPerfil]);
                PA.Acesso.Codigo = Conversor.GetNumero(dados.Rows[0][PerfilAcessoRentatix.Campos.CodAcesso]);

                return PA;
            }
            catch (Exception)
            {
                return new PerfilAcessoRentatix();
            }
        }

        /// <summary>
        /// True when a pairing row exists. For example, Checked(3, 12) loads with CodAcesso = 12
        /// and Codperfil = 3 and tests whether the loaded Codigo is positive.
        /// </summary>
        public static bool Checked(object CodPerfil, object CodAcesso)
        {
            try
            {
                string Criterios = "CodAcesso = " + Conversor.GetNumero(CodAcesso) + " and Codperfil = " + Conversor.GetNumero(CodPerfil);
                PerfilAcessoRentatix PA = PerfilAcessoRentatix.Get(Criterios);

                return PA.Codigo > 0;
            }
            catch (Exception)
            {}
            return false;
        }

        /// <summary>
        /// The return value echoes check and does not reflect whether the insert or delete
        /// succeeded.
        /// </summary>
        public static bool Check(object CodPerfil, object CodAcesso, bool check)
        {
            try
            {
                PerfilAcessoRentatix PA = new PerfilAcessoRentatix(CodPerfil, CodAcesso);

                if (check)
                {
                    PA.Inserir();
                }
                else
                {
                    // Reloads by the pair, then deletes by the loaded row's CodPerfil and
                    // CodAcesso rather than by its Codigo.
                    PA = PerfilAcessoRentatix.GetByPerfilAcesso(CodPerfil, CodAcesso);
                    PA.EliminarPerfilAcesso();
                }
            }
            catch (Exception)
            {}
            return check;
        }

        public bool Eliminar()
        {
            try
            {
                return Motor.Conexao.Delete(Tabela, "Codigo=" + Codigo);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes every row with this profile and access pair, whereas Eliminar removes one row by
        /// Codigo.
        /// </summary>
        public bool EliminarPerfilAcesso()
        {
            try
            {
                return Motor.Conexao.Delete(Tabela, "CodPerfil =" + this.Perfil.Codigo + " and CodAcesso=" + this.Acesso.Codigo);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region Metodos Privados

        /// <summary>
        /// CodAcesso is listed before CodPerfil both here and in GetValores; the two lists must
        /// keep the same order and conditions. A zero code omits its column from both lists.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> lista = new List<string>();
            try
            {
                if (this.Acesso.Codigo > 0)
                    lista.Add(Campos.CodAcesso);
                if (this.Perfil.Codigo > 0)
                    lista.Add(Campos.CodPerfil);
            }
            catch (Exception)
            {
            }
            return lista;
        }

        private List<object> GetValores()
        {
            List<object> lista = new List<object>();
            try
            {
                if (this.Acesso.Codigo > 0)
                    lista.Add(this.Acesso.Codigo);
                if (this.Perfil.Codigo > 0)
                    lista.Add(this.Perfil.Codigo);
            }
            catch (Exception)
            {
            }
            return lista;
        }

        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Stores the generated key in Codigo and returns it. A result of 0 means the insert threw
        /// or Conversor.GetNumero gave 0 for the returned key.
        /// </summary>
        public int Inserir()
        {
            int codigoInserido = 0;
            try
            {
                codigoInserido = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Tabela, this.GetCampos(), this.GetValores()));
                this.Codigo = codigoInserido;
            }
            catch (Exception)
            {
                return 0;
            }
            return codigoInserido;
        }

        #endregion

        /// <summary>
        /// Tests the logged-in user's profile taken from Motor.UtizadorCodPerfil. Profile 1 returns
        /// true at once; any other profile needs a pairing row for CodAcesso, and errors count as
        /// no access.
        /// </summary>
        public static Boolean TemPerfilAcesso(int CodAcesso)
        {
            try
            {
                if (Conversor.GetNumero(Motor.UtizadorCodPerfil) == 1)
                {
                    return true;
                }
                String criterio = PerfilAcessoRentatix.Campos.CodPerfil + " = " + Conversor.GetNumero(Motor.UtizadorCodPerfil) + " and " + PerfilAcessoRentatix.Campos.CodAcesso + " = " + CodAcesso;
                DataTable dt_acesso = new DataTable();
                dt_acesso = Motor.BuscarTabela_com_Criterio(Tabela, criterio);

                if (dt_acesso.Rows.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// The profile 1 shortcut tests codPerfil, so only profile 1 itself gets true without a
        /// lookup.
        /// </summary>
        public static Boolean TemPerfilAcesso(int CodAcesso, int codPerfil)
        {
            try
            {
                if (codPerfil == 1)
                {
                    return true;
                }
                // Same lookup as the other overload but for an explicit profile. For example,
                // TemPerfilAcesso(12, 4) searches CodPerfil = 4 and CodAcesso = 12.
                String criterio = PerfilAcessoRentatix.Campos.CodPerfil + " = " + codPerfil + " and " + PerfilAcessoRentatix.Campos.CodAcesso + " = " + CodAcesso;
                DataTable dt_acesso = new DataTable();
                dt_acesso = Motor.BuscarTabela_com_Criterio(Tabela, criterio);

                if (dt_acesso.Rows.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        #region Class Campos

        /// <summary>
        /// Column names used when reading rows and building the insert lists.
        /// </summary>
        public class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string CodAcesso = Constante.Campo.CodAcesso;
            public static string CodPerfil = Constante.Campo.CodPerfil;
        }
        #endregion
    }
}
