/*
 * Lets the user choose the database server. The constructor prefills the name from the file at
 * ConfiguracaoServidor.Servidor, or from Motor.GetServidorName() when that read is empty. On
 * connect, the server is set in Motor and the connection string rebuilt. If the database exists,
 * the name is written back to the file, frmSemconexao.conexao is set, and the owner is shown
 * again. A failed check keeps the window open; an exception closes it.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Windows;
using System.Windows.Threading;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmConexao.xaml
    /// </summary>
    public partial class frmConexao : MetroWindow
    {
        public frmConexao()
        {
            InitializeComponent();
            // Null or empty content falls back to the name reported by Motor.
            string DB = Utilidades.Directorio.txt_LerArquivo(Business.Motor.ConfiguracaoServidor.Servidor);
            txtNomeServidor.Text = string.IsNullOrEmpty(DB) ? Business.Motor.GetServidorName() : DB;
            cmbServidor.Items.Add("MySQL");
            cmbServidor.Items.Add("SQL SERVER");
        }

        /// <summary>
        /// These three calls stay in this order, so the existence check runs on a connection string
        /// configured after the new server name is set.
        /// </summary>
        private async void Button_ClickAsync(object sender, RoutedEventArgs e)
        {
            try
            {
                Business.Motor.ServidorBD(txtNomeServidor.Text.Trim());
                Business.Motor.Conexao.ConfigurarStringConexao();
                if (Business.Motor.Conexao.BancoDadosExiste())
                {
                    // The file is written only after the database is found, so a failing name
                    // never replaces the stored one.
                    Utilidades.Directorio.txt_GravarArquivo(Business.Motor.ConfiguracaoServidor.Servidor, txtNomeServidor.Text.Trim());
                    await this.ShowMessageAsync("Conexão", "Conexão efetuada com sucesso");
                    // The static flag is set before the owner reappears, so it is already true
                    // when the owner becomes visible.
                    frmSemconexao.conexao = true;
                    Owner?.Show();
                    Close();
                }
                else
                {
                    MetroDialogSettings settingsable = new MetroDialogSettings();
                    settingsable.AnimateShow = true;
                    await this.ShowMessageAsync("Conexão", "Erro na conexão com o servidor");
                    Business.Motor.Conexao.Select("FLUSH PRIVILEGES;");
                }
            }
            catch (Exception ex)
            {
                // Unlike the false branch, an exception (including one from the file write) closes
                // this window and returns to the owner.
                await this.ShowMessageAsync("Conexão", ex.Message);
                Owner?.Show();
                Close();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no Owner this throws, and the catch shuts the whole system down instead.
                Owner.Show();
                Close();
            }
            catch (Exception)
            {
                Rentatix.comandos.Execucao.Execucoes.CloseSystem();
            }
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
            // Requires Owner to be set.
            Owner.Show();
            Close();

        }
    }
}
