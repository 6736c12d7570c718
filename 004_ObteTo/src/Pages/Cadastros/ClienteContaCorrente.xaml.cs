/*
 * Shows one client's current-account statement as header totals and a filtered, sortable movement
 * grid. The constructor loads the entity, sets both date pickers to today, then runs LoadEntidade
 * and LoadComtaCorrente, which both read Entidade. LoadEntidade fills the header labels once,
 * using the whole history up to now. LoadComtaCorrente runs again whenever either date or the type
 * combo changes. It rebuilds the grid and the Filtros array, and the PDF export button reads both.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Report.Print;
using ObteTo.Utilidades;
using EvsaLin;
using WPFModernVerticalMenu;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for ClienteContaCorrente.xaml
    /// </summary>
    public partial class ClienteContaCorrente : Page
    {
        public string[] Filtros { get; private set; }
        private Comunicacao.EntidadeRentatix Entidade { get; set; } = new Comunicacao.EntidadeRentatix();
        public ClienteContaCorrente(object CodEntidade)
        {
            InitializeComponent();

            // Entidade must be loaded before both loaders, since they read its Codigo and Nome.
            Entidade = new Comunicacao.EntidadeRentatix(CodEntidade).Get(2);

            // DisplayDateEnd stops the calendars from showing days after today; both pickers start
            // on the current date and time.
            dtInicioContaCorrente.DisplayDateEnd = DateTime.Now;
            dtInicioContaCorrente.SelectedDate = DateTime.Now;
            dtFimContaCorrente.DisplayDateEnd = DateTime.Now;
            dtFimContaCorrente.SelectedDate = DateTime.Now;

            LoadEntidade();
            LoadComtaCorrente();
        }
        void LoadEntidade()
        {
            try
            {               
                DataTable credito = new System.Data.DataTable();
                DataTable debito = new System.Data.DataTable();
                // new DateTime() is DateTime.MinValue, so these totals cover every movement up to
                // now, whatever the pickers hold. Item 0 of the result is the credit table and
                // item 1 the debit table.
                var report = Report.Print.DocumentCustom.Extrato(Entidade.Codigo.ToString(), new DateTime(), DateTime.Now);
                credito = (DataTable)report[0];
                debito = (DataTable)report[1];

                // Only rows with VALOR above zero are summed. When no row matches, Compute returns
                // DBNull, which is passed to GetDouble as is.
                double totalCredito = Utilidades.Conversor.GetDouble(credito.Compute("sum(VALOR)", "VALOR>0"));
                double totaldebito = Utilidades.Conversor.GetDouble(debito.Compute("sum(VALOR)", "VALOR>0"));
                // N2 gives two decimals with culture group separators, e.g. 1234.5 becomes
                // "1,234.50" under en-US.
                lblCredito.Text = "Total Credito: " + totalCredito.ToString("N2");
                lblDebito.Text = "Total Debito: " + totaldebito.ToString("N2");

                double disponivel = DocumentoRentatix.SaldoDisponivel(Entidade.Codigo.ToString());
                lblSaldo.Text = "Saldo Disponivél: " + disponivel.ToString("N2");
                lblNome.Text = "Nome: " + Entidade.Nome.ToString();

                //Calcular Facturas Em Aberto 09/01/2025
                string SqlFactura = "SELECT Documentos.Codigo, Documentos.Numdocumento as ordem, Documentos.data as DataFecho,Documentos.PorPagar as Total FROM documentos ";
                // The join with entidades adds no selected column; rows come only from documentos.
                SqlFactura += " inner join entidades on documentos.CodEntidade=entidades.Codigo   ";
                // Counts closed documents of the current module that still have an amount PorPagar
                // above 0.00, aliased as Total.
                SqlFactura += string.Format(" where documentos.PorPagar>0.00 and CodModulo={0} and documentos.CodEstado= {1}", Motor.Modulo, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO));
                SqlFactura += string.Format(" And documentos.CodEntidade ={0} and documentos.CodTipoDocumento={1} ", Entidade.Codigo, EvsaLin.TipoDocumentoRentatix.GetByDescricao(TipoDocumentos.FACTURA).Codigo);
                DataTable facturas = new DataTable();
                facturas = Motor.Conexao.Select(SqlFactura);
                // The label shows the sum of Total over the matching invoices of this entity.
                double totaliquidar = Conversor.GetDouble(facturas.Compute("sum(Total)", "Total>0"));
                lblliquidar.Text = "Total Por Liquidar: " + totaliquidar.ToString("N2");
            }
            catch (Exception ex)
            {
            }
        }

        private void LoadComtaCorrente()
        {
            try
            {
                // Filtros is rebuilt on every reload, so the PDF header always describes the range
                // and type currently shown.
                Filtros = new string[3];
                Filtros[0] ="Cliente : " + Entidade.Nome;
                // SelectedDate.Value throws if a picker is cleared. The catch then leaves the grid
                // and columns as they were.
                Filtros[1] ="Inicio : " + dtInicioContaCorrente.SelectedDate.Value.ToString() + " Fim : " + dtFimContaCorrente.SelectedDate.Value.ToString();
                Filtros[2] ="Tipo : " + ((ComboBoxItem)cbotipo.SelectedValue).Content.ToString().Trim();

                // Unlike the header totals, the extract here is limited to the picked start and
                // end dates.
                var resultado = Report.Print.DocumentCustom.Extrato(Entidade.Codigo.ToString(), dtInicioContaCorrente.SelectedDate.Value, dtFimContaCorrente.SelectedDate.Value);
                DataTable credito = (DataTable)resultado[0];
                DataTable debito = (DataTable)resultado[1];
                if (((ComboBoxItem)cbotipo.SelectedValue).Content.ToString().Trim() == "TODOS")
                {


                    // Debit rows are appended into the credit table, so both tables need a
                    // compatible schema. Sorting by DATA then interleaves them in date order.
                    debito.AsEnumerable().CopyToDataTable(credito, System.Data.LoadOption.OverwriteChanges);
                    credito.DefaultView.Sort = "DATA";
                    // ToTable copies the rows in the view's sorted order, so the grid keeps the
                    // DATA order.
                    credito = credito.DefaultView.ToTable();
                    // Columns are cleared before binding, so the four columns added below appear
                    // only once per reload.
                    gradeContaCorrente.Columns.Clear();
                    gradeContaCorrente.ItemsSource = credito.DefaultView;
                }
                else if (((ComboBoxItem)cbotipo.SelectedValue).Content.ToString().Trim() == "CRÉDITO")
                {
                    credito.DefaultView.Sort = "DATA";
                    credito = credito.DefaultView.ToTable();
                    gradeContaCorrente.Columns.Clear();
                    gradeContaCorrente.ItemsSource = credito.DefaultView;
                }
                else if (((ComboBoxItem)cbotipo.SelectedValue).Content.ToString().Trim() == "DÉBITO")
                {
                    debito.DefaultView.Sort = "DATA";
                    debito = debito.DefaultView.ToTable();
                    gradeContaCorrente.Columns.Clear();
                    gradeContaCorrente.ItemsSource = debito.DefaultView;
                }

                // The grid binds to the DATA, DESCRICAO, TIPO and VALOR columns, so every extract
                // table must carry those names. DATA is shown as day/month/year.
                gradeContaCorrente.Columns.Add(new DataGridTextColumn
                {
                    Binding = new System.Windows.Data.Binding("DATA") { StringFormat = "dd/MM/yyyy" },
                    Header = "DATA"
                });
                gradeContaCorrente.Columns.Add(new DataGridTextColumn
                {
                    Binding = new System.Windows.Data.Binding("DESCRICAO"),
                    Header = "REFERÊNCIA"
                });
                gradeContaCorrente.Columns.Add(new DataGridTextColumn
                {
                    Binding = new System.Windows.Data.Binding("TIPO"),
                    Header = "TIPO"
                });
                gradeContaCorrente.Columns.Add(new DataGridTextColumn
                {
                    Binding = new System.Windows.Data.Binding("VALOR"),
                    Header = "MONTANTE"
                });

            }
            catch
            {
            }
        }

        /// <summary>
        /// Each date change reloads the grid, but the header totals stay as computed in the
        /// constructor.
        /// </summary>
        private void dtInicioLucro_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadComtaCorrente();
        }

        private void dtFimLucro_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadComtaCorrente();
        }

        private void cbotipo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadComtaCorrente();
        }

        private void btnVoltar_Click(object sender, RoutedEventArgs e)
        {
            // Navigation goes back only when the hosting frame has history; otherwise the click
            // does nothing.
            NavigationService nav = NavigationService.GetNavigationService(this);

            if (nav != null && nav.CanGoBack)
            {
                nav.GoBack();  //Go to previous page
                return;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as currently shown, headed by the Filtros from the last reload.
            ExportadorPDF.ExportarDataGridParaPDF(gradeContaCorrente, "CONTA CORRENTE", Filtros);
        }
    }
}
