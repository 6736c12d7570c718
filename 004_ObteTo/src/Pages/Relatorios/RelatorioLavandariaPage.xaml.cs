/*
 * Shows laundry reports in one shared DataGrid, picking the report from the selected tab index of
 * tcProdutos. Every date picker and the state combo sends its change into
 * TabControl_SelectionChanged, which sets Titulo and calls one of five loaders. Each loader runs a
 * query through Conexao.Select (or RelatoriosDados.FaturacaoLavandaria), clears the grid, binds
 * the returned DataTable's view and rebuilds the columns to match it. The carregar flag stays
 * false while the constructor sets default dates and fills the state combo, so those changes run
 * no query. The PDF and DOCX handlers export whatever the grid holds, and Page_Loaded hides every
 * button whose tooltip is "Exportar Docx".
 */
using System;
using System.Data;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Definicoes;
using ObteTo.Utilidades;


namespace ObteTo.Pages.Relatorios
{
    /// <summary>
    /// Interaction logic for RelatorioLavandariaPage.xaml
    /// </summary>
    public partial class RelatorioLavandariaPage : Page
    {
        /// <summary>
        /// Each loader resets this to an empty string; only LoadEntradaSaida then overwrites it,
        /// with the text shown in CmbEstado.
        /// </summary>
        public string Filter { get; private set; }
        /// <summary>
        /// Report heading, set in TabControl_SelectionChanged just before the loader runs and
        /// passed to both exporters, so an export uses the title of the last report chosen.
        /// </summary>
        string Titulo = "";
        /// <summary>
        /// Passed unchanged to both exporters; nothing in this class reassigns it.
        /// </summary>
        string[] Filtros = new string[] { "" };


        /// <summary>
        /// Guard read by TabControl_SelectionChanged: while false, every reload request returns at
        /// once. It becomes true only at the end of the constructor.
        /// </summary>
        bool carregar = false;


        /// <summary>
        /// Each start picker cannot display dates after today and each end picker cannot display
        /// dates before today; all four pairs start with today selected, so every report opens on a
        /// one-day range. The constructor itself loads no report.
        /// </summary>
        public RelatorioLavandariaPage()
        {
            InitializeComponent();
            // Any SelectedDateChanged raised by these assignments reaches
            // TabControl_SelectionChanged while carregar is still false, so no query runs on a
            // half-built page.
            dtInicioSaidaEntrada.DisplayDateEnd = DateTime.Now;
            dtInicioSaidaEntrada.SelectedDate = DateTime.Now;
            dtFimSaidaEntrada.DisplayDateStart = DateTime.Now;
            dtFimSaidaEntrada.SelectedDate = DateTime.Now;

            dtInicioFaturacao.DisplayDateEnd = DateTime.Now;
            dtInicioFaturacao.SelectedDate = DateTime.Now;
            dtFimFaturacao.DisplayDateStart = DateTime.Now;
            dtFimFaturacao.SelectedDate = DateTime.Now;

            dtInicioPendente.DisplayDateEnd = DateTime.Now;
            dtInicioPendente.SelectedDate = DateTime.Now;
            dtFimPendente.DisplayDateStart = DateTime.Now;
            dtFimPendente.SelectedDate = DateTime.Now;

            dtInicioTopPecas.DisplayDateEnd = DateTime.Now;
            dtInicioTopPecas.SelectedDate = DateTime.Now;
            dtFimTopPecas.DisplayDateStart = DateTime.Now;
            dtFimTopPecas.SelectedDate = DateTime.Now;
            // Runs before carregar is set, so a selection change raised while the combo is filled
            // is ignored too.
            LoadFiltros();
            carregar = true;

        }

        /// <summary>
        /// Fills CmbEstado once, with a synthetic "TODAS" entry followed by the rows of
        /// EstadoPecas. Any exception is swallowed and leaves the combo as it was.
        /// </summary>
        private void LoadFiltros()
        {
            try
            {
                // The Tag serves as a "filled already" marker. It is set before the query runs, so
                // if the query throws, the combo stays empty and later calls do not retry.
                if (CmbEstado.Tag == null)
                {

                    CmbEstado.Tag = 0;
                    string sql = "SELECT Codigo , Descricao FROM EstadoPecas; ";

                    DataTable d = new DataTable();
                    d.Columns.Add("Codigo", typeof(string));
                    d.Columns.Add("Descricao", typeof(string));
                    // This row must stay at index 0: LoadEntradaSaida treats SelectedIndex <= 0 as
                    // "no state filter", which covers both this entry and no selection (-1).
                    d.Rows.Add("0", "TODAS");

                    DataTable newt = new DataTable();
                    newt = Conexao.Select(sql);
                    // CopyToDataTable into an existing table loads each row by position
                    // (ItemArray), so the SELECT must keep Codigo first and Descricao second to
                    // line up with the two columns above.
                    newt.AsEnumerable().CopyToDataTable(d, LoadOption.OverwriteChanges);

                    CmbEstado.ItemsSource = d.DefaultView;
                    CmbEstado.DisplayMemberPath = "Descricao";
                    CmbEstado.SelectedValuePath = "Codigo";


                }
            }
            catch
            {


            }

        }

        /// <summary>
        /// All date handlers and the combo handler below reload the report of whichever tab is
        /// selected, not only the tab that owns the picker. They pass null for the event args,
        /// which the dispatcher never reads.
        /// </summary>
        private void dtInicioSaidaEntrada_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, null);

        }

        private void dtFimSaidaEntrada_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        private void dtInicioFaturacao_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        private void dtFimFaturacao_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        private void dtInicioTopPecas_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        private void dtFimTopPecas_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        private void dtInicioPendente_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        private void dtFimPendente_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        /// <summary>
        /// Only LoadEntradaSaida reads the combo, but a change here still reloads whatever tab is
        /// active.
        /// </summary>
        private void cboEstado_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        /// <summary>
        /// Dispatches on tcProdutos.SelectedIndex, 0 to 4. Any other index loads nothing and leaves
        /// Titulo and the grid unchanged. The method reads tcProdutos directly rather than the
        /// sender, because the other handlers call it directly. SelectionChanged is a bubbling
        /// routed event, so if this handler is attached to the TabControl, selection changes in a
        /// Selector nested inside it also arrive here and trigger a reload.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!carregar)
                    return;

                if (tcProdutos.SelectedIndex == 0)
                {
                    // Titulo is assigned before the loader, so it changes even if the loader then
                    // fails and leaves the previous report's rows in the grid.
                    Titulo = "ENTRADA E SAÍDA DE PEÇAS";

                    LoadEntradaSaida();
                }
                else if (tcProdutos.SelectedIndex == 1)
                {
                    Titulo = "CONSUMO POR CLIENTE";
                    
                    LoadConsumoCliente();
                }
                else if (tcProdutos.SelectedIndex == 2)
                {
                    Titulo = "FATURAÇÃO POR PERÍODO";
                    
                    LoadFaturacao();
                }
                else if (tcProdutos.SelectedIndex == 3)
                {
                    Titulo = "TIPOS DE PEÇAS MAIS LAVADAS";
                   
                    LoadTopPecas();
                }
                else if (tcProdutos.SelectedIndex == 4)
                {
                    Titulo = "ROUPAS NÃO ENTREGUES / PENDENTES";
                    
                    LoadPendentes();
                }

            }
            catch { }

        }

        /// <summary>
        /// Lists every piece whose CodEstado is neither 3 nor 4 and whose order entered within the
        /// chosen range. It sorts by DataPrevista ascending, so the earliest due pieces come first.
        /// </summary>
        private void LoadPendentes()
        {

            try
            {
                string sql = string.Empty;
                Filter = "";

                // DiasEmAtraso is DATEDIFF(today, DataPrevista): a piece due three days ago gives
                // 3, and one due in two days gives -2. The LEFT JOINs keep pieces that have no
                // type or state, which show blank cells. The INNER JOINs drop pieces whose order,
                // client or service row is missing. If either picker has no date, .Value throws,
                // the catch swallows it and the grid keeps its old content.
                sql = @"SELECT 
    os.Codigo AS NumeroPedido,
    Entidades.Nome AS Cliente,
    os.Dataentrada,
    os.DataPrevista,
    DATEDIFF(CURDATE(), os.DataPrevista) AS DiasEmAtraso,
    tipo_pecas.Descricao AS TipoPeca,
    Produtos.Descricao AS Servico,
    po.Quantiadade,
    po.Cor,
    CASE WHEN po.Urgente = 1 THEN 'Sim' ELSE 'Não' END AS Urgente,
    EstadoPecas.Descricao AS EstadoAtual,
    po.Observacao AS ObservacaoPeca
FROM 
    pecas_ordem po
INNER JOIN 
    ordens_servicos os ON po.CodOrdem = os.Codigo
INNER JOIN 
    Entidades ON os.CodEntidade = Entidades.Codigo
LEFT JOIN 
    tipo_pecas ON po.CodPeca = tipo_pecas.Codigo
INNER JOIN 
    Produtos ON po.CodServico = Produtos.Codigo
LEFT JOIN 
    EstadoPecas ON po.CodEstado = EstadoPecas.Codigo
WHERE 
      po.CodEstado != 3 and  po.CodEstado != 4 
    AND  os.Dataentrada BETWEEN '" + ObteTo.Utilidades.Conversor.GetDataTimeMysqlStartAnd(dtInicioPendente.SelectedDate.Value, true) + "' AND '" + ObteTo.Utilidades.Conversor.GetDataTimeMysqlStartAnd(dtFimPendente.SelectedDate.Value, true) + "' " +
                                    @"ORDER BY 
    os.DataPrevista ASC;

                                 ";
                // ItemsSource is cleared and the columns are removed before the new view is bound,
                // because each report has different fields. Each Binding path must match the SQL
                // alias exactly, including the column spelling "Quantiadade".
                DataTable data = Conexao.Select(sql);
                gradeProdutos.ItemsSource = null;
                gradeProdutos.Columns.Clear();
                gradeProdutos.ItemsSource = data.DefaultView;

                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("NumeroPedido"), Header = "Nº Pedido" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("Cliente"), Header = "Cliente" });
                // Unlike DataPrevista, Dataentrada has no StringFormat here, so it shows in the
                // default date form.
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("Dataentrada"), Header = "Data Entrada" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("DataPrevista") { StringFormat = "dd/MM/yyyy HH:mm" }, Header = "Data Prevista" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("DiasEmAtraso"), Header = "Dias em Atraso" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("TipoPeca"), Header = "Tipo de Peça" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("Servico"), Header = "Serviço" });
                // With N2, a quantity of 5 displays as 5.00.
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("Quantiadade") { StringFormat = "N2" }, Header = "Quantidade" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("Cor"), Header = "Cor" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("Urgente"), Header = "Urgente" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("EstadoAtual"), Header = "Estado Atual" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("ObservacaoPeca"), Header = "Observações" });

            }
            catch { }

        }
        /// <summary>
        /// Totals the pieces per piece type for orders entered in the range, largest total first.
        /// Percentual is each group's share of all pieces in the same range.
        /// </summary>
        private void LoadTopPecas()
        {

            try
            {
                string sql = string.Empty;
                Filter = "";

                // The subquery repeats the date range but does not join tipo_pecas, so its total
                // counts pieces of every type, including untyped ones. Those fall into the NULL
                // group from the LEFT JOIN, so the shares add up to 100 apart from rounding.
                // Example: 30 shirts out of 120 pieces gives ROUND(30*100.0/120, 2) = 25.00. With
                // no pieces in the range, no rows are returned.
                sql = @" SELECT 
                                    tp.Descricao AS TipoPeca,
                                    SUM(po.Quantiadade) AS TotalLavado,
                                    ROUND(
                                        SUM(po.Quantiadade) * 100.0 / 
                                        (SELECT SUM(Quantiadade) 
                                         FROM pecas_ordem po2
                                         INNER JOIN ordens_servicos os2 ON os2.Codigo = po2.CodOrdem
                                         WHERE os2.Dataentrada BETWEEN '" + ObteTo.Utilidades.Conversor.GetDataTimeMysqlStartAnd(dtInicioTopPecas.SelectedDate.Value, true) + "' AND '" + ObteTo.Utilidades.Conversor.GetDataTimeMysqlStartAnd(dtFimTopPecas.SelectedDate.Value, true) + @"'), 
                                        2
                                    ) AS Percentual
                                FROM 
                                    pecas_ordem po
                                INNER JOIN 
                                    ordens_servicos os ON po.CodOrdem = os.Codigo
                                LEFT JOIN 
                                    tipo_pecas tp ON po.CodPeca = tp.Codigo
                                WHERE 
                                     os.Dataentrada BETWEEN '" + ObteTo.Utilidades.Conversor.GetDataTimeMysqlStartAnd(dtInicioTopPecas.SelectedDate.Value, true) + "' AND '" + ObteTo.Utilidades.Conversor.GetDataTimeMysqlStartAnd(dtFimTopPecas.SelectedDate.Value, true) + @"'
                                       
                                GROUP BY 
                                    tp.Descricao
                                ORDER BY 
                                    TotalLavado DESC;

                                 ";
                DataTable data = Conexao.Select(sql);
                gradeProdutos.ItemsSource = null;
                gradeProdutos.Columns.Clear();
                gradeProdutos.ItemsSource = data.DefaultView;

                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("TipoPeca"), Header = "Tipo de Peça" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("TotalLavado"), Header = "Total Lavado" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("Percentual") { StringFormat = "N2'%'" }, Header = "Percentual" });


            }
            catch { }

        }
        /// <summary>
        /// Takes its rows from RelatoriosDados.FaturacaoLavandaria for the billing date range. The
        /// returned table must contain Data, TotalPedidos, TotalPecas and TotalFaturado, or those
        /// cells stay empty.
        /// </summary>
        private void LoadFaturacao()
        {

            try
            {
                Filter = "";

                DataTable data = RelatoriosDados.FaturacaoLavandaria(dtInicioFaturacao.SelectedDate.Value, dtFimFaturacao.SelectedDate.Value);
                gradeProdutos.ItemsSource = null;
                gradeProdutos.Columns.Clear();
                gradeProdutos.ItemsSource = data.DefaultView;

                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("Data") { StringFormat = "dd/MM/yyyy HH:mm" }, Header = "Data" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("TotalPedidos"), Header = "Nº de Pedidos" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("TotalPecas"), Header = "Total de Peças" });
                // Header marks the amount as kwanza (Kz); N2 shows 12500 as 12,500.00 in the
                // current culture's separators.
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("TotalFaturado") { StringFormat = "N2" }, Header = "Total Faturado (Kz)" });

            }
            catch { }

        }

        /// <summary>
        /// Totals consumption per client over every order, with no date condition, so no picker
        /// affects this report. Clients with the highest TotalConsumido come first.
        /// </summary>
        private void LoadConsumoCliente()
        {

            try
            {
                string sql = string.Empty;
                Filter = "";

                // The join repeats each order once per piece, which is why orders are counted with
                // COUNT(DISTINCT). Example: one client with two orders holding rows of 3×500 and
                // 2×250 gives TotalPedidos 2, TotalPecas 5 and TotalConsumido 2000. Clients with
                // no pieces drop out through the INNER JOIN. CodCliente is selected but gets no
                // grid column.
                sql = @" SELECT
    Entidades.Codigo AS CodCliente,
    Entidades.Nome AS Cliente,
    COUNT(DISTINCT os.Codigo) AS TotalPedidos,
    SUM(po.Quantiadade) AS TotalPecas,
    SUM(po.Quantiadade * po.Precounitario) AS TotalConsumido
FROM 
    ordens_servicos os
INNER JOIN 
    pecas_ordem po ON os.Codigo = po.CodOrdem 
INNER JOIN 
    Entidades ON os.CodEntidade = Entidades.Codigo
GROUP BY 
    Entidades.Codigo, Entidades.Nome
ORDER BY 
    TotalConsumido DESC;  ";
                DataTable data = Conexao.Select(sql);
                gradeProdutos.ItemsSource = null;
                gradeProdutos.Columns.Clear();
                gradeProdutos.ItemsSource = data.DefaultView;

                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("Cliente"), Header = "Cliente" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("TotalPedidos"), Header = "Nº de Pedidos" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("TotalPecas"), Header = "Total de Peças" });
                gradeProdutos.Columns.Add(new DataGridTextColumn()
                { Binding = new System.Windows.Data.Binding("TotalConsumido") { StringFormat = "N2" }, Header = "Total Consumido (Kz)" });
             

            }
            catch { }

        }

        /// <summary>
        /// Lists each piece of the orders entered in the range, newest entry first, optionally
        /// limited to one piece state chosen in CmbEstado.
        /// </summary>
        private void LoadEntradaSaida()
        {

            try
            {
                try
                {
                    string sql = string.Empty;
                    Filter = "";
                    // For a state whose Codigo is 2, this produces " AND (po.CodEstado =2) ". The
                    // value is inserted without quotes, so it is appended straight into the WHERE
                    // clause.
                    string estado = CmbEstado.SelectedIndex <= 0 ? "" : string.Format(" AND (po.CodEstado ={0}) ", CmbEstado.SelectedValue);
                    Filter = CmbEstado.Text;
                    sql = @" SELECT    Entidades.Nome AS Cliente, os.Dataentrada, os.DataPrevista, 
EstadoPecas.Descricao AS EstadoPeca, tipo_pecas.Descricao AS TipoPeca, 
po.Quantiadade,po.Precounitario,(po.Quantiadade * po.Precounitario) AS TotalItem,
Produtos.Descricao as Servico,marcas.Descricao as Marca,po.Cor,po.Urgente AS Urgente,
po.Observacao AS ObservacaoPeca
                                        FROM 
                                            ordens_servicos os
                                        INNER JOIN 
                                            pecas_ordem po ON os.Codigo = po.CodOrdem 
                                        INNER JOIN 
                                            Entidades ON os.CodEntidade = Entidades.Codigo
                                        LEFT JOIN 
                                            marcas ON  po.CodMarca = marcas.Codigo
                                        INNER JOIN 
                                            Produtos ON po.CodServico = Produtos.Codigo
                                        LEFT JOIN 
                                            tipo_pecas ON po.CodPeca = tipo_pecas.Codigo
                                        left JOIN 
                                            EstadoPecas ON po.CodEstado = EstadoPecas.Codigo
                                        WHERE 
                                            os.Dataentrada BETWEEN '" + ObteTo.Utilidades.Conversor.GetDataTimeMysqlStartAnd(dtInicioSaidaEntrada.SelectedDate.Value, true) + "' AND '" + ObteTo.Utilidades.Conversor.GetDataTimeMysqlStartAnd(dtFimSaidaEntrada.SelectedDate.Value, true) + @"'
                                       
                                         ";
                    // The state condition has to be appended before ORDER BY, because SQL does not
                    // allow a condition after it.
                    sql += estado;

                    sql += " ORDER BY os.Dataentrada DESC;";
                    DataTable data = Conexao.Select(sql);
                    gradeProdutos.ItemsSource = null;
                    gradeProdutos.Columns.Clear();
                    gradeProdutos.ItemsSource = data.DefaultView;

                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("Cliente"), Header = "Cliente" });
                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("Dataentrada") { StringFormat = "dd/MM/yyyy HH:mm" }, Header = "Data Entrada" });
                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("DataPrevista") { StringFormat = "dd/MM/yyyy HH:mm" }, Header = "Data Prevista" });
                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("EstadoPeca"), Header = "Estado" });
                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("TipoPeca"), Header = "Tipo de Peça" });
                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("Quantiadade"), Header = "Quantidade" });
                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("Precounitario"), Header = "Preço Unitário" });
                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("TotalItem") { StringFormat = "N2" }, Header = "Total" });
                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("Servico"), Header = "Serviço" });
                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("Marca"), Header = "Marca" });
                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("Cor"), Header = "Cor" });
                    // Here Urgente is shown as the raw stored value; LoadPendentes instead maps 1
                    // to "Sim" and anything else to "Não".
                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("Urgente"), Header = "Urgente" });
                    gradeProdutos.Columns.Add(new DataGridTextColumn()
                    { Binding = new System.Windows.Data.Binding("ObservacaoPeca"), Header = "Observações" });
                }
                catch { }
            }
            catch { }

        }

        /// <summary>
        /// Exports the grid as it currently stands. Before any report has loaded, Titulo is still
        /// an empty string.
        /// </summary>
        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            ExportadorPDF.ExportarDataGridParaPDF(gradeProdutos, Titulo, Filtros);
        }
        private void Docx_Click(object sender, RoutedEventArgs e)
        {
            ExportadorDOCX.ExportarDataGridParaDOCX(gradeProdutos, Titulo, Filtros);
        }

        /// <summary>
        /// Runs on Loaded because the visual tree, and so the buttons, exists by then. Hidden keeps
        /// the buttons' layout space, where Collapsed would not.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            EsconderBotoesDocx(this);
        }
        /// <summary>
        /// Depth-first walk of the visual tree. It keeps descending into every child, a matched
        /// button included. The tooltip must equal "Exportar Docx" exactly, so a changed tooltip
        /// text stops the button from being hidden.
        /// </summary>
        private void EsconderBotoesDocx(DependencyObject parent)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is Button button && button.ToolTip?.ToString() == "Exportar Docx")
                {
                    button.Visibility = Visibility.Hidden;
                }

                EsconderBotoesDocx(child); // Recursão para pegar todos os níveis
            }
        }
        private void BuscarClienta_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
