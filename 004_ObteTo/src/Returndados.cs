/*
 * Each public method builds one kind of report on a ReportViewer from a single document id, an
 * entity code with a date range, or a label type, and no call depends on an earlier call having
 * run. Most methods name the output through GerarNome, which reads Ordem and Via from the LoadData
 * created in the same call, so it runs only after the loads. NumRows and the three height fields
 * are only written here, never read: methods that skip them leave the values of whatever ran
 * before on the same instance. A paper value with no case in a method's switch leaves
 * ReportEmbeddedResource as the previous call set it, except in OrdemServico. Only Factura,
 * OrdemServico and Recibo call RefreshReport themselves, and only FacturaRecibo, NotaDebito and
 * Entradaemstock catch exceptions; the others let load failures reach the caller.
 */
using ObteTo.Business;using Microsoft.Reporting.WinForms;using System;using System.Collections.Generic;using System.Data;using System.Data.OleDb;using System.Diagnostics;using System.IO;using System.Security;using System.Security.Permissions;using System.Windows.Forms;using System.Windows.Media.Media3D;namespace ObteTo.Report.Print
{
    /// <summary>
    /// Fills a ReportViewer with one kind of document per public method. Each method adds named
    /// sources from a fresh LoadData, sets DisplayName and picks an embedded .rdlc by paper size.
    /// Every method clears the viewer's sources first. All fields are shared
    /// across calls on the same instance.
    /// </summary>
    class Returndados
    {

        /// <summary>
        /// Set to a new BindingSource before each dataset, because the previous instance is still
        /// referenced by a ReportDataSource already in the viewer, and changing its DataSource
        /// would change what that dataset shows.
        /// </summary>
        BindingSource LoadBindingSource;
        /// <summary>
        /// A new instance for each dataset for the same reason: DataSources keeps the added object
        /// by reference, so changing Name or Value on the old one would alter an entry already
        /// added.
        /// </summary>
        ReportDataSource reportDataSource;
        /// <summary>
        /// Row count of the main line list of the last report built. Methods that do not set it,
        /// such as NotaCredito or GuiaRemessa, leave the count from the previous call.
        /// </summary>
        public int NumRows = 0;
        /// <summary>
        /// Every method that sets the heights uses 48.832 per row and 200.58 for the header. The
        /// footer is 250.66 for documents with lines and 150.66 for the three shift tickets.
        /// </summary>
        public float HeightRows = 0F;
        public float HeightHeader = 0F;
        public float HeightFooter = 0F;
        /// <summary>
        /// Replaced by a new LoadData at the start of every public method, so GerarNome reads the
        /// Ordem and Via of the document loaded in the current call and not one from an earlier
        /// call.
        /// </summary>
        LoadData Iniciador;
        /// <summary>
        /// Created once per instance and added to by ConsultaMesa and Outros. Because it is a
        /// field, permissions added in one call are still in the set for every later call on the
        /// same object.
        /// </summary>
        PermissionSet permissions = new PermissionSet(PermissionState.Unrestricted);

        /// <summary>
        /// Builds five datasets for one invoice-receipt id. The whole body is inside the try, so a
        /// failing loader ends the method with a message box and leaves the viewer holding only the
        /// sources added before the failure.
        /// </summary>
        public void FacturaRecibo(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
          
            try
            {

                Iniciador = new LoadData();
                // Removes the previous report's datasets so the viewer holds only the ones added
                // below.
                Rptv.LocalReport.DataSources.Clear();
                //  Metodo carabalhoso para poder colocar os dados no report 
                //Fontes dos dados que vai povoar o relatorio

                // Documento
                reportDataSource = new ReportDataSource();
                LoadBindingSource = new BindingSource();
                // The name must match a dataset declared in the chosen .rdlc. The local report
                // engine binds by this name, so a typo here leaves that dataset without data when
                // the report is rendered.
                reportDataSource.Name = "Documento";
                LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
                reportDataSource.Value = LoadBindingSource;
                Rptv.LocalReport.DataSources.Add(reportDataSource);

                //Pagamento
                reportDataSource = new ReportDataSource();
                LoadBindingSource = new BindingSource();
                reportDataSource.Name = "Pagamento";
                LoadBindingSource.DataSource = Iniciador.LoadPagamento(IdDocumento);
                reportDataSource.Value = LoadBindingSource;
                Rptv.LocalReport.DataSources.Add(reportDataSource);

                reportDataSource = new ReportDataSource();
                LoadBindingSource = new BindingSource();
                reportDataSource.Name = "Produto";
                // Kept in a local so its Count can go into NumRows before the list is bound.
                List<ObteTo.Report.CacheDatas.Produto.Cacheproduto> Produtos = Iniciador.LoadProduto(IdDocumento);
                // Example: an invoice with 3 lines sets NumRows to 3. With no lines it is 0, and
                // the heights below are still set.
                NumRows = Produtos.Count;
                HeightRows = 48.832F;
                HeightHeader = 200.58F;
                HeightFooter = 250.66F;
                LoadBindingSource.DataSource = Produtos;
                reportDataSource.Value = LoadBindingSource;
                Rptv.LocalReport.DataSources.Add(reportDataSource);

                reportDataSource = new ReportDataSource();
                LoadBindingSource = new BindingSource();
                reportDataSource.Name = "Resumoiva";
                // Tax summary for the same id. Its dataset name matches the one used by Factura,
                // NotaCredito, ConsultaMesa, OrdemServico and Outros.
                LoadBindingSource.DataSource = Iniciador.LoadResumoiva(IdDocumento);
                reportDataSource.Value = LoadBindingSource;
                Rptv.LocalReport.DataSources.Add(reportDataSource);

                reportDataSource = new ReportDataSource();
                LoadBindingSource = new BindingSource();
                reportDataSource.Name = "Totalizador";
                LoadBindingSource.DataSource = Iniciador.LoadTotalizador(IdDocumento);
                reportDataSource.Value = LoadBindingSource;
                Rptv.LocalReport.DataSources.Add(reportDataSource);

                // Must follow the loads, because GerarNome takes Ordem and Via from Iniciador; see
                // GerarNome for a worked name.
                Rptv.LocalReport.DisplayName = GerarNome(papel);
                // A Defultpapel value with no case here, such as ESCOLHA, skips every assignment
                // and keeps the layout that was on the viewer before this call.
                switch (papel)
                {
                    case Defultpapel.A4:
                        Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickFacturaRecibo.rdlc";
                      // A4 only: when Motor.Modulo equals the code looked up for the ENERGIA
                      // module, the contract layout overwrites the one set on the line above.
                      // Swapping these two lines would make the plain layout always win.
                      if(Motor.Modulo==Motor.BuscarCodigoPelaDescricao(Definicoes.Constante.Tabela.Modulos,Definicoes.Constante.Modulos.ENERGIA))  Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickFacturaReciboContrato.rdlc";
                        break;
                    case Defultpapel.TICKETNORMAL:
                        // The ticket layout is shared with NotaDebito, which points both ticket
                        // sizes at these same two files.
                        Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickFacturaReciboTicket.rdlc";
                        break;
                    case Defultpapel.TICKETPEQUENA:
                        Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickFacturaReciboTicketpequena.rdlc";
                        break;
                }

            }
            catch (Exception ex)
            {
                // The exception stops here and only its message is shown; the caller returns
                // normally with DisplayName and the layout possibly still from the previous
                // report.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }


        }
        /// <summary>
        /// Loads the same five datasets, heights and try/catch as FacturaRecibo. Only the A4 layout
        /// differs; both ticket sizes reuse the FacturaRecibo ticket files.
        /// </summary>
        public void NotaDebito(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
            try
            {

                Iniciador = new LoadData();
                Rptv.LocalReport.DataSources.Clear();
                //  Metodo carabalhoso para poder colocar os dados no report 
                //Fontes dos dados que vai povoar o relatorio

                // Documento
                reportDataSource = new ReportDataSource();
                LoadBindingSource = new BindingSource();
                reportDataSource.Name = "Documento";
                // Every dataset below is loaded by the same id through the single Iniciador
                // created above.
                LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
                reportDataSource.Value = LoadBindingSource;
                Rptv.LocalReport.DataSources.Add(reportDataSource);

                //Pagamento
                reportDataSource = new ReportDataSource();
                LoadBindingSource = new BindingSource();
                reportDataSource.Name = "Pagamento";
                LoadBindingSource.DataSource = Iniciador.LoadPagamento(IdDocumento);
                reportDataSource.Value = LoadBindingSource;
                Rptv.LocalReport.DataSources.Add(reportDataSource);

                reportDataSource = new ReportDataSource();
                LoadBindingSource = new BindingSource();
                reportDataSource.Name = "Produto";
                List<ObteTo.Report.CacheDatas.Produto.Cacheproduto> Produtos = Iniciador.LoadProduto(IdDocumento);
                // Same row count and band heights as the invoice methods, taken from the product
                // list size.
                NumRows = Produtos.Count;
                HeightRows = 48.832F;
                HeightHeader = 200.58F;
                HeightFooter = 250.66F;
                LoadBindingSource.DataSource = Produtos;
                reportDataSource.Value = LoadBindingSource;
                Rptv.LocalReport.DataSources.Add(reportDataSource);

                reportDataSource = new ReportDataSource();
                LoadBindingSource = new BindingSource();
                reportDataSource.Name = "Resumoiva";
                LoadBindingSource.DataSource = Iniciador.LoadResumoiva(IdDocumento);
                reportDataSource.Value = LoadBindingSource;
                Rptv.LocalReport.DataSources.Add(reportDataSource);

                reportDataSource = new ReportDataSource();
                LoadBindingSource = new BindingSource();
                reportDataSource.Name = "Totalizador";
                LoadBindingSource.DataSource = Iniciador.LoadTotalizador(IdDocumento);
                reportDataSource.Value = LoadBindingSource;
                Rptv.LocalReport.DataSources.Add(reportDataSource);

                Rptv.LocalReport.DisplayName = GerarNome(papel);
                switch (papel)
                {
                    case Defultpapel.A4:
                        // The debit-note layout is used only on A4.
                        Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickNotaDebito.rdlc";
                        break;
                    case Defultpapel.TICKETNORMAL:
                        Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickFacturaReciboTicket.rdlc";
                        break;
                    case Defultpapel.TICKETPEQUENA:
                        Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickFacturaReciboTicketpequena.rdlc";
                        break;
                }

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }


        }
        /// <summary>
        /// Has no try, so an exception from LoadData or GerarNome reaches the caller. NumRows and
        /// the heights are not touched.
        /// </summary>
        public void Baixadeproduto(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {

            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            // Produtobaixa is the dataset name the stock-removal layout reads.
            // Transferenciaproduto fills the same name from LoadProdutobaixa2.
            reportDataSource.Name = "Produtobaixa";
            LoadBindingSource.DataSource = Iniciador.LoadProdutobaixa(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            // All three paper sizes map to the same layout file, so papel affects only the tag
            // that GerarNome puts in DisplayName.
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickBaixaProduto.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickBaixaProduto.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickBaixaProduto.rdlc";
                    break;
            }
        }
        /// <summary>
        /// Works from an entity code and a date range rather than a document id, and builds
        /// DisplayName itself instead of calling GerarNome.
        /// </summary>
        public void AvisoVencimento(ref ReportViewer Rptv, string CodEntidade, DateTime inicio, DateTime fim, Defultpapel papel)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            // The entity code goes to LoadDocumento cast to object, where the document methods
            // pass a string id.
            LoadBindingSource.DataSource = Iniciador.LoadDocumento((object)CodEntidade);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Avisovencimento";
            // Takes the dates first and the entity code last. LoadContacorrente takes the same
            // values in the opposite order, so keep each call's own order when editing.
            LoadBindingSource.DataSource = Iniciador.LoadAvisovendimento(inicio, fim, CodEntidade);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            // The name ends with today's date as day_month_year and the entity code. For example,
            // the 5th of March gives 05_03_ followed by the year, then _ and the code. The A4 tag
            // is fixed even when a ticket size is passed.
            Rptv.LocalReport.DisplayName = "AV-A4-Impressão-" + DateTime.Now.ToString("dd_MM_yyyy") + "_" + CodEntidade;
            // Every case points at the same file, so an unlisted paper value is the only way to
            // keep a previous layout here.
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickAvisovencimento.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickAvisovencimento.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickAvisovencimento.rdlc";
                    break;
            }
        }
        /// <summary>
        /// Account statement for one entity over a date range. It has the same two-dataset shape as
        /// AvisoVencimento, and the name is built locally.
        /// </summary>
        public void Contacorrente(ref ReportViewer Rptv, string CodEntidade, DateTime inicio, DateTime fim, Defultpapel papel)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            // Header data comes from the entity code cast to object, as in AvisoVencimento.
            LoadBindingSource.DataSource = Iniciador.LoadDocumento((object)CodEntidade);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Contacorrente";
            // The entity code comes first, then the start and end dates.
            LoadBindingSource.DataSource = Iniciador.LoadContacorrente(CodEntidade, inicio, fim);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            // The text before the date is fixed, so statements printed on the same day for the
            // same entity get identical names.
            Rptv.LocalReport.DisplayName = "EXTRACTO DE CONTA-A4-Impressão-" + DateTime.Now.ToString("dd_MM_yyyy") + "_" + CodEntidade;

            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickContaCorrente.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickContaCorrente.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickContaCorrente.rdlc";
                    break;
            }
        }
        /// <summary>
        /// A deposit prints the document header plus its payment lines under the Pagamentorecibo
        /// name, which Recibo and PagamentoFornecedor also fill.
        /// </summary>
        public void DepositoContacorrente(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Pagamentorecibo";
            // Uses the same loader as Recibo for the payment part.
            LoadBindingSource.DataSource = Iniciador.LoadPagamentoRecibo(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    // One layout serves all paper sizes.
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickDepositocontacorrente.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickDepositocontacorrente.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickDepositocontacorrente.rdlc";
                    break;
            }
        }
        /// <summary>
        /// Label printing takes a label type instead of a paper size. Estoque, Produto and
        /// IdArmazem are passed unchanged to the loader, and no Documento dataset is added.
        /// </summary>
        public void EtiquetaProdutos(ref ReportViewer Rptv, EtiquetaType EtiquetaT, bool Estoque, bool Produto,string IdArmazem)
        {
            // Both stay 0 when EtiquetaT matches no case below, and then 0 and 0 reach
            // LoadprodutoEtiqueta.
            int Largura = 0; int altura = 0;

            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();

            switch (EtiquetaT)
            {
                case EtiquetaType.Etiqueta32mmx25mm:

                    // Example: the 32mm x 25mm label asks the loader for width 110 and height 30.
                    Largura = 110;
                    altura = 30;
                    break;
                case EtiquetaType.Etiqueta38mmx13mm:
                    // This 125 x 25 pair is shared by three of the five label types, even though
                    // their label sizes differ.
                    Largura = 125;
                    altura = 25;
                    break;
                case EtiquetaType.Etiqueta54mmx17mm:
                    Largura = 125;
                    altura = 25;
                    break;
                case EtiquetaType.FolhaA4Etiq62mmx29mm:
                    Largura = 125;
                    altura = 25;
                    break;
                case EtiquetaType.FolhaA4Etiq381mmx212mm:
                    // The only type with width 180; it keeps height 30 like the first case.
                    Largura = 180;
                    altura = 30;
                    break;
            }


            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Produtoetiqueta";
            // The width and height chosen above are the only values from the label type that the
            // loader sees; the layout choice comes later.
            LoadBindingSource.DataSource = Iniciador.LoadprodutoEtiqueta(Largura, altura, Estoque, Produto,IdArmazem);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);


            // Uses the EtiquetaType overload of GerarNome, which does not read Iniciador, so no
            // document load is needed before it.
            Rptv.LocalReport.DisplayName = GerarNome(EtiquetaT);
            switch (EtiquetaT)
            {
                case EtiquetaType.Etiqueta32mmx25mm:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.Etiquetas.OneClickEtiq32mmx25mm.rdlc";
                    break;
                case EtiquetaType.Etiqueta38mmx13mm:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.Etiquetas.OneClickEtiq38mmx13mm.rdlc";
                    break;
                case EtiquetaType.Etiqueta54mmx17mm:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.Etiquetas.OneClickEtiq54mmx17mm.rdlc";
                    break;
                case EtiquetaType.FolhaA4Etiq62mmx29mm:
                    // This case and the 38,1 x 21,2 case below each map to a dedicated sheet
                    // layout inside the Etiquetas folder of the embedded resources.
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.Etiquetas.OneClickEtiqA4.rdlc";
                    break;
                case EtiquetaType.FolhaA4Etiq381mmx212mm:
                    // The file name writes the decimal sizes with hyphens, as 38-1 and 21-2.
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.Etiquetas.OneClickEtiqA438-1mmx21-2mm.rdlc";
                    break;
            }
        }
        /// <summary>
        /// A value transfer prints the document header and the Transferencia dataset in one layout
        /// for every paper size.
        /// </summary>
        public void Transferenciavalor(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Transferencia";
            // Transfer details loaded by the same id as the header.
            LoadBindingSource.DataSource = Iniciador.LoadTransferencia(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickTransferenciaValor.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickTransferenciaValor.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickTransferenciaValor.rdlc";
                    break;
            }
        }
        /// <summary>
        /// Has no paper parameter and no switch: it always uses the shift-confirmation ticket
        /// layout, and the name is built locally.
        /// </summary>
        public void ConfirmarTurno(ref ReportViewer Rptv, string IdDocumento)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            // The header dataset is loaded for Motor.UtilizadorCodEntidade, not for IdDocumento,
            // so it does not change with the shift id passed in.
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(Motor.UtilizadorCodEntidade);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Confirmarturno";
            // The shift data is loaded by IdDocumento into the Confirmarturno dataset.
            LoadBindingSource.DataSource = Iniciador.LoadConfirmacaotruno(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            // Example: id 12 gives CONF-Ticket-Impressão-, then today's day_month_year, then _N12.
            Rptv.LocalReport.DisplayName = "CONF-Ticket-Impressão-" + DateTime.Now.ToString("dd_MM_yyyy") + "_N" + IdDocumento;
            Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickConfirmacaoTurnoTicket.rdlc";
            // Fixed at one row with a 150.66 footer, instead of a count taken from a list. These
            // are set after the layout, which works because nothing in this class reads them.
            NumRows = 1;
            HeightRows = 48.832F;
            HeightHeader = 200.58F;
            HeightFooter = 150.66F;



        }
        /// <summary>
        /// Loads exactly the same two datasets as ConfirmarTurno and uses the same name pattern.
        /// Only the layout file differs, so both give the same DisplayName for the same id on the
        /// same day.
        /// </summary>
        public void ResumoTurno(ref ReportViewer Rptv, string IdDocumento)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(Motor.UtilizadorCodEntidade);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Confirmarturno";
            LoadBindingSource.DataSource = Iniciador.LoadConfirmacaotruno(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = "CONF-Ticket-Impressão-" + DateTime.Now.ToString("dd_MM_yyyy") + "_N" + IdDocumento;
            // The summary layout reads the same Confirmarturno dataset as the confirmation ticket.
            Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickResumoTurnoTicket.rdlc";
            NumRows = 1;
            HeightRows = 48.832F;
            HeightHeader = 200.58F;
            HeightFooter = 150.66F;



        }
        /// <summary>
        /// Cash movement for a shift. It adds product, payment and summary datasets to the two
        /// shift datasets, each from a shift-specific loader keyed by IdDocumento.
        /// </summary>
        public void MovimentoTurno(ref ReportViewer Rptv, string IdDocumento)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(Motor.UtilizadorCodEntidade);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Confirmarturno";
            // The same shift loader as ConfirmarTurno, under the same dataset name.
            LoadBindingSource.DataSource = Iniciador.LoadConfirmacaotruno(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Produto";
            // Fills the Produto name that the invoice layouts also use, but from the shift loader,
            // so the rows are the shift's products.
            LoadBindingSource.DataSource = Iniciador.LoadProdutotruno(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Pagamento";
            // Likewise, Pagamento is filled from the shift's payments rather than a single
            // document's.
            LoadBindingSource.DataSource = Iniciador.LoadPagamentotruno(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Resumo";
            // The Resumo dataset name is used only by this method.
            LoadBindingSource.DataSource = Iniciador.LoadDocumentoturno(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            // Shares the CONF prefix with the two shift tickets, so the name alone does not tell
            // this report from them.
            Rptv.LocalReport.DisplayName = "CONF-Ticket-Impressão-" + DateTime.Now.ToString("dd_MM_yyyy") + "_N" + IdDocumento;

            // A fixed layout with no paper choice. NumRows stays at one even though product rows
            // are loaded.
            Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.RelMovimentoCaixa.rdlc";
            NumRows = 1;
            HeightRows = 48.832F;
            HeightHeader = 200.58F;
            HeightFooter = 150.66F;



        }
        /// <summary>
        /// A product transfer has the same shape as Baixadeproduto but loads lines through
        /// LoadProdutobaixa2 under the Produtobaixa name.
        /// </summary>
        public void Transferenciaproduto(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {

            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Produtobaixa";
            // The dataset name stays Produtobaixa so the transfer layout can bind it, even though
            // the loader differs from Baixadeproduto.
            LoadBindingSource.DataSource = Iniciador.LoadProdutobaixa2(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickTransferenciaProduto.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickTransferenciaProduto.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickTransferenciaProduto.rdlc";
                    break;
            }
        }
        /// <summary>
        /// Wrapped in try like FacturaRecibo. It is the only method with a case for ESCOLHA, so
        /// each of the four paper values shown maps to the stock-entry layout.
        /// </summary>
        public void Entradaemstock(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
            try
            {
                Iniciador = new LoadData();
                Rptv.LocalReport.DataSources.Clear();
                //  Metodo carabalhoso para poder colocar os dados no report 
                //Fontes dos dados que vai povoar o relatorio

                // Documento
                reportDataSource = new ReportDataSource();
                LoadBindingSource = new BindingSource();
                reportDataSource.Name = "Documento";
                LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
                reportDataSource.Value = LoadBindingSource;
                Rptv.LocalReport.DataSources.Add(reportDataSource);

                reportDataSource = new ReportDataSource();
                LoadBindingSource = new BindingSource();
                reportDataSource.Name = "ProdutoEntrada";
                // Lines come from LoadProdutoEntrada, which Compraaofornecedor also uses.
                LoadBindingSource.DataSource = Iniciador.LoadProdutoEntrada(IdDocumento);
                reportDataSource.Value = LoadBindingSource;
                Rptv.LocalReport.DataSources.Add(reportDataSource);

                Rptv.LocalReport.DisplayName = GerarNome(papel);
                switch (papel)
                {
                    case Defultpapel.A4:
                        Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickEntradaStock.rdlc";
                        break;
                    case Defultpapel.TICKETNORMAL:
                        Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickEntradaStock.rdlc";
                        break;
                    case Defultpapel.TICKETPEQUENA:
                        Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickEntradaStock.rdlc";
                        break;
                    // Without this case ESCOLHA would keep the previous layout, as it does in the
                    // other methods.
                    case Defultpapel.ESCOLHA:
                        Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickEntradaStock.rdlc";
                        break;
                }
            }
            catch (Exception ex)
            {
                // As in FacturaRecibo, only the message is shown and the method returns normally.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }


        }
        /// <summary>
        /// A supplier purchase adds the supplier payment dataset to the same header and entry lines
        /// that Entradaemstock prints. There is no try, so failures propagate.
        /// </summary>
        public void Compraaofornecedor(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {

            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "ProdutoEntrada";
            LoadBindingSource.DataSource = Iniciador.LoadProdutoEntrada(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Pagamentofornecedor";
            // Supplier payments for the same id, under the name SaidaAndEntrada also fills.
            LoadBindingSource.DataSource = Iniciador.LoadPagamentoFornecedor(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickComprafornecedor.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickComprafornecedor.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickComprafornecedor.rdlc";
                    break;
            }
        }
        /// <summary>
        /// Prints the header and supplier payments only; no product dataset is added.
        /// </summary>
        public void SaidaAndEntrada(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Pagamentofornecedor";
            // The same loader and name as in Compraaofornecedor.
            LoadBindingSource.DataSource = Iniciador.LoadPagamentoFornecedor(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickSaidaAndEntrada.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickSaidaAndEntrada.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickSaidaAndEntrada.rdlc";
                    break;
            }
        }
        /// <summary>
        /// Inventory prints the header and the counted product lines in one layout for every paper
        /// size.
        /// </summary>
        public void Inventario(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {


            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Produtoinventario";
            // Inventory lines come from their own loader under the Produtoinventario name.
            LoadBindingSource.DataSource = Iniciador.LoadProdutoinventario(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickInventario.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickInventario.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickInventario.rdlc";
                    break;
            }
        }
        /// <summary>
        /// An invoice without the Pagamento dataset that FacturaRecibo adds. It sets the same row
        /// count and heights, and it refreshes the viewer itself.
        /// </summary>
        public void Factura(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Produto";
            // The product list is kept in a local so its Count feeds NumRows, as in FacturaRecibo.
            List<ObteTo.Report.CacheDatas.Produto.Cacheproduto> Produtos = Iniciador.LoadProduto(IdDocumento);
            NumRows = Produtos.Count;
            HeightRows = 48.832F;
            HeightHeader = 200.58F;
            HeightFooter = 250.66F;
            LoadBindingSource.DataSource = Produtos;
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Resumoiva";
            LoadBindingSource.DataSource = Iniciador.LoadResumoiva(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Totalizador";
            LoadBindingSource.DataSource = Iniciador.LoadTotalizador(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickFactura.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    // Both ticket sizes share one invoice ticket layout here, unlike
                    // FacturaRecibo, which has a separate small-ticket file.
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickFacturaTicket.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickFacturaTicket.rdlc";
                    break;
            }

            // Called last so rendering uses the datasets and layout set above; most other methods
            // leave this call to the caller.
            Rptv.RefreshReport();
        }
        /// <summary>
        /// A table consultation. The header comes from the consultation id itself, while lines, tax
        /// summary and totals come from the document id stored for that consultation.
        /// </summary>
        public void ConsultaMesa(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
            // long.Parse throws FormatException for a non-numeric id, and Rows[0] throws when
            // rest_consultamesas has no matching row. Parsing also normalises the text, so "0042"
            // is queried as 42.
            string IdDocumentoConsulta = Motor.Conexao.Select("SELECT IdDocumento FROM rest_consultamesas where IdConsulta=" + long.Parse(IdDocumento).ToString()).Rows[0][0].ToString();
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            // Applied before any dataset is added, using the shared set as it stands after any
            // earlier additions on this instance.
            Rptv.LocalReport.SetBasePermissionsForSandboxAppDomain(permissions);
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            // The header uses the raw consultation id passed in, not the looked-up
            // IdDocumentoConsulta.
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Produto";
            // From here on every loader receives the document id read from rest_consultamesas.
            LoadBindingSource.DataSource = Iniciador.LoadProduto(IdDocumentoConsulta);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Resumoiva";
            LoadBindingSource.DataSource = Iniciador.LoadResumoiva(IdDocumentoConsulta);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Totalizador";
            LoadBindingSource.DataSource = Iniciador.LoadTotalizador(IdDocumentoConsulta);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                
            // The consultation has only the ticket layout, which A4 takes too.
            case Defultpapel.A4:
            case Defultpapel.TICKETNORMAL:
                Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickConsutaMesaTicket.rdlc";
                break;
                // The small ticket uses the same consultation layout as the other two sizes.
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickConsutaMesaTicket.rdlc";
                    break;
            }
            // Adds file and execution permissions to the instance's shared set. Because the set is
            // a field, these additions are already present the next time ConsultaMesa or Outros
            // applies it.
            permissions.AddPermission(new FileIOPermission(PermissionState.Unrestricted));
            permissions.AddPermission(new SecurityPermission(SecurityPermissionFlag.Execution));
            // Applied a second time so the sandbox receives the set with the two additions above.
            Rptv.LocalReport.SetBasePermissionsForSandboxAppDomain(permissions);  
       


        }
        /// <summary>
        /// A credit note loads the invoice datasets plus Nota from LoadNotacredito. It does not set
        /// NumRows or the heights, so they keep the previous call's values.
        /// </summary>
        public void NotaCredito(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Produto";
            // Products are bound straight from the loader here, with no row count taken.
            LoadBindingSource.DataSource = Iniciador.LoadProduto(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Resumoiva";
            LoadBindingSource.DataSource = Iniciador.LoadResumoiva(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Totalizador";
            LoadBindingSource.DataSource = Iniciador.LoadTotalizador(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Nota";
            // The Nota dataset is filled by the same loader that OrdemServico uses under this
            // name.
            LoadBindingSource.DataSource = Iniciador.LoadNotacredito(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickNotaCredito.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickNotaCredito.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickNotaCredito.rdlc";
                    break;
            }

        }
        /// <summary>
        /// A service order loads services, products, tax summary, totals and Nota. NumRows counts
        /// the services rather than the products.
        /// </summary>
        public void OrdemServico(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {


            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Servico";
            // Example: 2 services and 5 products give NumRows 2, because only this list's Count is
            // recorded.
            List<ObteTo.Report.CacheDatas.Produto.Cacheservico> servicos = Iniciador.LoadServicos(IdDocumento);
            NumRows = servicos.Count;
            HeightRows = 48.832F;
            HeightHeader = 200.58F;
            HeightFooter = 250.66F;
            LoadBindingSource.DataSource = servicos;
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Produto";
            // Products are bound alongside the services without affecting NumRows.
            LoadBindingSource.DataSource = Iniciador.LoadProduto(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Resumoiva";
            LoadBindingSource.DataSource = Iniciador.LoadResumoiva(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Totalizador";
            LoadBindingSource.DataSource = Iniciador.LoadTotalizador(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Nota";
            // Reads LoadNotacredito under the name Nota, as NotaCredito does.
            LoadBindingSource.DataSource = Iniciador.LoadNotacredito(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            // Set before the switch, so a paper value without a case still gets the A4 service
            // layout instead of the previous call's layout.
            Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickOrdemServico.rdlc";
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickOrdemServico.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    // Both ticket sizes share the service ticket layout.
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickOrdemServicoTicket.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickOrdemServicoTicket.rdlc";
                    break;
            }

            // Refreshes itself, like Factura and Recibo.
            Rptv.RefreshReport();
        }
        /// <summary>
        /// A payment note prints the header and the Notapagamento dataset in one layout for every
        /// paper size.
        /// </summary>
        public void Notapagamento(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Notapagamento";
            // Loaded by the same id as the header.
            LoadBindingSource.DataSource = Iniciador.LoadNotapagamento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickNotaPagamento.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickNotaPagamento.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickNotaPagamento.rdlc";
                    break;
            }
        }
        /// <summary>
        /// A receipt binds the Recibo entries, records their count for the caller, adds the payment
        /// lines and refreshes the viewer.
        /// </summary>
        public void Recibo(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {

            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Recibo";
            LoadBindingSource.DataSource = Iniciador.LoadRecibo(IdDocumento);
            // NumRows is the number of entries LoadRecibo returns; for example, 4 entries set it
            // to 4.
            NumRows = Iniciador.LoadRecibo(IdDocumento).Count;
            HeightRows = 48.832F;
            HeightHeader = 200.58F;
            HeightFooter = 250.66F;
            LoadBindingSource.DataSource = Iniciador.LoadRecibo(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Pagamentorecibo";
            // Payment lines come from the loader DepositoContacorrente also uses.
            LoadBindingSource.DataSource = Iniciador.LoadPagamentoRecibo(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickRecibo.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    // Both ticket sizes share one receipt ticket layout.
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickReciboTicket.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickReciboTicket.rdlc";
                    break;
            }
            // Refresh is the last step, after the layout is chosen.
            Rptv.RefreshReport();
        }
        /// <summary>
        /// A supplier receipt fills the Recibo name from LoadReciboFornecedor and Pagamentorecibo
        /// from the same loader Recibo uses. Unlike Recibo, it sets no row count and does not
        /// refresh.
        /// </summary>
        public void PagamentoFornecedor(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {


            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Recibo";
            // The supplier loader fills the same dataset name that Recibo fills from LoadRecibo.
            LoadBindingSource.DataSource = Iniciador.LoadReciboFornecedor(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Pagamentorecibo";
            LoadBindingSource.DataSource = Iniciador.LoadPagamentoRecibo(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickReciboFornecedor.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickReciboFornecedor.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickReciboFornecedor.rdlc";
                    break;
            }
        }
        /// <summary>
        /// A delivery note prints the header, product lines and the Guiaremessa dataset.
        /// </summary>
        public void GuiaRemessa(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {

            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Produto";
            LoadBindingSource.DataSource = Iniciador.LoadProduto(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Guiaremessa";
            // Delivery details for the same id.
            LoadBindingSource.DataSource = Iniciador.LoadGuiaremessa(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickGuiaRemessa.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickGuiaRemessa.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickGuiaRemessa.rdlc";
                    break;
            }
        }
        /// <summary>
        /// Loads the same three datasets and loaders as GuiaRemessa; only the layout file differs.
        /// </summary>
        public void GuiaTransporte(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Produto";
            LoadBindingSource.DataSource = Iniciador.LoadProduto(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Guiaremessa";
            // Transport guides reuse LoadGuiaremessa under the Guiaremessa name.
            LoadBindingSource.DataSource = Iniciador.LoadGuiaremessa(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickGuiaTransporte.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickGuiaTransporte.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickGuiaTransporte.rdlc";
                    break;
            }
        }
        /// <summary>
        /// Loads the four invoice-style datasets into the OneClickAll layout for every paper size.
        /// Like ConsultaMesa, it applies the shared permission set before and after adding to it.
        /// </summary>
        public void Outros(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();
            // Applied before the datasets, using the set as it stands at this point.
            Rptv.LocalReport.SetBasePermissionsForSandboxAppDomain(permissions);
            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            #region MyRegion

            // Documento
            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Documento";
            LoadBindingSource.DataSource = Iniciador.LoadDocumento(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Produto";
            // Lines, tax summary and totals all use the id passed in, unlike ConsultaMesa.
            LoadBindingSource.DataSource = Iniciador.LoadProduto(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Resumoiva";
            LoadBindingSource.DataSource = Iniciador.LoadResumoiva(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Totalizador";
            LoadBindingSource.DataSource = Iniciador.LoadTotalizador(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            Rptv.LocalReport.DisplayName = GerarNome(papel);
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickAll.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickAll.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickAll.rdlc";
                    break;
            }
            #endregion
            // Adds the same two permissions as ConsultaMesa to the shared set; they remain for
            // later calls on this instance.
            permissions.AddPermission(new FileIOPermission(PermissionState.Unrestricted));
            permissions.AddPermission(new SecurityPermission(SecurityPermissionFlag.Execution));
            // Re-applied so the sandbox receives the set with the additions.
            Rptv.LocalReport.SetBasePermissionsForSandboxAppDomain(permissions);  
    
        }
        /// <summary>
        /// An order prints a single Pedido dataset. It adds no Documento and does not call
        /// GerarNome, so it does not depend on Iniciador.Ordem.
        /// </summary>
        public void Pedidos(ref ReportViewer Rptv, string IdDocumento, Defultpapel papel)
        {
            Iniciador = new LoadData();
            Rptv.LocalReport.DataSources.Clear();

            //  Metodo carabalhoso para poder colocar os dados no report 
            //Fontes dos dados que vai povoar o relatorio

            reportDataSource = new ReportDataSource();
            LoadBindingSource = new BindingSource();
            reportDataSource.Name = "Pedido";
            LoadBindingSource.DataSource = Iniciador.LoadPedido(IdDocumento);
            reportDataSource.Value = LoadBindingSource;
            Rptv.LocalReport.DataSources.Add(reportDataSource);

            // Example: id 17 gives pd-Impressão-17; the paper size is not part of the name.
            Rptv.LocalReport.DisplayName = "pd-Impressão-" + IdDocumento;

            // All three sizes use the restaurant order layout.
            switch (papel)
            {
                case Defultpapel.A4:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickPedidoRestaurante.rdlc";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickPedidoRestaurante.rdlc";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Rptv.LocalReport.ReportEmbeddedResource = "ObteTo.Report.Reports.OneClickPedidoRestaurante.rdlc";
                    break;
            }
        }

        /// <summary>
        /// Builds DisplayName for the document methods from the paper tag and the current
        /// Iniciador's Ordem and Via.
        /// </summary>
        string GerarNome(Defultpapel papel)
        {
            // The A4 tag is the default, so a paper value with no case, such as ESCOLHA, is named
            // as A4.
            string Caminho = "A4";
            switch (papel)
            {
                case Defultpapel.A4:
                    Caminho = "A4";
                    break;
                case Defultpapel.TICKETNORMAL:
                    Caminho = "TICKN";
                    break;
                case Defultpapel.TICKETPEQUENA:
                    Caminho = "TICKP";
                    break;
            }
            // Uses the text before the first space in Ordem as the prefix, then the whole Ordem
            // with "/" replaced by "-". Example: Ordem "FR A/15", TICKETNORMAL and Via 2 give
            // FR-TICKN-Impressão-FR A-15_V2. An Ordem with no space makes IndexOf return -1, and
            // Substring then throws ArgumentOutOfRangeException.
            return string.Format("{0}-{1}-Impressão-{2}_V{3}", Iniciador.Ordem.Substring(0, Iniciador.Ordem.IndexOf(" ")), Caminho, Iniciador.Ordem.Replace("/", "-"), Iniciador.Via);

        }
        /// <summary>
        /// The label overload reads nothing from Iniciador. It only maps the label type to readable
        /// text and appends today's date.
        /// </summary>
        string GerarNome(EtiquetaType papel)
        {
            // Stays A4 for a label type with no case below.
            string Caminho = "A4";
            switch (papel)
            {
                case EtiquetaType.Etiqueta32mmx25mm:
                    Caminho = "Etiqueta 32mm x 25mm";
                    break;
                case EtiquetaType.Etiqueta38mmx13mm:
                    Caminho = "Etiqueta 38mm x 13mm";
                    break;
                case EtiquetaType.Etiqueta54mmx17mm:
                    Caminho = "Etiqueta 54mm x 17mm";
                    break;
                case EtiquetaType.FolhaA4Etiq62mmx29mm:
                    Caminho = "Folha A4 - Etiq. 62mm x 29mm";
                    break;
                case EtiquetaType.FolhaA4Etiq381mmx212mm:
                    // The text keeps the comma decimals and the parenthesised note exactly as they
                    // appear in the file name shown to the user.
                    Caminho = "Folha A4 - Etiq. 38,1mm x 21,2mm (Cód. barras)";
                    break;
            }
            // Example: the 32mm x 25mm type gives Etiqueta 32mm x 25mm-Impressão- followed by
            // today's day_month_year.
            return Caminho + "-Impressão-" + DateTime.Now.ToString("dd_MM_yyyy");

        }

    }
}
