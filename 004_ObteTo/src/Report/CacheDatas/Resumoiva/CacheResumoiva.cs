/*
 * Internal class, visible only inside its assembly, of ten string properties that form five name
 * pairs, each a plain field with an All counterpart, such as taxa and taxaAll or Motivo and
 * motivoAll. Nothing here links a value to its counterpart.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace ObteTo.Report.CacheDatas.Resumoiva
{
    class CacheResumoiva
    {
        public string codigoimposto { get; set; }
        public string codigoimpostoAll { get; set; }
        public string taxa { get; set; }
        public string taxaAll { get; set; }
        public string incedencia { get; set; }
        public string incedenciaAll { get; set; }
        public string motivoAll { get; set; }
        public string valorimposto { get; set; }
        public string valorimpostoAll { get; set; }
        public string Motivo { get; set; }
    }
}
