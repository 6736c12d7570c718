/*
 * Lets the user pick a client, list that client's closed invoices that still have an amount due,
 * and issue a receipt that pays one invoice in full or in part. A client chosen in the list
 * dialog, or a document code passed to the constructor, fills idEntidacadastro, the balance box
 * and the grid. The count spinner, the date-filter checkbox and the date pickers each re-run the
 * invoice query. Paying reads the chosen grid row into the shared fields ordem, valor and
 * IdDocumento and sets static fields on frmPagamentoRecibo before showing it. It then creates the
 * receipt if Recibo has none, records the payment, updates the invoice, closes and prints the
 * receipt, and clears the page.
 */
using EvsaLin;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Interaction logic for ReciboPage.xaml
    /// </summary>
    public partial class ReciboPage : System.Windows.Controls.Page
    {
        #region variaveis
        /// <summary>
        /// Client code as text, set by the client picker or LoadDocumento and interpolated directly
        /// into every invoice query; LimparEReiniciar does not clear it.
        /// </summary>
        string idEntidacadastro;

        /// <summary>
        /// Table of invoice codes handed to the payment dialog; its single Codigo column is only
        /// added in Page_Loaded, so rows can be added only after the page has loaded.
        /// </summary>
        DataTable dtFactura = new DataTable();
        /// <summary>
        /// Last grid row read for payment; it survives between calls, so when nothing is selected
        /// LoadDadosgrid falls back to the previously read row.
        /// </summary>
        DataRowView DadosRows = null;

        /// <summary>
        /// Invoice number(s), amount as text and invoice code filled by LoadDadosgrid and then read
        /// by both receipt generators.
        /// </summary>
        string ordem = null, valor = null, IdDocumento = null;

        decimal valueini = 1;

        /// <summary>
        /// Set in Page_Loaded; the date-picker handlers reload only when it is true, so the dates
        /// set in the constructors do not start a query before the page is loaded.
        /// </summary>
        bool carrega = false;
        DataTable dtDocumentos = new DataTable();
        /// <summary>
        /// Document code given to the second constructor; the parameterless LoadFacturas filters to
        /// this single invoice.
        /// </summary>
        int codigo;
        /// <summary>
        /// Receipt being built; Codigo 0 means no receipt has been created yet, and it is replaced
        /// with a fresh instance after each successful payment.
        /// </summary>
        DocumentoRentatix Recibo = new DocumentoRentatix();
        DocumentoRentatix Documento = new DocumentoRentatix();
        /// <summary>
        /// Resolved once when the page is built; its Codigo is the document type passed to Criar
        /// for every new receipt.
        /// </summary>
        TipoDocumentoRentatix TipoDocumento = TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.RECIBO);

        #endregion
        #region construtores
        /// <summary>
        /// Both pickers start at today and cannot show later dates; they stay disabled until the
        /// date filter is checked.
        /// </summary>
        public ReciboPage()
        {
            InitializeComponent();
            dtinicio.SelectedDateTime = DateTime.Now;
            dtFim.SelectedDateTime = DateTime.Now;
            dtinicio.DisplayDateEnd = DateTime.Now;
            dtFim.DisplayDateEnd = DateTime.Now;
            this.EnableControl(false);
        }


        /// <summary>
        /// Opens the page on a given invoice; codigo must be assigned before LoadDocumento, which
        /// reads it both for the document and for the grid query.
        /// </summary>
        public ReciboPage(int codigo)
        {
            InitializeComponent();
            dtinicio.SelectedDateTime = DateTime.Now;
            dtFim.SelectedDateTime = DateTime.Now;
            dtinicio.DisplayDateEnd = DateTime.Now;
            dtFim.DisplayDateEnd = DateTime.Now;
            this.EnableControl(false);
            this.codigo = codigo;
            LoadDocumento();
        }

        /// <summary>
        /// Loads the document for codigo, shows its client name, code and available balance, then
        /// lists only that invoice. Any failure is swallowed, so the fields keep whatever they held
        /// before.
        /// </summary>
        void LoadDocumento()
        {
            try
            {
                DocumentoRentatix d = new DocumentoRentatix(codigo).Get(2);
                txtEntidade.Text = d.Entidade.Nome.ToString();
                // Puts the caret after the last character of the name.
                txtEntidade.SelectionStart = d.Entidade.Nome.Length;
                idEntidacadastro = d.Entidade.Codigo.ToString();
                double v = DocumentoRentatix.SaldoDisponivel(idEntidacadastro);
                txtSaldo.Text = v.ToString("N2");
                LoadFacturas();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Only the two date pickers are toggled; the checkbox and the spinner stay enabled.
        /// </summary>
        void EnableControl(bool start)
        {
            dtinicio.IsEnabled = start;
            dtFim.IsEnabled = start;
        }
        #endregion

        #region BuscarFactura
        /// <summary>
        /// Before opening the picker it runs the same client query once, so the dialog is opened
        /// only when at least one active client of the current company with code above 3 exists.
        /// The dialog is set up through static members, which must all be assigned before it is
        /// constructed.
        /// </summary>
        private void BuscarArtigos_Click(object sender, RoutedEventArgs e)
        {
            string Query = "SELECT entidades.Codigo,Nome FROM entidades " +
                           $" where status=1 and  entidades.Codigo>3 and entidades.CodEmpresa = {Business.Motor.Empresa.Codigo} ";

            if (!(Business.Motor.Conexao.Select(Query).Rows.Count > 0))
            {
                MessageBox.Show("Não tem nenhum cliente disponivél", "Sem cliente");
            }
            else
            {
                Dialogo.frmListfill.Titulo = "Clientes";
                Dialogo.frmListfill.Titulopesquisa = "Procurar em Clientes";
                Dialogo.frmListfill.Query = Query;
                Dialogo.frmListfill.QueryPesquisa = " and Nome like'%****%'";
                Dialogo.frmListfill.campos = new List<string>()
                        {
                            "Nome",
                        };

                // ShowDialog returns bool?, and null is treated as cancel. On confirm,
                // DadosRows[0] is Codigo and DadosRows[1] is Nome, in the order of the SELECT
                // columns.
                if (new frmListfill(Dialogo.frmListfill.ListaTipo.None).ShowDialog() ?? false)
                {
                    // Restarts the count at one for the new client. If the value actually changes,
                    // txtNum_ValueChanged runs first with the previous client, and the explicit
                    // load at the end of this block replaces that grid.
                    txtNum.Value = 1;
                    txtEntidade.Text = frmListfill.DadosRows[1].ToString();
                    txtEntidade.SelectionStart = txtEntidade.Text.Length;
                    idEntidacadastro = frmListfill.DadosRows[0].ToString();
                    double v = DocumentoRentatix.SaldoDisponivel(idEntidacadastro);
                    txtSaldo.Text = v.ToString("N2");
                    LoadFacturas(Conversor.GetNumero(txtNum.Value));
                }
            }
        }

        #endregion

        #region Facturas


        /// <summary>
        /// Lists the client's invoices in the current module that are closed, of the invoice type,
        /// and have PorPagar above zero. With the date filter checked, rows are limited to the date
        /// range and Numero is ignored; otherwise rows are ordered by Codigo and cut to Numero, so
        /// Numero 3 shows the three invoices with the lowest codes.
        /// </summary>
        public void LoadFacturas(int Numero)
        {
            string sql = "SELECT Documentos.Codigo, Documentos.Numdocumento as ordem, Documentos.data as DataFecho,Documentos.PorPagar as Total FROM documentos ";
            sql += " inner join entidades on documentos.CodEntidade=entidades.Codigo   ";
            sql += $" where documentos.PorPagar>0.00 and CodModulo={Business.Motor.Modulo} and documentos.CodEstado= {EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO)}";
            sql += $" And documentos.CodEntidade ={idEntidacadastro} and documentos.CodTipoDocumento={EvsaLin.TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.FACTURA).Codigo} ";
            // The ?? binds tighter than ?:, so an unchecked or indeterminate box takes the limit
            // branch. The boolean passed to the converter tells the start bound from the end
            // bound.
            sql += chBusca.IsChecked ?? false ? " and documentos.Data between '" + Conversor.GetDataTimeMysqlStartAnd(dtinicio.SelectedDateTime.Value, true) + "' and '" + Conversor.GetDataTimeMysqlStartAnd(dtFim.SelectedDateTime.Value, false) + "'" : " order by documentos.Codigo  limit " + Numero;

            try
            {
                // Recomputes the spinner maximum from the full invoice count before the grid is
                // filled.
                LoadLimitMax();
                DataTable dtfacturas = new DataTable();
                dtfacturas = Business.Motor.Conexao.Select(sql);
                // Only positive totals are summed; for example, rows of 150 and 49.5 show 199.50.
                double Total = Conversor.GetDouble(dtfacturas.Compute("sum(Total)", "Total>0"));
                txtTotal.Text = Total.ToString("N2");
                gradeDocumentos.ItemsSource = dtfacturas.DefaultView;
                // An empty result leaves the existing columns unchanged.
                if (gradeDocumentos.Items.Count == 0)
                {
                }
                else
                {
                    // Columns are cleared and rebuilt on each load so they do not pile up. Codigo
                    // gets no column but remains in each row view, where LoadDadosgrid reads it.
                    gradeDocumentos.Columns.Clear();
                    DataGridTextColumn textColumOrdem = new DataGridTextColumn
                    {
                        Binding = new Binding("ordem"),
                        Header = "ordem",
                        Width = new DataGridLength(1, DataGridLengthUnitType.Star)

                    };
                    DataGridTextColumn textColumData = new DataGridTextColumn
                    {
                        Binding = new Binding("DataFecho"),
                        Header = "DataFecho",
                        Width = new DataGridLength(1, DataGridLengthUnitType.Star)

                    };
                    DataGridTextColumn textColumTotal = new DataGridTextColumn
                    {
                        Binding = new Binding("Total") { StringFormat = "N2" },
                        Header = "Total",
                        Width = new DataGridLength(1, DataGridLengthUnitType.Star)

                    };

                    gradeDocumentos.Columns.Add(textColumOrdem);
                    gradeDocumentos.Columns.Add(textColumData);
                    gradeDocumentos.Columns.Add(textColumTotal);



                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("erro \n" + ex, "ReceberPagamentos");
            }

        }

        /// <summary>
        /// Same query as the overload above, narrowed to the single invoice whose code is codigo;
        /// it ignores the date filter and does not touch the spinner maximum.
        /// </summary>
        public void LoadFacturas()
        {
            string sql = "SELECT Documentos.Codigo, Documentos.Numdocumento as ordem, Documentos.data as DataFecho,Documentos.PorPagar as Total FROM documentos ";
            sql += " inner join entidades on documentos.CodEntidade=entidades.Codigo   ";
            sql += $" where documentos.PorPagar>0.00 and CodModulo={Business.Motor.Modulo} and documentos.CodEstado= {EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO)}";
            sql += $" And documentos.CodEntidade ={idEntidacadastro} and documentos.CodTipoDocumento={EvsaLin.TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.FACTURA).Codigo} and Documentos.Codigo = {codigo} ";
            try
            {
                DataTable dtfacturas = new DataTable();
                dtfacturas = Business.Motor.Conexao.Select(sql);
                double Total = Conversor.GetDouble(dtfacturas.Compute("sum(Total)", "Total>0"));
                txtTotal.Text = Total.ToString("N2");
                gradeDocumentos.ItemsSource = dtfacturas.DefaultView;
                if (gradeDocumentos.Items.Count == 0)
                {
                }
                else
                {
                    gradeDocumentos.Columns.Clear();
                    DataGridTextColumn textColumOrdem = new DataGridTextColumn
                    {
                        Binding = new Binding("ordem"),
                        Header = "ordem",
                        Width = new DataGridLength(1, DataGridLengthUnitType.Star)

                    };
                    DataGridTextColumn textColumData = new DataGridTextColumn
                    {
                        Binding = new Binding("DataFecho"),
                        Header = "DataFecho",
                        Width = new DataGridLength(1, DataGridLengthUnitType.Star)

                    };
                    DataGridTextColumn textColumTotal = new DataGridTextColumn
                    {
                        Binding = new Binding("Total") { StringFormat = "N2" },
                        Header = "Total",
                        Width = new DataGridLength(1, DataGridLengthUnitType.Star)

                    };

                    gradeDocumentos.Columns.Add(textColumOrdem);
                    gradeDocumentos.Columns.Add(textColumData);
                    gradeDocumentos.Columns.Add(textColumTotal);



                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("erro \n" + ex, "ReceberPagamentos");
            }

        }

        /// <summary>
        /// Counts every matching invoice, with no date filter, and makes that count the spinner
        /// maximum, never below one: four invoices give 4, none gives 1.
        /// </summary>
        public void LoadLimitMax()
        {
            string sql = "SELECT Documentos.Codigo FROM documentos ";
            sql += " inner join entidades on documentos.CodEntidade=entidades.codigo ";
            sql += $" where documentos.PorPagar>0.00 and CodModulo={Business.Motor.Modulo} and documentos.CodEstado= {EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO)}";
            sql += $" And documentos.CodEntidade ={idEntidacadastro} and documentos.CodTipoDocumento={EvsaLin.TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.FACTURA).Codigo}";
            sql += " order by documentos.Codigo  ";

            try
            {
                DataTable dtfacturas = new DataTable();
                dtfacturas = Business.Motor.Conexao.Select(sql);
                if (dtfacturas.Rows.Count != 0)
                {
                    if (dtfacturas.Rows.Count == 1)
                    {
                        txtNum.Maximum = Conversor.GetNumero(1);
                    }
                    else
                    {
                        txtNum.Maximum = Conversor.GetNumero(dtfacturas.Rows.Count);
                    }
                }
                else
                {
                    txtNum.Maximum = Conversor.GetNumero(1);
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show("erro \n" + ex, "ReceberPagamentos");
            }

        }

        #endregion

        #region funcoes
        /// <summary>
        /// With no client, or with a client but an empty grid, the count is forced back to one;
        /// assigning Value raises this handler again, which then finds one and stops. A reload
        /// happens only when a client is chosen and the grid already has rows, and any exception
        /// also resets the count to one.
        /// </summary>
        private void txtNum_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(txtEntidade.Text) && txtNum.Value != 1) txtNum.Value = 1;
                if (gradeDocumentos.Items.Count == 0 && !string.IsNullOrWhiteSpace(txtEntidade.Text) && txtNum.Value != 1) txtNum.Value = 1;
                if (gradeDocumentos.Items.Count > 0 && !string.IsNullOrWhiteSpace(txtEntidade.Text))
                {
                    LoadFacturas(Conversor.GetNumero(txtNum.Value));
                }
            }
            catch
            {
                txtNum.Value = 1;
            }
        }

        private void chBusca_Checked(object sender, RoutedEventArgs e)
        {
            ChBusca_Changed();
        }

        private void chBusca_Unchecked(object sender, RoutedEventArgs e)
        {
            ChBusca_Changed();
        }
        /// <summary>
        /// Without a client the checkbox is forced off; the uncheck raises this method again, which
        /// returns at once because the name is still empty. With a client, the pickers follow the
        /// checkbox and the list is reloaded.
        /// </summary>
        void ChBusca_Changed()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(txtEntidade.Text))
                {
                    if (chBusca.IsChecked != false) chBusca.IsChecked = false;
                    return;
                }
                else
                {
                    EnableControl(chBusca.IsChecked ?? false);
                }
                LoadFacturas(Conversor.GetNumero(txtNum.Value));
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loaded can fire more than once for a page; adding the same column name again throws, the
        /// catch swallows it, and carrega is already true from the first time.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                dtFactura.Columns.Add("Codigo");

                carrega = true;
            }
            catch (Exception)
            {
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }



        #endregion

        #region pagamento

        /// <summary>
        /// Requires a selected row; otherwise the user is told to pick a document and nothing is
        /// paid.
        /// </summary>
        private void btnTotal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button bt = (Button)sender;
                if (gradeDocumentos.Items.Count < 1 || gradeDocumentos.SelectedIndex == -1)
                {
                    MessageBox.Show("Deve selecionar um documento!");
                    return;
                }
                else
                    this.TotalPagamanto();

            }
            catch (Exception)
            {

            }
        }



        /// <summary>
        /// Same selection check as the full-payment button, leading to the partial payment flow.
        /// </summary>
        private void btnParcelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button bt = (Button)sender;
                if (gradeDocumentos.Items.Count < 1 || gradeDocumentos.SelectedIndex == -1)
                {
                    MessageBox.Show("Deve selecionar um documento!");
                    return;
                }
                else
                    this.ParcelarPagamento();

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// When the grid has more than two rows and its first row is selected, the user is asked to
        /// pick the invoice to settle; with one or two rows, the first row is accepted.
        /// </summary>
        private void ParcelarPagamento()
        {
            try
            {
                if (gradeDocumentos.Items.Count > 2 && gradeDocumentos.SelectedIndex == 0)
                {
                    MessageBox.Show("Deve selecionar o documento a ser liquidado.", "Pagamento parcelar");
                    return;
                }
                this.GerarReciboParcelar();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Partial payment: the dialog is given the invoice amount, and the amount the user enters
        /// comes back in its static valorRecebido. The payment is recorded with the full amount and
        /// that received amount, and the invoice's PorPagar drops only by what was received. For
        /// example, 500 due and 200 received leaves 300, so the invoice still appears in the next
        /// list.
        /// </summary>
        private void GerarReciboParcelar()
        {
            try
            {
                LoadDadosgrid();
                string Descritivo = "Comprovativo de pagamento parcelar referente a seguinte factura: ";
                // ordem is appended as read by LoadDadosgrid, so the text holds the invoice number
                // of the chosen row.
                Descritivo += ordem;

                #region Valida Total
                double Total = Conversor.GetDouble(valor);

                #endregion
                frmPagamentoRecibo.Ordemfactura = ordem;
                frmPagamentoRecibo.PagamentoTotal = true;
                frmPagamentoRecibo.pagamentoParcial = false;
                frmPagamentoRecibo.CodFormaPagamento = 0;
                frmPagamentoRecibo.CodFormaConta = 0;
                // Reset before the dialog is shown, so the value read after it closes is the
                // amount entered in this dialog.
                frmPagamentoRecibo.valorRecebido = 0d;
                frmPagamentoRecibo.IdDocumento = IdDocumento;
                frmPagamentoRecibo.CodEntidade = idEntidacadastro;
                frmPagamentoRecibo.DtFacturaPorGerar = dtFactura;
                frmPagamentoRecibo.Descritivo = Descritivo.ToUpper();
                // Only an explicit false result stops here; a confirmed dialog continues to the
                // receipt steps.
                if (new frmPagamentoRecibo(Total, TipoPagamento.Parcelar).ShowDialog() == false) return;

                DocumentoRentatix documento = new DocumentoRentatix(IdDocumento).Get(1);
                // A receipt is created only when none is pending; the client name is stored in
                // Business.Motor.Carrega before Criar is called.
                if (Recibo.Codigo == 0)
                {
                    Business.Motor.Carrega.NomeCliente = documento.Nome;
                    Recibo = DocumentoRentatix.Criar(TipoDocumento.Codigo, documento.Entidade.Codigo);
                }

                // Stops when Criar did not return a receipt with a code.
                if (Recibo.Codigo == 0) return;


                if (Recibo.EfectuarPagamento(frmPagamentoRecibo.CodFormaPagamento,
                                              frmPagamentoRecibo.Descritivo,
                                              Total,
                                              frmPagamentoRecibo.valorRecebido,
                                              frmPagamentoRecibo.CodFormaConta,
                                              0,
                                              Business.Motor.Moeda,
                                              true))
                {
                    // Links the invoice to the receipt.
                    double dc = DocumentoRentatix.GravarDocumentoRecibo(documento.Codigo, Recibo.Codigo);
                    //atualizar os campos da tabela pagamentos na base para na descricao ficar no proprio pagamento e nao apenas no documento
                    DataTable dtpagamentos = PagamentoRentatix.GetByDocumento(Recibo.Codigo);
                    // Rewrites the description of every payment stored on the receipt so each one
                    // names its payment method and the invoice type and number.
                    for (int i = 0; i < dtpagamentos.Rows.Count; i++)
                    {
                        PagamentoRentatix pg = new PagamentoRentatix(dtpagamentos.Rows[i][PagamentoRentatix.Campos.Codigo]).Get(1);
                        pg.Descricao = "Pagamento " +pg.FormaPagamento.Descricao +" referente ao documento " + documento.TipoDocumento.Descricao + " - " + documento.NumDocumento;
                        pg.Actualizar();

                    }


                    // Lowers the invoice balance by the amount actually received, not by the
                    // invoice total.
                    documento.PorPagar = documento.PorPagar - frmPagamentoRecibo.valorRecebido;
                    documento.Actualizar();

                    // Closes the receipt with the received amount and the invoice's address.
                    DocumentoRentatix.FecharDocumento(Recibo.Codigo, frmPagamentoRecibo.valorRecebido,documento.Morada);
                    MessageBox.Show("Recebo da Factura Nº " + ordem + " foi emitido com Sucesso!");
                    showRelatorio(Recibo.Codigo.ToString());
                    LoadFacturas(Conversor.GetNumero(txtNum.Value));
                    // A fresh instance makes the next payment create a new receipt.
                    // LimparEReiniciar then clears the client, grid and totals, so the next
                    // receipt starts with choosing a client.
                    Recibo = new DocumentoRentatix();

                    LimparEReiniciar();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("erro \n" + ex, "ReceberPagamentos");
            }
        }

        /// <summary>
        /// Resets the shared payment fields and the visible client data and disables the date
        /// pickers; idEntidacadastro and the checkbox keep their values. The name is cleared before
        /// the count is set to one, so txtNum_ValueChanged sees no client and does not reload.
        /// </summary>
        private void LimparEReiniciar()
        {

            try
            {

                dtFactura.Rows.Clear();
                ordem = string.Empty;
                valor = "0";
                IdDocumento = string.Empty;
                DadosRows = null;
                txtEntidade.Text = string.Empty;
                txtSaldo.Text = string.Empty;
                txtTotal.Text = "0";
                txtNum.Value = 1;
                this.gradeDocumentos.ItemsSource = null;
                this.EnableControl(false);
                Recibo = new DocumentoRentatix();
            }

            catch (Exception ex)
            {
                MessageBox.Show("Erro ao limpar e reiniciar: " + ex.Message, "Erro", MessageBoxButton.OK, MessageBoxImage.Hand); // Message of Error.
            }
        }

        private void TotalPagamanto()
        {
            try
            {
                // Does nothing when the grid is empty.
                if (gradeDocumentos.Items.Count < 1)
                {
                    return;
                }



                #region Settings

                this.GerarRecibo();
                #endregion
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the shared fields and dtFactura and then fills them from the grid. In the default
        /// mode it takes the selected row, or the last row read when nothing is selected, and adds
        /// one code to dtFactura. With total true it joins all rows: codes 12 and 15 with totals
        /// 100 and 50 give ordem "12, 15.", valor "150", IdDocumento from the last row, and two
        /// rows in dtFactura.
        /// </summary>
        private void LoadDadosgrid(bool total = false)
        {
            dtFactura.Rows.Clear();
            ordem = null;
            valor = "0";
            IdDocumento = null;
            try
            {
                if (total == false)// aqui vai buscar os dados da linha selecionad
                {
                    if (gradeDocumentos.SelectedItem is DataRowView row)
                    {
                        this.DadosRows = row;
                    }

                    if (this.DadosRows != null)
                    {
                        ordem = this.DadosRows["ordem"].ToString();
                        valor = this.DadosRows["Total"].ToString();
                        IdDocumento = this.DadosRows["Codigo"].ToString();
                    }
                }
                else // se escolher o botao total;
                {
                    foreach (object item in gradeDocumentos.Items)
                    {

                        if (item is DataRowView linha)
                        {
                            ordem = ordem + linha["ordem"].ToString() + ", ";
                            double totalLinha = Conversor.GetDouble(linha["Total"].ToString());
                            double valueMoney = Conversor.GetDouble(valor);
                            valor = (valueMoney + totalLinha).ToString();
                            IdDocumento = linha["Codigo"].ToString();
                            dtFactura.Rows.Add(IdDocumento);
                        }
                    }
                    // Replaces the trailing ", " with a full stop; text shorter than two
                    // characters is left as is.
                    if (!(string.IsNullOrEmpty(ordem) || ordem.Length < 2))
                    {
                        ordem = ordem.Substring(0, ordem.Length - 2) + ".";
                    }


                }

            }
            catch (Exception)// aqui vai bsucar a linha seguinte, caso a pessoa clique em pagar sem selecionar a linha
            {
                if (gradeDocumentos.Items.Count > 0)
                {
                    if (gradeDocumentos.Items[0] is DataRowView DData)
                    {
                        this.DadosRows = DData;
                        ordem = this.DadosRows["ordem"].ToString();
                        valor = this.DadosRows["Total"].ToString();

                        IdDocumento = this.DadosRows["Codigo"].ToString();
                    }
                }
            }

            // In single-row mode exactly one code is added here, even when no row was found and
            // IdDocumento is still null.
            if (total==false)
            {
                dtFactura.Rows.Add( IdDocumento);
            }
        }

        /// <summary>
        /// Full payment: the same setup as the partial flow, but the amount received passed to the
        /// payment, subtracted from PorPagar and used to close the receipt is the full Total. For
        /// example, an invoice with 250 due drops to 0, so the PorPagar &gt; 0 filter drops it from
        /// the next list. valorRecebido is not reset or read in this path.
        /// </summary>
        private void GerarRecibo()
        {
            try
            {
                LoadDadosgrid();
                string Descritivo = "Comprovativo de pagamento parcelar referente a seguinte factura: ";
                Descritivo += ordem;

                #region Valida Total
                double Total = Conversor.GetDouble(valor);

                #endregion
                frmPagamentoRecibo.Ordemfactura = ordem;
                frmPagamentoRecibo.PagamentoTotal = true;
                frmPagamentoRecibo.pagamentoParcial = false;
                frmPagamentoRecibo.CodFormaPagamento = 0;
                frmPagamentoRecibo.CodFormaConta = 0;
                frmPagamentoRecibo.IdDocumento = IdDocumento;
                frmPagamentoRecibo.CodEntidade = idEntidacadastro;
                frmPagamentoRecibo.DtFacturaPorGerar = dtFactura;
                frmPagamentoRecibo.Descritivo= Descritivo.ToUpper();
                if (new frmPagamentoRecibo(Total, TipoPagamento.Total).ShowDialog() == false) return;

                DocumentoRentatix documento = new DocumentoRentatix(IdDocumento).Get(1);
                if (Recibo.Codigo == 0)
                {
                    Business.Motor.Carrega.NomeCliente = documento.Nome;
                    Recibo = DocumentoRentatix.Criar(TipoDocumento.Codigo, documento.Entidade.Codigo);
                }

                if (Recibo.Codigo == 0) return;


                if (Recibo.EfectuarPagamento(frmPagamentoRecibo.CodFormaPagamento,
                                              frmPagamentoRecibo.Descritivo,
                                              Total,
                                              Total,
                                              frmPagamentoRecibo.CodFormaConta,
                                              0,
                                              Business.Motor.Moeda,
                                              false))
                {

                    // Links the invoice to the receipt.
                    double dc = DocumentoRentatix.GravarDocumentoRecibo(documento.Codigo, Recibo.Codigo);
                    //atualizar os campos da tabela pagamentos na base para na descricao ficar no proprio pagamento e nao apenas no documento
                    DataTable dtpagamentos = PagamentoRentatix.GetByDocumento(Recibo.Codigo);
                    // Gives each payment on the receipt a description naming its payment method
                    // and the invoice type and number.
                    for (int i = 0; i < dtpagamentos.Rows.Count; i++)
                    {
                        PagamentoRentatix pg = new PagamentoRentatix(dtpagamentos.Rows[i][PagamentoRentatix.Campos.Codigo]).Get(1);
                        pg.Descricao = "Pagamento " +pg.FormaPagamento.Descricao +" referente ao documento " + documento.TipoDocumento.Descricao + " - " + documento.NumDocumento;
                        pg.Actualizar();
                     
                    }
                    documento.PorPagar = documento.PorPagar - Total;
                    documento.Actualizar();
                    DocumentoRentatix.FecharDocumento(Recibo.Codigo, Total,documento.Morada);


                    MessageBox.Show("A Factura Nº " + ordem + " foi paga com Sucesso!");
                    showRelatorio(Recibo.Codigo.ToString());
                    LoadFacturas(Conversor.GetNumero(txtNum.Value));
                    Recibo = new DocumentoRentatix();

                    LimparEReiniciar();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("erro \n" + ex, "ReceberPagamentos");
            }
        }



        /// <summary>
        /// The print settings dialog comes first; cancelling it skips the preview, and the static
        /// DataPrint2 it sets is read only after it closes.
        /// </summary>
        void showRelatorio(string IdDocumento)
        {
            frmPrintsetting frmP = new frmPrintsetting(DocumentoIdPrint.Recibo, "RECIBO");

            if (frmP.ShowDialog() == false) return;
            frmRelatorioView frm = new frmRelatorioView(DocumentoIdPrint.Recibo, IdDocumento, frmPrintsetting.DataPrint2);
            frm.ShowDialog();
        }

        /// <summary>
        /// Returns the singular phrase only when the count is one and the date filter is explicitly
        /// unchecked; an indeterminate checkbox yields the plural phrase.
        /// </summary>
        private string ModoResponsivo()
        {
            string numero = null;
            
            if (int.Parse(txtNum.Value.ToString()) == 1 && chBusca.IsChecked == false)
            {
                numero = " está factura";
            }
            else
            {
                numero = " estas facturas";
            }


            return numero;

        }
        #endregion

        /// <summary>
        /// Reloads on start-date changes only after Page_Loaded has set carrega.
        /// </summary>
        private void dtinicio_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            if (carrega)
                LoadFacturas(Conversor.GetNumero(txtNum.Value));
        }

        /// <summary>
        /// Same guard as the start date, for the end date.
        /// </summary>
        private void dtFim_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            if (carrega)
                LoadFacturas(Conversor.GetNumero(txtNum.Value));
        }
    }
}
