/*
 * Collects the amounts a customer pays toward an invoice total, split across payment methods, and
 * checks them against the chosen payment mode before closing as a dialog. LoadFormas fills the
 * grid with active payment methods during construction. Keypad buttons, or the application
 * keyboard hook, feed digits through btn0_Click, which builds the amount in txtvalor, stores it on
 * the selected grid row and in Valoresforma/listforma, and reruns Calcula to total every row. On
 * conclusion, the selected row's method code and, for some methods, a bank account are written to
 * public static fields that callers read after the dialog closes. Because those fields are static,
 * CodEntidade must be set before construction, and the results are shared by every instance.
 */
using EvsaLin;
using static ObteTo.Definicoes.Constante;
using ObteTo.Pages;
using ObteTo.Utilidades;
using MouseKeyboardActivityMonitor.Controls;
using ObteTo.Definicoes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using Keys = System.Windows.Forms.Keys;
using MessageBox = System.Windows.Forms.MessageBox;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmPagamentoRecibo.xaml
    /// </summary>
    public partial class frmPagamentoRecibo : Window
    {
        public static double Totalpago = 0;
        public static DataTable DtFacturaPorGerar = new DataTable();

        private static double totalRecibo = 0;
        public static bool PagamentoTotal = false;
        public static bool pagamentoParcial = false;

        public static int CodFormaPagamento = 0;
        public static int CodFormaConta = 0;

        public static string CodEntidade;
        private double Totalfactura = 0;

        private DataTable Fpagamento = new DataTable();
        /// <summary>
        /// listforma keeps method codes in the order they first got a nonzero amount, and
        /// Valoresforma maps each code to its latest amount; Atrubuirvalores adds and removes both
        /// together, so a code is in one exactly when it is in the other.
        /// </summary>
        private List<string> listforma = new List<string>();
        private Dictionary<string, double> Valoresforma = new Dictionary<string, double>();
        public static string Descritivo;
        private Button bt = null;
        /// <summary>
        /// Total holds the invoice total passed to the constructor, and Troco the amount paid above
        /// it, both used by Calcula.
        /// </summary>
        private double Total;
        private double Troco;
        public static string IdDocumento;
        public static string Ordemfactura;

        public static bool fecharDocumento = true;
        private TipoPagamento pagamentos;
        /// <summary>
        /// Resolved once per instance from the receipt description, and used by Rebeceberpagamento
        /// when creating the document.
        /// </summary>
        private TipoDocumentoRentatix TipoDocumento = TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.RECIBO);
        private DocumentoRentatix Documento = new DocumentoRentatix();
        /// <summary>
        /// Calcula writes the grid total into both valorRecebido and valorRecebidoPadrao on every
        /// change, and btnconcluir_Click validates against valorRecebido.
        /// </summary>
        public static double valorRecebidoPadrao = 0;
        public static double valorRecebido = 0;
        MouseKeyboardActivityMonitor.Controls.MouseKeyEventProvider Atalho;

        public frmPagamentoRecibo(double Total, TipoPagamento Modalidadepg)
        {
            InitializeComponent();
            // Static, so it would otherwise still hold the total from the previous dialog until
            // the first keypress.
            valorRecebidoPadrao = 0;
            txtReceber.Text = Total.ToString("N2");
            pagamentos = Modalidadepg;
            Totalfactura = Total;
            this.Total = Total;
            // LoadFormas reads the static CodEntidade to get the available balance, so callers
            // must set it before constructing the window.
            LoadFormas();
            CreateControlAtalho();
            // Tag stays false unless conclude or cancel sets it to true, so a window closed any
            // other way still reports false.
            Tag = false;
        }
        private void CreateControlAtalho()
        {
            Atalho = new MouseKeyEventProvider();
            // An application hook delivers the digit, Backspace and Escape keys to the pad even
            // when this window does not have focus.
            Atalho.HookType = HookType.Application;
            Atalho.Enabled = true;
            Atalho.KeyUp += new System.Windows.Forms.KeyEventHandler(Atalho_KeyUp);
            // The hook is application-wide, so it is unsubscribed and disabled on close; otherwise
            // later key presses would still reach this closed window.
            Closed += (s, ev) =>
            {
                Atalho.KeyUp -= Atalho_KeyUp;
                Atalho.Enabled = false;
            };
        }

        private void Atalho_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            TrabalharTeclado(e);
        }
        /// <summary>
        /// Each key takes the same path as clicking the matching pad button: the button's Tag is
        /// set to true, bt records it, and btn0_Click receives it as sender. Because btn0_Click
        /// ignores input when no grid row is selected, keys do nothing in that case.
        /// </summary>
        private void TrabalharTeclado(System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Back)
            {
                btnclear.Tag = true;
                bt = btnclear;
                btn0_Click(btnclear, null);
            }
            if (e.KeyCode == Keys.Escape)
            {
                btncleanall.Tag = true;
                bt = btncleanall;
                btn0_Click(btncleanall, null);
            }
            // Both the numeric keypad and the top-row digit keys are accepted.
            if (e.KeyCode == Keys.NumPad0 || e.KeyCode == Keys.D0)
            {
                btn0.Tag = true;
                bt = btn0;
                btn0_Click(btn0, null);
            }
            if (e.KeyCode == Keys.NumPad1 || e.KeyCode == Keys.D1)
            {
                btn1.Tag = true;
                bt = btn1;
                btn0_Click(btn1, null);
            }
            if (e.KeyCode == Keys.NumPad2 || e.KeyCode == Keys.D2)
            {
                btn2.Tag = true;
                bt = btn2;
                btn0_Click(btn2, null);
            }
            if (e.KeyCode == Keys.NumPad3 || e.KeyCode == Keys.D3)
            {
                btn3.Tag = true;
                bt = btn3;
                btn0_Click(btn3, null);
            }
            if (e.KeyCode == Keys.NumPad4 || e.KeyCode == Keys.D4)
            {
                btn4.Tag = true;
                bt = btn4;
                btn0_Click(btn4, null);
            }
            if (e.KeyCode == Keys.NumPad5 || e.KeyCode == Keys.D5)
            {
                btn5.Tag = true;
                bt = btn5;
                btn0_Click(btn5, null);
            }
            if (e.KeyCode == Keys.NumPad6 || e.KeyCode == Keys.D6)
            {
                btn6.Tag = true;
                bt = btn6;
                btn0_Click(btn6, null);
            }
            if (e.KeyCode == Keys.NumPad7 || e.KeyCode == Keys.D7)
            {
                btn7.Tag = true;
                bt = btn7;
                btn0_Click(btn7, null);
            }
            if (e.KeyCode == Keys.NumPad8 || e.KeyCode == Keys.D8)
            {
                btn8.Tag = true;
                bt = btn8;
                btn0_Click(btn8, null);
            }
            if (e.KeyCode == Keys.NumPad9 || e.KeyCode == Keys.D9)
            {
                btn9.Tag = true;
                bt = btn9;
                btn0_Click(btn9, null);
            }
        }

        private void LoadFormas()
        {
            // Any error while loading is swallowed, which leaves the grid empty; every keypad
            // entry is then ignored because no row can be selected.
            try
            {
                DataTable Form = new DataTable();
                dtaggrelha.Items.Clear();
                double Disponivel = DocumentoRentatix.SaldoDisponivel(CodEntidade);
                // The Valor column starts at 0.00 for each method and holds the amount typed for
                // it. The left join can repeat a method once per linked bank account, and the
                // group by collapses these back to one row.
                var sql = @" SELECT formapagamento.Codigo,Descricao, 0.00 as Valor FROM formapagamento
                                    left join formapagamentocontabancaria on formapagamentocontabancaria.CodFormaPagamento = formapagamento.Codigo
                                    where (status = 1 or status is null)
                                  ";
                // The customer-account method is left out when the available balance is zero, or
                // when a total payment is requested and the balance is below Totalfactura.
                if (((pagamentos == TipoPagamento.Total) && (Disponivel < Totalfactura)) || (Disponivel == 0))
                {
                    // The customer-account method is matched by its description text, not its
                    // code.
                    sql += " and formapagamento.descricao !='" + Constante.FormaPagemento.CONTA_CLIENTE + "'";
                }
                sql += "  group by formapagamento.Codigo order by formapagamento.Codigo desc ";

                Form = Conexao.Select(sql);
                dtaggrelha.ItemsSource = Form.DefaultView;
                // Selecting the first row, which is the highest code because of the descending
                // order, gives keypad input a target straight away.
                dtaggrelha.SelectedIndex = 0;
            }
            catch { }
        }

        /// <summary>
        /// Shared handler for every pad button. It updates the typed text first, then stores that
        /// value on the selected row and recalculates the total.
        /// </summary>
        private void btn0_Click(object sender, RoutedEventArgs e)
        {
            if (dtaggrelha.SelectedItem != null)
            {
                Button btn = (Button)sender;
                AtualizarValorTextbox(btn);
                Atrubuirvalores();
            }
        }

        /// <summary>
        /// Entry works like a cash register, shifting digits in from the right. For example, "0.05"
        /// with 3 pressed becomes "0.053", which is multiplied by 10 to give 0.53 and is shown as
        /// "0.53".
        /// </summary>
        private void AtualizarValorTextbox(Button btn)
        {
            if (btn.Name == "btnclear" && txtvalor.Text.Length > 0)
            {
                // Backspace reverses the shift: "0.53" loses its last character to become "0.5",
                // which is divided by 10 and shown as "0.05".
                txtvalor.Text = txtvalor.Text.Substring(0, txtvalor.Text.Length - 1);
                txtvalor.Text = (Conversor.GetDouble(txtvalor.Text) / 10).ToString("N2");
            }
            // Clear-all resets the amount to zero; the selected row's value is then cleared by
            // Atrubuirvalores.
            if (btn.Name == "btncleanall")
                txtvalor.Text = 0.ToString("N2");
            else
            {
                // When the conclude button comes through here, it only shows a message and leaves
                // the amount unchanged.
                if (btn.Name == "btnconcluir")
                {
                    MessageBox.Show("Deseja realmente finalizar esta venda?");
                }
                // Input stops growing at 24 characters; AlterarTamanhoFonte's smallest size covers
                // anything past 22.
                if (txtvalor.Text.Length < 24 && btn.Name != "btnclear" && btn.Name != "btnconcluir")
                {
                    txtvalor.Text += btn.Content;
                    txtvalor.Text = (Conversor.GetDouble(txtvalor.Text) * 10).ToString("N2");
                }
            }
        }
        private void Atrubuirvalores()
        {
            double valor = Conversor.GetDouble(txtvalor.Text);
            DataRowView drw = dtaggrelha.SelectedItem as DataRowView;
            if (drw != null)
            {
                string cod = drw["Codigo"].ToString();
                // A zero or negative amount removes the method from both collections and resets
                // the row, so it no longer counts as used.
                if (valor <= 0)
                {
                    drw["Valor"] = 0;
                    if (Valoresforma.ContainsKey(cod))
                        Valoresforma.Remove(cod);
                    if (listforma.Contains(cod))
                        listforma.Remove(cod);
                }
                else
                {
                    if (Valoresforma.ContainsKey(cod))
                    {
                        Valoresforma[cod] = valor;
                    }
                    else
                    {
                        Valoresforma.Add(cod, valor);
                        listforma.Add(cod);
                    }
                    // The row keeps the amount as N2 text, and Calcula parses it back when
                    // summing.
                    drw["Valor"] = valor.ToString("N2");
                }
            }
            AlterarTamanhoFonte();
            Calcula();
        }

        /// <summary>
        /// Shrinks the font as the text grows so it stays readable. For example, "1,234,567.89" has
        /// 12 characters and gets size 30.
        /// </summary>
        private void AlterarTamanhoFonte()
        {
            int tamanho = txtvalor.Text.Length;
            if (tamanho <= 13)
                txtvalor.FontSize = 30;
            else if (tamanho <= 14)
                txtvalor.FontSize = 27;
            else if (tamanho <= 16)
                txtvalor.FontSize = 25;
            else if (tamanho <= 17)
                txtvalor.FontSize = 22;
            else if (tamanho <= 18)
                txtvalor.FontSize = 21;
            else if (tamanho <= 21)
                txtvalor.FontSize = 19;
            else if (tamanho <= 22)
                txtvalor.FontSize = 17;
            else
                txtvalor.FontSize = 16;
        }
        /// <summary>
        /// Sums column index 2, the Valor column from LoadFormas, across every grid row instead of
        /// using Valoresforma.
        /// </summary>
        private void Calcula()
        {
            double pago = 0;


            foreach (var item in dtaggrelha.Items)
            {
                DataRowView row = item as DataRowView;
                if (row != null)
                {
                    pago += Conversor.GetDouble(row[2]);
                }
            }
            valorRecebido = pago;
            txtpPago.Text = pago.ToString("N2");
            txtpPago.Tag = pago;
            valorRecebidoPadrao = pago;
            // With Total 100 and 120 paid, Troco becomes 20; paying exactly 100 or less sets it to
            // 0.
            if (pago > Total)
            {

                double resultado = pago - Total;
                Troco = resultado;
            }

            if (pago < Total)
            {
                Troco = 0;
            }
            if (pago == Total)
            {
                Troco = 0;
            }
        }

        /// <summary>
        /// Loads the newly selected method's stored amount into txtvalor, so further keys edit that
        /// method's value rather than starting from the previous method's text.
        /// </summary>
        private void dtaggrelha_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataRowView row = dtaggrelha.SelectedItem as DataRowView;
            if (row != null)
            {
                txtvalor.Text = row[2]?.ToString() ?? string.Empty;
                AlterarTamanhoFonte();
            }
        }

        /// <summary>
        /// Validates the summed amount for the current payment mode, records the selected method
        /// and, if needed, a bank account, and only closes with DialogResult true when all of these
        /// succeed.
        /// </summary>
        private void btnconcluir_Click(object sender, RoutedEventArgs e)
        {
            switch (this.pagamentos)
            {
                case TipoPagamento.Total:

                    // The summed amounts must equal Totalfactura to the cent.
                    if (Math.Round(valorRecebido, 2) != Math.Round(Totalfactura, 2))
                    {
                        MessageBox.Show("O Valor do pagamento deve ser de acordo com o total da Factura.", "Pagamento de factura");
                        return;
                    }
                    else
                    {
                        // Only the currently selected row's code becomes CodFormaPagamento, even
                        // when amounts were entered on several rows.
                        if (dtaggrelha.SelectedItem != null)
                        {
                            DataRowView row = dtaggrelha.SelectedItem as DataRowView;
                            if (row != null)
                            {
                                CodFormaPagamento = Conversor.GetNumero(row[0]);
                            }
                        }
                        else
                            return;
                    }
                    break;
                // A partial payment must be above zero and below the invoice total. For example,
                // with Totalfactura 1000, 400 is accepted while 1000 is rejected.
                case TipoPagamento.Parcelar:
                    if (valorRecebido > 0)
                    {
                        if (valorRecebido >= Totalfactura)
                        {
                            MessageBox.Show("O Valor da parcela não pode ser maior ou igual ao total da factura.", "Pagamento de factura");
                            return;
                        }
                        if (dtaggrelha.SelectedItem != null)
                        {
                            DataRowView row = dtaggrelha.SelectedItem as DataRowView;
                            if (row != null)
                            {
                                CodFormaPagamento = Conversor.GetNumero(row[0]);
                                FormaPagamentoRentatix forma = new FormaPagamentoRentatix(CodFormaPagamento).Get();
                                if (forma.Descricao == Constante.FormaPagemento.CONTA_CLIENTE)
                                {
                                    // The balance is read again at conclusion and compared with
                                    // the whole summed amount, not only the value on this method's
                                    // row.
                                    var Disponivel = DocumentoRentatix.SaldoDisponivel(CodEntidade);

                                    if (valorRecebido > Disponivel)
                                    {
                                        MessageBox.Show("O Saldo disponivél é de :" + Disponivel.ToString("N2"), "Saldo Insuficiente");
                                        return;
                                    }
                                }
                            }
                        }
                        else
                            return;
                    }
                    else
                        return;
                    break;
                case TipoPagamento.Unitaria:
                    // Unlike the Total case, this comparison is exact, without rounding to cents.
                    if (valorRecebido != Totalfactura)
                    {
                        MessageBox.Show("O Valor do pagamento deve ser de acordo com o total da Factura.", "Pagamento de factura");
                        return;
                    }
                    if (dtaggrelha.SelectedItem is DataRowView rowUnitaria)
                        CodFormaPagamento = Conversor.GetNumero(rowUnitaria[0]);
                    else
                        return;
                    break;
            }
            // If LoadConta fails or the account choice is cancelled, both codes are reset and the
            // dialog stays open so the user can try again.
            if (!LoadConta())
            {
                CodFormaPagamento = 0;
                CodFormaConta = 0;
            }
            else
            {
                this.Tag = true;
                DialogResult = true;
                Close();
            }

        }

        /// <summary>
        /// Resolves CodFormaConta for methods described as MULTICAIXA or TRANSFERENCIA. With
        /// several linked accounts the user picks one; with exactly one it is taken automatically;
        /// with none, or for other methods, CodFormaConta keeps its current value and true is
        /// returned.
        /// </summary>
        private bool LoadConta()
        {
            try
            {
                FormaPagamentoRentatix forma = new FormaPagamentoRentatix(CodFormaPagamento).Get();
                if (forma.Descricao == Constante.FormaPagemento.MULTICAIXA || forma.Descricao == Constante.FormaPagemento.TRANSFERENCIA)
                {
                    DataTable dtaContaBancaria = FormaPagamentoContaRentatix.BuscarPorCodForma(CodFormaPagamento);
                    if (dtaContaBancaria.Rows.Count > 1)
                    {
                        string SQl = $@" select formapagamentocontabancaria.Codigo, contabancaria.Descricao, contabancaria.Iban, bancos.Descricao as Banco  from formapagamentocontabancaria
                                                            join contabancaria on contabancaria.Codigo = formapagamentocontabancaria.CodConta
                                                            join bancos on bancos.Codigo = contabancaria.CodBanco
                                                            where CodFormaPagamento = {CodFormaPagamento} and contabancaria.status = 1 and contabancaria.CodEmpresa = {Empresa.Codigo} 
                                                
                                                            ; ";
                        // frmListfill is configured through static members before it is
                        // constructed. Its query is limited to active accounts of the current
                        // company that are linked to this method.
                        frmListfill.Titulo = "CONTAS BANCÁRIAS - " + forma.Descricao;
                        frmListfill.Titulopesquisa = "Procurar conta bancária";
                        frmListfill.Query = SQl;
                        frmListfill.QueryPesquisa = " and ( Descricao like'%****%' or Iban like'%****%' ) ";
                        frmListfill.campos.Add("Descricao");
                        frmListfill.campos.Add("Iban");
                        frmListfill.campos.Add("Banco");
                        frmListfill fm = new frmListfill(frmListfill.ListaTipo.None);
                        if (fm.ShowDialog().GetValueOrDefault())
                        {
                            // The chosen row's Codigo is the formapagamentocontabancaria code, not
                            // the bank account's own code.
                            CodFormaConta = Conversor.GetNumero(frmListfill.DadosRows["Codigo"].ToString());
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Informe a conta bancária", "Conluir venda", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return false;
                        }
                    }
                    else if (dtaContaBancaria.Rows.Count == 1)
                    {
                        CodFormaConta = Conversor.GetNumero(dtaContaBancaria.Rows[0][0]);
                    }
                }
            }
            catch
            {
                // Any exception, including a failed lookup or picker error, is reported as false,
                // and the caller then resets the codes.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a receipt document for CodEntidade and stores its text form in IdDocumento. It
        /// then walks the methods in entry order, subtracting each amount from the total in
        /// txtpPago.Tag to compute change locally. It returns true once it completes.
        /// </summary>
        private bool Rebeceberpagamento()
        {

            double Total = 0;
            double troco = 0;

            Total = Conversor.GetDouble(txtpPago.Tag);
            Documento = DocumentoRentatix.Criar(TipoDocumento.Codigo, Conversor.GetNumero(CodEntidade));
            IdDocumento = Documento.ToString();
            for (int i = 0; i < listforma.Count; i++)
            {
                double valorpagamento = Valoresforma[listforma[i]];
                string formapagemento = listforma[i];
                // For example, with 150 paid across methods of 100 and 50, Total goes 50 and then
                // 0, leaving troco at 0.
                Total = Total - valorpagamento;
                if (Total > 0)
                {
                    troco = 0;
                }
                else
                    troco = Total * (-1);
            }
            return true;
        }


        /// <summary>
        /// Cancelling also sets Tag to true, so callers must check DialogResult to tell a
        /// cancellation from a conclusion.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Tag = true;
            DialogResult = false;
            Close();
        }
    }
}
