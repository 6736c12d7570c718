/*
 * A WPF page records a stock write-off (baixa) of goods from one warehouse. On construction it
 * first loads the pending write-off lines, which can resume an open document and fix its
 * warehouse. It then fills the warehouse combo and lists the available stock of that warehouse. A
 * double-click on a product opens a shift if none is open and asks for the quantity and stock
 * entry in a dialog. It creates the document on first use, posts a stock exit against it, and
 * reloads both grids and the total. Gravar closes the document and offers the report; Cancelar
 * returns the quantities to stock and annuls it. The dialog's static Quantidade and
 * CodStockEntrada carry its answer back to this page.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ObteTo.Pages.GestaaStock
{
    /// <summary>
    /// Interaction logic for BaixaPage.xaml
    /// </summary>
    public partial class BaixaPage
    {
        /// <summary>
        /// "0" means no write-off document is open; Gravar and Cancelar return at once while it
        /// holds that value.
        /// </summary>
        private string CodDocumento = "0";

        /// <summary>
        /// "0" means the warehouse comes from the combo; any other value, taken from a resumed
        /// pending document, overrides the combo.
        /// </summary>
        private string IDarmazenOrigem = "0";

        /// <summary>
        /// Sum of the pending lines' Total, refreshed by LoadProdutobaixados; it is the amount
        /// Gravar passes when closing the document.
        /// </summary>
        private double total = 0;

        /// <summary>
        /// Displayed total, rebuilt by CarregaCompras from the exits posted on Documento.
        /// </summary>
        private double TotalGeral = 0;

        /// <summary>
        /// Cleared when pending lines exist, so LoadCombox leaves the combo unfilled and the
        /// resumed warehouse is used.
        /// </summary>
        private bool preenchecombo = true;

        /// <summary>
        /// Last available-stock query result; the search box filters this table rather than
        /// querying again.
        /// </summary>
        private DataTable DADOSBAIXAS = new DataTable();

        /// <summary>
        /// Codigo stays 0 until the first double-click creates the document or a pending one is
        /// resumed.
        /// </summary>
        private EvsaLin.DocumentoRentatix Documento = new EvsaLin.DocumentoRentatix();
        private EvsaLin.TipoDocumentoRentatix TipoDocumento = EvsaLin.TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.BAIXA);
        private System.Data.DataRowView DadosRows;

        public BaixaPage()
        {
            // LoadProdutobaixados must run before LoadCombox: it may clear preenchecombo and set
            // the origin warehouse, which decide whether the combo is filled and which warehouse
            // is queried.
            this.InitializeComponent();
            this.LoadProdutobaixados();
            this.LoadCombox();
            this.LoadProdutoBaixaIni();
        }

        private void LoadProdutoBaixaIni()
        {
            try
            {
                txtPesquisa.Text = "";
                #region ProdutosDispnivel
                // A resumed origin warehouse takes priority; otherwise the combo's selected value
                // is used, and a blank value falls back to "0".
                string CodArmazem = IDarmazenOrigem == "0" ? (string.IsNullOrWhiteSpace(cmbArmazem.SelectedValue.ToString()) ? IDarmazenOrigem : cmbArmazem.SelectedValue.ToString()) : IDarmazenOrigem;

                // One row per product and stock record in the warehouse: it sums the remaining
                // quantity (Actual, null counted as 0) of the non-zero entries whose document is
                // in the FECHADO state, and it leaves out services (Servico=0).
                var sql = string.Format(@" SELECT produtos.codigo as CodProduto, produtos.Descricao,
			                    sum(if(stockentrada.Actual is null,0.00,stockentrada.Actual)) as Quantidade,stock.CodArmazem,
                                 stock.Codigo as CodStock
                                -- stockentrada.CodProdutoUnidade, stockentrada.codigo as Codstockentrada
                                FROM produtos
			                    join produtounidade on produtounidade.CodProduto = produtos.Codigo
			                    join stock on stock.CodProduto = produtos.Codigo
			                    inner join stockentrada on stockentrada.CodProdutoUnidade=produtounidade.Codigo and stockentrada.CodStock = stock.Codigo    
			                    inner join documentos on documentos.Codigo=stockentrada.CodDocumento   
			                    where produtos.Servico=0 and  
			                    stock.CodArmazem={0} and documentos.CodEstado= {1}
			                    and stockentrada.Actual!=0.00 ", CodArmazem, EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO));
                // Grouping by both product and stock code keeps a separate row for each stock
                // record of a product.
                sql += @"  group by produtos.Codigo, stock.Codigo
			                    order by produtos.Descricao asc  ";

                DADOSBAIXAS = ObteTo.Business.Motor.Conexao.Select(sql);

                this.LoadProdutoBaixa(DADOSBAIXAS);
                #endregion
            }
            catch { }
        }

        private void LoadProdutoBaixa(DataTable Dados)
        {
            // The handler is detached before it is attached again, so the repeated rebuilds of
            // this grid never stack duplicate double-click handlers.
            this.GradeProdutos.MouseDoubleClick -= new MouseButtonEventHandler(this.GradeProdutos_CellDoubleClick);
            this.GradeProdutos.Columns.Clear();

            this.GradeProdutos.ItemsSource = Dados.DefaultView;

            DataGridTextColumn DataGridDescricao = new DataGridTextColumn();
            DataGridDescricao.Header = "DESCRIÇÃO";
            DataGridDescricao.Binding = new Binding("Descricao");
            this.GradeProdutos.Columns.Add(DataGridDescricao);

            DataGridTextColumn DataGridQuantidade = new DataGridTextColumn();
            DataGridQuantidade.Header = "QTDE";
            DataGridQuantidade.Binding = new Binding("Quantidade");
            this.GradeProdutos.Columns.Add(DataGridQuantidade);


            // Star widths 75 and 25 give the description three times the width of the quantity.
            DataGridDescricao.Width = new DataGridLength(75, DataGridLengthUnitType.Star);
            DataGridQuantidade.Width = new DataGridLength(25, DataGridLengthUnitType.Star);

            this.GradeProdutos.MouseDoubleClick += new MouseButtonEventHandler(this.GradeProdutos_CellDoubleClick);
        }

        private void GradeProdutos_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.GradeProdutos.Items.Count == 0)
                {
                    return;
                }
                #region Produtos
                var dadoss = this.GradeProdutos.SelectedItem;
                if (dadoss != null)
                {
                    DataRowView dado = dadoss as DataRowView;

                    // A stock exit needs an open shift: if none is recorded, the code checks and
                    // then opens the till. If the code is still 0 after that, the click is
                    // ignored.
                    if (ObteTo.Business.Motor.CodigoTurnoAberto == 0)
                    {
                        if (EvsaLin.TurnoVendedorRentatix.Verificar(true))
                        {
                            EvsaLin.TurnoVendedorRentatix Turno = EvsaLin.TurnoVendedorRentatix.AberturaCaixa(0);
                            if (Turno.Codigo > 0)
                                ObteTo.Business.Motor.CodigoTurnoAberto = Turno.Codigo;
                        }
                    }

                    if (ObteTo.Business.Motor.CodigoTurnoAberto == 0)
                        return;

                    // The dialog gets the product and the same warehouse rule as the query; on OK
                    // the page reads its static Quantidade and CodStockEntrada.
                    Dialogo.frmTransferirquantificador mi = new Dialogo.frmTransferirquantificador(dado["CodProduto"].ToString(), IDarmazenOrigem == "0" ? cmbArmazem.SelectedValue.ToString():IDarmazenOrigem);
                    if (!mi.ShowDialog().GetValueOrDefault())
                    {
                        return;
                    }
                    // The document is created only once; later double-clicks add exit lines to the
                    // same document until Gravar or Cancelar resets it.
                    if (Documento.Codigo == 0)
                    {
                        ObteTo.Business.Motor.Carrega.NomeCliente = new Comunicacao.EntidadeRentatix(ObteTo.Business.Motor.UtilizadorCodEntidade).Get(0).Nome;
                        Documento = EvsaLin.DocumentoRentatix.Criar(EvsaLin.TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.BAIXA).Codigo, ObteTo.Business.Motor.UtilizadorCodEntidade).Get(3);
                    }

                    // If creation returned no code, nothing is posted.
                    if (Documento.Codigo == 0)
                        return;

                    // Setting CodDocumento enables Gravar and Cancelar for this document.
                    CodDocumento = ObteTo.Utilidades.Conversor.GetString(Documento.Codigo);

                     EvsaLin.StockEntradaRentatix stockEntrada = new EvsaLin.StockEntradaRentatix(Dialogo.frmTransferirquantificador.CodStockEntrada).Get(2);
                    // The exit is posted against the exact stock entry chosen in the dialog, in
                    // the single unit (UNIDADE) the dialog checked the quantity in, valued at
                    // that unit's sale price.
                    EvsaLin.ProdutoUnidadeRentatix unidade = new EvsaLin.ProdutoUnidadeRentatix(EvsaLin.ProdutoUnidadeRentatix.GetByProdutoUnidade(stockEntrada.Stock.Produto.Codigo, ObteTo.Business.Motor.BuscarCodigoPelaDescricao(EvsaLin.UnidadeRentatix.Tabela, "UNIDADE"))).Get(1);
                    Documento.LancarSaidaStock(stockEntrada.Stock, unidade, Dialogo.frmTransferirquantificador.Quantidade, 0, false, false, unidade.PrecoVenda, false, "", Dialogo.frmTransferirquantificador.CodStockEntrada);

                    // Order matters: LoadProdutobaixados writes the total without the currency,
                    // and CarregaCompras runs last, so its currency-suffixed total is the one
                    // shown.
                    this.LoadProdutobaixados();
                    this.LoadProdutoBaixaIni();
                    this.CarregaCompras();
                }
                #endregion
            }
            catch { }
        }

        private void CarregaCompras()
        {
            try
            {
                // Sums the Total column of every exit on the document; for example, lines of 10.00
                // and 5.50 show "15.50" followed by the currency.
                DataTable DadosCompra = EvsaLin.StockSaidaRentatix.GetByDocumento(Documento.Codigo);
                TotalGeral = 0;
                for (int i = 0; i < DadosCompra.Rows.Count; i++)
                {
                    TotalGeral += ObteTo.Utilidades.Conversor.GetDouble(DadosCompra.Rows[i][EvsaLin.StockEntradaRentatix.Campos.Total]);
                }

                this.txtTotalGeral.Text = TotalGeral.ToString("N2") + " " + Business.Motor.Moeda;

            }
            catch (Exception) { }
        }

        private void LoadCombox()
        {
            try
            {
                // Skipped when a pending document was resumed, so the combo stays empty and
                // IDarmazenOrigem drives every query.
                if (this.preenchecombo)
                {
                    this.cmbArmazem.Items.Clear();

                    DataTable ListaArmazem = new DataTable();
                    ListaArmazem = EvsaLin.ArmazemRentatix.MostrarArmazemEmpresa();
                    this.cmbArmazem.ItemsSource = ListaArmazem.DefaultView;
                    this.cmbArmazem.DisplayMemberPath = "Descricao";
                    this.cmbArmazem.SelectedValuePath = "Codigo";
                    // Set here, once: LoadProdutoBaixaIni runs on every selection change.
                    this.cmbArmazem.SelectedIndex = 0;
                }
            }
            catch { }
        }

        private void LoadProdutobaixados()
        {
            try
            {
                DataTable res = new DataTable();

                // Pending write-off exits, newest first (RelatoriosDados.BaixasPendentes).
                res = ObteTo.Pages.Relatorios.RelatoriosDados.BaixasPendentes();

                // With pending lines, the first row supplies the origin warehouse and the document
                // code that the page resumes.
                if (res.Rows.Count > 0)
                {
                    this.preenchecombo = false;
                    this.IDarmazenOrigem = res.Rows[0]["IdOrigem"].ToString();
                    // Total is PrecoVenda * stocksaida.Qtdade per row; only positive rows are
                    // summed. For example, 2.50 * 4 = 10.00.
                    this.total = ObteTo.Utilidades.Conversor.GetDouble(res.Compute("sum(Total)", "Total>0"));
                    this.txtTotalGeral.Text = this.total.ToString("N2");
                    this.CodDocumento = res.Rows[0]["CodDocumento"].ToString();
                    // The resumed document is loaded, so the next item is posted on it.
                    this.Documento = new EvsaLin.DocumentoRentatix(this.CodDocumento).Get(3);
                }

                // Columns are rebuilt on each call, so repeated reloads do not add duplicate
                // columns.
                this.GradeProdutoBaixa.Columns.Clear();
                this.GradeProdutoBaixa.ItemsSource = res.DefaultView;
                
                DataGridTextColumn DataGridDescricao = new DataGridTextColumn();
                DataGridDescricao.Header = "DESCRIÇÃO";
                DataGridDescricao.Binding = new Binding("Descricao");
                this.GradeProdutoBaixa.Columns.Add(DataGridDescricao);

                DataGridTextColumn DataGridDataColumn = new DataGridTextColumn();
                DataGridDataColumn.Header = "PREÇO";
                DataGridDataColumn.Binding = new Binding("PrecoVenda");
                this.GradeProdutoBaixa.Columns.Add(DataGridDataColumn);

                 DataGridTextColumn DataGridcliente = new DataGridTextColumn();
                 DataGridcliente.Header = "QTDE";
                 DataGridcliente.Binding = new Binding("Qtdade");
                 this.GradeProdutoBaixa.Columns.Add(DataGridcliente);

                    // Star widths 50/25/25 give the description half of the grid width.
                    DataGridDescricao.Width = new DataGridLength(50, DataGridLengthUnitType.Star);
                    DataGridDataColumn.Width = new DataGridLength(25, DataGridLengthUnitType.Star);
                    DataGridcliente.Width = new DataGridLength(25, DataGridLengthUnitType.Star);
                
            }
            catch (Exception)
            {
               
            }
        }
        #region Eventos
        private void Cancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (CodDocumento == "0")
                    return;
                if (System.Windows.Forms.MessageBox.Show("Deseja realmente anular está baixa de produto?", "Anular baixa", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                    return;

                // The rows to reverse are those shown in the pending grid, bound as a DataView by
                // LoadProdutobaixados.
                DataView DadosBaixa = (DataView)this.GradeProdutoBaixa.ItemsSource;
                foreach (DataRowView r in DadosBaixa)                 
                {
                    EvsaLin.StockSaidaRentatix StockSaida = new EvsaLin.StockSaidaRentatix(ObteTo.Utilidades.Conversor.GetNumero(r["CodStocksaida"])).Get(4);

                    // Only goods have stock to return; service lines are skipped and only the
                    // document is annulled.
                    if (StockSaida.ProdutoUnidade.Produto.Servico == 0)
                    {
                        /*aqui devolve as quantidades no stock por lote*/

                        DataTable Saidaaentrada = Business.Motor.Conexao.Select("select * from stocksaidaentrada where CodStockSaida = " + StockSaida.Codigo.ToString());

                        // stocksaidaentrada links an exit to the stock entries it drew from. The
                        // amount derived from the exit's product unit and each linked Qtdade is
                        // added back to that entry and to its stock record.
                        for (int j = 0; j < Saidaaentrada.Rows.Count; j++)
                        {
                            EvsaLin.Stock.StockSaidaEntradaRentatix StockSE = new EvsaLin.Stock.StockSaidaEntradaRentatix(Saidaaentrada.Rows[j]["Codigo"]).Get(2);

                            double NovoStockProdutoUnidade = ObteTo.Business.Motor.AdicionarQuantidadeUnidade(StockSaida.ProdutoUnidade.Codigo, StockSE.Qtdade);
                            EvsaLin.StockEntradaRentatix.AumetarEntrada(StockSE.StockEntrada.Codigo, NovoStockProdutoUnidade);
                            EvsaLin.StockRentatix.AumetarStock(StockSE.StockEntrada.Stock.Codigo, NovoStockProdutoUnidade);
                        }
                    }
                }

                // The stock is restored first; then the document is reloaded, set to the Anulado
                // state with an empty Observacao, saved, and its stock exits are annulled.
                Documento.Codigo = ObteTo.Utilidades.Conversor.GetNumero(CodDocumento);
                Documento.Get(2);
                Documento.Estado.Codigo = ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.Estado, ObteTo.Definicoes.Constante.Estado.Anulado);
                Documento.Observacao = "";
                Documento.Actualizar();

                EvsaLin.DocumentoRentatix.AnularDocumentoSaidaStock(Documento.Codigo);

                System.Windows.Forms.MessageBox.Show("Baixa de produto anulada com sucesso!");
                Documento = new EvsaLin.DocumentoRentatix();
                this.CodDocumento = "0";
                this.GradeProdutoBaixa.ItemsSource = null;
                // The dialog's static results are cleared so that a stale quantity or stock entry
                // is not reused on the next write-off.
                ObteTo.Pages.Dialogo.frmTransferirquantificador.Quantidade = 0;
                ObteTo.Pages.Dialogo.frmTransferirquantificador.CodStockEntrada = 0;
                this.LoadProdutoBaixaIni();
            }
            catch{ }
        }

        private void Gravar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CodDocumento == "0")
                    return;

                Documento.Codigo = ObteTo.Utilidades.Conversor.GetNumero(CodDocumento);
                // Closes the document with total, the sum of positive pending lines from the last
                // LoadProdutobaixados.
                EvsaLin.DocumentoRentatix.FecharDocumento(Documento.Codigo, total,"","");

                System.Windows.Forms.MessageBox.Show("Baixa de produto efectuada com sucesso!");

                this.CodDocumento = "0";              
                this.GradeProdutoBaixa.ItemsSource = null;
                ObteTo.Pages.Dialogo.frmTransferirquantificador.Quantidade = 0;
                ObteTo.Pages.Dialogo.frmTransferirquantificador.CodStockEntrada = 0;
                this.LoadProdutoBaixaIni();
                // The report takes Documento.Codigo, so it must run before Documento is replaced
                // by a new, empty instance.
                showRelatorio(Documento.Codigo.ToString());
                Documento = new EvsaLin.DocumentoRentatix();
            }
            catch { }
        }
        #endregion

        private void showRelatorio( string CodDocumento )
        {

            /*Configuracao de impressão do relatorio*/
            ObteTo.Pages.Dialogo.frmPrintsetting FrmPrintSetting = new ObteTo.Pages.Dialogo.frmPrintsetting(ObteTo.Report.DocumentoIdPrint.baixaproduto, "BAIXA DE PRODUTO");
            // Cancelling the print settings dialog skips the report; the document stays closed
            // either way.
            if (!FrmPrintSetting.ShowDialog().GetValueOrDefault())
                return;
            /*Fim*/
            ObteTo.Report.frmRelatorioView Relatorio = new ObteTo.Report.frmRelatorioView(Report.DocumentoIdPrint.baixaproduto, CodDocumento,Pages.Dialogo.frmPrintsetting.DataPrint2);
            Relatorio.ShowDialog();
        }

        /// <summary>
        /// Escapes text for a DataView RowFilter LIKE pattern: wildcards and brackets are wrapped
        /// in brackets and quotes are doubled. For example, "50%" becomes "50[%]" and "O'Neil"
        /// becomes "O''Neil".
        /// </summary>
        private static string EscaparFiltro(string texto)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in texto)
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                    sb.Append('[').Append(ch).Append(']');
                else if (ch == '\'')
                    sb.Append("''");
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    // The filtered rows are copied to a new table and bound, while DADOSBAIXAS
                    // keeps every row for later searches. LoadProdutoBaixaIni clears this box,
                    // which runs this handler again.
                    this.DADOSBAIXAS.DefaultView.RowFilter = "Descricao like'%" + EscaparFiltro(txtPesquisa.Text) + "%'";
                    this.LoadProdutoBaixa(this.DADOSBAIXAS.DefaultView.ToTable());
                }
                else
                {
                    // With the box blank, the full table is bound again unless the grid's item
                    // count is exactly one more than the table's row count.
                    if (!(this.GradeProdutos.Items.Count - 1 == this.DADOSBAIXAS.Rows.Count))
                    {
                        this.DADOSBAIXAS.DefaultView.RowFilter = string.Empty;
                        this.LoadProdutoBaixa(this.DADOSBAIXAS);
                    }
                }
            }
            catch { }
        }

        private void cmbArmazem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Nothing is reloaded when the combo holds exactly one warehouse.
                if(this.cmbArmazem.Items.Count == 1)
                    return;
                this.LoadProdutoBaixaIni();
            }
            catch { }
        }
    }
}
