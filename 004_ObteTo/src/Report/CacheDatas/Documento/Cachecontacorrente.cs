/*
 * Public data class of eleven string properties with no logic, so Saldo and the Debitoall and
 * Creditoall totals must be computed and formatted before assignment.
 */
namespace ObteTo.Report.CacheDatas.Documento
{
    public class Cachecontacorrente
    {
        public string Dataemissao { get; set; }
        public string Documento { get; set; }

        public string datafiltro { get; set; }

        public string Data { get; set; }
        public string Credito { get; set; }
        public string Debito { get; set; }
        public string Saldo { get; set; }

        public string Debitoall { get; set; }
        public string Creditoall { get; set; }
        public string SaldoExtenso { get; set; }

        public string SaldoCliente { get; set; }

    }
}
