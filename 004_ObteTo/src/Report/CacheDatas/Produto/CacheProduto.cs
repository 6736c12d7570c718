/*
 * Data class mixing thirteen string properties with two numeric ones; it has no logic and enforces
 * no relation between fields.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace ObteTo.Report.CacheDatas.Produto
{
    public class Cacheproduto
    {
        public string Descricao { get; set; }
        public string precounitario { get; set; }
        public string Multa { get; set; }
        public string quantidade { get; set; }
        /// <summary>
        /// An int, so it defaults to 0 until set.
        /// </summary>
        public int linha { get; set; }
        public string Unidade { get; set; }
        public string total { get; set; }
        public string Desconto { get; set; }

        public string Obsvenda { get; set; }
        public string Taxaimposto { get; set; }
        public string Motivo { get; set; }
        public string Isento { get; set; }
        public string Internacional { get; set; }
        public string Pagina { get; set; }
        /// <summary>
        /// The double TOTAL and the string total are separate properties because C# names are
        /// case-sensitive, and nothing here keeps them in agreement.
        /// </summary>
        public double TOTAL { get; set; }
    }
}
