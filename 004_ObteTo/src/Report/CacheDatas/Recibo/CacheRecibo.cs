/*
 * Twelve string properties with no behavior. Figures such as TotalFactura, desconto, Imposto,
 * Porliquidar and totalliquidado are held as text, so the class neither computes nor reconciles
 * them, and each stays null until assigned.
 */
namespace ObteTo.Report.CacheDatas.Recibo
{
    public class Cacherecibo
    {
        public string Retido { get; set; }
        public string recuperado { get; set; }

        public string recebido { get; set; }

        public string Ordemfactura { get; set; }
        public string OrdemRecibo { get; set; }
        public string TotalFactura { get; set; }
        public string desconto { get; set; }
        public string Imposto { get; set; }
        public string Porliquidar { get; set; }
        public string NotaCredito { get; set; }
        public string totalliquidado { get; set; }
        public string TotalExtenso { get; set; }
    }
}
