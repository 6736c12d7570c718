/*
 * Five string properties and no logic; Credito and Debito are both text, and neither is derived
 * from the other.
 */
namespace ObteTo.Report.CacheDatas.Pagamento
{
    public class CacheTransferencia
    {
        public string Data { get; set; }
        public string ContaCordenada { get; set; }
        public string Credito { get; set; }
        public string Debito { get; set; }
        public string Descricao { get; set; }
    }
}
