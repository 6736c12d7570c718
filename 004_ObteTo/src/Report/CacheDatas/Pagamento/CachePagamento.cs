/*
 * Internal class, reachable only inside its assembly, holding eight string properties. Amounts
 * such as TOTAL, IMPOSTO, DESCONTO and Troco are text, so no arithmetic happens here.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace ObteTo.Report.CacheDatas.Pagamento
{
    class Cachepagamento
    {
        public string Descricaopagamento { get; set; }
        public string ValorPago { get; set; }
        public string ValorPagoSoma { get; set; }

        public string TOTAL { get; set; }
        public string IMPOSTO { get; set; }
        public string DESCONTO { get; set; }
        public string Troco { get; set; }
        public string Sigla { get; set; }
    }
}
