/*
 * Closes a seller's register shift. The window shows the shift's user and, only with the
 * TURNO/VISUALIZAR permission, its bank and cash balances, and takes a counted amount typed on an
 * on-screen keypad or the keyboard. An application-wide key hook sends keys to the same handlers
 * the buttons use, and a 150 ms timer resets the Tag of the last button a key triggered.
 * Confirm_Click asks for confirmation, blocks while open documents exist, then passes both
 * balances and the typed amount to FechodeCaixa. The hook is disabled and disposed when the window
 * closes.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Timer = System.Windows.Forms.Timer;
using static EvsaLin.EstadoRentatix;
using static ObteTo.Business.Motor;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmFecharturno.xaml
    /// </summary>
    public partial class frmFecharturno : Window
    {
        /// <summary>
        /// The button the last key press acted on; the timer tick sets its Tag back to false.
        /// </summary>
        private Button bt = null;
        private Button Rd = new Button();
        private string IdQtd = string.Empty;

        private MouseKeyboardActivityMonitor.Controls.MouseKeyEventProvider Atalho;

        private string idprodutoorservico = string.Empty;

        private double Precounitario;
        private double PrecounitarioPadrao;
        private double custo;

        private double MargemLucroPercentual;
        private double ValorIva;
        private double ValorDesconto;
        private double MargemLucroAkz;
        private string idMovenda;

        private Timer timerHouverStyle;

        private bool geral = false;
        /// <summary>
        /// Raw balances read in the constructor; Confirm_Click reads the N2-formatted text boxes
        /// instead, so it works with values rounded to two decimals.
        /// </summary>
        double saldoBank = 0;
        double saldoCash = 0;
        private double TotalVenda;

        /// <summary>
        /// Replaced in the constructor by the shift being closed; its Codigo is what FechodeCaixa
        /// receives.
        /// </summary>
        EvsaLin.TurnoVendedorRentatix Turno = new EvsaLin.TurnoVendedorRentatix();

        public frmFecharturno(int Idturno)
        {
            InitializeComponent();
            // Windows Forms timer that repeats every 150 ms once enabled; TrabalhandiKeybord stops
            // it at the start of each key and restarts it at the end.
            timerHouverStyle = new Timer
            {
                Interval = 150
            };
            timerHouverStyle.Tick += timerHouverStyle_Tick;
            Turno = new EvsaLin.TurnoVendedorRentatix(Idturno).Get(1);
            // The hook receives key-ups from every window of the program, not only this one, so
            // Confirm_Click turns it off while its message boxes are open.
            Atalho = new MouseKeyboardActivityMonitor.Controls.MouseKeyEventProvider
            {
                HookType = MouseKeyboardActivityMonitor.Controls.HookType.Application,
                Enabled = true
            };
            Atalho.KeyUp += Atalho_KeyUp;
            // Stays false unless Clean_Click or a successful close sets it to true before closing.
            Tag = false;
            DataTable dt = new DataTable();

            string query = $@"SELECT usuarios.Username as Descricao FROM turnovendedor
                            inner join usuarios on usuarios.Codigo = turnovendedor.CodUsuario
                            where turnovendedor.codigo={Idturno}
           ";
            // Exactly one user row is expected for the shift; with no row, Rows[0] throws and the
            // window is never built.
            dt = Conexao.Select(query);
            txtcaixa.Text = dt.Rows[0][0].ToString();
            //SALDO EM BANCO
            Txtsaldobank.Text = EvsaLin.FormaPagamentoRentatix.BuscarSaldoBancarioTurno(Idturno).ToString("N2");
            // Each balance is fetched twice: once formatted with N2 for display and once kept as
            // the raw number.
            saldoBank = EvsaLin.FormaPagamentoRentatix.BuscarSaldoBancarioTurno(Idturno);
            //SALDO EM DINHEIRO
            TxtSaldocash.Text = EvsaLin.FormaPagamentoRentatix.BuscarSaldoNumerario(Idturno).ToString("N2");
            saldoCash = EvsaLin.FormaPagamentoRentatix.BuscarSaldoNumerario(Idturno);
            // Runs last, after the balance boxes are filled; an exception from the access check
            // propagates out of the constructor.
            Carregarpermissao();
        }

        /// <summary>
        /// Makes the balance labels and boxes visible only when TemAcesso grants TURNO/VISUALIZAR;
        /// otherwise they keep the visibility the markup gives them.
        /// </summary>
        void Carregarpermissao()
        {
            try
            {
                if (Business.AcessoRentatix.TemAcesso("TURNO", "VISUALIZAR"))
                {
                    lblsaldobank.Visibility = Visibility.Visible;
                    Txtsaldobank.Visibility = Visibility.Visible;
                    lblSaldocash.Visibility = Visibility.Visible;
                    TxtSaldocash.Visibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Clears the Tag set by the key handler, so a key-triggered button is marked for at most
        /// about one tick.
        /// </summary>
        void timerHouverStyle_Tick(object sender, EventArgs e)
        {
            if (bt != null)
            {
                bt.Tag = false;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // The hook is stopped and unsubscribed before it is disposed, so no key-up reaches
            // this window after it closes.
            Atalho.Enabled = false;
            Atalho.KeyUp -= Atalho_KeyUp;
            Atalho.Dispose();
            base.OnClosed(e);
        }

        #region "KEYBOARD"
        void Atalho_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            TrabalhandiKeybord(e);
        }

        /// <summary>
        /// Each branch marks a button with Tag true, records it in bt and calls that button's
        /// handler directly, passing null arguments. A key code matches at most one digit, Enter or
        /// Escape branch.
        /// </summary>
        void TrabalhandiKeybord(System.Windows.Forms.KeyEventArgs e)
        {
            timerHouverStyle.Enabled = false;
            bt = null;
            // Ctrl+F4 cancels the dialog through Clean_Click.
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.F4)
            {
                BtnClean.Tag = true;
                bt = BtnConfirm;
                Clean_Click(null, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                BtnConfirm.Tag = true;
                bt = BtnConfirm;
                Confirm_Click(null, null);
            }
            // Escape goes through the keypad path with BtnReset, which first sets the amount to
            // "0".
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                BtnReset.Tag = true;
                bt = BtnReset;
                Numerico_Click(BtnReset, null);
            }
            // Top-row digits and numeric-pad digits map to the same keypad button.
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad0 || e.KeyCode == System.Windows.Forms.Keys.D0)
            {
                Btn0.Tag = true;
                bt = Btn0;
                Numerico_Click(Btn0, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad1 || e.KeyCode == System.Windows.Forms.Keys.D1)
            {
                Btn1.Tag = true;
                bt = Btn1;
                Numerico_Click(Btn1, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad2 || e.KeyCode == System.Windows.Forms.Keys.D2)
            {
                Btn2.Tag = true;
                bt = Btn2;
                Numerico_Click(Btn2, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad3 || e.KeyCode == System.Windows.Forms.Keys.D3)
            {
                Btn3.Tag = true;
                bt = Btn3;
                Numerico_Click(Btn3, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad4 || e.KeyCode == System.Windows.Forms.Keys.D4)
            {
                Btn4.Tag = true;
                bt = Btn4;
                Numerico_Click(Btn4, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad5 || e.KeyCode == System.Windows.Forms.Keys.D5)
            {
                Btn5.Tag = true;
                bt = Btn5;
                Numerico_Click(Btn5, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad6 || e.KeyCode == System.Windows.Forms.Keys.D6)
            {
                Btn6.Tag = true;
                bt = Btn6;
                Numerico_Click(Btn6, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad7 || e.KeyCode == System.Windows.Forms.Keys.D7)
            {
                Btn7.Tag = true;
                bt = Btn7;
                Numerico_Click(Btn7, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad8 || e.KeyCode == System.Windows.Forms.Keys.D8)
            {
                Btn8.Tag = true;
                bt = Btn8;
                Numerico_Click(Btn8, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad9 || e.KeyCode == System.Windows.Forms.Keys.D9)
            {
                Btn9.Tag = true;
                bt = Btn9;
                Numerico_Click(Btn9, null);
            }
            timerHouverStyle.Enabled = true;
        }
        #endregion

        #region "DEFINIÇÕES"
        /// <summary>
        /// The sender must be a Button; the keyboard path passes the matching keypad button.
        /// </summary>
        private void Numerico_Click(object sender, RoutedEventArgs e)
        {
            Button bt = (Button)sender;
            atruibuiendovalorTextbox(bt);
        }

        /// <summary>
        /// Each digit is appended to the current text and the result is multiplied by 10. The text
        /// starts at "0,00", so 5 reads as 0,005 and shows 0,05. Then 3 gives "0,053", which shows
        /// as 0,53.
        /// </summary>
        void atruibuiendovalorTextbox(Button bt)
        {
            if (bt.Name == "BtnReset")
            {
                txtsaldoinformado.Text = "0";
            }
            // Input stops once the text reaches 24 characters, which limits how large the amount
            // can grow.
            if (txtsaldoinformado.Text.Length < 24)
            {
                // GetDouble parses the appended text, and N2 formats the product with two decimals
                // in the current culture.
                string n = $"{(Utilidades.Conversor.GetDouble(txtsaldoinformado.Text + bt.Content?.ToString()) * 10):N2}";
                txtsaldoinformado.Text = n;
            }
        }

        /// <summary>
        /// Cancel: marks Tag true, returns DialogResult false and closes without touching the
        /// shift.
        /// </summary>
        private void Clean_Click(object sender, RoutedEventArgs e)
        {
            Tag = true;
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Asks for confirmation and refuses while documents are open. Otherwise it closes the
        /// register with the counted amount. A failure shows a message and leaves the dialog
        /// open.
        /// </summary>
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Atalho.Enabled = false;
                // The prompt shows the shared open-shift code CodigoTurnoAberto, while the close
                // itself uses Turno.Codigo.
                if (MessageBox.Show(string.Format("Deseja realmente fechar o turno Nº{0}", CodigoTurnoAberto), "Fechar turno", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.No)
                {
                    Atalho.Enabled = true;
                    return;
                }

                DataTable dt = new DataTable();


                // Lists, once per document type, the open documents of the current module whose
                // shift belongs to a user of the logged-in entity. This check is not limited to
                // the shift being closed.
                dt = Conexao.Select(string.Format(@"SELECT tipodocumento.Descricao FROM stocksaida 
                                inner join documentos on documentos.Codigo = stocksaida.CodDocumento 
                                inner join turnovendedor on turnovendedor.Codigo=documentos.CodTurno 
                                inner join usuarios on usuarios.Codigo = turnovendedor.CodUsuario
                                inner join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
                                inner join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
                                where documentos.CodEstado= {0} and documentos.CodModulo={1} and funcionarios.codentidade={2}
                                group by tipodocumento.Descricao;", GetIdEstado(Status.ABERTO), Modulo, UtilizadorCodEntidade.ToString()));

                // Any row blocks the close. The document type names are shown one per line, and
                // the hook is turned back on before returning.
                if (dt.Rows.Count > 0)
                {
                    string txt = string.Empty;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        txt = txt + dt.Rows[i][0].ToString() + "\n";
                    }
                    if (MessageBox.Show("Não é possível fechar o turno porque os seguites documentos encontra-se abertos:\n" + txt, "Fechar turno", MessageBoxButton.OK, MessageBoxImage.Hand) == MessageBoxResult.OK)
                    {
                        Atalho.Enabled = true;
                        return;
                    }
                }

                double SaldoBanco, SaldoCash, SaldoInformado;

                // Balances are parsed back from the displayed text, so the N2-rounded values are
                // what FechodeCaixa receives.
                SaldoCash = Utilidades.Conversor.GetDouble(TxtSaldocash.Text);
                SaldoBanco = Utilidades.Conversor.GetDouble(Txtsaldobank.Text);
                SaldoInformado = Utilidades.Conversor.GetDouble(txtsaldoinformado.Text);
                // When FechodeCaixa returns false, the dialog stays open.
                if (EvsaLin.TurnoVendedorRentatix.FechodeCaixa(SaldoCash, SaldoBanco, SaldoInformado, Turno.Codigo, ""))
                {
                    MessageBox.Show("Caixa fechado com sucesso", "Fecho de caixa");
                    // After the close, the shift is reloaded from storage with the same code.
                    Turno = new EvsaLin.TurnoVendedorRentatix(Turno.Codigo).Get(0);
                    // When the closed shift is the one recorded as open, the code is reset to 0 so
                    // no open shift remains recorded.
                    if (Turno.Codigo == CodigoTurnoAberto)
                    {
                        CodigoTurnoAberto = 0;
                    }
                    // Sets Carrega.Alterou to true, then marks the dialog result and Tag true
                    // before closing.
                    Carrega.Alterou = true;
                    DialogResult = true;
                    Tag = true;
                    Close();
                }
                else
                {
                    Atalho.Enabled = true;
                    MessageBox.Show("Não foi possível fechar o turno", "Fecho de caixa", MessageBoxButton.OK, MessageBoxImage.Hand);
                }

            }
            catch (Exception ex)
            {
                // Any exception re-enables the hook, shows its message and leaves the dialog open
                // for another attempt.
                Atalho.Enabled = true;
                MessageBox.Show(ex.Message, "Fecho de caixa", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        #endregion
    }
}
