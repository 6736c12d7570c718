/*
 * Shows a print-settings dialog that fills the shared static DataPrint2 with the printer, copies,
 * paper, quality, colour and preview mode the caller should print with. The constructor lists the
 * installed printers, which fires Cmbimpressora_SelectionChanged to load that printer's colour and
 * resolution options, and then reads the module's stored print configuration. If the stored paper
 * for the document kind is fixed, SetData copies the stored settings into DataPrint2 and
 * Window_Loaded closes the dialog without user input. Otherwise btnconcluir_Click writes the
 * user's choices into DataPrint2. Tag must be true before any close, because
 * frmPrintsetting_FormClosing cancels closing while it is false.
 */
using ObteTo.Business;
using System.Data;
using System.Windows;
using DialogResult = System.Windows.Forms.DialogResult;
using System;
using ObteTo.Report.Print;
using ObteTo.Definicoes;
using ObteTo.Report;
using System.Collections.Generic;
using System.Drawing.Printing;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Lógica interna para frmPrintsetting.xam
    /// </summary>
    public partial class frmPrintsetting : Window
    {
        /// <summary>
        /// Maps the quality labels shown in cmbQualidade ("Máxima", "Normal", "Baixa", "Rascunho")
        /// to the PrinterResolution they came from. printResolucao rebuilds it for each printer,
        /// and btnconcluir_Click looks it up by the combo text.
        /// </summary>
        Dictionary<string, PrinterResolution> Qualidades = new Dictionary<string, PrinterResolution>();
        public static bool Retornaestatus = false;
        /// <summary>
        /// The dialog's result, shared through a static field and read by callers after the dialog
        /// closes. Confirm and auto-close overwrite only some of its members, so members they don't
        /// set keep values from earlier uses.
        /// </summary>
        public static PrintData DataPrint2 = new PrintData();
        /// <summary>
        /// Set by SetData when the stored paper is fixed. Window_Loaded then closes the dialog at
        /// once.
        /// </summary>
        private bool close = false;
        EvsaLin.DocumentoRentatix Documento = new EvsaLin.DocumentoRentatix();

        public frmPrintsetting(ObteTo.Report.DocumentoIdPrint DOCUMENTO, string NomeDocumento)
        {
            // buscadoImpressoras has to run before BuscarDataDocumento, because it fills
            // cmbQualidade through the selection-change handler, and SetprintResolucao then picks
            // an index in it.
            InitializeComponent();
            buscadoImpressoras();
            titulos.Text = NomeDocumento.ToUpper();
            BuscarDataDocumento(DOCUMENTO);
            // Set only after the data is loaded, so the closing handler blocks closing until a
            // button or CloseAll sets Tag to true.
            Tag = false;
        }
        public frmPrintsetting(EvsaLin.DocumentoRentatix _Documento)
        {
            try
            {
                InitializeComponent();
                Documento = _Documento;
                titulos.Text = Documento.TipoDocumento.Descricao;
                buscadoImpressoras();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses only the first row of conf_print joined with conf_papel for the current
        /// Motor.Modulo. If the query returns no rows or a column has an unexpected type, the
        /// exception is swallowed at that step, and the dialog opens with only the printer
        /// defaults.
        /// </summary>
        private void BuscarDataDocumento(DocumentoIdPrint DOCUMENTO)
        {
            try
            {
                string SQl = $@"
            SELECT * FROM conf_print
            inner join conf_papel on conf_print.CodModulo=conf_papel.CodModulo
            where conf_papel.CodModulo={ Motor.Modulo}
                            ";
                DataTable dt = Motor.Conexao.Select(SQl);

                PrintData printData = new PrintData();
                printData.IMPRESSORANAMEA4 =dt.Rows[0]["DescricaoA4"].ToString();
                printData.IMPRESSORANAMETICKET = dt.Rows[0]["DescricaoTicktet"].ToString();
                printData.IMPRESSORANAMEPEDIDO =dt.Rows[0]["DescricaoPedido"].ToString();
                // A direct (int) cast, so these columns must come back as Int32. Any other type
                // throws, and the remaining settings are skipped.
                printData.VIASA4 = (int)dt.Rows[0]["CopiasA4"];
                printData.VIASTICKET = (int)dt.Rows[0]["CopiasTictet"];
                printData.VIASPEDIDO = (int)dt.Rows[0]["CopiasPedido"];
                printData.VISUALIZAR = Utilidades.Conversor.GetStringToBool(dt.Rows[0]["Visualizar"]);
                printData.VISUALIZARPEDIDO = Utilidades.Conversor.GetStringToBool(dt.Rows[0]["VisualizarPedido"]);
                // Colour is true only when the column is non-blank and converts to true. A null or
                // empty value gives false.
                printData.COR = (!string.IsNullOrWhiteSpace(dt.Rows[0]["Cor"].ToString()) && Utilidades.Conversor.GetStringToBool(dt.Rows[0]["Cor"]));
              
                if (!string.IsNullOrWhiteSpace(dt.Rows[0]["Qualidade"].ToString()))
                {
                    PrinterResolution resulution = new PrinterResolution();
                    // Stored as the integer code of a PrinterResolutionKind. A non-numeric value
                    // makes int.Parse throw, and everything after it is skipped.
                    resulution.Kind = (PrinterResolutionKind)int.Parse(dt.Rows[0]["Qualidade"].ToString());
                    printData.QUALIDADE = resulution;
                    SetprintResolucao(resulution);
                }
                // The paper list is filled before SetData, so it exists when the dialog stays open
                // for a user choice.
                LoadPapel(DOCUMENTO);
                // Chooses which conf_papel column holds the default paper for this document kind.
                // PagamentoFornecedor and Proforma both read "PF". Kinds without a case, such as
                // NotaDebito, skip SetData, so the dialog stays open.
                switch (DOCUMENTO)
                {
                    case DocumentoIdPrint.FacturaRecibo:
                        SetData(printData, dt, "FR");
                        break;
                    case DocumentoIdPrint.Orcamento:
                        SetData(printData, dt, "ORC");
                        break;
                    case DocumentoIdPrint.Factura:
                        SetData(printData, dt, "FT");
                        break;
                    case DocumentoIdPrint.GuiaTransporte:
                    case DocumentoIdPrint.FacturaRascunho:
                    case DocumentoIdPrint.Notacredito:
                    case DocumentoIdPrint.GuiaRemessa:
                    case DocumentoIdPrint.SaidaValorTurno:
                    case DocumentoIdPrint.NotaPagamento:
                    case DocumentoIdPrint.Contacorrente:
                    case DocumentoIdPrint.baixaproduto:
                    case DocumentoIdPrint.transferenciaproduto:
                    case DocumentoIdPrint.entradaemstock:
                    case DocumentoIdPrint.Compraaforncedor:
                    case DocumentoIdPrint.transferenciavalor:
                    case DocumentoIdPrint.EntradaSaidavalor:
                    case DocumentoIdPrint.Inventario:
                    case DocumentoIdPrint.DepositoContacorrente:
                    case DocumentoIdPrint.Avisovencimento:
                        SetData(printData, dt, "OT");
                        break;
                    case DocumentoIdPrint.Recibo:
                        SetData(printData, dt, "RC");
                        break;
                    case DocumentoIdPrint.PagamentoFornecedor:
                        SetData(printData, dt, "PF");
                        break;
                    case DocumentoIdPrint.Proforma:
                        SetData(printData, dt, "PF");
                        break;
                    case DocumentoIdPrint.OrdemServico:
                        SetData(printData, dt, "OS");
                        break;
                    case DocumentoIdPrint.Pedido:
                    case DocumentoIdPrint.ConsultadeMesa:
                        SetData(printData, dt, "PD");
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Picks a fixed combo index from the kind name in the resolution's text: High 0, Medium 1,
        /// Low 2, Draft 3. The index points at whatever cmbQualidade holds at that moment, which
        /// printResolucao filled in the order the printer reports its resolutions.
        /// </summary>
        private void SetprintResolucao(PrinterResolution item)
        {
            if (item.ToString().Contains("High"))
            {
                cmbQualidade.SelectedIndex = 0;
            }
            if (item.ToString().Contains("Medium"))
            {
                cmbQualidade.SelectedIndex = 1;
            }
            if (item.ToString().Contains("Low"))
            {
                cmbQualidade.SelectedIndex = 2;
            }
            if (item.ToString().Contains("Draft"))
            {
                cmbQualidade.SelectedIndex = 3;
            }

        }

        /// <summary>
        /// Offers only the paper sizes that make sense for the document kind. Kinds with no case
        /// leave the combo empty.
        /// </summary>
        private void LoadPapel(DocumentoIdPrint DOCUMENTO)
        {
            try
            {
                Cmbpapel.Items.Clear();
                switch (DOCUMENTO)
                {
                    case DocumentoIdPrint.FacturaRecibo:
                        Cmbpapel.Items.Add("A4");
                        Cmbpapel.Items.Add("Ticket Normal");
                        Cmbpapel.Items.Add("Ticket Pequena");
                        break;
                    case DocumentoIdPrint.Orcamento:
                        Cmbpapel.Items.Add("A4");
                        Cmbpapel.Items.Add("Ticket Normal");
                        Cmbpapel.Items.Add("Ticket Pequena");
                        break;
                    case DocumentoIdPrint.Factura:
                        Cmbpapel.Items.Add("A4");
                        break;
                    case DocumentoIdPrint.Proforma:
                        Cmbpapel.Items.Add("A4");
                        Cmbpapel.Items.Add("Ticket Normal");
                        Cmbpapel.Items.Add("Ticket Pequena");
                        break;
                    case DocumentoIdPrint.OrdemServico:
                        Cmbpapel.Items.Add("A4");
                        Cmbpapel.Items.Add("Ticket Normal");
                        Cmbpapel.Items.Add("Ticket Pequena");
                        break;
                    case DocumentoIdPrint.Pedido:
                    case DocumentoIdPrint.ConsultadeMesa:
                        Cmbpapel.Items.Add("Ticket Normal");
                        Cmbpapel.Items.Add("Ticket Pequena");
                        break;
                    case DocumentoIdPrint.GuiaTransporte:
                    case DocumentoIdPrint.FacturaRascunho:
                    case DocumentoIdPrint.Recibo:
                    case DocumentoIdPrint.Notacredito:
                    case DocumentoIdPrint.NotaDebito:
                    case DocumentoIdPrint.GuiaRemessa:
                    case DocumentoIdPrint.SaidaValorTurno:
                    case DocumentoIdPrint.NotaPagamento:
                    case DocumentoIdPrint.baixaproduto:
                    case DocumentoIdPrint.transferenciaproduto:
                    case DocumentoIdPrint.entradaemstock:
                    case DocumentoIdPrint.Compraaforncedor:
                    case DocumentoIdPrint.PagamentoFornecedor:
                        Cmbpapel.Items.Add("A4");
                        break;
                    case DocumentoIdPrint.Contacorrente:
                    case DocumentoIdPrint.transferenciavalor:
                    case DocumentoIdPrint.EntradaSaidavalor:
                    case DocumentoIdPrint.Inventario:
                    case DocumentoIdPrint.DepositoContacorrente:
                    case DocumentoIdPrint.Avisovencimento:
                        Cmbpapel.Items.Add("A4");
                        break;
                    default:
                        break;
                }
                Cmbpapel.SelectedIndex = 0;
            }
            catch (System.Exception ex)
            {

                MessageBox.Show(ex.Message);
            }


        }

        private void SetData(PrintData printData, DataTable Setting, string DocumentType)
        {

            try
            {
                // The column holds a Defultpapel code (an integer column, or a text one for PF, OT
                // and PD). Any value other than PDF is taken as a fixed paper: the stored settings
                // become the result and the dialog closes itself. PDF means the user chooses.
                Defultpapel Paper = (Defultpapel)Utilidades.Conversor.GetNumero(Setting.Rows[0][DocumentType]);
                if (Paper != Defultpapel.PDF)
                {
                    printData.PAPEL = Paper;
                    DataPrint2 = printData;
                    close = true;
                }
                else
                {
                    // Preselects the stored A4 printer if one is named. Otherwise it uses the
                    // ticket printer, and if neither is named it keeps the current selection.
                    Cmbimpressora.SelectedItem = string.IsNullOrWhiteSpace(Setting.Rows[0]["DescricaoA4"].ToString()) ?
                        (string.IsNullOrWhiteSpace(Setting.Rows[0]["DescricaoTicktet"].ToString()) ? Cmbimpressora.SelectedItem : Setting.Rows[0]["DescricaoTicktet"].ToString())
                        : Setting.Rows[0]["DescricaoA4"].ToString();
                    // The copy count always comes from CopiasA4, even when the ticket printer was
                    // preselected.
                    npcopias.Text = Setting.Rows[0]["CopiasA4"].ToString();
                   
                }


            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// The close is deferred to Loaded because WPF allows setting DialogResult only once the
        /// window is shown as a dialog, not during construction.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (close)
            {
                CloseAll();
            }
        }

        /// <summary>
        /// Any failure here is swallowed and the dialog stays open. This happens, for example, when
        /// the quality text is not a key in Qualidades or the copies text is not an integer.
        /// </summary>
        private void btnconcluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbQualidade.Items.Count >0)
                {
                    // Replaces whatever quality BuscarDataDocumento read from storage with the
                    // quality chosen in the combo.
                    DataPrint2.QUALIDADE = Qualidades[cmbQualidade.Text];
                }
                  

              
                escolherCorPadrão();
                escolherpapelPadrão();
                escolherVisualizacaoPadrão();
                // The one selected printer is used for A4, ticket and order printing alike.
                DataPrint2.IMPRESSORANAMEA4 = Cmbimpressora.Text;
                DataPrint2.IMPRESSORANAMETICKET = Cmbimpressora.Text;
                DataPrint2.IMPRESSORANAMEPEDIDO = Cmbimpressora.Text;
                DataPrint2.VIASA4 = int.Parse(npcopias.Text.ToString());
                // Only the A4 and ticket copy counts come from the dialog. VIASPEDIDO keeps its
                // earlier value in DataPrint2.
                DataPrint2.VIASTICKET = int.Parse(npcopias.Text.ToString());
                // Tag has to be true before Close, or frmPrintsetting_FormClosing cancels the
                // close.
                Tag = true;
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {

            }


        }

        /// <summary>
        /// Opens a Factura_Recibo report for Documento.Codigo, filled with its header, product
        /// lines and payment methods.
        /// </summary>
        private void Imprimir()
        {
            try
            {
                frmRelatorio Relatorio = new frmRelatorio(Constante.TipoDocumentos.Factura_Recibo, false);
                Relatorio.DtDados = Business.Motor.CabecalhoRelatorio(Documento.Codigo);
                Relatorio.DtProdutos = EvsaLin.ProdutoRentatix.MostraProdutoDocumento(Documento.Codigo);
                Relatorio.dtPagamento = EvsaLin.FinanceiroRentatix.BuscarFormaPagamentoDocumento(Documento.Codigo);
                Relatorio.ShowDialog();
            }
            catch (Exception Ex)
            {
            }
        }
        /// <summary>
        /// Closes with a positive result without reading the controls, because SetData has already
        /// stored the settings in DataPrint2.
        /// </summary>
        private void CloseAll()
        {
            Tag = true;
            DialogResult = true;
            Close();
        }

        private void frmPrintsetting_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Closing is blocked unless a button or CloseAll has first set Tag to true.
            if ((bool)Tag == false)
            {
                e.Cancel = true;
            }

        }


        private void buscadoImpressoras()
        {
            try
            {
                foreach (string item in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                {
                    Cmbimpressora.Items.Add(item);
                }
                // A sentinel index that no real selection has. The selection-change handler
                // compares the new index with it, so it reacts to every real selection and skips a
                // cleared one (-1).
                Cmbimpressora.Tag = -1;
                // Selecting the first printer fires Cmbimpressora_SelectionChanged, which loads
                // that printer's colour and quality options.
                Cmbimpressora.SelectedIndex = 0;
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Rebuilds the quality options from the printer's reported resolutions. A resolution is
        /// kept only if its text names High, Medium, Low or Draft, so custom resolutions are left
        /// out. When none match, the combo is cleared and disabled.
        /// </summary>
        private void printResolucao(string printname)
        {

            PrinterSettings settings = new PrinterSettings();
            settings.PrinterName = printname;
            cmbQualidade.Items.Clear();
            Qualidades.Clear();
            foreach (PrinterResolution item in settings.PrinterResolutions)
            {
                if (item.ToString().Contains("High"))
                {
                    Qualidades.Add("Máxima", item);
                    cmbQualidade.Items.Add("Máxima");
                }
                if (item.ToString().Contains("Medium"))
                {
                    Qualidades.Add("Normal", item);
                    cmbQualidade.Items.Add("Normal");
                }
                if (item.ToString().Contains("Low"))
                {
                    Qualidades.Add("Baixa", item);
                    cmbQualidade.Items.Add("Baixa");
                }
                if (item.ToString().Contains("Draft"))
                {
                    Qualidades.Add("Rascunho", item);
                    cmbQualidade.Items.Add("Rascunho");
                }

            }
            if (cmbQualidade.Items.Count > 0)
            {
                cmbQualidade.IsEnabled = true;
                cmbQualidade.SelectedIndex = 0;
            }
            else
            {
                cmbQualidade.SelectedIndex = -1;
                cmbQualidade.IsEnabled = false;
            }
        }
        private void ColorSuporte(string printname)
        {
            try
            {
                PrinterSettings settings = new PrinterSettings();
                settings.PrinterName = printname;

                // Colour selection is offered only for colour printers. Otherwise the combo is
                // emptied and disabled, which escolherCorPadrão then reads as colour.
                if (settings.SupportsColor)
                {
                    cmbcor.IsEnabled = true;
                    cmbcor.SelectedIndex = 0;
                }
                else
                {
                    cmbcor.SelectedIndex = -1;
                    cmbcor.IsEnabled = false;
                }

            }
            catch
            {
            }
        }

        private void Cmbimpressora_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Tag is always -1, so the options are refreshed for any real selection and skipped
            // when the selection is cleared, where SelectedValue would be null.
            if (Cmbimpressora.SelectedIndex.ToString() != Cmbimpressora.Tag.ToString())
            {
                ColorSuporte(Cmbimpressora.SelectedValue.ToString());
                printResolucao(Cmbimpressora.SelectedValue.ToString());
            }
        }

        /// <summary>
        /// Maps the paper text to Defultpapel, with both "A4" and "A5" giving A4. Any other text,
        /// including an empty combo, leaves PAPEL unchanged.
        /// </summary>
        private void escolherpapelPadrão()
        {

            switch (Cmbpapel.Text)
            {
                case "A4":
                    DataPrint2.PAPEL = Defultpapel.A4;
                    break;
                case "A5":
                    DataPrint2.PAPEL = Defultpapel.A4;
                    break;
                case "Ticket Normal":
                    DataPrint2.PAPEL = Defultpapel.TICKETNORMAL;
                    break;
                case "Ticket Pequena":
                    DataPrint2.PAPEL = Defultpapel.TICKETPEQUENA;
                    break;
                default:
                    break;
            }

        }
        private void escolherVisualizacaoPadrão()
        {

            // Any text other than exactly "Visualizar" turns preview off.
            if (Cmbmodoopen.Text == "Visualizar")
            {
                DataPrint2.VISUALIZAR = true;
            }
            else
            {
                DataPrint2.VISUALIZAR = false;
            }

        }
        private void escolherCorPadrão()
        {

            // Only the exact text "Preto e Branco" gives black and white. An empty text, as when a
            // monochrome printer disabled the combo, gives COR = true.
            if (cmbcor.Text == "Preto e Branco")
            {
                DataPrint2.COR = false;
            }
            else
            {
                DataPrint2.COR = true;
            }

        }

        private void btncancelar_Click(object sender, RoutedEventArgs e)
        {
            // Sets Tag first so the close is allowed. DataPrint2 is left as it was.
            Tag = true;
            DialogResult = false;
            Close();
        }
    }
}
