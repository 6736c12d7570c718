/*
 * Plain data holder with no behavior: each of its nine properties is a string auto-property, so
 * dates, delays and amounts arrive already formatted as text.
 */
namespace ObteTo.Report.CacheDatas.Avisovencimento
{
    public class Cacheavisovencimento
    {
        public string Documento { get; set; }
        public string Dataemissao { get; set; }
        public string Datavencimento { get; set; }
        public string Atraso { get; set; }
        public string Valororigem { get; set; }
        public string Valorpendente { get; set; }

        public string ValororigemAll { get; set; }
        public string ValorpendenteAll { get; set; }

        public string ValorpendenteAllextenso { get; set; }
    }
}
