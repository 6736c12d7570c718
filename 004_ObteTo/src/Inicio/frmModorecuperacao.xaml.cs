/*
 * Lets a user, already identified by the caller, pick one of two recovery routes. Each route hides
 * this window and opens frmPerguntarecuperacao modally, passing the stored identifier and a mode
 * number: 2 for one button, 1 for the other. The child's dialog result is copied into this
 * window's DialogResult, so a true outcome travels back to whoever opened this window. On a true
 * result the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ObteTo.Business;
using ObteTo.Definicoes;
using Rentatix.comandos.Execucao;
using EvsaLin;
using Image = System.Windows.Controls.Image;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interação lógica para frmModorecuperacao.xaml
    /// </summary>
    public partial class frmModorecuperacao : Window
    {
        /// <summary>
        /// Identifier of the user being recovered, handed unchanged to every frmPerguntarecuperacao
        /// opened here.
        /// </summary>
        private string IdUtilizador = string.Empty;

        public frmModorecuperacao(string IdUtilizador)
        {
            InitializeComponent();
            this.IdUtilizador = IdUtilizador;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The owner is shown again before the false result ends this dialog, so the opener is
            // visible once the modal loop returns.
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

        private void btnRecuperarUtilizador_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Hide();
                // Mode 2 sends frmPerguntarecuperacao down its non-1 branch, which opens
                // frmReposicaouser once the answers match.
                frmPerguntarecuperacao frm = new frmPerguntarecuperacao(IdUtilizador,2);
                frm.Owner = this;
                bool? resultado = frm.ShowDialog();
                Owner.Show();
                // Assigning a result to a window opened with ShowDialog closes it, so a false
                // result from the child also ends this window; the explicit Close below runs only
                // for true.
                this.DialogResult = resultado;
                if (this.DialogResult.GetValueOrDefault())
                {
                    Owner.Show();
                    this.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        private void btnRecuperarPass_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Hide();
                // Mode 1 makes frmPerguntarecuperacao continue to frmReposicaosenha after the
                // answers are checked.
                frmPerguntarecuperacao frm = new frmPerguntarecuperacao(IdUtilizador,1);
                frm.Owner = this;
                this.DialogResult = frm.ShowDialog();
                if (this.DialogResult.GetValueOrDefault())
                {                       
                    this.Close();
                }
            }
            catch (Exception)
            {
                // Any exception while opening or running the child simply closes this window.
                Close();
            }

        }
    }
}
