/*
 * Settable data class whose fifteen properties are all strings. It computes nothing, so totals and
 * balances such as TOTALDEBITO or SALDODISPONIVEL must be worked out and formatted by whatever
 * code fills it.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace ObteTo.Report.CacheDatas.Contacorrente
{
    public class CacheContacorrente
    {
        public string DATA { get; set; }
        public string TIPO { get; set; }
        public string MONTANTE { get; set; }
        public string REFERENCIA { get; set; }
        public string DADOSFILTRO { get; set; }
        public string DATAEMISSAO { get; set; }
        public string INICIO { get; set; }
        public string FIM { get; set; }
        public string OPERADOR { get; set; }
        public string TOTALDEBITO { get; set; }
        public string TOTALCREDITO { get; set; }
        public string SALDOCONTABILISTICO { get; set; }
        public string SALDODISPONIVEL { get; set; }
        public string SALDOEXTENSO { get; set; }
        public string NOMEENTIDADE { get; set; }
    }
}
