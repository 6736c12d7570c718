/*
 * Internal data class, visible only inside its assembly, that mixes twenty-three string properties
 * with three byte-array properties and one int. It has no logic and enforces no relation between
 * its fields.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace ObteTo.Report.CacheDatas.Documento
{
    class Cachedocumento
    {
        /// <summary>
        /// The byte-array properties store the array reference as assigned, so later changes to
        /// that array by the caller show through here.
        /// </summary>
        public byte[] Qrcord { get; set; }

        public byte[] Imagem { get; set; }
        public string DataVencimento { get; set; }

        public string SimboloMoeda { get; set; }

        public string Observacao { get; set; }

        public string Ndoc { get; set; }
        public string Total { get; set; }

        public string DataFecho { get; set; }

        public string NomeEmpresa { get; set; }
        public string Documento { get; set; }
        public string ContribuenteEmpresa { get; set; }
        public string ContribuenteEntidade { get; set; }
        public string Hash { get; set; }
        public string dadostransferencia { get; set; }
        /// <summary>
        /// Via is the only numeric property; it defaults to 0 until set.
        /// </summary>
        public int Via { get; set; }
        public string EnderecoEmpresa { get; set; }
        public string Enderecoentidade { get; set; }
        public string Enderecodisposicao { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
        public string SiteEmpresa { get; set; }
        public string Nomeentidade { get; set; }
        public string NomeUsuario { get; set; }
        public string SMSSoft { get; set; }
        public string SMSSoft2 { get; set; }
        public string SMSSoft3 { get; set; }
        public byte[] TriallSoft { get; set; }
    }
}
