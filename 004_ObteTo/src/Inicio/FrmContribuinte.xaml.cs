/*
 * Collects an identification number in txtId and, unless Comunicacao.EntidadeRentatix.VerificarNif
 * reports it as already used, stores it as the Contribuinte of the entity behind the user returned
 * by UsuariosRentatix.Get(2), then closes with DialogResult true. Both close buttons ask for
 * confirmation and close with DialogResult false, so the caller tells a saved number from a cancel
 * by the dialog result.
 */
using System;
using System.Windows;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmContribuinte.xaml
    /// </summary>
    public partial class frmContribuinte : Window
    {

        public frmContribuinte()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Answering No leaves the window open; setting DialogResult assumes the window was
            // opened with ShowDialog.
            if (System.Windows.Forms.MessageBox.Show("Deseja Realmente Encerrar?", "Encerrar", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                DialogResult = false;
                Close();
            }

        }
        /// <summary>
        /// Maximized or Minimized both go back to Normal; only Normal goes to Maximized.
        /// </summary>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Normal)
                WindowState = WindowState.Maximized;
            else
                WindowState = WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {

            if (System.Windows.Forms.MessageBox.Show("Deseja Realmente Encerrar?", "Encerrar", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                DialogResult = false;
                Close();
            }

        }

        /// <summary>
        /// Runs synchronously despite its name, so the UI thread waits on the lookup and the save.
        /// </summary>
        private void Button_ClickAsync(object sender, RoutedEventArgs e)
        {
            try
            {
                // Whitespace-only input is rejected here; later the value is trimmed, so " 123 "
                // is checked and saved as "123".
                if (string.IsNullOrWhiteSpace(txtId.Text))
                {
                    System.Windows.Forms.MessageBox.Show("Insira o Número de indentiﬁcação");
                    return;
                }
                EvsaLin.UsuariosRentatix user = new EvsaLin.UsuariosRentatix(Business.Motor.UtilizadorCodigo).Get(2);
                // The entity's own code is passed with the number; a true result aborts without
                // changing anything.
                if (Comunicacao.EntidadeRentatix.VerificarNif(txtId.Text.Trim(), user.Funcionario.Entidade.Codigo))
                {
                    System.Windows.Forms.MessageBox.Show("Número de NIF já utilizado");
                    return;
                }

                user.Funcionario.Entidade.Contribuinte = txtId.Text.Trim();
                // Actualizar writes the change. Any exception from loading, checking or saving
                // lands in the catch, and the window stays open.
                user.Funcionario.Entidade.Actualizar();
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Erro", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
    }
}
