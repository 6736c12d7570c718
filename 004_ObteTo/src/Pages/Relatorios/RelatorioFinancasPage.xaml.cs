/*
 * Shows financial reports in a WPF page: general balance, cash flow, account flow, current account
 * and debt, one per tab of tcProdutos. A tab change runs TabControl_SelectionChanged, which sets
 * the title, reloads that report into its DataGrid and collapses the other grids. Combo, date and
 * client-search handlers call the same dispatcher again, so any filter change rebuilds the current
 * tab's report. The Titulo and Filtros fields hold the last loaded report's header, and the PDF
 * and DOCX buttons export whichever grid is visible. Grid columns are cleared and rebuilt on every
 * load, so repeated loads do not add duplicate columns.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using EvsaLin;
using static ObteTo.Business.Motor;
using ObteTo.Pages.Dialogo;
using ObteTo.Report.Print;
using ObteTo.Utilidades;

namespace ObteTo.Pages.Relatorios
{
    /// <summary>
    /// Lógica interna para RelatorioFinancasPage.xaml
    /// </summary>
    public partial class RelatorioFinancasPage : Page
    {
        /// <summary>
        /// Report title handed to the exporters; each tab branch in TabControl_SelectionChanged
        /// sets it before loading.
        /// </summary>
        string Titulo = "";

        /// <summary>
        /// Filter lines printed under the title on export; each Load method replaces the array with
        /// the filters of the report it just built.
        /// </summary>
        string[] Filtros = new string[] { "" };
        public RelatorioFinancasPage()
        {
            // Every date picker starts at today and cannot show later days, so the Load methods
            // can read SelectedDate.Value on first use without it being empty.
            InitializeComponent();

            dtInicioContaCorrente.DisplayDateEnd = DateTime.Now;
            dtInicioContaCorrente.SelectedDate = DateTime.Now;
            dtFimContaCorrente.DisplayDateEnd = DateTime.Now;
            dtFimContaCorrente.SelectedDate = DateTime.Now;

            dtInicioFluxoCaixa.DisplayDateEnd = DateTime.Now;
            dtInicioFluxoCaixa.SelectedDate = DateTime.Now;
            dtFimFluxoCaixa.DisplayDateEnd = DateTime.Now;
            dtFimFluxoCaixa.SelectedDate = DateTime.Now;

            dtInicioFluxoConta.DisplayDateEnd = DateTime.Now;
            dtInicioFluxoConta.SelectedDate = DateTime.Now;
            dtFimFluxoConta.DisplayDateEnd = DateTime.Now;
            dtFimFluxoConta.SelectedDate = DateTime.Now;
        }

        /// <summary>
        /// Picks the report by tab index 0 to 4 and shows only its grid; index 0 shows both balance
        /// grids, the cash one and the bank one. Other indexes do nothing. Other handlers call this
        /// with tcProdutos as sender, sometimes with null event args, to reload the current tab.
        /// Any exception here is caught and ignored.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if ((sender as TabControl).SelectedIndex == 0)
                {
                    Titulo = "SALDO GERAL";
                    LoadSaldoGeral();
                    gradeoDivida.Visibility = Visibility.Collapsed;
                    gradeContaCorrente.Visibility = Visibility.Collapsed;
                    gradeFluxoConta.Visibility = Visibility.Collapsed;
                    gradeFluxoCaixa.Visibility = Visibility.Collapsed;
                    gradeVendidos1.Visibility = Visibility.Visible;
                    gradeVendidos.Visibility = Visibility.Visible;
                }
                else if ((sender as TabControl).SelectedIndex == 1)
                {
                    Titulo = "FLUXO DE CAIXA";
                    LoadFluxoCaixa();
                    gradeoDivida.Visibility = Visibility.Collapsed;
                    gradeContaCorrente.Visibility = Visibility.Collapsed;
                    gradeFluxoConta.Visibility = Visibility.Collapsed;
                    gradeFluxoCaixa.Visibility = Visibility.Visible;
                    gradeVendidos1.Visibility = Visibility.Collapsed;
                    gradeVendidos.Visibility = Visibility.Collapsed;

                }
                else if ((sender as TabControl).SelectedIndex == 2)
                {
                    Titulo = "FLUXO DE CONTA";
                    LoadFluxoConta();
                    gradeoDivida.Visibility = Visibility.Collapsed;
                    gradeContaCorrente.Visibility = Visibility.Collapsed;
                    gradeFluxoConta.Visibility = Visibility.Visible;
                    gradeFluxoCaixa.Visibility = Visibility.Collapsed;
                    gradeVendidos1.Visibility = Visibility.Collapsed;
                    gradeVendidos.Visibility = Visibility.Collapsed;
                }
                else if ((sender as TabControl).SelectedIndex == 3)
                {
                    Titulo = "CONTA CORRENTE";
                    LoadComtaCorrente();
                    gradeoDivida.Visibility = Visibility.Collapsed;
                    gradeContaCorrente.Visibility = Visibility.Visible;
                    gradeFluxoConta.Visibility = Visibility.Collapsed;
                    gradeFluxoCaixa.Visibility = Visibility.Collapsed;
                    gradeVendidos1.Visibility = Visibility.Collapsed;
                    gradeVendidos.Visibility = Visibility.Collapsed;

                }
                else if ((sender as TabControl).SelectedIndex == 4)
                {
                    Titulo = "DIVIDA";
                    LoadDivida();
                    gradeoDivida.Visibility = Visibility.Visible;
                    gradeContaCorrente.Visibility = Visibility.Collapsed;
                    gradeFluxoConta.Visibility = Visibility.Collapsed;
                    gradeFluxoCaixa.Visibility = Visibility.Collapsed;
                    gradeVendidos1.Visibility = Visibility.Collapsed;
                    gradeVendidos.Visibility = Visibility.Collapsed;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Debt report with no user filters, so Filtros becomes a single unset entry; columns bind
        /// to the Nome, TipoEntidade and Saldo fields of the table BuscarDivida returns.
        /// </summary>
        private void LoadDivida()
        {
            try
            {
                Filtros = new string[1];
                gradeoDivida.Columns.Clear();
                gradeoDivida.ItemsSource = FormaPagamentoRentatix.BuscarDivida().DefaultView;
                gradeoDivida.Columns.Add(new DataGridTextColumn { Binding = new Binding("Nome"), Header = "CLIENTE" });
                gradeoDivida.Columns.Add(new DataGridTextColumn { Binding = new Binding("TipoEntidade"), Header = "TIPO ENTIDADE" });
                gradeoDivida.Columns.Add(new DataGridTextColumn { Binding = new Binding("Saldo"), Header = "DÍVIDA" });
            }
            catch
            {
            }
        }

        private void LoadComtaCorrente()
        {
            try
            {
                // Two filter lines: the chosen client's name and the date range, each date printed
                // with its default ToString format.
                Filtros = new string[2];

                Filtros[0] = "Cliente : " + txtCliente.Text;
                Filtros[1] = "Inicio : " + dtInicioContaCorrente.SelectedDate.Value.ToString() + " Fim : " + dtFimContaCorrente.SelectedDate.Value.ToString();
                // The client key is txtCliente.Tag, which BuscarCliente_Click sets from the search
                // dialog. When Tag is null, ToString throws and the catch leaves the grid as it
                // was.
                DataTable dtDebito = RelatoriosDados.ContaCorrente(txtCliente.Tag.ToString(), dtInicioContaCorrente.SelectedDate.Value, dtFimContaCorrente.SelectedDate.Value);
                gradeContaCorrente.Columns.Clear();
                gradeContaCorrente.ItemsSource = dtDebito.DefaultView;
                // Dates are shown as day/month/year, for example 05/03/2024, while MONTANTE shows
                // the raw value.
                gradeContaCorrente.Columns.Add(new DataGridTextColumn { Binding = new Binding("DATA") { StringFormat = "dd/MM/yyyy" }, Header = "DATA" });

                gradeContaCorrente.Columns.Add(new DataGridTextColumn { Binding = new Binding("DESCRICAO"), Header = "REFERÊNCIA" });
                gradeContaCorrente.Columns.Add(new DataGridTextColumn { Binding = new Binding("TIPO"), Header = "TIPO" });
                gradeContaCorrente.Columns.Add(new DataGridTextColumn { Binding = new Binding("VALOR"), Header = "MONTANTE" });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Account-flow report: payments linked to one bank account within the date range, newest
        /// payment code first.
        /// </summary>
        private void LoadFluxoConta()
        {
            try
            {
                Filtros = new string[1];
                Filtros[0] = "Inicio : " + dtInicioFluxoConta.SelectedDate.Value.ToString() + " Fim : " + dtFimFluxoConta.SelectedDate.Value.ToString();
                string query = "";
                // A null Tag marks that the account combo has not been filled; setting it to 0
                // makes later reloads skip the fill and keep the user's selection.
                if (cboContaFluxoConta.Tag == null)
                {
                    cboContaFluxoConta.Tag = 0;
                    query = " SELECT Codigo as Idcontabancaria, concat(descricao,' - ',Iban) as conta FROM  contabancaria;";
                    DataTable dtb = Conexao.Select(query);

                    cboContaFluxoConta.ItemsSource = dtb.DefaultView;
                    cboContaFluxoConta.DisplayMemberPath = "conta";
                    cboContaFluxoConta.SelectedValuePath = "Idcontabancaria";
                    // The first account is selected so SelectedValue is set before the main query
                    // uses it.
                    cboContaFluxoConta.SelectedIndex = 0;
                }

                // Joins each payment to its document, document type, payment-account link and bank
                // account, and filters by Modulo, company, the selected account and the two dates.
                // The start date is converted with true and the end date without it.
                query = string.Format(@"

           SELECT concat(contabancaria.Descricao,' - ',Iban) as conta ,pagamentos.Data as Datapagamento,pagamentos.Descricao,tipodocumento.Financeiro as Tipo,pagamentos.Valor FROM pagamentos
inner join documentos on pagamentos.CodDocumento = documentos.Codigo
inner join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
inner join pagamentoconta on pagamentoconta.CodPagamento = pagamentos.Codigo
join formapagamentocontabancaria on formapagamentocontabancaria.Codigo = pagamentoconta.CodFormaConta
inner join contabancaria on contabancaria.Codigo = formapagamentocontabancaria.CodConta
where documentos.CodModulo={0} and documentos.Codempresa = {1}
and contabancaria.Codigo ={2}
and pagamentos.Data between '{3}' and '{4}'
order by pagamentos.Codigo desc
                   ", Modulo,
                Empresa.Codigo,
                cboContaFluxoConta.SelectedValue,
                Conversor.GetDataTimeMysqlStartAnd(dtInicioFluxoConta.SelectedDate.Value, true),
                Conversor.GetDataTimeMysqlStartAnd(dtFimFluxoConta.SelectedDate.Value)
               );

                gradeFluxoConta.Columns.Clear();
                gradeFluxoConta.ItemsSource = Conexao.Select(query).DefaultView;

                gradeFluxoConta.Columns.Add(new DataGridTextColumn { Binding = new Binding("Datapagamento") { StringFormat = "dd/MM/yyyy" }, Header = "DATA" });
                gradeFluxoConta.Columns.Add(new DataGridTextColumn { Binding = new Binding("Descricao"), Header = "REFERÊNCIA" });
                gradeFluxoConta.Columns.Add(new DataGridTextColumn { Binding = new Binding("Tipo"), Header = "TIPO" });
                gradeFluxoConta.Columns.Add(new DataGridTextColumn { Binding = new Binding("Valor"), Header = "MONTANTE" });



            }
            catch
            {

            }
        }

        /// <summary>
        /// Cash-flow report: payments of the module and company in the date range, optionally
        /// narrowed to the documents of one user picked in cboContaFluxoCaixa.
        /// </summary>
        private void LoadFluxoCaixa()
        {
            try
            {
                Filtros = new string[1];
                Filtros[0] = "Inicio : " + dtInicioFluxoCaixa.SelectedDate.Value.ToString() + " Fim : " + dtFimFluxoCaixa.SelectedDate.Value.ToString();
                string query = "";
                // The user combo is filled only the first time, when Tag is still null; a failure
                // inside the fill is caught on its own so the report still loads.
                if (cboContaFluxoCaixa.Tag == null)
                {

                    try
                    {
                        // Lists users whose entity belongs to the current company or has no
                        // company.
                        query = string.Format(@"select usuarios.Codigo, entidades.Nome from usuarios 
join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
join entidades on entidades.Codigo = funcionarios.CodEntidade

where entidades.Codigo is null or entidades.CodEmpresa = {0} or entidades.CodEmpresa is null;", Empresa.Codigo);

                        DataTable tab = new DataTable();
                        tab = Conexao.Select(query);
                        DataRow dr = tab.NewRow();
                        dr["Codigo"] = 0;
                        dr["Nome"] = "Todos";
                        tab.Rows.InsertAt(dr, 0);
                        // Tag is set before SelectedIndex, so a reload started by the selection
                        // change finds the combo already filled and does not fill it again.
                        cboContaFluxoCaixa.Tag = 0;
                        cboContaFluxoCaixa.ItemsSource = (tab.DefaultView);

                        cboContaFluxoCaixa.DisplayMemberPath = "Nome";
                        cboContaFluxoCaixa.SelectedValuePath = "Codigo";
                        cboContaFluxoCaixa.SelectedIndex = 0;
                    }
                    catch
                    {
                    }
                }

                // Base query with no ORDER BY yet, so the user clause below can still be appended
                // to the WHERE conditions.
                query = string.Format(@"

             SELECT pagamentos.Data as Datapagamento, pagamentos.Descricao, tipodocumento.Financeiro as Tipo,pagamentos.Valor FROM pagamentos
            inner join documentos on pagamentos.CodDocumento = documentos.Codigo
            inner join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento
            where documentos.CodModulo = {0} 
            -- and pagamentos.CodFormaPagamento=1
             and documentos.Codempresa = {1} 
            and pagamentos.Data between '{2}' and '{3}'
          
                   ", Modulo,
                Empresa.Codigo,
                Conversor.GetDataTimeMysqlStartAnd(dtInicioFluxoCaixa.SelectedDate.Value, true),
                Conversor.GetDataTimeMysqlStartAnd(dtFimFluxoCaixa.SelectedDate.Value)
               );



                if (cboContaFluxoCaixa.SelectedValue != null)
                {
                    int v = Convert.ToInt32(cboContaFluxoCaixa.SelectedValue);
                    if (v > 0)
                    {

                        query += " and documentos.CodUsuario =  " + v;
                    }

                }
                // The ordering must come last, after any added condition, or the SQL would be
                // malformed.
                query += "  order by pagamentos.Data desc";


                gradeFluxoCaixa.Columns.Clear();
                gradeFluxoCaixa.ItemsSource = Conexao.Select(query).DefaultView;

                gradeFluxoCaixa.Columns.Add(new DataGridTextColumn { Binding = new Binding("Datapagamento") { StringFormat = "dd/MM/yyyy" }, Header = "DATA" });
                gradeFluxoCaixa.Columns.Add(new DataGridTextColumn { Binding = new Binding("Descricao"), Header = "REFERÊNCIA" });
                gradeFluxoCaixa.Columns.Add(new DataGridTextColumn { Binding = new Binding("Tipo"), Header = "TIPO" });
                gradeFluxoCaixa.Columns.Add(new DataGridTextColumn { Binding = new Binding("Valor"), Header = "MONTANTE" });



            }
            catch
            {

            }
        }


        /// <summary>
        /// Builds the general balance: a one-row cash grid and a bank grid whose single total row
        /// expands into one detail row per bank account.
        /// </summary>
        private void LoadSaldoGeral()
        {

            try
            {
                Filtros = new string[1];
                DataTable dtb = new DataTable();
                DataTable partial = new DataTable();

                partial.Columns.Add("descricao", typeof(string));
                partial.Columns.Add("Saldo", typeof(double));

                // Cash balance row; the value is formatted with N2 and stored in a double column,
                // and the grid formats it again with N2.
                partial.Rows.Add("NUMERÁRIO (CASH)", FormaPagamentoRentatix.BuscarSaldoNumerario().ToString("N2"));

                gradeVendidos.Columns.Clear();
                gradeVendidos.ItemsSource = partial.DefaultView;


                gradeVendidos.Columns.Add(new DataGridTextColumn { Binding = new Binding("descricao"), Header = "COORDENADA" });
                gradeVendidos.Columns.Add(new DataGridTextColumn { Binding = new Binding("Saldo") { StringFormat = "N2" }, Header = "SALDO" });
                double saldoBanc = 0;
                double totalSaldoBanc = 0;
                // Lists the company's bank accounts with a constant Idalt of '1' and a placeholder
                // saldo of 0.00, which the loop below overwrites.
                string query = string.Format(@"
                           SELECT contabancaria.Codigo as Idcontabancaria,'1'as Idalt,contabancaria.Descricao as Numero,Iban,bancos.Descricao, 0.00 as saldo  FROM contabancaria
inner join bancos on contabancaria.CodBanco=bancos.Codigo
                            where codempresa = {0}
                              ", Empresa.Codigo);
                dtb = Conexao.Select(query);
                // Reads each account's balance by its code (column 0), writes it into the row and
                // adds it to the total. For example, accounts with 100.00 and 250.00 give a
                // BANCÁRIO total of 350.00.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    saldoBanc = FormaPagamentoRentatix.BuscarSaldoBancario(dtb.Rows[i][0].ToString());

                    totalSaldoBanc += saldoBanc;
                    dtb.Rows[i]["saldo"] = saldoBanc;
                }
                // Parent table with a single BANCÁRIO row whose IdConta "1" matches every
                // account's Idalt.
                partial = new DataTable();
                partial.Columns.Add("IdConta", typeof(string));
                partial.Columns.Add("descricao", typeof(string));
                partial.Columns.Add("Saldo", typeof(double));
                partial.Rows.Add("1", "BANCÁRIO", totalSaldoBanc);

                DataSet ds = new DataSet();
                ds.Tables.Add(partial);
                ds.Tables.Add(dtb);
                // The "bancos" relation makes every account row a child of the BANCÁRIO row.
                // IdConta is a string so its type matches the text literal Idalt, as DataRelation
                // requires. The details template reads the child rows through this relation name.
                ds.Relations.Add(new DataRelation("bancos", ds.Tables[0].Columns["IdConta"]
                    , ds.Tables[1].Columns["Idalt"]));



                gradeVendidos1.Columns.Clear();
                gradeVendidos1.ItemsSource = ds.Tables[0].DefaultView;


                gradeVendidos1.Columns.Add(new DataGridTextColumn { Header = "COORDENADA", Binding = new Binding("descricao") });
                gradeVendidos1.Columns.Add(new DataGridTextColumn { Header = "SALDO", Binding = new Binding("Saldo") { StringFormat = "N2" } });

                // Ouve o evento LOADED para definir o tamanho (ActualWidth disponível)
                gradeVendidos1.Loaded += (s, e) =>
                {

                    double totalWidth = gradeVendidos1.ActualWidth;

                    if (totalWidth > 0)
                    {


                        gradeVendidos1.Columns[0].Width = new DataGridLength(totalWidth * 0.6);





                    }
                };
                // Details template parsed at runtime: a read-only nested grid whose rows come from
                // ChildRowsConverter applied to the parent DataRow with 'bancos' as parameter.
                // Descricao here is the bank name, since the account description comes through as
                // Numero. The converter is found by resource key when the template is applied.
                string template = @"
<DataTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'
              xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>
    <DataGrid AutoGenerateColumns='False' IsReadOnly='True' HeadersVisibility='Column' Margin='20,5,5,5'>
        <DataGrid.Columns>
            <DataGridTextColumn Header='CONTA' Binding='{Binding Numero}' Width='*' />
            <DataGridTextColumn Header='IBAN' Binding='{Binding Iban}' Width='*' />
            <DataGridTextColumn Header='BANCO' Binding='{Binding Descricao}' Width='*' />
            <DataGridTextColumn Header='SALDO' Binding='{Binding saldo, StringFormat=N2}' Width='*' />
        </DataGrid.Columns>
        <DataGrid.ItemsSource>
            <Binding Path='Row' Converter='{StaticResource ChildRowsConverter}' ConverterParameter='bancos'/>
        </DataGrid.ItemsSource>
    </DataGrid>
</DataTemplate>";

                DataTemplate detailsTemplate = (DataTemplate)XamlReader.Parse(template);
                gradeVendidos1.RowDetailsTemplate = detailsTemplate;
                // The account breakdown appears only while the BANCÁRIO row is selected.
                gradeVendidos1.RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.VisibleWhenSelected;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Re-runs the current tab's report so the new user filter takes effect.
        /// </summary>
        private void cboContaFluxoCaixa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, e);
        }

        /// <summary>
        /// Date changes re-run the current tab's report through the same dispatcher.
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
        /// The clicked button's Tag must hold the TextBox that receives the chosen client; any
        /// other Tag does nothing.
        /// </summary>
        private void BuscarCliente_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if ((sender as Button)?.Tag is TextBox alvo)
                {

                    // frmListfill reads its title, query, search clause and column list from
                    // static fields, so they are all set before the dialog is built. The query and
                    // clause go in as they stand.
                    frmListfill.Titulo = "Clientes";
                    frmListfill.Titulopesquisa = "Procurar em clientes";
                    frmListfill.Query = @"SELECT entidades.Codigo as CodEntidade,Nome, tipoentidades.Descricao as TipoEntidade  FROM entidades
                                    inner join tipoentidades on tipoentidades.Codigo = entidades.CodTipoEntidade
                                    where status = 1 
                                    **
                                    order by entidades.Nome";
                    frmListfill.QueryPesquisa = @" and Nome like'%****%'";
                    // campos is cleared first so names from an earlier search do not remain.
                    frmListfill.campos.Clear();
                    frmListfill.campos.Add("Nome");
                    frmListfill.campos.Add("TipoEntidade");

                    frmListfill cus = new frmListfill(frmListfill.ListaTipo.None);
                    if (cus.ShowDialog() == true)
                    {
                        // Index 0 goes to Tag as the client key and index 1 to the visible text,
                        // matching the CodEntidade and Nome order in the query. The report reloads
                        // only when a different client is picked.
                        if (alvo.Tag.ToString() != frmListfill.DadosRows[0].ToString())
                        {
                            alvo.Tag = frmListfill.DadosRows[0].ToString();
                            alvo.Text = frmListfill.DadosRows[1].ToString();
                            // Moves the caret to the end of the client name.
                            alvo.SelectionStart = alvo.Text.Length;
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
        /// The first tab's balance is built on load, and DOCX export buttons are hidden once the
        /// visual tree exists.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSaldoGeral();
            EsconderBotoesDocx(this);
        }
        /// <summary>
        /// Walks the whole visual tree depth-first and collapses every Button whose tooltip text is
        /// exactly "Exportar Docx". Children of matching buttons are still visited.
        /// </summary>
        private void EsconderBotoesDocx(DependencyObject parent)
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is Button btn && btn.ToolTip?.ToString() == "Exportar Docx")
                {
                    btn.Visibility = Visibility.Collapsed;
                }
                EsconderBotoesDocx(child);
            }
        }
        /// <summary>
        /// Exports the first visible grid in a fixed order. On the balance tab both balance grids
        /// are visible and gradeVendidos1 is checked first, so the cash grid is exported only when
        /// the bank grid is hidden. If no grid is visible, nothing is exported.
        /// </summary>
        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            if (gradeoDivida.Visibility == Visibility.Visible)
            {
                ExportadorPDF.ExportarDataGridParaPDF(gradeoDivida, Titulo, Filtros);
            }
            else if (gradeContaCorrente.Visibility == Visibility.Visible)
            {
                ExportadorPDF.ExportarDataGridParaPDF(gradeContaCorrente, Titulo, Filtros);

            }
            else if (gradeFluxoConta.Visibility == Visibility.Visible)
            {
                ExportadorPDF.ExportarDataGridParaPDF(gradeFluxoConta, Titulo, Filtros);

            }
            else if (gradeFluxoCaixa.Visibility == Visibility.Visible)
            {
                ExportadorPDF.ExportarDataGridParaPDF(gradeFluxoCaixa, Titulo, Filtros);

            }
            else if (gradeVendidos1.Visibility == Visibility.Visible)
            {
                ExportadorPDF.ExportarDataGridParaPDF(gradeVendidos1, Titulo, Filtros);

            }
            else if (gradeVendidos.Visibility == Visibility.Visible)
            {
                ExportadorPDF.ExportarDataGridParaPDF(gradeVendidos, Titulo, Filtros);

            }

        }

        /// <summary>
        /// Same grid choice and order as Pdf_Click, written to DOCX with the current Titulo and
        /// Filtros.
        /// </summary>
        private void Docx_Click(object sender, RoutedEventArgs e)
        {
            if (gradeoDivida.Visibility == Visibility.Visible)
            {
                ExportadorDOCX.ExportarDataGridParaDOCX(gradeoDivida, Titulo, Filtros);
            }
            else if (gradeContaCorrente.Visibility == Visibility.Visible)
            {
                ExportadorDOCX.ExportarDataGridParaDOCX(gradeContaCorrente, Titulo, Filtros);

            }
            else if (gradeFluxoConta.Visibility == Visibility.Visible)
            {
                ExportadorDOCX.ExportarDataGridParaDOCX(gradeFluxoConta, Titulo, Filtros);

            }
            else if (gradeFluxoCaixa.Visibility == Visibility.Visible)
            {
                ExportadorDOCX.ExportarDataGridParaDOCX(gradeFluxoCaixa, Titulo, Filtros);
            }
            else if (gradeVendidos1.Visibility == Visibility.Visible)
            {
                ExportadorDOCX.ExportarDataGridParaDOCX(gradeVendidos1, Titulo, Filtros);

            }
            else if (gradeVendidos.Visibility == Visibility.Visible)
            {
                ExportadorDOCX.ExportarDataGridParaDOCX(gradeVendidos, Titulo, Filtros);

            }
        }
    }
}
