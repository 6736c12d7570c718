/*
 * Reads and writes the database version table, whose UltimoAcesso column holds an encrypted date.
 * Get loads the first row of the table. Inserir and Actulizar write Versao and UltimoAcesso
 * through the paired lists from GetCampos and GetValores. VerificarUltimoAcesso decrypts that date
 * and compares it with the current one.
 */
namespace ObteTo.Business
{
    using System;
    using System.Data;
    using ObteTo.Utilidades.Cryptography;
    using ObteTo.Database;
    using Constante = ObteTo.Definicoes.Constante;
    using System.Collections.Generic;
    using ObteTo.Utilidades;
    using System.Windows.Forms;

    public class VersaoRentatix
    {
        public static String Tabela = Constante.Tabela.versaobd;

        public int Codigo { get; set; }
        public int Versao { get; set; }
        public String UltimoAcesso { get; set; }

        public VersaoRentatix()
        {
        }

        public VersaoRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// Codigo only gates the load: a zero code returns an empty instance, otherwise the first
        /// row of the whole table is read and its own Codigo replaces this one. No rows or an error
        /// also give an empty instance.
        /// </summary>
        public VersaoRentatix Get()
        {
            try
            {
                if (this.Codigo == 0)
                    return new VersaoRentatix();

                DataTable dados = new DataTable();
                dados = Motor.BuscarTabela(Tabela);

                if (dados.Rows.Count > 0)
                {
                    this.Codigo = Conversor.GetNumero(dados.Rows[0][VersaoRentatix.Campos.Codigo]);
                    this.Versao = Conversor.GetNumero(dados.Rows[0][VersaoRentatix.Campos.Versao].ToString());
                    this.UltimoAcesso = dados.Rows[0][Constante.Campo.UltimoAcesso].ToString();

                    return this;
                }

                return new VersaoRentatix();
            }
            catch (Exception)
            {
                return new VersaoRentatix();
            }
        }

        #region Metodos Privados

        /// <summary>
        /// Versao goes only when positive and UltimoAcesso only when non-empty, in that order in
        /// both lists, so each value stays paired with its column.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> lista = new List<string>();
            try
            {
                if (this.Versao > 0)
                    lista.Add(Campos.Versao);
                if (!String.IsNullOrEmpty(this.UltimoAcesso))
                    lista.Add(Campos.UltimoAcesso);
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
                if (this.Versao > 0)
                    lista.Add(this.Versao);
                if (!String.IsNullOrEmpty(this.UltimoAcesso))
                    lista.Add(this.UltimoAcesso);
            }
            catch (Exception)
            {
            }
            return lista;
        }

        #endregion

        #region Metodos Publicos

        public bool Inserir()
        {
            bool b = false;
            try
            {
                b = Motor.Conexao.Insert(Tabela, this.GetCampos(), this.GetValores());
            }
            catch (Exception)
            {
                return false;
            }
            return b;
        }

        /// <summary>
        /// Targets the row whose key is Codigo, so the instance needs the stored key, for example
        /// from Get, to change an existing row.
        /// </summary>
        public bool Actulizar()
        {
            bool b = false;
            try
            {
                b = Motor.Conexao.Update(Tabela, this.GetCampos(), this.GetValores(), this.Codigo);
            }
            catch (Exception)
            {
                return false;
            }
            return b;
        }

        /// <summary>
        /// True when the current date is on or after the decrypted UltimoAcesso of the first row.
        /// For example, a stored date two days before today gives true, and one a day after gives
        /// false. An empty table gives false. Any error, including a value that will not decrypt or
        /// convert, shows a message box and returns false.
        /// </summary>
        public static bool VerificarUltimoAcesso()
        {
            bool b = false;
            try
            {
                DataTable dados = Motor.BuscarTabela(Tabela);
                if (dados.Rows.Count > 0)
                {
                    if (Motor.getDataActual() >= Conversor.GetDateTime(RentatixCryptography.DecryptN(dados.Rows[0][Campos.UltimoAcesso].ToString())))
                    {
                        b = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro " + ex);
            }
            return b;
        }

        public class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string Versao = Constante.Campo.Versao;
            public static string UltimoAcesso = Constante.Campo.UltimoAcesso;
        }

        #endregion
    }
}
