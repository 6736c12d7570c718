/*
 * Six string properties and no logic; Diferenca is stored as text and is not computed here from
 * Estoque and Qtdade.
 */
namespace ObteTo.Report.CacheDatas.Produto
{
    public class Cacheprodutoinventario
    {
        public string Descricao { get; set; }
        public string Estoque { get; set; }
        public string Qtdade { get; set; }
        public string Info { get; set; }
        public string Diferenca { get; set; }
        public string Unidade { get; set; }
    }
}
