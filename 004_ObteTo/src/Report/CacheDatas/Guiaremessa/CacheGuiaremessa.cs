/*
 * Five string auto-properties and no behavior, so every value, DataEntrega included, is kept as
 * text and left null until set.
 */
namespace ObteTo.Report.CacheDatas.Guiaremessa
{
    public class CacheGuiaremessa
    {
        #region Propriedades

        public string LocalOrigem { get; set; }
        public string LocalEntrega { get; set; }

        public string Viatura { get; set; }
        public string Matricula { get; set; }

        public string DataEntrega { get; set; }

        #endregion
    }
}
