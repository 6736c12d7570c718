/*
 * WPF page for a stock count (inventory) in one warehouse, lists uncounted products, stores each
 * count as a line of an open INVENTARIO document, then finishes or cancels that document. Loading
 * runs in a fixed order: open inventory and its counted lines first, then the warehouse list, then
 * the warehouse's product list, from which counted products are dropped. A double-click checks for
 * open exit documents, asks for the counted quantity and saves a line through Lancar, then reloads
 * both grids. Gravar applies every line to stock and closes the document. Cancelar deletes the
 * lines and clears the stock flags. Both then reset the page's shared fields and reload it.
 */
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using static ObteTo.Definicoes.Constante;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace ObteTo.Pages.GestaaStock
{
    /// <summary>
    /// Interaction logic for InventarioPage.xaml
    /// </summary>
    public partial class InventarioPage : Page
    {
        DataRowView DadosRows;
        /// <summary>
        /// LoadDadosinvetariado must run before LoadCombox: an open inventory sets preenchecombo to
        /// false, so the warehouse combo stays on that inventory's single warehouse.
        /// LoadProdutoinvetarioini runs last because it reads the warehouse chosen by the two calls
        /// before it.
        /// </summary>
        public InventarioPage()
        {
            InitializeComponent();
            LoadComboPerfil();
            LoadDadosinvetariado();
            LoadCombox();
            LoadProdutoinvetarioini();
        }
        /// <summary>
        /// Reloads the cached product list of the current warehouse and shows a copy of it. Family
        /// and search filters are not reapplied, so the list starts unfiltered.
        /// </summary>
        private void LoadProdutoinvetarioini()
        {
            try
            {
                // When the box held text, clearing it raises TextChanged, and Querypesquisa then
                // filters the previous cache before it is replaced below.
                txtPesquisa.Text = "";
                // The open inventory's warehouse wins. When none is open (IDarmazenOrigem "0"),
                // the combo's selected code is used, falling back to "0" if it is blank. Example:
                // no inventory open and warehouse 3 selected gives "3". Inventory open in
                // warehouse 5 gives "5" whatever the combo shows.
                string CodArmazem = IDarmazenOrigem == "0" ? string.IsNullOrWhiteSpace(cmbArmazem.SelectedValue.ToString()) ? IDarmazenOrigem : cmbArmazem.SelectedValue.ToString() : IDarmazenOrigem;

                Produtoinvetario = ObteTo.Pages.Relatorios.RelatoriosDados.ProdutosInventario(CodArmazem);

                // Copy() keeps every row, so the removals in LoadProdutoinvetario leave the cache
                // intact for later filtering.
                LoadProdutoinvetario(Produtoinvetario.Copy());

            }
            catch { }
        }
        /// <summary>
        /// Counted lines of the open inventory, as loaded by LoadDadosinvetariado. Emptied after
        /// finishing or cancelling.
        /// </summary>
        DataTable Dados3 = new DataTable();
        /// <summary>
        /// Full product list of the current warehouse. Every filter in Querypesquisa starts from
        /// it.
        /// </summary>
        DataTable Produtoinvetario = new DataTable();
        /// <summary>
        /// Code of the open inventory, kept as a string. It stays "0" while no document is open or
        /// the document has no lines, and Gravar and Cancelar do nothing in that state.
        /// </summary>
        string IdDocumento = "0";
        /// <summary>
        /// Warehouse of the open inventory, or "0" when none is open. It decides which warehouse
        /// LoadProdutoinvetarioini and the double-click use.
        /// </summary>
        string IDarmazenOrigem = "0";
        double total = 0;
        /// <summary>
        /// LoadCombox rebinds the warehouse list only while this is true. An open inventory with
        /// lines turns it off.
        /// </summary>
        bool preenchecombo = true;
        /// <summary>
        /// Current inventory document. Codigo 0 makes Lancar create one on the first count.
        /// </summary>
        DocumentoRentatix Documento = new DocumentoRentatix();


        /// <summary>
        /// Rebuilds the product grid from the table passed in. The double-click handler is detached
        /// first and reattached at the end, so repeated reloads leave exactly one subscription.
        /// </summary>
        private void LoadProdutoinvetario(DataTable Dados)
        {
            GradeProdutos.MouseDoubleClick -= GradeProdutos_CellDoubleClick;
            // Removes products already counted in the open inventory so they cannot be counted
            // twice. Only the first matching row is removed for each counted line. The removal
            // changes the table passed in, which is always a copy, so the cached Produtoinvetario
            // keeps every row.
            for (int i = 0; i < Dados3.Rows.Count; i++)
            {
                // The counted row's column 1 value is placed unquoted in the filter expression, so
                // it is compared as a number with CodProduto.
                var ids = Dados.Select("CodProduto="+Dados3.Rows[i][1].ToString());
                if (ids.Length!=0)
                    Dados.Rows.Remove(ids[0]);

            }
            
            GradeProdutos.Columns.Clear();
            GradeProdutos.ItemsSource = Dados.DefaultView;
            GradeProdutos.Columns.Clear();

            DataGridTextColumn _columnDescricao = new DataGridTextColumn
            {
                Header = "DESCRIÇÃO",
                Binding = new Binding("Descricao")
            };
            GradeProdutos.Columns.Add(_columnDescricao);

            DataGridTextColumn _columStock = new DataGridTextColumn
            {
                Header = "QTDE",
                Binding = new Binding("Quantidade")
            };
            GradeProdutos.Columns.Add(_columStock);
             
          

            // Star widths split the grid 80:20, so description gets four fifths of the width
            // whatever the grid's size.
            _columnDescricao.Width = new DataGridLength(80, DataGridLengthUnitType.Star);
            _columStock.Width = new DataGridLength(20, DataGridLengthUnitType.Star);

            GradeProdutos.MouseDoubleClick += GradeProdutos_CellDoubleClick;
        }
        /// <summary>
        /// Records a count for the selected product. It is refused while open documents with stock
        /// exits touch the warehouse. The quantity comes from the numeric dialog, and after saving
        /// both grids reload so the product moves from the list to the counted grid.
        /// </summary>
        private void GradeProdutos_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (GradeProdutos.Items.Count == 0)
                {
                    return;
                }
                var selectedCells = GradeProdutos.SelectedItem;

                if (selectedCells != null)
                {
                    DataRowView rowView = selectedCells as DataRowView;

                    // Same warehouse choice as in LoadProdutoinvetarioini: the open inventory's
                    // warehouse first, then the combo.
                    var CodArmazem = IDarmazenOrigem == "0" ? string.IsNullOrWhiteSpace(cmbArmazem.SelectedValue.ToString()) ? IDarmazenOrigem : cmbArmazem.SelectedValue.ToString() : IDarmazenOrigem;


                    DataTable dt = new DataTable();

                    // Lists the types of open documents of the current module that have stock exits
                    // in this warehouse. Counting is refused while any exist.
                    string select = string.Format(" SELECT tipodocumento.Descricao FROM stocksaida \r\n                    inner join documentos on documentos.Codigo=stocksaida.CodDocumento \r\n                    inner join tipodocumento on tipodocumento.Codigo=documentos.CodTipoDocumento \r\n                    " +
                        "join produtounidade on produtounidade.Codigo = stocksaida.CodProdutoUnidade\r\n                    " +
                        "join stock on stock.CodProduto = produtounidade.CodProduto\r\n                   where " +
                        "stock.CodArmazem={0} and documentos.CodEstado= {1} and documentos.CodModulo={2}  and  stock.status = 1\r\n                     group by tipodocumento.Descricao ", Conversor.GetNumero(CodArmazem), EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ABERTO), Motor.Modulo);

                    dt = Conexao.Select(select);

                    // Each returned row is one document type, listed one per line in the error
                    // message.
                    if (dt.Rows.Count > 0)
                    {
                        string msg = string.Empty;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            msg += dt.Rows[i][0].ToString() + "\n";
                        }
                        System.Windows.Forms.MessageBox.Show("Não é possível fazer inventário porque os seguites documentos encontra-se abertos:\n" + msg, "Inventário", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        return;
                    }

                    // The dialog is told whether the product is weighed (its Balanca flag). After
                    // it closes, the entered value is read from the static
                    // frmPrecovariadoTouch.preco.
                    var FrmPreco = new frmPrecovariadoTouch(Conversor.GetBooleano(new ProdutoRentatix(rowView["CodProduto"]).Get(1).Balanca), 1);


                    if (FrmPreco.ShowDialog() == true)
                    {
                        Lancar(rowView["CodProduto"].ToString(), frmPrecovariadoTouch.preco, rowView);
                        // The counted grid reloads before the product list, because the product
                        // list drops the rows in Dados3.
                        LoadDadosinvetariado();
                        LoadProdutoinvetarioini();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("bug:\n{0}", ex));
            }
        }
        /// <summary>
        /// Saves one count line. It first needs an open shift and an open inventory document, and
        /// returns silently if either cannot be obtained. The line records the listed quantity, the
        /// counted quantity, their difference and a status, then marks the product's stock row as
        /// in inventory.
        /// </summary>
        private void Lancar(string IdProduto, double Qtdade, DataRowView rowView)
        {
            try
            {
                // With no shift open, the shift check runs and a cash shift is opened with 0. Only
                // a positive code is kept as the open shift.
                if (Motor.CodigoTurnoAberto == 0)
                {
                    if (TurnoVendedorRentatix.Verificar(true))
                    {
                        var turnoCaixa = TurnoVendedorRentatix.AberturaCaixa(0);


                        if (turnoCaixa.Codigo > 0)
                        {
                            Motor.CodigoTurnoAberto = turnoCaixa.Codigo;
                        }
                    }
                }

                if (Motor.CodigoTurnoAberto == 0) return;


               

                // The first count creates the inventory document for the user's entity. The client
                // name is set from that entity beforehand.
                if (Documento.Codigo == 0)
                {
                    Motor.Carrega.NomeCliente = new Comunicacao.EntidadeRentatix(Motor.UtilizadorCodEntidade).Get(0).Nome;
                    Documento = DocumentoRentatix.Criar(TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.INVENTARIO).Codigo, Motor.UtilizadorCodEntidade);
                }

                if (Documento.Codigo == 0) return;

                // The product's stock row in the warehouse of the list row, the chosen one; its first
                // row in any warehouse counted the stock of another warehouse.
                StockRentatix stock = new StockRentatix(StockRentatix.GetByProdutoArmazem(Conversor.GetNumero(IdProduto), Conversor.GetNumero(rowView["CodArmazem"]))).Get(3);
                var totalInventario = 0.0;
                string observcao = "Completo";
                var InventarioFisico = new StockInventarioRentatix();
                InventarioFisico.Documento.Codigo = Documento.Codigo;
                InventarioFisico.Stock.Codigo = stock.Codigo;
                // The count is in single units, as the list sums the quantity, so the line is in the
                // product's UNIDADE unit; the row's unit, the larger one an entry was bought in,
                // multiplied the count when it was made stock.
                InventarioFisico.produtoUnidade.Codigo = ProdutoUnidadeRentatix.GetByProdutoUnidade(Conversor.GetNumero(IdProduto), BuscarCodigoPelaDescricao(UnidadeRentatix.Tabela, "UNIDADE"));
                InventarioFisico.Descricao = stock.Produto.Descricao;
                // The listed quantity from the product row is taken as the stock on record.
                InventarioFisico.StockFisico = Conversor.GetDouble(rowView["Quantidade"]);
                InventarioFisico.Qtdade = Qtdade;
                InventarioFisico.Diferenca = InventarioFisico.StockFisico - Qtdade;
                // Status from listed minus counted. Example: listed 10, counted 7 gives 3, so
                // RUPTURA. Counted 12 gives -2, so EXCESSO. Equal gives CERTO.
                if (InventarioFisico.Diferenca > 0)
                {
                    observcao = "RUPTURA";
                }
                else if (InventarioFisico.Diferenca == 0)
                {
                    observcao = "CERTO";
                }
                else if (InventarioFisico.Diferenca < 0)
                {
                    observcao = "EXCESSO";
                }
                // Sign flipped so the stored difference is counted minus listed. In the examples
                // above that is -3 and 2.
                InventarioFisico.Diferenca = -1 * InventarioFisico.Diferenca;
                InventarioFisico.Total = totalInventario;
                InventarioFisico.Observacao = observcao;
                // The stock row is flagged only when the line was stored. Cancelar resets the flag
                // to 0.
                if (InventarioFisico.Inserir())
                {
                    stock.Inventario = 1;
                    stock.Actualizar();
                }
            }

            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("bug:\n{0}", ex));
            }

        }

        /// <summary>
        /// Binds the company's warehouses to the combo, showing Descricao and returning Codigo. It
        /// is skipped while an open inventory holds the combo.
        /// </summary>
        private void LoadCombox()
        {
            try
            {
                if (preenchecombo)
                {
                    cmbArmazem.Items.Clear();
                    DataTable dtarmazen = new DataTable();
                    dtarmazen = ArmazemRentatix.MostrarArmazemEmpresa();
                    cmbArmazem.ItemsSource = dtarmazen.DefaultView;
                    cmbArmazem.DisplayMemberPath = "Descricao";
                    cmbArmazem.SelectedValuePath = "Codigo";
                    // Set here, once: LoadProdutoinvetarioini runs on every selection change.
                    cmbArmazem.SelectedIndex = 0;
                }

            }
            catch { }

        }
        /// <summary>
        /// Fills the family filter with a first "TODAS" row (id "0") followed by every family
        /// ordered by code.
        /// </summary>
        private void LoadComboPerfil()
        {
            try
            {

                DataTable dt = new DataTable();
                dt.Columns.Add("id", typeof(string));
                dt.Columns.Add("Descricao", typeof(string));
                dt.Rows.Add("0", "TODAS");
                DataTable dtarmazen = new DataTable();
                string select = "SELECT Codigo as id, Descricao FROM familias  order by Codigo asc";

                dtarmazen = Conexao.Select(select);

                // Rows are appended after "TODAS". The query aliases Codigo as id so its columns
                // line up with dt's id and Descricao.
                dtarmazen.AsEnumerable().CopyToDataTable(dt, LoadOption.OverwriteChanges);

                cmbFamilia.ItemsSource = dt.DefaultView;

                cmbFamilia.DisplayMemberPath = "Descricao";
                cmbFamilia.SelectedValuePath = "id";
                cmbFamilia.SelectedIndex = 0;
            }
            catch { }

        }
        /// <summary>
        /// Looks up the open inventory document and, if there is one, locks the warehouse combo and
        /// shows its counted lines in the lower grid.
        /// </summary>
        private void LoadDadosinvetariado()
        {
            Documento = new DocumentoRentatix(DocumentoRentatix.DocumentoAberto(TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.INVENTARIO).Codigo)).Get(1);
            // Free again once no inventory is open; an open one locks it below.
            cmbArmazem.IsEnabled = true;

            // Set only when an open document was found. With none, the counted grid and the fields
            // from the block below keep their current values.
            if (Documento.Codigo > 0)
            {
                cmbArmazem.IsEnabled = false;

                Dados3 = StockInventarioRentatix.BuscarProdutoInventario(Documento.Codigo);

                if (Dados3.Rows.Count > 0)
                {
                    // With at least one counted line, the page adopts the document code and
                    // warehouse from the first line. The combo is then emptied and given that
                    // warehouse's name as its single item.
                    preenchecombo = false;
                    IdDocumento = Dados3.Rows[0]["CodDocumento"].ToString();
                    IDarmazenOrigem = Dados3.Rows[0]["CodArmazem"].ToString();
                    // ItemsSource is cleared first because WPF does not allow Items to be modified
                    // while a source is bound.
                    cmbArmazem.ItemsSource = null;
                    cmbArmazem.Items.Clear();
                    cmbArmazem.Items.Add(Dados3.Rows[0]["armazem"].ToString());
                    cmbArmazem.SelectedIndex = 0;
                }

                GradeProdutoInventario.Columns.Clear();
                GradeProdutoInventario.ItemsSource = Dados3.DefaultView;

                DataGridTextColumn _columnDescricao = new DataGridTextColumn
                {
                    Header = "Descrição",
                    Binding = new Binding("Descricao")
                };
                GradeProdutoInventario.Columns.Add(_columnDescricao);

                DataGridTextColumn _columnEstoque = new DataGridTextColumn
                {
                    Header = "Stock",
                    Binding = new Binding("estoque")
                };
                GradeProdutoInventario.Columns.Add(_columnEstoque);

                DataGridTextColumn _columnQtdade = new DataGridTextColumn
                {
                    Header = "Fisico",
                    Binding = new Binding("qtdade")
                };
                GradeProdutoInventario.Columns.Add(_columnQtdade);

                DataGridTextColumn _columnDiferenca = new DataGridTextColumn
                {
                    Header = "Diferenca",
                    Binding = new Binding("diferenca")
                };
                GradeProdutoInventario.Columns.Add(_columnDiferenca);
                DataGridTextColumn _columnInfo = new DataGridTextColumn
                {
                    Header = "Info",
                    Binding = new Binding("info")
                };
                GradeProdutoInventario.Columns.Add(_columnInfo);

                // Only the description column gets a star width of 35. The other columns keep
                // their default sizing.
                _columnDescricao.Width = new DataGridLength(35, DataGridLengthUnitType.Star);
            }
        }




        private void cmbFamilia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Querypesquisa();
        }

        /// <summary>
        /// A single-item combo is either the open inventory's warehouse or a company with one
        /// warehouse. In both cases the list loaded at construction is kept.
        /// </summary>
        private void cmbArmazem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbArmazem.Items.Count == 1) return;
            LoadProdutoinvetarioini();
        }
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            Querypesquisa();
        }
        /// <summary>
        /// Filters the cached product list by family and search text and redraws the grid. Exactly
        /// one of the four branches runs, chosen by family "0" (TODAS) and by whether the search
        /// text is blank.
        /// </summary>
        private void Querypesquisa()
        {
            try
            {
                // Int32.Parse throws when the selected family value isn't an integer, and the
                // empty catch then leaves the grid as it was.
                int _Int = Int32.Parse(cmbFamilia.SelectedValue.ToString());
                // Single quotes are doubled so the text stays inside the RowFilter string literal.
                // Example: D'ouro becomes D''ouro.
                string pesquisa = txtPesquisa.Text.Replace("'", "''");
                if (cmbFamilia.SelectedValue.ToString() == "0" && !string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {

                    // Only with TODAS does the search also match the Barra column. With a family
                    // chosen, below, only Descricao is searched.
                    Produtoinvetario.DefaultView.RowFilter = string.Format("Descricao like'%{0}%' or Barra like'%{1}%'", pesquisa, pesquisa);
                    // ToTable() returns a new table holding only the filtered rows, so removing
                    // counted products does not touch the cache.
                    LoadProdutoinvetario(Produtoinvetario.DefaultView.ToTable());
                }

                if (cmbFamilia.SelectedValue.ToString() != "0" && string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {

                    Produtoinvetario.DefaultView.RowFilter = string.Format("CodFamilia={0}", cmbFamilia.SelectedValue.ToString());
                    LoadProdutoinvetario(Produtoinvetario.DefaultView.ToTable());
                }

                if (cmbFamilia.SelectedValue.ToString() != "0" && !string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    Produtoinvetario.DefaultView.RowFilter = string.Format("Descricao like'%{0}%'  and  CodFamilia={1}", pesquisa, cmbFamilia.SelectedValue.ToString());
                    LoadProdutoinvetario(Produtoinvetario.DefaultView.ToTable());
                }

                if (cmbFamilia.SelectedValue.ToString() == "0" && string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    Produtoinvetario.DefaultView.RowFilter = string.Empty;
                    LoadProdutoinvetario(Produtoinvetario.Copy());
                }

            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Finishes the open inventory after the user confirms with Yes. Each stored line is
        /// applied to stock, the document is closed, the page is reset and reloaded, and the report
        /// is offered.
        /// </summary>
        private void Gravar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IdDocumento == "0") return;
                if (System.Windows.Forms.MessageBox.Show("Deseja realmente finalizar o inventário e reajustar o estoque?", "Finalizar inventário",
                    System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No) return;
               

                #region Inventariar Produto
                // Kept because IdDocumento is reset to "0" before the report is shown.
                var NumeroDocumento = IdDocumento;
                DataTable dt = new DataTable();

                string select = " SELECT * FROM stockinventario where CodDocumento=" + Conversor.GetNumero(IdDocumento);

                dt = Conexao.Select(select);

                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    // Column 0 of each stockinventario row is the line code used to load the full
                    // line.
                    var inventario = new StockInventarioRentatix(dt.Rows[i][0]).Get(1);
                    // Stock is adjusted from the counted quantity of each line, using the line's
                    // stock row and unit.
                    StockInventarioRentatix.FazerInventario(Documento.Codigo, inventario.Stock.Codigo, inventario.produtoUnidade.Codigo,
                        inventario.Qtdade, inventario.Descricao);
                }



                DocumentoRentatix.FecharDocumento(Documento.Codigo, 0, "", "");


                // Reset order matters: preenchecombo must be true and Dados3 empty before the
                // reloads, so the warehouse list is rebound and no products are dropped from the
                // list.
                IDarmazenOrigem = "0";
                total = 0;
                DadosRows = null;
                preenchecombo = true;
                IdDocumento = "0";
                GradeProdutoInventario.Columns.Clear();
                GradeProdutoInventario.ItemsSource = null;
                Dados3 = new DataTable();
                LoadComboPerfil();
                LoadDadosinvetariado();
                LoadCombox();
                LoadProdutoinvetarioini();
                showRelatorio(NumeroDocumento);
                // A fresh document has Codigo 0, so the next count in Lancar creates a new
                // inventory.
                Documento = new DocumentoRentatix();
                NumeroDocumento = "0";

                #endregion
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Erro ao finalizar o inventário: " + ex.Message, "Finalizar inventário", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shows the print settings dialog and, unless it is cancelled, opens the inventory report
        /// for the given document with the date chosen there.
        /// </summary>
        private void showRelatorio(string CodDocumento)
        {
            ObteTo.Pages.Dialogo.frmPrintsetting frm = new ObteTo.Pages.Dialogo.frmPrintsetting(ObteTo.Report.DocumentoIdPrint.Inventario, "INVENTÁRIO");

            if (frm.ShowDialog() != true)
                return;

            ObteTo.Report.frmRelatorioView Frm2 = new ObteTo.Report.frmRelatorioView(ObteTo.Report.DocumentoIdPrint.Inventario, CodDocumento, frmPrintsetting.DataPrint2);

            Frm2.ShowDialog();
        }

        /// <summary>
        /// Cancels the open inventory after the user confirms with Yes. Each counted line is
        /// deleted, its stock row's in-inventory flag is cleared, and the document is annulled. The
        /// page then resets the same way as after finishing, with no report.
        /// </summary>
        private void Cancelar_Click(object sender, RoutedEventArgs e)
        {
         
            try
            {
                if (IdDocumento == "0") return;
                if (System.Windows.Forms.MessageBox.Show("Deseja realmente anular este invetário?", "Anular invetário"
                    , System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No) return;


                for (int i = 0; i < Dados3.Rows.Count; i++)
                {
                  // Column 0 of each counted row is the line code. The line is loaded to reach its
                  // stock row before it is deleted.
                  var  _objInventario = new StockInventarioRentatix(Conversor.GetNumero(Dados3.Rows[i][0])).Get(1);
                       StockRentatix _objstock = new StockRentatix(_objInventario.Stock.Codigo).Get(0);
                    _objstock.Inventario = 0;
                    _objstock.Actualizar();
                    Conexao.Delete(StockInventarioRentatix.Tabela, "Codigo=" + _objInventario.Codigo.ToString());

                }

               DocumentoRentatix.AnularDocumentoSaidaStock(Conversor.GetNumero(IdDocumento));



                System.Windows.Forms.MessageBox.Show("Invetário anulada com sucesso!");
                // Same reset and reload sequence as in Gravar, in the same order and for the same
                // reasons.
                IDarmazenOrigem = "0";
                total = 0;
                DadosRows = null;
                preenchecombo = true;
                IdDocumento = "0";
                GradeProdutoInventario.Columns.Clear();
                GradeProdutoInventario.ItemsSource = null;
                Dados3 = new DataTable();
                LoadComboPerfil();
                LoadDadosinvetariado();
                LoadCombox();
                LoadProdutoinvetarioini();
            }
            catch { }
        }
    }
}
