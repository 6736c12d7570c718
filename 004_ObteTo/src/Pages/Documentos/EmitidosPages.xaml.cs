/*
 * Lists the documents issued in the current module and company, and lets the user print or cancel
 * one from its row. The constructor seeds both date pickers with today and fills the filter combos
 * while the load gate is closed. It then opens the gate and runs the first query. After that,
 * every filter change rebuilds the SQL from the current filters and rebinds the grid. Print
 * buttons map the row's document type to a report and show a settings dialog before the viewer,
 * while cancel buttons hand closed invoices to the product return page.
 */
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Definicoes.Constante;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Maps a bool to Visible or Collapsed; the hard cast means a null or non-bool value throws
    /// instead of falling back.
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both Hidden and Collapsed convert back to false; only Visible gives true.
            return (Visibility)value == Visibility.Visible;
        }
    }
    /// <summary>
    /// Shows an element only for an invoice or invoice-receipt whose status is not "ANULADO", the
    /// same two types Anular_Click acts on.
    /// </summary>
    public class DocumentVisibilityMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With fewer than two bound values there is nothing to test, so the element stays
            // hidden.
            if (values.Length < 2)
                return Visibility.Collapsed;

            // values[0] is read as the document type and values[1] as the status; if either is not
            // a string, for example DBNull, the result is Collapsed.
            if (values[0] is string documento && values[1] is string status)
            {
                if ((documento == ObteTo.Definicoes.Constante.TipoDocumentos.FACTURA ||
                     documento == ObteTo.Definicoes.Constante.TipoDocumentos.Factura_Recibo) &&
                    status != "ANULADO")
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public partial class EmitidosPages : Page
    {

        DataTable DADOSDOCUMENTOS = new DataTable();
        DataTable DtDocumento = new DataTable();

        public bool checktotal = false;
        DataTable dtTipoDocumento = new DataTable();

        /// <summary>
        /// Load gate: stays false while the constructor sets dates and combo indexes, so the change
        /// events those setters raise return early instead of querying with half-initialised
        /// filters.
        /// </summary>
        bool carrega = false;

        public EmitidosPages()
        {
            InitializeComponent();
            dtInicio.SelectedDateTime = DateTime.Now;
            dtFim.SelectedDateTime = DateTime.Now;

            LoadComBox();

            // Opened only after LoadComBox has selected index 0 in every combo, which the casts in
            // CarregarDocumentos rely on.
            carrega = true;
            CarregarDocumentos();

        }
        /// <summary>
        /// Builds one SELECT from the current filters and binds its DefaultView to the grid; any
        /// failure, including an empty combo selection, is reported in a message box and leaves the
        /// grid as it was.
        /// </summary>
        private void CarregarDocumentos()
        {
            try
            {
                if (carrega == false) return;

                DateTime data;
                DateTime data1;
                data = this.dtInicio.SelectedDateTime.Value;
                data1 = this.dtFim.SelectedDateTime.Value;


                // Column order matters: column 0 is documentos.codigo, which the print and cancel
                // handlers read back through Row[0].
                string sql = "select documentos.codigo, documentos.numdocumento, documentos.Hora, tipodocumento.descricao as Tipo, tipodocumento.financeiro, documentos.nome as Cliente, estado.Descricao as Status, documentos.total, documentos.Retificado, entidades.nome as operador from documentos";
                sql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join usuarios on usuarios.codigo = documentos.codusuario";
                sql += " join entidades as ent on ent.codigo = documentos.codentidade";
                // entidades is joined twice: as ent for the document's entity, and unaliased
                // through usuarios and funcionarios to get the operator's name.
                sql += " join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario join entidades on entidades.codigo = funcionarios.codentidade";
                sql += "  join estado on estado.Codigo = documentos.CodEstado ";
                // The range always covers the module and company in Motor; the helper is called
                // with true for the start date and false for the end date.
                sql += " where documentos.codmodulo=" + Motor.Modulo.ToString() + " and documentos.data between '" + Conversor.GetDataTimeMysqlStartAnd(!this.dtInicio.SelectedDateTime.HasValue ? DateTime.Now : data, true) + "' and '" + Conversor.GetDataTimeMysqlStartAnd(!this.dtFim.SelectedDateTime.HasValue ? DateTime.Now : data1, false) + "' and documentos.CodEmpresa = " + Motor.Empresa.Codigo.ToString() + " ";
                if (cboDocumentos.SelectedIndex > 0)
                {
                    sql += " and tipodocumento.Descricao like '" + cboDocumentos.SelectedValue + "'";
                }

                if (!string.IsNullOrWhiteSpace(((ComboBoxItem)cboEstado.SelectedValue).Content.ToString().Trim()) && ((ComboBoxItem)cboEstado.SelectedValue).Content.ToString() != "TODOS")
                {
                    sql += string.Format(" and estado.Descricao like '{0}' ", ((ComboBoxItem)cboEstado.SelectedValue).Content);
                }
                if (!string.IsNullOrWhiteSpace(((ComboBoxItem)cbotipo.SelectedValue).Content.ToString().Trim()) && ((ComboBoxItem)cbotipo.SelectedValue).Content.ToString() != "TODOS")
                {
                    sql += string.Format(" and financeiro like '{0}' ", ((ComboBoxItem)cbotipo.SelectedValue).Content);
                }

                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text.Trim()))
                {
                    // Backslashes are doubled and single quotes are doubled before the text goes
                    // into LIKE, so "O'Neil" is sent as '%O''Neil%'.
                    string pesquisa = this.txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''");
                    // One search term matches either the client name or the document number,
                    // anywhere in the field.
                    sql += " and (documentos.nome like '%" + pesquisa + "%' ";
                    sql += " or documentos.numdocumento like '%" + pesquisa + "%') ";
                }
                // Newest documents first, by descending code.
                sql += " order by documentos.codigo desc";

                DataTable objectocarregados = Motor.Conexao.Select(sql);

                GradeDocumentos.ItemsSource = objectocarregados.DefaultView;

            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao carregar " + ex.ToString());
            }


        }
        /// <summary>
        /// Fills the type combo with only the types that already have documents in this module,
        /// grouped so each appears once and sorted by description; errors are swallowed, which
        /// leaves the combos empty.
        /// </summary>
        private void LoadComBox()
        {
            try
            {
                cboDocumentos.Tag = 0;
                cboEstado.Tag = 0;
                cbotipo.Tag = 0;
                string sql = "select tipodocumento.codigo, tipodocumento.descricao from tipodocumento join documentos on documentos.codtipodocumento = tipodocumento.codigo";

                sql += " where documentos.codmodulo=" + Motor.Modulo.ToString() + " group by tipodocumento.codigo, tipodocumento.descricao order by tipodocumento.descricao";
                DataTable dt = Motor.Conexao.Select(sql);
                dtTipoDocumento = dt;
                // The "all" entry takes index 0, so table row i lands at combo index i + 1.
                cboDocumentos.Items.Add("Todos Documentos");
                for (int i = 0; i < dtTipoDocumento.Rows.Count; i++)
                {
                    cboDocumentos.Items.Add(dtTipoDocumento.Rows[i]["Descricao"].ToString());
                }
                cboDocumentos.SelectedIndex = 0;
                // Selecting index 0 here also sets the defaults that CarregarDocumentos casts; the
                // change events fire but are ignored because carrega is still false.
                cboEstado.SelectedIndex = 0;
                cbotipo.SelectedIndex = 0;
            }
            catch (Exception)
            {

            }


        }

        private void dtInicio_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            CarregarDocumentos();
        }

        private void dtFim_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            CarregarDocumentos();
        }

        /// <summary>
        /// Runs a full query on every keystroke.
        /// </summary>
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            CarregarDocumentos();
        }

        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarDocumentos();
        }

        private void cboDocumentos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CarregarDocumentos();
        }

        private void cboEstado_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CarregarDocumentos();
        }

        private void cbotipo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CarregarDocumentos();
        }

        /// <summary>
        /// Resolves the row's document and opens the report that matches its type description; a
        /// type with no match prints nothing, and any exception is swallowed.
        /// </summary>
        private void Imprimir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                // The button's Tag is the grid row's DataRowView, and Row[0] is documentos.codigo
                // from the SELECT.
                var codigo = ((DataRowView)btn.Tag).Row[0];
                DocumentoRentatix doc = new DocumentoRentatix(codigo).Get(2);
                // The ifs are independent rather than else-if, but each compares against a
                // different constant.
                if (doc.TipoDocumento.Descricao == TipoDocumentos.Factura_Recibo)
                {
                    showRelatorio(DocumentoIdPrint.FacturaRecibo, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.NOTA_DE_DEBITO)
                {
                    showRelatorio(DocumentoIdPrint.NotaDebito, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.FACTURA)
                {
                    showRelatorio(DocumentoIdPrint.Factura, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.PROFORMA)
                {
                    showRelatorio(DocumentoIdPrint.Proforma, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.ORCAMENTO)
                {
                    showRelatorio(DocumentoIdPrint.Orcamento, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.RECIBO)
                {
                    showRelatorio(DocumentoIdPrint.Recibo, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.NOTA_DE_CREDITO)
                {
                    showRelatorio(DocumentoIdPrint.Notacredito, doc.Codigo, doc.TipoDocumento.Descricao);
                }

                if (doc.TipoDocumento.Descricao == TipoDocumentos.GUIA_DE_REMESSA)
                {
                    showRelatorio(DocumentoIdPrint.GuiaRemessa, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.GUIA_DE_TRANSPORTE)
                {
                    showRelatorio(DocumentoIdPrint.GuiaTransporte, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.NOTA_DE_PAGAMENTO)
                {
                    showRelatorio(DocumentoIdPrint.NotaPagamento, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.BAIXA)
                {
                    showRelatorio(DocumentoIdPrint.baixaproduto, doc.Codigo, doc.TipoDocumento.Descricao);
                }

                if (doc.TipoDocumento.Descricao == TipoDocumentos.Transferencia)
                {
                    showRelatorio(DocumentoIdPrint.transferenciaproduto, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                // CREDITO and DEBITO share the EntradaSaidavalor report and differ only in the
                // name passed to the dialogs.
                if (doc.TipoDocumento.Descricao == TipoDocumentos.CREDITO)
                {
                    showRelatorio(DocumentoIdPrint.EntradaSaidavalor, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.DEBITO)
                {
                    showRelatorio(DocumentoIdPrint.EntradaSaidavalor, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.TRANSFERENCIADEVALOR)
                {
                    showRelatorio(DocumentoIdPrint.transferenciavalor, doc.Codigo, doc.TipoDocumento.Descricao);
                }

                if (doc.TipoDocumento.Descricao == TipoDocumentos.INVENTARIO)
                {
                    showRelatorio(DocumentoIdPrint.Inventario, doc.Codigo, doc.TipoDocumento.Descricao);
                }

                if (doc.TipoDocumento.Descricao == TipoDocumentos.DEPOSITO_CONTA_CORRENTE)
                {
                    showRelatorio(DocumentoIdPrint.DepositoContacorrente, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.COMPRA)
                {
                    showRelatorio(DocumentoIdPrint.entradaemstock, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.PAGAMENTO_FORNECEDOR)
                {
                    showRelatorio(DocumentoIdPrint.PagamentoFornecedor, doc.Codigo, doc.TipoDocumento.Descricao);
                }
                if (doc.TipoDocumento.Descricao == TipoDocumentos.ORDEMSERVICO)
                {
                    showRelatorio(DocumentoIdPrint.OrdemServico, doc.Codigo, doc.TipoDocumento.Descricao);
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows print settings first; only an explicit false result cancels, so the viewer opens
        /// on true or null.
        /// </summary>
        private void showRelatorio(DocumentoIdPrint Documento, int IdDocumento, string name)
        {
            if (new frmPrintsetting(Documento, name).ShowDialog() == false) return;

            // The viewer reads its print data from the static frmPrintsetting.DataPrint2 field, so
            // it depends on the settings dialog having just run.
            new frmRelatorioView(Documento, IdDocumento.ToString(), frmPrintsetting.DataPrint2).ShowDialog();
        }

        /// <summary>
        /// Cancellation works only for closed documents, and for now only for invoices and
        /// invoice-receipts, by routing them to the product return page; any other type does
        /// nothing, and exceptions are swallowed.
        /// </summary>
        private void Anular_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                Button btn = (Button)sender;
                var codigo = ((DataRowView)btn.Tag).Row[0];
                DocumentoRentatix doc = new DocumentoRentatix(codigo).Get(2);

                // Any state other than FECHADO, not only an open one, is rejected with the "still
                // open" message.
                if (doc.Estado.Codigo != EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO))
                {
                    MessageBox.Show("Este documento ainda se encontra aberto");
                    return;
                }

                if (doc.TipoDocumento.Descricao == TipoDocumentos.FACTURA || doc.TipoDocumento.Descricao == TipoDocumentos.Factura_Recibo)
                {
                    // NavigationService is null when the page is not hosted in a navigation frame,
                    // and then the click silently does nothing.
                    if (NavigationService != null)
                    {
                        var page = new DevolucaoProdutoPage(doc.Codigo);
                        NavigationService.Navigate(page);
                    }
                    return;
                }

            }
            catch (Exception)
            {

            }
        }
    }
}
