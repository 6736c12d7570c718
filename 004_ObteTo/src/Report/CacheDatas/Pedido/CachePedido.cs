/*
 * Public class of seven string properties and no logic. Even quantidade and NumeroPedido are text,
 * so any numeric handling happens in the code that fills them.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace ObteTo.Report.CacheDatas.Pedido
{
    public class Cachepedido
    {
        public string Data { get; set; }
        public string Mesa { get; set; }
        public string Operador { get; set; }
        public string descricao { get; set; }
        public string quantidade { get; set; }
        public string obspedido { get; set; }
        public string NumeroPedido { get; set; }
    }
}
