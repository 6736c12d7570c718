using System.Windows;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Interaction logic for frmCalculadora.xaml
    /// </summary>
    public partial class frmCalculadora : Window
    {
        /// <summary>
        /// This window has no content or logic beyond its XAML.
        /// </summary>
        public frmCalculadora()
        {
            InitializeComponent();
        }
    }
}
