/*
 * Shows a touch dialog where the operator enters a weight for a product priced per kilogram and
 * sees the running total. Digits come either from on-screen buttons or from key-ups caught by an
 * application-wide keyboard hook. Both paths end in atruibuiendovalorTextbox, which rebuilds
 * txtPeso and recomputes lblTotal through CalcularKg. Confirming copies the weight and total into
 * the static Qtde and Preco fields, which the caller reads after the window closes. A serial port
 * is opened at construction and closed, together with the hook, when the window closes.
 */
using EvsaLin;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using MouseKeyboardActivityMonitor.Controls;
using System.IO.Ports;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmPesoTouch.xaml
    /// </summary>
    public partial class frmPesoTouch : Window
    {
        /// <summary>
        /// With an application hook, key-ups reach Atalho_KeyUp from the whole program, even when
        /// this window has no focus.
        /// </summary>
        private MouseKeyEventProvider Atalho;
        private delegate void DelegadoAcesso(string action);
        /// <summary>
        /// Holds the last button matched by a key-up and is cleared at the start of each key
        /// handling.
        /// </summary>
        private Button bt = null;
        /// <summary>
        /// Price per kilogram from the constructor, multiplied by the entered weight in CalcularKg.
        /// </summary>
        private double Precograma = 0;

        /// <summary>
        /// These results are static, so every instance shares them. The constructor resets Preco
        /// and Qtde to zero, and only a confirm with a positive weight fills them, so callers read
        /// them once the dialog returns.
        /// </summary>
        public static double Preco = 0;
        public static double Qtde = 0;
        /// <summary>
        /// Set from the stock quantity passed to the constructor and, like the results, shared by
        /// every instance.
        /// </summary>
        public static double QtdeMax = 0;

        /// <summary>
        /// LoadBalanca applies the settings and opens it; the Closed handler closes it.
        /// </summary>
        SerialPort serialPort1 = new SerialPort();



        public frmPesoTouch(double precograma, string produtonome, StockRentatix stock)
        {
            InitializeComponent();
            // LoadBalanca swallows any failure, so the window still opens when no port can be
            // opened.
            LoadBalanca();
            //ATIVANDO HOOKEYPROVIDER PARA USAR 
            txtPeso.Value = 0;
            Preco = 0;
            Qtde = 0;
            lblProdutoNome.Text = produtonome;
            lblPrecoPkg.Text = "Preço por Kg: " + precograma.ToString("N2");
            LoadDados(stock);
            Precograma = precograma;
            Atalho = new MouseKeyEventProvider();
            Atalho.HookType = MouseKeyboardActivityMonitor.Controls.HookType.Application;
            Atalho.Enabled = true;
            Atalho.KeyUp += Atalho_KeyUp;
            // Unhooking and disposing on close stops key-ups from the rest of the application from
            // reaching a closed window; the serial port is closed in the same handler.
            Closed += (s, args) => { Atalho.KeyUp -= Atalho_KeyUp; Atalho.Enabled = false; Atalho.Dispose(); serialPort1.Close(); };
            // Tag stays false unless the confirm or cancel path closes the window, so a caller can
            // tell those closes from other ones.
            this.Tag = false;
        }

        private void LoadDados(StockRentatix stock)
        {
            QtdeMax = stock.Qtdade;
        }

        private void LoadBalanca()
        {
            try
            {
                string[] ports = SerialPort.GetPortNames();


                serialPort1.DataBits = 8;
                serialPort1.Parity = Parity.None;
                serialPort1.Encoding = Encoding.UTF8;
                serialPort1.StopBits = StopBits.One;
                serialPort1.Handshake = Handshake.None;
                // Takes the third name that GetPortNames returns. With fewer than three ports the
                // index throws, the catch swallows it, and the port stays closed.
                serialPort1.PortName = ports[2];
                serialPort1.Open();
            }
            catch
            {

            }

        }

        private void Atalho_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            TrabalhandiKeybord(e);
        }

        private void TrabalhandiKeybord(System.Windows.Forms.KeyEventArgs e)
        {
            bt = null;
            // Each key code matches at most one branch, so one key-up triggers one action. Enter
            // calls the confirm handler directly instead of only focusing the button.
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                btnConcluir.Tag = true;
                bt = btnConcluir;
                Confirmar_Click(null, null);
            }
            // Backspace goes through the same path as the clear button.
            if (e.KeyCode == System.Windows.Forms.Keys.Back)
            {
                btnLimpar.Tag = true;
                bt = btnLimpar;
                Teclado_Click(bt, null);
            }
            // Top-row and numeric-keypad digits map to the same button.
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad0 || e.KeyCode == System.Windows.Forms.Keys.D0)
            {
                btn0.Tag = true;
                bt = btn0;
                Teclado_Click(btn0, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad1 || e.KeyCode == System.Windows.Forms.Keys.D1)
            {
                btn1.Tag = true;
                bt = btn1;
                Teclado_Click(btn1, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.NumPad2 || e.KeyCode == System.Windows.Forms.Keys.D2)
            {
                btn2.Tag = true;
                bt = btn2;
                Teclado_Click(btn2, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad3 || e.KeyCode == System.Windows.Forms.Keys.D3)
            {
                btn3.Tag = true;
                bt = btn3;
                Teclado_Click(btn3, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad4 || e.KeyCode == System.Windows.Forms.Keys.D4)
            {
                btn4.Tag = true;
                bt = btn4;
                Teclado_Click(btn4, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad5 || e.KeyCode == System.Windows.Forms.Keys.D5)
            {
                btn5.Tag = true;
                bt = btn5;
                Teclado_Click(btn5, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad6 || e.KeyCode == System.Windows.Forms.Keys.D6)
            {
                btn6.Tag = true;
                bt = btn6;
                Teclado_Click(btn6, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad7 || e.KeyCode == System.Windows.Forms.Keys.D7)
            {
                btn7.Tag = true;
                bt = btn7;
                Teclado_Click(btn7, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad8 || e.KeyCode == System.Windows.Forms.Keys.D8)
            {
                btn8.Tag = true;
                bt = btn8;
                Teclado_Click(btn8, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad9 || e.KeyCode == System.Windows.Forms.Keys.D9)
            {
                btn9.Tag = true;
                bt = btn9;
                Teclado_Click(btn9, null);
            }
        }

        private void Teclado_Click(object sender, RoutedEventArgs e)
        {
            Button bt = (Button)sender;
            atruibuiendovalorTextbox(bt);
            // Focus returns to the confirm button after every key.
            btnConcluir.Focus();
        }
        private void atruibuiendovalorTextbox(Button bt)
        {
            // For clear, the value is first rebuilt from the text without its last character,
            // before the append step below.
            if (bt.Name == "btnLimpar")
            {
                txtPeso.Value = Conversor.GetDouble(txtPeso.Text.Substring(0, (txtPeso.Text.Length - 1)));
            }
            // Once the value reaches 10^12, no further digits are accepted.
            if (txtPeso.Value < 1000000000000)
            {
                // Appends the button's content to the current text, parses it, multiplies by ten,
                // then refreshes the total from the new value.
                txtPeso.Value = Conversor.GetDouble(txtPeso.Text + bt.Content) * 10;
                CalcularKg(Conversor.GetDouble(txtPeso.Value), Precograma);
            }
        }
        /// <summary>
        /// Shows weight times price per kilogram with two decimals. For example, 1.5 × 20 shows
        /// 30.00, with separators following the current culture.
        /// </summary>
        private void CalcularKg(double Peso, double precograma)
        {
            // CALCULO DVE SER EM KG
            lblTotal.Text = (Peso * precograma).ToString("N2");
        }

        private void Confirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing happens unless the weight is above zero; the window stays open.
                if (Conversor.GetDouble(txtPeso.Text) > 0)
                {
                    Atalho.KeyUp -= Atalho_KeyUp;
                    // Preco is read back from the two-decimal text of lblTotal, so it holds the
                    // rounded total.
                    Preco = Conversor.GetDouble(lblTotal.Text);
                    Qtde = Conversor.GetDouble(txtPeso.Text);
                    // Setting DialogResult ends ShowDialog with true. The results are already
                    // stored if this step throws.
                    DialogResult = true;
                    this.Tag = true;
                    Close();
                }
            }
            catch
            {

            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult throws when the window was not opened with ShowDialog; the
                // catch below still closes it.
                DialogResult = false;
                this.Tag = true;
                Close();
            }
            catch
            {
                Close();
            }
        }


    }
}
