/*
 * Lists service orders in a grid filtered by a date range, a search text and a state, and lets the
 * user open a new order or the detail of a selected one. Every filter change calls
 * BuscaDocumentos, which builds a query, loads the result into dtDocumentos and rebuilds the grid
 * columns through LoadDados. The carrega flag stays false during construction, so date changes and
 * combo filling made by the constructor run no query. Window_Loaded sets the flag and runs the
 * first search. The new-order and detail buttons open modal dialogs and search again once those
 * dialogs close.
 */
using ObteTo.Pages.Dialogo;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ObteTo.Business;
using ObteTo.Utilidades;
using System.Windows.Data;
using ObteTo.Definicoes;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Interaction logic for frmOrdemServicoList.xaml
    /// </summary>
    public partial class frmOrdemServicoList : Window
    {
        /// <summary>
        /// Blocks BuscaDocumentos until Window_Loaded, because the constructor's date and combo
        /// assignments raise the change events that call it.
        /// </summary>
        private bool carrega = false;
        /// <summary>
        /// Holds the most recent query result; the grid shows its DefaultView.
        /// </summary>
        DataTable dtDocumentos = new DataTable();
        public frmOrdemServicoList()
        {
            InitializeComponent();
            // The default range covers the last 30 days up to today.
            dtInicio.SelectedDateTime = Motor.getDataActual().AddDays(-30);
            dtFim.SelectedDateTime = Motor.getDataActual();
            BuscarDados();
        }

        private void BuscarDados()
        {
            try
            {
                cmbEstado.Items.Clear();
                cmbEstado.Items.Add("TODOS");
                cmbEstado.Items.Add(Constante.Estado.PENDENTE);
                cmbEstado.Items.Add(Constante.Estado.Anulado);
                cmbEstado.Items.Add(Constante.Estado.Fechado);
                cmbEstado.SelectedIndex = 0;
            }
            catch { }
        }

        private void dtInicio_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            BuscaDocumentos();
        }

        private void dtFim_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            BuscaDocumentos();
        }

        private void BuscaDocumentos()
        {
            // Runs nothing before loading finishes or while either date is empty.
            if (!carrega || dtInicio.SelectedDateTime == null || dtFim.SelectedDateTime == null) return;
            // Doubles backslashes and single quotes so the search text stays inside the quoted
            // like patterns.
            string pesquisa = txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''");
            // A row matches when the name or the Contribuinte contains the text, and when either
            // the entry date or the planned date falls within the inclusive range.
            string Select = $" SELECT ordens_servicos.Codigo, entidades.Nome, ordens_servicos.Dataentrada, ordens_servicos.DataPrevista, estado.Descricao as Estado, documentos.NumDocumento as ordem FROM ordens_servicos\r\n                            join estado on estado.Codigo = ordens_servicos.CodEstado\r\n                            join documentos on documentos.Codigo = ordens_servicos.CodDocumento\r\n                            join entidades on entidades.Codigo = ordens_servicos.CodEntidade\r\n                            where (entidades.Nome like '%{pesquisa}%' or entidades.Contribuinte like '%{pesquisa}%') and (ordens_servicos.Dataentrada between '{Motor.GetDataMysql(dtInicio.SelectedDateTime.Value)}' and '{Motor.GetDataMysql(dtFim.SelectedDateTime.Value)}' or ordens_servicos.DataPrevista between '{Motor.GetDataMysql(dtInicio.SelectedDateTime.Value)}' and '{Motor.GetDataMysql(dtFim.SelectedDateTime.Value)}' ) ";
         
            if (cmbEstado.SelectedItem != "TODOS")
            {
                // The pattern has no wildcard, so it matches the state description as a whole.
                Select += string.Format(" and estado.Descricao like '{0}' ", cmbEstado.SelectedItem);
            }

            Select += " order by ordens_servicos.Dataentrada asc ";

            try
            {
                // On a query error the exception is swallowed and the grid keeps its previous
                // rows.
                object retorno = Motor.Conexao.Select(Select);
                dtDocumentos = (DataTable)retorno;
             
                LoadDados(dtDocumentos);
            }
            catch (Exception)
            {
            }
        }

        private void LoadDados(DataTable Dados)
        {
            try
            { 
                // The handler is detached here and attached again at the end, so repeated loads
                // keep a single subscription.
                GradeOrdens.MouseDoubleClick -= GradeOrdens_MouseDoubleClick;

                // Columns are rebuilt on every load in the order Codigo, Ordem, Nome, Data
                // Entrada, Data Prevista and Estado.
                GradeOrdens.Columns.Clear();
                GradeOrdens.ItemsSource = Dados.DefaultView;
                Style style = new Style(typeof(TextBlock));
                style.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Left));
                Style estiloDireita = new Style(typeof(TextBlock));
                estiloDireita.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right));



                DataGridTextColumn txtOpCODIGO = new DataGridTextColumn();
           
                txtOpCODIGO.Binding = new Binding("Codigo");
                txtOpCODIGO.Header = "Codigo";
                txtOpCODIGO.ElementStyle = style;
                // Codigo is hidden but stays in each DataRowView, where btnDetalhe reads it.
                txtOpCODIGO.Visibility = Visibility.Collapsed;
                GradeOrdens.Columns.Add(txtOpCODIGO);

                DataGridTextColumn txtOpORDEM = new DataGridTextColumn();

                txtOpORDEM.Binding = new Binding("ordem");
                txtOpORDEM.Header = "Ordem";
                txtOpORDEM.ElementStyle = style;
                txtOpORDEM.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
                GradeOrdens.Columns.Add(txtOpORDEM);

                DataGridTextColumn txtOpNOME = new DataGridTextColumn();
         
                txtOpNOME.Binding = new Binding("Nome");
                txtOpNOME.Header = "Nome";
                txtOpNOME.ElementStyle = style;
                // Star width gives the name column the space left after the other columns.
                txtOpNOME.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                GradeOrdens.Columns.Add(txtOpNOME);

                DataGridTextColumn txtOpENTRADA = new DataGridTextColumn();
           
                txtOpENTRADA.Binding = new Binding("Dataentrada");
                txtOpENTRADA.Header = "Data Entrada";
                txtOpENTRADA.ElementStyle = style;
                GradeOrdens.Columns.Add(txtOpENTRADA);

                DataGridTextColumn txtOpPREVISTA = new DataGridTextColumn();
     
                txtOpPREVISTA.Binding = new Binding("DataPrevista");
                txtOpPREVISTA.Header = "Data Prevista";
                txtOpPREVISTA.ElementStyle = style;
                GradeOrdens.Columns.Add(txtOpPREVISTA);

                DataGridTextColumn txtOpESTADO = new DataGridTextColumn();
          
                txtOpESTADO.Binding = new Binding("Estado");
                txtOpESTADO.Header = "Estado";
                txtOpESTADO.ElementStyle = style;
                GradeOrdens.Columns.Add(txtOpESTADO);
                GradeOrdens.MouseDoubleClick += GradeOrdens_MouseDoubleClick;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("bug:\n{0}", ex));
            }
        }

        private void GradeOrdens_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (GradeOrdens.SelectedItems != null)
                {
                }
            }
            catch { }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Turning the flag on before searching lets this first query, and every later
                // filter change, go through.
                carrega = true;
                BuscaDocumentos();
            }
            catch (Exception)
            {
            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                frmNovaOrdem frmNovaOrdem = new frmNovaOrdem();
                frmNovaOrdem.Owner = this;
                frmNovaOrdem.ShowDialog();
                // The list is searched again however the new-order dialog was closed.
                BuscaDocumentos();
            }
            catch { }
        }

        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke runs a new query with the current text.
            BuscaDocumentos();
        }

        private void cmbEstado_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BuscaDocumentos();
        }

        private void btnDetalhe_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no selection the index throws and the empty catch ignores the click.
                DataRowView selecionada = GradeOrdens.SelectedItems[0] as DataRowView;
                if (selecionada != null)
                {
                    // Passes the order's Codigo and its document number to the detail window, then
                    // searches again after the window closes.
                    frmDetalheOrdem frm = new frmDetalheOrdem(Conversor.GetNumero(selecionada["Codigo"]), Conversor.GetString(selecionada["ordem"]));
                    frm.ShowDialog();
                    BuscaDocumentos();
                }
            }
            catch { }
        }
    }
}
