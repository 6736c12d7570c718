/*
 * A WPF page that shows four stock reports (price table, per-warehouse stock control, inventory
 * and merchandise valuation) in the single grid gradeArmazem, choosing the report from the
 * selected tab of tcProdutos. The constructor fills the family and warehouse filter combo boxes
 * first, each headed by a "TODAS" row. It then sets carrega so the tab handler may run, and loads
 * the first report. Each loader records filter captions in Filtros, and the tab handler records
 * the heading in Titulo; the PDF and DOCX buttons pass both with the grid to the exporters. When
 * the page loads, buttons whose tooltip reads "Exportar Docx" are collapsed.
 */
using ObteTo.Utilidades;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Motor = ObteTo.Business.Motor;

namespace ObteTo.Pages.Relatorios
{
    public partial class RelatorioArmamPage : Page
    {
        /// <summary>
        /// Report heading handed to the exporters. TabControl_SelectionChanged sets it before
        /// calling a loader, so it changes even when that loader fails.
        /// </summary>
        string Titulo = "";
        /// <summary>
        /// Filter captions handed to the exporters. Each loader replaces it with two entries,
        /// "Familia : x" and "Armazem : y", where x and y come from column 1 (Descricao) of the
        /// selected combo rows.
        /// </summary>
        string[] Filtros = { "" };
        /// <summary>
        /// False until LoadFiltros has finished in the constructor. While false,
        /// TabControl_SelectionChanged returns at once, so no selection event raised before then
        /// runs a report query against half-filled combo boxes.
        /// </summary>
        bool carrega = false;
        public RelatorioArmamPage()
        {
            InitializeComponent();
            // The combo boxes must be filled before carrega is set, because every loader reads
            // their SelectedIndex, SelectedItem and SelectedValue.
            LoadFiltros();
            carrega = true;
            tcProdutos.SelectedIndex = 0;
            // Called directly with null args so the price table loads even when setting
            // SelectedIndex to its current value raises no event.
            this.TabControl_SelectionChanged(tcProdutos, null);
        }

        /// <summary>
        /// Fills eight combo boxes: a family list and a warehouse list for each of the four tabs.
        /// Tag acts as a filled marker. A box is filled only while its Tag is null, and the Tag is
        /// set to 0 before querying, so a repeated call skips that box even if its fill failed.
        /// Each list starts with id "0" / "TODAS", so index 0 means no filter in every loader. An
        /// exception jumps straight to the empty catch, leaving the remaining boxes unfilled.
        /// </summary>
        private void LoadFiltros()
        {
            try
            {
                string query;
                //------------------------------INVENTARIO MERCADO
                if (CboFamiliaInventarioMercado.Tag == null)
                {
                    CboFamiliaInventarioMercado.Tag = 0;
                    var valuesArr = new DataTable();
                    valuesArr.Columns.Add("id", typeof(string));
                    valuesArr.Columns.Add("Descricao", typeof(string));
                    // The "TODAS" row is added before the query rows so it is always at index 0.
                    // The loaders test the index, not the id, to detect it.
                    valuesArr.Rows.Add("0", "TODAS");
                    var valuesArr2 = new DataTable();
                    query = "SELECT Codigo as id, Descricao FROM familias order by Codigo asc";
                    valuesArr2 = Motor.Conexao.Select(query);
                    // This overload of CopyToDataTable loads rows into valuesArr by column
                    // position, not by name. The query must therefore return the code first and
                    // Descricao second. Because valuesArr has no primary key, every row is
                    // appended after "TODAS". With an empty result nothing is appended and the box
                    // offers only "TODAS".
                    valuesArr2.AsEnumerable().CopyToDataTable(valuesArr, LoadOption.OverwriteChanges);
                    CboFamiliaInventarioMercado.ItemsSource = valuesArr.DefaultView;
                    CboFamiliaInventarioMercado.DisplayMemberPath = "Descricao";
                    // SelectedValue becomes the family code held as a string. LoadTabelaPreco,
                    // LoadControlo and LoadInventario write it straight into their SQL text.
                    CboFamiliaInventarioMercado.SelectedValuePath = "id";
                    CboFamiliaInventarioMercado.SelectedIndex = 0;
                }
                if (CmbarmazemInventarioMercado.Tag == null)
                {
                    CmbarmazemInventarioMercado.Tag = 0;

                    // Lists only the warehouses of the current company, showing description and
                    // location joined by "-". For example, description "A" with a null location
                    // displays as "A-".
                    query = string.Format("SELECT Codigo as IdArmazem, concat(Descricao,'-',if(Localizacao is null, '',Localizacao)) as Descricao FROM armazem  Where CodEmpresa = {0} ",
                        Motor.Empresa.Codigo);
                    var valuesArr = new DataTable();
                    valuesArr.Columns.Add("IdArmazem", typeof(string));
                    valuesArr.Columns.Add("Descricao", typeof(string));
                    valuesArr.Rows.Add("0", "TODAS");
                    var valuesArr2 = new DataTable();
                    valuesArr2 = Motor.Conexao.Select(query);
                    valuesArr2.AsEnumerable().CopyToDataTable(valuesArr, LoadOption.OverwriteChanges);
                    CmbarmazemInventarioMercado.ItemsSource = valuesArr.DefaultView;
                    CmbarmazemInventarioMercado.DisplayMemberPath = "Descricao";
                    // The selected IdArmazem feeds the "stock.CodArmazem=" clause of the loaders.
                    CmbarmazemInventarioMercado.SelectedValuePath = "IdArmazem";
                    CmbarmazemInventarioMercado.SelectedIndex = 0;
                }
                //------------------------------INVENTARIO
                if (CboFamiliaInventario.Tag == null)
                {
                    // Same pattern for the inventory tab, built as its own table and view so that
                    // this box keeps its own selection and items.
                    CboFamiliaInventario.Tag = 0;
                    var valuesArr = new DataTable();
                    valuesArr.Columns.Add("id", typeof(string));
                    valuesArr.Columns.Add("Descricao", typeof(string));
                    valuesArr.Rows.Add("0", "TODAS");
                    var valuesArr2 = new DataTable();
                    query = "SELECT Codigo as id, Descricao FROM familias order by Codigo asc";
                    valuesArr2 = Motor.Conexao.Select(query);
                    valuesArr2.AsEnumerable().CopyToDataTable(valuesArr, LoadOption.OverwriteChanges);
                    CboFamiliaInventario.ItemsSource = valuesArr.DefaultView;
                    CboFamiliaInventario.DisplayMemberPath = "Descricao";
                    CboFamiliaInventario.SelectedValuePath = "id";
                    CboFamiliaInventario.SelectedIndex = 0;
                }
                if (CmbarmazemInventario.Tag == null)
                {
                    CmbarmazemInventario.Tag = 0;

                    query = string.Format("SELECT Codigo as IdArmazem, concat(Descricao,'-',if(Localizacao is null, '',Localizacao)) as Descricao FROM armazem  Where CodEmpresa = {0} ",
                        Motor.Empresa.Codigo);
                    var valuesArr = new DataTable();
                    valuesArr.Columns.Add("IdArmazem", typeof(string));
                    valuesArr.Columns.Add("Descricao", typeof(string));
                    valuesArr.Rows.Add("0", "TODAS");
                    var valuesArr2 = new DataTable();
                    valuesArr2 = Motor.Conexao.Select(query);
                    valuesArr2.AsEnumerable().CopyToDataTable(valuesArr, LoadOption.OverwriteChanges);
                    CmbarmazemInventario.ItemsSource = valuesArr.DefaultView;
                    CmbarmazemInventario.DisplayMemberPath = "Descricao";
                    CmbarmazemInventario.SelectedValuePath = "IdArmazem";
                    CmbarmazemInventario.SelectedIndex = 0;
                }
                //------------------------CONTROLO
                if (CboFamiliaContrlo.Tag == null)
                {
                    CboFamiliaContrlo.Tag = 0;
                    var valuesArr = new DataTable();
                    valuesArr.Columns.Add("id", typeof(string));
                    valuesArr.Columns.Add("Descricao", typeof(string));
                    valuesArr.Rows.Add("0", "TODAS");
                    var valuesArr2 = new DataTable();
                    // Unlike the other three family lists, this query has no ORDER BY, so the rows
                    // after "TODAS" come in whatever order the database returns.
                    query = "SELECT Codigo as id, Descricao FROM familias ";
                    valuesArr2 = Motor.Conexao.Select(query);
                    valuesArr2.AsEnumerable().CopyToDataTable(valuesArr, LoadOption.OverwriteChanges);
                    CboFamiliaContrlo.ItemsSource = valuesArr.DefaultView;
                    CboFamiliaContrlo.DisplayMemberPath = "Descricao";
                    CboFamiliaContrlo.SelectedValuePath = "id";
                    CboFamiliaContrlo.SelectedIndex = 0;
                }
                if (CmbarmazemControlo.Tag == null)
                {
                    CmbarmazemControlo.Tag = 0;
                    query = string.Format("SELECT Codigo as IdArmazem, concat(Descricao,'-',if(Localizacao is null, '',Localizacao)) as Descricao FROM armazem Where CodEmpresa = {0} ",
                        Motor.Empresa.Codigo);
                    var valuesArr = new DataTable();
                    valuesArr.Columns.Add("IdArmazem", typeof(string));
                    valuesArr.Columns.Add("Descricao", typeof(string));
                    valuesArr.Rows.Add("0", "TODAS");
                    var valuesArr2 = new DataTable();
                    valuesArr2 = Motor.Conexao.Select(query);
                    valuesArr2.AsEnumerable().CopyToDataTable(valuesArr, LoadOption.OverwriteChanges);
                    CmbarmazemControlo.ItemsSource = valuesArr.DefaultView;
                    CmbarmazemControlo.DisplayMemberPath = "Descricao";
                    CmbarmazemControlo.SelectedValuePath = "IdArmazem";
                    CmbarmazemControlo.SelectedIndex = 0;
                }
                //------------------------------TABELA PREÇO
                if (CboFamiliaPreco.Tag == null)
                {
                    CboFamiliaPreco.Tag = 0;
                    var valuesArr = new DataTable();
                    valuesArr.Columns.Add("id", typeof(string));
                    valuesArr.Columns.Add("Descricao", typeof(string));
                    valuesArr.Rows.Add("0", "TODAS");
                    var valuesArr2 = new DataTable();
                    query = "SELECT Codigo as id, Descricao FROM familias order by Codigo asc";
                    valuesArr2 = Motor.Conexao.Select(query);
                    valuesArr2.AsEnumerable().CopyToDataTable(valuesArr, LoadOption.OverwriteChanges);
                    CboFamiliaPreco.ItemsSource = valuesArr.DefaultView;
                    CboFamiliaPreco.DisplayMemberPath = "Descricao";
                    CboFamiliaPreco.SelectedValuePath = "id";
                    CboFamiliaPreco.SelectedIndex = 0;
                }
                if (CmbarmazemPreco.Tag == null)
                {
                    CmbarmazemPreco.Tag = 0;
                    query = string.Format("SELECT Codigo as IdArmazem, concat(Descricao,'-',if(Localizacao is null, '',Localizacao)) as Descricao FROM armazem where CodEmpresa = {0} ",
                        Motor.Empresa.Codigo);
                    var valuesArr = new DataTable();
                    valuesArr.Columns.Add("IdArmazem", typeof(string));
                    valuesArr.Columns.Add("Descricao", typeof(string));
                    valuesArr.Rows.Add("0", "TODAS");
                    var valuesArr2 = new DataTable();
                    valuesArr2 = Motor.Conexao.Select(query);
                    valuesArr2.AsEnumerable().CopyToDataTable(valuesArr, LoadOption.OverwriteChanges);
                    CmbarmazemPreco.ItemsSource = valuesArr.DefaultView;
                    CmbarmazemPreco.DisplayMemberPath = "Descricao";
                    CmbarmazemPreco.SelectedValuePath = "IdArmazem";
                    CmbarmazemPreco.SelectedIndex = 0;
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Re-runs the report of whichever tab is selected, passing tcProdutos and the args on.
        /// TabControl_SelectionChanged uses neither.
        /// </summary>
        private void cboContaFluxoCaixa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.TabControl_SelectionChanged(tcProdutos, e);
        }

        /// <summary>
        /// Maps the tab index to a heading and loader: 0 price table, 1 stock control, 2 inventory,
        /// 3 valuation. Any other index leaves Titulo and the grid as they were. Exceptions are
        /// swallowed, so the grid keeps the previous report.
        /// </summary>
        void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!carrega)
                {
                    return;
                }
                if (tcProdutos.SelectedIndex == 0)
                {
                    Titulo = "TABELA DE PREÇOS";
                    LoadTabelaPreco();
                }
                else if (tcProdutos.SelectedIndex == 1)
                {
                    Titulo = "CONTROLO DE ESTOQUE POR ARMAZEM";
                    LoadControlo();
                }
                else if (tcProdutos.SelectedIndex == 2)
                {
                    Titulo = "INVENTARIO";
                    LoadInventario();
                }
                else if (tcProdutos.SelectedIndex == 3)
                {
                    Titulo = "INVENTÁRIO DE VALORIZAÇÃO DE MERCADORIA";
                    LoadInventarioMercado();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets its data from RelatoriosDados.ValorizacaoMercadoria rather than inline SQL, and
        /// shows five columns: description, family, cost, price and quantity.
        /// </summary>
        void LoadInventarioMercado()
        {
            try
            {
                Filtros = new string[2];
                // If nothing is selected the caption ends right after "Familia : ".
                Filtros[0] = "Familia : " + (CboFamiliaInventarioMercado.SelectedItem == null ? "" : ((DataRowView)CboFamiliaInventarioMercado.SelectedItem)[1]);
                Filtros[1] = "Armazem : " + (CmbarmazemInventarioMercado.SelectedItem == null ? "" : ((DataRowView)CmbarmazemInventarioMercado.SelectedItem)[1]);
                // The captions are recorded before this check, so an export still carries them
                // when the grid is absent.
                if (gradeArmazem == null) return;
                // Index 0 ("TODAS") is passed as null to request no filter. Otherwise the selected
                // code is passed as SelectedValue, a string.
                var dt = RelatoriosDados.ValorizacaoMercadoria(CboFamiliaInventarioMercado.SelectedIndex == 0 ? null : CboFamiliaInventarioMercado.SelectedValue, CmbarmazemInventarioMercado.SelectedIndex == 0 ? null : CmbarmazemInventarioMercado.SelectedValue);

                // The previous report's view and columns are removed first. The columns are then
                // rebuilt by hand and bound by name to the result columns, since each report
                // returns a different column set.
                gradeArmazem.ItemsSource = null;
                gradeArmazem.Columns.Clear();

                gradeArmazem.ItemsSource = dt.DefaultView;

                gradeArmazem.Columns.Add(new DataGridTextColumn() { Binding = new Binding("Descricao"), Header = "DESCRIÇÃO" });
                gradeArmazem.Columns.Add(new DataGridTextColumn() { Binding = new Binding("familia"), Header = "FAMÍLIA" });
                gradeArmazem.Columns.Add(new DataGridTextColumn() { Binding = new Binding("Custo"), Header = "CUSTO" });
                gradeArmazem.Columns.Add(new DataGridTextColumn() { Binding = new Binding("PrecoVenda"), Header = "PREÇO" });
                gradeArmazem.Columns.Add(new DataGridTextColumn() { Binding = new Binding("Qtdade"), Header = "QTDADE" });

            }
            catch
            {
            }
        }

        /// <summary>
        /// Sums stockentrada.Actual per product, over entries whose document is in the FECHADO
        /// state or that have no document. Only active stock (status 1) in the current company's
        /// warehouses counts. Rows are ordered by product description.
        /// </summary>
        void LoadInventario()
        {
            try
            {
                string query = string.Empty;
                Filtros = new string[2];
                Filtros[0] = "Familia : " + (CboFamiliaInventario.SelectedItem == null ? "" : ((DataRowView)CboFamiliaInventario.SelectedItem)[1]);
                Filtros[1] = "Armazem : " + (CmbarmazemInventario.SelectedItem == null ? "" : ((DataRowView)CmbarmazemInventario.SelectedItem)[1]);
                // When a family is chosen, the clause also keeps rows whose product code is null.
                // For example, code "3" gives " and (produtos.CodFamilia=3 or produtos.Codigo is
                // null)".
                var cmbFamilia = CboFamiliaInventario.SelectedIndex == 0 ? "" : string.Format(" and (produtos.CodFamilia={0} or produtos.Codigo is null)", CboFamiliaInventario.SelectedValue);
                // For example, warehouse code "2" gives " and stock.CodArmazem=2". Without it,
                // quantities are summed across all of the company's warehouses, because the
                // grouping is by product only.
                var cmbArmazem = CmbarmazemInventario.SelectedIndex == 0 ? "" : string.Format(" and stock.CodArmazem={0}", CmbarmazemInventario.SelectedValue);
                // {0} is the id returned for the FECHADO status, {1} the warehouse clause, {2} the
                // company code and {3} the family clause. The left join on documentos, together
                // with "or ... is null", keeps entries that have no document.
                query = string.Format(@"SELECT produtos.Descricao, sum(stockentrada.Actual) as Qtdade 
                        FROM stockentrada
                        inner join stock on stock.Codigo = stockentrada.CodStock
                        inner join armazem on armazem.Codigo = stock.CodArmazem
                        inner join produtos on stock.CodProduto = produtos.Codigo
                        left join familias on produtos.CodFamilia = familias.Codigo
                        left join documentos on documentos.Codigo = stockentrada.CodDocumento
                        where (documentos.CodEstado={0} or documentos.codEstado is null)
                        {1}
                        and armazem.Codempresa = {2} and  stock.status = 1
                        {3}
                        group by produtos.Codigo
                        order by produtos.Descricao
                 ",
                     EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO),
                     cmbArmazem,
                      Motor.Empresa.Codigo,
                      cmbFamilia);
                if (gradeArmazem == null) return;
                var dt = Motor.Conexao.Select(query);

                gradeArmazem.ItemsSource = null;
                gradeArmazem.Columns.Clear();

                gradeArmazem.ItemsSource = dt.DefaultView;

                gradeArmazem.Columns.Add(new DataGridTextColumn() { Binding = new Binding("Descricao"), Header = "DESCRIÇÃO" });
                gradeArmazem.Columns.Add(new DataGridTextColumn() { Binding = new Binding("Qtdade"), Header = "QTDADE" });

            }
            catch
            {
            }
        }
        /// <summary>
        /// Like LoadInventario, but it reaches the product through the entry's produtounidade
        /// instead of stock.CodProduto, and it adds the family description as a third grid column.
        /// </summary>
        void LoadControlo()
        {
            try
            {
                string query = string.Empty;
                Filtros = new string[2];
                Filtros[0] = "Familia : " + (CboFamiliaContrlo.SelectedItem == null ? "" : ((DataRowView)CboFamiliaContrlo.SelectedItem)[1]);
                Filtros[1] = "Armazem : " + (CmbarmazemControlo.SelectedItem == null ? "" : ((DataRowView)CmbarmazemControlo.SelectedItem)[1]);
                // When a family is chosen, products with family code 0 are kept as well. For
                // example, "5" gives " and (produtos.CodFamilia=5 or  produtos.CodFamilia = 0)".
                var cmbFamilia = CboFamiliaContrlo.SelectedIndex == 0 ? "" : string.Format(" and (produtos.CodFamilia={0} or  produtos.CodFamilia = 0)", CboFamiliaContrlo.SelectedValue);
                var cmbArmazem = CmbarmazemControlo.SelectedIndex == 0 ? "" : string.Format(" and stock.CodArmazem={0}", CmbarmazemControlo.SelectedValue);
                // The inner joins mean a product appears only if it has at least one stock entry
                // with a matching unit. The left join on familias keeps products whose family row
                // is missing, showing an empty family.
                query = string.Format(@"SELECT produtos.Descricao, sum(stockentrada.Actual) as Qtdade, 
                        familias.Descricao as familia  FROM stockentrada
                        inner join produtounidade on produtounidade.Codigo = stockentrada.CodProdutoUnidade
                        inner join produtos on produtounidade.CodProduto = produtos.Codigo
                        inner join stock on stock.Codigo = stockentrada.CodStock
                        inner join armazem on armazem.Codigo = stock.CodArmazem
                        left join familias on produtos.CodFamilia = familias.Codigo
                        left join documentos on documentos.Codigo = stockentrada.CodDocumento
                        where (documentos.CodEstado={0} or documentos.CodEstado is null )
                       {1}
             and armazem.Codempresa = {2}  and  stock.status = 1
                        {3}
                        group by produtos.Codigo
                        order by produtos.Descricao
                 ",
                     EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO),
                     cmbArmazem,
                      Motor.Empresa.Codigo,
                      cmbFamilia);
                if (gradeArmazem == null) return;
                var dt = Motor.Conexao.Select(query);

                gradeArmazem.ItemsSource = null;
                gradeArmazem.Columns.Clear();

                gradeArmazem.ItemsSource = dt.DefaultView;

                gradeArmazem.Columns.Add(new DataGridTextColumn() { Binding = new Binding("Descricao"), Header = "DESCRIÇÃO" });
                gradeArmazem.Columns.Add(new DataGridTextColumn() { Binding = new Binding("familia"), Header = "FAMÍLIA" });
                gradeArmazem.Columns.Add(new DataGridTextColumn() { Binding = new Binding("Qtdade"), Header = "QTDADE" });

            }
            catch
            {
            }
        }
        /// <summary>
        /// Lists sale prices for non-service products (Servico=0) held in active stock of the
        /// current company.
        /// </summary>
        void LoadTabelaPreco()
        {
            try
            {
                string query = string.Empty;
                Filtros = new string[2];
                Filtros[0] = "Familia : " + (CboFamiliaPreco.SelectedItem == null ? "" : ((DataRowView)CboFamiliaPreco.SelectedItem)[1]);
                Filtros[1] = "Armazem : " + (CmbarmazemPreco.SelectedItem == null ? "" : ((DataRowView)CmbarmazemPreco.SelectedItem)[1]);
                var cmbFamilia = CboFamiliaPreco.SelectedIndex == 0 ? "" : string.Format(" and produtos.CodFamilia={0}", CboFamiliaPreco.SelectedValue);
                var cmbArmazem = CmbarmazemPreco.SelectedIndex == 0 ? "" : string.Format(" and stock.CodArmazem={0}", CmbarmazemPreco.SelectedValue);
                // The placeholder order differs from the other loaders: {0} is the company, {1}
                // the warehouse clause and {2} the family clause. Grouping by stock record and
                // unit gives one row per pair, so a product with stock records in two warehouses
                // can appear twice under "TODAS". The price is 0.00 for a variable service, and
                // also when no unit price is found, including stock with no entries at all because
                // of the left joins.
                query = string.Format(@"SELECT produtos.Descricao, 
                    if(produtos.ServicoVariavel=1 or produtounidade.PrecoVenda is null,0.00,produtounidade.PrecoVenda) as PrecoVenda  
                    FROM stock
                    inner join armazem on armazem.Codigo = stock.CodArmazem
                    left join stockentrada on stockentrada.CodStock = stock.Codigo
                    inner join produtos on produtos.Codigo = stock.CodProduto
                    left join produtounidade on produtounidade.Codigo = stockentrada.CodProdutoUnidade
                    where armazem.Codempresa = {0} {1}
                    and produtos.Servico=0  and  stock.status = 1 
                    {2}
                    group by stock.Codigo, produtounidade.Codigo
                    order by produtos.Descricao
                 ",
                                    Motor.Empresa.Codigo,
                                    cmbArmazem,
                                    cmbFamilia);
                if (gradeArmazem == null) return;
                var dt = Motor.Conexao.Select(query);

                gradeArmazem.ItemsSource = null;
                gradeArmazem.Columns.Clear();

                gradeArmazem.ItemsSource = dt.DefaultView;

                gradeArmazem.Columns.Add(new DataGridTextColumn() { Binding = new Binding("Descricao"), Header = "DESCRIÇÃO" });
                gradeArmazem.Columns.Add(new DataGridTextColumn() { Binding = new Binding("PrecoVenda"), Header = "PREÇO" });

            }
            catch
            {

            }
        }
        /// <summary>
        /// Exports what the grid currently shows, with the heading and captions left by the last
        /// tab load.
        /// </summary>
        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            Utilidades.ExportadorPDF.ExportarDataGridParaPDF(gradeArmazem, Titulo, Filtros);
        }
        /// <summary>
        /// Same as Pdf_Click but produces a DOCX file. The handler still works if its button has
        /// been collapsed by EsconderBotoesDocx.
        /// </summary>
        private void Docx_Click(object sender, RoutedEventArgs e)
        {
            Utilidades.ExportadorDOCX.ExportarDataGridParaDOCX(gradeArmazem, Titulo, Filtros);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Run on Loaded so the visual tree exists. Only elements present in the tree at this
            // moment are visited.
            EsconderBotoesDocx(this);
        }
         /// <summary>
         /// Walks the visual tree depth first from parent and collapses every Button whose tooltip
         /// text is exactly "Exportar Docx". A null tooltip yields null and is skipped.
         /// </summary>
         private void EsconderBotoesDocx(DependencyObject parent)
        {
            var childCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is Button btn && btn.ToolTip?.ToString() == "Exportar Docx")
                {
                    btn.Visibility = Visibility.Collapsed;
                }

                // Recurses into every child, including buttons just collapsed, so nested matches
                // are found too.
                EsconderBotoesDocx(child);
            }
        }
    }
}
