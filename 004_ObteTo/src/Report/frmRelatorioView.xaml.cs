/*
 * Builds a report in an embedded ReportViewer, then shows it as a preview or sends it straight to
 * a printer. Each constructor stores its inputs in fields and then calls a loader: escolhaDoc for
 * business documents, escolhaDoc2 for shift reports with settings read from the database, or
 * LoadEtiquetas for labels. The loaders have a Returndados object fill the viewer, then call a
 * render routine that decides, from the PrintData flags and the document type, whether to print
 * directly. Direct printing renders every page to an EMF stream, collects the streams in a list,
 * and plays them back one per page through a PrintDocument. When the window loads it closes itself
 * if no preview was wanted.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows;

namespace ObteTo.Report
{
    /// <summary>
    /// Interaction logic for frmRelatorioView.xaml
    /// </summary>
    public partial class frmRelatorioView : Window
    {
        /// <summary>
        /// Data provider that fills the viewer for the chosen document and exposes the row, header
        /// and footer heights that CalculateContentHeight reads.
        /// </summary>
        private Print.Returndados Dados;
        /// <summary>
        /// Printer settings: printer names, copies per paper kind, preview flags, colour and
        /// resolution; every print decision reads this.
        /// </summary>
        private ObteTo.Report.Print.PrintData Dadosprint;
        /// <summary>
        /// Created again in each constructor and passed by ref to Returndados methods, so those
        /// methods may replace the instance the window keeps.
        /// </summary>
        private Microsoft.Reporting.WinForms.ReportViewer Rptv = new Microsoft.Reporting.WinForms.ReportViewer(); 
        private string TituloRelario = string.Empty;
        /// <summary>
        /// Document type that selects the printer, the copy count and the preview flag; the Pedido
        /// value switches all three to their order-specific settings.
        /// </summary>
        private DocumentoIdPrint doctypetemp = DocumentoIdPrint.Pedido;
        private EtiquetaType Etiquetatypetemp = EtiquetaType.Etiqueta32mmx25mm;
        private bool Estoque = true;
        private bool Produto = false;
        private string Idarmazem = "0";
        private FORMS frm = FORMS.MAIN;
        /// <summary>
        /// Start and end of the date range; only the Avisovencimento and Contacorrente cases in
        /// escolhaDoc read these.
        /// </summary>
        private DateTime inicio;
        private DateTime fim;
        /// <summary>
        /// Index of the next page stream to print; ImprimirDireito resets it to 0 before each job
        /// and Pd_PrintPage advances it.
        /// </summary>
        private int _streamActual;
        /// <summary>
        /// One in-memory EMF stream per rendered page, in render order, so list position equals
        /// page order.
        /// </summary>
        private List<Stream> _streams = new List<Stream>();

        /// <summary>
        /// Loads and renders the document; the render step may already have printed it. The window
        /// is then hidden if previews are off, or, for orders, if order previews are off.
        /// </summary>
        public frmRelatorioView(DocumentoIdPrint doctype, string idDoc, Print.PrintData Print = null)
        {
            this.InitializeComponent();
            this.Rptv = new Microsoft.Reporting.WinForms.ReportViewer();
            this.doctypetemp = doctype;
            this.Dadosprint = Print;
            Tag = false;

            this.escolhaDoc(doctype, idDoc);

            if (!Dadosprint.VISUALIZAR)
            {
                this.Hide();
            }
            if (doctype == DocumentoIdPrint.Pedido)
            {
                if (!Dadosprint.VISUALIZARPEDIDO)
                {
                    this.Hide();
                }
            }
        }
        /// <summary>
        /// Shift-report entry point with no PrintData argument; escolhaDoc2 builds the printer
        /// settings from the database itself.
        /// </summary>
        public frmRelatorioView(DocumentoIdPrint doctype, string idDoc)
        {
            this.InitializeComponent();
            this.Rptv = new Microsoft.Reporting.WinForms.ReportViewer();
            this.doctypetemp = doctype;

            Tag = false;

            this.escolhaDoc2(doctype, idDoc);
        }
        /// <summary>
        /// Label entry point: stores the label size, stock and product filters and warehouse id,
        /// which LoadEtiquetas passes on to the data provider.
        /// </summary>
        public frmRelatorioView(EtiquetaType Etiquetatype, bool Estoque,bool Produto, string Idarmazem)
        {
            this.InitializeComponent();
            this.Rptv = new Microsoft.Reporting.WinForms.ReportViewer();
            this.Etiquetatypetemp = Etiquetatype;
            this.Estoque = Estoque;
            this.Idarmazem = Idarmazem;
            this.Produto = Produto;
            Tag = false;



            this.LoadEtiquetas();
        }
        //:::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        public frmRelatorioView(DocumentoIdPrint doctype, string CodEntidade, DateTime Inicio ,DateTime Fim, Print.PrintData Print = null)
        {
            InitializeComponent();
            this.inicio = Inicio;
            this.fim = Fim;
            this.Rptv = new Microsoft.Reporting.WinForms.ReportViewer();
            this.doctypetemp = doctype;
            this.Dadosprint = Print;
            Tag = false;

            this.escolhaDoc(doctype, CodEntidade);
        }
        //::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        public frmRelatorioView()
        {
            this.InitializeComponent();
            this.Rptv = new Microsoft.Reporting.WinForms.ReportViewer();
           
           // Local mode means the RDLC file is processed on this machine; the relative path
           // resolves against the current working directory.
           this.Rptv.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Local;         
           this.Rptv.LocalReport.ReportPath = "PathToYourReport.rdlc";                                                                     
           // The viewer is hosted right away here, whereas the other constructors rely on
           // reportViewerHost_Loaded to attach it.
           this.reportViewerHost.Child = Rptv;                                                     
           this.Rptv.RefreshReport();                                                              
        }
        //:::::::::::::::::::::::::::::::::::::::::
        private void escolhaDoc(DocumentoIdPrint doctype, string idDoc)
        {
            try
            {
                // Print layout at page width shows the report as it will come out on paper.
                this.Rptv.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.PrintLayout);
                this.Rptv.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.PageWidth;
                this.Rptv.ZoomPercent = 100;
                this.Dados = new Print.Returndados();
                // Routes the document type to its Returndados loader, each given the paper kind so
                // it can pick a layout. Orcamento, FacturaRascunho and Proforma share one loader;
                // SaidaValorTurno and any type not listed load nothing.
                switch (doctype)
                {
                    case DocumentoIdPrint.GuiaTransporte:
                        this.Dados.GuiaTransporte(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.FacturaRecibo:
                        this.Dados.FacturaRecibo(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.NotaDebito:
                        this.Dados.NotaDebito(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.Factura:
                        this.Dados.Factura(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.Recibo:
                        this.Dados.Recibo(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.PagamentoFornecedor:
                        this.Dados.PagamentoFornecedor(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.Notacredito:
                        this.Dados.NotaCredito(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.OrdemServico:
                        this.Dados.OrdemServico(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.NotaPagamento:
                        this.Dados.Notapagamento(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.Orcamento:
                    case DocumentoIdPrint.FacturaRascunho:
                    case DocumentoIdPrint.Proforma:
                        this.Dados.Outros(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.GuiaRemessa:
                        this.Dados.GuiaRemessa(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.Pedido:
                        this.Dados.Pedidos(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.baixaproduto:
                        this.Dados.Baixadeproduto(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.transferenciaproduto:
                        this.Dados.Transferenciaproduto(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.entradaemstock:
                        this.Dados.Entradaemstock(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.Compraaforncedor:
                        this.Dados.Compraaofornecedor(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.transferenciavalor:
                        this.Dados.Transferenciavalor(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.Inventario:
                        this.Dados.Inventario(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.EntradaSaidavalor:
                        this.Dados.SaidaAndEntrada(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.DepositoContacorrente:
                        this.Dados.DepositoContacorrente(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.ConsultadeMesa:
                        this.Dados.ConsultaMesa(ref this.Rptv, idDoc, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.Avisovencimento:
                        // These two reports also take the date range set by the date-range
                        // constructor; with other constructors both dates are DateTime's default
                        // value.
                        this.Dados.AvisoVencimento(ref this.Rptv, idDoc, this.inicio, this.fim, this.Dadosprint.PAPEL);
                        break;
                    case DocumentoIdPrint.SaidaValorTurno:
                        break;
                    case DocumentoIdPrint.Contacorrente:
                        this.Dados.Contacorrente(ref this.Rptv, idDoc,this.inicio,this.fim, this.Dadosprint.PAPEL);
                        break;

                }

                // Normal ticket paper goes through the EMF path with a height computed from the
                // content; every other paper kind goes through the PDF path.
                if (Print.Defultpapel.TICKETNORMAL == this.Dadosprint.PAPEL)
                {
                    this.RenderControl3();

                }
                else
                {
                    this.RenderControl();

                }
            }
            catch (Exception ex)
            {                
                // Errors from loading or rendering only show a message box, so the window is still
                // constructed and the constructor's hide checks still run.
                MessageBox.Show(ex.Message);
            }
        }


        private void RenderControl3()
        {
            try
            {
                
                #region GERARPDF
                Microsoft.Reporting.WinForms.Warning[] warnings;
                string[] streamIds;
                string mimeType = string.Empty;
                string encoding = string.Empty;
                string extension = string.Empty;

                // Rendering to EMF forces the report to be processed, so data or definition errors
                // are raised here and reach the catch below.
                byte[] bytePDF = this.Rptv.LocalReport.Render(
                    "IMAGE",
                    "<DeviceInfo><OutputFormat>EMF</OutputFormat></DeviceInfo>",
                    out mimeType,
                    out encoding,
                    out extension,
                    out streamIds,
                    out warnings);

                // Height grows with the number of rows, so a ticket is only as long as its
                // content.
                float CONTENTHEIGHT = CalculateContentHeight();

                PageSettings ps = new PageSettings();
                // PaperSize takes integer sizes, so the fixed width and the computed height are
                // rounded up with Math.Ceiling, e.g. a height of 412.3 becomes 413.
                ps.PaperSize = new PaperSize("Custom", (int)Math.Ceiling(314.96062992125981), (int)Math.Ceiling(CONTENTHEIGHT));
                ps.Margins = new System.Drawing.Printing.Margins(24, 0, 0, 0);
                // Copies come from VIASPEDIDO for orders, VIASTICKET for either ticket paper,
                // otherwise VIASA4. short.Parse throws for counts outside the short range, and the
                // catch reports it.
                this.Rptv.PrinterSettings.Copies = short.Parse((doctypetemp == DocumentoIdPrint.Pedido ? this.Dadosprint.VIASPEDIDO : this.Dadosprint.PAPEL == Print.Defultpapel.TICKETNORMAL ? this.Dadosprint.VIASTICKET : this.Dadosprint.PAPEL == Print.Defultpapel.TICKETPEQUENA ? this.Dadosprint.VIASTICKET : this.Dadosprint.VIASA4).ToString());


                #endregion
                
                // Prints directly without a preview: non-order documents when VISUALIZAR is false,
                // orders when VISUALIZARPEDIDO is false. The two tests cover different document
                // types, so at most one of them prints.
                if (this.Dadosprint != null)
                {
                    if (!this.Dadosprint.VISUALIZAR)
                    {
                        if (!(this.doctypetemp == DocumentoIdPrint.Pedido))
                        {
                            this.Hide();
                            this.ImprimirDireito();
                        }
                    }
                    if (!this.Dadosprint.VISUALIZARPEDIDO)
                    {
                        if (this.doctypetemp == DocumentoIdPrint.Pedido)
                        {
                            this.Hide();
                            this.ImprimirDireito();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        //::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        private void escolhaDoc2(DocumentoIdPrint doctype, string idDoc)
        {
            // The provider is created before the settings query so the switch below still has one
            // if the query fails.
            this.Dados = new Print.Returndados();

            // Holds Confirmarturno until the settings load; it is set to the requested type only
            // if every step of the try block succeeds.
            doctypetemp = DocumentoIdPrint.Confirmarturno;

            try
            {


                // Joins print and paper configuration for the current module; only the first row
                // is read, and an empty result throws on Rows[0], which is swallowed below.
                string sql = $@"
                SELECT * FROM conf_print
                inner join conf_papel on conf_print.CodModulo=conf_papel.CodModulo
                where conf_papel.CodModulo={Business.Motor.Modulo} 
                                ";
                System.Data.DataTable tabelaprint = Business.Motor.Conexao.Select(sql);
                Print.PrintData parametros = new Print.PrintData();
                parametros.IMPRESSORANAMEA4 = tabelaprint.Rows[0]["DescricaoA4"].ToString();
                parametros.IMPRESSORANAMETICKET = tabelaprint.Rows[0]["DescricaoTicktet"].ToString();
                parametros.IMPRESSORANAMEPEDIDO = tabelaprint.Rows[0]["DescricaoPedido"].ToString();
                parametros.VIASA4 = 1;
                parametros.VIASTICKET = 1;
                parametros.VIASPEDIDO = 1;
                // Preview is forced on, so RenderControl prints these reports directly only for
                // the Pedido type when VisualizarPedido is false.
                parametros.VISUALIZAR = true;
                parametros.VISUALIZARPEDIDO = Utilidades.Conversor.GetStringToBool(tabelaprint.Rows[0]["VisualizarPedido"]);
                parametros.COR = false;
                // Same object as parametros, so the resolution set from Qualidade further down
                // replaces the default assigned to Dadosprint on the next lines.
                this.Dadosprint = parametros;
                this.Dadosprint.PAPEL = Print.Defultpapel.TICKETNORMAL;
                this.Dadosprint.QUALIDADE = new System.Drawing.Printing.PrinterResolution();
                // A blank Qualidade keeps the default PrinterResolution; otherwise the stored
                // integer is cast to PrinterResolutionKind.
                if (!string.IsNullOrWhiteSpace(tabelaprint.Rows[0]["Qualidade"].ToString()))
                {
                    System.Drawing.Printing.PrinterResolution tempqu = new System.Drawing.Printing.PrinterResolution();
                    tempqu.Kind = (PrinterResolutionKind)int.Parse(tabelaprint.Rows[0]["Qualidade"].ToString());
                    parametros.QUALIDADE = tempqu;
                }
                doctypetemp = doctype;
            }
            catch (Exception)
            {

            }


            switch (doctype)
            {
                case DocumentoIdPrint.Confirmarturno:
                    this.Dados.ConfirmarTurno(ref this.Rptv, idDoc);
                    break;
                case DocumentoIdPrint.ResumoTurno:
                    this.Dados.ResumoTurno(ref this.Rptv, idDoc);
                    break;
                case DocumentoIdPrint.MovimentoTurno:
                    this.Dados.MovimentoTurno(ref this.Rptv, idDoc);
                    break;
            }
            // Shift reports always take the PDF render path, whatever paper kind was configured.
            this.RenderControl();

        }
        //::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        private void RenderControl()
        {
            try
            {
                // Both refreshes run before rendering so the output reflects the data sources and
                // parameters the loader just set.
                this.Rptv.LocalReport.Refresh();
                this.Rptv.RefreshReport();
                // Rendering to PDF forces the report to be processed, so data or definition errors
                // are raised here and are shown by the catch.
                byte[] bytePDF = Rptv.LocalReport.Render("PDF");

              
                // Same decision as in RenderControl3: print directly for non-orders without a
                // preview, or for orders without an order preview.
                if (this.Dadosprint != null)
                {
                    if (!this.Dadosprint.VISUALIZAR)
                    {
                        if (!(this.doctypetemp == DocumentoIdPrint.Pedido))
                        {
                            this.Hide();
                            this.ImprimirDireito();
                        }
                    }
                    if (!this.Dadosprint.VISUALIZARPEDIDO)
                    {
                        if (this.doctypetemp == DocumentoIdPrint.Pedido)
                        {
                            this.Hide();
                            this.ImprimirDireito();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Total height is header + rows × row height + footer; e.g. header 100, 5 rows of 20 and
        /// footer 50 give 250. It reads Dados, so a loader must have filled it first.
        /// </summary>
        private float CalculateContentHeight()
        {
            float contentHeight = 0;

            float rowHeight = Dados.HeightRows;
            int numRows = Dados.NumRows;
            float contentRowsHeight = rowHeight * numRows;

            float headerHeight = Dados.HeightHeader;

            float footerHeight = Dados.HeightFooter;

            contentHeight = contentHeight + headerHeight;

            contentHeight = contentHeight + contentRowsHeight;

            contentHeight = contentHeight + footerHeight;


            return contentHeight;
        }

        /// <summary>
        /// Labels have no PrintData and no print decision; they are rendered once and shown when
        /// the host control loads.
        /// </summary>
        private void LoadEtiquetas()
        {
            this.Dados = new Print.Returndados();
            this.Dados.EtiquetaProdutos(ref this.Rptv, this.Etiquetatypetemp, this.Estoque,this.Produto,this.Idarmazem);
            byte[] bytePDF = Rptv.LocalReport.Render("PDF");
            return;
        }
        private void ImprimirDireito()
        {
            try
            {
                // Fills _streams with one EMF stream per page; this has to happen before Print,
                // because Pd_PrintPage reads pages from that list.
                this.Exportar(this.Rptv.LocalReport);

                using (PrintDocument PD_File = new PrintDocument())
                {
                    Microsoft.Reporting.WinForms.LocalReport Report = this.Rptv.LocalReport;
                    Microsoft.Reporting.WinForms.ReportPageSettings Report_PageSettings = Report.GetDefaultPageSettings();               
                    // Printer chosen like the copy count: order printer for orders, ticket printer
                    // for either ticket paper, otherwise the A4 printer. An empty name leaves the
                    // system default printer in place.
                    string Impressora = doctypetemp == DocumentoIdPrint.Pedido ? this.Dadosprint.IMPRESSORANAMEPEDIDO : this.Dadosprint.PAPEL == Print.Defultpapel.TICKETNORMAL ? this.Dadosprint.IMPRESSORANAMETICKET : this.Dadosprint.PAPEL == Print.Defultpapel.TICKETPEQUENA ? this.Dadosprint.IMPRESSORANAMETICKET : this.Dadosprint.IMPRESSORANAMEA4;
                    if (!string.IsNullOrEmpty(Impressora))
                        PD_File.PrinterSettings.PrinterName = Impressora;
                    // Margins and paper size come from the report definition, so the printed page
                    // matches the EMF pages rendered by CriarDeviceInfo.
                    PD_File.DefaultPageSettings.Margins = Report_PageSettings.Margins;
                    PD_File.PrinterSettings.PrintFileName = Report.DisplayName;
                    PD_File.DefaultPageSettings.PaperSize = Report_PageSettings.PaperSize;
                    PD_File.PrinterSettings.DefaultPageSettings.PrinterResolution = Dadosprint.QUALIDADE;
                    PD_File.PrinterSettings.Copies = short.Parse((doctypetemp == DocumentoIdPrint.Pedido ? this.Dadosprint.VIASPEDIDO : this.Dadosprint.PAPEL == Print.Defultpapel.TICKETNORMAL ? this.Dadosprint.VIASTICKET : this.Dadosprint.PAPEL== Print.Defultpapel.TICKETPEQUENA ? this.Dadosprint.VIASTICKET : this.Dadosprint.VIASA4).ToString());
                    PD_File.DefaultPageSettings.Color = this.Dadosprint.COR;
                    PD_File.DocumentName = Report.DisplayName;
                    // Reset so this job starts at the first page even if an earlier job advanced
                    // the index.
                    this._streamActual = 0;
                    PD_File.PrintPage += new PrintPageEventHandler(this.Pd_PrintPage);
                   
                    // Print raises PrintPage repeatedly until Pd_PrintPage sets HasMorePages to
                    // false.
                    PD_File.Print();
                    PD_File.Dispose();  
                    // After the job is sent, the viewer is disposed and the window hidden.
                    Rptv.Dispose();
                    Hide();
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            
        }

        //:::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::
        //METODO PARA TRATAR BITMAP
        #region criareimprimir

        public System.IO.Stream CreateStreamCallback(string name, string extension, System.Text.Encoding encoding,string mimeType, bool willSeek)
        {
            // Called by LocalReport.Render for each stream the renderer needs, so with EMF output
            // each page lands in the list in render order.
            try
            {
                MemoryStream stream = new MemoryStream();
                this._streams.Add(stream);
                return stream;
            }
            catch(Exception)
            {
                return null;
            }
            
        }

        /// <summary>
        /// Disposes the streams of the previous export and empties the list, so a new job does not
        /// print old pages ahead of its own; errors are ignored.
        /// </summary>
        private void LimparStreams()
        {
            try
            {
                foreach (Stream stream in this._streams)
                {
                    stream.Dispose();
                }
                _streams.Clear();
            }
            catch(Exception)
            {
            }
           
        }

        /// <summary>
        /// The "image" renderer writes through the callback instead of returning bytes, which gives
        /// one stream per page.
        /// </summary>
        private void Exportar(Microsoft.Reporting.WinForms.LocalReport relatorio)
        {
            LimparStreams();
            Microsoft.Reporting.WinForms.Warning[] warnings;
            relatorio.Render("image", CriarDeviceInfo(relatorio), new Microsoft.Reporting.WinForms.CreateStreamCallback(CreateStreamCallback), out warnings);
        }

        /// <summary>
        /// Builds renderer settings from the report's default page setup, converting hundredths of
        /// an inch to inches: e.g. a width of 850 becomes 8.5in. Returns null if the page settings
        /// cannot be read.
        /// </summary>
        private string CriarDeviceInfo(Microsoft.Reporting.WinForms.LocalReport relatorio)
        {
            try
            {
                Microsoft.Reporting.WinForms.ReportPageSettings tamanhoPagina = relatorio.GetDefaultPageSettings();

                // EMF - Windows Metafile no formato Union of Enhanced Metafile
                return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    @"<DeviceInfo>
            <OutputFormat>EMF</OutputFormat>
            <PageWidth>{0}in</PageWidth>
            <PageHeight>{1}in</PageHeight>
            <MarginTop>{2}in</MarginTop>
            <MarginLeft>{3}in</MarginLeft>
            <MarginRight>{4}in</MarginRight>
            <MarginBottom>{5}in</MarginBottom>
        </DeviceInfo>",
                tamanhoPagina.PaperSize.Width / 100m,
                tamanhoPagina.PaperSize.Height / 100m,
                tamanhoPagina.Margins.Top / 100m,
                tamanhoPagina.Margins.Left / 100m,
                tamanhoPagina.Margins.Right / 100m,
                tamanhoPagina.Margins.Bottom / 100m);
            }
            catch(Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Prints one page per event: draws the stream at _streamActual, then advances the index.
        /// With 3 streams, pages 0, 1 and 2 print, and after the third 3 &lt; 3 is false, which
        /// ends the job.
        /// </summary>
        private void Pd_PrintPage(object sender, PrintPageEventArgs ev)
        {
            try
            {
                Stream pageToPrint = _streams[_streamActual];
                // Rendering leaves the stream positioned at its end, so it is rewound before the
                // metafile is read from it.
                pageToPrint.Seek(0, SeekOrigin.Begin);

                using (Metafile pageImage = new Metafile(pageToPrint))
                {

                    // Scales the page image to the full page bounds, ignoring printer margins.
                    ev.Graphics.DrawImage(pageImage, ev.PageBounds);
                }
                _streamActual++;
                ev.HasMorePages = (_streamActual < _streams.Count);
            }
            catch(Exception)
            {
            }
        }


        /// <summary>
        /// Attaches the WinForms viewer to the WPF host once the host exists, applying the same
        /// print-layout display as escolhaDoc.
        /// </summary>
        private void reportViewerHost_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Rptv.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.PrintLayout);
                this.Rptv.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.PageWidth;
                this.Rptv.ZoomPercent = 100;
                this.reportViewerHost.Child = this.Rptv;
            }
            catch(Exception)
            {
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Callers can set these values, but only this class can read them.
        /// </summary>
        public bool printSetting { private get; set; }
        public bool printDireito { private get; set; }
        public bool printCor { private get; set; }
        public int printCopias { private get; set; }
        public PrinterResolution printQualidade { private get; set; }
        public string printImpressora { private get; set; }
        #endregion

        /// <summary>
        /// Tag set to true marks that the window was closed through this path. Setting DialogResult
        /// is valid only for a window opened with ShowDialog; otherwise WPF throws
        /// InvalidOperationException.
        /// </summary>
        private void CloseAll()
        {
            Tag = true;

            this.DialogResult = true;
            this.Close();
        }

        #region eventos
        /// <summary>
        /// Closes at once when no preview was wanted, using the same flags as the render step,
        /// which has already printed the document by this point.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!Dadosprint.VISUALIZAR && doctypetemp != DocumentoIdPrint.Pedido)
                {
                    CloseAll();
                }
                if (doctypetemp == DocumentoIdPrint.Pedido)
                {
                    if (!Dadosprint.VISUALIZARPEDIDO)
                    {
                        CloseAll();
                    }
                }
            }
            catch(Exception)
            {
            }
        }
        #endregion
    }
}
