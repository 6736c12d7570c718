/*
 * Shows the progress of a backup restore from the given path and key, then restarts the system.
 * Three one-second timers share the work: timer1 shows elapsed time, timerSave polls static
 * progress fields on Backup, and timerReinicio counts down to the restart. When RestaurarBackup
 * returns false, both progress timers stop, an error is shown and the window closes.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmRestaurarBackup.xaml
    /// </summary>
    public partial class frmRestaurarBackup : Window
    {
        DateTime Timedados2 = new DateTime();

        private DispatcherTimer timer1;
        private DispatcherTimer timerSave;
        private DispatcherTimer timerReinicio;
        /// <summary>
        /// Countdown start; the label shows 4, 3, 2, 1, 0 and the restart fires on the tick that
        /// reaches -1, about six seconds after the countdown starts.
        /// </summary>
        int tempoReinicio = 5;
        string caminho = string.Empty;
        string Key = string.Empty;
        public frmRestaurarBackup(string caminho, string Key)
        {
            InitializeComponent();
            this.caminho = caminho;
            this.Key = Key;
            timer1 = new DispatcherTimer();
            timer1.Interval = TimeSpan.FromSeconds(1);
            timer1.Tick += this.timer1_Tick;

            timerSave = new DispatcherTimer();
            timerSave.Interval = TimeSpan.FromSeconds(1);
            timerSave.Tick += this.timerSave_Tick;

            timerReinicio = new DispatcherTimer();
            timerReinicio.Interval = TimeSpan.FromSeconds(1);
            timerReinicio.Tick += this.timerReinicio_Tick;
            // Called from the constructor, not a Loaded event. Being async void, it returns to the
            // constructor at the first await, and the timers it starts keep ticking during the
            // restore.
            Window_Loaded();
        }

        private async void Window_Loaded()
        {
            Timedados2 = DateTime.Now;
            timerSave.Start();
            timer1.Start();
            if (!await Rentatix.DataBase.Backup.Backup.RestaurarBackup(caminho,Key))
            {
                timer1.Stop();
                timerSave.Stop();
                MessageBox.Show("Não foi possível restaurar a cópia de segurança.", "Restaurar", MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
            }
        }
        #region timer



        /// <summary>
        /// Uses only the Minutes and Seconds components, padded to two digits: 65 s shows "01:05",
        /// while 1 h 2 min 3 s shows "02:03".
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            TimeSpan Restantedoc = DateTime.Now - Timedados2;
            string tempo = null;
            if (Restantedoc.Minutes.ToString().Length == 1)
            {
                tempo = "0" + Restantedoc.Minutes;
            }
            else
            {
                tempo = Restantedoc.Minutes.ToString();
            }
            tempo += ":";
            if (Restantedoc.Seconds.ToString().Length == 1)
            {
                tempo += "0" + Restantedoc.Seconds;
            }
            else
            {
                tempo += Restantedoc.Seconds;
            }
            lbtextTime2.Text = tempo;
        }
        private void timerSave_Tick(object sender, EventArgs e)
        {
            string IntPercent = "0";
            double percent = 0;
            // Reads the label set on the previous tick, so the countdown starts one tick after
            // "100%" appears, and only if both counters are equal. timerSave itself keeps running.
            if (label19.Text.Contains("100%") && Rentatix.DataBase.Backup.Backup.statusRestaurapcAtual == Rentatix.DataBase.Backup.Backup.statusRestaurapcMax)
            {
                timerReinicio.Start();
                timer1.Stop();
            }
            // While the maximum is 0 the percentage stays "0", which also avoids a division by
            // zero.
            if (Rentatix.DataBase.Backup.Backup.statusRestaurapcMax != 0)
            {
                percent = (Rentatix.DataBase.Backup.Backup.statusRestaurapcAtual * 100) / Rentatix.DataBase.Backup.Backup.statusRestaurapcMax;
                // The text is cut at the first comma, so on a comma-decimal culture 42,5 shows as
                // 42.
                if (percent.ToString().Contains(","))
                {
                    IntPercent = percent.ToString().Substring(0, percent.ToString().IndexOf(","));
                }
                else
                {
                    IntPercent = percent.ToString();
                }
            }
            try
            {
                label19.Text = IntPercent + "% completo";
                // Empty status strings are replaced by zero placeholders.
                lbstatuKb.Text = Rentatix.DataBase.Backup.Backup.statusRestauraKB == "" ? "Restaurando 0.00 KB de 0.00 KB" : Rentatix.DataBase.Backup.Backup.statusRestauraKB;
                lbstatuMb.Text = Rentatix.DataBase.Backup.Backup.statusRestaura == "" ? "Restaurando 0.00 MB de 0.00 MB" : Rentatix.DataBase.Backup.Backup.statusRestaura;
            }
            catch
            {
            }
        }
        #endregion

        private void timerReinicio_Tick(object sender, EventArgs e)
        {
            tempoReinicio--;
            if (tempoReinicio == -1)
            {
                timerReinicio.Stop();
                // Stopped first so the restart runs only once.
                Rentatix.comandos.Execucao.Execucoes.RestartSystem();
            }
            else
            {
                label23.Text = tempoReinicio.ToString();
            }
        }
    }
}
