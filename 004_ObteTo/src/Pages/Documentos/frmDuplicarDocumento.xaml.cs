/*
 * Dialog for choosing one finished document to duplicate. It lists closed documents of the current
 * module and company, excluding debit notes, that fall between two chosen dates, newest first, and
 * reloads the grid whenever the dates or search text change. Confirming writes the chosen row's
 * code to Carrega.Codigo and returns true, while closing returns false.
 */
using static ObteTo.Business.Motor;
using ObteTo.Definicoes;
using System;
using System.Data;
using System.Windows;
using Control = System.Windows.Controls;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Interaction logic for frmDuplicarDocumento.xaml
    /// </summary>
    public partial class frmDuplicarDocumento : Window
    {
        private DataTable dtTipoDocumento = new DataTable();
        /// <summary>
        /// Stays false while the constructor sets the date pickers, so their change events return
        /// early instead of querying; the constructor then loads the grid once.
        /// </summary>
        bool carrega = false;

        public frmDuplicarDocumento()
        {
            InitializeComponent();
            dtInicio.SelectedDateTime = DateTime.Now;
            dtFim.SelectedDateTime = DateTime.Now;
            carrega = true;
            CarregarDocumentos();
        }

        private void CarregarDocumentos()
        {
            try
            {
                if (!carrega)
                    return;

                // An unset picker counts as now, so a cleared date range still covers today.
                DateTime todata = dtInicio.SelectedDateTime ?? DateTime.Now;
                DateTime todata1 = dtFim.SelectedDateTime ?? DateTime.Now;

                string tmpSQL = "select documentos.Codigo, documentos.numdocumento, documentos.Hora, tipodocumento.descricao as Tipo, tipodocumento.financeiro, documentos.nome as Cliente, estado.Descricao as Status, documentos.Total, documentos.Retificado, entidades.nome as operador from documentos";
                tmpSQL += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join usuarios on usuarios.codigo = documentos.codusuario";
                tmpSQL += " join entidades as ent on ent.codigo = documentos.codentidade";
                tmpSQL += " join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario join entidades on entidades.codigo = funcionarios.codentidade";
                tmpSQL += "  join estado on estado.Codigo = documentos.CodEstado ";
                // The start bound is converted with true and the end bound with false. Both are
                // embedded as quoted date literals for a BETWEEN on documentos.data.
                tmpSQL += $" where tipodocumento.Pos = 1 and tipodocumento.Codigo <> {EvsaLin.TipoDocumentoRentatix.GetByDescricao(Constante.TipoDocumentos.NOTA_DE_DEBITO).Codigo} and documentos.codmodulo=" + Modulo + " and documentos.data between '" + Utilidades.Conversor.GetDataTimeMysqlStartAnd(!dtInicio.SelectedDateTime.HasValue ? DateTime.Now : todata, true) + "' and '" + Utilidades.Conversor.GetDataTimeMysqlStartAnd(!dtFim.SelectedDateTime.HasValue ? DateTime.Now : todata1, false) + "' and documentos.CodEmpresa = " + Empresa.Codigo + " ";
                // Only documents in the closed state are listed.
                tmpSQL += $" and estado.Codigo = {EvsaLin.EstadoRentatix.GetIdEstado(EvsaLin.EstadoRentatix.Status.FECHADO)} ";

                // Blank or whitespace-only text adds no filter, so every document in range is
                // shown.
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text.Trim()))
                {
                    // Backslashes and single quotes are doubled so the typed text stays inside the
                    // quoted LIKE literal. For example, O'Neil becomes O''Neil.
                    string pesquisa = txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''");
                    // Matches the text anywhere in either the document's name or its number.
                    tmpSQL += " and (documentos.nome like '%" + pesquisa + "%' ";
                    tmpSQL += " or documentos.numdocumento like '%" + pesquisa + "%') ";
                }

                tmpSQL += " order by documentos.codigo desc";

                DataTable dtDadosDocumentos = Conexao.Select(tmpSQL);
                GradeProdutos.ItemsSource = dtDadosDocumentos.DefaultView;
            }
            catch (Exception ex)
            {
                // On failure the grid keeps whatever it showed before.
                System.Windows.MessageBox.Show("Erro ao carregar " + ex.ToString());
            }
        }

        private void txtPesquisa_TextChanged(object sender, Control.TextChangedEventArgs e)
        {
            CarregarDocumentos();
        }

        private void dtInicio_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            CarregarDocumentos();
        }

        private void dtFim_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            CarregarDocumentos();
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            if (GradeProdutos.SelectedItems == null || GradeProdutos.SelectedItems.Count == 0)
                return;

            // Only the first selected row is used, even if several are selected.
            DataRowView objEntidade = GradeProdutos.SelectedItems[0] as DataRowView;
            // The chosen document code is handed back through Carrega.Codigo, which the caller
            // reads after the dialog returns true.
            Carrega.Codigo = objEntidade["Codigo"].ToString();
            Tag = true;

            DialogResult = true;
            Close();
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling leaves Carrega.Codigo unchanged.
            DialogResult = false;
            Close();
        }
    }
}
