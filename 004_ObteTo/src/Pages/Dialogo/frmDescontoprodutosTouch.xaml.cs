/*
 * Lets the user enter a discount, either as a fixed amount or as a percentage, for one stock-out
 * line of a sale or for every line of a document, and saves it as a percentage. LoadDados fills
 * the initial value box and the price and tax fields when the window opens. Digits come from the
 * on-screen keypad, or from an application keyboard hook whose keys TrabalhandiKeybord routes to
 * the same button handlers. Confirm_Click turns a fixed amount into a percentage of the line price
 * or of the sale total, refuses anything over 100, and calls DocumentoRentatix.ActualizaStockSaida
 * for each affected line. A 150 ms timer clears the Tag of the last key-pressed button, and
 * OnClosed switches off both the hook and the timer.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Utilidades;
using MouseKeyboardActivityMonitor.Controls;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Lógica interna para frmDescontoprodutosTouch.xaml
    /// </summary>
    public partial class frmDescontoprodutosTouch : Window
    {
        #region Campos Privados
 
        /// <summary>
        /// Keypad button last marked by a key press; TrabalhandiKeybord sets its Tag true, and the
        /// next timer tick sets that Tag back to false.
        /// </summary>
        private Button bt = null;
        private Button Rd = new Button();
        #endregion


        #region Campo
        /// <summary>
        /// Application keyboard hook: key-ups are handled through Atalho_KeyUp rather than WPF key
        /// events, and they drive the on-screen keypad.
        /// </summary>
        MouseKeyEventProvider Atalho;
        /// <summary>
        /// IdQtd and idprodutoorservico hold CodEntrada and CodProdutoUnidade from the first row
        /// that LoadDados reads; they stay empty if loading fails.
        /// </summary>
        string IdQtd = string.Empty;
        string idprodutoorservico = string.Empty;
        double Precounitario, PrecounitarioPadrao, custo;
        double MargemLucroPercentual, ValorIva, ValorDesconto;
        double MargemLucroAkz;
        /// <summary>
        /// Holds a stock-out code in single-line mode and a document code, read through GetNumero,
        /// in whole-document mode; LoadDados and Confirm_Click read this field rather than their
        /// parameter.
        /// </summary>
        string idMovenda;
        /// <summary>
        /// Windows Forms timer, so Tick runs on the UI thread; while enabled it fires every 150 ms,
        /// and each tick clears bt's Tag again.
        /// </summary>
        System.Windows.Forms.Timer timerHouverStyle;
        bool geral;
        /// <summary>
        /// Base for turning a fixed amount into a percentage in whole-document mode.
        /// </summary>
        double TotalVenda;
        #endregion

        /// <summary>
        /// Opens the discount for one sale line, or with geral for the whole document whose code is
        /// given.
        /// TotalVenda stays 0 here; only the overload taking Total sets it.
        /// </summary>
        public frmDescontoprodutosTouch(string idMovvenda, bool geral = false)
        {
            InitializeComponent();

            timerHouverStyle = new System.Windows.Forms.Timer();
            timerHouverStyle.Interval = 150;
            timerHouverStyle.Tick += timerHouverStyle_Tick;
            // geral and idMovenda must be set before LoadDados runs, because it reads the fields,
            // not its argument.
            this.geral = geral;
            Tag = false;

            idMovenda = idMovvenda;

            LoadDados(idMovvenda);

            Atalho = new MouseKeyEventProvider
            {
                HookType = HookType.Application
            };

            Atalho.KeyUp += Atalho_KeyUp;
            Atalho.Enabled = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Stops the hook so that later key-ups no longer drive this window's buttons, and
            // stops the timer so its ticks stop touching bt.
            Atalho.Enabled = false;
            timerHouverStyle.Enabled = false;
            base.OnClosed(e);
        }

        private void timerHouverStyle_Tick(object sender, EventArgs e)
        {
            if (bt != null)
            {
                // bt is null when the last key matched no keypad button, so the tick then does
                // nothing.
                bt.Tag = false;
            }
        }

        public frmDescontoprodutosTouch(string idMovvenda, double Total, bool geral = false)
        {
            InitializeComponent();

            timerHouverStyle = new System.Windows.Forms.Timer();
            timerHouverStyle.Interval = 150;
            timerHouverStyle.Tick += timerHouverStyle_Tick;
            this.geral = geral;
            Tag = false;
            idMovenda = idMovvenda;
            TotalVenda = Total;

            LoadDados(idMovvenda);

            Atalho = new MouseKeyEventProvider
            {
                HookType = HookType.Application
            };

            Atalho.KeyUp += Atalho_KeyUp;
            Atalho.Enabled = true;
        }

        private void Atalho_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // IsChecked == !true means IsChecked == false, so a null (indeterminate) state is left
            // alone; Up selects the fixed-amount option and Down selects the percentage option,
            // and then the key is passed on.
            if (e.KeyCode == System.Windows.Forms.Keys.Up && rbFixo.IsChecked == !true)
            {
                rbFixo.IsChecked = true;
            }

            if (e.KeyCode == System.Windows.Forms.Keys.Down && rbPercentual.IsChecked == !true)
            {
                rbPercentual.IsChecked = true;
            }

            TrabalhandiKeybord(e);
        }

        /// <summary>
        /// Maps keys to keypad buttons: Ctrl+F4 closes, Enter confirms, Escape resets, and
        /// digit-row and numpad digits append. The timer is stopped first and, unless the key closed
        /// the window, restarted at the end so the 150 ms count begins after this key.
        /// </summary>
        private void TrabalhandiKeybord(System.Windows.Forms.KeyEventArgs e)
        {
            timerHouverStyle.Enabled = false;
            // Clearing bt means a key that matches nothing leaves no button for the next tick to
            // reset.
            bt = null;

            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.F4)
            {
                // Closes through Clean_Click, which sets DialogResult and the window Tag to true
                // without writing any discount.
                BtnClean.Tag = true;
                bt = BtnConfirm;
                Clean_Click(null, null);
            }     

            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                BtnConfirm.Tag = true;
                bt = BtnConfirm;
                // Null sender and args are enough here, because Confirm_Click reads neither of
                // them.
                Confirm_Click(null, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                BtnReset.Tag = true;
                bt = BtnReset;
                // Escape takes the digit path: the text is reset to "0", and then BtnReset's
                // Content is appended like any other key.
                Numerico_Click(BtnReset, null);
            }

            // The top-row code and the numpad code of each digit map to one button, and it is that
            // button's Content that gets appended, not the key code.
            if (e.KeyCode == System.Windows.Forms.Keys.D0 || e.KeyCode == System.Windows.Forms.Keys.NumPad0)
            {
                Btn0.Tag = true;
                bt = Btn0;
                Numerico_Click(Btn0, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.D1 || e.KeyCode == System.Windows.Forms.Keys.NumPad1)
            {
                Btn1.Tag = true;  
                bt = Btn1;
                Numerico_Click(Btn1, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.D2 || e.KeyCode == System.Windows.Forms.Keys.NumPad2)
            {
                Btn2.Tag = true;
                bt = Btn2;
                Numerico_Click(Btn2, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.D3 || e.KeyCode == System.Windows.Forms.Keys.NumPad3)
            {
                Btn3.Tag = true;
                bt = Btn3;
                Numerico_Click(Btn3, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.D4 || e.KeyCode == System.Windows.Forms.Keys.NumPad4)
            {
                Btn4.Tag = true;
                bt = Btn4;
                Numerico_Click(Btn4, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.D5 || e.KeyCode == System.Windows.Forms.Keys.NumPad5)
            {
                Btn5.Tag = true;
                bt = Btn5;
                Numerico_Click(Btn5, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.D6 || e.KeyCode == System.Windows.Forms.Keys.NumPad6)
            {
                Btn6.Tag = true;
                bt = Btn6;
                Numerico_Click(Btn6, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.D7 || e.KeyCode == System.Windows.Forms.Keys.NumPad7)
            {
                Btn7.Tag = true;
                bt = Btn7;
                Numerico_Click(Btn7, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.D8 || e.KeyCode == System.Windows.Forms.Keys.NumPad8)
            {
                Btn8.Tag = true;
                bt = Btn8;
                Numerico_Click(Btn8, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.D9 || e.KeyCode == System.Windows.Forms.Keys.NumPad9)
            {
                Btn9.Tag = true;
                bt = Btn9;
                Numerico_Click(Btn9, null);
            }

            timerHouverStyle.Enabled = Atalho.Enabled;
        }

        /// <summary>
        /// Single-line mode reads the stock-out row; whole-document mode, given the document's code,
        /// totals every line of that document. Any failure, including a query with no rows, leaves
        /// the fields at their defaults and the initial value empty.
        /// </summary>
        private void LoadDados(string idMovvenda)
        {
            try
            {
                // The stock-out record is loaded even in whole-document mode; if this lookup
                // throws, the catch skips both branches.
                var stockSaida = new StockSaidaRentatix(idMovenda).Get(2);
                if (!geral)
                {
                    DataTable table = new DataTable();
                    string consulta = $@"SELECT * FROM stocksaida 
                                      join produtounidade on produtounidade.Codigo = stocksaida.CodProdutounidade
                                      where stocksaida.Codigo={stockSaida.Codigo}";
                    table = Conexao.Select(consulta);

                    IdQtd = table.Rows[0]["CodEntrada"].ToString();
                    idprodutoorservico = table.Rows[0]["CodProdutoUnidade"].ToString();

                    // The line's precovenda is rounded to two places before it is shown: 1234.567
                    // becomes 1234.57.
                    txtValorIni.Text = Math.Round(table.Rows[0]["precovenda"].GetDouble(), 2).ToString("N2");
                    PrecounitarioPadrao = Math.Round(table.Rows[0]["precovenda"].GetDouble(), 2);
                    // Tax amount is preco × taxa / 100, rounded; preco 1000 and taxa 14 give 140.
                    ValorIva = Math.Round((table.Rows[0]["preco"].GetDouble()) *
                        (table.Rows[0]["taxa"].GetDouble()) / 100, 2);
                }
                else
                {
                    DataTable table = new DataTable();
                    string consulta = $@"SELECT * FROM Documentos
                                       join stocksaida on stocksaida.CodDocumento = documentos.Codigo
                                      join produtounidade on produtounidade.Codigo = stocksaida.CodProdutounidade
                                      where Documentos.Codigo={idMovenda.GetNumero()}";
                    // Joins every stock-out line of the document, so the loop below sees one row
                    // per line.
                    table = Conexao.Select(consulta);

                    IdQtd = table.Rows[0]["CodEntrada"].ToString();
                    idprodutoorservico = table.Rows[0]["CodProdutoUnidade"].ToString();

                    double total = 0;
                    double precobase = 0;
                    double preiva = 0;
                    // The sums are kept unrounded and rounded once after the loop: two lines of
                    // 10.004 add up to 20.008 and are shown as 20.01, where rounding each line
                    // first would give 20.00.
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        total += table.Rows[i]["total"].GetDouble();
                        precobase += table.Rows[i]["precovenda"].GetDouble();
                        preiva += (table.Rows[i]["preco"].GetDouble()) *
                                    (table.Rows[i]["taxa"].GetDouble()) / 100;
                    }

                    txtValorIni.Text = Math.Round(precobase, 2).ToString("N2");
                    PrecounitarioPadrao = Math.Round(precobase, 2);
                    ValorIva = Math.Round(preiva, 2);
                }
            }
            catch { }
        }

        private void Numerico_Click(object sender, RoutedEventArgs e)
        {
            Button bt = (Button)sender;
            atruibuiendovalorTextbox(bt);
        }

        private void atruibuiendovalorTextbox(Button bt)
        {
            // The reset sets the text to "0", and the append below still adds the button's Content
            // afterwards.
            if (bt.Name == "BtnReset")
            {
                txtValorDesconto.Text = "0";
            }

            // Input stops growing at 24 characters; a key pressed at that length is ignored.
            if (txtValorDesconto.Text.Length < 24)
            {
                txtValorDesconto.Text += bt.Content?.ToString();
            }
        }

        private void Clean_Click(object sender, RoutedEventArgs e)
        {
            // Reports the same Tag and DialogResult as a successful confirm, but writes no
            // discount.
            Tag = true;
            DialogResult = true;
            Close();
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!geral)
                {
                    // The line is reloaded at confirm time, so the quantity, price and tax passed
                    // back come from the current record.
                    var stockSaida = new StockSaidaRentatix(idMovenda).Get(2);
                    double descontoFinal = (double)txtValorDesconto.Text.GetDouble();
                    double valor = descontoFinal;
                    double precototal = (double)stockSaida.Preco.GetDouble();
                    // Fixed mode turns the amount into a percentage of the line price: 250 off a
                    // price of 1000 gives 25. A null IsChecked keeps the typed value as a
                    // percentage.
                    if (rbPercentual.IsChecked == false)
                    {
                        valor = descontoFinal / precototal * 100;
                    }

                    // The check runs after conversion, so a fixed amount above the price is
                    // refused too, as is a nonzero amount on a zero price, which gives infinity.
                    // The window stays open.
                    if (valor > 100)
                    {
                        MessageBox.Show("O desconto percentual não pode ser maior a 100%", "Desconto", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    // Quantity, price and tax go back unchanged; only the discount percentage is
                    // new.
                    DocumentoRentatix.ActualizaStockSaida(stockSaida.Codigo, stockSaida.Qtdade, stockSaida.Preco, valor.GetDouble(), stockSaida.Taxa);
                    DialogResult = true;
                    Tag = true;
                    Close();
                }
                else
                {
                   var documento = new DocumentoRentatix(idMovenda).Get(2);
                    double descontoFinal = (double)txtValorDesconto.Text.GetDouble();
                    double valor = descontoFinal;
                    // With the constructor overload that takes no Total, this is 0, so any nonzero
                    // fixed amount turns into infinity and the check below refuses it.
                    double precototal = (double)TotalVenda;
                    if (rbPercentual.IsChecked == false)
                    {
                        valor = descontoFinal / precototal * 100;
                    }

                    if (valor > 100)
                    {
                        MessageBox.Show("O desconto percentual não pode ser maior a 100%", "Desconto", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }


                    DataTable table = new DataTable();
                    string consulta = $@"SELECT stocksaida.Codigo FROM Documentos
                                       join stocksaida on stocksaida.CodDocumento = documentos.Codigo
                                      join produtounidade on produtounidade.Codigo = stocksaida.CodProdutounidade
                                      where Documentos.Codigo={documento.Codigo}";
                    table = Conexao.Select(consulta);
                    // Every line gets the same percentage: 500 off a total of 2000 sets 25 on each
                    // line. If one update throws, the lines already updated stay updated and the
                    // catch shows the error.
                    for (int x=0; x< table.Rows.Count; x++)
                    {
                        var stockSaida = new StockSaidaRentatix(table.Rows[x][0]).Get(2);
                        DocumentoRentatix.ActualizaStockSaida(stockSaida.Codigo, stockSaida.Qtdade, stockSaida.Preco, valor.GetDouble(), stockSaida.Taxa);
                        
                    }

                    DialogResult = true;
                    Tag = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure shows its message and leaves the window open with DialogResult
                // unset.
                MessageBox.Show(ex.Message, "Desconto", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void txtValorDesconto_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Percentage mode replaces a value over 100 with "0,00"; that assignment raises
            // TextChanged again before the formatting below runs.
            if (rbPercentual.IsChecked.GetValueOrDefault() && txtValorDesconto.Text.GetDouble() > 100)
            {
                txtValorDesconto.Text = "0,00";
            }

            if (rbFixo.IsChecked.GetValueOrDefault())
                RentatixTextBoxs.GetMoeda(ref txtValorDesconto);
            else
                RentatixTextBoxs.GetMoeda(ref txtValorDesconto);
        }

        private void rbFixo_Checked(object sender, RoutedEventArgs e)
        {
            // The null check covers Checked firing while InitializeComponent is still building the
            // window, before txtValorDesconto has been assigned.
            if (rbFixo.IsChecked.GetValueOrDefault() && txtValorDesconto != null)
            {
                RentatixTextBoxs.GetMoeda(ref txtValorDesconto);
            }
        }

        private void rbPercentual_Checked(object sender, RoutedEventArgs e)
        {
            if (rbPercentual.IsChecked.GetValueOrDefault() && txtValorDesconto != null)
            {
                RentatixTextBoxs.GetMoeda(ref txtValorDesconto);
            }

        }
    }
}
