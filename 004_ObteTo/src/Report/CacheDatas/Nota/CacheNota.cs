/*
 * Three string properties and no logic; each value remains null until a caller assigns it.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace ObteTo.Report.CacheDatas.Nota
{
    public class Cachenota
    {
        public string origem { get; set; }
        public string Tipo { get; set; }
        public string Motivo { get; set; }
    }
}
