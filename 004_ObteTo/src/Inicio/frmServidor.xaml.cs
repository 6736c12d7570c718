using System.Windows;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmServidor.xaml
    /// </summary>
    public partial class frmServidor : Window
    {
        /// <summary>
        /// Only loads the XAML content. This window has no other code-behind behaviour.
        /// </summary>
        public frmServidor()
        {
            InitializeComponent();
        }
    }
}
