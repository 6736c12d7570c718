/*
 * Settings menu that opens one settings window per button: licence, server connection, backups,
 * company creation, network and modules. Each handler hides this window and shows the child
 * modally, with this window as its owner. The children show this window again when they close. An
 * exception raised while a child is opened is shown in a message, and this window is shown again
 * if it was hidden. The close button shows this window's own owner before closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObteTo.Business;
using ObteTo.Definicoes;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmDefinicoesLogin.xaml
    /// </summary>
    public partial class frmDefinicoesLogin : Window
    {
        public frmDefinicoesLogin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The opener is expected to have hidden itself, so it is made visible again before this
        /// window closes.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Owner.Show();
            this.Close();
        }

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

        private void btnLicenca_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hide runs before the child is built, so an exception in its constructor relies
                // on the catch block to show this window again.
                Hide();
                frmLicencaMain frm = new frmLicencaMain();
                frm.Owner = this;
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                if (!IsVisible)
                    Show();
            }
        }

        private void btnServidor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Hide();
                frmConexao frm = new frmConexao();
                frm.Owner = this;
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                if (!IsVisible)
                    Show();
            }
        }

        private void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // frmBackupMain shows this window again from its close button through its Owner.
                Hide();
                frmBackupMain frm = new frmBackupMain();
                frm.Owner = this;
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                if (!IsVisible)
                    Show();
            }
        }

        private void btnAddEmpresa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Hide();
                frmEmpresaInicio frm = new frmEmpresaInicio();
                frm.Owner = this;
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                if (!IsVisible)
                    Show();
            }
        }

        private void btnRede_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Here the child is built and owned before Hide. A constructor failure therefore
                // leaves this window visible throughout.
                frmRedeMain frm = new frmRedeMain();
                frm.Owner = this;
                Hide();
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                if (!IsVisible)
                    Show();
            }
        }

        private void btnModulo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // frmModulos receives Motor.Maquina. It is built before Hide, like the network
                // window, so a constructor failure never hides this window.
                frmModulos frm = new frmModulos(Motor.Maquina);
                frm.Owner = this;
                Hide();
                frm.ShowDialog();
                // These saves run only after the modal window returns, config first and then
                // access rights. An exception in either is shown in a message.
                EvsaLin.BdGerador.GravarConfig();
                // Because these saves follow ShowDialog, they run only after the modules window
                // has been closed.
                AcessoRentatix.GravarAcessos();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                if (!IsVisible)
                    Show();
            }
        }
    }
}
