/*
 * Five string properties and no behavior; every value, Valor included, is stored as text exactly
 * as assigned.
 */
namespace ObteTo.Report.CacheDatas.Pagamento
{
    public class Cachepagamentofornecedor
    {
        public string Datapagamento { get; set; }
        public string Descricaopagamento { get; set; }
        public string Valor { get; set; }

        public string Descricao { get; set; }
        public string Tempagamento { get; set; }
    }
}
