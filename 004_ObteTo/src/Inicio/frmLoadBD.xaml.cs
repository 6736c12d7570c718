/*
 * Shows progress while the database is prepared, then restarts or closes the application. A timer
 * cycles the dots of the status text every half second. On load, CriarBD runs on a worker thread:
 * it waits for a connection, creates the tables, runs the generator and updates the database
 * version. The progress bar moves through 0, 30, 60, 90 and 100 along the way. The generator's
 * result decides between restart and shutdown.
 */
using System;
using System.Windows;
using System.Threading.Tasks;
using ObteTo.Business;
using Rentatix.comandos.Execucao;
using System.Windows.Threading;
using System.Data.SqlClient;
using ObteTo.Utilidades;

namespace ObteTo.Inicio
{
    public partial class frmLoadBD : Window
    {
        private DispatcherTimer timer1;

        public frmLoadBD()
        {
            InitializeComponent();
            // Animates the dots of txtMensagem while the database is being created.
            timer1 = new DispatcherTimer();
            // One to three dots cycle, giving a 1.5-second loop.
            timer1.Interval = TimeSpan.FromMilliseconds(500);
            timer1.Tick += this.timer1_Tick;
            timer1.Start();
        }

        private void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {

        }


        private async void Window_LoadedAsync(object sender, RoutedEventArgs e)
        {
            bool ocul = await CriarBD();

            Motor.Carrega.Alterou = true;

            // Restart only when CriarBD reports success; otherwise the system closes.
            if (ocul)
            {
                Execucoes.RestartSystem();
            }
            else
            {
                Execucoes.CloseSystem();
            }
        }



        /// <summary>
        /// The result is the value returned by BdGerador.Executar; any exception, including one
        /// from CriarTabelas, makes it false.
        /// </summary>
        public async Task<bool> CriarBD(string caminhoat = null)
        {
            bool check = false;

            await Task.Run(() =>
            {
                try
                {
                    // The work runs off the UI thread, so every progress-bar update is marshalled
                    // through the dispatcher.
                    BarraP.Dispatcher.Invoke(() => BarraP.Value = 0);

                    // Retries until Motor.Conecta succeeds. Each failure shows a message and the
                    // no-connection dialog on the UI thread, and the system closes if that dialog
                    // reports no connection.
                    while (!Motor.Conecta())
                    {

                        BarraP.Dispatcher.Invoke(() =>
                        {
                            MessageBox.Show("Sem Conexão");
                            frmSemconexao frmSemconexao = new frmSemconexao();
                            frmSemconexao.ShowDialog();
                            if (!frmSemconexao.conexao)
                            {
                                Execucoes.CloseSystem();
                            }
                        });

                    }



                    BarraP.Dispatcher.Invoke(() => BarraP.Value = 30);
                    EvsaLin.Controller.CriarTabelas();

                    BarraP.Dispatcher.Invoke(() => BarraP.Value = 60);
                    check = EvsaLin.BdGerador.Executar();



                    // The version update still runs even when the generator returned false.
                    BarraP.Dispatcher.Invoke(() => BarraP.Value = 90);
                    Motor.ActualizarVersaoBD();

                    BarraP.Dispatcher.Invoke(() => BarraP.Value = 100);
                }
                catch
                {
                    check = false;
                }


                Motor.Carrega.Alterou = true;

            });

            return check;

        }


        private void timer1_Tick(object sender, EventArgs e)
        {
            // Text matching none of the three strings is left alone, so the animation only runs
            // once the text is one of them.
            if (txtMensagem.Text == "Criando banco de dado.")
            {
                txtMensagem.Text = "Criando banco de dado..";
            }
            else if (txtMensagem.Text == "Criando banco de dado..")
            {
                txtMensagem.Text = "Criando banco de dado...";
            }
            else
            if (txtMensagem.Text == "Criando banco de dado...")
            {
                txtMensagem.Text = "Criando banco de dado.";
            }
        }
    }
}
