/*
 * Data class with eleven string properties and two numeric ones, and no logic.
 */
namespace ObteTo.Report.CacheDatas.Produto
{
    public class Cacheservico
    {
        public string Descricao { get; set; }
        public string Dataentrada { get; set; }
        public string DataPrevista { get; set; }
        public string Cor { get; set; }
        public string Quantiadade { get; set; }
        /// <summary>
        /// An int, so it defaults to 0 until set.
        /// </summary>
        public int linha { get; set; }
        public string Precounitario { get; set; }
        public string total { get; set; }
        public string Observacao { get; set; }
        public string Pecas { get; set; }
        public string Marcas { get; set; }
        public string Pagina { get; set; }
        /// <summary>
        /// This double TOTAL and the string total are distinct properties because C# names are
        /// case-sensitive; nothing here keeps them in agreement.
        /// </summary>
        public double TOTAL { get; set; }
    }
}
