/*
 * Builds and saves a payment note to a supplier entity, paid either in cash or from a bank
 * account. The entity and the purpose are picked in list dialogs, and each pick stores its code in
 * the matching text box's Tag. The value comes from a touch price dialog, and the radio buttons
 * load the cash or account balance into txtSaldo. Concluir_Click makes sure a shift is open,
 * validates the form, asks for confirmation and runs the cash or bank path. Each path creates the
 * document, records the exit row and the payment, closes the document, fills in the payment
 * descriptions, offers printing and then resets the page.
 */
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using static ObteTo.Definicoes.Constante;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using Comunicacao;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Documentos {

    /// <summary>
    /// Interaction logic for NotaPagamentoPage.xaml
    /// </summary>
    public partial class NotaPagamentoPage : Page {
        public NotaPagamentoPage() {
            InitializeComponent();
            // Every time the page is built, this deletes this shift's payments whose Descricao is
            // null, before any user input. This page fills Descricao only after a document is
            // closed. MySQL safe-update mode blocks a DELETE whose WHERE has no key column, so it
            // is switched off and then back on around the statement.
            Conexao.Select(@"set SQL_SAFE_UPDATES = 0;
                                            delete  from pagamentos where Descricao is null and CodTurno = @p0;
                                            set SQL_SAFE_UPDATES = 1;", Motor.CodigoTurnoAberto);
            RentatixTextBoxs.GetMoeda(txtValor, false);
        }

        /// <summary>
        /// Tooltip template for the account combo: "#" becomes "Conta" and "***" becomes the combo
        /// text, so the account "BFA - AO06" shows "Conta " and then "BFA - AO06" on the next line.
        /// </summary>
        string SMSHtml = "# \n***";
        private void BuscarEntidade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Lists active suppliers of the current company by joining fornecedor to
                // entidades; the column order puts the code at index 0 and the name at index 1,
                // which the result handling below relies on.
                string Query = $@"
                                SELECT fornecedor.CodEntidade, Nome, contribuinte as NumeroDeIdentificacao 
                                FROM fornecedor
                                inner join  entidades on entidades.Codigo = fornecedor.CodEntidade
                                where entidades.status=1 and entidades.CodEmpresa = {Empresa.Codigo} 
                            ";//se for buscar contribuinte de uma entidate ele tem que ter o campo associado a consulta
                var dt = Conexao.Select(Query);
                // With no supplier rows the list dialog is not opened at all.
                if (dt.Rows.Count <= 0)
                {
                    MessageBox.Show("Não tem nenhuma entidade disponivél", "Sem entidade");
                    return;
                }

                // The dialog is set up through static members of frmListfill before it is built.
                // The search fragment starts with "and" because this query already has a WHERE
                // clause.
                frmListfill.Titulo = "Entidade";
                frmListfill.Titulopesquisa = "Procurar em entidade";
                frmListfill.Query = Query;
                frmListfill.QueryPesquisa = " and Nome like'%****%'";
                frmListfill.campos.Add("Nome");
                frmListfill.campos.Add("NumeroDeIdentificacao");//campos para buscar o necessario no radgrid

                var frm = new frmListfill(frmListfill.ListaTipo.None);
                if (frm.ShowDialog() == true)
                {
                    // DadosRows[1] is Nome and DadosRows[0] is CodEntidade. The Tag keeps the
                    // code, which the payment paths later pass to DocumentoRentatix.Criar as the
                    // document's entity.
                    txtfuncionario.Text = frmListfill.DadosRows[1].ToString();
                    txtfuncionario.SelectionStart = txtfuncionario.Text.Length;
                    txtfuncionario.Tag = frmListfill.DadosRows[0].ToString();// nao pode me aparecer a piscar o curso ao lado do nome
                }
            }
            catch { }
        }


        private void BuscarFinalidade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frmListfill.Titulo = "Finalidade de pagamento";
                frmListfill.Titulopesquisa = "Procurar em finalidade";
                // finalidadepagamento has no WHERE here, so the search fragment below starts with
                // "where", unlike the entity search.
                frmListfill.Query = @"
                SELECT * FROM finalidadepagamento
                ";//se for buscar contribuinte de uma entidate ele tem que ter o campo associado a consulta
                frmListfill.QueryPesquisa = " where Descricao like'%****%'";

                // The field list is replaced rather than appended, so entries left over from an
                // earlier dialog setup are dropped.
                frmListfill.campos = new System.Collections.Generic.List<string>() { "Descricao" };//campos para buscar o necessario no radgrid

                var frm = new frmListfill(frmListfill.ListaTipo.None);
                if (frm.ShowDialog() == true)
                {
                    // Column 1 gives the text and column 0 the code. GravarSaida later stores that
                    // code as the exit row's CodMotivo.
                    txtfinalidade.Text = frmListfill.DadosRows[1].ToString();
                    txtfinalidade.SelectionStart = txtfinalidade.Text.Length;//nao pode me aparecer a piscar o curso ao lado do nome
                    txtfinalidade.Tag = frmListfill.DadosRows[0].ToString();
                }
            }
            catch { }
        }

        private void DigitarValor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A false result keeps the current value; otherwise the static price chosen in the
                // dialog is written with two decimals.
                bool? dialogResult = new frmPrecovariadoTouch(true, false).ShowDialog();
                if (dialogResult == false) return;
                txtValor.Text = frmPrecovariadoTouch.preco.ToString("N2");
                txtValor.SelectionStart = txtValor.Text.Length;
            }

            catch { }
        }
        private void chNumerario_Checked(object sender, RoutedEventArgs e)
        {
        }
        private void chNumerario_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// cbmConta.Tag works as a "list loaded" flag. It is null while cash mode clears the combo,
        /// so the selection changes caused by clearing return at once. rbConta_Checked sets it to 0
        /// before binding the list, and after that it holds the selected index.
        /// </summary>
        private void cbmConta_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (cbmConta.Tag == null) return;
                cbmConta.Tag = cbmConta.SelectedIndex;
                // Loads the balance of the selected account by its Codigo. With no selection
                // SelectedValue is null, the ToString call throws, and the catch leaves txtSaldo
                // as it was.
                txtSaldo.Text = FormaPagamentoRentatix.BuscarSaldoBancario(cbmConta.SelectedValue.ToString()).ToString("N2");
                string SMS = SMSHtml.Replace("#", "Conta").Replace("***", cbmConta.Text);
                cbmConta.ToolTip = SMS;
            }
            catch { }
        }

        /// <summary>
        /// Bank path. It creates the NOTA_DE_PAGAMENTO document for the chosen entity and writes
        /// its exit row, then runs FinalizarBank. Only when the payment is recorded does it close
        /// the document, fill in the payment descriptions, print and reset.
        /// </summary>
        private void NotaPagamentoBanco() {
            DocumentoRentatix Documento = new DocumentoRentatix();
            if (Documento.Codigo == 0) {
                Carrega.NomeCliente = txtfuncionario.Text; // actualizando o nome no cliente
                Documento = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.NOTA_DE_PAGAMENTO).Codigo, Conversor.GetNumero(txtfuncionario.Tag));

                // Creation reports failure as a Codigo of 0; the user is told and nothing else is
                // written.
                if (Documento.Codigo == 0) {
                    MessageBox.Show("Erro na criação do documento de saida");
                    return;
                }

                GravarSaida(Documento.Codigo);
            }
            // Alterou is cleared first so that only a successful payment inside FinalizarBank can
            // set it. A cancelled form dialog or an exception leaves it false, and the method
            // stops with the document still open.
            Carrega.Alterou = false;
            FinalizarBank(Documento);
            if (!Carrega.Alterou) return;

            // The document is closed with the entered value and reloaded so that its type and
            // number are available for the descriptions.
            DocumentoRentatix.FecharDocumento(Documento.Codigo, Conversor.GetDouble(txtValor.Text), "", "");
            DocumentoRentatix doc = new DocumentoRentatix(Documento.Codigo).Get(1);
            var dt = PagamentoRentatix.GetByDocumento(doc.Codigo);
            // Filling Descricao on every payment of the document keeps those payments from being
            // removed by the null-Descricao cleanup in the constructor the next time the page is
            // built.
            for (int i = 0; i < dt.Rows.Count; i++) {
                PagamentoRentatix pvv = new PagamentoRentatix(dt.Rows[i][PagamentoRentatix.Campos.Codigo]).Get(1);
                pvv.Descricao = "Pagamento " + pvv.FormaPagamento.Descricao + " referente ao documento " + doc.TipoDocumento.Descricao + " - " + doc.NumDocumento;
                pvv.Actualizar();
            }
            showRelatorio(Conversor.GetString(Documento.Codigo));
            LimparEReiniciar();
        }

        /// <summary>
        /// Finalizar nota de pagamento com tranferência
        /// </summary>
        /// <param name="Documento"></param>
        private void FinalizarBank(DocumentoRentatix Documento)
        {
            try
            {
                double total = Conversor.GetDouble(txtValor.Text);
                Carrega.Codigo = "0";
                // The form-of-payment dialog is opened for the selected account. Its static Codigo
                // then selects the payment form, and that form together with the account finds the
                // link whose Codigo is passed to EfectuarPagamento.
                frmFomaSelect frm = new frmFomaSelect(Conversor.GetNumero(cbmConta.SelectedValue));
                if (frm.ShowDialog() == true)
                {
                    FormaPagamentoRentatix FormaPagamento = new FormaPagamentoRentatix(frmFomaSelect.Codigo).Get();
                    FormaPagamentoContaRentatix formabanco = new FormaPagamentoContaRentatix().Get(Conversor.GetNumero(cbmConta.SelectedValue), FormaPagamento.Codigo);
                    // The entered value is passed as both of the two amount arguments. Success is
                    // reported back to the caller only through Carrega.Alterou.
                    if(Documento.EfectuarPagamento(Conversor.GetNumero(frmFomaSelect.Codigo), "", total, total, formabanco.Codigo, 0, Motor.Moeda, false))
                    {
                        Carrega.NumerarioFornecedor = Conversor.GetDouble(txtValor.Text);
                        Carrega.Alterou = true;
                    }                   
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Finalizar nota de pagamento com cash
        /// </summary>
        /// <param name="Documento"></param>
        private void FinalizarCash(DocumentoRentatix Documento)
        {
            try
            {
                int NotaPagamentoNumerario = 0;
                double total = Conversor.GetDouble(txtValor.Text);
                Carrega.Codigo = "0";
                // Unlike the bank path, no dialog is shown: a fixed form code of 1 and an account
                // link of 0 are passed.
                if (Documento.EfectuarPagamento(1, "", total, total, NotaPagamentoNumerario, 0, Motor.Moeda, false))
                {
                    Carrega.NumerarioFornecedor = Conversor.GetDouble(txtValor.Text);
                    Carrega.Alterou = true;
                }
                    
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Inserts the DocumentoSaida row that links the document to the chosen purpose, with an
        /// empty Observacao. Exceptions are caught here and nothing is returned, so the caller goes
        /// on to the payment whatever the outcome.
        /// </summary>
        private void GravarSaida(int CodDocumento)
        {
            try
            {
                IList<string> campos = new List<string> {
                        Campo.CodDocumento,
                        Campo.CodMotivo,
                        Campo.Observacao
                };
                IList<object> dados = new List<object>() {
                        CodDocumento,
                        Conversor.GetNumero(txtfinalidade.Tag),
                        ""
                    };

                bool x = Conexao.Insert(Tabela.DocumentoSaida, campos, dados);

            }
            catch (Exception) { }
        }


        private void Concluir_Click(object sender, RoutedEventArgs e)
        {
            // verificando turno aberto
            #region turno
            if (Motor.CodigoTurnoAberto == 0)
            {
                if (TurnoVendedorRentatix.Verificar(true))
                {
                    var dtTurno = TurnoVendedorRentatix.AberturaCaixa(0);
                    if (dtTurno.Codigo > 0)
                    {
                        Motor.CodigoTurnoAberto = dtTurno.Codigo;
                    }
                }
            }
            if (Motor.CodigoTurnoAberto == 0) return;
            #endregion

            // Checks run in this order and only the first failing one is reported. The account is
            // required only in bank mode.
            if (string.IsNullOrWhiteSpace(txtfuncionario.Text))
            {
                MessageBox.Show("É necessário  informar a entidade.", "Nota de pagamento");
            }
            else if (string.IsNullOrWhiteSpace(txtfinalidade.Text))
            {
                MessageBox.Show("É necessário informar a finalidade.", "Nota de pagamento");
            }
            else if (rbConta.IsChecked == true && cbmConta.SelectedIndex == -1)
            {
                MessageBox.Show("É necessário informar a conta bancária.", "Nota de pagamento");
            }
            else if (Conversor.GetDouble(txtValor.Text) <= 0)
            {
                MessageBox.Show("É necessário  informar o valor da nota de pagamento.", "Nota de pagamento");
            }
            else if (Conversor.GetDouble(txtSaldo.Text) < Conversor.GetDouble(txtValor.Text))
            {
                string T = rbNumerario.IsChecked == true ? "numerário" : "conta";
                MessageBox.Show("Valor em " + T + " insuficiente para efectuar está nota de pagamento.", "Nota de pagamento");
            }
            else
            {
                // The value is shown in the current culture's currency format; answering No leaves
                // the form unchanged.
                if (MessageBox.Show("Deseja realmente efectuar o pagamento de\n" + Conversor.GetDouble(txtValor.Text).ToString("C"), "Nota de pagamentos", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
                if (rbNumerario.IsChecked == true)
                {
                    NotaPagamentoCash();
                }
                else
                {
                    NotaPagamentoBanco();
                }
            }
        }

        /// <summary>
        /// Cash path. It follows the same steps as NotaPagamentoBanco but finalises through
        /// FinalizarCash, so it stops in the same place when Alterou stays false.
        /// </summary>
        private void NotaPagamentoCash()
        {
            DocumentoRentatix Documento = new DocumentoRentatix();
            if (Documento.Codigo == 0)
            {
                Carrega.NomeCliente = txtfuncionario.Text; // actualizando o nome no cliente
                Documento = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.NOTA_DE_PAGAMENTO).Codigo, Conversor.GetNumero(txtfuncionario.Tag));

                if (Documento.Codigo == 0)
                {
                    MessageBox.Show("Erro na criação do documento de saida");
                    return;
                }

                GravarSaida(Documento.Codigo);
            }
            Carrega.Alterou = false;
            FinalizarCash(Documento);
            if (!Carrega.Alterou) return;

            DocumentoRentatix.FecharDocumento(Documento.Codigo, Conversor.GetDouble(txtValor.Text), "", "");
            DocumentoRentatix doc = new DocumentoRentatix(Documento.Codigo).Get(1);
            var dt = PagamentoRentatix.GetByDocumento(doc.Codigo);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                PagamentoRentatix pvv = new PagamentoRentatix(dt.Rows[i][PagamentoRentatix.Campos.Codigo]).Get(1);
                pvv.Descricao = "Pagamento " + pvv.FormaPagamento.Descricao + " referente ao documento " + doc.TipoDocumento.Descricao + " - " + doc.NumDocumento;
                pvv.Actualizar();
            }
            showRelatorio(Conversor.GetString(Documento.Codigo));
            LimparEReiniciar();
        }

        private void showRelatorio(string IdDocumento)
        {
            // visualizar o documento
            #region Visualizar

            frmRelatorioView frmPrintSetting;

            /// Imprimir o documento / 1 via ou 2 via ou 3 via 
            bool? dialogResult = new frmPrintsetting(DocumentoIdPrint.NotaPagamento, "NOTA DE PAGAMENTO").ShowDialog();
            // Declining the print settings skips the report view. Otherwise the report opens with
            // the print data chosen in that dialog.
            if (dialogResult == false) return;
            frmPrintSetting = new frmRelatorioView(DocumentoIdPrint.NotaPagamento, IdDocumento, frmPrintsetting.DataPrint2);
            frmPrintSetting.ShowDialog();
            #endregion Visualizar
        }

        private void LimparEReiniciar()
        {
            try
            {
                // Resets the page to cash mode. The cash balance is loaded here directly, because
                // setting rbNumerario to true raises Checked only when it was not already checked.
                txtSaldo.Text = FormaPagamentoRentatix.BuscarSaldoNumerario().ToString("N2");
                txtValor.Text = "0,00";
                txtfuncionario.Text = String.Empty;
                txtfuncionario.Tag = null;
                txtfinalidade.Text = String.Empty;
                txtfinalidade.Tag = null;
                cbmConta.ItemsSource = null;
                cbmConta.SelectedIndex = -1;
                // Tag is cleared so that later combo changes are ignored until bank mode reloads
                // the list.
                cbmConta.Tag = null;
                cbmConta.IsEnabled = false;
                rbNumerario.IsChecked = true;
                Carrega.Alterou = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao limpar a página: " + ex.Message, "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void rbNumerario_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tag is set to null before the items are cleared so that
                // cbmConta_SelectionChanged returns early instead of looking up a balance for an
                // empty selection.
                cbmConta.Tag = null;
                cbmConta.ItemsSource = null;
                cbmConta.SelectedIndex = -1;
                txtSaldo.Text = FormaPagamentoRentatix.BuscarSaldoNumerario().ToString("N2");
                cbmConta.IsEnabled = false;
            }
            catch { }
        }

        private void rbConta_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                try
                {
                    DataTable dt = new DataTable();
                    // Loads every bank account as "descricao - Iban", with Codigo as the combo's
                    // value.
                    string qry = $@"
                   SELECT Codigo, concat(descricao,' - ',Iban) as conta FROM contabancaria;
                        ";
                    // The balance shows 0,00 until an account is selected. If there are no
                    // accounts it stays 0,00, and the balance check in Concluir_Click then refuses
                    // any positive value.
                    txtSaldo.Text = "0,00";
                    dt = Conexao.Select(qry);
                    // Tag is set before binding so that the selection changes that follow,
                    // including selecting index 0, load that account's balance through
                    // cbmConta_SelectionChanged.
                    cbmConta.Tag = 0;
                    cbmConta.IsEnabled = true;
                    cbmConta.ItemsSource = dt.DefaultView;
                    cbmConta.DisplayMemberPath = "conta";
                    cbmConta.SelectedValuePath = "Codigo";
                    if (dt.Rows.Count > 0)
                    {
                        cbmConta.SelectedIndex = 0;
                    }
                }
                catch { }
            }
            catch { }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checking cash on load runs rbNumerario_Checked, which fills in the starting cash
                // balance.
                rbNumerario.IsChecked = true;
            }
            catch { }
        }
        private void Button_Click(object sender, RoutedEventArgs e) {
        }
    }
}
