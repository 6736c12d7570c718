/*
 * Runs a backup into the path chosen in frmBackupMain and shows its progress. The constructor
 * creates two one-second DispatcherTimers and calls Window_Loaded, which records the start time,
 * starts both timers and awaits Backup.BackupAutomatico. Timer1 shows the elapsed time as mm:ss.
 * TimerSave polls the static Backup.statusSave fields to update the percentage, progress bar,
 * current table and current row. The window shows its owner and closes once the bar reaches the
 * total, or when the backup returns false.
 */
using Rentatix.DataBase.Backup;
using ObteTo.Utilidades;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmFazerBackup.xaml
    /// </summary>
    public partial class frmFazerBackup : Window
    {
        /// <summary>
        /// Drives the elapsed-time label.
        /// </summary>
        private DispatcherTimer timer1;
        /// <summary>
        /// Polls the backup's shared progress fields once a second.
        /// </summary>
        private DispatcherTimer timerSave;
        /// <summary>
        /// Start moment that the elapsed time is measured from.
        /// </summary>
        private DateTime timedados2;
        string caminho = string.Empty ;
        public frmFazerBackup(string caminho)
        {
            InitializeComponent();
            try
            {
                this.caminho = caminho;
                timer1 = new DispatcherTimer();
                timer1.Interval = TimeSpan.FromSeconds(1);
                timer1.Tick += Timer1_Tick;

                timerSave = new DispatcherTimer();
                timerSave.Interval = TimeSpan.FromSeconds(1);
                timerSave.Tick += TimerSave_Tick;

                // Called from the constructor rather than from a Loaded event, so the backup
                // starts before frmBackupMain sets Owner and calls ShowDialog.
                Window_Loaded();
            }
            catch
            {
                Owner.Show();
                Close();
            }
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // TimeSpan.Minutes runs only from 0 to 59, so hours are dropped. For example, 1 h
                // 2 min 5 s shows as "02:05", and 65 s shows as "01:05".
                TimeSpan ts2 = DateTime.Now - timedados2;
                string given;
                if (ts2.Minutes.ToString().Length == 1)
                {
                    given = "0" + ts2.Minutes.ToString();
                }
                else
                {
                    given = ts2.Minutes.ToString();
                }
                given += ":";
                if (ts2.Seconds.ToString().Length == 1)
                {
                    given += "0" + ts2.Seconds.ToString();
                }
                else
                {
                    given += ts2.Seconds.ToString();
                }

                lbtextTime2.Text = given;
            }
            catch
            {
                Owner.Show();
                Close();
            }
        }

        private void TimerSave_Tick(object sender, EventArgs e)
        {
            string percentagem = "0";
            double per = 0;
            // A Maximum still at 100 is read as "not set yet". It is replaced by the real total
            // once the backup reports a nonzero total.
            if (guna2ProgressBar1.Maximum == 100 && Backup.statusSaveMax != 0)
            {
                guna2ProgressBar1.Maximum = Backup.statusSaveMax;
            }
            // The check uses the Value set on the previous tick, so the window closes one tick
            // after the bar reaches the total.
            if (Backup.statusSaveMax != 0 && guna2ProgressBar1.Value == Backup.statusSaveMax)
            {
                timer1.Stop();
                timerSave.Stop();
                try
                {
                    Owner.Show();
                    Close();
                }
                catch { Close(); }
            }
            if (Backup.statusSaveMax != 0)
            {
                // Current times 100 divided by the total; for example, 50 of 200 gives 25. If the
                // text uses a comma as decimal separator, everything from the comma on is cut off,
                // so 18,5 shows as 18. With a period separator the decimals stay.
                per = Backup.statusSavecAtual * 100 / Backup.statusSaveMax;
                if (per.ToString().Contains(','))
                {
                    percentagem = per.ToString().Substring(0, per.ToString().IndexOf(','));
                }
                else
                {
                    percentagem = per.ToString();
                }
            }
            label25.Text = percentagem + "% completo";
            guna2ProgressBar1.Value = Backup.statusSavecAtual;
            lbstatutable.Text = Backup.statusSaveTable;
            lbstatuRow.Text = Backup.statusSaveRow;
        }

        async void Window_Loaded()
        {
            // The start time is set just before the timers start, so the first tick shows about
            // one second.
            timedados2 = DateTime.Now;
            timer1.Start();
            timerSave.Start();
            // Inside async void this returns at once, so the constructor finishes while the backup
            // runs. Progress reaches the window only through the polling timers.
            // BackupAutomatico catches its errors and returns false; the progress then never reaches
            // the total, so the window closes here.
            if (!await Backup.BackupAutomatico(caminho))
            {
                // Both timers stop before closing so that no later tick updates a closed window.
                timer1.Stop();
                timerSave.Stop();
                Owner?.Show();
                Close();
            }
        }
    }
}
