/*
 * Holds eighteen string properties and no logic. Every count, time span and amount, Quebra and
 * Excesso included, is stored as text, so the class neither derives nor checks any of them, and
 * each stays null until assigned.
 */
namespace ObteTo.Report.CacheDatas.Documento
{
    public class Cacheconfirmacaotruno
    {
        public string Nturno { get; set; }
        public string Operador { get; set; }
        public string DataAbertura { get; set; }
        public string DataFecho { get; set; }
        public string Dataconfirmacao { get; set; }
        public string Tempoaberto { get; set; }
        public string Tempofechado { get; set; }
        public string ValorFinalBancario { get; set; }
        public string TotalCredito { get; set; }
        public string TotalDebito { get; set; }
        public string Saldo { get; set; }
        public string ValorFinalNumerario { get; set; }
        public string ValorInicial { get; set; }
        public string ValorInformado { get; set; }
        public string Quebra { get; set; }
        public string Excesso { get; set; }
        public string CaixaTurno { get; set; }
        public string Supervisor { get; set; }
    }
}
