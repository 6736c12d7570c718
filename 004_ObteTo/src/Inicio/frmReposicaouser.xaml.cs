/*
 * Changes the Username of the user whose Codigo is passed in, using the same layout as the
 * password form. The constructor loads the current Username into txtsctual. The button checks the
 * fields, writes the new name to Usuarios and closes with true. Both close buttons return false
 * without touching the database or the owner.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using static ObteTo.Business.Motor;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmReposicaouser.xaml
    /// </summary>
    public partial class frmReposicaouser : Window
    {
        string IdUtilizador = string.Empty;
        string PassaAtual = string.Empty;
        public frmReposicaouser(string IdUtilizador)
        {
            InitializeComponent();
            this.IdUtilizador = IdUtilizador;
            LoadPassAtual();
        }

        /// <summary>
        /// A non-numeric id, or no matching row (the exception is swallowed), leaves txtsctual
        /// empty.
        /// </summary>
        void LoadPassAtual()
        {
            try
            {
                long codigo;
                if (!long.TryParse(IdUtilizador, out codigo))
                    return;
                string SQL = "SELECT Username FROM usuarios where Codigo=" + codigo;
                DataTable dt = Conexao.Select(SQL);
                PassaAtual = dt.Rows[0][0].ToString();
                // The plain stored name goes into the box as is; no decryption is involved.
                txtsctual.Password = PassaAtual;

            }
            catch
            {
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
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
            DialogResult = false;
            Close();
        }

        private void btnEntrar_Click(object sender, RoutedEventArgs e)
        {
            AlterarSenha();
        }
        /// <summary>
        /// Checks run in order: empty fields, then confirmation match, then difference from the
        /// current name. The comparisons are exact and case-sensitive, so "Ana" and "ana" count as
        /// different.
        /// </summary>
        void AlterarSenha()
        {
            try
            {
                if (string.IsNullOrEmpty(txtsctual.Password))
                {
                    MessageBox.Show("Informe o nome actual");
                    return;
                }
                else if (string.IsNullOrEmpty(txtsnova.Password))
                {
                    MessageBox.Show("Informe o novo nome");
                    return;
                }
                else if (string.IsNullOrEmpty(txtcsenha.Password))
                {
                    MessageBox.Show("Confirme o novo nome");
                    return;
                }
                else if (txtsnova.Password != txtcsenha.Password)
                {
                    MessageBox.Show("Os nomes não combinam");
                    return;
                }
                else if (txtsctual.Password == txtsnova.Password)
                {
                    MessageBox.Show("Os nomes devem ser diferenres");
                    return;
                }
                var list = new List<string>();
                list.Add("Username");
                var listvalues = new List<object>();
                // The new name is stored untrimmed, exactly as typed in the password box.
                listvalues.Add(txtsnova.Password);

                // Any exception from here ends the method silently, with the window left open and
                // no message.
                Conexao.Update("Usuarios", list, listvalues, "Codigo", IdUtilizador);
                DialogResult = true;
                Close();
            }
            catch
            {
            }
        }
    }
}
