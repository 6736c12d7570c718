/*
 * Asks for a user name and password before a backup can be restored. Empty fields are turned away
 * with a message, and focus moves to the empty box. The credentials then go to
 * UsuariosRentatix.CheckPermicaoRestaurarBackup, and its result picks the branch. On success the
 * user picks a backup file, and this window hides while frmRestaurarBackup runs modally, then
 * shows again.
 */
using System.Windows;
using System.Windows.Controls;
using EvsaLin;
using Rentatix.comandos.OFileDialog;
using ObteTo.Utilidades.PCINFO;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmBackupLogin.xaml
    /// </summary>
    public partial class frmBackupLogin : Window
    {
        public frmBackupLogin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// frmBackupMain hid itself before opening this window, so the owner is shown again here.
        /// Setting DialogResult needs the window to have been opened with ShowDialog.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Owner.Show();
            DialogResult = false;
            Tag = true;
            this.Close();
        }

        /// <summary>
        /// Only Normal goes to Maximized; any other state, Maximized or Minimized, returns to
        /// Normal.
        /// </summary>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Normal)
                this.WindowState = System.Windows.WindowState.Maximized;
            else
                this.WindowState = System.Windows.WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void btnEntrar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an exactly empty string is rejected; a name made only of spaces passes on
                // to the credential check.
                if (txtUsuario.Text == "")
                {
                    MessageBox.Show("Deve inserir a usúario");
                    txtUsuario.Focus();
                    return;
                }
                if (txtPalavraPasse.Password == "")
                {
                    MessageBox.Show("Deve inserir a palavra-passe");
                    txtPalavraPasse.Focus();
                    return;
                }
                // A result of 1 allows the restore and -1 means wrong credentials. Any other value
                // is treated as no permission.
                int resultado = UsuariosRentatix.CheckPermicaoRestaurarBackup(txtUsuario.Text, txtPalavraPasse.Password);
                if (resultado == 1)
                {
                    string caminho = OPFileDialog.buscarBackup(null);
                    // A null path ends the handler with this window still shown and nothing
                    // restored.
                    if (caminho == null)
                        return;
                    // This window is hidden only while the restore window is open modally. It is
                    // shown again when that window returns, whatever the outcome.
                    Hide();
                    frmRestaurarBackup frm = new frmRestaurarBackup(caminho, ComputerInfo.chavepc);
                    frm.Owner = this;
                    frm.ShowDialog();
                    Show();
                }
                else if (resultado == -1)
                {
                    MessageBox.Show("O usuário ou a palavra-passe está errada");
                    return;
                }
                else
                {
                    MessageBox.Show("Usuário sem permição para restaurar backup");
                    return;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                // Hide may already have run when the exception is thrown, so the window is shown
                // again.
                if (!IsVisible)
                    Show();
            }
        }
    }
}
