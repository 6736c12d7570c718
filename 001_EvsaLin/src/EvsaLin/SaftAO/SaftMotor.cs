using System;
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

        public static string GetInvoiceStatus(string estado, string descricaoTipoDocumento)
        {
            return estado == EstadoRentatix.Status.ANULADO.ToString() ? "A" : "N";
        }
    }
}
