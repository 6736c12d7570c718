/*
 * Records purchase entries of stock against a supplier in an open purchase document, and on saving
 * applies them to stock, closes the document and prints it. The user picks products through a list
 * dialog or by barcode; the chosen stock codes are queued in produtos, and cont walks that queue
 * from its last index down. Each add validates the fields and inserts an entry line. The first
 * line creates the document, and the grid and totals are then reloaded from the database.
 * Documento, Entidade and TotalGeral are shared by every handler. Page_Loaded resumes any purchase
 * document still open.
 */
using Comunicacao;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using ObteTo;

namespace ObteTo.Pages.GestaaStock
{
    /// <summary>
    /// Interação lógica para EntradaPage.xaml
    /// </summary>
    public partial class EntradaPage : Page
    {
        DataRowView DadosRows;

        /// <summary>
        /// Stock codes, as strings, chosen for entry. cont is the index of the one currently shown
        /// in the fields, and -1 means none is pending.
        /// </summary>
        List<string> produtos = new List<string>();
        int cont = -1;
        /// <summary>
        /// Code of the current document as text, passed to the report when printing. It is "0"
        /// until a document is created or loaded.
        /// </summary>
        string iddocumento = "0";
        string CodEntidade = "0";
        bool compra = false;
        double total = 0;
        DataTable dtDocumento = new DataTable();
        /// <summary>
        /// Supplier of the document. Only its Codigo is set on this page, and 0 means no supplier
        /// has been chosen yet.
        /// </summary>
        EntidadeRentatix Entidade = new EntidadeRentatix();
        /// <summary>
        /// Open purchase document. Codigo 0 means it has not been created yet. It is replaced by an
        /// empty instance after a save or a cancel.
        /// </summary>
        DocumentoRentatix Documento = new DocumentoRentatix();
        /// <summary>
        /// Resolved once, when the page is built, from the description held in the purchase
        /// constant.
        /// </summary>
        TipoDocumentoRentatix TipoDocumento = TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.COMPRA);
        /// <summary>
        /// Sum of the Total column of the document's entry lines, recomputed by CarregaCompras.
        /// Gravar stores it as the amount due and as the closing total.
        /// </summary>
        double TotalGeral = 0;
        bool Carragar = false;
        System.Globalization.CultureInfo cultura = new System.Globalization.CultureInfo("pt-PT");
        /// <summary>
        /// When true, the barcode handler skips its lookup.
        /// </summary>
        bool adding = false;
        /// <summary>
        /// Entry codes whose quantities were already added to stock by Gravar. It is cleared only
        /// at the end of a successful save, so a retry after a failure skips lines already applied.
        /// </summary>
        List<int> stockAumentado = new List<int>();

        public EntradaPage()
        {
            InitializeComponent();

            // Loads the cache for the current company before any lookup on the page runs.
            ObteTo.Business.Motor.CacheSistemadesempenh.LoadCache(ObteTo.Business.Motor.Empresa.Codigo);

            cultura = new System.Globalization.CultureInfo("pt-PT");
            // The culture is cloned, then given the Kz currency symbol and dd/MM/yyyy short dates.
            cultura = (System.Globalization.CultureInfo)cultura.Clone();
            cultura.NumberFormat.CurrencySymbol = "Kz";
            cultura.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
        }

        /// <summary>
        /// Parses the text through Conversor.GetDouble and writes it back in N2 format: two
        /// decimals with the current culture's group separators. If anything throws, the text stays
        /// as typed.
        /// </summary>
        private void TxtValor_LostFocus(object sender, RoutedEventArgs e)

        {
            try
            {
                TextBox txt = (TextBox)sender;
                txt.Text = Conversor.GetDouble(txt.Text).ToString("N2");
            }
            catch { }
        }

        /// <summary>
        /// Applies the same N2 normalisation when the box gains focus.
        /// </summary>
        private void TxtValor_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox txt = (TextBox)sender;
                txt.Text = Conversor.GetDouble(txt.Text).ToString("N2");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills the unit combo with the units configured for the product. The displayed text is
        /// the unit description and the value is the produtounidade code. The first unit is
        /// selected so that code reading SelectedValue right after gets a value. On any failure the
        /// combo is left as it was.
        /// </summary>
        private void LoadDados(int Codigo)
        {
            try
            {
                object result;
                string strQuery;

                strQuery = string.Format(@"select produtounidade.Codigo,
                                unidades.Descricao from produtounidade 
                                join produtos on produtos.Codigo = produtounidade.Codproduto
                                join Unidades on Unidades.Codigo = produtounidade.CodUnidade
                                where produtos.Codigo ={0};", Codigo);
                result = Motor.Conexao.Select(strQuery);
                DataTable dtUnidade = (DataTable)result;

                cmbUnidade.ItemsSource = dtUnidade.DefaultView;
                cmbUnidade.DisplayMemberPath = "Descricao";
                cmbUnidade.SelectedValuePath = "Codigo";
                cmbUnidade.SelectedIndex = 0;


            }
            catch
            {

            }
        }

        /// <summary>
        /// Checks run in this order: cost not zero, supplier identified, a product pending,
        /// quantity not zero, a unit selected, then cost against sale price. Any check that fails
        /// stops the add.
        /// </summary>
        private void AdicionarProduto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Conversor.GetDouble(txtCusto.Text) == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Deve colocar o valor do custo na compra ao fornecedor");
                    return;
                }
                // Comparing with the code of the entity named "FORNECEDOR NAO IDENTIFICADO"
                // detects the placeholder supplier. The supplier dialog opens once, and the add is
                // refused if the placeholder is still selected.
                if (Entidade.Codigo == ObteTo.Business.Motor.GetCodigoPeloNome(EntidadeRentatix.Tabela, "FORNECEDOR NAO IDENTIFICADO"))
                {
                    ChamarFornecedor();
                    if (Entidade.Codigo == ObteTo.Business.Motor.GetCodigoPeloNome(EntidadeRentatix.Tabela, "FORNECEDOR NAO IDENTIFICADO"))
                    {
                        System.Windows.Forms.MessageBox.Show("Deve selecionar um fornecedor identificado");
                        return;
                    }
                }

                if (!(produtos.Count > 0))
                {
                    System.Windows.Forms.MessageBox.Show("Deve selecionar um produto");
                    return;
                }
                if (Conversor.GetDouble(txtQuantidade.Text) == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Digite uma quantidade");
                    return;
                }

                if (cmbUnidade.SelectedValue == null)
                {
                    System.Windows.Forms.MessageBox.Show("Deve selecionar uma unidade");
                    return;
                }
                // A cost above the sale price and a cost equal to it each ask for confirmation. A
                // lower cost passes without a prompt.
                if (Conversor.GetDouble(txtCusto.Text) > Conversor.GetDouble(txtPrecoVenda.Text))
                {
                    if (System.Windows.Forms.MessageBox.Show("O Custo é superior ao Preco de venda. Deseja Continuar?", "Salvar", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }
                }
                if (Conversor.GetDouble(txtCusto.Text) == Conversor.GetDouble(txtPrecoVenda.Text))
                {
                    if (System.Windows.Forms.MessageBox.Show("O Custo é igual ao Preco de venda. Deseja Continuar?", "Salvar", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }
                }
                // The product used is the queued stock code at cont, not anything typed in the
                // fields.
                StockRentatix stock = new StockRentatix(produtos[cont]).Get(1);
                ProdutoUnidadeRentatix prodUnid = new ProdutoUnidadeRentatix(cmbUnidade.SelectedValue).Get(1);
                // CodEntrada 0 makes a new entry line. The typed cost is passed both as Custo and
                // as PrecoCompra.
                InserirProdutos(stock.Codigo, stock.Produto.Descricao,
                    Conversor.GetDouble(txtCusto.Text),
                    Conversor.GetDouble(txtQuantidade.Text), 0,
                    prodUnid.Codigo, Conversor.GetDouble(txtCusto.Text));

                // Moves on to the next queued product, or clears the fields when none is left.
                CarregarLista();
            }
            catch { }
        }

        /// <summary>
        /// Decrements cont and, while it stays at 0 or above, loads that product by calling
        /// BuscarArtigos_Click with a null sender, which skips the list dialog. For example, with
        /// three products queued, cont goes 2, 1, 0 as they are added, then -1 clears the fields.
        /// </summary>
        void CarregarLista()
        {
            try
            {
                if (cont >= 0)
                {
                    cont--;
                    if (cont >= 0) BuscarArtigos_Click(null, new RoutedEventArgs());
                    if (cont < 0)
                    {
                        Limpar(false);
                    }
                }
                else
                {
                    Limpar(false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Empties the pending queue and resets the entry fields; cont is not changed here. The
        /// parameter total, not the field of the same name, decides whether the grand total and the
        /// article count are also reset.
        /// </summary>
        void Limpar(bool total)
        {
            try
            {
                produtos = new List<string>();
                // The barcode handler is detached while the box is cleared, so clearing does not
                // start a lookup.
                txtCodigoBarras.TextChanged -= txtCodigoBarras_TextChanged;
                txtCodigoBarras.Text = "";
                txtCodigoBarras.TextChanged += txtCodigoBarras_TextChanged;
                txtDescricao.Text = "";
                txtDescricao.Tag = "";
                txtCusto.Text = (0).ToString("N2");
                txtPreco.Text = (0).ToString("N2");
                txtPrecoVenda.Text = (0).ToString("N2");
                txtMargemLucroKz.Text = (0).ToString("N2");
                txtMargemLucroPercent.Text = (0).ToString("N2");
                if (total)
                {
                    TotalGeral = 0;
                    txtTotalGeral.Text = TotalGeral.ToString("N2") + " " + ObteTo.Business.Motor.Moeda;
                    txtTotalArtigos.Text = 0.ToString("N2");
                }
            }
            catch { }
        }

        /// <summary>
        /// The margin is sale price minus cost, and the percentage is taken over the sale price.
        /// For example, cost 80 and sale price 100 show 20.00 and 20.00. With double arithmetic, a
        /// sale price of 0 gives an infinite or NaN percentage instead of an exception.
        /// </summary>
        void CalcularPrecoMargem()
        {
            try
            {
                double per = 0;
                double custo = Conversor.GetDouble(txtCusto.Text);
                double precoVenda = Conversor.GetDouble(txtPrecoVenda.Text);
                double lucro = (precoVenda - custo);
                txtMargemLucroKz.Text = lucro.ToString("N2");

                txtMargemLucroPercent.Text = (lucro * 100 / precoVenda).ToString("N2");

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts one entry line into the current document and reloads the grid. Any exception is
        /// swallowed, so a failed insert shows only as a line missing from the grid.
        /// </summary>
        void InserirProdutos(int CodStock, string Descricao, double Custo, double Qtdade, int CodEntrada, int CodProdutoUnidade, double PrecoCompra)
        {
            try
            {
                // With no supplier, the placeholder supplier's code is set first and the supplier
                // dialog is offered. The insert stops if the code is still 0.
                if (Entidade.Codigo == 0)
                {
                    Entidade.Codigo = ObteTo.Business.Motor.BuscarCodigoPeloNome(EntidadeRentatix.Tabela, "FORNECEDOR NAO IDENTIFICADO");
                    ChamarFornecedor();
                }
                if (Entidade.Codigo == 0) return;

                // The lot dialog runs before the line is inserted. The lot record written after
                // insertion reads its description, days and dates from Motor.StockEntrada.
                if (new ProdutoUnidadeRentatix(CodProdutoUnidade).Get(2).Produto.Lote != 0)
                {
                    frmLoteproduto frm = new frmLoteproduto();
                    frm.ShowDialog();
                }
                // The document is created only by the first line. The supplier's name is placed in
                // Motor.Carrega before Criar is called.
                if (Documento.Codigo == 0)
                {
                    ObteTo.Business.Motor.Carrega.NomeCliente = Entidade.Nome;
                    Documento = DocumentoRentatix.Criar(TipoDocumento.Codigo, Entidade.Codigo);
                }
                // If creating the document left Codigo at 0, nothing is inserted.
                if (Documento.Codigo == 0) return;

                iddocumento = Conversor.GetString(Documento.Codigo);

                ProdutoUnidadeRentatix prodUnid = new ProdutoUnidadeRentatix(CodProdutoUnidade).Get(1);

                StockEntradaRentatix EntradaItens = new StockEntradaRentatix();

                EntradaItens.Codigo = CodEntrada;
                EntradaItens.Documento.Codigo = Documento.Codigo;
                EntradaItens.ProdutoUnidade.Codigo = CodProdutoUnidade;
                EntradaItens.Stock.Codigo = CodStock;
                EntradaItens.Custo = Custo;
                EntradaItens.Taxa = 0;
                EntradaItens.PrecoCompra = PrecoCompra;
                EntradaItens.Qtdade = Qtdade;
                EntradaItens.Descricao = Descricao;
                // Line total is cost times quantity, for example 2.50 × 4 = 10.00. CarregaCompras
                // sums these totals into TotalGeral.
                EntradaItens.Total = (Custo * Qtdade);
                EntradaItens.Abreviatura = prodUnid.Unidade.Unidade;
                EntradaItens.QtdadeUnidade = prodUnid.Qtdade;
                // Stores the quantity as converted by Motor.AdicionarQuantidadeUnidade for this
                // unit. Gravar uses the same conversion when it raises stock.
                EntradaItens.Actual = ObteTo.Business.Motor.AdicionarQuantidadeUnidade(prodUnid.Codigo, Qtdade);
                EntradaItens.Revendedor = 0;
                EntradaItens.CodFornecedor = Entidade.Codigo;
                // The lot record is written only when Inserir reports success. It links to
                // EntradaItens.Codigo as that value stands after Inserir.
                if (EntradaItens.Inserir())
                {
                    if (prodUnid.Produto.Lote > 0)
                    {
                        EvsaLin.StockEntradaLoteRentatix lote = new EvsaLin.StockEntradaLoteRentatix();
                        lote.Descricao = ObteTo.Business.Motor.StockEntrada.Lote;
                        lote.Entrada.Codigo = EntradaItens.Codigo;
                        lote.Dias = ObteTo.Business.Motor.StockEntrada.DiasLote;
                        lote.DataExpiracao = ObteTo.Business.Motor.StockEntrada.DataExpiracao;
                        lote.DataFabrico = ObteTo.Business.Motor.StockEntrada.DataFabrico;
                        lote.Inserir();
                    }
                }

                CarregaCompras();
            }
            catch (Exception)
            {
            }
        }

        private void Gravar_Click(object sender, RoutedEventArgs e)
        {
            Gravar();
        }

        /// <summary>
        /// Requires an open shift, an identified supplier and at least one line. It then writes the
        /// amount due, updates unit costs and stock per line, closes the document, relabels its
        /// payments, prints and resets the page. Any exception is shown in a message box, and the
        /// page state is then left as it was at the point of failure.
        /// </summary>
        private void Gravar()
        {
            try
            {
                // With no open shift, one is opened through AberturaCaixa when Verificar allows
                // it. Saving stops if no shift code results.
                if (ObteTo.Business.Motor.CodigoTurnoAberto == 0)
                {
                    if (TurnoVendedorRentatix.Verificar(true))
                    {
                        TurnoVendedorRentatix turno = TurnoVendedorRentatix.AberturaCaixa(0);
                        if (turno.Codigo > 0)
                        {
                            ObteTo.Business.Motor.CodigoTurnoAberto = turno.Codigo;
                        }
                    }
                }
                if (ObteTo.Business.Motor.CodigoTurnoAberto == 0) return;
                if (Entidade.Codigo == ObteTo.Business.Motor.GetCodigoPeloNome(EntidadeRentatix.Tabela, "FORNECEDOR NAO IDENTIFICADO"))
                {
                    ChamarFornecedor();
                    if (Entidade.Codigo == ObteTo.Business.Motor.GetCodigoPeloNome(EntidadeRentatix.Tabela, "FORNECEDOR NAO IDENTIFICADO"))
                    {
                        System.Windows.Forms.MessageBox.Show("Deve selecionar um fornecedor identificado");
                        return;
                    }
                }

                if (GradeProdutos.Items.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Não existe produto a dar entrada", "Entrada", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }

                // The document is reloaded before PorPagar is set, so Actualizar writes over the
                // stored record rather than the in-memory Documento.
                DocumentoRentatix documentoAberto = new DocumentoRentatix(Documento.Codigo).Get(0);
                documentoAberto.PorPagar = TotalGeral;
                documentoAberto.Actualizar();

                for (int i = 0; i < GradeProdutos.Items.Count; i++)
                {
                    DataRowView rows = GradeProdutos.Items[i] as DataRowView;
                    StockEntradaRentatix stockEntrada = new StockEntradaRentatix(rows["Codigo"]).Get(1);
                    // Skips lines already applied in an earlier attempt, so a retried save does
                    // not add their quantity twice.
                    if (stockEntrada.Codigo > 0 && !stockAumentado.Contains(stockEntrada.Codigo))
                    {
                        ProdutoUnidadeRentatix prodUnid = new ProdutoUnidadeRentatix(stockEntrada.ProdutoUnidade.Codigo).Get(0);
                        // The unit's stored cost becomes the cost of this purchase line.
                        prodUnid.Custo = stockEntrada.Custo;
                        prodUnid.Actualizar();
                        // The quantity is converted from the row's CodProdutoUnidade and Qtdade
                        // columns, so a change made to the grid row is what gets applied.
                        StockRentatix.AumetarStock(stockEntrada.Stock.Codigo, ObteTo.Business.Motor.AdicionarQuantidadeUnidade(Conversor.GetNumero(rows["CodProdutoUnidade"]), Conversor.GetDouble(rows["Qtdade"])));
                        stockAumentado.Add(stockEntrada.Codigo);
                    }
                }

                DocumentoRentatix.FecharDocumento(Documento.Codigo, TotalGeral, "", "");
                // Reloaded after closing so the payment descriptions use the document's stored
                // type and number.
                DocumentoRentatix documentoFechado = new DocumentoRentatix(Documento.Codigo).Get(1);
                DataTable dtPagamentos = PagamentoRentatix.GetByDocumento(documentoFechado.Codigo);
                for (int i = 0; i < dtPagamentos.Rows.Count; i++)
                {
                    PagamentoRentatix pagamento = new PagamentoRentatix(dtPagamentos.Rows[i][PagamentoRentatix.Campos.Codigo]).Get(1);
                    pagamento.Descricao = "Pagamento " + pagamento.FormaPagamento.Descricao + " referente ao documento " + documentoFechado.TipoDocumento.Descricao + " - " + documentoFechado.NumDocumento;
                    pagamento.Actualizar();
                }

                // Printing uses iddocumento, so it must run before Documento is reset below. The
                // static selection list of the product dialog is also emptied so the next document
                // starts without products selected.
                Imprimir();
                Limpar(true);
                GradeProdutos.ItemsSource = null;
                ObteTo.Pages.Dialogo.frmListaproduto.Produtosentrada = new List<string>();
                Documento = new DocumentoRentatix();
                stockAumentado.Clear();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Print failures are swallowed, so a failed print does not undo or interrupt a save that
        /// has already closed the document.
        /// </summary>
        public void Imprimir()
        {
            try
            {
                showRelatorio(iddocumento, DocumentoIdPrint.entradaemstock, "ENTRADA EM ESTOQUE");
            }
            catch
            {

            }
        }

        /// <summary>
        /// The Documento parameter is the print type and shadows the field of the same name. The
        /// report opens only when the print settings dialog returns true, and it uses that dialog's
        /// static DataPrint2.
        /// </summary>
        void showRelatorio(string IdDocumento, DocumentoIdPrint Documento, string nome)
        {
            frmPrintsetting frm = new frmPrintsetting(Documento, nome);
            if (frm.ShowDialog() == true)
            {
                frmRelatorioView rel = new frmRelatorioView(Documento, IdDocumento, frmPrintsetting.DataPrint2);
                rel.ShowDialog();
            }
        }


        /// <summary>
        /// After confirmation, deletes each grid line's lot records and entry row by the line's
        /// first column, then annuls the document and resets the page. This handler has no try
        /// block, so its exceptions reach the caller.
        /// </summary>
        private void Cancelar_Click(object sender, RoutedEventArgs e)
        {
            if (Documento.Codigo == 0)
            {
                System.Windows.Forms.MessageBox.Show("Não existe documento a ser anulado");
                return;
            }
            if (System.Windows.Forms.MessageBox.Show("Deseja realmente anular este documento?", "Anular Documento", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                for (int i = 0; i < GradeProdutos.Items.Count; i++)
                {
                    DataRowView rows = GradeProdutos.Items[i] as DataRowView;
                    Motor.Conexao.Delete(StockEntradaLoteRentatix.Tabela, "CodEntrada =" + Conversor.GetNumero(rows[0]).ToString());
                    Motor.Conexao.Delete(StockEntradaRentatix.Tabela, "Codigo =" + Conversor.GetNumero(rows[0]).ToString());
                }
                EvsaLin.DocumentoRentatix.AnularDocumentoSaidaStock(Documento.Codigo);
                System.Windows.Forms.MessageBox.Show("Documento anulado com sucesso", "Anular Documanto", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                Limpar(true);
                GradeProdutos.ItemsSource = null;
                ObteTo.Pages.Dialogo.frmListaproduto.Produtosentrada = new List<string>();
                Documento = new DocumentoRentatix();
            }
        }

        /// <summary>
        /// Has two modes, chosen by sender. A non-null sender opens the product list and replaces
        /// the queue. A null sender, from CarregarLista or the barcode handler, loads
        /// produtos[cont] as already queued.
        /// </summary>
        private void BuscarArtigos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks the shift the same way Gravar does, so products can be picked only while
                // a shift is open.
                if (ObteTo.Business.Motor.CodigoTurnoAberto == 0)
                {
                    if (TurnoVendedorRentatix.Verificar(true))
                    {
                        TurnoVendedorRentatix turno = TurnoVendedorRentatix.AberturaCaixa(0);
                        if (turno.Codigo > 0)
                        {
                            ObteTo.Business.Motor.CodigoTurnoAberto = turno.Codigo;
                        }
                    }
                }
                if (ObteTo.Business.Motor.CodigoTurnoAberto == 0) return;

                List<StockEntradaRentatix> stkPro = new List<StockEntradaRentatix>();

                // Each grid row's first column is an entry code. Its entry is loaded to learn
                // which stock items are already in the document.
                foreach (DataRowView rows in GradeProdutos.Items)
                {
                    object codigo = rows[0];
                    stkPro.Add(new StockEntradaRentatix(codigo).Get(2));
                }
                string strQuery;

                // The base query keeps active stock that is not a service. One exclusion is
                // appended per grid line; for example, lines for stock 5 and 9 add "and
                // stock.Codigo!=5 and stock.Codigo!=9" before the ORDER BY.
                strQuery = @"select stock.Codigo, produtos.Descricao, produtos.CodFamilia from stock join produtos on produtos.Codigo=stock.CodProduto where stock.status=1 and servico = 0 ";

                foreach (var item in stkPro)
                {
                    strQuery = strQuery + string.Format(" and stock.Codigo!={0} ", item.Stock.Codigo);
                }
                strQuery = strQuery + "ORDER BY produtos.Descricao ASC";


                DataTable dt = Motor.Conexao.Select(strQuery);

                // The query result only checks that some product remains. When none does, even a
                // null-sender call stops here.
                if (dt.Rows.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Não tem nenhum Produto disponivél", "Sem produto", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }
                if (sender != null)
                {
                    frmListaproduto frm = new frmListaproduto(stkPro, produtos);
                    frm.ShowDialog();
                    // The selection is read back from the dialog's static list. cont starts at the
                    // last index, so queued products are handled from the end.
                    produtos = ObteTo.Pages.Dialogo.frmListaproduto.Produtosentrada;
                    cont = produtos.Count - 1;
                    if (produtos.Count == 0)
                    {
                        return;
                    }
                }
                try
                {
                    // Stock code 0 means the queued code was not found, and the fields are left
                    // untouched.
                    StockRentatix stock = new StockRentatix(produtos[cont]).Get(1);
                    if (stock.Codigo == 0) return;
                    LoadDados(stock.Produto.Codigo);
                    // Prices come from the unit that LoadDados selected first in the combo.
                    ProdutoUnidadeRentatix produtoUnidade = new ProdutoUnidadeRentatix(cmbUnidade.SelectedValue).Get(2);
                    txtCodigoBarras.TextChanged -= txtCodigoBarras_TextChanged;
                    txtCodigoBarras.Text = stock.Produto.Barra;
                    txtCodigoBarras.TextChanged += txtCodigoBarras_TextChanged;
                    txtDescricao.Text = stock.Produto.Descricao;
                    txtDescricao.Tag = produtoUnidade.Unidade.Unidade;
                    // Products with Serie 1 get the quantity box disabled. Further down they are
                    // added at once through AdicionarProduto_Click, with the same checks as a
                    // manual add.
                    if (stock.Produto.Serie == 1)
                    {
                        txtQuantidade.IsEnabled = false;
                    }
                    else
                    {
                        txtQuantidade.IsEnabled = true;
                    }
                    double percent = 0;
                    try
                    {
                        txtCusto.Text = produtoUnidade.Custo.ToString("N2");
                    }
                    catch { }
                    txtPreco.Text = produtoUnidade.Preco.ToString("N2");
                    txtPrecoVenda.Text = produtoUnidade.PrecoVenda.ToString("N2");
                    // This margin uses Preco, while the percentage below is a markup over cost.
                    // For example, cost 80 and Preco 100 give 20.00 and 25.00, and a cost of 0
                    // shows 100. CalcularPrecoMargem instead divides by the sale price.
                    txtMargemLucroKz.Text = (produtoUnidade.Preco - produtoUnidade.Custo).ToString("N2");
                    if (produtoUnidade.Custo == 0)
                    {
                        percent = 100;
                    }
                    else
                    {
                        percent = (produtoUnidade.Preco * 100 / produtoUnidade.Custo) - 100;
                    }
                    txtMargemLucroPercent.Text = percent.ToString("N2");
                    txtQuantidade.Focus();
                    if (!txtQuantidade.IsEnabled)
                    {
                        AdicionarProduto_Click(null, null);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on every change of the barcode text. The lookup happens only once the text matches
        /// an existing product barcode and adding is false.
        /// </summary>
        private void txtCodigoBarras_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                DataTable dt = new DataTable();
                string strQuery = string.Empty;

                if (Motor.CheckAllMain("produtos", "Barra", txtCodigoBarras.Text) && !adding)
                {

                    // Backslashes and single quotes are doubled before the barcode is placed in
                    // the SQL text. Only stock in warehouses of the current company is considered.
                    strQuery = string.Format(@"select stock.Codigo from stock join armazem on armazem.Codigo = stock.CodArmazem 
join produtos on produtos.Codigo = stock.CodProduto
where Barra='{0}' and servico = 0 and CodEmpresa = {1} ;", txtCodigoBarras.Text.Replace("\\", "\\\\").Replace("'", "''"), Motor.Empresa.Codigo);
                    dt = Motor.Conexao.Select(strQuery);
                    if (dt.Rows.Count > 0)
                    {
                        // The first matching stock row becomes the only queued product, with cont
                        // 0, and is loaded without opening the list dialog.
                        produtos.Clear();
                        produtos.Add(dt.Rows[0]["Codigo"].ToString());
                        cont = 0;
                        BuscarArtigos_Click(null, null);
                    }
                }
            }
            catch
            {

            }
        }

        private void BuscarFornecedor_Click(object sender, RoutedEventArgs e)
        {
            ChamarFornecedor();
        }

        /// <summary>
        /// Reads the chosen supplier's first column and Nome from the dialog's static DadosRows. If
        /// the document already exists, the new supplier is copied into it.
        /// </summary>
        void ChamarFornecedor()
        {
            try
            {
                frmListaFornecedor frm = new frmListaFornecedor();
                frm.ShowDialog();
                Entidade.Codigo = Conversor.GetNumero(frmListaFornecedor.DadosRows[0]);
                txtFornecedor.Text = Conversor.GetString(frmListaFornecedor.DadosRows["Nome"]);
                if (Documento.Codigo > 0)
                {
                    TrocarEntidade();
                }
            }
            catch { }
        }

        /// <summary>
        /// Moves the document and each of its stored entry lines to the current supplier, so the
        /// lines' CodFornecedor matches the document's entity.
        /// </summary>
        void TrocarEntidade()
        {
            try
            {
                Documento.Entidade.Codigo = Entidade.Codigo;
                Documento.Actualizar();

                DataTable dt = StockEntradaRentatix.GetByDocumento(Documento.Codigo, "");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    StockEntradaRentatix stockEntrada = new StockEntradaRentatix(dt.Rows[i][StockEntradaRentatix.Campos.Codigo]).Get(2);
                    stockEntrada.CodFornecedor = Entidade.Codigo;
                    stockEntrada.Actualizar();
                }
            }
            catch { }
        }

        /// <summary>
        /// Resumes the open purchase document, if there is one, restoring its supplier and lines.
        /// With none, the page starts empty and the first added line creates the document.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Documento = new DocumentoRentatix(DocumentoRentatix.DocumentoAberto(TipoDocumento.Codigo)).Get(1);
                if (Documento.Codigo > 0)
                {
                    iddocumento = Documento.Codigo.ToString();
                    Entidade.Codigo = Documento.Entidade.Codigo;
                    txtFornecedor.Text = Documento.Entidade.Nome;
                    CarregaCompras();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reloads the lines from the database and recomputes TotalGeral from their Total column.
        /// The line count is shown in N2, so 3 lines display as 3.00 in the current culture.
        /// </summary>
        void CarregaCompras()
        {
            try
            {
                dtDocumento = StockEntradaRentatix.GetByDocumento(Documento.Codigo, "");
                GradeProdutos.ItemsSource = dtDocumento.DefaultView;
                TotalGeral = 0;
                for (int i = 0; i < dtDocumento.Rows.Count; i++)
                {
                    TotalGeral += Conversor.GetDouble(dtDocumento.Rows[i][StockEntradaRentatix.Campos.Total]);
                }
                txtTotalGeral.Text = TotalGeral.ToString("N2") + " " + ObteTo.Business.Motor.Moeda;
                txtTotalArtigos.Text = dtDocumento.Rows.Count.ToString("N2");
            }
            catch (Exception)
            {
            }
        }

        private void txtCusto_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalcularPrecoMargem();
        }

        private void txtPreco_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalcularPrecoMargem();
        }

        private void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            Eliminar();
        }

        /// <summary>
        /// Deletes the selected line after confirmation and reloads the grid.
        /// </summary>
        void Eliminar()
        {
            try
            {
                if (GradeProdutos.SelectedItem != null)
                {
                    DataRowView rows = GradeProdutos.SelectedItem as DataRowView;
                    if (System.Windows.Forms.MessageBox.Show("Pretende realmente eliminar ?", "Entrada",
                        System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // Removing the only line cancels the whole document through
                        // Cancelar_Click, which asks its own confirmation.
                        if (GradeProdutos.Items.Count == 1)
                        {
                            Cancelar_Click(null, null);
                            return;
                        }
                        StockEntradaRentatix stockEntrada = new StockEntradaRentatix(rows[0]).Get(1);
                        stockEntrada.Eliminar();
                        CarregaCompras();
                    }
                }
            }
            catch { }
        }
    }
}
