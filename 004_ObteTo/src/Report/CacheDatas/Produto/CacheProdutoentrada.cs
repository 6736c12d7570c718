/*
 * Thirteen string properties and no logic. Line values such as QtdEntrada, Custo and subtotal
 * share the class with aggregates such as TotalCusto, TotalQuantidade and TotalGeral, and the
 * caller sets all of them as text.
 */
namespace ObteTo.Report.CacheDatas.Produto
{
    public class Cacheprodutoentrada
    {
        public string Descricao { get; set; }
        public string Unidade { get; set; }
        public string TotalCusto { get; set; }
        public string TotalQuantidade { get; set; }
        public string armazem { get; set; }
        public string QtdEntrada { get; set; }
        public string Custo { get; set; }
        public string PrecoVenda { get; set; }
        public string subtotal { get; set; }
        public string lote { get; set; }
        public string serie { get; set; }
        public string TotalGeral { get; set; }
        public string TotalGeralExtenso { get; set; }
    }
}
