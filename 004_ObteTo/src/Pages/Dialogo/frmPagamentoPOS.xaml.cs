/*
 * Collects payment for a sale: the user selects a payment-method row in a grid and types its
 * amount with on-screen or physical digit keys, and the row amounts are summed against the sale
 * total to show change and the amount still missing. Keys reach the form through an application
 * hook that is created in the constructor and disposed in OnClosed. The mixed toggle reloads the
 * grid with a different kind of row code, which Finalizar reads accordingly. txtValorfalta.Tag
 * holds the missing amount as a number and gates both Enter and finishing. If recording fails, the
 * document's payments with no description are deleted and the dialog stays open.
 */
using ObteTo.Business;
using ObteTo.Utilidades;
using MouseKeyboardActivityMonitor.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmPagamentoPOS.xaml
    /// </summary>
    public partial class frmPagamentopos : Window
    {
        List<string> listforma = new List<string>();
        /// <summary>
        /// Latest typed amount per row Codigo. Selecting a row again and typing overwrites its
        /// entry.
        /// </summary>
        Dictionary<string, double> Valoresforma = new Dictionary<string, double>();
        private double Total, Troco;
        public static string IdDocumento;
        public static string CodEntidade;
        EvsaLin.DocumentoRentatix Documento = new EvsaLin.DocumentoRentatix();
        /// <summary>
        /// This field and valorRecebido are both set to the grid sum on each recalculation.
        /// </summary>
        private double valorRecebidoPadrao;
        private double valorRecebido;
        private MouseKeyEventProvider Atalho;
        public frmPagamentopos(double total, EvsaLin.DocumentoRentatix _documento)
        {
            InitializeComponent();
            Documento = _documento;
            Total = total;
            // Nothing is paid yet, so the missing amount starts equal to the total. The numeric
            // Tag, not the formatted text, is what Enter and Finalizar test.
            txtpPago.Text = Total.ToString("N2");
            txtValorfalta.Text = Total.ToString("N2");
            txtValorfalta.Tag = Total;
            LoadFormas();
            CreateControlAtalho();
            // Stays false until a button closes the dialog. Cancel and finish both set it true, so
            // callers tell them apart by DialogResult.
            Tag = false;
        }

        private void CreateControlAtalho()
        {
            Atalho = new MouseKeyEventProvider();
            // With an application hook, key releases arrive from the whole program, not only while
            // this window has focus; keys typed in other programs do not.
            Atalho.HookType = MouseKeyboardActivityMonitor.Controls.HookType.Application;
            Atalho.Enabled = true;
            Atalho.KeyUp += Atalho_KeyUp;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Unhooking and disposing stops key events from reaching this form after it closes,
            // since the hook listens application-wide.
            Atalho.Enabled = false;
            Atalho.KeyUp -= Atalho_KeyUp;
            Atalho.Dispose();
            base.OnClosed(e);
        }

        private void Atalho_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            TrabalharTeclado(e);
        }

        private void LoadFormas()
        {
            try
            {
                System.Data.DataTable dt = new System.Data.DataTable();
                // Misto lists one row per account link (Codigo = FormaPagamentoConta), otherwise
                // one row per method (Codigo = FormaPagamento). Toggling tsMisto reloads the rows,
                // so Finalizar reads each code with the meaning tsMisto gives it.
                if (tsMisto.IsChecked.GetValueOrDefault())
                {
                    dt = EvsaLin.FormaPagamentoRentatix.BuscarValidaPorConta();
                }
                else
                {
                    dt = EvsaLin.FormaPagamentoRentatix.BuscarValida();
                }

                // Detaching the old source first forces the grid to rebind to the new table.
                // Selecting row 0 gives digit input a row to write into at once.
                dtaggrelha.ItemsSource = null;
                dtaggrelha.ItemsSource = dt.DefaultView;
                dtaggrelha.SelectedIndex = 0;
            }
            catch
            {

            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Tag = true;
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Shared handler for every keypad button and for the keyboard path. With no row selected,
        /// input is ignored, so every amount belongs to a row.
        /// </summary>
        private void btn0_Click(object sender, RoutedEventArgs e)
        {
            if (dtaggrelha.SelectedItem != null)
            {
                Button btn = (Button)sender;
                AtualizarValorTextbox(btn);
                AtualizarValores();
            }
        }

        /// <summary>
        /// Amounts fill from the right like a till. With a dot decimal separator, "0.00" plus 5
        /// becomes "0.005", and times 10 gives "0.05". Adding 3 then gives "0.053", which becomes
        /// "0.53".
        /// </summary>
        private void AtualizarValorTextbox(Button btn)
        {
            // Backspace reverses a digit: "0.53" loses its last character to become "0.5", and
            // dividing by 10 gives "0.05".
            if (btn.Name == "btnclear" && txtvalor.Text.Length > 0)
            {
                txtvalor.Text = txtvalor.Text.Substring(0, txtvalor.Text.Length - 1);
                txtvalor.Text = (Conversor.GetDouble(txtvalor.Text) / 10).ToString("N2");
            }

            if (btn.Name == "btncleanall")
            {
                txtvalor.Text = 0.ToString("N2");
            }

            if (btn.Name == "btnconcluir")
            {
                MessageBox.Show("Deseja realmente finalizar esta venda?");
            }

            // Appends the button's Content for every button except clear and conclude, and only
            // while the text is shorter than 24 characters, which caps how large an amount can
            // get.
            if (txtvalor.Text.Length < 24 && btn.Name != "btnclear" && btn.Name != "btnconcluir")
            {
                txtvalor.Text += btn.Content?.ToString();
                txtvalor.Text = (Conversor.GetDouble(txtvalor.Text) * 10).ToString("N2");

            }
        }

        /// <summary>
        /// Stores the typed amount in the selected row's Valor column and in Valoresforma, then
        /// resizes the font and recomputes the totals from all rows.
        /// </summary>
        private void AtualizarValores()
        {
           
            double soma = 0;
            var row = dtaggrelha.SelectedItem as DataRowView;
            if (row != null)
            {
                string idUltimoPagamento = row["Codigo"].ToString();
                soma = Convert.ToDouble(txtvalor.Text);
                if (Valoresforma.ContainsKey(idUltimoPagamento))
                    Valoresforma[idUltimoPagamento] = soma;
                else
                    Valoresforma.Add(idUltimoPagamento, soma);
                // The grid column, not the dictionary, is what CalcularTotais and Finalizar read.
                row["Valor"] = soma.ToString("N2");
            }
             
            AlterarTamanhoFonte();
            CalcularTotais();
        }

        /// <summary>
        /// Shrinks the font in steps as the text grows, from 30 at 13 characters or fewer down to
        /// 16 above 22 characters.
        /// </summary>
        private void AlterarTamanhoFonte()
        {
            var length = txtvalor.Text.Length;
            if (length <= 13)
                this.txtvalor.FontSize = 30;
            else if (length <= 14)
                txtvalor.FontSize = 27;
            else if (length <= 16)
                txtvalor.FontSize = 25;
            else if (length <= 17)
                txtvalor.FontSize = 22;
            else if (length <= 18)
                txtvalor.FontSize = 21;
            else if (length <= 21)
                txtvalor.FontSize = 19;
            else if (length <= 22)
                txtvalor.FontSize = 17;
            else
                txtvalor.FontSize = 16;
        }

        /// <summary>
        /// Sums Valor over every grid row. For a total of 100, rows of 60 and 50 give 10 of change
        /// and nothing missing, while a single row of 60 gives no change and 40 missing.
        /// </summary>
        private void CalcularTotais()
        {
            double somaTotal = 0;
            foreach (var item in dtaggrelha.Items)
            {
                var rowobj = item as DataRowView;
                if (rowobj != null)
                {
                    somaTotal += Convert.ToDouble(rowobj["Valor"]);
                }
            }

            valorRecebido = (somaTotal);
            txtValorentregue.Text = (somaTotal).ToString("N2");
            this.valorRecebidoPadrao = (somaTotal);

            if ((somaTotal) > Total)
            {
                Troco = (somaTotal) - Total;
                txtTroco.Text = Troco.ToString("N2");
                txtValorfalta.Tag = 0;
                txtValorfalta.Text = 0.ToString("N2");
            }
            else if ((somaTotal) == Total)
            {
                Troco = 0;
                txtTroco.Text = Troco.ToString("N2");
                txtValorfalta.Tag = 0;
                txtValorfalta.Text = 0.ToString("N2");
            }
            else
            {
                double valorFalta = Total - (somaTotal);
                Troco = 0;
                txtTroco.Text = Troco.ToString("N2");
                txtValorfalta.Tag = valorFalta;
                txtValorfalta.Text = valorFalta.ToString("N2");
            }
        }

        private void TrabalharTeclado(System.Windows.Forms.KeyEventArgs e)
        {
            // Enter is compared through KeyData, which includes modifiers, so Shift+Enter does not
            // match. It finishes only when nothing is missing.
            if (e.KeyData == System.Windows.Forms.Keys.Return)
            {
                if (Convert.ToDouble(txtValorfalta.Tag) == 0)
                    btnconcluir_Click(null, null);
            }
            else if (e.KeyData == System.Windows.Forms.Keys.Back)
            {
                // Raising the Click event sends Backspace and Escape through the same handler as
                // touching those buttons, including the no-selection guard.
                btnclear.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
            else if (e.KeyData == System.Windows.Forms.Keys.Escape)
            {
                btncleanall.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }


            // Digit keys compare KeyCode, so modifiers are ignored. Each passes the matching
            // on-screen button as sender, and its Content supplies the digit to append.
            if ((e.KeyCode == System.Windows.Forms.Keys.NumPad0) || (e.KeyCode == System.Windows.Forms.Keys.D0))
            {
                //Add 0
                btn0_Click(btn0, null);
            }

            if ((e.KeyCode == System.Windows.Forms.Keys.NumPad1) || (e.KeyCode == System.Windows.Forms.Keys.D1))
            {
                //Add 1
                btn0_Click(btn1, null);
            }

            if ((e.KeyCode == System.Windows.Forms.Keys.NumPad2) || (e.KeyCode == System.Windows.Forms.Keys.D2))
            {
                //Add 2
                btn0_Click(btn2, null);
            }

            if ((e.KeyCode == System.Windows.Forms.Keys.NumPad3) || (e.KeyCode == System.Windows.Forms.Keys.D3))
            {
                //Add 3
                btn0_Click(btn3, null);
            }

            if ((e.KeyCode == System.Windows.Forms.Keys.NumPad4) || (e.KeyCode == System.Windows.Forms.Keys.D4))
            {
                //Add 4
                btn0_Click(btn4, null);
            }

            if ((e.KeyCode == System.Windows.Forms.Keys.NumPad5) || (e.KeyCode == System.Windows.Forms.Keys.D5))
            {
                //Add 5
                btn0_Click(btn5, null);
            }

            if ((e.KeyCode == System.Windows.Forms.Keys.NumPad6) || (e.KeyCode == System.Windows.Forms.Keys.D6))
            {
                //Add 6
                btn0_Click(btn6, null);
            }

            if ((e.KeyCode == System.Windows.Forms.Keys.NumPad7) || (e.KeyCode == System.Windows.Forms.Keys.D7))
            {
                //Add 7
                btn0_Click(btn7, null);
            }

            if ((e.KeyCode == System.Windows.Forms.Keys.NumPad8) || (e.KeyCode == System.Windows.Forms.Keys.D8))
            {
                //Add 8
                btn0_Click(btn8, null);
            }

            if ((e.KeyCode == System.Windows.Forms.Keys.NumPad9) || (e.KeyCode == System.Windows.Forms.Keys.D9))
            {
                //Add 9
                btn0_Click(btn9, null);
            }
        }

        private void btnconcluir_Click(object sender, RoutedEventArgs e)
        {
            Finalizar();
        }

        /// <summary>
        /// Records one payment per grid row with a positive amount, then closes with DialogResult
        /// true.
        /// </summary>
        private void Finalizar()
        {
            try
            {
                // Refuses to record anything while any amount is still missing.
                if (Conversor.GetDouble(txtValorfalta.Tag) > 0)
                {
                    MessageBox.Show("Pagamento insuficiente para concluir a venda", "Conluir venda", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                // ajuste is the part of the total not yet covered. The row that pushes it below
                // zero is recorded with the excess removed, and ajuste is then reset to 0.
                double ajuste = Total;
                bool pago = true;
                for (int i = 0; i < dtaggrelha.Items.Count; i++)
                {
                    System.Data.DataRowView data = (System.Data.DataRowView)dtaggrelha.Items[i];
                    // Column 2 of the row holds the amount. Rows at zero are skipped entirely.
                    if (Conversor.GetDouble(data[2]) > 0)
                    {
                        ajuste -= Conversor.GetDouble(data[2]);
                        // In mixed mode, index 0 of the row goes to FormaPagamentoContaRentatix; a
                        // null value (the cash row, read as DBNull) instead uses the NUMERARIO
                        // method with account 0.
                        if (tsMisto.IsChecked.GetValueOrDefault())
                        {
                            if (data[0] == null || data[0] is DBNull)
                            {
                                EvsaLin.FormaPagamentoRentatix fp = new EvsaLin.FormaPagamentoRentatix().Get("NUMERARIO");
                                if (ajuste >= 0)
                                {
                                    if (!Documento.EfectuarPagamento(fp.Codigo, "", Conversor.GetDouble(data[2]), Conversor.GetDouble(data[2]), 0, 0, Motor.Moeda, false))
                                    {
                                        pago = false;
                                    }
                                }
                                else
                                {
                                    // For a total of 100 with rows of 60 and 50: the first row
                                    // leaves ajuste at 40 and is recorded as 60. The second drops
                                    // ajuste to -10 and is recorded as 40 in the third argument,
                                    // with 50 as the fourth.
                                    if (!Documento.EfectuarPagamento(fp.Codigo, "", Conversor.GetDouble(data[2]) + ajuste, Conversor.GetDouble(data[2]), 0, 0, Motor.Moeda, false))
                                    {
                                        pago = false;
                                    }
                                    ajuste = 0;
                                }
                            }
                            else
                            {
                                EvsaLin.FormaPagamentoContaRentatix fpconta = new EvsaLin.FormaPagamentoContaRentatix(data[0]).Get(2);
                                if (ajuste >= 0)
                                {
                                    if (!Documento.EfectuarPagamento(fpconta.FormaPagamento.Codigo, "", Conversor.GetDouble(data[2]), Conversor.GetDouble(data[2]), fpconta.Codigo, 0, Motor.Moeda, false))
                                    {
                                        pago = false;
                                    }
                                }
                                else
                                {
                                    if (!Documento.EfectuarPagamento(fpconta.FormaPagamento.Codigo, "", Conversor.GetDouble(data[2]) + ajuste, Conversor.GetDouble(data[2]), fpconta.Codigo, 0, Motor.Moeda, false))
                                    {
                                        pago = false;
                                    }
                                    ajuste = 0;
                                }
                            }
                        }
                        else
                        {
                            // Without mixed mode, the row code is a payment method, and the bank
                            // account is worked out here.
                            int idconta = 0;
                            var formapag = new EvsaLin.FormaPagamentoRentatix(data[0]).Get();
                            // Cash uses account 0.
                            if (formapag.Descricao == "NUMERARIO")
                            {
                                idconta = 0;
                            }
                            else
                            {
                                System.Data.DataTable contas = EvsaLin.FormaPagamentoContaRentatix.BuscarPorCodForma(formapag.Codigo);
                                // With several accounts, the user picks one. With exactly one, it
                                // is used directly. With none, idconta stays 0.
                                if (contas.Rows.Count > 1)
                                {
                                    EvsaLin.FormaPagamentoContaRentatix fpconta = new EvsaLin.FormaPagamentoContaRentatix();
                                    string q = string.Format(@" select formapagamentocontabancaria.Codigo, contabancaria.Descricao, contabancaria.Iban, bancos.Descricao as Banco  from formapagamentocontabancaria
                                                            join contabancaria on contabancaria.Codigo = formapagamentocontabancaria.CodConta
                                                            join bancos on bancos.Codigo = contabancaria.CodBanco
                                                            where CodFormaPagamento = {0} and contabancaria.status = 1 and contabancaria.CodEmpresa = {1} 
                                                
                                                            ; ", formapag.Codigo, Motor.Empresa.Codigo);

                                    // frmListfill is configured through static members before it
                                    // is built, and the chosen row is read back from its static
                                    // DadosRows.
                                    frmListfill.Titulo = "CONTAS BANCÁRIAS - " + formapag.Descricao;
                                    frmListfill.Titulopesquisa = "Procurar conta bancária";
                                    frmListfill.Query = q;
                                    frmListfill.QueryPesquisa = @" and ( Descricao like'%****%' or Iban like'%****%' ) ";

                                    frmListfill.campos.Add("Descricao");
                                    frmListfill.campos.Add("Iban");
                                    frmListfill.campos.Add("Banco");


                                    frmListfill frm = new frmListfill(frmListfill.ListaTipo.None);
                                    if (frm.ShowDialog() == true)
                                    {
                                        idconta = Conversor.GetNumero(frmListfill.DadosRows["Codigo"].ToString());
                                    }
                                    else
                                    {
                                        // The catch removes the payments already recorded for
                                        // earlier rows in this loop, with their account links, so
                                        // the sale carries none of this attempt.
                                        throw new Exception("Informe a conta bancária");
                                    }
                                }
                                else if (contas.Rows.Count == 1)
                                {
                                    // The first column of the lookup result is used as the account
                                    // code.
                                    idconta = Conversor.GetNumero(contas.Rows[0][0]);
                                }
                            }


                            if (ajuste >= 0)
                            {
                                if (!Documento.EfectuarPagamento(Conversor.GetNumero(data[0]), "", Conversor.GetDouble(data[2]), Conversor.GetDouble(data[2]), idconta, 0, Motor.Moeda, false)) pago = false;
                            }
                            else
                            {
                                var val = (Conversor.GetDouble(data[2]) + ajuste);
                                if (!Documento.EfectuarPagamento(Conversor.GetNumero(data[0]), "", val, Conversor.GetDouble(data[2]), idconta, 0, Motor.Moeda, false)) pago = false;
                                ajuste = 0;
                            }
                        }

                    }
                }
                // A failed recording does not stop the loop; the remaining rows are still
                // attempted. The exception then sends everything to the catch for removal.
                if (!pago)
                {
                    throw new Exception("Não foi possível registar o pagamento.");
                }
                // Reached only after every row is recorded. On an exception anywhere in
                // Finalizar, this attempt's payments are removed, the error is shown and the
                // dialog stays open.
                Motor.Carrega.NumerarioFornecedor = Total;
                Motor.Carrega.Alterou = true;
                Tag = true;
                DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                // MySQL safe-update mode is switched off around the deletes and back on
                // afterwards. Account links are deleted before the payments they point to.
                Motor.Conexao.Select("set SQL_SAFE_UPDATES = 0; delete from pagamentoconta where CodPagamento in (select Codigo from pagamentos where CodDocumento = @p0 and Descricao is null); delete from pagamentos where CodDocumento = @p0 and Descricao is null; set SQL_SAFE_UPDATES = 1;", Documento.Codigo);
                MessageBox.Show(ex.Message, "Conluir venda", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Both toggle handlers also flip the options panel and rebuild the grid rows, then
        /// recompute the totals from the reloaded rows.
        /// </summary>
        private void tsMisto_Checked(object sender, RoutedEventArgs e)
        {
            More();
            LoadFormas();
            CalcularTotais();
        }

        private void tsMisto_Unchecked(object sender, RoutedEventArgs e)
        {
            More();
            LoadFormas();
            CalcularTotais();
        }

        /// <summary>
        /// btnMore.Tag holds the panel state. When it is false, the panel is visible and the button
        /// offers to hide it.
        /// </summary>
        private void More()
        {
            try
            {
                btnMore.Tag = !Convert.ToBoolean(btnMore.Tag);
                panelMore.Visibility = Convert.ToBoolean(btnMore.Tag) == false ? Visibility.Visible : Visibility.Hidden;
                if (Convert.ToBoolean(btnMore.Tag) == false)
                {
                    btnMore.Content = "Ocultar opções...";
                }
                else
                {
                    btnMore.Content = "Mostrar opções...";
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Copies the selected row's amount into the entry box, so the next digits edit that row's
        /// amount rather than starting from zero.
        /// </summary>
        private void dtaggrelha_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (dtaggrelha.SelectedItem != null)
                {
                    var row = dtaggrelha.SelectedItem as DataRowView;
                    txtvalor.Text = Conversor.GetDouble(row["Valor"]).ToString("N2");
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
