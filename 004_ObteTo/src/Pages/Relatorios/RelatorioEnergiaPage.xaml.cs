/*
 * Shows an energy report in one grid with two tabs: payments for a chosen month and year, and
 * contracts with no payment receipt dated inside a chosen date range. The constructor fills the
 * year and month pickers, sets both date pickers to today, then sets the loading flag and triggers
 * the first load. Every tab or picker change goes through TabControl_SelectionChanged, which picks
 * the loader by tab index. Each loader rebuilds the grid columns and stores a title and filter
 * line, which the PDF and DOCX buttons pass to the exporters.
 */
using Rentatix.Cache;
using ObteTo.Business;
using ObteTo.Utilidades;

using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ObteTo.Pages.Relatorios
{
    public partial class RelatorioEnergiaPage : Page
    {
        /// <summary>
        /// Title and filter lines handed to the exporters; each loader overwrites them, so an
        /// export describes the tab last loaded.
        /// </summary>
        string Titulo = "";
        string[] Filtros = new string[] { "" };
        /// <summary>
        /// Stays false until the pickers are filled, so any selection event raised during setup
        /// returns without loading.
        /// </summary>
        bool carrega = false;
        public RelatorioEnergiaPage()
        {
            InitializeComponent();
            try
            {
                try
                {
                    // A cache load failure is only shown; the page still builds its pickers.
                    Motor.CachePostodevend.LoadCache(Motor.Modulo, Motor.Empresa.Codigo);
                }
                catch (Exception exCache) { MessageBox.Show(exCache.Message); }
                int anoAtual = DateTime.Now.Year;
                dtInicio.SelectedDate = DateTime.Now;
                dtFim.SelectedDate = DateTime.Now;
                // Adds 101 years, newest first, so index 0 is the current year.
                for (int ano = anoAtual; ano >= anoAtual - 100; ano--)
                {
                    cmbAno.Items.Add(ano);
                }
                for (int mes = 1; mes <= 12; mes++)
                {
                    // Year 1 only builds a valid date; just the month name in the current culture
                    // is kept, in order, so list index + 1 is the month number.
                    var mesPT = new DateTime(1, mes, 1).ToString("MMMM", System.Globalization.CultureInfo.CurrentCulture);
                    cmbMes.Items.Add(mesPT);
                }
                cmbAno.SelectedIndex = 0;
                cmbMes.SelectedIndex = DateTime.Now.Month - 1;
                carrega = true;
                // The handler ignores its arguments, so passing nulls just loads the selected tab.
                TabControl_SelectionChanged(null, null);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!carrega) return;
            // Index 0 loads payments and index 1 loads Dividados; any other index leaves the grid
            // as it is.
            if (tcProdutos.SelectedIndex == 0)
            {
                Titulo = "Pagamentos";
                LoadPagamentos();
            }
            else if (tcProdutos.SelectedIndex == 1)
            {
                Titulo = "Dividados";
                LoadDividados();
            }
           
        }

        private void LoadDividados()
        {
            try
            {
                Filtros = new string[1];
                Filtros[0] = "Inicio : " + dtInicio.SelectedDate.ToString()+" Fim : " + dtFim.SelectedDate.ToString() ;
                // An empty picker widens that end of the range to the earliest or latest possible
                // date.
                DateTime inicio = dtInicio.SelectedDate ?? DateTime.MinValue;
                DateTime fim = dtFim.SelectedDate ?? DateTime.MaxValue;

                // Lists each contract whose contract has no payment tied to a receipt document
                // dated in the range. The due date is this month's day DiaMulta, and atraso counts
                // days from it to now: with DiaMulta 10 on the 15th it is 5, and before the 10th
                // it is negative.
                string sql = $@"
    SELECT 
        c.NumDocumento AS ficha,
        DATE_FORMAT(c.DataInicio, '%d/%m/%Y') AS data,
        e.Serie AS serie,
        e.Nome AS nome,
        e.Potencia AS potencia,
        STR_TO_DATE(CONCAT(YEAR(CURDATE()), '-', MONTH(CURDATE()), '-', {CachePostodevenda.DiaMulta}), '%Y-%m-%d') AS vencimento,
        DATEDIFF(NOW(), STR_TO_DATE(CONCAT(YEAR(CURDATE()), '-', MONTH(CURDATE()), '-', {CachePostodevenda.DiaMulta}), '%Y-%m-%d')) AS atraso,
        c.Precounitario AS VALOR
    FROM contrato c
    JOIN entidades e ON e.Codigo = c.CodEntidade
    WHERE NOT EXISTS (
        SELECT 1
        FROM pagamentocontrato pc
        JOIN documentos d ON d.Codigo = pc.CodRecibo
        WHERE pc.CodContrato = c.Codigo
        AND d.Data BETWEEN '{inicio:yyyy-MM-dd}' AND '{fim:yyyy-MM-dd}'
    )
    ORDER BY c.DataInicio;
";

                DataTable dadosMes = Motor.Conexao.Select(sql);
                // Columns are cleared first because each loader adds its own set; without this,
                // every reload would append duplicates.
                gradeImposto.Columns.Clear();

                gradeImposto.ItemsSource = dadosMes.DefaultView;
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("data"), Header = "DATA INÍCIO" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("serie"), Header = "SÉRIE" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("ficha"), Header = "Nº FICHA" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("nome"), Header = "NOME" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("potencia"), Header = "KWTS" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("atraso"), Header = "ATRASO" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("VALOR") { StringFormat = "N2" }, Header = "VALOR" });


            }
            catch
            {

            }
        }
        private void LoadPagamentos()
        {
            try
            {
                Filtros = new string[1];
                Filtros[0] = "Ano : " + cmbAno.SelectedItem?.ToString() + " Mês : " + cmbMes.SelectedItem?.ToString();
                        // SelectedIndex is zero-based, so it is shifted to 1–12; the year cast
                        // works because years were added as ints.
                        int mes = cmbMes.SelectedIndex + 1;
                int ano = (int)cmbAno.SelectedItem;
                DataTable dadosMes = RelatoriosDados.PagamentosEnergia(mes, ano);
                gradeImposto.Columns.Clear();

                gradeImposto.ItemsSource = dadosMes.DefaultView;
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("data"), Header = "DATA" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("serie"), Header = "SÉRIE" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("ficha"), Header = "Nº FICHA" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("nome"), Header = "NOME" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("potencia"), Header = "KWTS" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("atraso"), Header = "ATRASO" });
                gradeImposto.Columns.Add(new DataGridTextColumn { Binding = new Binding("VALOR") { StringFormat = "N2" }, Header = "VALOR" });
            }
            catch
            {

            }


        }
        private void cmbAnoDividas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                // Reruns the selected tab's loader; the sender plays no part.
                TabControl_SelectionChanged(sender, null);
            }
            catch { }
        }

        private void Pdf_Click(object sender, RoutedEventArgs e)
        {

            // Exports what the grid currently shows, labelled with the title and filters from the
            // last load.
            ExportadorPDF.ExportarDataGridParaPDF(gradeImposto, Titulo, Filtros);
        }

        private void Docx_Click(object sender, RoutedEventArgs e)
        {
            ExportadorDOCX.ExportarDataGridParaDOCX(gradeImposto, Titulo, Filtros);
        }

        private void cmbAno_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(sender, null);
        }

        private void cmbMesDividas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(sender, null);
        }

        private void dtInicioLucro_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reloads whichever tab is selected, including Pagamentos, which does not read the
            // dates.
            TabControl_SelectionChanged(sender, null);
        }

        private void dtFimLucro_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl_SelectionChanged(sender, null);
        }
    }
}
