/*
 * Twelve string properties with no behavior. Per-line values such as subtotal sit beside
 * TotalGeral and TotalGeralExtenso, and this class neither calculates nor checks any of them.
 */
namespace ObteTo.Report.CacheDatas.Produto
{
    public class Cacheprodutobaixa
    {
        public string Descricao { get; set; }
        public string Origem { get; set; }
        public string Destino { get; set; }
        public string Custo { get; set; }
        public string Unidade { get; set; }
        public string Qtidade { get; set; }
        public string PrecoVenda { get; set; }
        public string subtotal { get; set; }
        public string lote { get; set; }
        public string serie { get; set; }
        public string TotalGeral { get; set; }
        public string TotalGeralExtenso { get; set; }
    }
}
