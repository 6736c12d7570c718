/*
 * Runs a current-account deposit screen where the user picks a customer entity, types an amount on
 * an on-screen keypad or a physical keyboard, and records the deposit as a document. A
 * program-wide keyboard hook turns each key release into the matching keypad button action, and
 * Return starts the deposit. Picking an entity stores its code in the customer box's Tag, which
 * the history query and the deposit both read. A deposit first makes sure a cashier shift is open,
 * then creates the document, takes the payment, closes the document, rewrites its payment
 * descriptions, and offers a printable receipt before the form is cleared.
 */
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using static ObteTo.Definicoes.Constante;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using MouseKeyboardActivityMonitor.Controls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObteTo.Pages.Documentos
{
    public partial class DepositoContaCorrente : Page
    {
        /// <summary>
        /// Keyboard hook for this page; it is enabled while the page is loaded and briefly disabled
        /// while the shift-opening dialog runs.
        /// </summary>
        private readonly MouseKeyEventProvider Atalho;
        Button bt = null;
        public DepositoContaCorrente()
        {
            InitializeComponent();
            this.Atalho = new MouseKeyboardActivityMonitor.Controls.MouseKeyEventProvider();
            // The hook covers the whole program, so key presses are caught even when another of its
            // windows has focus, and every KeyUp is routed into the keypad handling below.
            this.Atalho.HookType = MouseKeyboardActivityMonitor.Controls.HookType.Application;
            this.Atalho.Enabled = true;
            this.Atalho.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Atalho_KeyUp);
            // Loaded and Unloaded switch the hook on and off, so keys only drive this page while
            // it is shown.
            this.Loaded += (s, e) => this.Atalho.Enabled = true;
            this.Unloaded += (s, e) => this.Atalho.Enabled = false;
        }
        private void Atalho_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            TrabalhandiKeybord(e);
        }
        /// <summary>
        /// Maps a released key to the button it stands for; for example both NumPad5 and D5 lead to
        /// btn5. KeyCode holds one value, so at most one branch runs per key.
        /// </summary>
        private void TrabalhandiKeybord(System.Windows.Forms.KeyEventArgs e)
        {
            bt = null;

            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                btnDepositar.Tag = true;
                bt = btnDepositar;
                // Depositar_Click does not read its arguments, so passing nulls is enough.
                Depositar_Click(null, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.Back)
            {
                btnClear.Tag = true;
                bt = btnClear;
                // Backspace goes through the same path as pressing the on-screen clear button.
                KeyPadButton_Click(bt, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.NumPad0 || e.KeyCode == System.Windows.Forms.Keys.D0)
            {
                btn0.Tag = true;
                bt = btn0;
                KeyPadButton_Click(btn0, null);
            }
            if (e.KeyCode == System.Windows.Forms.Keys.NumPad1 || e.KeyCode == System.Windows.Forms.Keys.D1)
            {
                btn1.Tag = true;
                bt = btn1;
                KeyPadButton_Click(btn1, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.NumPad2 || e.KeyCode == System.Windows.Forms.Keys.D2)
            {
                btn2.Tag = true;
                bt = btn2;
                KeyPadButton_Click(btn2, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.NumPad3 || e.KeyCode == System.Windows.Forms.Keys.D3)
            {
                btn3.Tag = true;
                bt = btn3;
                KeyPadButton_Click(btn3, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.NumPad4 || e.KeyCode == System.Windows.Forms.Keys.D4)
            {
                btn4.Tag = true;
                bt = btn4;
                KeyPadButton_Click(btn4, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.NumPad5 || e.KeyCode == System.Windows.Forms.Keys.D5)
            {
                btn5.Tag = true;
                bt = btn5;
                KeyPadButton_Click(btn5, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.NumPad6 || e.KeyCode == System.Windows.Forms.Keys.D6)
            {
                btn6.Tag = true;
                bt = btn6;
                KeyPadButton_Click(btn6, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.NumPad7 || e.KeyCode == System.Windows.Forms.Keys.D7)
            {
                btn7.Tag = true;
                bt = btn7;
                KeyPadButton_Click(btn7, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.NumPad8 || e.KeyCode == System.Windows.Forms.Keys.D8)
            {
                btn8.Tag = true;
                bt = btn8;
                KeyPadButton_Click(btn8, null);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.NumPad9 || e.KeyCode == System.Windows.Forms.Keys.D9)
            {
                btn9.Tag = true;
                bt = btn9;
                KeyPadButton_Click(btn9, null);
            }

        }
        #region BUSCAR ENTIDADE
        /// <summary>
        /// Lists the company's active entities in the shared search dialog and, on a pick, fills
        /// the customer box and reloads that entity's deposit history.
        /// </summary>
        private void BuscarEntidade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strSQL = string.Format(@"
                                SELECT entidades.Codigo, Nome, contribuinte as NumeroDeIdentificacao 
                                FROM entidades
                                where entidades.status=1 and entidades.Codigo>3 and entidades.CodEmpresa = {0} 
                            ", Empresa.Codigo);
                // The query is run once up front only to show a message when no active customer
                // entity exists for the company.
                if (Conexao.Select(strSQL).Rows.Count > 0)
                {
                    // These settings are static members of frmListfill, so they must be set before
                    // the dialog is constructed.
                    Dialogo.frmListfill.Titulo = "Entidade";
                    Dialogo.frmListfill.Titulopesquisa = "Procurar em entidade";
                    Dialogo.frmListfill.Query = strSQL;
                    // Filter clause handed to the dialog for its text search on Nome.
                    Dialogo.frmListfill.QueryPesquisa = " and Nome like'%****%'";
                    Dialogo.frmListfill.campos.Add("Nome");
                    Dialogo.frmListfill.campos.Add("NumeroDeIdentificacao");
                    if (new Dialogo.frmListfill(Dialogo.frmListfill.ListaTipo.None).ShowDialog().GetValueOrDefault())
                    {
                        // Index 1 goes to the visible text and index 0 to Tag, where
                        // BuscarHistorico and Depositar_Click read the entity code.
                        txtClente.Text = Dialogo.frmListfill.DadosRows[1].ToString();
                        txtClente.SelectionStart = txtClente.Text.Length;
                        txtClente.Tag = Dialogo.frmListfill.DadosRows[0].ToString();

                    }
                    // Runs whether or not a row was picked, so the grid shows the history for
                    // whatever code Tag holds.
                    BuscarHistorico();
                }
                else
                {
                    MessageBox.Show("Não tem nenhuma entidade disponivél", "Sem entidade");
                }

            }
            catch
            {

            }
        }
        /// <summary>
        /// Fills the grid with earlier current-account deposit documents of the selected entity;
        /// any failure leaves the grid as it was.
        /// </summary>
        void BuscarHistorico()
        {
            try
            {
                string query = $" select Codigo, NumDocumento, Data, Total from documentos where CodTipoDocumento = {TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.DEPOSITO_CONTA_CORRENTE).Codigo} and CodEntidade = {Conversor.GetNumero(txtClente.Tag)};";
                GradeHistorico.ItemsSource = Conexao.Select(query).DefaultView;
            }
            catch (Exception)
            {

            }

        }
        #endregion
        /// <summary>
        /// Shared click handler for keypad buttons; any exception, including a sender that is not a
        /// Button, is swallowed.
        /// </summary>
        private void KeyPadButton_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                Button bt = (Button)sender;
                atruibuiendovalorTextbox(bt);
            }
            catch
            {
            }

        }
        /// <summary>
        /// Builds the amount text from the pressed button: clear drops the last character, reset
        /// sets "0", and the button's content is appended while the text is shorter than 24
        /// characters.
        /// </summary>
        private void atruibuiendovalorTextbox(Button bt)
        {
            #region LIMPAR
            if (bt.Name == "btnClear")
            {

                txtValorDeposito.Text = txtValorDeposito.Text.Substring(0, txtValorDeposito.Text.Length - 1);
            }
            #endregion
            if (bt.Name == "btnReset")
            {
                txtValorDeposito.Text = "0";
            }
            if (txtValorDeposito.Text.Length < 24)//Verificar o comprimento do text
            {
                txtValorDeposito.Text += bt.Content?.ToString();
                // The appended text is passed through Conversor.GetNumero and written back, so the
                // box holds the converted number rather than the raw keystrokes.
                txtValorDeposito.Text = Conversor.GetNumero(txtValorDeposito.Text).ToString();
            }
            // Focus is returned to the amount box after every press.
            txtValorDeposito.Focus();
            AlterarTamanhoFonte();
        }
        /// <summary>
        /// Shrinks the font as the amount grows; for example a length of 15 falls in the 15 to 16
        /// range and gets size 25. A length that falls in none of the ranges keeps the previous
        /// font.
        /// </summary>
        private void AlterarTamanhoFonte()
        {
            //Alterar o tamanho da letra TextBox de acordo com o comprimento do texto
            int comp = txtValorDeposito.Text.Length;
            if (comp <= 13)
            {
                txtValorDeposito.FontFamily = new System.Windows.Media.FontFamily("Century Gothic");
                txtValorDeposito.FontSize = 30;
                txtValorDeposito.FontWeight = System.Windows.FontWeights.Bold;
            }
            else if (comp > 13 && comp <= 14)
            {
                txtValorDeposito.FontFamily = new System.Windows.Media.FontFamily("Century Gothic");
                txtValorDeposito.FontSize = 27;
                txtValorDeposito.FontWeight = System.Windows.FontWeights.Bold;
            }
            else if (comp > 14 && comp <= 16)
            {
                txtValorDeposito.FontFamily = new System.Windows.Media.FontFamily("Century Gothic");
                txtValorDeposito.FontSize = 25;
                txtValorDeposito.FontWeight = System.Windows.FontWeights.Bold;
            }
            else if (comp > 16 && comp <= 17)
            {
                txtValorDeposito.FontFamily = new System.Windows.Media.FontFamily("Century Gothic");
                txtValorDeposito.FontSize = 22;
                txtValorDeposito.FontWeight = System.Windows.FontWeights.Bold;
            }
            else if (comp > 17 && comp <= 18)
            {
                txtValorDeposito.FontFamily = new System.Windows.Media.FontFamily("Century Gothic");
                txtValorDeposito.FontSize = 21;
                txtValorDeposito.FontWeight = System.Windows.FontWeights.Bold;
            }
            else if (comp >= 20 && comp <= 21)
            {
                txtValorDeposito.FontFamily = new System.Windows.Media.FontFamily("Century Gothic");
                txtValorDeposito.FontSize = 19;
                txtValorDeposito.FontWeight = System.Windows.FontWeights.Bold;
            }
            else if (comp > 21 && comp <= 22)
            {
                txtValorDeposito.FontFamily = new System.Windows.Media.FontFamily("Century Gothic");
                txtValorDeposito.FontSize = 17;
                txtValorDeposito.FontWeight = System.Windows.FontWeights.Bold;
            }
            else if (comp > 22 && comp <= 24)
            {
                txtValorDeposito.FontFamily = new System.Windows.Media.FontFamily("Century Gothic");
                txtValorDeposito.FontSize = 16;
                txtValorDeposito.FontWeight = System.Windows.FontWeights.Bold;
            }
        }
        #region DEPOSITAR
        /// <summary>
        /// Validates the screen, ensures a shift is open, then creates the document and hands it to
        /// Deposito; every exception is swallowed.
        /// </summary>
        private void Depositar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no open shift, the user is offered to open one, and the new shift code is
                // kept in Motor when opening succeeds.
                if (Motor.CodigoTurnoAberto == 0)
                {
                    // The hook is off while the shift dialogs run so key presses there do not
                    // reach the keypad or restart the deposit.
                    Atalho.Enabled = false;
                    if (TurnoVendedorRentatix.Verificar(true))
                    {
                        TurnoVendedorRentatix turno = TurnoVendedorRentatix.AberturaCaixa();
                        if (turno.Codigo > 0)
                        {
                            Motor.CodigoTurnoAberto = turno.Codigo;
                        }
                    }
                }
                // Still no shift means opening was declined or failed, so the deposit stops here.
                if (Motor.CodigoTurnoAberto == 0)
                {
                    Atalho.Enabled = true;
                    return;
                }
                Atalho.Enabled = true;
                if (string.IsNullOrWhiteSpace(txtClente.Text))
                {
                    System.Windows.MessageBox.Show("É necessário  informar a entidade.", "Adiantamento de clientes");
                    return;
                }
                // An amount that converts to zero or less is refused.
                if (Conversor.GetDouble(txtValorDeposito.Text) <= 0)
                {
                    System.Windows.MessageBox.Show("É necessário  informar o valor do deposito.", "Adiantamento de clientes");
                    return;
                }
                Motor.Carrega.NomeCliente = this.txtClente.Text;
                // The document is created before the payment method is chosen; a cancelled choice
                // deletes it, and if Deposito returns false the receipt and reset are skipped.
                DocumentoRentatix doc = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.DEPOSITO_CONTA_CORRENTE).Codigo, Conversor.GetNumero(txtClente.Tag));

                // A code of zero or less means the document was not created and nothing more
                // happens.
                if (doc.Codigo > 0)
                {
                    string idDoc = Conversor.GetString(doc.Codigo);
                    if (Deposito(idDoc))
                    {
                        System.Windows.MessageBox.Show("Adiamento feito com sucesso.");
                        showRelatorio(idDoc);
                        Limpar();
                    }

                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns the page to its empty state; clearing Tag also drops the selected entity code.
        /// </summary>
        private void Limpar()
        {
            try
            {
                txtClente.Text = "";
                txtClente.Tag = "";
                txtValorDeposito.Text = "0";
                GradeHistorico.ItemsSource = null;
                lblTotal.Text = "Total: 0";
            }
            catch
            {

            }
        }
        /// <summary>
        /// Asks for print settings and shows the receipt; only an explicit false from the settings
        /// dialog skips it.
        /// </summary>
        void showRelatorio(string IdDocumento)
        {


            bool? show = new Dialogo.frmPrintsetting(Report.DocumentoIdPrint.DepositoContacorrente, "DEPÓSITO CONTA CORRENTE").ShowDialog();
            if (show == false)
                return;
            // DataPrint2 is a static value left by the print settings dialog, so it is read after
            // that dialog closes.
            var relatorio = new frmRelatorioView(Report.DocumentoIdPrint.DepositoContacorrente, IdDocumento, Dialogo.frmPrintsetting.DataPrint2);
            relatorio.ShowDialog();
        }
        /// <summary>
        /// Pays the document with the chosen payment method, closes it, and relabels its payments;
        /// returns true only when every step finishes.
        /// </summary>
        private bool Deposito(string IdDocumento)
        {

            try
            {
                // The typed amount is passed as each of the three amount arguments of
                // EfectuarPagamento and then as the closing total.
                double pago = Conversor.GetDouble(this.txtValorDeposito.Text);
                DocumentoRentatix documento = new DocumentoRentatix(IdDocumento).Get(1);
                string obs = "ADIANTAMENTO DE CLIENTES N.º " + documento.TipoDocumento.Abreviatura;

                frmFomaSelect foma = new Dialogo.frmFomaSelect();
                if (foma.ShowDialog().GetValueOrDefault())
                {
                    documento.EfectuarPagamento(Dialogo.frmFomaSelect.Codigo, obs, pago, pago, pago, 0, Motor.Moeda);
                }
                else
                {
                    // Nothing was paid yet, so the new document goes.
                    documento.Eliminar();
                    return false;

                }
                // Takes the second column of the entity's first address row, so the entity needs
                // at least one address row; otherwise the exception reaches the catch and false is
                // returned.
                DocumentoRentatix.FecharDocumento(Conversor.GetNumero(IdDocumento), pago, Conversor.GetString(MoradaRentatix.BuscarMorada(documento.Entidade.Codigo).Rows[0][1]));
                // The document is reloaded after closing so its type and number are current for
                // the descriptions below.
                documento = new DocumentoRentatix(IdDocumento).Get(1);
                DataTable dt = PagamentoRentatix.GetByDocumento(documento.Codigo);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    PagamentoRentatix pagamento = new PagamentoRentatix(dt.Rows[i][PagamentoRentatix.Campos.Codigo]).Get(1);
                    // Each payment gets a text such as "Pagamento <method> referente ao documento
                    // <type> - <number>" before being saved.
                    pagamento.Descricao = "Pagamento " + pagamento.FormaPagamento.Descricao + " referente ao documento " + documento.TipoDocumento.Descricao + " - " + documento.NumDocumento;
                    pagamento.Actualizar();
                }
                return true;
            }
            catch
            {
                // Any failure here is reported to Depositar_Click only as false, so no success
                // message, receipt or reset follows.
                return false;
            }

        }
        #endregion
    }
}
