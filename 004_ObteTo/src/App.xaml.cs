using System.Windows;

namespace ObteTo
{
    /// <summary>
    /// O programa começa na janela de entrada (Inicio/frmLoginNew).
    /// </summary>
    public partial class App : Application
    {
    }
}
