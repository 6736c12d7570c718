/*
 * Shows a modal window that creates or edits a bank account, then links it to payment forms. The
 * constructor takes an account code as a string, where "0" means a new record. A nonzero code
 * makes editloadDados fill the fields from the stored account. The bank is picked through
 * frmListfill, which puts the bank's name in txtEntidade.Text and its code in txtEntidade.Tag, and
 * the Tag is what gets saved. After a successful save, GravarForma writes one
 * account-to-payment-form link for each payment form whose Codigo is above 1, and the dialog
 * closes with DialogResult true.
 */
using EvsaLin;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Cadastros
{
    public partial class ContasAdd : Window
    {
        /// <summary>
        /// Kept as a string because "0" marks a new account. It is passed unchanged to
        /// ContaBancariaRentatix when saving.
        /// </summary>
        public string Codigo { get; private set; }
        /// <summary>
        /// Used only to fill the form when editing. Saving builds a fresh object from Codigo
        /// instead.
        /// </summary>
        private ContaBancariaRentatix Conta = new ContaBancariaRentatix();

        public ContasAdd(string Codigo = "0")
        {
            InitializeComponent();
            this.Codigo = Codigo;

            if (Codigo != "0")
            {
                lblTitulo.Text = "EDITAR CONTA";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE CONTA";
                // A new account has its status switch forced on and hidden, so it is saved with
                // Status 1. Only edits let the user change it.
                chEstado.IsOn = true;
                chEstado.Visibility = Visibility.Collapsed;
            }
            // Runs after the switch setup, so when editing the stored status replaces the default.
            editloadDados();
        }
        private void editloadDados()
        {
            // Any failure while loading is caught, which leaves the fields blank instead of
            // stopping the window from opening.
            try
            {
                if (Codigo != "0")
                {
                    Conta = new ContaBancariaRentatix(Codigo).Get(1);
                    txtEntidade.Text = Conta.Banco.Descricao;
                    // The bank code goes in Tag rather than Text because btnGuardar reads the code
                    // from Tag. The text is only the visible name.
                    txtEntidade.Tag = Conta.Banco.Codigo;
                    txtIban.Text = Conta.Iban;
                    txtNumero.Text = Conta.Descricao;
                    // Status 1 turns the switch on; 0 or any other value turns it off.
                    chEstado.IsOn = Conta.Status == 1 ? true : false;
                }
            }
            catch { }
        }
        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                this.Close();
            }
            catch { }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Collects the names of empty required fields. For example, an empty bank and IBAN
                // give "Banco, Iban, ". A false result from CaposObrigatorios ends the save with
                // nothing written.
                string Condicao = "";
                Condicao += String.IsNullOrWhiteSpace(txtEntidade.Text) ? "Banco, " : "";
                Condicao += String.IsNullOrWhiteSpace(txtNumero.Text) ? "Numero, " : "";
                Condicao += String.IsNullOrWhiteSpace(txtIban.Text) ? "Iban, " : "";

                if (!Utilidades.Verificar.CaposObrigatorios(Condicao))
                    return;

                // Built from Codigo, so the same Inserir call serves both "0" (new) and an
                // existing code.
                ContaBancariaRentatix ContaRentatix = new ContaBancariaRentatix(Codigo);
                ContaRentatix.Iban = txtIban.Text.Trim();
                ContaRentatix.Descricao = txtNumero.Text.Trim();
                // Tag is set only by the bank picker or by editloadDados, so typing a name alone
                // does not choose a bank.
                ContaRentatix.Banco.Codigo = Utilidades.Conversor.GetNumero(txtEntidade.Tag);
                // Ties the account to the company held in Motor.Empresa.
                ContaRentatix.Empresa.Codigo = ObteTo.Business.Motor.Empresa.Codigo;
                ContaRentatix.Status = chEstado.IsOn == true ? 1 : 0;

                if (ContaRentatix.Inserir() > 0)
                {
                 
                    // Reads Codigo from the object after Inserir, so the links use the code the
                    // saved account holds.
                    GravarForma(ContaRentatix.Codigo);
                    if (Codigo != "0")
                    {
                        MessageBox.Show("Conta editado com sucesso");
                    }
                    else
                    {
                        MessageBox.Show("Conta adicionado com sucesso");
                    }
                }

                // Reached whether Inserir returned a positive value or not. Only an exception,
                // which is caught silently, keeps the window open.
                this.DialogResult = true;
                this.Close();
            }
            catch { }
        }

        /// <summary>
        /// For each payment form with Codigo above 1, gets a link code from
        /// GetCodigoFormaPagamentoConta, loads that link, sets this account, the form and status 1,
        /// then calls Inserir. For example, forms 1, 2 and 3 yield links for 2 and 3 only. An
        /// exception ends the loop, so later forms get no link.
        /// </summary>
        private void GravarForma(int CodConta)
        {
            try
            {
               
                var dtforma = ObteTo.Business.Motor.BuscarTabela_com_Criterio(FormaPagamentoRentatix.Tabela, "Codigo > 1");
                for (int i = 0; i < dtforma.Rows.Count; i++)
                {
                    int cod = EvsaLin.FormaPagamentoContaRentatix.GetCodigoFormaPagamentoConta(CodConta,Utilidades.Conversor.GetNumero(dtforma.Rows[i]["Codigo"]));
                    int CodForma = Utilidades.Conversor.GetNumero(dtforma.Rows[i]["Codigo"]);

                    FormaPagamentoContaRentatix FormaPagamentoContaRentatix = new FormaPagamentoContaRentatix(cod).Get(0);
                    FormaPagamentoContaRentatix.ContaBancaria.Codigo = CodConta;
                    FormaPagamentoContaRentatix.FormaPagamento.Codigo = CodForma;
                    FormaPagamentoContaRentatix.status = 1;
                    FormaPagamentoContaRentatix.Inserir();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Fills txtEntidade from a bank chosen in frmListfill. With no rows in the bank table it
        /// warns and returns before opening the picker.
        /// </summary>
        private void BuscarArtigos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dt = ObteTo.Business.Motor.BuscarTabela(BancoRentatix.Tabela);
                if (dt.Rows.Count == 0)
                {
                    MessageBox.Show("Não tem nenhum Banco disponivél para a adicionar conta", "Sem banco");
                    return;
                }

                // frmListfill is configured through static members, so they must be set before the
                // dialog is constructed. campos is appended to on every click.
                ObteTo.Pages.Dialogo.frmListfill.Titulo = "Bancos";
                ObteTo.Pages.Dialogo.frmListfill.Titulopesquisa = "Procurar em banco";
                ObteTo.Pages.Dialogo.frmListfill.QueryPesquisa = " where Descricao like'%****%'";
                ObteTo.Pages.Dialogo.frmListfill.campos.Add("Descricao");
                var win = new Dialogo.frmListfill(dt);
                if (win.ShowDialog() == true)
                {
                    // Column 1 of the picked row is shown as the bank name, and column 0 is kept
                    // in Tag as the code that btnGuardar reads.
                    txtEntidade.Text = ObteTo.Pages.Dialogo.frmListfill.DadosRows[1].ToString();
                    // Moves the caret to the end of the inserted name.
                    txtEntidade.SelectionStart = txtEntidade.Text.Length;
                    txtEntidade.Tag = ObteTo.Pages.Dialogo.frmListfill.DadosRows[0].ToString();
                }
            }
            catch { }

        }
    }
}
