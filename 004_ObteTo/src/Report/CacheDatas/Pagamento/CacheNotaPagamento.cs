/*
 * Six string properties with no logic; ValorPago and ValorPagoextenso are stored separately, and
 * each must be set by the caller.
 */
namespace ObteTo.Report.CacheDatas.Pagamento
{
    public class CacheNotapagamento
    {
        public string Descricaopagamento { get; set; }
        public string ValorPago { get; set; }
        public string ValorPagoextenso { get; set; }
        public string Finalidade { get; set; }

        public string Datapagamento { get; set; }

        public string Aos { get; set; }
    }
}
