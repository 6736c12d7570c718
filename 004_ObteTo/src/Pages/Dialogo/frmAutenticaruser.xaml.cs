/*
 * A WPF login dialog checks a user name and password and reports the outcome through DialogResult,
 * setting Tag to true when its own buttons or the Enter key close it. The constructor chosen sets
 * the mode. The POS constructor checks the credentials with UsuariosRentatix.CheckPermicaoPOs and
 * then runs a profile query on the usuarios table. The parameterless company constructor compares
 * the credentials against fixed values. Both constructors attach an application keyboard hook, so
 * releasing Enter runs the same path as the Entrar button.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Data;

using ObteTo.Definicoes;
using EvsaLin;
using AForge.Video.DirectShow;
using ObteTo.Business;
using MouseKeyboardActivityMonitor.Controls;
using MouseKeyboardActivityMonitor;
using ObteTo.Utilidades;
using MessageBox = System.Windows.Forms.MessageBox;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmAutenticaruser.xaml
    /// </summary>
    public partial class frmAutenticaruser : Window
    {
        /// <summary>
        /// Keyboard hook provider whose KeyUp event forwards Enter to the login check.
        /// </summary>
        MouseKeyboardActivityMonitor.Controls.MouseKeyEventProvider Atalhos;
        private System.Windows.Controls.Button bt = null;
        /// <summary>
        /// Atalhos_KeyUp ignores Enter only when this equals 3; it starts at 1.
        /// </summary>
        int Tipo = 1;
        /// <summary>
        /// The value 1 sends btnEntrar_Click to TipoEmpresa instead of Tipo1; only the
        /// parameterless constructor sets it.
        /// </summary>
        int empresa = 0;
        Constante.POSTYPE POS = Constante.POSTYPE.NOPOS;
        Tipopermicao permicao = Tipopermicao.CANCELAR;
        FilterInfoCollection filterInfoCollection;
        VideoCaptureDevice CaptureDevice;

        // Construtor para utilizadores POS
        public frmAutenticaruser(Constante.POSTYPE POS, Tipopermicao permicao)
        {
            InitializeComponent();
            this.POS = POS;
            this.permicao = permicao;
            // Tag stays false until a handler closes the dialog through btnClose_Click or
            // btnEntrar_Click.
            this.Tag = false;
            bt = btnEntrar;


            Atalhos = new MouseKeyboardActivityMonitor.Controls.MouseKeyEventProvider();
            // Removing the handler before adding it leaves exactly one subscription on this
            // provider.
            Atalhos.KeyUp -= Atalhos_KeyUp;
            // Application hooks limit the captured keys to this application's own input.
            Atalhos.HookType = MouseKeyboardActivityMonitor.Controls.HookType.Application;
            Atalhos.KeyUp += Atalhos_KeyUp;
        }

        // Construtor para utilizadores da empresa
        public frmAutenticaruser()
        {
            InitializeComponent();
            empresa = 1;
            this.Tag = false;
            bt = btnEntrar;


            Atalhos = new MouseKeyboardActivityMonitor.Controls.MouseKeyEventProvider();
            Atalhos.KeyUp -= Atalhos_KeyUp;
            Atalhos.HookType = MouseKeyboardActivityMonitor.Controls.HookType.Application;
            Atalhos.KeyUp += Atalhos_KeyUp;
        }

        void Atalhos_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter calls the click handler with null sender and args, which that handler never
            // reads.
            if (e.KeyCode == System.Windows.Forms.Keys.Return && Tipo != 3)
            {
                btnEntrar_Click(null, null);
            }
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling gives DialogResult false, but Tag true still marks the dialog as closed
            // by its own logic.
            this.DialogResult = false;
            this.Tag = true;
            Close();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == WindowState.Normal)
                this.WindowState = WindowState.Maximized;
            else
                this.WindowState = WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// A failed company check closes the dialog with false, so the user gets one attempt. A
        /// failed POS check returns early and leaves the dialog open for another try.
        /// </summary>
        private void btnEntrar_Click(object sender, RoutedEventArgs e)
        {
            if (empresa == 1)
            {
                if (!TipoEmpresa())
                {
                    this.DialogResult = false;
                    this.Tag = true;
                    Close();
                    return;
                }
            }
            else
            {
                if (!Tipo1()) return;
            }
            this.DialogResult = true;
            this.Tag = true;
            Close();
        }

        private bool TipoEmpresa()
        {
            try
            {
                if (txtUsuario.Text == "")
                {
                    MessageBox.Show("Deve inserir a usúario");
                    txtUsuario.Focus();
                    return false;
                }
                else if (txtPalavraPasse.Password == "")
                {
                    MessageBox.Show("Deve inserir a palavra-passe");
                    txtPalavraPasse.Focus();
                    return false;
                }


                // Both values must match exactly, using ordinal, case-sensitive string comparison.
                if (txtUsuario.Text != "Rentatix" || txtPalavraPasse.Password != "<COMPANY_PASSWORD>")
                {
                    MessageBox.Show("O usuário ou a palavra-passe está errada");
                    return false;
                }

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure, which shows its message and
        /// returns false. A result of -1 from CheckPermicaoPOs means the user name and password
        /// were rejected.
        /// </summary>
        private bool Tipo1()
        {
            if (txtUsuario.Text == "")
            {
                MessageBox.Show("Deve inserir a usúario");
                txtUsuario.Focus();
                return false;
            }
            else if (txtPalavraPasse.Password == "")
            {
                MessageBox.Show("Deve inserir a palavra-passe");
                txtPalavraPasse.Focus();
                return false;
            }
            else if (UsuariosRentatix.CheckPermicaoPOs(txtUsuario.Text, txtPalavraPasse.Password) == -1)
            {
                MessageBox.Show("O usuário ou a palavra-passe está errada");
                return false;
            }
            else if (!CheckPermicao())
            {
                MessageBox.Show("Usuário sem permição para está operação");
                return false;
            }
            return true;
        }

        private bool CheckPermicao()
        {
            string query;
            // The password is encrypted with EncryptN before the comparison, so the table's
            // Password column is matched against the encrypted form. A row must also have
            // codperfil 1.
            query = "SELECT * FROM usuarios where codperfil = 1 and Username= '" + EscaparSql(txtUsuario.Text)
                + "' and Password= '" + EscaparSql(Utilidades.Cryptography.RentatixCryptography.EncryptN(txtPalavraPasse.Password)) + "' ";

            try
            {
                System.Data.DataTable datauser = new System.Data.DataTable();
                datauser = (System.Data.DataTable)Motor.Conexao.Select(query);

                if (datauser.Rows.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A query error is shown to the user, and the method then falls through to return
                // false.
                System.Windows.Forms.MessageBox.Show("Erro ao selecionar dados\n" + ex, "Erro", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            return false;
        }

        /// <summary>
        /// Doubles backslashes and single quotes and turns null into an empty string; for example,
        /// O'Neil becomes O''Neil and a\b becomes a\\b.
        /// </summary>
        private static string EscaparSql(string valor)
        {
            return (valor ?? "").Replace("\\", "\\\\").Replace("'", "''");
        }

        private void frmAutenticaruser_Load(object sender, EventArgs e)
        {
            this.txtUsuario.Focus();
        }

        private void Stopcamera()
        {
            try
            {
                // Stops the capture device while it is running; any exception here is swallowed,
                // so the caller always continues.
                if (CaptureDevice.IsRunning && CaptureDevice != null)
                {
                    CaptureDevice.Stop();
                }
            }
            catch { }
        }
    }
}
