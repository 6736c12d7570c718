/*
 * Holds one company's identity, contact and address data and its logo, read from the Empresas
 * table and written back to it. Get fills the instance from the row whose Codigo matches. Inserir
 * hands over to Actualizar when a Codigo is already set, and otherwise inserts a new row. Both
 * writes use GetCampos and GetValores, which must list columns and values in the same order. The
 * string indexer returns a validation message for each property name, and null when the value is
 * acceptable.
 */
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ObteTo.Business
{
    public class Empresas
    {
        public static string Tabela = Constante.Tabela.Empresas;

        /// <summary>
        /// Column names used for reads and writes. Each maps a property to a name held in
        /// Constante.Campo, for example Registo to RegistoComercial and Razao to RazaoSocial.
        /// </summary>
        public static class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string Descricao = Constante.Campo.Descricao;
            public static string NomeComercial = Constante.Campo.NomeComercial;
            public static string Nif = Constante.Campo.Nif;
            public static string Regime = Constante.Campo.Regime;
            public static string Registo = Constante.Campo.RegistoComercial;
            public static string Razao = Constante.Campo.RazaoSocial;
            public static string Identificador = Constante.Campo.Identificador;
            public static string Logotipo = Constante.Campo.Logotipo;
            public static string telefone = Constante.Campo.Telefone;
            public static string Email = Constante.Campo.Email;
            public static string Site = Constante.Campo.Site;
            public static string Provincia = Constante.Campo.Provincia;
            public static string Cidade = Constante.Campo.Cidade;
            public static string Rua = Constante.Campo.Rua;
            public static string Edificio = Constante.Campo.Edificio;
            public static string Status = Constante.Campo.status;
        }
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Nif { get; set; }
        public string Regime { get; set; }
        public string Registo { get; set; }
        public string Razao { get; set; }
        public string Identificador { get; set; }
        public Image Logotipo { get; set; }
        public string Telefone { get; set; }
        public string Email { get; set; }
        public string Site { get; set; }
        public string Provincia { get; set; }
        public string Cidade { get; set; }
        public string Rua { get; set; }
        public string Edifico { get; set; }
        /// <summary>
        /// Stored as an integer; Get parses it with Conversor.GetNumero.
        /// </summary>
        public int status { get; set; }
        public string NomeComercial { get; set; }
        /// <summary>
        /// Neither Get nor the insert and update lists touch Fornecedor, so it exists only in
        /// memory.
        /// </summary>
        public string Fornecedor { get; set; }


        public Empresas()
        {

        }
        public Empresas(Object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Keys are property names, and any name not listed yields null, meaning no error. For
        /// example, Nif "12345678" has 8 characters and fails, while "123456789" passes. Email ""
        /// fails because it has no "@".
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string error = null;
                switch (columnName)
                {
                    case "Descricao":
                        if (string.IsNullOrWhiteSpace(Descricao))
                            error = "Descrição é obrigatória";
                        break;

                    case "NomeComercial":
                        if (string.IsNullOrWhiteSpace(NomeComercial))
                            error = "Nome Comercial é obrigatório";
                        break;

                    case "Nif":
                        // IsNullOrWhiteSpace is checked first, so the Length test never runs on
                        // null.
                        if (string.IsNullOrWhiteSpace(Nif) || Nif.Length != 9)
                            error = "NIF inválido. Deve ter 9 caracteres.";
                        break;

                    case "Email":
                        if (Email == null || !Email.Contains("@"))
                            error = "Email inválido.";
                        break;

                    case "Telefone":
                        if (string.IsNullOrWhiteSpace(Telefone))
                            error = "Telefone é obrigatório";
                        break;
                }
                return error;
            }

        }

        /// <summary>
        /// Always null: there is no object-level error, only the per-property messages from the
        /// indexer.
        /// </summary>
        public string Error => null;
        /// <summary>
        /// Returns this instance filled from the first matching row. It returns a new empty
        /// Empresas when Codigo is 0 or negative, when no row matches, or when reading throws. In
        /// that last case a message box is shown, and this instance may already be partly filled.
        /// </summary>
        public Empresas Get()
        {
            try
            {
                if (this.Codigo <= 0) return new Empresas();
                DataTable Tab = Motor.BuscarTabela_com_Criterio(Constante.Tabela.Empresas, Constante.Campo.Codigo + " = " + Codigo.ToString());
                if (Tab.Rows.Count <= 0) return new Empresas();
                this.Descricao = Tab.Rows[0][Campos.Descricao].ToString();
                this.NomeComercial = Tab.Rows[0][Campos.NomeComercial].ToString();
                this.Nif = Tab.Rows[0][Campos.Nif].ToString();
                this.Regime = Tab.Rows[0][Campos.Regime].ToString();
                this.Registo = Tab.Rows[0][Campos.Registo].ToString();
                this.Razao = Tab.Rows[0][Campos.Razao].ToString();
                this.Identificador = Tab.Rows[0][Campos.Identificador].ToString();
                // The logo column is converted from bytes to an Image by Conversor.ImageFromBytes.
                this.Logotipo = Conversor.ImageFromBytes(Tab.Rows[0][Campos.Logotipo]);
                this.Telefone = Tab.Rows[0][Campos.telefone].ToString();
                this.Email = Tab.Rows[0][Campos.Email].ToString();
                this.Site = Tab.Rows[0][Campos.Site].ToString();
                this.Provincia = Tab.Rows[0][Campos.Provincia].ToString();
                this.Cidade = Tab.Rows[0][Campos.Cidade].ToString();
                this.Rua = Tab.Rows[0][Campos.Rua].ToString();
                this.Edifico = Tab.Rows[0][Campos.Edificio].ToString();
                this.status = Conversor.GetNumero(Tab.Rows[0][Campos.Status].ToString());
                return this;
            }
            catch (Exception ex)
            {

                MessageBox.Show("erro ao carregar empresa: " + ex.Message);
                return new Empresas();
            }
        }
        /// <summary>
        /// Lists sixteen columns, or fifteen without a logo. Codigo is never among them.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> lista = new List<string>();
            try
            {
                lista.Add(Campos.Descricao);
                lista.Add(Campos.NomeComercial);
                lista.Add(Campos.Nif);
                lista.Add(Campos.Regime);
                lista.Add(Campos.Registo);
                lista.Add(Campos.Razao);
                lista.Add(Campos.Identificador);
                // The logo column and its value are added under the same null check, so positions
                // stay aligned with GetValores. When Logotipo is null, the column is left out and
                // no logo value is sent.
                if (Logotipo != null) lista.Add(Campos.Logotipo);
                lista.Add(Campos.telefone);
                lista.Add(Campos.Email);
                lista.Add(Campos.Site);
                lista.Add(Campos.Provincia);
                lista.Add(Campos.Cidade);
                lista.Add(Campos.Rua);
                lista.Add(Campos.Edificio);
                lista.Add(Campos.Status);
            }
            catch (Exception)
            {
            }
            return lista;
        }
        /// <summary>
        /// Must list values in exactly the order GetCampos lists columns. The logo is turned into
        /// bytes with Conversor.ImagemParaByte.
        /// </summary>
        private List<object> GetValores()
        {
            List<object> lista = new List<object>();
            try
            {
                lista.Add(Descricao);
                lista.Add(NomeComercial);
                lista.Add(Nif);
                lista.Add(Regime);
                lista.Add(Registo);
                lista.Add(Razao);
                lista.Add(Identificador);
                if (Logotipo != null) lista.Add(Conversor.ImagemParaByte(Logotipo));
                lista.Add(Telefone);
                lista.Add(Email);
                lista.Add(Site);
                lista.Add(Provincia);
                lista.Add(Cidade);
                lista.Add(Rua);
                lista.Add(Edifico);
                lista.Add(status);
            }
            catch (Exception)
            {

            }
            return lista;
        }
        /// <summary>
        /// A positive Codigo means the row exists, so the call becomes an update. Otherwise
        /// Identificador is emptied before the insert, replacing any value the caller set. Returns
        /// the Insert result, or false if it throws.
        /// </summary>
        public bool Inserir()
        {
            bool existe = false;
            if (Codigo > 0) return Actualizar();
            else
            {
                Identificador = "";
            }
            try
            {
                existe = Motor.Conexao.Insert(Tabela, GetCampos(), GetValores());
            }
            catch (Exception )
            {
                return false;
            }
            return existe;
        }
        public bool Actualizar()
        {
            bool existe = false;
            try
            {
                // The row to change is chosen by Codigo; returns false if the call throws.
                existe = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception )
            {
                return false;
            }
            return existe;
        }
    }
}
