using ObteTo.Utilidades;
using System;
using System.Data;
using System.Drawing;

namespace Rentatix.Cache
{
    public static class CacheEmpresa
    {
        /// <summary>
        /// Reads only the first row of Dados; an empty table, a missing column or a bad value
        /// throws inside the try, and the catch drops it, so every property set before that point
        /// keeps its new value and the rest keep their old ones.
        /// </summary>
        public static void LoadCache(DataTable Dados,Image img)
        {
            try
            {
                Nome = Dados.Rows[0]["Descricao"].ToString();
                Nif = Dados.Rows[0]["Nif"].ToString();
                Telefone = Dados.Rows[0]["Telefone"].ToString();
                RegimeTributacao = Dados.Rows[0]["Regime"].ToString();
                // A blank or whitespace-only email is stored as null rather than an empty string,
                // so callers can test for null alone.
                Email = string.IsNullOrWhiteSpace(Dados.Rows[0]["Email"].ToString()) ? null : Dados.Rows[0]["Email"].ToString();
                WebSite = string.IsNullOrWhiteSpace(Dados.Rows[0]["Site"].ToString()) ? null : Dados.Rows[0]["Site"].ToString();
                // Joins four address columns in upper case with ", " (empresas has no Casa: the
                // Edificio column holds "Edifício/Casa"); empty columns still add their separator,
                // so the text can hold ", ," runs.
                Endereco = Dados.Rows[0]["Provincia"].ToString().ToUpper() + ", " + Dados.Rows[0]["Cidade"].ToString().ToUpper() + ", " + Dados.Rows[0]["rua"].ToString().ToUpper() + ", " + Dados.Rows[0]["Edificio"].ToString().ToUpper();
                Provincia = Dados.Rows[0]["Provincia"].ToString().ToUpper();
                Indicativo =Dados.Rows[0]["Identificador"].ToString();
                RazaoSocial = Dados.Rows[0]["RazaoSocial"].ToString();
                logotipo = img;
                // The raw logo bytes are read only when an image was passed; with img null the
                // column is never touched and logotipo2 stays null.
                logotipo2 =  img != null ? (byte[])Dados.Rows[0]["Logotipo"] : null;
                // Convert.ToInt32 throws on DBNull, so a null Codigo ends the load here, after all
                // other fields are already set.
                Codigo =Convert.ToInt32(Dados.Rows[0]["Codigo"]);

            }
            catch { }
        }
       
        /// <summary>
        /// Nome comercial da empresa
        /// </summary>
        public static string Nome { get; private set; }
        /// <summary>
        /// Número fiscal da empresa
        /// </summary>
        public static string Nif { get; private set; }
        /// <summary>
        /// email de empresa
        /// </summary>
        public static string Email { get; private set; }
        /// <summary>
        /// Holds the Image instance the caller passed in, not a copy.
        /// </summary>
        public static Image logotipo { get; private set; }
        public static byte[] logotipo2 { get; private set; }
        /// <summary>
        /// Endereco da empresa
        /// </summary>
        public static string Endereco { get; private set; }
        /// <summary>
        /// Contacto telefónico
        /// </summary>
        public static string Telefone { get; private set; }
        /// <summary>
        /// DOMINIO WEB da empresa
        /// </summary>
        public static string WebSite { get; private set; }
        /// <summary>
        /// CODIGO DA FACTURA A SER IMPRESSO
        /// </summary>
        public static string CodFactura { get; private set; }
        /// <summary>
        /// Indicativo da empresa
        /// </summary>
        public static string Indicativo { get; private set; }
        /// <summary>
        /// Fax da empresa
        /// </summary>
        public static string Fax { get; private set; }
        /// <summary>
        /// Registo comercial
        /// </summary>
        public static string RegistoComercial { get; private set; }
        public static string Edificio { get; private set; }
        public static string Rua { get; private set; }
        public static string RegimeTributacao { get; private set; }
        public static string Cidade { get; private set; }
        public static string CodigoPostal { get; private set; }
        public static string Provincia { get; private set; }
        /// <summary>
        /// Razão Social
        /// </summary>
        public static string RazaoSocial { get; private set; }
        /// <summary>
        /// LoadCache never sets Moeda, CodFactura, Fax, RegistoComercial, Edificio, Rua, Cidade or
        /// CodigoPostal, so they stay null.
        /// </summary>
        public static string Moeda { get; private set; }
        public static int Codigo { get; private set; }
    }
}
