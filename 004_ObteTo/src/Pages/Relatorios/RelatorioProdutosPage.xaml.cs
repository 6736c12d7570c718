/*
 * Builds a product report page in which one DataGrid, gradeProdutos, is filled and given new
 * columns for whichever tab of tcProdutos is selected. Both constructors set the date pickers to
 * today and fill the warehouse and family combo boxes through LoadFiltros. Only after that do they
 * set carregar, and from then on TabControl_SelectionChanged maps the tab index to a title and a
 * Load method. Each Load method builds SQL from the filter controls, or calls RelatoriosDados, and
 * rebinds the grid to the resulting DataTable. The other event handlers all send control back
 * through TabControl_SelectionChanged, and the PDF and DOCX exporters receive the grid with Titulo
 * and Filtros.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Pages.Dialogo;
using ObteTo.Utilidades;
using static EvsaLin.EstadoRentatix;

namespace ObteTo.Pages.Relatorios
{
    public partial class RelatorioProdutosPage : Page
    {

        public string Filter { get; private set; }
        /// <summary>
        /// Report heading chosen by TabControl_SelectionChanged before it calls a Load method, then
        /// passed to both exporters. It stays empty until a report has been dispatched.
        /// </summary>
        string Titulo = "";
        /// <summary>
        /// A single empty string handed unchanged to both exporters; nothing in this page adds to
        /// it.
        /// </summary>
        string[] Filtros = { "" };
        /// <summary>
        /// Stays false while the constructor runs, so events raised by InitializeComponent or by
        /// setting SelectedDate cannot start a query before LoadFiltros has filled the combo boxes
        /// that the queries read.
        /// </summary>
        bool carregar = false;
        public RelatorioProdutosPage()
        {
            InitializeComponent();

            // Each start and end picker begins on today. The Load methods pass the start date with
            // true and the end date with false to Conversor.GetDataTimeMysqlStartAnd before
            // putting both in a BETWEEN clause. The ABC end picker limits its calendar with
            // DisplayDateStart, while the other end pickers limit theirs with DisplayDateEnd.
            dtInicioAbc.DisplayDateEnd = DateTime.Now;
            dtInicioAbc.SelectedDate = DateTime.Now;
            dtFimAbc.DisplayDateStart = DateTime.Now;
            dtFimAbc.SelectedDate = DateTime.Now;

            dtInicioEntrada.DisplayDateEnd = DateTime.Now;
            dtInicioEntrada.SelectedDate = DateTime.Now;
            dtFimEntrada.DisplayDateEnd = DateTime.Now;
            dtFimEntrada.SelectedDate = DateTime.Now;

            dtInicioHistorico.DisplayDateEnd = DateTime.Now;
            dtInicioHistorico.SelectedDate = DateTime.Now;
            dtFimHistorico.DisplayDateEnd = DateTime.Now;
            dtFimHistorico.SelectedDate = DateTime.Now;

            dtInicioNaoMovimentado.DisplayDateEnd = DateTime.Now;
            dtInicioNaoMovimentado.SelectedDate = DateTime.Now;
            dtFimNaoMovimentado.DisplayDateEnd = DateTime.Now;
            dtFimNaoMovimentado.SelectedDate = DateTime.Now;



            // Must come before carregar is set, because every SQL-building Load method
            // interpolates a combo box's SelectedValue.
            LoadFiltros();
            carregar = true;
            // Now that carregar is true, a change of selection here goes through
            // TabControl_SelectionChanged, which loads the product list (index 0).
            tcProdutos.SelectedIndex = 0;
        }

        /// <summary>
        /// Each combo box is filled at most once, and its Tag acts as the "already filled" marker.
        /// Tag is set to 0 before the query runs, so if the query throws, the catch leaves that
        /// combo box empty and later calls do not try again.
        /// </summary>
        private void LoadFiltros()
        {
            try
            {
                string sql = "";
                if (CmbarmazemNaoMovimentado.Tag == null)
                {
                    CmbarmazemNaoMovimentado.Tag = 0;
                    // MySQL CONCAT returns NULL when any argument is NULL, so a missing
                    // Localizacao is replaced with ''. For example, Descricao "Central" with a
                    // null Localizacao is shown as "Central-".
                    sql = "SELECT Codigo as IdArmazem, concat(Descricao,'-',if(Localizacao is null, '',Localizacao)) as Descricao FROM armazem ";
                    DataTable dt2 = Conexao.Select(sql);
                    CmbarmazemNaoMovimentado.ItemsSource = dt2.DefaultView;
                    CmbarmazemNaoMovimentado.DisplayMemberPath = "Descricao";
                    CmbarmazemNaoMovimentado.SelectedValuePath = "IdArmazem";
                    // The first warehouse is selected by default, so the reports start with a
                    // concrete warehouse. If the table returns no rows, SelectedValue stays null
                    // and is interpolated into the SQL as empty text.
                    CmbarmazemNaoMovimentado.SelectedIndex = 0;
                }
                if (CmbarmazemApoio.Tag == null)
                {
                    CmbarmazemApoio.Tag = 0;
                    // The warehouse list for the support report is limited to the current company
                    // (Empresa.Codigo). The lists for not-moved, expired, near-expiry and entry
                    // reports include every warehouse.
                    sql = $"SELECT Codigo as IdArmazem, concat(Descricao,'-',if(Localizacao is null, '',Localizacao)) as Descricao FROM armazem  where CodEmpresa = {Empresa.Codigo}  ";
                    DataTable dt2 = Conexao.Select(sql);
                    CmbarmazemApoio.ItemsSource = dt2.DefaultView;
                    CmbarmazemApoio.DisplayMemberPath = "Descricao";
                    CmbarmazemApoio.SelectedValuePath = "IdArmazem";
                    CmbarmazemApoio.SelectedIndex = 0;
                }
                if (CmbarmazemExpirados.Tag == null)
                {
                    CmbarmazemExpirados.Tag = 0;
                    sql = "SELECT Codigo as IdArmazem, concat(Descricao,'-',if(Localizacao is null, '',Localizacao)) as Descricao FROM armazem ";
                    DataTable dt2 = Conexao.Select(sql);
                    CmbarmazemExpirados.ItemsSource = dt2.DefaultView;
                    CmbarmazemExpirados.DisplayMemberPath = "Descricao";
                    CmbarmazemExpirados.SelectedValuePath = "IdArmazem";
                    CmbarmazemExpirados.SelectedIndex = 0;
                }
                if (CmbarmazemPrestes.Tag == null)
                {
                    CmbarmazemPrestes.Tag = 0;
                    sql = "SELECT Codigo as IdArmazem, concat(Descricao,'-',if(Localizacao is null, '',Localizacao)) as Descricao FROM armazem ";
                    DataTable dt2 = Conexao.Select(sql);
                    CmbarmazemPrestes.ItemsSource = dt2.DefaultView;
                    CmbarmazemPrestes.DisplayMemberPath = "Descricao";
                    CmbarmazemPrestes.SelectedValuePath = "IdArmazem";
                    CmbarmazemPrestes.SelectedIndex = 0;
                }

                if (CmbarmazemEntrada.Tag == null)
                {
                    CmbarmazemEntrada.Tag = 0;
                    sql = "SELECT Codigo as IdArmazem, concat(Descricao,'-',if(Localizacao is null, '',Localizacao)) as Descricao FROM armazem ";
                    DataTable dt2 = Conexao.Select(sql);
                    CmbarmazemEntrada.ItemsSource = dt2.DefaultView;
                    CmbarmazemEntrada.DisplayMemberPath = "Descricao";
                    CmbarmazemEntrada.SelectedValuePath = "IdArmazem";
                    CmbarmazemEntrada.SelectedIndex = 0;
                }

                if (Cmbarmazem.Tag == null)
                {
                    Cmbarmazem.Tag = 0;
                    // The product-list warehouse list is also limited to the current company, but
                    // it shows the bare description without the location.
                    sql = $"SELECT Codigo as IdArmazem, Descricao FROM armazem where CodEmpresa = {Empresa.Codigo} ";
                    DataTable dt2 = Conexao.Select(sql);
                    Cmbarmazem.ItemsSource = dt2.DefaultView;
                    Cmbarmazem.DisplayMemberPath = "Descricao";
                    Cmbarmazem.SelectedValuePath = "IdArmazem";
                    Cmbarmazem.SelectedIndex = 0;

                }
                if (CboFamilia.Tag == null)
                {
                    // A synthetic "TODAS" row with code "0" goes first, and the database families
                    // are appended after it. LoadListaProdutos treats SelectedIndex 0 as "no
                    // family filter" instead of reading that code.
                    CboFamilia.Tag = 0;
                    sql = "SELECT Codigo , Descricao FROM familias; ";
                    DataTable DtFamilia = new DataTable();
                    // Both columns are typed as string, so family codes copied in from the query
                    // become strings, to match the "0" placeholder row.
                    DtFamilia.Columns.Add("Codigo", typeof(String));
                    DtFamilia.Columns.Add("Descricao", typeof(String));
                    DtFamilia.Rows.Add("0", "TODAS");
                    DataTable dta = new DataTable();
                    dta = Conexao.Select(sql);
                    dta.AsEnumerable().CopyToDataTable(DtFamilia, LoadOption.OverwriteChanges);
                    CboFamilia.ItemsSource = DtFamilia.DefaultView;
                    CboFamilia.DisplayMemberPath = "Descricao";
                    CboFamilia.SelectedValuePath = "Codigo";
                    CboFamilia.SelectedIndex = 0;
                }
            }
            catch
            {


            }
        }

        /// <summary>
        /// Performs the same setup as the parameterless constructor, then picks the starting tab:
        /// page 1 opens index 4 (EXPIRADOS) and page 2 opens index 3 (PRESTES A EXPIRAR). Any other
        /// value leaves whatever tab the markup selects.
        /// </summary>
        public RelatorioProdutosPage(int page)
        {
            InitializeComponent();
            dtInicioAbc.DisplayDateEnd = DateTime.Now;
            dtInicioAbc.SelectedDate = DateTime.Now;
            dtFimAbc.DisplayDateStart = DateTime.Now;
            dtFimAbc.SelectedDate = DateTime.Now;

            dtInicioEntrada.DisplayDateEnd = DateTime.Now;
            dtInicioEntrada.SelectedDate = DateTime.Now;
            dtFimEntrada.DisplayDateEnd = DateTime.Now;
            dtFimEntrada.SelectedDate = DateTime.Now;

            dtInicioHistorico.DisplayDateEnd = DateTime.Now;
            dtInicioHistorico.SelectedDate = DateTime.Now;
            dtFimHistorico.DisplayDateEnd = DateTime.Now;
            dtFimHistorico.SelectedDate = DateTime.Now;

            dtInicioNaoMovimentado.DisplayDateEnd = DateTime.Now;
            dtInicioNaoMovimentado.SelectedDate = DateTime.Now;
            dtFimNaoMovimentado.DisplayDateEnd = DateTime.Now;
            dtFimNaoMovimentado.SelectedDate = DateTime.Now;
            LoadFiltros();
            carregar = true;
            // The tab is switched only after carregar is true, so the new selection loads its
            // report straight away.
            switch (page)
            {
                case 1:
                    tcProdutos.SelectedIndex = 4;
                    break;
                case 2:
                    tcProdutos.SelectedIndex = 3;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reloads whatever tab is currently selected. The event args are passed along, but the
        /// dispatcher ignores them.
        /// </summary>
        private void dtInicioLucro_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, e);
        }

        private void dtFimLucro_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, e);
        }
        /// <summary>
        /// Reads only tcProdutos.SelectedIndex and ignores sender and e, which is why the other
        /// handlers can call it with null arguments as a shared refresh. Indices outside 0 to 7 do
        /// nothing, and nothing runs at all until carregar is true.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!carregar)
                return;
            if (tcProdutos.SelectedIndex == 0)
            {
                Titulo = "LISTA DE PRODUTOS";

                LoadListaProdutos();
            }
            else if (tcProdutos.SelectedIndex == 1)
            {
                Titulo = "CURVA ABC";
                LoadAbc();
            }
            else if (tcProdutos.SelectedIndex == 2)
            {
                Titulo = "PRODUTOS ENTRADA";
                LoadProdutosEntrada();
            }
            else if (tcProdutos.SelectedIndex == 3)
            {
                Titulo = "PRESTES A EXPIRAR";
                LoadPrestesExpirar();

            }
            else if (tcProdutos.SelectedIndex == 4)
            {
                Titulo = "EXPIRADOS";
                LoadExpirados();
            }
            else if (tcProdutos.SelectedIndex == 5)
            {
                Titulo = "HISTORICO";
                LoadHisrorico();

            }
            else if (tcProdutos.SelectedIndex == 6)
            {
                Titulo = "APOIO";
                LoadApoio();
            }
            else if (tcProdutos.SelectedIndex == 7)
            {
                Titulo = "PRODUTOS NÃO MOVIMENTADOS";
                LoadNaoMovimentado();
            }

        }
        /// <summary>
        /// Lists exit lines (stocksaida) from closed documents in the chosen warehouse, joined
        /// through stocksaidaentrada to entries that still hold stock and to active stock rows.
        /// Products returned by the inner NOT IN subquery are left out. txtNumNaoMovimentado.Value
        /// serves twice: as the HAVING threshold and as the LIMIT. For example, with 5, a product
        /// is excluded if, in the chosen warehouse and date range, it has an exit line on a
        /// CREDITO-type document whose summed quantity exceeds 5. At most 5 rows are returned.
        /// </summary>
        private void LoadNaoMovimentado()
        {
            try
            {
                string sql = string.Empty;
                // Results are grouped by exit line and product, and the quantity column is the sum
                // of stockentrada.Actual over the entries linked to that exit line.
                sql = string.Format($@"SELECT produtos.Codigo as IdProduto, documentos.Data, produtos.Descricao, 
                        sum(stockentrada.Actual) as QDT from stocksaida
                        join produtounidade on produtounidade.Codigo = stocksaida.CodProdutoUnidade 
                        join produtos on produtos.Codigo = produtounidade.CodProduto
                        join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                        join stockentrada on stockentrada.Codigo = stocksaidaentrada.CodStockEntrada  
                        join stock on stock.Codigo = stockentrada.CodStock
                        join documentos on stocksaida.CodDocumento = documentos.Codigo
                        where(produtos.Codigo NOT in (
                        SELECT stock.CodProduto from stocksaida 
                        join documentos on stocksaida.CodDocumento = documentos.Codigo
                        join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                        JOIN stockentrada ON stockentrada.Codigo = stocksaidaentrada.CodStockEntrada 
                        join stock on stock.Codigo = stockentrada.CodStock
                        JOIN tipodocumento ON tipodocumento.Codigo = documentos.CodTipoDocumento 
                        WHERE documentos.Data between '{Conversor.GetDataTimeMysqlStartAnd(dtInicioNaoMovimentado.SelectedDate.Value, true)}' and '{Conversor.GetDataTimeMysqlStartAnd(dtFimNaoMovimentado.SelectedDate.Value, false)}' 
                        and tipodocumento.Financeiro like 'CREDITO'
                        and stockentrada.Actual > 0 and stock.CodArmazem = {CmbarmazemNaoMovimentado.SelectedValue} 
                        GROUP BY stocksaidaentrada.CodStockSaida,stock.CodProduto HAVING(SUM(stocksaida.Qtdade)) >  {txtNumNaoMovimentado.Value}
                        )) 
                        and stockentrada.Actual > 0  and  stock.status = 1 
                        and  documentos.CodEstado={GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO)}
                        and stock.CodArmazem = {CmbarmazemNaoMovimentado.SelectedValue} GROUP BY stocksaidaentrada.CodStockSaida,stock.CodProduto limit {txtNumNaoMovimentado.Value}
                 ");
                var dt = Conexao.Select(sql);

                // Columns are rebuilt on every load because each report returns different column
                // aliases. The bindings below must match those SQL aliases exactly.
                gradeProdutos.Columns.Clear();
                gradeProdutos.ItemsSource = dt.DefaultView;

                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Data"), Header = "ULTÍMO MOVIMENTO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Descricao"), Header = "DESCRIÇÃO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("QDT"), Header = "QTDADE ACTUAL" });
            }
            catch
            {

            }
        }
        /// <summary>
        /// Shows the stock on hand per product in the support warehouse. It sums
        /// stockentrada.Actual over entries from closed documents of the current company that sit
        /// on active stock rows, with one row per product, ordered by description.
        /// </summary>
        private void LoadApoio()
        {
            try
            {
                string sql = string.Empty;
                sql = string.Format($@"SELECT produtos.Descricao, sum(stockentrada.Actual) as Qtdade FROM stockentrada
                        inner join produtounidade on produtounidade.Codigo = stockentrada.CodProdutoUnidade
                        inner join produtos on produtounidade.CodProduto = produtos.Codigo
                        inner join familias on produtos.CodFamilia = familias.Codigo
                        inner join documentos on documentos.Codigo = stockentrada.CodDocumento
                        inner join stock on stock.Codigo = stockentrada.CodStock
                        where documentos.CodEstado={GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO)} 
                        and stock.CodArmazem={CmbarmazemApoio.SelectedValue}  and  stock.status = 1 
                        and documentos.Codempresa = {Empresa.Codigo}
                        group by stock.CodProduto
                        order by produtos.Descricao
                 ");
                var dt = Conexao.Select(sql);

                // Clearing ItemsSource before Columns drops the old view first, so the grid is not
                // left showing the previous report's rows against the new column set.
                gradeProdutos.ItemsSource = null;
                gradeProdutos.Columns.Clear();
                gradeProdutos.ItemsSource = dt.DefaultView;

                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Descricao"), Header = "DESCRIÇÃO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Qtdade") { StringFormat = "N2" }, Header = "QTDADE" });
            }
            catch
            {

            }
        }
        /// <summary>
        /// Shows the operation history between the two history dates, optionally for one product.
        /// Only documents of the current company are included, and only those whose shift
        /// (turnovendedor) resolves through usuarios and funcionarios to an entity, because every
        /// one of those joins is inner.
        /// </summary>
        private void LoadHisrorico()
        {
            try
            {
                // A Tag of "0" means all products. Otherwise BuscarProduto_Click has stored the
                // chosen product code there as a string. Tag is read with ToString, so it must
                // already hold a value.
                string documento = txtProdutoHistorico.Tag.ToString() != "0" ? "and stock.CodProduto=" + txtProdutoHistorico.Tag.ToString() : "";
                // The stock row is the one the line's entries belong to, taken once even when the line
                // drew on several, or the product's first one for a line of a stock-exempt document
                // (no entry); joined by product, a product stocked in two warehouses counted each
                // line once per warehouse.
                string sql = string.Format($@"
                                SELECT tipodocumento.Descricao as operacao ,documentos.Hora as DataFecho, stocksaida.Descricao,
                                stocksaida.Preco as Precounitario, stocksaida.Custo,stocksaida.Qtdade as Quantiadade, 
                                sum(stocksaida.Qtdade*stocksaida.Preco) as total,armazem.Descricao as armazem,entidades.Nome 
                                FROM stocksaida
                                inner join documentos on documentos.Codigo = stocksaida.CodDocumento
                                 inner join produtounidade on produtounidade.Codigo = stocksaida.CodProdutoUnidade
                                inner join stock on stock.Codigo = ifnull((select stockentrada.CodStock from stocksaidaentrada inner join stockentrada on stockentrada.Codigo = stocksaidaentrada.CodStockEntrada where stocksaidaentrada.CodStockSaida = stocksaida.Codigo limit 1), (select min(s.Codigo) from stock s where s.CodProduto = produtounidade.CodProduto))
                                inner join armazem on armazem.Codigo = stock.CodArmazem
                                inner join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
                                inner join turnovendedor on documentos.CodTurno = turnovendedor.Codigo
                                inner join usuarios on usuarios.Codigo = turnovendedor.CodUsuario
                                inner join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
                                inner join entidades on entidades.Codigo = funcionarios.CodEntidade
                                where documentos.Data between '{Conversor.GetDataTimeMysqlStartAnd(dtInicioHistorico.SelectedDate.Value, true)}' and '{Conversor.GetDataTimeMysqlStartAnd(dtFimHistorico.SelectedDate.Value, false)}'
                                {documento} and documentos.Codempresa = {Empresa.Codigo}  and  stock.status = 1 
                                group by stocksaida.Descricao,stocksaida.Preco,tipodocumento.Descricao
                                order by tipodocumento.Descricao,armazem.Descricao
                 ");
                // Rows are grouped by line description, price and document type, and total sums
                // quantity × price across the group. For example, two sale lines of the same
                // description at price 100 with quantities 2 and 3 collapse into one row whose
                // total is 500.
                var dt = Conexao.Select(sql);

                gradeProdutos.ItemsSource = null;
                gradeProdutos.Columns.Clear();
                gradeProdutos.ItemsSource = dt.DefaultView;

                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("operacao"), Header = "DOCUMENTO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Descricao"), Header = "DESCRIÇÃO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("armazem"), Header = "ARMAZEM" });
                // DataFecho is documentos.Hora, shown with both date and time.
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("DataFecho") { StringFormat = "dd/MM/yyyy HH:mm" }, Header = "EMISSÃO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Precounitario") { StringFormat = "N2" }, Header = "PREÇO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Custo") { StringFormat = "N2" }, Header = "CUSTO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Quantiadade") { StringFormat = "N2" }, Header = "QTDADE" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("total") { StringFormat = "N2" }, Header = "TOTAL" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Nome"), Header = "OPERADOR" });
            }
            catch
            {

            }
        }

        /// <summary>
        /// Lists lots that still hold stock (Actual &gt; 0) in the chosen warehouse and whose
        /// expiry date is at or before now() on the database server, with the earliest expiry
        /// first. The optional product filter comes from txtProdutoExpirados.Tag, where "0" means
        /// every product.
        /// </summary>
        private void LoadExpirados()
        {
            try
            {
                string sql = string.Empty;
                // The clause starts with "and" so that it can be spliced into the WHERE clause as
                // it stands, or left out as an empty string.
                string produto = txtProdutoExpirados.Tag.ToString() != "0" ? "and produtos.Codigo=" + txtProdutoExpirados.Tag.ToString() : "";
                sql = string.Format($@"select produtos.Descricao, stockentrada.Actual as QtdAtual,entradalote.Descricao as lote , entradalote.DataFabrico,
 entradalote.DataVencimento as DataExpiracao,entradalote.DataVencimento as UsarAnte FROM stockentrada
                     inner join produtounidade on produtounidade.Codigo = stockentrada.CodProdutoUnidade
                     inner join produtos on produtos.Codigo = produtounidade.CodProduto
                     inner join entradalote on stockentrada.Codigo = entradalote.CodEntrada
                     inner join stock on stock.Codigo = stockentrada.CodStock
                     where stockentrada.Actual>0.00
                     and stock.CodArmazem={CmbarmazemExpirados.SelectedValue}  and  stock.status = 1
                     {produto} 
                     and entradalote.DataVencimento <= now()
                     order by entradalote.DataVencimento
                 ");
                var dt = Conexao.Select(sql);
                gradeProdutos.Columns.Clear();
                gradeProdutos.ItemsSource = dt.DefaultView;

                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Descricao"), Header = "DESCRIÇÃO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("QtdAtual") { StringFormat = "N2" }, Header = "ESTOQUE" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("lote"), Header = "LOTE" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("DataFabrico") { StringFormat = "dd/MM/yyyy" }, Header = "FABRICO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("DataExpiracao") { StringFormat = "dd/MM/yyyy" }, Header = "VALIDADE" });

            }
            catch
            {


            }
        }
        /// <summary>
        /// The query is built inside RelatoriosDados.PrestesExpirar from the near-expiry warehouse
        /// value and the product Tag string. The columns added below bind to Descricao, QtdAtual,
        /// lote, DataFabrico, DataExpiracao and Diasutil, so the DataTable it returns has to carry
        /// those names.
        /// </summary>
        private void LoadPrestesExpirar()
        {
            try
            {
                var dtx = RelatoriosDados.PrestesExpirar(CmbarmazemPrestes.SelectedValue, txtProdutoPrestes.Tag.ToString());

                gradeProdutos.Columns.Clear();
                gradeProdutos.ItemsSource = dtx.DefaultView;

                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Descricao"), Header = "DESCRIÇÃO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("QtdAtual") { StringFormat = "N2" }, Header = "ESTOQUE" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("lote"), Header = "LOTE" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("DataFabrico") { StringFormat = "dd/MM/yyyy" }, Header = "FABRICO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("DataExpiracao") { StringFormat = "dd/MM/yyyy" }, Header = "VALIDADE" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Diasutil"), Header = "DIAS ÚTIL" });

            }
            catch
            {


            }
        }
        /// <summary>
        /// Lists stock entries in the chosen entry warehouse between the two entry dates, for
        /// documents of the current Motor.Modulo and company, with the highest document number
        /// first. Unlike the support and product-list reports, it does not filter on document
        /// state.
        /// </summary>
        private void LoadProdutosEntrada()
        {
            try
            {
                string sql = string.Empty;
                string produto = txtProdutoEntrada.Tag.ToString() != "0" ? "and produtos.Codigo=" + txtProdutoEntrada.Tag.ToString() : "";
                // The LEFT JOIN to entradalote does not require an entry to have a lot. Each row
                // shows both the quantity received (Qtdade) and what is left of it now (Actual).
                sql = string.Format($@"
                                  SELECT produtos.Descricao,
                         documentos.NumDocumento as Ndoc,stockentrada.Actual as QtdAtual,stockentrada.Qtdade as QtdEntrada,stockentrada.custo,produtounidade.PrecoVenda FROM stockentrada
                         inner join stock on stock.Codigo = stockentrada.CodStock
                         inner join documentos on stockentrada.CodDocumento = documentos.Codigo
                         join produtounidade on produtounidade.Codigo = stockentrada.CodProdutoUnidade
                         inner join produtos on produtos.Codigo = produtounidade.CodProduto
                         left join entradalote on entradalote.CodEntrada = stockentrada.Codigo
                         where  documentos.CodModulo={Motor.Modulo}
                         and documentos.Codempresa = {Empresa.Codigo}
                         and stock.CodArmazem={CmbarmazemEntrada.SelectedValue}  and  stock.status = 1 
                         {produto}
                         and documentos.Data between '{Conversor.GetDataTimeMysqlStartAnd(dtInicioEntrada.SelectedDate.Value, true)}' and '{Conversor.GetDataTimeMysqlStartAnd(dtFimEntrada.SelectedDate.Value, false)}'
                         order by  documentos.NumDocumento desc

                 ");
                var dt = Conexao.Select(sql);
                gradeProdutos.ItemsSource = null;
                gradeProdutos.Columns.Clear();
                gradeProdutos.ItemsSource = dt.DefaultView;


                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Ndoc"), Header = "NÚMERO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Descricao"), Header = "DESCRIÇÃO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("QtdAtual") { StringFormat = "N2" }, Header = "QTDADE ACTUAL" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("QtdEntrada") { StringFormat = "N2" }, Header = "QTDADE ENTRADA" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("custo") { StringFormat = "N2" }, Header = "CUSTO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("PrecoVenda") { StringFormat = "N2" }, Header = "PREÇO VENDA" });

            }
            catch
            {


            }
        }
        /// <summary>
        /// Delegates the whole calculation to RelatoriosDados.CurvaAbc with the two ABC dates. The
        /// bindings expect lower-case descricao and qtdade alongside Precounitario, Total,
        /// Individual, Acumulada and Classificacao, and the last three are shown unformatted.
        /// </summary>
        private void LoadAbc()
        {
            try
            {
                var dt = RelatoriosDados.CurvaAbc(dtInicioAbc.SelectedDate.Value, dtFimAbc.SelectedDate.Value);
                gradeProdutos.ItemsSource = null;
                gradeProdutos.Columns.Clear();
                gradeProdutos.ItemsSource = dt.DefaultView;

                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("descricao"), Header = "DESCRIÇÃO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Precounitario") { StringFormat = "N2" }, Header = "PREÇO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("qtdade") { StringFormat = "N2" }, Header = "QTDADE" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Total") { StringFormat = "N2" }, Header = "TOTAL" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Individual"), Header = "INDIVIDUAL" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Acumulada"), Header = "ACUMULADO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Classificacao"), Header = "CLASSIFICAÇÃO" });


            }
            catch
            {


            }
        }
        /// <summary>
        /// Builds one of three product lists for the warehouse chosen in Cmbarmazem, according to
        /// the checked radio button, always excluding services (Servico = 0) and inactive stock
        /// rows. Each list is grouped by product and stock row, so a product gets one row per stock
        /// row in that warehouse.
        /// </summary>
        private void LoadListaProdutos()
        {
            try
            {
                string sql = string.Empty;
                Filter = "Familia: ";
                Filter = "";
                // SelectedIndex 0 is the synthetic "TODAS" row, so no family condition is added.
                string familia = CboFamilia.SelectedIndex == 0 ? "" : $" and produtos.CodFamilia={CboFamilia.SelectedValue} ";
                // Each entry is summed on its own stock row (Com Stock, Todos); joined by product unit
                // alone, a product stocked in two warehouses showed the entries of both in each.
                if (rbComStock.IsChecked.Value)
                {

                    // "Com Stock" keeps only stock rows whose Qtdade is non-zero and that have at
                    // least one entry from a closed document of the current company. Quantidade is
                    // the sum of those entries' Actual values; for example, entries with 4 and 6
                    // left give 10.
                    Filter = "Com Stock";
                    sql = string.Format($@" SELECT produtos.codigo as CodProduto, produtos.Descricao,
			                        sum(if(stockentrada.Actual is null,0.00,stockentrada.Actual)) as Quantidade,stock.CodArmazem,
                                     stock.Codigo as CodStock, produtounidade.PrecoVenda, produtounidade.Preco, produtounidade.custo
                               
                                    FROM produtos
			                        join produtounidade on produtounidade.CodProduto = produtos.Codigo
			                        join stock on stock.CodProduto = produtos.Codigo
			                        inner join stockentrada on stockentrada.CodProdutoUnidade=produtounidade.Codigo and stockentrada.CodStock = stock.Codigo    
			                        inner join documentos on documentos.Codigo=stockentrada.CodDocumento   
			                        where produtos.Servico=0 {familia} and documentos.CodEstado= {GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO)}
                                    and documentos.Codempresa = {Empresa.Codigo}  and  stock.status = 1
			                        and stock.Qtdade!=0.00 
                                    and stock.CodArmazem={Cmbarmazem.SelectedValue}  ");
                    sql += $@"  group by produtos.Codigo, stock.Codigo
			                        order by produtos.Descricao asc  ";
                }
                else if (rbSemStock.IsChecked.Value)
                {
                    // "Sem Stock" reads stock.qtdade directly and keeps only rows where it is
                    // exactly 0. It has no entry join, and it checks the company through the
                    // warehouse.
                    Filter = "Sem Stock";
                    sql = string.Format($@" SELECT produtos.codigo as CodProduto, produtos.Descricao,
			                        stock.qtdade as Quantidade,stock.CodArmazem,
                                     stock.Codigo as CodStock, produtounidade.PrecoVenda, produtounidade.Preco, produtounidade.custo
                               
                                    FROM produtos
			                        join produtounidade on produtounidade.CodProduto = produtos.Codigo
			                        join stock on stock.CodProduto = produtos.Codigo
                                    join armazem on armazem.Codigo = stock.Codarmazem
			                       
			                        where produtos.Servico=0 and  
			                        stock.CodArmazem={Cmbarmazem.SelectedValue}  
                                    and armazem.Codempresa = {Empresa.Codigo}  and  stock.status = 1 
                                    
			                        and stock.Qtdade=0.00 
                                    {familia}

                            ");
                    sql += $@"  group by produtos.Codigo, stock.Codigo
			                        order by produtos.Descricao asc  ";
                }
                else if (rbTodos.IsChecked.Value)
                {
                    Filter = "Todos";
                    sql = string.Format($@" SELECT produtos.codigo as CodProduto, produtos.Descricao,
			                        sum(if(stockentrada.Actual is null,0.00,stockentrada.Actual)) as Quantidade,stock.CodArmazem,
                                     stock.Codigo as CodStock, produtounidade.PrecoVenda, produtounidade.Preco, produtounidade.custo
                               
                                    FROM produtos
			                        join produtounidade on produtounidade.CodProduto = produtos.Codigo
			                        join stock on stock.CodProduto = produtos.Codigo
                                    join armazem on armazem.Codigo = stock.Codarmazem
			                        left join stockentrada on stockentrada.CodProdutoUnidade=produtounidade.Codigo and stockentrada.CodStock = stock.Codigo  
			                        where produtos.Servico=0 and  
			                        stock.CodArmazem={Cmbarmazem.SelectedValue} and  stock.status = 1 
                                    and armazem.Codempresa = {Empresa.Codigo}
                                    {familia}  ");
                    sql += $@"  group by produtos.Codigo, stock.Codigo
			                        order by produtos.Descricao asc  ";
                }
                var dt = Conexao.Select(sql);

                gradeProdutos.ItemsSource = null;
                gradeProdutos.Columns.Clear();
                gradeProdutos.ItemsSource = dt.DefaultView;

                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Descricao"), Header = "Descricao" });
                // Unlike the other reports, these numeric columns have no StringFormat and show
                // the raw values.
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Quantidade"), Header = "Quantidade" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("custo"), Header = "CUSTO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Preco"), Header = "PREÇO" });
                gradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new Binding("PrecoVenda"), Header = "PREÇO VENDA" });
            }
            catch
            {

            }
        }

        /// <summary>
        /// Any radio button change reloads the currently selected tab, which is not necessarily the
        /// product list, by sending null arguments through the dispatcher.
        /// </summary>
        private void rb_CheckedChanged(object sender, RoutedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        /// <summary>
        /// Only refreshes the current tab; the selection itself is not read here.
        /// </summary>
        private void cboContaFluxoCaixa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, e);
        }

        /// <summary>
        /// The clicked button's Tag must hold the TextBox it fills, and that TextBox's Tag holds
        /// the product code the Load methods read. If the button's Tag is not a TextBox, nothing
        /// happens.
        /// </summary>
        private void BuscarProduto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                var v = btn?.Tag as TextBox;
                if (v != null)
                {
                    // frmListfill is configured through static members before it is created, so
                    // these values apply to the dialog built just below. The query lists
                    // non-service products with an active stock row in a warehouse of the current
                    // company.
                    frmListfill.Titulo = "Produtos";
                    frmListfill.Titulopesquisa = "Procurar em produto";
                    frmListfill.Query = $@" SELECT Produtos.Codigo as IdProduto, Produtos.Descricao FROM produtos
                                    join stock on stock.CodProduto = Produtos.Codigo
                                    join armazem on armazem.Codigo = stock.CodArmazem
                                    where Servico=0  and  stock.status = 1 and armazem.CodEmpresa = {Empresa.Codigo}
                                    **
                                    order by Produtos.Descricao
                                    ";
                    frmListfill.QueryPesquisa = " and Produtos.Descricao like'%****%'";
                    // campos is static and shared, so it is cleared before use; otherwise search
                    // fields from earlier uses would accumulate.
                    frmListfill.campos.Clear();
                    frmListfill.campos.Add("Descricao");
                    frmListfill dialogo = new frmListfill(frmListfill.ListaTipo.None);
                    if (dialogo.ShowDialog() == true)
                    {
                        // DadosRows[0] is the chosen product code and DadosRows[1] its
                        // description. The report reloads only when the code differs from the one
                        // already stored, and there is no path here that sets the Tag back to "0".
                        if (v.Tag.ToString() != frmListfill.DadosRows[0].ToString())
                        {
                            v.Tag = frmListfill.DadosRows[0].ToString();
                            v.Text = frmListfill.DadosRows[1].ToString();
                            // Placing the caret after the last character keeps the end of a long
                            // product name visible in the box.
                            v.SelectionStart = v.Text.Length;
                            TabControl_SelectionChanged(tcProdutos, null);
                        }

                    }
                }


            }
            catch
            {

            }
        }

        /// <summary>
        /// Refreshes the current tab when a nullable numeric value changes. LoadNaoMovimentado
        /// reads txtNumNaoMovimentado.Value both as its threshold and as its row limit.
        /// </summary>
        private void txtNum_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever the grid currently shows, under the title of the last report
            // dispatched.
            ExportadorPDF.ExportarDataGridParaPDF(gradeProdutos, Titulo, Filtros);
        }

        private void Docx_Click(object sender, RoutedEventArgs e)
        {
            ExportadorDOCX.ExportarDataGridParaDOCX(gradeProdutos, Titulo, Filtros);
        }

        /// <summary>
        /// Runs once the visual tree exists, which is what lets the tree walk find the export
        /// buttons.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            EsconderBotoesDocx(this);
        }
        /// <summary>
        /// Walks the visual tree depth-first and collapses every Button whose ToolTip text is
        /// exactly "Exportar Docx", which leaves Docx_Click unreachable from those buttons. Only
        /// elements already in the visual tree are visited, and with the standard TabControl
        /// template, the content of tab items that are not selected is not part of it.
        /// </summary>
        private void EsconderBotoesDocx(DependencyObject parent)
        {
            // Percorre todos os botões dentro da página
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is Button button && button.ToolTip?.ToString() == "Exportar Docx")
                {
                    button.Visibility = Visibility.Collapsed;
                }

                // Chama recursivamente para percorrer os filhos
                EsconderBotoesDocx(child);
            }
        }
    }
}
