/*
 * Shows a user's three stored security questions and checks the typed answers against the stored
 * ones before passing the user on to a reset form. The constructor keeps the user identifier and
 * mode, then loads the questions from the perguntas row for that user. The submit handler reads
 * the same row again and requires all three answers to be non-blank and to match exactly. It then
 * opens frmReposicaosenha for mode 1 or frmReposicaouser for any other mode, and that form's
 * dialog result becomes this window's result.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using ObteTo.Business;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interação lógica para frmPerguntarecuperacao.xaml
    /// </summary>
    public partial class frmPerguntarecuperacao : Window
    {
        private string IdUtilizador = string.Empty;
        /// <summary>
        /// Mode from the caller: 1 leads to frmReposicaosenha, any other value to frmReposicaouser.
        /// </summary>
        private int Tipo = 0;
        /// <summary>
        /// Tooltip template: '#' is replaced by the question number first and '***' by the question
        /// text second, so a '#' inside the text survives; question 2 "Cor favorita?" gives
        /// "Pergunta 2 Cor favorita?".
        /// </summary>
        private string Html = "Pergunta # ***";

        public frmPerguntarecuperacao(string IdUtilizador, int Tipo)
        {
            InitializeComponent();
            this.IdUtilizador = IdUtilizador;
            this.Tipo = Tipo;
            // Loaded in the constructor so the questions are filled in before ShowDialog displays
            // the window.
            LoadPerguntas();
        }
        private void LoadPerguntas()
        {
            try
            {
                // Backslashes and single quotes are doubled before the identifier goes inside the
                // quoted literal, e.g. O'Neil becomes O''Neil.
                string sql = "SELECT * FROM perguntas where Codusuario='" + IdUtilizador.Replace("\\", "\\\\").Replace("'", "''") + "'";
                DataTable tabela = Motor.Conexao.Select(sql);
                // Only the first matching row is read; if there is none, Rows[0] throws and the
                // empty catch leaves the three boxes as they were.
                txtperg1.Text = tabela.Rows[0]["Pergunta1"].ToString();
                string texto = Html.Replace("#", "1").Replace("***", txtperg1.Text);
                txtperg1.ToolTip = texto;
                txtperg2.Text = tabela.Rows[0]["Pergunta2"].ToString();

                texto = Html.Replace("#", "2").Replace("***", txtperg2.Text);
                txtperg2.ToolTip = texto;
                txtperg3.Text = tabela.Rows[0]["Pergunta3"].ToString();

                texto = Html.Replace("#", "3").Replace("***", txtperg3.Text);
                txtperg3.ToolTip = texto;
            }
            catch
            {

            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            Owner.Show();
            this.DialogResult = false;
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Owner.Show();
            this.DialogResult = false;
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
                // Blank or whitespace-only answers stop here before any database access.
                if (string.IsNullOrWhiteSpace(txtresp1.Text)
                    || string.IsNullOrWhiteSpace(txtresp2.Text)
                    || string.IsNullOrWhiteSpace(txtresp3.Text))
                {
                    MessageBox.Show("É necessário responder todas as perguntas");
                    return;
                }
                // The row is read again at submit time rather than reused from LoadPerguntas.
                string sql = "SELECT * FROM perguntas where CodUsuario='" + IdUtilizador.Replace("\\", "\\\\").Replace("'", "''") + "'";
                DataTable tabela = Motor.Conexao.Select(sql);

                // String != is an exact, case-sensitive comparison with no trimming, so "Lisboa "
                // does not match "Lisboa".
                if (tabela.Rows[0]["Resposta1"].ToString() != txtresp1.Text
                    || tabela.Rows[0]["Resposta2"].ToString() != txtresp2.Text
                    || tabela.Rows[0]["Resposta3"].ToString() != txtresp3.Text)
                {
                    MessageBox.Show("As respostas das perguntas estão errada");
                    return;
                }
                if (Tipo == 1)
                {
                    // In mode 1 this window hides while the reset form runs; in the other branch
                    // the owner is shown instead.
                    this.Hide();
                    frmReposicaosenha frm = new frmReposicaosenha(IdUtilizador);
                    frm.Owner = this;
                    // The reset form's result becomes this window's result, which
                    // frmModorecuperacao then copies to its own caller.
                    this.DialogResult = frm.ShowDialog();
                }
                else
                {
                    Owner.Show();
                    frmReposicaouser frm = new frmReposicaouser(IdUtilizador);
                    frm.Owner = this;
                    this.DialogResult = frm.ShowDialog();
                }
                this.Close();
            }
            catch
            {
                // Any failure, including a missing perguntas row, just closes the window.
                Close();
            }
        }
    }
}
