/*
 * Builds the commercial sales reports shown in one shared grid, `gradeComercio`, with one tab per
 * report: products sold, products sold to one client, periodic profit, top products, top clients,
 * top sellers and a sales summary. `TabControl_SelectionChanged` picks a loader from the selected
 * tab index and sets `Titulo`. Each loader reads its tab's date pickers and filter text boxes,
 * sets `Filtros`, gets a `DataTable`, appends formatted string columns and, for most reports, a
 * "TOTAL:" row, then rebuilds the grid columns. The search buttons, date pickers and top-N boxes
 * all call the dispatcher again to reload the visible tab. The PDF and DOCX exports read the grid
 * together with the last `Titulo` and `Filtros`.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using System.Data;
using EvsaLin;
using ObteTo.Pages.Dialogo;
using ObteTo.Business;
using ObteTo.Database;
using ObteTo.Definicoes;
using ObteTo.Utilidades;

namespace ObteTo.Pages.Relatorios
{
    /// <summary>
    /// Interaction logic for RelatorioComercioPage.xaml
    /// </summary>
    public partial class RelatorioComercioPage : Page
    {
        DataTable DADOSVENDIDOS = new DataTable();
        /// <summary>
        /// Report heading passed to both exporters. `TabControl_SelectionChanged` sets it just
        /// before calling the matching loader, so it always names the last tab that was dispatched.
        /// </summary>
        string Titulo = "";
        /// <summary>
        /// Filter lines passed to the exporters with `Titulo`. Each loader replaces the whole array
        /// from its own controls, so an export reflects the filters of the last report that was
        /// built.
        /// </summary>
        string[] Filtros = new[] { "" };
        /// <summary>
        /// Stays false until the constructor has set every date picker. While it is false, any call
        /// to `TabControl_SelectionChanged`, including the ones the date and number change handlers
        /// make, returns without loading a report.
        /// </summary>
        bool carrega=false;

        public RelatorioComercioPage()
        {
            InitializeComponent();

            dtInicioVendido.SelectedDate = DateTime.Now;
            dtFimVendido.SelectedDate = DateTime.Now;
            

            // `DisplayDateEnd` set to now keeps each calendar from browsing past today. The
            // summary tab's pickers are not limited here; only their `SelectedDate` is set below.
            dtInicioLucro.DisplayDateEnd = DateTime.Now;
            dtFimLucro.DisplayDateEnd = DateTime.Now;

            dtInicioPorClientes.DisplayDateEnd = DateTime.Now;
            dtFimPorClientes.DisplayDateEnd = DateTime.Now;

            dtInicioTopClientes.DisplayDateEnd = DateTime.Now;
            dtFimTopClientes.DisplayDateEnd = DateTime.Now;

            dtInicioTopVendedores.DisplayDateEnd = DateTime.Now;
            dtFimTopVendedores.DisplayDateEnd = DateTime.Now;

            dtInicioTopVendidos.DisplayDateEnd = DateTime.Now;
            dtFimTopVendidos.DisplayDateEnd = DateTime.Now;

            dtInicioVendido.DisplayDateEnd = DateTime.Now;
            dtFimVendido.DisplayDateEnd = DateTime.Now;
            dtInicioLucro.SelectedDate = DateTime.Now;
            dtFimLucro.SelectedDate = DateTime.Now;
            dtInicioPorClientes.SelectedDate = DateTime.Now;
            dtFimPorClientes.SelectedDate = DateTime.Now;
            dtInicioTopClientes.SelectedDate = DateTime.Now;
            dtFimTopClientes.SelectedDate = DateTime.Now;
            dtInicioTopVendedores.SelectedDate = DateTime.Now;
            dtFimTopVendedores.SelectedDate = DateTime.Now;
            dtInicioTopVendidos.SelectedDate = DateTime.Now;
            dtFimTopVendidos.SelectedDate = DateTime.Now;
            // Every report starts on a range of one day. Both bounds get today's date, and each
            // loader passes them to `Conversor.GetDataTimeMysqlStartAnd`, with true for the start
            // and false for the end.
            dtInicioResumo.SelectedDate = DateTime.Now;
            dtFimResumo.SelectedDate = DateTime.Now;

            // This flag is raised only after all the `SelectedDate` assignments above. The next
            // call then builds the report of whichever tab is selected once the page is created.
            carrega = true;
            TabControl_SelectionChanged(tcProdutos, null);
        }

        #region Events
        /// <summary>
        /// Single entry point that rebuilds the visible report. Other handlers call it with
        /// `tcProdutos` and a null event argument, so the code uses only the sender's
        /// `SelectedIndex` and never reads `e`.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns early during construction, so assigning dates in the constructor does not
            // start several database loads.
            if (carrega == false)
                return;
          
                // Indices 0 to 6 follow the tab order. Each branch sets `Titulo` before calling
                // its loader. An index outside 0 to 6 loads nothing, and the grid keeps its
                // current contents.
                if ((sender as TabControl).SelectedIndex == 0)
                {
                    Titulo = "PRODUTOS VENDIDOS";
                    LoadDadosiniVendidos();
                }
                else if ((sender as TabControl).SelectedIndex == 1)
                {
                    Titulo = "PRODUTOS VENDIDOS POR CLIENTES";
                    LoadDadosPoClientes();
                }
                else if ((sender as TabControl).SelectedIndex == 2)
                {
                    Titulo = "LUCROS PERIODICOS";
                    LoadDadosLucro();
                }
                else if ((sender as TabControl).SelectedIndex == 3)
                {
                    Titulo = "TOP DOS PRODUTOS MAIS VENDIDOS";
                    LoadDadosTopVendidos();
                }
                else if ((sender as TabControl).SelectedIndex == 4)
                {
                    Titulo = "TOP DOS MELHORES CLIENTES";
                    LoadDadosTopClientes();
                }
                else if ((sender as TabControl).SelectedIndex == 5)
                {
                    Titulo = "TOP DOS MELHORES VENDEDORES";
                    LoadDadosTopVendedores();
                }
                else if ((sender as TabControl).SelectedIndex == 6)
                {
                    Titulo = "RESUMO DE VENDAS";
                    LoadResumo();
                }

            // Runs after every reload, not only on `Page_Loaded`, so any "Exportar Docx" button
            // present in the visual tree at that moment is collapsed again.
            EsconderBotoesDocx(this);
        }

        /// <summary>
        /// Sales summary from `RelatoriosDados.ResumoVendas` for the summary date range. It shows
        /// one row per record, with no formatted copies and no totals row, unlike the other
        /// reports. Any exception is swallowed, so a failed load leaves the previous report on
        /// screen.
        /// </summary>
        private void LoadResumo()
        {
            try
            {
                // `DateTime.ToString()` uses the current culture and includes the time part. If
                // either picker has no date, `.Value` throws here, before the grid is touched.
                // `Titulo` has already changed at that point.
                Filtros = new[]
                {
                   "Inicio : "+dtInicioResumo.SelectedDate.Value.ToString()+" Fim : "+dtFimResumo.SelectedDate.Value.ToString()
                };

                // The column bindings below expect this table to have the fields `Hora`,
                // `NumDocumento`, `Nome`, `Total`, `Imposto` and `Desconto`. A renamed field shows
                // as an empty column, not as an error.
                var tabela = RelatoriosDados.ResumoVendas(dtInicioResumo.SelectedDate.Value, dtFimResumo.SelectedDate.Value);

                // The grid is shared by all seven reports, so the previous report's columns must
                // be removed before new ones are added.
                gradeComercio.Columns.Clear();

                gradeComercio.ItemsSource = tabela.DefaultView;
                // Here the binding formats the value. The other reports instead copy values into
                // "_exibir" string columns, because their "TOTAL:" row needs text in cells that
                // hold numbers on data rows.
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Binding = new Binding("Hora") { StringFormat = "dd/MM/yyyy HH:mm" },
                    Header = "DATA"
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Binding = new Binding("NumDocumento"),
                    Header = "DOCUMENTO"
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Binding = new Binding("Nome"),
                    Header = "CLIENTE"
                }
                );
                // "N2" uses the current culture and two decimals. Under an English culture, 1234.5
                // shows as "1,234.50".
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Binding = new Binding("Total") { StringFormat = "N2" },
                    Header = "VALOR SEM IVA"
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Binding = new Binding("Imposto") { StringFormat = "N2" },
                    Header = "IVA"
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Binding = new Binding("Desconto") { StringFormat = "N2" },
                    Header = "DESCONTO"
                }
                );
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ranks sellers by sales value. The value is the sum of `Qtdade * Preco` for each
        /// `entidades.Nome` reached through the document's shift, user and employee. Only closed
        /// documents of the two invoice types count, in warehouses of `Motor.Empresa`, with active
        /// stock, inside the date range. `txtNumTopVendedores` sets the row limit. The placeholders
        /// {0} to {6} are filled by `String.Format`, so any literal brace added to the SQL has to
        /// be doubled.
        /// </summary>
        private void LoadDadosTopVendedores()
        {
            try
            {
                Filtros = new[]
                {
                   "Início : "+dtInicioTopVendedores.SelectedDate.Value.ToString()+"  "+"Fim : "+dtFimTopVendedores.SelectedDate.Value.ToString()
                };

                //Documentos 
                // The stock row is the one the line's entries belong to, taken once even when the line
                // drew on several; joined by product, a product stocked in two warehouses counted each
                // line once per warehouse.
                string querylistaginas = @"
            SELECT entidades.Nome,
                   SUM(stocksaida.Qtdade * stocksaida.Preco) AS Total
            FROM stocksaida
            INNER JOIN produtounidade ON produtounidade.Codigo = stocksaida.CodProdutoUnidade
            INNER JOIN produtos ON produtos.Codigo = produtounidade.CodProduto
            INNER JOIN stock ON stock.Codigo = (SELECT stockentrada.CodStock FROM stocksaidaentrada INNER JOIN stockentrada ON stockentrada.Codigo = stocksaidaentrada.CodStockEntrada WHERE stocksaidaentrada.CodStockSaida = stocksaida.Codigo LIMIT 1)
            INNER JOIN armazem ON armazem.Codigo = stock.CodArmazem
            INNER JOIN documentos ON documentos.Codigo = stocksaida.CodDocumento
            INNER JOIN turnovendedor ON turnovendedor.Codigo = documentos.CodTurno
            INNER JOIN usuarios ON usuarios.Codigo = turnovendedor.CodUsuario
            INNER JOIN funcionarios ON funcionarios.Codigo = usuarios.CodFuncionario
            INNER JOIN entidades ON entidades.Codigo = funcionarios.CodEntidade
            INNER JOIN tipodocumento ON tipodocumento.Codigo = documentos.CodTipoDocumento
            WHERE documentos.CodEstado = {0}
              AND (
                    tipodocumento.Codigo = {1} 
                    OR tipodocumento.Codigo = {2}
                  )
              AND armazem.CodEmpresa = {3}
              AND stock.Status = 1
              AND documentos.Data BETWEEN 
                    '{4}' 
                    AND 
                    '{5}'
            GROUP BY funcionarios.CodEntidade
            ORDER BY Total DESC
            LIMIT {6};
        ";

                //recolha dos documentos
                querylistaginas = String.Format(querylistaginas,
                EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO),
                ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.FACTURA),//A
                ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.Factura_Recibo),//A
                Motor.Empresa.Codigo,
                    Conversor.GetDataTimeMysqlStartAnd(dtInicioTopVendedores.SelectedDate.Value, true),
                    Conversor.GetDataTimeMysqlStartAnd(dtFimTopVendedores.SelectedDate.Value, false),
                    txtNumTopVendedores.Value
                    );
                // The query text already contains the state, document type, company, dates and
                // limit. Nothing is passed to `Select` as a parameter.
                var tabela = Motor.Conexao.Select(querylistaginas);

                //Colunas
                if (!tabela.Columns.Contains("Total_exibir"))
                    tabela.Columns.Add("Total_exibir", typeof(string));


                //Percorre registros
                foreach (DataRow dr in tabela.Rows)
                {
                    // Each row gets a text copy of its total for display. The grid binds to
                    // `Total_exibir`, not to the numeric `Total`.
                    decimal valor = Conversor.GetDecimal(dr["Total"]);
                    dr["Total_exibir"] = valor.ToString("N2");
                }
                // The sum runs before the "TOTAL:" row is added, so that row's empty `Total` is
                // not part of it. It covers only the rows kept by `LIMIT`. With a limit of 5, it
                // is the sum of the five best sellers, not of all sales. On an empty result it is
                // 0 and the grid shows just "TOTAL: 0.00".
                decimal total = tabela.AsEnumerable().Sum(r => Conversor.GetDecimal(r["Total"]));

                //Colunas para totais
                DataRow numerostot = tabela.NewRow();
                // The totals row fills only the two bound columns. Its numeric `Total` stays
                // empty, so it has to stay last and out of any later sum.
                numerostot["Nome"] = "TOTAL:";
                numerostot["Total_exibir"] = string.Format("{0:N2}", total); // total
                tabela.Rows.Add(numerostot);


                // Clearing the columns and switching `ItemsSource` replace the previous report as
                // a whole. The two columns show the seller name and the formatted value.
                gradeComercio.Columns.Clear();

                gradeComercio.ItemsSource = tabela.DefaultView;
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "OPERADOR",
                    Binding = new Binding("Nome")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "TOTAL",
                    Binding = new Binding("Total_exibir")
                }
                );




            }
            catch
            {

            }
        }

        /// <summary>
        /// Top clients come from `RelatoriosDados.TopClientes` with the same date range and top-N
        /// count. The numeric field is named `quantidade`, and the grid shows it under "TOTAL (Kz)"
        /// through a formatted copy, with a "TOTAL:" row under the client names.
        /// </summary>
        private void LoadDadosTopClientes()
        {
            try
            {
                Filtros = new[]
                {
                   "Início : "+dtInicioTopClientes.SelectedDate.Value.ToString()+"  "+"Fim : "+dtFimTopClientes.SelectedDate.Value.ToString()
                };

                var tabela = RelatoriosDados.TopClientes(dtInicioTopClientes.SelectedDate.Value, dtFimTopClientes.SelectedDate.Value, txtNumTopClientes.Value);
                // The column is added without a `Contains` check. This relies on `TopClientes`
                // returning a table without `quantidade_exibir`; adding it twice would throw and
                // hand the failure to the empty catch.
                tabela.Columns.Add("quantidade_exibir", typeof(string));


                //Percorre registros
                foreach (DataRow dr in tabela.Rows)
                {
                    dr["quantidade_exibir"] = Convert.ToDecimal(dr["quantidade"]).ToString("N2");
                }
                // `Field<decimal>` needs `quantidade` to be a non-null decimal on every data row.
                // A null or another numeric type throws, and nothing is shown. The sum runs before
                // the totals row exists, so that row's empty value is not read.
                decimal total = tabela.AsEnumerable().Sum(r => r.Field<decimal>("quantidade"));

                //Colunas para totais
                DataRow numerostot = tabela.NewRow();
                // The label goes in `Nome` because the first grid column binds to `Nome`.
                numerostot["Nome"] = "TOTAL:";
                numerostot["quantidade_exibir"] = total.ToString("N2");
                tabela.Rows.Add(numerostot);



                gradeComercio.Columns.Clear();

                gradeComercio.ItemsSource = tabela.DefaultView;
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "CLIENTE",
                    Binding = new Binding("Nome")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "TOTAL (Kz)",
                    Binding = new Binding("quantidade_exibir")
                }
                );


            }
            catch
            {

            }
        }

        /// <summary>
        /// Ranks products by quantity sold, grouped by `produtos.Codigo`. Documents are filtered as
        /// in the seller ranking: closed, one of the two invoice types, the company's warehouses,
        /// active stock and the date range. `txtNumTopVendidos` limits the number of rows.
        /// </summary>
        private void LoadDadosTopVendidos()
        {
            try
            {
                Filtros = new[]
                {
                   "Inicio : "+dtInicioTopVendidos.SelectedDate.Value.ToString()+" "+"Fim : "+dtFimTopVendidos.SelectedDate.Value.ToString()
                };

                //Documentos
                // The stock row is the one the line's entries belong to, taken once even when the line
                // drew on several; joined by product, a product stocked in two warehouses counted each
                // line once per warehouse.
string querylistaginas = @"
    SELECT 
        produtos.Descricao,
        SUM(stocksaida.qtdade) AS quantidade
    FROM stocksaida
    INNER JOIN produtounidade ON produtounidade.Codigo = stocksaida.CodProdutoUnidade
    INNER JOIN produtos ON produtos.Codigo = produtounidade.CodProduto
    INNER JOIN stock ON stock.Codigo = (SELECT stockentrada.CodStock FROM stocksaidaentrada INNER JOIN stockentrada ON stockentrada.Codigo = stocksaidaentrada.CodStockEntrada WHERE stocksaidaentrada.CodStockSaida = stocksaida.Codigo LIMIT 1)
    INNER JOIN armazem ON armazem.Codigo = stock.CodArmazem
    INNER JOIN documentos ON documentos.Codigo = stocksaida.CodDocumento
    INNER JOIN tipodocumento ON tipodocumento.Codigo = documentos.CodTipoDocumento
    WHERE documentos.CodEstado = {0} 
      AND (tipodocumento.codigo = {1} 
       OR tipodocumento.codigo = {2})
      AND stock.status = 1
      AND armazem.Codempresa = {3}
      AND documentos.Data BETWEEN '{4}' 
                              AND '{5}'
    GROUP BY produtos.Codigo
    ORDER BY SUM(stocksaida.qtdade) DESC
    LIMIT {6}";


                //recolha dos documentos
                querylistaginas = String.Format(querylistaginas,
                EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO),
                ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.FACTURA),//A
                ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.Factura_Recibo),//A
                Motor.Empresa.Codigo,
                    Conversor.GetDataTimeMysqlStartAnd(dtInicioTopVendidos.SelectedDate.Value, true),
                    Conversor.GetDataTimeMysqlStartAnd(dtFimTopVendidos.SelectedDate.Value, false),
                    txtNumTopVendidos.Value
                    );
                var tabela = Motor.Conexao.Select(querylistaginas);
                // Quantities are shown with two decimals, so 3 units appear as "3.00".
                tabela.Columns.Add("quantidade_exibir", typeof(string));


                //Percorre registros
                foreach (DataRow dr in tabela.Rows)
                {
                    dr["quantidade_exibir"] = Convert.ToDecimal(dr["quantidade"]).ToString("N2");
                }
                // This is the total of the listed top products only, summed before the "TOTAL:"
                // row is added.
                decimal total = tabela.AsEnumerable().Sum(r => r.Field<decimal>("quantidade"));

                //Colunas para totais
                DataRow numerostot = tabela.NewRow();
                // The label goes in `Descricao`, the first bound column.
                numerostot["Descricao"] = "TOTAL:";
                numerostot["quantidade_exibir"] = total.ToString("N2");
                tabela.Rows.Add(numerostot);



                gradeComercio.Columns.Clear();

                gradeComercio.ItemsSource = tabela.DefaultView;
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "DESCRIÇÃO",
                    Binding = new Binding("Descricao")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "QUANTIDADE",
                    Binding = new Binding("quantidade_exibir")
                }
                );


            }
            catch
            {

            }
        }

        /// <summary>
        /// Profit report per sold description, warehouse, cost, price and discount. `Lucro` is the
        /// sum of `(Preco - Custo) * Qtdade`, with a null `Custo` taken as 0. `Desconto` is `Preco
        /// * Desconto% * Qtdade / 100` in its own column. For example, Preco 150, Desconto 10 and
        /// Qtdade 4 give a Desconto of 60. The `Lucro` expression does not subtract it. Optional
        /// employee and product clauses are spliced into the WHERE clause.
        /// </summary>
        private void LoadDadosLucro()
        {
            try
            {
                //Funcionario
                string condtfuncionario = txtFuncionarioLucro.Tag.ToString() != "0" ? "and usuarios.CodFuncionario=" + txtFuncionarioLucro.Tag.ToString() : "";
                // A `Tag` of "0" means no filter, and the fragment is empty. Any other `Tag` is
                // appended as `and produtos.Codigo=<tag>`. The employee fragment works the same
                // way on `usuarios.CodFuncionario`. Calling `Tag.ToString()` needs a non-null
                // `Tag`; a null one throws, and no report is loaded.
                string condtprocuto = txtProdutoLucro.Tag.ToString() != "0" ? "and produtos.Codigo=" + txtProdutoLucro.Tag.ToString() : "";

                // The export header repeats the text of the employee and product boxes as they
                // are, together with the date range.
                Filtros = new[]
                {

                    "Funcionário : "+txtFuncionarioLucro.Text,
                    "Produto : "+txtProdutoLucro.Text,
                   "Inicio : "+dtInicioLucro.SelectedDate.Value.ToString()+" "+"Fim : "+dtFimLucro.SelectedDate.Value.ToString()
                };

                //Documentos 
                // The stock row is the one the line's entries belong to, taken once even when the line
                // drew on several; joined through each entry, a line drawn from two purchases counted twice.
string querylistaginas = @"
    SELECT 
        stocksaida.Descricao,
        armazem.Descricao as armazem,
        IF(stocksaida.Custo IS NULL, 0.00, stocksaida.Custo) as Custo,
        stocksaida.Preco as Precounitario,
        SUM(stocksaida.Qtdade) as QTDADE,
        SUM(stocksaida.Preco * stocksaida.Qtdade) as Total,
        SUM((stocksaida.Preco * stocksaida.Qtdade) - (IFNULL(stocksaida.Custo, 0) * stocksaida.Qtdade)) as Lucro,
        SUM(stocksaida.Preco * stocksaida.Desconto * stocksaida.Qtdade / 100) as Desconto
    FROM stocksaida
    INNER JOIN stock ON stock.Codigo = (SELECT stockentrada.CodStock FROM stocksaidaentrada INNER JOIN stockentrada ON stockentrada.Codigo = stocksaidaentrada.CodStockEntrada WHERE stocksaidaentrada.CodStockSaida = stocksaida.Codigo LIMIT 1)
    INNER JOIN produtounidade ON produtounidade.Codigo = stocksaida.CodProdutoUnidade
    INNER JOIN armazem ON stock.CodArmazem = armazem.Codigo
    INNER JOIN produtos ON produtos.Codigo = produtounidade.CodProduto
    INNER JOIN documentos ON documentos.Codigo = stocksaida.CodDocumento
    INNER JOIN turnovendedor ON turnovendedor.Codigo = documentos.CodTurno
    INNER JOIN tipodocumento ON tipodocumento.Codigo = documentos.CodTipoDocumento
    INNER JOIN usuarios ON usuarios.Codigo = turnovendedor.CodUsuario
    WHERE stock.status = 1 
      AND (tipodocumento.codigo = {0} 
      OR tipodocumento.codigo = {1}) 
      AND armazem.Codempresa = {2}
      {3}
      {4}
      AND documentos.CodEstado = {5}
      AND documentos.data BETWEEN '{6}' 
                              AND '{7}'
    GROUP BY stocksaida.Descricao, armazem.Codigo, stocksaida.Custo, stocksaida.Preco, stocksaida.Desconto
    ORDER BY armazem.Descricao";




                //recolha dos documentos
                querylistaginas = String.Format(querylistaginas,
                                ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.FACTURA),//A
                                ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.Factura_Recibo),//A
                                Motor.Empresa.Codigo,

                                condtprocuto,
                                condtfuncionario,

                                EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO),
                     Conversor.GetDataTimeMysqlStartAnd(dtInicioLucro.SelectedDate.Value, true),
                    Conversor.GetDataTimeMysqlStartAnd(dtFimLucro.SelectedDate.Value, false)
                                );
                // Example: Preco 150, Custo 100, Qtdade 4 gives Total 600 and Lucro 200. The
                // grouping includes Custo, Preco and Desconto, so one product in one warehouse can
                // appear on several rows, one per distinct cost, price and discount. Where Custo
                // is NULL the IF shows 0.00, and Lucro takes that cost as 0 too.
                var tabela = Motor.Conexao.Select(querylistaginas);

                //Colunas
                tabela.Columns.Add("Custo_exibir", typeof(string));
                // The report shows text copies of its columns, so the "TOTAL:" row can hold text
                // in the same cells as the numbers.
                tabela.Columns.Add("Precounitario_exibir", typeof(string));
                tabela.Columns.Add("QTDADE_exibir", typeof(string));
                tabela.Columns.Add("Desconto_exibir", typeof(string));
                tabela.Columns.Add("Lucro_exibir", typeof(string));
                tabela.Columns.Add("Total_exibir", typeof(string));


                //Percorre registros

                foreach (DataRow dr in tabela.Rows)
                {
                    // Row values are formatted one by one. `Convert.ToDecimal` accepts any numeric
                    // type MySQL returns for these expressions.
                    dr["Custo_exibir"] = Convert.ToDecimal(dr["Custo"]).ToString("N2");
                    dr["Precounitario_exibir"] = Convert.ToDecimal(dr["Precounitario"]).ToString("N2");
                    dr["QTDADE_exibir"] = Convert.ToDecimal(dr["QTDADE"]).ToString("N2");
                    dr["Desconto_exibir"] = Convert.ToDecimal(dr["Desconto"]).ToString("N2");
                    dr["Lucro_exibir"] = Convert.ToDecimal(dr["Lucro"]).ToString("N2");
                    dr["Total_exibir"] = Convert.ToDecimal(dr["Total"]).ToString("N2");
                }
                // Each sum adds the column across all data rows. `totalvalor` is the sum of the
                // per-row `Custo` values and `totalImposto` the sum of `Precounitario`. With rows
                // costing 100 and 80, the CUSTO cell of the totals row shows 180.00.
                decimal totalvalor = tabela.AsEnumerable().Sum(r => r.Field<decimal>("Custo"));
                decimal totalImposto = tabela.AsEnumerable().Sum(r => r.Field<decimal>("Precounitario"));
                decimal totalQtdade = tabela.AsEnumerable().Sum(r => r.Field<decimal>("QTDADE"));
                // `totaldesconto` holds the sum of `Lucro`, and it goes into the LUCRO cell.
                // `totalDesc` holds the sum of `Desconto`, and it goes into the DESC cell.
                decimal totaldesconto = tabela.AsEnumerable().Sum(r => r.Field<decimal>("Lucro"));
                decimal total = tabela.AsEnumerable().Sum(r => r.Field<decimal>("Total"));
                // `Field<decimal>` reads the original numeric columns, which must be decimal and
                // non-null on every data row. All sums run before the totals row is appended.
                decimal totalDesc = tabela.AsEnumerable().Sum(r => r.Field<decimal>("Desconto"));

                //Colunas para totais
                DataRow numerostot = tabela.NewRow();
                // The totals row sets every "_exibir" column. The unset fields, `armazem` and the
                // numeric originals, stay empty.
                numerostot["Descricao"] = "TOTAL:";
                numerostot["Custo_exibir"] = totalvalor.ToString("N2");
                numerostot["Precounitario_exibir"] = totalImposto.ToString("N2");
                numerostot["QTDADE_exibir"] = totalQtdade.ToString("N2");
                numerostot["Desconto_exibir"] = totalDesc.ToString("N2");
                numerostot["Lucro_exibir"] = totaldesconto.ToString("N2");
                numerostot["Total_exibir"] = total.ToString("N2");
                tabela.Rows.Add(numerostot);



                gradeComercio.Columns.Clear();

                gradeComercio.ItemsSource = tabela.DefaultView;



                // The column order on screen is description, warehouse, cost, price, quantity,
                // discount, profit and total. All numeric columns bind to their formatted string
                // copies.
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "DESCRIÇÃO",
                    Binding = new Binding("Descricao")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "ARMAZEM",
                    Binding = new Binding("armazem")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "CUSTO",
                    Binding = new Binding("Custo_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "PREÇO",
                    Binding = new Binding("Precounitario_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "QTDADE",
                    Binding = new Binding("QTDADE_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "DESC",
                    Binding = new Binding("Desconto_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "LUCRO",
                    Binding = new Binding("Lucro_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "TOTAL",
                    Binding = new Binding("Total_exibir")
                }
                );

            }
            catch
            {

            }
        }

        /// <summary>
        /// Products bought by one client. Rows are grouped by product and tax rate, so a product
        /// sold at two tax rates gives two rows. `Total` includes tax: Preco 100, Taxa 14 and
        /// Qtdade 3 give `100 * 114 / 100 * 3 = 342`. `Precounitario` is the unit's current
        /// `PrecoVenda`, not the price stored on the sale line.
        /// </summary>
        private void LoadDadosPoClientes()
        {
            try
            {
                // Starts empty and is reused below to hold the SQL of the default-client lookup.
                // It is never spliced into the report query.
                string condtcliente = string.Empty;
                // A null `Tag`, an empty `Tag` or a `Tag` of "0" leaves the product unfiltered.
                // The `?.` keeps a null `Tag` from throwing here, unlike the other reports.
                string condtpromocao = string.IsNullOrEmpty(txtProdutoPorClientes.Tag?.ToString()) || txtProdutoPorClientes.Tag.ToString() == "0"
                                          ? string.Empty
                                          : $"AND produtos.Codigo={txtProdutoPorClientes.Tag}";


                // With no client chosen, the first active entity returned by the query becomes the
                // client. The query has no ORDER BY, so the code does not fix which entity that
                // is. Its name and code are written back into `txtCliente`, so later loads reuse
                // it.
                if (txtCliente.Tag == null)
                {
                    //Obter cliente
                   condtcliente = @"SELECT entidades.Codigo AS CodEntidade, Nome FROM entidades
                      WHERE status=1
                      LIMIT 1";
                    DataTable dt = Motor.Conexao.Select(condtcliente);
                    if (dt.Rows.Count > 0)
                    {
                        txtCliente.Text = dt.Rows[0]["Nome"].ToString();
                        txtCliente.Tag = dt.Rows[0]["CodEntidade"].ToString();
                    }
                    else
                    {
                        // With no active entity, the client code becomes "0". The report then
                        // filters on `documentos.CodEntidade = 0`.
                        txtCliente.Tag = "0";
                    }
                }

                // `txtCliente.Text` is read after the default lookup, so the header shows the
                // client the report actually uses.
                Filtros = new[]
                {
                   "Cliente : "+txtCliente.Text,
                    "Produto : "+txtProdutoPorClientes.Text,
                   "Início : "+dtInicioPorClientes.SelectedDate.Value.ToString()+"  "+"Fim : "+dtFimPorClientes.SelectedDate.Value.ToString()
                };

                //Documentos 
                // The stock row is the one the line's entries belong to, taken once even when the line
                // drew on several; joined by product, a product stocked in two warehouses counted each
                // line once per warehouse.
string querylistaginas = @"
    SELECT 
        entidades.Nome,
        documentos.CodEntidade,
        armazem.Descricao AS armazem,
        produtos.Descricao,
        produtounidade.PrecoVenda AS Precounitario,
        stocksaida.Taxa AS Imposto,
        SUM(stocksaida.Preco * stocksaida.Desconto * stocksaida.Qtdade / 100) AS Desconto,
        SUM(stocksaida.Qtdade) AS quantidade,
        SUM(stocksaida.Preco * (100 + stocksaida.Taxa) / 100 * stocksaida.Qtdade) AS Total,
        produtos.Codigo AS IdProduto
    FROM stocksaida
    INNER JOIN produtounidade ON produtounidade.Codigo = stocksaida.CodProdutoUnidade
    INNER JOIN stock ON stock.Codigo = (SELECT stockentrada.CodStock FROM stocksaidaentrada INNER JOIN stockentrada ON stockentrada.Codigo = stocksaidaentrada.CodStockEntrada WHERE stocksaidaentrada.CodStockSaida = stocksaida.Codigo LIMIT 1)
    INNER JOIN armazem ON armazem.Codigo = stock.CodArmazem
    INNER JOIN produtos ON produtos.Codigo = produtounidade.CodProduto
    INNER JOIN documentos ON documentos.Codigo = stocksaida.CodDocumento
    INNER JOIN turnovendedor ON turnovendedor.Codigo = documentos.CodTurno
    INNER JOIN tipodocumento ON tipodocumento.Codigo = documentos.CodTipoDocumento
    INNER JOIN entidades ON entidades.Codigo = documentos.CodEntidade
    WHERE 
        documentos.CodEstado = {0}
        AND (tipodocumento.codigo = {1} 
             OR tipodocumento.codigo = {2})
        AND documentos.CodEntidade = {3}
        AND armazem.Codempresa = {4}
        AND stock.status = 1
        {5}
        AND documentos.Data BETWEEN '{6}'
                               AND '{7}'
    GROUP BY produtos.Codigo, produtos.Descricao, stocksaida.Taxa
    ORDER BY entidades.Nome;
";



                //recolha dos documentos
                querylistaginas = String.Format(querylistaginas,
                                EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO),
                                ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.FACTURA),//A
                                ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.Factura_Recibo),//A
                                txtCliente.Tag,
                                Motor.Empresa.Codigo,
                                condtpromocao,
                     Conversor.GetDataTimeMysqlStartAnd(dtInicioPorClientes.SelectedDate.Value, true),
                    Conversor.GetDataTimeMysqlStartAnd(dtFimPorClientes.SelectedDate.Value, false)
                    );
                // `txtCliente.Tag` is put into the SQL as text. It holds an entity code from the
                // lookup above or from `BuscarCliente_Click`.
                var tabela = Motor.Conexao.Select(querylistaginas);

                //Colunas
                if (!tabela.Columns.Contains("Precounitario_exibir"))
                {
                    // The `Contains` check keeps the five display columns from being added twice
                    // if the returned table already has them.
                    tabela.Columns.Add("Precounitario_exibir", typeof(string));
                    tabela.Columns.Add("quantidade_exibir", typeof(string));
                    tabela.Columns.Add("Imposto_exibir", typeof(string));
                    tabela.Columns.Add("Desconto_exibir", typeof(string));
                    tabela.Columns.Add("Total_exibir", typeof(string));
                }

                //Percorre registros
                foreach (DataRow dr in tabela.Rows)
                {
                    //Colunas visíveis
                    dr["Precounitario_exibir"] = dr.Field<decimal>("Precounitario").ToString("N2");
                    dr["quantidade_exibir"] = dr.Field<decimal>("quantidade").ToString("N2");
                    // The tax rate is shown as a percentage. A `Taxa` of 14 becomes "14.00 %".
                    dr["Imposto_exibir"] = dr.Field<decimal>("Imposto").ToString("N2") + " %";
                    dr["Desconto_exibir"] = dr.Field<decimal>("Desconto").ToString("N2");
                    dr["Total_exibir"] = dr.Field<decimal>("Total").ToString("N2");
                }
                // Quantity, discount and taxed total are summed over the data rows before the
                // totals row is added. The totals row leaves price and tax blank, because adding
                // up rates or unit prices is not done here.
                decimal totalvalor = tabela.AsEnumerable().Sum(r => r.Field<decimal>("quantidade"));
                decimal totaldesconto = tabela.AsEnumerable().Sum(r => r.Field<decimal>("Desconto"));
                decimal total = tabela.AsEnumerable().Sum(r => r.Field<decimal>("Total"));

                //Colunas para totais
                DataRow numerostot = tabela.NewRow();
                // The label goes in `Descricao`, the second grid column, because `armazem` is left
                // empty on the totals row.
                numerostot["Descricao"] = "TOTAL:";
                numerostot["quantidade_exibir"] = $"{totalvalor:N2}";
                numerostot["Desconto_exibir"] = $"{totaldesconto:N2}";
                numerostot["Total_exibir"] = $"{total:N2}";
                numerostot["Precounitario_exibir"] = "";
                numerostot["Imposto_exibir"] = "";
                tabela.Rows.Add(numerostot);


                // Here the columns are rebuilt first and `ItemsSource` is assigned last. The other
                // reports assign `ItemsSource` before adding columns.
                gradeComercio.Columns.Clear();

                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "ARMAZÉM",
                    Binding = new Binding("armazem")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "DESCRIÇÃO",
                    Binding = new Binding("Descricao")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "PREÇO",
                    Binding = new Binding("Precounitario_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "QTDADE",
                    Binding = new Binding("quantidade_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "IVA",
                    Binding = new Binding("Imposto_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "DESCONTO",
                    Binding = new Binding("Desconto_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "TOTAL",
                    Binding = new Binding("Total_exibir")
                }
                );

                // The selected table includes `Nome`, `CodEntidade` and `IdProduto`, but the grid
                // shows only the seven columns added above.
                gradeComercio.ItemsSource = tabela.DefaultView;

            }
            catch
            {

            }
        }

        /// <summary>
        /// Products sold, per product and tax rate, with the same discount and taxed-total formulas
        /// as the client report. `atual` is `stock.qtdade` of the stock row reached through a sale
        /// line's first entry. It is not a sum, and under the grouping it comes from one row of the
        /// group. The employee filter goes in {4} and the product filter in {5}.
        /// </summary>
        private void LoadDadosiniVendidos()
        {
            try
            {
                // Here too, a `Tag` of "0" means no filter. The `Tag` must be non-null, or the
                // load fails silently.
                string condtfuncionario = txtFuncionarioVendido.Tag.ToString()!="0" ? "and usuarios.CodFuncionario ="+ txtFuncionarioVendido.Tag.ToString() : "";
                string condtprocuto= txtProdutoVendido.Tag.ToString() != "0" ? "and produtos.Codigo="+ txtProdutoVendido.Tag.ToString() : "";
                // This header is the one the PDF and DOCX exports print while the products-sold
                // tab is the last one loaded.
                Filtros = new[]
                {
                    
                    "Funcionário : "+txtFuncionarioVendido.Text,
                    "Produto : "+txtProdutoVendido.Text,
                   "Início : "+dtInicioVendido.SelectedDate.Value.ToString()+"  "+"Fim : "+dtFimVendido.SelectedDate.Value.ToString()
                };

                //Documentos 
                // The stock row is the one the line's entries belong to, taken once even when the line
                // drew on several; joined through each entry, a line drawn from two purchases counted twice.
                string querylistaginas = @"
            SELECT 
                armazem.Descricao AS armazem,
                produtos.Descricao,
                produtounidade.PrecoVenda AS Precounitario,
                stocksaida.Taxa AS Imposto,
                SUM(stocksaida.Preco * stocksaida.Desconto * stocksaida.Qtdade / 100) AS Desconto,
                SUM(stocksaida.Qtdade) AS quantidade,
                (stock.qtdade) AS atual,
                SUM(stocksaida.Preco * (100 + stocksaida.Taxa) / 100 * stocksaida.Qtdade) AS Total,
                produtos.Codigo AS IdProduto,
                usuarios.CodFuncionario AS IdFuncionario
            FROM stocksaida
            INNER JOIN stock ON stock.Codigo = (SELECT stockentrada.CodStock FROM stocksaidaentrada INNER JOIN stockentrada ON stockentrada.Codigo = stocksaidaentrada.CodStockEntrada WHERE stocksaidaentrada.CodStockSaida = stocksaida.Codigo LIMIT 1)
            INNER JOIN produtounidade ON produtounidade.Codigo = stocksaida.CodProdutoUnidade
            INNER JOIN armazem ON stock.CodArmazem = armazem.Codigo
            INNER JOIN produtos ON produtos.Codigo = produtounidade.CodProduto
            INNER JOIN documentos ON documentos.Codigo = stocksaida.CodDocumento
            INNER JOIN turnovendedor ON turnovendedor.Codigo = documentos.CodTurno
            INNER JOIN tipodocumento ON tipodocumento.Codigo = documentos.CodTipoDocumento
            INNER JOIN usuarios ON usuarios.Codigo = turnovendedor.CodUsuario
            WHERE 
                documentos.CodEstado = {0}
                AND (tipodocumento.codigo = {1} 
                     OR tipodocumento.codigo = {2})
                AND armazem.Codempresa = {3}  
                AND stock.status = 1
                {4}
                {5}
                AND documentos.data BETWEEN '{6}' 
                                       AND '{7}'
            GROUP BY produtos.Codigo, produtos.Descricao, stocksaida.Taxa
            ORDER BY armazem.Descricao, SUM(stocksaida.Qtdade) DESC;
        ";



                //recolha dos documentos
                querylistaginas = String.Format(querylistaginas,
                                EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO),
                                ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.FACTURA),//A
                                ObteTo.Business.Motor.GetCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.TipoDocumento, ObteTo.Definicoes.Constante.TipoDocumentos.Factura_Recibo),//A
                                Motor.Empresa.Codigo,
                                condtfuncionario,
                                condtprocuto,                              
                     Conversor.GetDataTimeMysqlStartAnd(dtInicioVendido.SelectedDate.Value, true),
                    Conversor.GetDataTimeMysqlStartAnd(dtFimVendido.SelectedDate.Value, false)
                    );
                // Only closed documents of the two invoice types count, in the company's
                // warehouses and with active stock.
                var tabela = Motor.Conexao.Select(querylistaginas);

                //Colunas
                if (!tabela.Columns.Contains("Precounitario_exibir"))
                {
                    tabela.Columns.Add("Precounitario_exibir", typeof(string));
                    tabela.Columns.Add("quantidade_exibir", typeof(string));
                    tabela.Columns.Add("atual_exibir", typeof(string));
                    tabela.Columns.Add("Imposto_exibir", typeof(string));
                    tabela.Columns.Add("Desconto_exibir", typeof(string));
                    tabela.Columns.Add("Total_exibir", typeof(string));
                }

                //Percorre registros
                foreach (DataRow dr in tabela.Rows)
                {
                    //Colunas visíveis
                    dr["Precounitario_exibir"] = dr.Field<decimal>("Precounitario").ToString("N2");
                    dr["quantidade_exibir"] = dr.Field<decimal>("quantidade").ToString("N2");
                    // `atual` must come back as a non-null decimal, like the other numeric fields,
                    // or the loop throws and nothing is shown.
                    dr["atual_exibir"] = dr.Field<decimal>("atual").ToString("N2");
                    dr["Imposto_exibir"] = dr.Field<decimal>("Imposto").ToString("N2") + " %";
                    dr["Desconto_exibir"] = dr.Field<decimal>("Desconto").ToString("N2");
                    dr["Total_exibir"] = dr.Field<decimal>("Total").ToString("N2");
                }
                // The sums cover quantity sold, discount and taxed total over the data rows. No
                // total is computed for current stock, price or tax.
                decimal totalvalor = tabela.AsEnumerable().Sum(r => r.Field<decimal>("quantidade"));
                decimal totaldesconto = tabela.AsEnumerable().Sum(r => r.Field<decimal>("Desconto"));
                decimal total = tabela.AsEnumerable().Sum(r => r.Field<decimal>("Total"));

                //Colunas para totais
                DataRow numerostot = tabela.NewRow();
                // `atual_exibir`, `Precounitario_exibir` and `Imposto_exibir` are set to empty
                // strings, so the totals row shows blanks in those cells instead of nulls.
                numerostot["Descricao"] = "TOTAL:";
                numerostot["quantidade_exibir"] = $"{totalvalor:N2}";
                numerostot["atual_exibir"] = "";
                numerostot["Desconto_exibir"] = $"{totaldesconto:N2}";
                numerostot["Total_exibir"] = $"{total:N2}";
                numerostot["Precounitario_exibir"] = "";
                numerostot["Imposto_exibir"] = "";
                tabela.Rows.Add(numerostot);


                // When `gradeComercio` is null, the table is still built but nothing is displayed.
                if(gradeComercio!=null)
                { 
                gradeComercio.Columns.Clear();

                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "ARMAZÉM",
                    Binding = new Binding("armazem")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "DESCRIÇÃO",
                    Binding = new Binding("Descricao")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "PREÇO",
                    Binding = new Binding("Precounitario_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "QTDADE VENDIDA",
                    Binding = new Binding("quantidade_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "ACTUAL",
                    Binding = new Binding("atual_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "IVA",
                    Binding = new Binding("Imposto_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "DESCONTO",
                    Binding = new Binding("Desconto_exibir")
                }
                );
                gradeComercio.Columns.Add(new DataGridTextColumn()
                {
                    Header = "TOTAL",
                    Binding = new Binding("Total_exibir")
                }
                );

                // Binding after the columns exist means the grid shows the eight columns added
                // above, bound to the string copies.
                gradeComercio.ItemsSource = tabela.DefaultView;
                  }

            }
            catch
            {
            }
        }

        /// <summary>
        /// One handler serves every employee search button. The button's `Tag` holds the text box
        /// to fill. That text box's `Tag` then holds the chosen `funcionarios.Codigo`, which the
        /// loaders compare with `usuarios.CodFuncionario`.
        /// </summary>
        private void BuscarFuncionario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var bt = sender as Button;
                // If the sender is not a button, or its `Tag` is not a `TextBox`, nothing happens.
                var txtFuncionario = bt?.Tag as System.Windows.Controls.TextBox;

                if (txtFuncionario != null)
                { 
                    // These are static settings of `frmListfill`, so they must be set before the
                    // dialog is constructed. Each search handler overwrites them, including the
                    // `campos` list, which is cleared first.
                    frmListfill.Titulo = "Funcionários";
                    frmListfill.Titulopesquisa = "Procurar em funcionário";
                    // Joining `usuarios` limits the list to employees with a user account.
                    // Grouping by `entidades.Nome` gives one row per name.
                    frmListfill.Query = @"SELECT funcionarios.Codigo as CodEntidade, 
                                            entidades.Nome 
                                            FROM entidades
                                            inner join funcionarios on entidades.Codigo = funcionarios.CodEntidade
                                            inner join usuarios on usuarios.CodFuncionario = funcionarios.Codigo
                                            where entidades.status = 1 
                                            **
                                            group by entidades.Nome
                                            order by entidades.Nome
                                            ";
                    // The search fragment filters on `Nome`, the field listed in `campos`.
                    frmListfill.QueryPesquisa = " and Nome like'%****%'";
                    frmListfill.campos.Clear();
                    frmListfill.campos.Add("Nome");

                    // `DadosRows` is read only when the dialog returns true. Index 0 is the
                    // selected row's code column and index 1 its name, following the SELECT order.
                    frmListfill frm = new frmListfill(frmListfill.ListaTipo.None);
                    if (frm.ShowDialog() == true)
                    {
                        // Picking the employee who is already selected changes nothing and does
                        // not reload. A text box whose `Tag` is null throws here, and the empty
                        // catch ends the handler.
                        if (txtFuncionario.Tag.ToString() != ObteTo.Pages.Dialogo.frmListfill.DadosRows[0].ToString())
                        {
                            // The code goes into `Tag` as a string, matching the "0" default that
                            // the loaders compare against.
                            txtFuncionario.Tag = ObteTo.Pages.Dialogo.frmListfill.DadosRows[0].ToString();
                            txtFuncionario.Text = ObteTo.Pages.Dialogo.frmListfill.DadosRows[1].ToString();
                            txtFuncionario.SelectionStart = txtFuncionario.Text.Length;

                            // Reloads the visible tab, which picks up the new `Tag` in its WHERE
                            // clause.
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
        /// Product search for any tab. The button's `Tag` names the target text box, and the chosen
        /// `IdProduto` becomes that box's `Tag`, used as `produtos.Codigo` by the loaders.
        /// </summary>
        private void BuscarProduto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var bt = sender as Button;
                var txtProduto = bt?.Tag as System.Windows.Controls.TextBox;

                if (txtProduto != null)
                {
                    frmListfill.Titulo = "Produtos";
                    frmListfill.Titulopesquisa = "Procurar em produto";
                    // `Servico=0` keeps services out of the list, so only products can be chosen.
                    frmListfill.Query = @" SELECT Codigo as IdProduto, Descricao FROM produtos
                                    where Servico=0
                                    **
                                    order by Descricao
                                    ";
                    frmListfill.QueryPesquisa = " and Descricao like'%****%'";
                    frmListfill.campos.Clear();
                    frmListfill.campos.Add("Descricao");

                    frmListfill frm = new frmListfill(frmListfill.ListaTipo.None);
                    if (frm.ShowDialog() == true)
                    {
                        // The report reloads only when the selected product differs from the
                        // current `Tag`.
                        if (txtProduto.Tag.ToString() != ObteTo.Pages.Dialogo.frmListfill.DadosRows[0].ToString())
                        {
                            txtProduto.Tag = ObteTo.Pages.Dialogo.frmListfill.DadosRows[0].ToString();
                            txtProduto.Text = ObteTo.Pages.Dialogo.frmListfill.DadosRows[1].ToString();
                            txtProduto.SelectionStart = txtProduto.Text.Length;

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
        /// Client search for the client report. The local `txtCliente` is the text box held by the
        /// button's `Tag`, not the page field of the same name. The chosen entity code is used as
        /// `documentos.CodEntidade`.
        /// </summary>
        private void BuscarCliente_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var bt = sender as Button;
                var txtCliente = bt?.Tag as TextBox;

                if (txtCliente != null)
                {
                    frmListfill.Titulo = "Clientes";
                    frmListfill.Titulopesquisa = "Procurar em clientes";
                    // Only active entities are listed, and two fixed entity codes are left out.
                    // The type description appears as a second search column.
                    frmListfill.Query = @"SELECT entidades.Codigo as CodEntidade,Nome, tipoentidades.Descricao as TipoEntidade  FROM entidades
                                    inner join tipoentidades on tipoentidades.Codigo = entidades.CodTipoEntidade
                                    where status = 1 and entidades.Codigo !=1 and entidades.Codigo != 3
                                    **
                                    order by entidades.Nome";
                    frmListfill.QueryPesquisa = " and Nome like'%****%'";
                    frmListfill.campos.Clear();
                    frmListfill.campos.Add("Nome");
                    frmListfill.campos.Add("TipoEntidade");

                    frmListfill frm = new frmListfill(frmListfill.ListaTipo.None);
                    if (frm.ShowDialog() == true)
                    {
                        // The report reloads only when a different client is chosen. It then
                        // replaces any default client picked by `LoadDadosPoClientes`.
                        if (txtCliente.Tag.ToString() != ObteTo.Pages.Dialogo.frmListfill.DadosRows[0].ToString())
                        {
                            txtCliente.Tag = ObteTo.Pages.Dialogo.frmListfill.DadosRows[0].ToString();
                            txtCliente.Text = ObteTo.Pages.Dialogo.frmListfill.DadosRows[1].ToString();
                            txtCliente.SelectionStart = txtCliente.Text.Length;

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
        /// A changed date reloads the visible report. While the constructor is still setting the
        /// dates, `carrega` makes this call do nothing.
        /// </summary>
        private void dtInicioLucro_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        private void dtFimLucro_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        /// <summary>
        /// Changing a top-N count reloads the visible report with the new `LIMIT`.
        /// </summary>
        private void txtNum_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            TabControl_SelectionChanged(tcProdutos, null);
        }

        /// <summary>
        /// Exports what the grid shows now, including the "TOTAL:" row, under the `Titulo` and
        /// `Filtros` left by the last load.
        /// </summary>
        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            ExportadorPDF.ExportarDataGridParaPDF(gradeComercio, Titulo, Filtros);
        }

        /// <summary>
        /// Uses the same grid, title and filters as the PDF export.
        /// </summary>
        private void Docx_Click(object sender, RoutedEventArgs e)
        {
            ExportadorDOCX.ExportarDataGridParaDOCX(gradeComercio, Titulo, Filtros);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Só esconde Docx do banner, mas mantém CSV e PDF ativos.
            EsconderBotoesDocx(this);
        }

        /// <summary>
        /// Walks the visual tree depth first and collapses every `Button` whose `ToolTip` text is
        /// exactly "Exportar Docx". It searches the whole subtree, matched buttons included.
        /// </summary>
        private void EsconderBotoesDocx(DependencyObject parent)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                try
                {
                    // Each child is handled inside its own try, so an exception on one branch
                    // skips that branch but the loop goes on with its siblings. Parts of the tree
                    // that WPF has not yet built are not reached, which is why the walk runs again
                    // from `Page_Loaded` and after each reload.
                    var child = VisualTreeHelper.GetChild(parent, i);

                    // Se for um botão com Tooltip "Exportar Docx"
                    if (child is Button button && button.ToolTip?.ToString() == "Exportar Docx")
                    {
                        button.Visibility = Visibility.Collapsed; // esconde o Docx
                    }

                    // Continua pesquisando nos filhos
                    EsconderBotoesDocx(child);
                }
                catch { }
            }
        }
        #endregion


    }
}
