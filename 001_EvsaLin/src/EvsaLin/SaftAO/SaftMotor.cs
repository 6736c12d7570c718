using System;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using ObteTo.Business;

namespace EvsaLin.SaftAO
{
    /// <summary>
    /// Formatos e valores comuns do ficheiro SAF-T AO.
    /// </summary>
    public static class SaftMotor
    {
        public static string UtilizadorCodigo { get { return Motor.UtilizadorCodigo.ToString(); } }

        public static string CurrentCodMoeda { get { return Motor.CurrentCodMoeda; } }

        public static string Country()
        {
            return "AO";
        }

        public static string FormatData(DateTime Data)
        {
            return Data.ToString("yyyy-MM-ddTHH:mm:ss");
        }

        public static string FormatData(string Data)
        {
            return FormatData(ObteTo.Utilidades.Conversor.GetDateTime(Data));
        }

        public static string GetFormatoData(DateTime Data)
        {
            return Data.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// O tipo SAF-T (FT, FR, NC, ND...) é a abreviatura gravada do tipo de documento.
        /// </summary>
        public static string GetInvocieType(string descricaoTipoDocumento)
        {
            return TipoDocumentoRentatix.GetByDescricao(descricaoTipoDocumento).Abreviatura;
        }

        /// <summary>
        /// Grava o ficheiro SAF-T: o objecto em XML UTF-8, com a raiz AuditFile no espaço de nomes
        /// do SAF-T AO.
        /// </summary>
        public static void ObjectParaXML(AuditFileF ficheiro, string caminho)
        {
            DataContractSerializer serializador = new DataContractSerializer(typeof(AuditFileF), "AuditFile", "urn:OECD:StandardAuditFile-Tax:AO_1.01_01");
            using (XmlWriter escritor = XmlWriter.Create(caminho, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
                serializador.WriteObject(escritor, ficheiro);
        }

        public static string GetInvoiceStatus(string estado, string descricaoTipoDocumento)
        {
            return estado == EstadoRentatix.Status.ANULADO.ToString() ? "A" : "N";
        }
    }
}
