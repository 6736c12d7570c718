/*
 * Shows a license window with the remaining valid days of the last cached license, and lets the
 * user recover or activate a license. Both actions first query the empresas table and stop with a
 * message when it has no rows. A successful recovery closes the whole system. Activation hides
 * this window, opens frmAtivarLicenca as a modal child, and reads the cached license list again
 * once it returns. The close button shows the owner window again, so an Owner must be set before
 * this window is shown.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interação lógica para frmLicencaMain.xaml
    /// </summary>
    public partial class frmLicencaMain : Window
    {
        public frmLicencaMain()
        {
            InitializeComponent();
            try
            {
                // The last entry of Licencas is taken as the current license; with an empty list
                // the index is -1, the access throws, and the catch leaves the label with its XAML
                // text.
                lblLicenca.Text = Rentatix.Cache.CacheRentatix.Licencas[Rentatix.Cache.CacheRentatix.Licencas.Count - 1].DiasValidos.ToString() + " Dia(s)";
            }
            catch
            {

            }

        }

        private void btnRecuperar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string consulta = "SELECT * FROM empresas ";
                DataTable data = Business.Motor.Conexao.Select(consulta);
                if (data.Rows.Count <= 0)
                {
                    System.Windows.MessageBox.Show("Não existe nenhuma empresa cadastrada para a solicitação", "Empresa", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                // Runs only when at least one company exists; when recovery returns false no
                // message is shown and the window stays open.
                if (EvsaLin.EmpresasRentatix.RecuperarLicenca())
                {
                    System.Windows.MessageBox.Show("Licença Recuperada com sucesso. O aplicativo vai encerrar.", "Licença", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    Rentatix.comandos.Execucao.Execucoes.CloseSystem();
                }
            }
            catch (Exception ex)
            {

            }
        }
        #region Botões Window Close, Restore e Minimize
        // Close Window
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Owner is shown before closing; a window opened without an Owner would throw a
            // NullReferenceException here.
            Owner.Show();
            Close();
        }
        // Restore Window
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == WindowState.Normal)
                this.WindowState = WindowState.Maximized;
            else
                this.WindowState = WindowState.Normal;
        }
        // Minimize Window
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        #endregion
        private void btnAtivarLicenca_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string consulta = "SELECT * FROM empresas";
                DataTable data = Business.Motor.Conexao.Select(consulta);
                if (data.Rows.Count <= 0)
                {
                    System.Windows.MessageBox.Show("Não existe nenhuma empresa cadastrada para ativar licença", "Empresa", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                try
                {
                    this.Hide(); // Esconde Janela Atual
                    {
                        var frmLicenca = new frmAtivarLicenca();
                        frmLicenca.Owner = this; // Faz referência a janela atual
                        frmLicenca.ShowDialog(); // shows your Modal dialog
                        // ShowDialog blocks until the activation dialog closes, so this reads the
                        // license list after any change it made, e.g. a license with 30 valid days
                        // shows "30 Dia(s)".
                        lblLicenca.Text = Rentatix.Cache.CacheRentatix.Licencas[Rentatix.Cache.CacheRentatix.Licencas.Count - 1].DiasValidos.ToString() + " Dia(s)";
                    }
                }

                catch
                {


                }
            }
            catch (Exception ex)
            {

            }
        }


    }
}
