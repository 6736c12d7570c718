/*
 * Five string properties with no logic; ValorPagoSoma is stored beside ValorPago rather than
 * summed here.
 */
namespace ObteTo.Report.CacheDatas.Pagamento
{
    public class Cachepagamentorecibo
    {
        public string Data { get; set; }
        public string Referencia  { get; set; }
        public string Descricaopagamento { get; set; }
        public string ValorPago { get; set; }
        public string ValorPagoSoma { get; set; }

    }
}
