/*
 * Asks for one required line of text under a title the caller supplies, and returns it through the
 * static numero, which each constructor resets to null. Guardar refuses blank or whitespace-only
 * input with an error that names the title. Either button sets Tag true, but only Guardar fills
 * numero and sets DialogResult true.
 */
using System.Windows;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmDescricaoforma.xaml
    /// </summary>
    public partial class frmDescricaoforma : Window
    {

        #region Campo 
        /// <summary>
        /// Static, so the value is shared by all instances and can be read after ShowDialog
        /// returns; opening another instance clears it.
        /// </summary>
        public static string numero;
        #endregion




        public frmDescricaoforma()
        {
            InitializeComponent();
            Tag = false;
            numero = null;
            
        }

        public frmDescricaoforma(string titulo)
        {
            InitializeComponent();
            Tag = false;
            numero = null;
            lblTitulo.Text = titulo;
          
        }

        private void btnFechar_Click(object sender, System.EventArgs e)
        {
            DialogResult = false;
            Tag = true;
            Close();
        }

        private void btnGuardar_Click(object sender, System.EventArgs e)
        {
            
                if (string.IsNullOrWhiteSpace(txtDescricao.Text))
                {
                    MessageBox.Show($"Deve informar o {lblTitulo.Text.ToLower()}.", $"{lblTitulo.Text}", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    numero = txtDescricao.Text;

                    DialogResult = true;
                    Tag = true;
                    Close();
                }
           
        }
    }
}
