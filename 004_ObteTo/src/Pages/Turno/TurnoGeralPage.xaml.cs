/*
 * Shows a list of vendor shifts for a date range and module, narrowed by an entity-name search and
 * a state combo box. LoadDadosTurnoIni runs three queries: open shifts by opening date, closed but
 * unconfirmed shifts by closing date, and confirmed shifts by confirmation date. It merges the
 * rows into DADOSTRUNO. Querypesquisa filters that table by state, and LoadDadosTurno fills the
 * count labels and rebuilds the grid. Changing the search text or either date reloads from the
 * database; changing a combo box only refilters. The two buttons open a modal report for a
 * selected shift that is not open.
 */
using ObteTo.Business;
using ObteTo.Report;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ObteTo.Pages.Turno
{
    /// <summary>
    /// Interaction logic for TurnoGeralPage.xaml
    /// </summary>
    public partial class TurnoGeralPage : Page
    {
        #region Variavaeis e Propriedades
        /// <summary>
        /// Holds the merged result of the last database load. Querypesquisa sets RowFilter on its
        /// DefaultView, and that filter stays on the view until index 0 clears it.
        /// </summary>
        private DataTable DADOSTRUNO = new DataTable();
        #endregion

        #region Construtor e Metodos
        public TurnoGeralPage()
        {
            InitializeComponent();
            // Both pickers are given a value before the first load because LoadDadosTurnoIni reads
            // SelectedDateTime.Value on each of them.
            dtInicio.SelectedDateTime = DateTime.Now;
            dtFim.SelectedDateTime = DateTime.Now;
            LoadDadosTurnoIni();
        }
        private void LoadDadosTurnoIni()
        {
            try
            {
                DataTable Dados = new DataTable();
                DataTable dt = new DataTable();
                DataTable dt1 = new DataTable();
                // Doubles backslashes and single quotes so the search text stays inside the quoted
                // LIKE literal. For example, O'Neil becomes O''Neil.
                var pesquisa = txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''");
                // First set: shifts still ABERTO whose Abertura falls between the two strings
                // Conversor builds from the pickers (true for dtInicio, false for dtFim). The left
                // joins leave confirmacao and Supervisor null when there is no confirmation.
                var sql = $@"SELECT turnovendedor.Codigo,estado,entidades.Nome,Abertura as DataAbertura,ValorFinalBank, Numerario as ValorFinalCash,
                                Fecho as DataFecho,ValorInicial,informado as ValorInformado,estado, confirmarturno.Data as confirmacao,sup.Nome as Supervisor FROM turnovendedor
                                join usuarios on usuarios.Codigo = turnovendedor.CodUsuario
                                join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
                                inner join entidades on entidades.Codigo= funcionarios.CodEntidade
                                left join confirmarturno on confirmarturno.CodTurno= turnovendedor.Codigo
                                left join funcionarios as fun on fun.Codigo = confirmarturno.CodSupervisor
                                left join  entidades as sup on sup.Codigo=fun.CodEntidade
                                where turnovendedor.Abertura
                                between '{Conversor.GetDataTimeMysqlStartAnd(dtInicio.SelectedDateTime.Value,true)}' 
                                and '{Conversor.GetDataTimeMysqlStartAnd(dtFim.SelectedDateTime.Value,false)}'
                                and turnovendedor.CodModulo = {Motor.Modulo} 
                                and entidades.Nome like '%{pesquisa}%'
                                and turnovendedor.Estado='ABERTO'
                                order by turnovendedor.Codigo desc
                    ";


                // dtGeral takes its schema from this query and accumulates the other two sets. All
                // three queries select the same column list, so their rows line up.
                var dtGeral = Motor.Conexao.Select(sql) as DataTable;

                // Second set: FECHADO shifts closed in the range that have no confirmarturno row.
                // The left join combined with "CodTurno is null" keeps only unconfirmed shifts.
                sql = $@"SELECT turnovendedor.Codigo,estado,entidades.Nome,Abertura as DataAbertura,ValorFinalBank, Numerario as ValorFinalCash,
                            Fecho as DataFecho,ValorInicial,informado as ValorInformado,estado, confirmarturno.Data as confirmacao,sup.Nome as Supervisor FROM turnovendedor
                            join usuarios on usuarios.Codigo = turnovendedor.CodUsuario
                            join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
                            inner join entidades on entidades.Codigo= funcionarios.CodEntidade
                            left join confirmarturno on confirmarturno.CodTurno= turnovendedor.Codigo
                            left join funcionarios as fun on fun.Codigo = confirmarturno.CodSupervisor
                            left join  entidades as sup on sup.Codigo=fun.CodEntidade
                            where turnovendedor.Fecho
                            between '{Conversor.GetDataTimeMysqlStartAnd(dtInicio.SelectedDateTime.Value, true)}' 
                            and '{Conversor.GetDataTimeMysqlStartAnd(dtFim.SelectedDateTime.Value, false)}'
                            and CodModulo={Motor.Modulo} 
                            and turnovendedor.Estado='FECHADO'
                            and entidades.Nome like '%{pesquisa}%'
                            and  confirmarturno.CodTurno is null   
                            order by turnovendedor.Fecho desc
                    ";

                dt1 = Motor.Conexao.Select(sql) as DataTable;


                // Appends the closed, unconfirmed rows onto the open ones already in dtGeral.
                dt1.AsEnumerable().CopyToDataTable(dtGeral, LoadOption.OverwriteChanges);

                // Third set: closed shifts that do have a confirmation, selected by
                // confirmarturno.Data rather than by Fecho. The inner joins also require a
                // supervisor entity. Together with the second query's "is null" test, this keeps a
                // shift from appearing in both sets.
                sql = $@"SELECT turnovendedor.Codigo,estado,entidades.Nome,Abertura as DataAbertura, ValorFinalBank, Numerario as ValorFinalCash,
                        Fecho as DataFecho,ValorInicial,informado as ValorInformado,estado, confirmarturno.Data as confirmacao,sup.Nome as Supervisor FROM turnovendedor
                        join usuarios on usuarios.Codigo = turnovendedor.CodUsuario
                        join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
                        inner join entidades on entidades.Codigo= funcionarios.CodEntidade
                        join confirmarturno on confirmarturno.CodTurno= turnovendedor.Codigo
                        join funcionarios as fun on fun.Codigo = confirmarturno.CodSupervisor
                        join  entidades as sup on sup.Codigo=fun.CodEntidade
                            where confirmarturno.Data
                            between '{Conversor.GetDataTimeMysqlStartAnd(dtInicio.SelectedDateTime.Value, true)}' 
                            and '{Conversor.GetDataTimeMysqlStartAnd(dtFim.SelectedDateTime.Value, false)}'
                            and CodModulo={Motor.Modulo} 
                            and entidades.Nome like '%{pesquisa}%'
                            and turnovendedor.estado='FECHADO'
                            order by confirmarturno.Data desc
                    ";

                dt1 = Motor.Conexao.Select(sql) as DataTable;
                dt1.AsEnumerable().CopyToDataTable(dtGeral, LoadOption.OverwriteChanges);


                // If a state other than the first entry is chosen, the fresh data goes through
                // Querypesquisa so that filter applies again. Otherwise all rows are shown.
                DADOSTRUNO = dtGeral.Copy();
                if (cboEstado.SelectedIndex > 0)
                    Querypesquisa();
                else
                    LoadDadosTurno(DADOSTRUNO);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Counts are taken from a copy so the RowFilter changes below never touch the view bound
        /// to the grid. The counts reflect only the table passed in. For example, with the ABERTO
        /// filter active, lblFechados and lblConfirmados show 0.
        /// </summary>
        private void LoadDadosTurno(DataTable Dados)
        {
            DataTable dt = new DataTable();
            dt = Dados.Copy();
            dt.DefaultView.RowFilter = "Estado='ABERTO'";
            lblAbertos.Text = dt.DefaultView.Count.ToString();
            dt.DefaultView.RowFilter = "Estado='FECHADO'";
            lblFechados.Text = dt.DefaultView.Count.ToString();
            // Only rows from the third query can have a non-null confirmacao, so this counts
            // confirmed shifts.
            dt.DefaultView.RowFilter = "confirmacao is not null";
            lblConfirmados.Text = dt.DefaultView.Count.ToString();

            //Gride
            GradeTurnoGeral.Columns.Clear();
            // Columns are cleared and rebuilt on every call, so the grid shows only the Nome and
            // Estado columns added below.
            GradeTurnoGeral.ItemsSource = Dados.DefaultView;


            DataGridTextColumn c1 = new DataGridTextColumn();
            c1.Binding = new Binding("Nome");
            c1.Header = "Nome";
            c1.Width = DataGridLength.SizeToCells;
            GradeTurnoGeral.Columns.Add(c1);
            DataGridTextColumn c2 = new DataGridTextColumn();
            c2.Binding = new Binding("estado");
            c2.Header = "Estado";
            c2.Width = DataGridLength.SizeToCells;
            GradeTurnoGeral.Columns.Add(c2);
        }

        /// <summary>
        /// Index 0 shows DADOSTRUNO unfiltered. Indexes 1 and 2 set a state filter and pass a
        /// materialized copy of the filtered view. Any other index leaves the page unchanged.
        /// </summary>
        void Querypesquisa()
        {
            try
            {
                //Todos
                if (cboEstado.SelectedIndex == 0)
                {
                    // The filter must be cleared here because a previous selection of 1 or 2 left
                    // it set on DADOSTRUNO's view.
                    DADOSTRUNO.DefaultView.RowFilter = string.Empty;
                    LoadDadosTurno(DADOSTRUNO);
                }

                //ABerto
                if (cboEstado.SelectedIndex == 1)
                {
                    DADOSTRUNO.DefaultView.RowFilter = @"Estado='ABERTO'";
                    // ToTable produces a new table, so the grid and the counts see only the
                    // filtered rows.
                    LoadDadosTurno(DADOSTRUNO.DefaultView.ToTable());
                }
                //Fechado
                if (cboEstado.SelectedIndex == 2)
                {
                    DADOSTRUNO.DefaultView.RowFilter = @"Estado='FECHADO'";
                    LoadDadosTurno(DADOSTRUNO.DefaultView.ToTable());
                }
               
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Eventos
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke reruns all three queries, and the result replaces DADOSTRUNO; the
            // current state filter is then applied again.
            LoadDadosTurnoIni();
        }

        private void dtInicio_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            // A date change reruns all three queries with the new range.
            LoadDadosTurnoIni();
        }

        private void dtFim_SelectedDateTimeChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            LoadDadosTurnoIni();
        }

        private void cboEstado_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Querypesquisa();
        }
        private void cbotipo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Querypesquisa reads only cboEstado, so this reapplies the current state filter.
            Querypesquisa();
        }

        private void btnResumo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeTurnoGeral.SelectedItem != null)
                {
                    DataRowView dataRow = GradeTurnoGeral.SelectedItem as DataRowView;
                    // Reports open only for rows whose estado is not ABERTO. Selecting an open
                    // shift does nothing.
                    if (dataRow["estado"].ToString() != "ABERTO")
                    {
                        // The shift's Codigo is passed as a string to identify the summary report.
                        // ShowDialog blocks the page until the window closes.
                        frmRelatorioView formRelatorioView = new frmRelatorioView(DocumentoIdPrint.ResumoTurno, dataRow["Codigo"].ToString());
                        formRelatorioView.ShowDialog();
                    }
                }
            }
            catch (Exception)
            {
                
                
            }
        }

        private void btnMovimento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeTurnoGeral.SelectedItem != null)
                {
                    DataRowView dataRow = GradeTurnoGeral.SelectedItem as DataRowView;
                    // Same rule as the summary button: open shifts produce no movement report.
                    if (dataRow["estado"].ToString() != "ABERTO")
                    {

                        // Opens the movement report for the selected shift's Codigo as a modal
                        // window.
                        frmRelatorioView formRelatorioView = new frmRelatorioView(DocumentoIdPrint.MovimentoTurno, dataRow["Codigo"].ToString());
                        formRelatorioView.ShowDialog();
                    }


                }
            }
            catch (Exception)
            {
                
            }
            
        }
        #endregion
    }
}
