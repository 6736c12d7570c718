/*
 * Lets the user pick an unbilled proforma, quote or service-order document within a date range and
 * a target invoice type, and hands the choice back through `Motor.Carrega`. The constructor sets a
 * 30-day range and fills the type combo. `Window_Loaded` then enables and runs the first query,
 * and later changes to either date re-run it. `LoadDados` rebuilds the grid columns on each
 * result. Double-click and the save button both write the chosen document code and type into
 * `Motor.Carrega`, set `Tag` and `DialogResult` to true, and close the window.
 */
using EvsaLin;
using ObteTo.Business;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Lógica interna para frmConvertDocumentos.xaml
    /// </summary>
    public partial class frmConvertDocumentos : Window
    {
        /// <summary>
        /// Holds the most recent query result; it is replaced, not merged, each time
        /// `BuscaDocumentos` succeeds.
        /// </summary>
        DataTable dtDocumentos = new DataTable();

        public frmConvertDocumentos()
        {
            InitializeComponent();
            // Both ends come from `Motor.getDataActual`, so the window opens covering the 30 days
            // up to the current date.
            dtInicio.SelectedDateTime = Motor.getDataActual().AddDays(-30);
            dtFim.SelectedDateTime = Motor.getDataActual();
            BuscarDados();
        }

        private void BuscarDados()
        {
            try
            {
                // Clearing first means repeated calls leave exactly the two conversion targets,
                // with the first (`FACTURA`) preselected.
                cmbTipo.Items.Clear();
                cmbTipo.Items.Add(ObteTo.Definicoes.Constante.TipoDocumentos.FACTURA);
                cmbTipo.Items.Add(ObteTo.Definicoes.Constante.TipoDocumentos.Factura_Recibo);
                cmbTipo.SelectedIndex = 0;
            }
            catch { }
        }

        /// <summary>
        /// Any change to the start date re-queries; while `carrega` is still false the call returns
        /// at once.
        /// </summary>
        private void dtInicio_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            BuscaDocumentos();
        }

        private void dtFim_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            BuscaDocumentos();
        }
        /// <summary>
        /// Stays false until `Window_Loaded`, so date changes made while the window is being built,
        /// including the constructor's own assignments, run no query.
        /// </summary>
        bool carrega = false;
        private void BuscaDocumentos()
        {
            if (!carrega)
                return;
            // Joins each document to its type, entity, user (via `usuarios` and `funcionarios`
            // back to `entidades`, aliased `users`) and state, giving the grid readable names
            // instead of codes.
            string sql = "select documentos.codigo, documentos.numdocumento, documentos.Hora, tipodocumento.descricao as documento, tipodocumento.financeiro, entidades.nome, estado.descricao as estado, documentos.total, users.nome as utilizador from documentos";

            sql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join entidades on entidades.codigo = documentos.codentidade join usuarios on usuarios.codigo = documentos.codusuario join estado on estado.Codigo = documentos.CodEstado  " +
                " join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario join entidades as users on users.Codigo = funcionarios.CodEntidade" +
                "";
            // Keeps only unbilled documents of the current company whose type is proforma, quote
            // or service order (codes looked up by description), whose due date is after today,
            // and whose date lies within the pickers' range. If a picker is cleared, the
            // `(DateTime)` cast throws, the empty catch leaves the grid unchanged, and no query
            // runs.
            sql += " where Facturado = 0 and documentos.codempresa=" + Motor.Empresa.Codigo.ToString() + " AND (documentos.CodTipodocumento=" + TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.PROFORMA).Codigo.ToString() + " or documentos.codtipodocumento=" + TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.ORCAMENTO).Codigo.ToString() + " or documentos.codtipodocumento=" + TipoDocumentoRentatix.GetByDescricao(ObteTo.Definicoes.Constante.TipoDocumentos.ORDEMSERVICO).Codigo.ToString() + ") and documentos.datavencimento>'" + Motor.GetDataMysql(Motor.getDataActual()) + "' and documentos.data between '" + Motor.GetDataMysql((DateTime)dtInicio.SelectedDateTime) + "' and '" + Motor.GetDataMysql((DateTime)dtFim.SelectedDateTime) + "'";
            sql += " order by documentos.codigo desc";
            try
            {
                object resx = Motor.Conexao.Select(sql);
                // On success the grid is rebound; on any exception the grid keeps its previous
                // rows.
                dtDocumentos = (DataTable)resx;
                LoadDados(dtDocumentos);
            }
            catch (Exception ex)
            {

            }
        }

        private void LoadDados(DataTable Dados)
        {
            try
            {
                // Detaching before the rebuild and re-attaching at the end keeps repeated loads
                // from stacking double-click subscriptions; `-=` does nothing when no handler is
                // attached.
                GradeDocumentos.MouseDoubleClick -= GradeDocumentos_MouseDoubleClick;
                GradeDocumentos.Columns.Clear();
                // General properties
                GradeDocumentos.ItemsSource = Dados.DefaultView;

                //Left-aligned cells style
                Style leftStyle = new Style(typeof(TextBlock));
                leftStyle.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, System.Windows.HorizontalAlignment.Left));

                //Right-aligned cells style
                Style rightStyle = new Style(typeof(TextBlock));
                rightStyle.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, System.Windows.HorizontalAlignment.Right));

                // Columns are created in code because `Columns.Clear` above removes any previous
                // set; the Documento column takes the remaining width (star sizing).
                DataGridTextColumn dataGrid8 = new DataGridTextColumn();
                dataGrid8.Binding = new System.Windows.Data.Binding("numdocumento");
                dataGrid8.Header = "Numero";
                dataGrid8.ElementStyle = leftStyle;
                GradeDocumentos.Columns.Add((DataGridColumn)dataGrid8);

                DataGridTextColumn dataGrid9 = new DataGridTextColumn();
                dataGrid9.Binding = new System.Windows.Data.Binding("hora");
                dataGrid9.Header = "Data";
                dataGrid9.ElementStyle = leftStyle;
                GradeDocumentos.Columns.Add((DataGridColumn)dataGrid9);

                DataGridTextColumn dataGrid10 = new DataGridTextColumn();
                dataGrid10.Binding = new System.Windows.Data.Binding("documento");
                dataGrid10.Header = "Documento";
                dataGrid10.ElementStyle = leftStyle;
                dataGrid10.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                GradeDocumentos.Columns.Add((DataGridColumn)dataGrid10);

                DataGridTextColumn dataGrid11 = new DataGridTextColumn();
                dataGrid11.Binding = new System.Windows.Data.Binding("nome");
                dataGrid11.Header = "Entidade";
                dataGrid11.ElementStyle = rightStyle;
                GradeDocumentos.Columns.Add((DataGridColumn)dataGrid11);

                DataGridTextColumn dataGrid12 = new DataGridTextColumn();
                dataGrid12.Binding = new System.Windows.Data.Binding("total");
                dataGrid12.Header = "Total";
                dataGrid12.ElementStyle = rightStyle;
                GradeDocumentos.Columns.Add((DataGridColumn)dataGrid12);


                GradeDocumentos.MouseDoubleClick += GradeDocumentos_MouseDoubleClick;

            }
            catch (Exception exc)
            {
                MessageBox.Show(string.Format("bug:\n{0}", exc));
            }
        }

        /// <summary>
        /// Returns the chosen document the same way as `btnGuardar_Click`: the row's `Codigo` and
        /// the combo's type go into the shared `Motor.Carrega` for the caller to read after the
        /// dialog closes.
        /// </summary>
        private void GradeDocumentos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (GradeDocumentos.SelectedItems != null)
                {
                    // With no row selected, indexing `[0]` throws, the empty catch absorbs it, and
                    // the window stays open.
                    DataRowView row = GradeDocumentos.SelectedItems[0] as DataRowView;
                    Motor.Carrega.Codigo = row["Codigo"].ToString();
                    // The target type is resolved by the combo's displayed text, which must match
                    // a `TipoDocumentoRentatix` description exactly.
                    Motor.Carrega.TipoDocumento = TipoDocumentoRentatix.GetByDescricao(cmbTipo.Text);
                    this.Tag = true;
                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch { }
        }



        /// <summary>
        /// Enabling `carrega` here and querying once makes the first load happen only after the
        /// window exists.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                carrega = true;
                BuscaDocumentos();
            }
            catch (Exception ex)
            {

            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            // `DialogResult` false tells the caller nothing was chosen; `Motor.Carrega` is left
            // untouched.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Same result path as the grid double-click.
        /// </summary>
        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeDocumentos.SelectedItems != null)
                {
                    DataRowView row = GradeDocumentos.SelectedItems[0] as DataRowView;
                    Motor.Carrega.Codigo = row["Codigo"].ToString();
                    Motor.Carrega.TipoDocumento = TipoDocumentoRentatix.GetByDescricao(cmbTipo.Text);
                    this.Tag = true;
                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch { }
        }
    }
}
