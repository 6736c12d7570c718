/*
 * Backup hub with three actions: restoring, creating and importing a backup. Each action hides
 * this window and opens a child window modally, with this window as its owner. The child windows
 * show this window again from their close paths. Creating and importing first ask for a file name
 * in a Windows Forms save dialog. The dialog starts in Backup.caminho and is pre-filled with
 * Backup.Getbackupnome().
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Rentatix.DataBase.Backup;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmBackupMain.xaml
    /// </summary>
    public partial class frmBackupMain : Window
    {
        public frmBackupMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The owner, frmDefinicoesLogin, hid itself before opening this window, so it is shown
        /// again before this one closes.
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

        /// <summary>
        /// Nothing here shows this window after ShowDialog returns. frmBackupLogin's close button
        /// does that through its Owner.
        /// </summary>
        private void btnRestaurarBackup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Hide();
                frmBackupLogin frm = new frmBackupLogin();
                frm.Owner = this;
                frm.ShowDialog();
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                if (!IsVisible)
                    Show();
            }
        }

        private void btnFazerBackup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.InitialDirectory = Backup.caminho;
                // With DefaultExt set, the dialog adds .dylbackup when the user types a name
                // without an extension.
                sfd.DefaultExt = ".dylbackup";
                sfd.Filter = "DYLBACKUP Ficheiros|*.dylbackup";
                sfd.Title = "Guadar Backup";
                sfd.FileName = Backup.Getbackupnome();

                // Only OK continues. On cancel the window stays visible and nothing is written.
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Hide();
                    // frmFazerBackup starts the backup in its own constructor. It shows this
                    // window again when the backup ends or fails.
                    frmFazerBackup frm = new frmFazerBackup(sfd.FileName);
                    frm.Owner = this;
                    frm.ShowDialog();

                }
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                if (!IsVisible)
                    Show();
            }
        }

        /// <summary>
        /// This dialog has no filter or default extension. The chosen name goes to frmImportarList,
        /// which reads it as a backup and disables its buttons if it cannot.
        /// </summary>
        private void btnImportarBackup_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.InitialDirectory = Backup.caminho;
            sfd.Title = "Guadar Backup";
            sfd.FileName = Backup.Getbackupnome();

            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Hide();
                frmImportarList frm = new frmImportarList(sfd.FileName);
                frm.Owner = this;
                frm.ShowDialog();
            }
        }
    }
}
