/*
 * Internal class with seven string properties and no logic; TOTAL, TOTALLIQUIDO and the other
 * amounts are text, and none is derived from another here.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace ObteTo.Report.CacheDatas.Totalizador
{
    class CacheTotalizador
    {
        public string TOTAL { get; set; }
        public string TOTALLIQUIDO { get; set; }
        public string RETENCAO { get; set; }
        public string IMPOSTO { get; set; }
        public string DESCONTO { get; set; }
        public string TOTALEXTENSO { get; set; }
        public string CONTRAVALOR { get; set; }

    }
}
