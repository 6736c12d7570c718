/*
 * Shows a tax report page with three tabs (stamp duty, withholding and VAT) in one shared grid,
 * and exports that grid to PDF or DOCX. Each date picker starts at today and cannot show later
 * days. A change of tab or date sends control to TabControl_SelectionChanged, which picks the
 * loader for the selected tab. Each loader sets Filtros and fills gradeImposto;
 * TabControl_SelectionChanged sets Titulo. The export handlers read Titulo, Filtros and the grid
 * as the last load left them. When the page is loaded, a visual-tree walk hides the DOCX export
 * buttons.
 */
using ObteTo.Business;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using static EvsaLin.EstadoRentatix;

namespace ObteTo.Pages.Relatorios
{
    public partial class RelatorioImpostoPage : Page
    {
        /// <summary>
        /// Report heading passed to the exporters, set by TabControl_SelectionChanged to match the
        /// selected tab.
        /// </summary>
        string Titulo = "";
        /// <summary>
        /// Date-range lines passed to the exporters; each loader replaces it with a single line
        /// built from its own tab's pickers.
        /// </summary>
        string[] Filtros = { "" };
        /// <summary>
        /// Stays false until the constructor has given every picker a date, so selection events
        /// raised during construction return at once.
        /// </summary>
        bool carrega = false;

        public RelatorioImpostoPage()
        {
            InitializeComponent();

            // The pickers start at today and DisplayDateEnd keeps later days out of view, so every
            // default range is just the current day.
            dtInicioIva.SelectedDate = DateTime.Now;
            dtInicioIva.DisplayDateEnd = DateTime.Now;

            dtFimIva.SelectedDate = DateTime.Now;
            dtFimIva.DisplayDateEnd = DateTime.Now;

            dtInicioRetencao.SelectedDate = DateTime.Now;
            dtInicioRetencao.DisplayDateEnd = DateTime.Now;

            dtFimRetencao.SelectedDate = DateTime.Now;
            dtFimRetencao.DisplayDateEnd = DateTime.Now;

            dtInicioSelo.SelectedDate = DateTime.Now;
            dtInicioSelo.DisplayDateEnd = DateTime.Now;

            dtFimSelo.SelectedDate = DateTime.Now;
            dtFimSelo.DisplayDateEnd = DateTime.Now;

            carrega = true;
            // Runs the first load by hand for whichever tab starts selected, because events raised
            // before carrega was set were ignored.
            TabControl_SelectionChanged(tcProdutos, null);
        }

        /// <summary>
        /// Re-runs the load for the selected tab, so a new date takes effect straight away.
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
        /// Selected index 0 loads stamp duty, 1 withholding and 2 VAT; any other index changes
        /// nothing. The sender and event arguments are not read, so the date handlers and the
        /// constructor can call this directly.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!carrega)
                return;

            if(tcProdutos.SelectedIndex == 0)
            {
                Titulo = "MAPA DE IMPOSTO DE SELO";
                LoadImpostoSelo();
            }
            else if (tcProdutos.SelectedIndex == 1)
            {
                Titulo = "MAPA DE RETENÇÃO";
                LoadImpostoRetencao();
            }
            else if (tcProdutos.SelectedIndex == 2)
            {
                Titulo = "MAPA DE IMPOSTO DE IVA";
                LoadImpostoIva();
            }

        }

        /// <summary>
        /// Gets the VAT rows from RelatoriosDados.MapaIva for the VAT date pair, then rebuilds the
        /// grid columns. Any exception, including a picker with no date (SelectedDate.Value on
        /// null), ends the method quietly.
        /// </summary>
        private void LoadImpostoIva()
        {
            try
            {
                Filtros = new string[1];
                // Filtros is set before the data query, so it already shows the new dates even if
                // the query then fails.
                Filtros[0] = "Inicio : " + dtInicioIva.SelectedDate.Value.ToString() + " Fim : " + dtFimIva.SelectedDate.Value.ToString();
                DataTable dt = RelatoriosDados.MapaIva(dtInicioIva.SelectedDate.Value, dtFimIva.SelectedDate.Value);

                // Columns are rebuilt on every load because all three tabs share the one grid and
                // bind different column names.
                gradeImposto.Columns.Clear();
                gradeImposto.ItemsSource = dt.DefaultView;
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Ndoc"), Header = "NÚMERO" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Total") { StringFormat = "N2" }, Header = "INCIDÊNCIA" });
                // Here the Imposto column holds the rate and is shown under TAXA; the amount comes
                // from Valor.
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Imposto"), Header = "TAXA" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Valor") { StringFormat = "N2" }, Header = "IVA" });
            }
            catch { return; }
        }

        /// <summary>
        /// Builds one row per closed document of the current module and company whose document type
        /// has Financeiro 'CREDITO' and whose date falls in the withholding range.
        /// </summary>
        private void LoadImpostoRetencao()
        {
            try
            {
                Filtros = new string[1];
                Filtros[0] = "Inicio : " + dtInicioRetencao.SelectedDate.Value.ToString() + " Fim : " + dtFimRetencao.SelectedDate.Value.ToString();
                // Imposto is the sum over the document's lines of quantity times price times
                // Retencao over 100, with no discount applied. For example, quantity 2, price 500
                // and Retencao 6.5 give 65.
                string query = $@"
                    select documentos.Data as DataFecho, documentos.NumDocumento as Ndoc,documentos.Nome as Nomeentidade, tipodocumento.descricao, 
                    sum(stocksaida.Total) as Total, 
                    sum((stocksaida.Qtdade*stocksaida.Preco) * stocksaida.Retencao / 100) as Imposto  from documentos
                    join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento 
                    join stocksaida on stocksaida.CodDocumento = documentos.Codigo
                    where tipodocumento.Financeiro='CREDITO' 
                    and documentos.CodModulo={Motor.Modulo} 
                    and documentos.Codempresa = {Motor.Empresa.Codigo}
                    and documentos.CodEstado={GetIdEstado(Status.FECHADO)}
                    and documentos.Data between '{Conversor.GetDataTimeMysqlStartAnd(dtInicioRetencao.SelectedDate.Value)}' and '{Conversor.GetDataTimeMysqlStartAnd(dtFimRetencao.SelectedDate.Value, false)}'
                    group by documentos.Codigo
                    order by documentos.numdocumento  
                     ";

                DataTable dt = Motor.Conexao.Select(query);

                gradeImposto.Columns.Clear();
                gradeImposto.ItemsSource = dt.DefaultView;
                // This tab shows the date with its time; the stamp duty tab shows the date only.
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("DataFecho") { StringFormat = "dd/MM/yyyy HH:mm:ss" }, Header = "EMISSÃO" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Ndoc"), Header = "NÚMERO" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("descricao"), Header = "DOCUMENTO" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Nomeentidade"), Header = "CLIENTE" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Total"), Header = "TOTAL" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Imposto") { StringFormat = "N2" }, Header = "IMPOSTO" });
            }
            catch { return; }
        }

        /// <summary>
        /// Uses the same filters and per-document grouping as the withholding query, but uses
        /// Taxaselo on the discounted line value and then drops documents with no stamp duty.
        /// </summary>
        private void LoadImpostoSelo()
        {
            try
            {
                Filtros = new string[1];
                Filtros[0] = "Inicio : "+ dtInicioSelo.SelectedDate.Value.ToString() + " Fim : "+ dtFimSelo.SelectedDate.Value.ToString();
                // Per line the base is quantity times price less the percentage discount. For
                // example, quantity 2, price 500 and Desconto 10 give 1000 − 100 = 900, and
                // Taxaselo 1 gives 9.
                string query = $@"
                            select documentos.Data as DataFecho, documentos.Numdocumento as Ndoc,documentos.Nome as Nomeentidade, tipodocumento.descricao, 
                    sum(stocksaida.Total) as Total, 
                    sum((stocksaida.qtdade*stocksaida.preco - (stocksaida.qtdade*stocksaida.preco*stocksaida.Desconto/100)) * stocksaida.Taxaselo / 100) as Imposto  from documentos
                    join tipodocumento on tipodocumento.Codigo = documentos.CodTipoDocumento 
                    join stocksaida on stocksaida.CodDocumento = documentos.Codigo
                    where tipodocumento.Financeiro='CREDITO' 
                    and documentos.CodModulo={Motor.Modulo} 
                    and documentos.CodEstado={GetIdEstado(Status.FECHADO)}
                    and documentos.Codempresa = {Motor.Empresa.Codigo}
                    and documentos.Data between '{Conversor.GetDataTimeMysqlStartAnd(dtInicioSelo.SelectedDate.Value)}' and '{Conversor.GetDataTimeMysqlStartAnd(dtFimSelo.SelectedDate.Value, false)}'
                    group by documentos.Codigo
                    order by documentos.NumDocumento
                          ";

                DataTable dt = Motor.Conexao.Select(query);

                // The row filter keeps only documents whose Imposto is above zero. ToTable copies
                // just those rows into a new table, so the grid binds to the filtered set.
                dt.DefaultView.RowFilter = $"Imposto>0.00";
                dt = dt.DefaultView.ToTable();

                gradeImposto.ItemsSource = null;
                gradeImposto.Columns.Clear();
                gradeImposto.ItemsSource = dt.DefaultView;
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("DataFecho") { StringFormat = "dd/MM/yyyy" }, Header = "EMISSÃO" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Ndoc"), Header = "NÚMERO" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("descricao"), Header = "DOCUMENTO" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Nomeentidade"), Header = "CLIENTE" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Total"), Header = "TOTAL" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Imposto") { StringFormat = "N2" }, Header = "IMPOSTO" });
            }
            catch { return; }
        }

        /// <summary>
        /// Exports whatever the grid shows now, with the heading and date line from the last load.
        /// </summary>
        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            ExportadorPDF.ExportarDataGridParaPDF(gradeImposto, Titulo, Filtros);
        }

        private void Docx_Click(object sender, RoutedEventArgs e)
        {
            ExportadorDOCX.ExportarDataGridParaDOCX(gradeImposto, Titulo, Filtros);
        }

        private void gradeImposto_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// Runs on Loaded because only then is the page's visual tree built and open to the walk.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            EsconderBotoesDocx(this);
        }

        /// <summary>
        /// Walks the whole visual tree below parent depth-first and collapses each Button whose
        /// ToolTip text equals "Exportar Docx". It still recurses into the children of a button it
        /// has just hidden.
        /// </summary>
        private void EsconderBotoesDocx(DependencyObject parent)
        {
            int childCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);

                // Verifica se o controlo é um botão e se o tooltip é "Exportar Docx"
                if (child is Button button && button.ToolTip?.ToString() == "Exportar Docx")
                {
                    button.Visibility = System.Windows.Visibility.Collapsed;
                }

                // Recursividade para verificar os filhos
                EsconderBotoesDocx(child);
            }
        }
    }
}
