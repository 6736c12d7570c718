/*
 * Starts recovery by finding the account linked to an identification number. The trimmed input is
 * matched against Contribuinte through the funcionarios and entidades joins, giving
 * usuarios.Codigo. When a row is found, this window hides and opens frmModorecuperacao with that
 * code. A true result is passed back to this window's caller and closes it. Any other result
 * brings the window back with the field cleared for another try.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObteTo.Business;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interação lógica para frmRecuperacao.xaml
    /// </summary>
    public partial class frmRecuperacao : Window
    {
        public frmRecuperacao()
        {
            InitializeComponent();
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult; btnClose_Click sets false first.
            Owner.Show();
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Owner.Show();
            this.Close();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Normal)
                WindowState = System.Windows.WindowState.Maximized;
            else
                WindowState = System.Windows.WindowState.Normal;
        }
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        private void Button_ClickAsync(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an empty field is rejected here; a whitespace-only entry passes and is
                // trimmed to an empty literal in the query.
                if (string.IsNullOrEmpty(txtId.Text))
                {
                    System.Windows.Forms.MessageBox.Show("Informe o número de identificação", "Senha",
                                                            System.Windows.Forms.MessageBoxButtons.OK,
                                                            System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }

                // Backslashes and quotes in the trimmed input are doubled before it is placed
                // inside the quoted Contribuinte literal.
                string sql = @" SELECT usuarios.Codigo FROM usuarios
               inner join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
               inner join entidades on funcionarios.CodEntidade = entidades.Codigo
               where Contribuinte='" + txtId.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "'";

                DataTable resultado = Motor.Conexao.Select(sql);

                // No match stops here with a message and leaves the typed number in the field.
                if (resultado.Rows.Count <= 0)
                {
                    System.Windows.Forms.MessageBox.Show("Utilizador não encontrado", "Senha",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }

                this.Hide();
                // Only the first row's first column, usuarios.Codigo, is used if several users
                // share the number.
                frmModorecuperacao frm = new frmModorecuperacao(resultado.Rows[0][0].ToString());
                frm.Owner = this;
                bool? resultadoModo = frm.ShowDialog();
                // Only true closes this window; false or null falls through to show it again.
                if (resultadoModo.GetValueOrDefault())
                {
                    this.DialogResult = resultadoModo;
                    Close();
                    return;
                }
                this.Show();
                // Clearing the field after a failed or cancelled recovery forces the number to be
                // re-entered.
                txtId.Text = "";
            }
            catch
            {
                // Any exception, such as a failed query, closes the window.
                Close();
            }
        }
    }
}
