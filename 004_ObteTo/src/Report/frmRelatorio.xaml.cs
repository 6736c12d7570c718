/*
 * Hosts a WinForms ReportViewer inside a WPF window, fills its local report with company data and
 * caller-supplied DataTables, and can send it straight to the printer without showing it. A
 * constructor stores the report name and print flags and places the viewer in reportViewerHost.
 * When the viewer raises Load, Rptv_Load sets the layout, builds the invoice-receipt report if the
 * name matches, and then, when asked, renders every page to an EMF memory stream and prints those
 * streams one page at a time. Callers must fill the public tables and Titulo before the viewer
 * loads, because Rptv_Load reads them.
 */
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using EvsaLin;
using Microsoft.Reporting.WinForms;

namespace ObteTo.Report
{
    /// <summary>
    /// Interaction logic for frmRelatorio.xaml
    /// </summary>

    public partial class frmRelatorio : Window
    {
        #region Declaração de variáveis.
        /// <summary>
        /// Compared with Constante.TipoDocumentos.Factura_Recibo in Rptv_Load; any other value
        /// leaves the report without a definition or data.
        /// </summary>
        string NomeRelatorio;
        /// <summary>
        /// Single viewer per window; its LocalReport is both displayed and rendered for printing.
        /// </summary>
        ReportViewer Rptv = new ReportViewer();
        /// <summary>
        /// FacturaRecibo binds DtDados as DocumentoDs, DtProdutos as ProdutoDs and dtPagamento as
        /// PagamentoDs, so these must be filled before the viewer loads.
        /// </summary>
        public DataTable DtDados = new DataTable();
        /// <summary>
        /// Sent to subreports as CriteriosDs; if the caller leaves it with no columns, a single
        /// Descricao column is added so the source still has a schema.
        /// </summary>
        public DataTable DtCriterios = new DataTable();
        public DataTable DtProdutos = new DataTable();
        public DataTable dtHospedagem = new DataTable();
        public DataTable dtResumoImposto = new DataTable();
        public DataTable dtNotaCredito = new DataTable();
        public DataTable dtPagamento = new DataTable();
        /// <summary>
        /// Upper-cased into a one-row TituloDs table for each subreport.
        /// </summary>
        public string Titulo = "Titulo do relatorio";
        /// <summary>
        /// Bound as EmpresaDs; AdicionarDadosEmpresa appends one record per call.
        /// </summary>
        List<RelatorioRentatix> ListaEmpresa = new List<RelatorioRentatix>();
        private bool ImprimirSemVisualizar = false;
        private bool ImpressaoSecundaria = false;
        /// <summary>
        /// One MemoryStream per rendered page, in render order; Pd_PrintPage reads them by index.
        /// </summary>
        private List<Stream> _streams = new List<Stream>();
        /// <summary>
        /// Index of the next page to print; set to 0 before each Print and advanced by
        /// Pd_PrintPage.
        /// </summary>
        private int _streamAtual;


        #endregion
        #region Metodos Construtor.

        /// <summary>
        /// Only attaches the Load handler; no report name is set and the viewer is not placed in
        /// reportViewerHost.
        /// </summary>
        public frmRelatorio()
        {
            InitializeComponent();
            Rptv.Load += Rptv_Load;
        }
        public frmRelatorio(string Nome)
        {
            InitializeComponent();
            Rptv.Load += Rptv_Load;
            NomeRelatorio = Nome;
            // Putting the viewer in the host shows it in the window; its Load event then builds
            // the report.
            reportViewerHost.Child = Rptv;
        }
        public frmRelatorio(string Nome, bool Imprimir)
        {
            InitializeComponent();
            Rptv.Load += Rptv_Load;
            try
            {
                NomeRelatorio = Nome;
                ImprimirSemVisualizar = Imprimir;
                reportViewerHost.Child = Rptv;
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Secundaria selects ImprimirSecundario instead of Imprimir when printing without preview.
        /// </summary>
        public frmRelatorio(string Nome, bool Imprimir, bool Secundaria)
        {
            InitializeComponent();
            Rptv.Load += Rptv_Load;
            try
            {
                NomeRelatorio = Nome;
                ImprimirSemVisualizar = Imprimir;
                ImpressaoSecundaria = Secundaria;
                // The viewer is placed inside the WindowsFormsHost.
                reportViewerHost.Child = Rptv;
            }
            catch (Exception)
            { }
        }
        #endregion
        #region Eventos do utilizador
        private void frmRelatorio_Load(object sender, EventArgs e)
        {
            Rptv.RefreshReport();
        }
        #endregion

        #region Metodos do utilizador

        private void AdicionarDadosEmpresa()
        {
            try
            {
                // Endereco joins Rua, Edifico and Cidade with ", ", so "X", "Y", "Z" gives "X, Y,
                // Z"; the logo is stored as a byte array.
                RelatorioRentatix rl = new RelatorioRentatix()
                {
                    Descricao = Motor.Empresa.Descricao,
                    Nif = Motor.Empresa.Nif,
                    Logotipo = Conversor.ImagemParaByte(Motor.Empresa.Logotipo),
                    Telefone = Motor.Empresa.Telefone,
                    Email = Motor.Empresa.Email,
                    Endereco = Motor.Empresa.Rua + ", " + Motor.Empresa.Edifico + ", " + Motor.Empresa.Cidade,
                    Provincia = Motor.Empresa.Provincia,
                    Regime = Motor.Empresa.Regime,
                    SoftwareCertificado = Motor.MensagemA4,
                    ValorExtenso = Motor.ValorExtenso,
                    ContasBancarias = Motor.ContasBancarias
                };

                ListaEmpresa.Add(rl);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Rptv_Load(object sender, EventArgs e)
        {
            try
            {
                // Print layout at 100% zoom makes the on-screen view match the printed page.
                Rptv.SetDisplayMode(DisplayMode.PrintLayout);
                Rptv.ZoomMode = ZoomMode.Percent;
                Rptv.ZoomPercent = 100;
                // Must run before ImpressaoRapida, which renders whatever LocalReport holds at
                // that moment.
                if (NomeRelatorio == Constante.TipoDocumentos.Factura_Recibo)
                    FacturaRecibo();
                if (ImprimirSemVisualizar)
                {
                    ImpressaoRapida();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Passed to LocalReport.Render, which calls it for each stream it writes; with image
        /// output, each page gets its own stream, so _streams ends up holding the pages in order.
        /// </summary>
        public Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek)
        {

            try
            {
                var stream = new MemoryStream();
                _streams.Add(stream);
                return stream;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Drops the streams of an earlier render so page indexes start at 0 for the new one.
        /// </summary>
        private void LimparStreams()
        {
            try
            {
                foreach (Stream stream in _streams)
                {
                    stream.Dispose();
                }
                _streams.Clear();
            }
            catch (Exception)
            {

                ;
            }
        }

        private void Pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                Stream stream = _streams[_streamAtual];
                // The renderer leaves the position at the end of the data written, so the stream
                // is rewound before the Metafile reads it.
                stream.Seek(0, SeekOrigin.Begin);
                using (Metafile pageImage = new Metafile(stream))
                {
                    // The EMF page is scaled to the full page bounds.
                    e.Graphics.DrawImage(pageImage, e.PageBounds);
                }
                _streamAtual++;
                // For 3 pages, the third call moves the cursor to 3; 3 < 3 is false, so printing
                // stops.
                e.HasMorePages = _streamAtual < _streams.Count;
            }
            catch (Exception)
            {
                ;
            }
        }
        private void Exportar(LocalReport relatorio)
        {
            try
            {
                // Without clearing, pages from a previous render would print ahead of the new
                // ones.
                LimparStreams();
                Warning[] warnings;
                relatorio.Render("image", CriarDeviceInfo(relatorio), CreateStreamCallback, out warnings);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // Rethrowing stops ImpressaoRapida before it prints with no pages; Rptv_Load then
                // catches the exception.
                throw;
            }
        }
        private string CriarDeviceInfo(LocalReport relatorio)
        {
            try
            {
                ReportPageSettings settings = relatorio.GetDefaultPageSettings();
                // PaperSize and Margins are in hundredths of an inch, so 827 x 1169 becomes 8.27in
                // x 11.69in; InvariantCulture keeps "." as the decimal separator whatever the
                // current culture.
                return string.Format(CultureInfo.InvariantCulture, @"<DeviceInfo>
     <OutputFormat>EMF</OutputFormat>
     <PageWidth>{0}in</PageWidth>
     <PageHeight>{1}in</PageHeight>
     <MarginTop>{2}in</MarginTop>
     <MarginLeft>{3}in</MarginLeft>
     <MarginRight>{4}in</MarginRight>
     <MarginBottom>{5}in</MarginBottom>
 </DeviceInfo>", settings.PaperSize.Width / 100m, settings.PaperSize.Height / 100m, settings.Margins.Top / 100m, settings.Margins.Left / 100m, settings.Margins.Right / 100m, settings.Margins.Bottom / 100m);
            }

            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Rendering has to fill _streams before either print path reads from it.
        /// </summary>
        private void ImpressaoRapida()
        {
            Exportar(Rptv.LocalReport);
            if (!ImpressaoSecundaria)
            {
                Imprimir(Rptv.LocalReport);
            }
            else
            {
                ImprimirSecundario(Rptv.LocalReport);
            }
        }
        private void Imprimir(LocalReport relatorio)
        {
            try
            {
                using (PrintDocument pd = new PrintDocument())
                {
                    string PrinterNormal = "";
                    if (!string.IsNullOrEmpty(PrinterNormal))
                        pd.PrinterSettings.PrinterName = PrinterNormal;
                    // Copying the report's paper size and margins makes the printer page match the
                    // size the EMF pages were rendered at.
                    PageSettings pageSettings = new PageSettings();
                    ReportPageSettings _settings = relatorio.GetDefaultPageSettings();
                    pageSettings.PaperSize = _settings.PaperSize;
                    pageSettings.Margins = _settings.Margins;
                    pd.DefaultPageSettings = pageSettings;
                    // Called once per page until it sets HasMorePages to false.
                    pd.PrintPage += new PrintPageEventHandler(Pd_PrintPage);
                    // Starts the cursor so the first PrintPage call draws page 0.
                    _streamAtual = 0;
                    pd.Print();
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Same steps as Imprimir; chosen when ImpressaoSecundaria is true.
        /// </summary>
        private void ImprimirSecundario(LocalReport relatorio)
        {
            try
            {
                using (PrintDocument pd = new PrintDocument())
                {
                    string PrinterNormal = "";
                    if (!string.IsNullOrEmpty(PrinterNormal))
                        pd.PrinterSettings.PrinterName = PrinterNormal;
                    PageSettings pageSettings = new PageSettings();
                    ReportPageSettings _settings = relatorio.GetDefaultPageSettings();
                    pageSettings.PaperSize = _settings.PaperSize;
                    pageSettings.Margins = _settings.Margins;
                    pd.DefaultPageSettings = pageSettings;
                    pd.PrintPage += new PrintPageEventHandler(Pd_PrintPage);
                    _streamAtual = 0;
                    pd.Print();
                }
            }
            catch (Exception)
            {
                ;
            }
        }
        /// <summary>
        /// Configuro o report para processar os subreports.
        /// </summary>
        private void ConfigRelatorio()
        {
            // Each call adds another handler to the same LocalReport.
            Rptv.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(LocalReport_SubreportProcessing);
        }
        /// <summary>
        /// Raised by the viewer for each subreport it processes; the subreport receives the title
        /// and criteria tables through e.DataSources.
        /// </summary>
        void LocalReport_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            AdicionarDadosEmpresa();
            try
            {
                Rptv.LocalReport.EnableExternalImages = true;
                ReportDataSource EmpresaDs = new ReportDataSource("EmpresaDs", ListaEmpresa);
                EmpresaDs.Value = ListaEmpresa;
                DataTable dtTitulo = new DataTable();
                dtTitulo.Columns.Add("Titulo");
                // "Factura recibo" becomes "FACTURA RECIBO"; ToUpper uses the current culture.
                dtTitulo.Rows.Add(Titulo.ToString().ToUpper());
                ReportDataSource TituloDs = new ReportDataSource("TituloDs", dtTitulo);
                TituloDs.Value = dtTitulo;
                if (DtCriterios.Columns.Count == 0)
                {
                    DtCriterios.Columns.Add("Descricao");
                }
                ReportDataSource CriteriosDs = new ReportDataSource("CriteriosDs", DtCriterios);
                Rptv.LocalReport.DataSources.Add(CriteriosDs);
                CriteriosDs.Value = DtCriterios;
                e.DataSources.Add(TituloDs);
                e.DataSources.Add(CriteriosDs);
            }
            catch (Exception)
            { }
        }
        private void FacturaRecibo()
        {
            try
            {
                AdicionarDadosEmpresa();
                try
                {
                    // Clearing first stops bindings from a previous build from staying attached.
                    Rptv.LocalReport.DataSources.Clear();
                    // The report definition is set before the data sources are added, and
                    // subreport handling is hooked before rendering.
                    Rptv.LocalReport.ReportEmbeddedResource = "Rentatix.Reporte.Reports.RentatixFacturaRecibo.rdlc";
                    ConfigRelatorio();
                    // Data source names must match the dataset names defined in the report
                    // definition, or that dataset is left without data.
                    ReportDataSource EmpresaDs = new ReportDataSource("EmpresaDs", ListaEmpresa);
                    Rptv.LocalReport.DataSources.Add(EmpresaDs);
                    EmpresaDs.Value = ListaEmpresa;
                    ReportDataSource DocumentoDs = new ReportDataSource("DocumentoDs", DtDados);
                    Rptv.LocalReport.DataSources.Add(DocumentoDs);
                    DocumentoDs.Value = DtDados;
                    ReportDataSource ProdutoDs = new ReportDataSource("ProdutoDs", DtProdutos);
                    Rptv.LocalReport.DataSources.Add(ProdutoDs);
                    ProdutoDs.Value = DtProdutos;
                    ReportDataSource PagamentoDs = new ReportDataSource("PagamentoDs", dtPagamento);
                    Rptv.LocalReport.DataSources.Add(PagamentoDs);
                    PagamentoDs.Value = dtPagamento;

                    // Refresh reprocesses the report with the new sources, and RefreshReport
                    // redraws the viewer.
                    Rptv.LocalReport.Refresh();
                    Rptv.RefreshReport();

                }
                catch (Exception)
                { }
            }
            catch (Exception)
            { }


        }
        #endregion
    }
    public struct MARGENS
    {
        public int MarginTop { get; set; }
        public int MarginLeft { get; set; }
        public int MarginRight { get; set; }
        public int MarginBottom { get; set; }
    }

}
