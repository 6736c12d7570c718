/*
 * Four string properties plus Barcod, a byte array kept as the reference that was assigned; the
 * class has no logic.
 */
namespace ObteTo.Report.CacheDatas.Produto
{
    public class CacheprodutoEtiqueta
    {
        public string Descricao { get; set; }
        public string Preco { get; set; }
        public string Imposto { get; set; }
        public string CodBar { get; set; }
        public byte[] Barcod { get; set; }
    }
}
