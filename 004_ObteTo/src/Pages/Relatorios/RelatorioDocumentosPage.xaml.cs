/*
 * Builds a three-tab report of documents: a general list, closed credit documents with some
 * payment, and closed credit documents with nothing paid. Each tab change or date or combo change
 * goes through TabControl_SelectionChanged, which sets the report title, reruns the matching load
 * method and shows only that tab's grid. Each load fills a DataTable, wraps it in a view grouped
 * by the Descricao column and binds it to a grid. The export buttons read the shared Titulo and
 * whichever grid is visible. On page load, any button whose tooltip is "Exportar Docx" is hidden.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ObteTo.Pages.Relatorios
{
    /// <summary>
    /// Interaction logic for RelatorioDocumentosPage.xaml
    /// </summary>
    public partial class RelatorioDocumentosPage : Page
    {
        /// <summary>
        /// Report heading handed to the PDF and DOCX exporters; it is set only when a tab is
        /// loaded, so it always matches the visible grid.
        /// </summary>
        private string Titulo = "";
        /// <summary>
        /// Filter lines passed unchanged to both exporters alongside the title.
        /// </summary>
        private string[] Filtros = new string[] { "" };

        public RelatorioDocumentosPage()
        {
            InitializeComponent();

            // Each picker starts on today and cannot show later days. Setting SelectedDate here
            // can raise the date-changed handlers, but they return early because carrega is still
            // false.
            dtInicioComPagamento.SelectedDate = DateTime.Now;
            dtInicioComPagamento.DisplayDateEnd = DateTime.Now;

            dtFimComPagamento.SelectedDate = DateTime.Now;
            dtFimComPagamento.DisplayDateEnd = DateTime.Now;

            dtInicioLista.SelectedDate = DateTime.Now;
            dtInicioLista.DisplayDateEnd = DateTime.Now;

            dtFimLista.SelectedDate = DateTime.Now;
            dtFimLista.DisplayDateEnd = DateTime.Now;

            dtInicioSemPagamento.SelectedDate = DateTime.Now;
            dtInicioSemPagamento.DisplayDateEnd = DateTime.Now;

            dtFimSemPagamento.SelectedDate = DateTime.Now;
            dtFimSemPagamento.DisplayDateEnd = DateTime.Now;

            // Loading is switched on only after all six dates hold values, since the load methods
            // read SelectedDate.Value and would fail on an empty picker.
            carrega = true;

            // Runs the first load by hand for whichever tab is selected, since no selection event
            // has reached the page yet.
            TabControl_SelectionChanged(tcProdutos, null);
        }

        /// <summary>
        /// Guard read by TabControl_SelectionChanged. Field initializers run before the constructor
        /// body, so it is false throughout the setup above.
        /// </summary>
        bool carrega = false;

        /// <summary>
        /// This handler and the two below do not read their own control; each reloads the whole
        /// current tab, which picks up every date and combo value again.
        /// </summary>
        private void dtInicioLucro_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, e);
        }

        private void dtFimLucro_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, e);
        }

        private void cboContaFluxoCaixa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(tcProdutos, e);
        }

        /// <summary>
        /// Maps tab index to report: 0 is the list, 1 is with payments, 2 is without payments; any
        /// other index changes nothing. The grid for the chosen tab is shown and the other two are
        /// collapsed, so at most one is visible after a load.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!carrega)
                    return;

                if (tcProdutos.SelectedIndex == 0)
                {
                    Titulo = "LISTA DE DOCUMENTOS";
                    LoadListaProdutos();
                    gradeLista.Visibility = Visibility.Visible;
                    gradeSemPagamento.Visibility = Visibility.Collapsed;
                    gradeComPagamento.Visibility = Visibility.Collapsed;
                }
                else if (tcProdutos.SelectedIndex == 1)
                {
                    Titulo = "DOCUMENTOS COM PAGAMENTOS";
                    LoadComPagamento();
                    gradeLista.Visibility = Visibility.Collapsed;
                    gradeSemPagamento.Visibility = Visibility.Collapsed;
                    gradeComPagamento.Visibility = Visibility.Visible;

                }
                else if (tcProdutos.SelectedIndex == 2)
                {
                    Titulo = "DOCUMENTOS SEM PAGAMENTOS";
                    LoadSemPagamento();
                    gradeLista.Visibility = Visibility.Collapsed;
                    gradeSemPagamento.Visibility = Visibility.Visible;
                    gradeComPagamento.Visibility = Visibility.Collapsed;
                }
            }
            catch { }
        }

        /// <summary>
        /// Lists closed credit documents in the chosen date range where PorPagar still equals
        /// Total, so nothing has been paid.
        /// </summary>
        private void LoadSemPagamento()
        {
            try
            {
                // Combo index 0 adds no condition. Any other item appends its text as an extra
                // Financeiro test. Because the query already requires 'CREDITO', an item with that
                // text keeps the same rows and any other text leaves none.
                string contaFluxoCaixa = cboSemPagamento.SelectedIndex == 0 ? "" : $" AND tipodocumento.Financeiro='{((ComboBoxItem)cboSemPagamento.SelectedItem).Content}'";

                // entidades is joined twice: as clientes through documentos.CodEntidade for the
                // customer, and plainly through the shift, user and employee chain for the seller.
                // When the user's profile is ADMINISTRADOR the seller name becomes, for example,
                // "X -ADMINISTRADOR". Grouping by documentos.Codigo keeps one row per document,
                // and receipts are left out.
                string querySemPagamento = $@"
           SELECT tipodocumento.Descricao,documentos.numdocumento as Ndoc, documentos.data as DataAbertura, tipodocumento.Financeiro as TIPO,
           documentos.DataVencimento,estado.descricao as Estado,documentos.Total,
           if(permicoes.Descricao='ADMINISTRADOR',concat( entidades.Nome,' -','ADMINISTRADOR',''),entidades.Nome) as Nome,clientes.Nome as clientes  FROM documentos
           inner join tipodocumento on documentos.Codtipodocumento=tipodocumento.codigo
           inner join turnovendedor on documentos.CodTurno=turnovendedor.Codigo
           inner join estado on documentos.CodEstado=estado.Codigo
           inner  join entidades as clientes on clientes.codigo=documentos.CodEntidade
           inner join usuarios on usuarios.Codigo = turnovendedor.CodUsuario
           inner join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
           inner join entidades on entidades.Codigo=funcionarios.CodEntidade
		   inner join permicoes on permicoes.Codigo=usuarios.CodPerfil
           where documentos.CodModulo={Motor.Modulo} and tipodocumento.Financeiro='CREDITO' and documentos.CodEmpresa = {Motor.Empresa.Codigo}
           and documentos.CodEstado={EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)} 
           and documentos.PorPagar = documentos.Total
           and documentos.Data between '{Conversor.GetDataTimeMysqlStartAnd(dtInicioSemPagamento.SelectedDate.Value, true)}' and '{Conversor.GetDataTimeMysqlStartAnd(dtFimSemPagamento.SelectedDate.Value, false)}'
                    {contaFluxoCaixa}
           and tipodocumento.descricao != '{Constante.TipoDocumentos.RECIBO}' 
           group by documentos.Codigo 
           order by documentos.Data desc
                   ";

                DataTable tabela = Motor.Conexao.Select(querySemPagamento);

                // The view is grouped by the Descricao column, so the grid shows one group per
                // document type.
                var cv = System.Windows.Data.CollectionViewSource.GetDefaultView(tabela.DefaultView);
                cv.GroupDescriptions.Add(new PropertyGroupDescription("Descricao"));

                gradeSemPagamento.ItemsSource = cv;
            }
            catch { }
        }

        /// <summary>
        /// Same filters as the unpaid report, except PorPagar must be below Total, meaning part or
        /// all was paid. It has no customer column and is sorted by document type rather than by
        /// date.
        /// </summary>
        private void LoadComPagamento()
        {
            try
            {
                // Combo rule as in LoadSemPagamento: index 0 adds nothing, and other items add a
                // further Financeiro condition.
                string contaFluxoCaixa = cboComPagamento.SelectedIndex == 0 ? "" : $" AND tipodocumento.Financeiro='{((ComboBoxItem)cboComPagamento.SelectedItem).Content}'";

                string query = $@"
           SELECT tipodocumento.Descricao,documentos.numdocumento as Ndoc, tipodocumento.Financeiro as TIPO, documentos.data as DataAbertura,estado.descricao as Estado,documentos.Total,if(permicoes.Descricao='ADMINISTRADOR',concat( entidades.Nome,' -','ADMINISTRADOR',''),entidades.Nome) as Nome FROM documentos
           inner join tipodocumento on documentos.CodTipoDocumento=tipodocumento.Codigo
           inner join turnovendedor on documentos.CodTurno=turnovendedor.Codigo
           inner join estado on documentos.CodEstado=estado.Codigo
           inner join usuarios on usuarios.Codigo = turnovendedor.CodUsuario
           inner join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
           inner join entidades on entidades.Codigo=funcionarios.CodEntidade
           inner join permicoes on permicoes.Codigo=usuarios.CodPerfil
           where documentos.CodModulo={Motor.Modulo} and documentos.CodEmpresa = {Motor.Empresa.Codigo}
           and tipodocumento.Financeiro='CREDITO'  and documentos.PorPagar < documentos.Total and tipodocumento.descricao != '{Constante.TipoDocumentos.RECIBO}' and documentos.CodEstado = {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)}
           and documentos.Data between '{Conversor.GetDataTimeMysqlStartAnd(dtInicioComPagamento.SelectedDate.Value, true)}' and '{Conversor.GetDataTimeMysqlStartAnd(dtFimComPagamento.SelectedDate.Value, false)}'
                    {contaFluxoCaixa}
                group by documentos.Codigo
                order by tipodocumento.Descricao ";

                DataTable tabela = Motor.Conexao.Select(query);

                var cv = System.Windows.Data.CollectionViewSource.GetDefaultView(tabela.DefaultView);
                cv.GroupDescriptions.Add(new PropertyGroupDescription("Descricao"));

                gradeComPagamento.ItemsSource = cv;
            }
            catch { }
        }

        /// <summary>
        /// The date range and optional type go to RelatoriosDados.ListaDocumentos. Index 0 passes
        /// null as the type and any other index passes the selected item's text.
        /// </summary>
        private void LoadListaProdutos()
        {
            try
            {
                DataTable tabela = RelatoriosDados.ListaDocumentos(dtInicioLista.SelectedDate.Value, dtFimLista.SelectedDate.Value, cboTipoLista.SelectedIndex == 0 ? null : ((ComboBoxItem)cboTipoLista.SelectedItem).Content);

                var cv = System.Windows.Data.CollectionViewSource.GetDefaultView(tabela.DefaultView);
                cv.GroupDescriptions.Add(new PropertyGroupDescription("Descricao"));

                gradeLista.ItemsSource = cv;
            }
            catch { }
        }

        /// <summary>
        /// Exports whichever grid is visible, checking the unpaid grid first, then the paid grid,
        /// then the list. If none is visible, nothing happens.
        /// </summary>
        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            if (gradeSemPagamento.Visibility == Visibility.Visible)
                Utilidades.ExportadorPDF.ExportarDataGridParaPDF(gradeSemPagamento, Titulo, Filtros);
            else if (gradeComPagamento.Visibility == Visibility.Visible)
                Utilidades.ExportadorPDF.ExportarDataGridParaPDF(gradeComPagamento, Titulo, Filtros);
            else if (gradeLista.Visibility == Visibility.Visible)
                Utilidades.ExportadorPDF.ExportarDataGridParaPDF(gradeLista, Titulo, Filtros);
        }
        /// <summary>
        /// Same grid choice as Pdf_Click, but through the DOCX exporter.
        /// </summary>
        private void Docx_Click(object sender, RoutedEventArgs e)
        {
            if (gradeSemPagamento.Visibility == Visibility.Visible)
                Utilidades.ExportadorDOCX.ExportarDataGridParaDOCX(gradeSemPagamento, Titulo, Filtros);
            else if (gradeComPagamento.Visibility == Visibility.Visible)
                Utilidades.ExportadorDOCX.ExportarDataGridParaDOCX(gradeComPagamento, Titulo, Filtros);
            else if (gradeLista.Visibility == Visibility.Visible)
                Utilidades.ExportadorDOCX.ExportarDataGridParaDOCX(gradeLista, Titulo, Filtros);
        }
        /// <summary>
        /// Runs on Loaded because the visual tree must exist before it can be searched.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            EsconderBotoesDocx(this); // Passa a página atual como parâmetro
        }

        /// <summary>
        /// Depth-first walk of the visual tree from parent. It compares each Button's ToolTip text
        /// with "Exportar Docx" and keeps recursing into every child, including matched buttons.
        /// </summary>
        private void EsconderBotoesDocx(DependencyObject parent)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is Button button)
                {
                    // Verifica se o ToolTip é "Exportar Docx"
                    if (button.ToolTip?.ToString() == "Exportar Docx")
                    {
                        button.Visibility = Visibility.Collapsed; // Define a visibilidade do botão
                    }
                }

                // Recursão para procurar em filhos de filhos
                EsconderBotoesDocx(child);
            }
        }
    }
}
