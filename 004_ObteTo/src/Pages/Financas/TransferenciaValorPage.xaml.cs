/*
 * Records a transfer of money between the cash drawer (numerário) and the company's bank accounts.
 * The constructor fills the destination list and shows the cash balance. The check-box handlers
 * move the numerário choice between origin and destination, load or clear the matching account
 * list and refresh txtSaldo. Concluir_Click checks for an open shift and validates the inputs. It
 * then creates the transfer document, books a credit payment and then a debit payment through the
 * four Receber methods, and inserts a transferenciavalor row linking both payment ids. After a
 * successful insert it offers the report and resets the amount with Limpar.
 */
using ObteTo.Pages.Dialogo;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;
using EvsaLin;
using Comunicacao;
using ObteTo.Report;

namespace ObteTo.Pages.Financas
{
    /// <summary>
    /// Lógica interna para TransferenciaValorPage.xaml
    /// </summary>
    public partial class TransferenciaValorPage : Page
    {
        /// <summary>
        /// Tooltip template: '#' is replaced by the label "Conta" and '***' by the account text, so
        /// the tooltip reads the label, a space and a line break, then the account.
        /// </summary>
        string SMSHtml = "# \n***";

        public TransferenciaValorPage()
        {
            // Runs first so the named controls exist before ContaInicial and the balance line use
            // them.
            InitializeComponent();
            ContaInicial();
            // The origin starts as cash, so the cash balance is shown with two decimals (N2).
            // Concluir_Click later parses this text back to compare it with the amount.
            txtSaldo.Text = FormaPagamentoRentatix.BuscarSaldoNumerario().ToString("N2");
        }

        /// <summary>
        /// Loads the company's bank accounts into the destination list. Each row carries
        /// Idcontabancaria as the selected value and the "Descricao - Iban" text as the shown item.
        /// </summary>
        private void ContaInicial()
        {
            DataTable dataConta = new DataTable();
            string sqlConta = string.Format(@"
                   SELECT Codigo as Idcontabancaria, concat(Descricao,' - ',Iban) as conta FROM contabancaria 
                   where contabancaria.CodEmpresa = {0};
                        ", Empresa.Codigo);
            dataConta = Conexao.Select(sqlConta);

            // Tag holds the last handled index as an object; 0 corresponds to the first row.
            cboContaDestino.Tag = 0;
            cboContaDestino.IsEnabled = true;
            cboContaDestino.ItemsSource = dataConta.DefaultView;
            cboContaDestino.DisplayMemberPath = "conta";
            cboContaDestino.SelectedValuePath = "Idcontabancaria";

            // With no accounts the list stays empty and no tooltip is set. Column 1 is the conta
            // text.
            if (dataConta.Rows.Count > 0)
            {
                string txtAjuda = SMSHtml.Replace("#", "Conta").Replace("***", dataConta.Rows[0][1].ToString());
                cboContaDestino.ToolTip = txtAjuda;

            }
        }

        /// <summary>
        /// Opens the touch price dialog. On cancel (false) the amount is left unchanged; otherwise
        /// the static preco it stored becomes the amount with two decimals, and the caret moves to
        /// the end.
        /// </summary>
        private void DigitarValor_Click(object sender, RoutedEventArgs e)
        {
            if (new frmPrecovariadoTouch(true, false).ShowDialog() == false) return;
            txtValor.Text = frmPrecovariadoTouch.preco.ToString("N2");
            txtValor.SelectionStart = txtValor.Text.Length;
        }

        private void chNumerarioOrigem_Checked(object sender, RoutedEventArgs e)
        {
            try
            {

                // Cash cannot be both origin and destination, so a cash destination is switched to
                // an account destination.
                if (chNumerarioDestino.IsChecked == true)
                {
                    chNumerarioDestino.IsChecked = false;
                    chContaDestino.IsChecked = true;
                }

                // After the block above the destination is no longer cash, so this runs on each
                // call. The origin list is emptied and its Tag set to null so
                // cboContaOrigem_SelectionChanged ignores it, and the balance becomes the cash
                // balance.
                if (chNumerarioDestino.IsChecked != true)
                {
                    cboContaOrigem.Tag = null;
                    cboContaOrigem.ItemsSource = null;
                    cboContaOrigem.SelectedIndex = -1;
                    txtSaldo.Text = FormaPagamentoRentatix.BuscarSaldoNumerario().ToString("N2");
                    cboContaOrigem.IsEnabled = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Destination-side counterpart of chNumerarioOrigem_Checked. If the origin is cash it is
        /// moved to an account; then the destination list is cleared and disabled, since the
        /// destination is cash. The balance is not touched here.
        /// </summary>
        private void cboContaDestino_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (chNumerarioOrigem.IsChecked == true)
                {
                    chNumerarioOrigem.IsChecked = false;
                    chContaOrigem.IsChecked = true;
                }

                if (chNumerarioOrigem.IsChecked != true)
                {
                    cboContaDestino.Tag = null;
                    cboContaDestino.ItemsSource = null;
                    cboContaDestino.SelectedIndex = -1;
                    cboContaDestino.IsEnabled = false;
                }

                return;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The destination stops being cash. The origin is forced to cash, txtSaldo is reset to
        /// 0,00, and the destination list is reloaded with the company's accounts, with the first
        /// row selected.
        /// </summary>
        private void cboContaDestino_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (chNumerarioOrigem.IsChecked != true)
                {
                    chNumerarioOrigem.IsChecked = true;
                    chContaOrigem.IsChecked = false;
                }
                txtSaldo.Text = "0,00";

                DataTable dataConta = new DataTable();
                string sqlConta = string.Format(@"
                SELECT Codigo as Idcontabancaria, concat(Descricao,' - ',Iban) as conta FROM contabancaria 
                where contabancaria.CodEmpresa = {0};
                    ", Empresa.Codigo);
                dataConta = Conexao.Select(sqlConta);

                cboContaDestino.Tag = 0;
                cboContaDestino.IsEnabled = true;
                cboContaDestino.ItemsSource = dataConta.DefaultView;
                cboContaDestino.DisplayMemberPath = "conta";
                cboContaDestino.SelectedValuePath = "Idcontabancaria";

                // The cash balance is shown only when at least one account exists; with none,
                // txtSaldo stays 0,00.
                if (dataConta.Rows.Count > 0)
                {
                    txtSaldo.Text = FormaPagamentoRentatix.BuscarSaldoNumerario().ToString("N2");
                    string txtAjuda = SMSHtml.Replace("#", "Conta").Replace("***", dataConta.Rows[0][1].ToString());
                    cboContaDestino.ToolTip = txtAjuda;
                    cboContaDestino.SelectedIndex = 0;

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The origin stops being cash. The destination is forced to cash and the origin list is
        /// loaded with the company's accounts.
        /// </summary>
        private void cboContaOrigem_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (chNumerarioDestino.IsChecked != true)
                {
                    chNumerarioDestino.IsChecked = true;
                    chContaDestino.IsChecked = false;
                }
                txtSaldo.Text = "0,00";

                DataTable dataConta = new DataTable();
                string sqlConta = string.Format(@"
   SELECT Codigo as Idcontabancaria, concat(Descricao,' - ',Iban) as conta FROM contabancaria 
   where contabancaria.CodEmpresa = {0} ;
        ", Empresa.Codigo);
                dataConta = Conexao.Select(sqlConta);

                // While Tag is still 0, selecting index 0 below compares "0" with "0", so
                // cboContaOrigem_SelectionChanged would skip its refresh. The first account's
                // balance is therefore read here from row 0, column 0 (its Idcontabancaria).
                cboContaOrigem.Tag = 0;
                cboContaOrigem.IsEnabled = true;
                cboContaOrigem.ItemsSource = dataConta.DefaultView;
                cboContaOrigem.DisplayMemberPath = "conta";
                cboContaOrigem.SelectedValuePath = "Idcontabancaria";

                if (dataConta.Rows.Count > 0)
                {
                    txtSaldo.Text = FormaPagamentoRentatix.BuscarSaldoBancario(dataConta.Rows[0][0].ToString()).ToString("N2");
                    string txtAjuda = SMSHtml.Replace("#", "Conta").Replace("***", dataConta.Rows[0][1].ToString());
                    cboContaOrigem.ToolTip = txtAjuda;
                    cboContaOrigem.SelectedIndex = 0;

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Refreshes the balance and tooltip when the origin selection moves to another index. A
        /// null Tag marks a cash origin and is ignored. Otherwise Tag and SelectedIndex are
        /// compared as strings: for example, Tag 0 and index 2 differ, so Tag becomes 2 and the
        /// balance of the selected Idcontabancaria is shown.
        /// </summary>
        private void cboContaOrigem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cboContaOrigem.Tag != null && cboContaOrigem.Tag.ToString() != cboContaOrigem.SelectedIndex.ToString())
                {
                    cboContaOrigem.Tag = cboContaOrigem.SelectedIndex;
                    txtSaldo.Text = FormaPagamentoRentatix.BuscarSaldoBancario(cboContaOrigem.SelectedValue.ToString()).ToString("N2");

                    // Text is the shown conta string of the selected item.
                    string txtAjuda = SMSHtml.Replace("#", "Conta").Replace("***", cboContaOrigem.Text);
                    cboContaOrigem.ToolTip = txtAjuda;

                }
                return;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Books the debit side for a bank origin; Concluir_Click calls it only then. It creates a
        /// TransferenciaDebito document for the user's entity, pays the amount with form
        /// TRANSFERENCIA from the origin account, closes the document, and returns the payment id,
        /// or null on failure.
        /// </summary>
        private string ReceberDebitoConta()
        {
            DocumentoRentatix activo = new DocumentoRentatix();
            // A document is created only when the fresh instance has Codigo 0; Carrega.NomeCliente
            // is set to the user's entity name before creation.
            if (activo.Codigo == 0)
            {
                Carrega.NomeCliente = new EntidadeRentatix(UtilizadorCodEntidade).Get(0).Nome;
                activo = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.TransferenciaDebito).Codigo, UtilizadorCodEntidade);
                if (activo.Codigo == 0)
                {
                    MessageBox.Show("Erro na criação do documento", "Transferir");
                    return null;
                }
            }

            string descricao = "COMPROVATIVO DA TRANSFERÊNCIA DE VALOR Nº " + activo.Get(1).TipoDocumento.Abreviatura.ToString();
            int CodFormaPagamento = Motor.GetCodigoPelaDescricao(Tabela.FormaPagamento, "NUMERARIO");
            if (chNumerarioOrigem.IsChecked == false)
            {
                CodFormaPagamento = Motor.GetCodigoPelaDescricao(Tabela.FormaPagamento, "TRANSFERENCIA");
            }
            // The account code comes from column 0 (Idcontabancaria) of the selected origin row.
            // The cast needs a selection, which Concluir_Click checks for a bank origin before
            // calling here.
            int CodpagamentoConta = FormaPagamentoContaRentatix.CodFormaPagamentoContaTransferencia(Conversor.GetNumero(((DataRowView)cboContaOrigem.SelectedItem)[0]));
            // The amount is read from txtValor and passed twice. Only on success is the document
            // closed with that amount.
            if (activo.EfectuarPagamento(CodFormaPagamento, descricao, Conversor.GetDouble(txtValor.Text), Conversor.GetDouble(txtValor.Text), CodpagamentoConta, 1, Motor.Moeda, false))
            {
                DocumentoRentatix.FecharDocumento(activo.Codigo, Conversor.GetDouble(txtValor.Text), "", "");
                // The payment id returned is the highest Codigo in pagamentos.
                return Motor.Conexao.MaxId("pagamentos", "Codigo").ToString();
            }
            return null;
        }

        /// <summary>
        /// Books the credit side for a bank destination; Concluir_Click calls it only then. It uses
        /// a TransferenciaCredito document, form TRANSFERENCIA and the destination account's code,
        /// and returns the payment id or null.
        /// </summary>
        private string ReceberCreditoConta()
        {
            DocumentoRentatix activo = new DocumentoRentatix();
            if (activo.Codigo == 0)
            {
                Carrega.NomeCliente = new EntidadeRentatix(UtilizadorCodEntidade).Get(0).Nome;
                activo = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.TransferenciaCredito).Codigo, UtilizadorCodEntidade);
                if (activo.Codigo == 0)
                {
                    MessageBox.Show("Erro na criação do documento", "Transferir");
                    return null;
                }
            }

            string descricao = "COMPROVATIVO DO RECEBIMENTO DA TRANSFERÊNCIA DE VALOR Nº " + activo.TipoDocumento.Abreviatura;
            int CodFormaPagamento = Motor.GetCodigoPelaDescricao(Tabela.FormaPagamento, "NUMERARIO");
            int CodpagamentoConta = 0;
            // On the path from Concluir_Click this test holds, so both the form and the account
            // come from the destination; for a cash destination they would stay NUMERARIO and 0.
            if (chNumerarioDestino.IsChecked == false)
            {
                CodFormaPagamento = Motor.GetCodigoPelaDescricao(Tabela.FormaPagamento, "TRANSFERENCIA");
                CodpagamentoConta = FormaPagamentoContaRentatix.CodFormaPagamentoContaTransferencia(Conversor.GetNumero(((DataRowView)cboContaDestino.SelectedItem)[0]));
            }
            if (activo.EfectuarPagamento(CodFormaPagamento, descricao, Conversor.GetDouble(txtValor.Text), Conversor.GetDouble(txtValor.Text), CodpagamentoConta, 1, Motor.Moeda, false))
            {
                DocumentoRentatix.FecharDocumento(activo.Codigo, Conversor.GetDouble(txtValor.Text), "", "");
                return Motor.Conexao.MaxId("pagamentos", "Codigo").ToString();
            }
            return null;
        }

        /// <summary>
        /// Books the debit side for a cash origin. Concluir_Click calls it only when
        /// chNumerarioOrigem is not false, so the branch below is skipped and the payment uses
        /// NUMERARIO with account 0.
        /// </summary>
        private string ReceberDebitoBox()
        {
            DocumentoRentatix activo = new DocumentoRentatix();
            if (activo.Codigo == 0)
            {
                Carrega.NomeCliente = new EntidadeRentatix(UtilizadorCodEntidade).Get(0).Nome;
                activo = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.TransferenciaDebito).Codigo, UtilizadorCodEntidade);
                if (activo.Codigo == 0)
                {
                    MessageBox.Show("Erro na criação do documento", "Transferir");
                    return null;
                }
            }

            string descricao = "COMPROVATIVO DA TRANSFERÊNCIA DE VALOR Nº " + activo.TipoDocumento.Abreviatura;
            int CodFormaPagamento = Motor.GetCodigoPelaDescricao(Tabela.FormaPagamento, "NUMERARIO");
            int CodpagamentoConta = 0;
            if (chNumerarioOrigem.IsChecked == false)
            {
                CodFormaPagamento = Motor.GetCodigoPelaDescricao(Tabela.FormaPagamento, "TRANSFERENCIA");
                CodpagamentoConta = FormaPagamentoContaRentatix.CodFormaPagamentoContaTransferencia(Conversor.GetNumero(((DataRowView)cboContaOrigem.SelectedItem)[0]));
            }
            if (activo.EfectuarPagamento(CodFormaPagamento, descricao, Conversor.GetDouble(txtValor.Text), Conversor.GetDouble(txtValor.Text), CodpagamentoConta, 1, Motor.Moeda, false))
            {
                DocumentoRentatix.FecharDocumento(activo.Codigo, Conversor.GetDouble(txtValor.Text), "", "");
                return Motor.Conexao.MaxId("pagamentos", "Codigo").ToString();
            }
            return null;
        }

        /// <summary>
        /// Credit-side counterpart for a cash destination. Concluir_Click calls it only when
        /// chNumerarioDestino is not false, so the branch below is skipped and the payment uses
        /// NUMERARIO with account 0.
        /// </summary>
        private string ReceberCreditoBox()
        {
            DocumentoRentatix activo = new DocumentoRentatix();
            if (activo.Codigo == 0)
            {
                Carrega.NomeCliente = new EntidadeRentatix(UtilizadorCodEntidade).Get(0).Nome;
                activo = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.TransferenciaCredito).Codigo, UtilizadorCodEntidade);
                if (activo.Codigo == 0)
                {
                    MessageBox.Show("Erro na criação do documento", "Transferir");
                    return null;
                }
            }

            string descricao = "COMPROVATIVO DO RECEBIMENTO DA TRANSFERÊNCIA DE VALOR Nº " + activo.TipoDocumento.Abreviatura;
            int CodFormaPagamento = Motor.GetCodigoPelaDescricao(Tabela.FormaPagamento, "NUMERARIO");
            int CodpagamentoConta = 0;
            if (chNumerarioDestino.IsChecked == false)
            {
                CodFormaPagamento = Motor.GetCodigoPelaDescricao(Tabela.FormaPagamento, "TRANSFERENCIA");
                CodpagamentoConta = FormaPagamentoContaRentatix.CodFormaPagamentoContaTransferencia(Conversor.GetNumero(((DataRowView)cboContaOrigem.SelectedItem)[0]));
            }
            if (activo.EfectuarPagamento(CodFormaPagamento, descricao, Conversor.GetDouble(txtValor.Text), Conversor.GetDouble(txtValor.Text), CodpagamentoConta, 1, Motor.Moeda, false))
            {
                DocumentoRentatix.FecharDocumento(activo.Codigo, Conversor.GetDouble(txtValor.Text), "", "");
                return Motor.Conexao.MaxId("pagamentos", "Codigo").ToString();
            }
            return null;
        }

        private void showRelatorio(string IdDocumento)
        {
            // A cancelled print-settings dialog (false) skips the report. Otherwise the viewer
            // opens the transfer report for this document id with the chosen DataPrint2 settings.
            if (new frmPrintsetting(DocumentoIdPrint.transferenciavalor, "TRANSFERÊNCIA DE VALOR").ShowDialog() == false) return;
            if (frmPrintsetting.DataPrint2.VISUALIZAR)
            {

            }
            frmRelatorioView visu = new frmRelatorioView(DocumentoIdPrint.transferenciavalor, IdDocumento, frmPrintsetting.DataPrint2);
            if (frmPrintsetting.DataPrint2.VISUALIZAR)
            {

            }
            visu.ShowDialog();
            if (frmPrintsetting.DataPrint2.VISUALIZAR)
            {

            }
        }

        private void Concluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A transfer needs an open seller shift. If none is open, Verificar(true) must
                // pass and AberturaCaixa(0) opens one, whose Codigo is kept in
                // Motor.CodigoTurnoAberto.
                if (Motor.CodigoTurnoAberto == 0)
                {
                    if (TurnoVendedorRentatix.Verificar(true))
                    {
                        TurnoVendedorRentatix turno = TurnoVendedorRentatix.AberturaCaixa(0);
                        if (turno.Codigo > 0)
                        {
                            Motor.CodigoTurnoAberto = turno.Codigo;
                        }
                    }
                }
                // If there is still no shift (the check failed or Codigo was 0), the method stops
                // without a message.
                if (Motor.CodigoTurnoAberto == 0) return;

                // Zero or negative amounts are rejected before any document is created.
                if (Conversor.GetDouble(txtValor.Text) <= 0)
                {
                    MessageBox.Show("É necessário informar o valor da transferência.", "Transferência valor");
                    return;
                }

                // An account-to-account transfer must use two different accounts, compared by
                // their Idcontabancaria values.
                if (chNumerarioOrigem.IsChecked == false && chNumerarioDestino.IsChecked == false && cboContaOrigem.SelectedValue.ToString() == cboContaDestino.SelectedValue.ToString())
                {
                    MessageBox.Show("A conta de origem deve ser diferente a de destino.", "Transferência valor");
                    return;
                }

                // Compares against the balance text shown in txtSaldo, not a fresh query. For
                // example, a balance of 100 and an amount of 150 stop here.
                if (Conversor.GetDouble(txtSaldo.Text) < Conversor.GetDouble(txtValor.Text))
                {
                    // The message wording follows the origin: cash balance or account balance.
                    string txtAjuda = chNumerarioOrigem.IsChecked == true ? "em numerário" : "na conta";
                    MessageBox.Show("O valor a ser transferido é maior ao saldo " + txtAjuda + ".", "Transferência valor");
                    return;
                }

                if (chNumerarioOrigem.IsChecked == false && cboContaOrigem.SelectedIndex == -1)
                {
                    MessageBox.Show("É necessário informar a conta bancária de origem.", "Nota de pagamento");
                    return;
                }

                if (chNumerarioDestino.IsChecked == false && cboContaDestino.SelectedIndex == -1)
                {
                    MessageBox.Show("É necessário informar a conta bancária de destino.", "Nota de pagamento");
                    return;
                }

                ObteTo.Business.Motor.Carrega.NomeCliente = new Comunicacao.EntidadeRentatix(UtilizadorCodEntidade).Get(0).Nome;
                // The transfer gets its own TRANSFERENCIADEVALOR document, and its Codigo becomes
                // CodDocumento of the row inserted below.
                DocumentoRentatix activo = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.TRANSFERENCIADEVALOR).Codigo, UtilizadorCodEntidade);
                if (activo.Codigo == 0)
                {
                    MessageBox.Show("Erro na criação do documento.", "Transferir");
                    return;
                }

                string Idtransferencia = activo.Codigo.ToString();

                // Column names and values are matched by position, so dado must be filled in this
                // same order: document, credit payment, debit payment, credit account, debit
                // account.
                System.Collections.Generic.List<string> colunas = new System.Collections.Generic.List<string>();
                colunas.Add("CodDocumento");
                colunas.Add("CodpagamentoCredito");
                colunas.Add("CodpagamentoDebito");
                colunas.Add("ContaCredito");
                colunas.Add("ContaDebito");

                System.Collections.Generic.List<object> dado = new System.Collections.Generic.List<object>();
                dado.Add(Idtransferencia);
                // The credit (destination) payment is booked first, then the debit (origin)
                // payment; each returns its id or null.
                if (chNumerarioDestino.IsChecked == false)
                {
                    dado.Add(ReceberCreditoConta());
                }
                else
                {
                    dado.Add(ReceberCreditoBox());
                }
                if (chNumerarioOrigem.IsChecked == false)
                {
                    dado.Add(ReceberDebitoConta());
                }
                else
                {
                    dado.Add(ReceberDebitoBox());
                }
                // ContaCredito stores the destination's conta text, or NUMÉRARIO for cash;
                // ContaDebito below does the same for the origin.
                if (chNumerarioDestino.IsChecked == false)
                {
                    dado.Add(((DataRowView)cboContaDestino.SelectedItem)["conta"].ToString());
                }
                else
                {
                    dado.Add("NUMERÁRIO");
                }
                if (chNumerarioOrigem.IsChecked == false)
                {
                    dado.Add(((DataRowView)cboContaOrigem.SelectedItem)["conta"].ToString());
                }
                else
                {
                    dado.Add("NUMERÁRIO");
                }

                // A payment that failed leaves null in its place, and the transfer is then not
                // recorded.
                if (dado[1] == null || dado[2] == null)
                {
                    MessageBox.Show("Erro no lançamento do pagamento da transferência.", "Transferir");
                    return;
                }

                // The transfer document is closed with the amount only after the row is stored.
                // Then the report is offered and the amount reset.
                if (Motor.Conexao.Insert("transferenciavalor", colunas, dado))
                {

                    DocumentoRentatix.FecharDocumento(activo.Codigo, Conversor.GetDouble(txtValor.Text), "", "");
                    MessageBox.Show("Transferência feita com sucesso");
                    showRelatorio(Idtransferencia);
                    Limpar();
                }
                else
                {
                    MessageBox.Show("Erro no registo da transferência.", "Transferir");
                }

                return;
            }
            catch (Exception ex)
            {
                // Any exception raised during validation, payment or insert ends here and shows
                // its message.
                MessageBox.Show("Erro na transferência: " + ex.Message, "Transferir");
            }
        }

        /// <summary>
        /// If reading the balance throws, for example when no origin account is selected, the error
        /// is swallowed and txtSaldo keeps its previous text.
        /// </summary>
        private void Limpar()
        {
            try
            {
                // Only the amount is reset; both sides keep their choice, and txtSaldo shows the
                // origin's balance read again after the transfer.
                txtValor.Text = "0";
                txtSaldo.Text = (chNumerarioOrigem.IsChecked == true ? FormaPagamentoRentatix.BuscarSaldoNumerario() : FormaPagamentoRentatix.BuscarSaldoBancario(cboContaOrigem.SelectedValue.ToString())).ToString("N2");
            }
            catch (Exception)
            {
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts with cash as the origin and chContaOrigem checked. WPF raises a check
                // box's Checked event when IsChecked changes to true, so any handlers bound to
                // these boxes run here.
                chNumerarioOrigem.IsChecked = true;
                chContaOrigem.IsChecked = true;
            }
            catch (Exception)
            {
            }
        }
    }
}
