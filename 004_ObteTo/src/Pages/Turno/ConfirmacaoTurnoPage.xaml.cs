/*
 * Lists the current module's closed shifts that have no confirmation record yet, and lets the user
 * confirm, reopen for readjustment, or view the history of the selected shift. The constructor
 * calls Motor.CarregarTurno and then runs the grid query, and every button handler reads CodTurno
 * from the selected grid row. Confirming inserts a confirmarturno row, and the query's left join
 * with the "is null" filter then drops that shift when the grid reloads. Each handler does nothing
 * when no row is selected.
 */
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Pages.Dialogo;
using ObteTo.Report;
using ObteTo.Utilidades;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Turno
{
    /// <summary>
    /// Interaction logic for ConfirmacaoTurnoPage.xaml
    /// </summary>
    public partial class ConfirmacaoTurnoPage : Page
    {
        public ConfirmacaoTurnoPage()
        {
            InitializeComponent();
            Motor.CarregarTurno();
            LoadDadosTurnoIni();
        }

        /// <summary>
        /// Holds a copy of the last query result that the grid is bound to; it is replaced on every
        /// reload.
        /// </summary>
        private DataTable DADOSTRUNO = new DataTable();
        private void LoadDadosTurnoIni()
        {
            DataTable table = new DataTable();
            // The left join with "confirmarturno.CodTurno is null" keeps only shifts without a
            // confirmation row. TempoAberto is Fecho minus Abertura, and TempoFechado is the time
            // since closing. The newest closed shift comes first, and the module number is
            // formatted into {0}.
            string sql = String.Format(@"SELECT turnovendedor.Codigo as CodTurno,Estado,entidades.Nome, Abertura as DataAbertura,
                            ValorFinalBank,Numerario as ValorFinalCash,Fecho as DataFecho,ValorInicial,
                            informado as ValorInformado, estado, confirmarturno.Data as confirmacao, 
                            confirmarturno.CodSupervisor, turnovendedor.NumeroVenda as descricao, turnovendedor.Quebra as Diferenca, 
                            TIMEDIFF(turnovendedor.Fecho, turnovendedor.Abertura) AS TempoAberto,
                            TIMEDIFF(NOW(), turnovendedor.Fecho) AS TempoFechado FROM turnovendedor
                            inner join usuarios on usuarios.Codigo= turnovendedor.CodUsuario
                            inner join funcionarios on funcionarios.Codigo = usuarios.CodFuncionario
                            inner join entidades on entidades.Codigo = funcionarios.CodEntidade
                            left join confirmarturno on confirmarturno.CodTurno = turnovendedor.Codigo
                            where CodModulo={0} and turnovendedor.Estado='FECHADO'  and  confirmarturno.CodTurno is null  order by turnovendedor.Fecho desc", Motor.Modulo);
            table = Conexao.Select(sql);
            // The grid binds to this copy held in the field rather than to the local table.
            DADOSTRUNO = table.Copy();
            LoadDadosTurno(DADOSTRUNO);
        }

        private void LoadDadosTurno(DataTable Dados)
        {
            GradeDocumentos.ItemsSource = Dados.DefaultView;
        }

        private void btnConfirmacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
               

                if (GradeDocumentos.SelectedItem != null)
                {
                    DataRowView rowView = GradeDocumentos.SelectedItem as DataRowView;

                    // Answering No returns before anything is written.
                    if (MessageBox.Show("Uma vez confirmado o turno já não será possivel alterar os dados.\nDeseja realmente continuar?",
                        "Confirmar turno", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.No)
                        return;

                    // Param and Valor are parallel lists, so the nth column name pairs with the
                    // nth value and the Add calls must stay in the same order.
                    List<string> Param = new List<string>();
                    List<object> Valor = new List<object>();

                    Param.Add("CodTurno");
                    Param.Add("Data");
                    Param.Add("CodSupervisor");

                    Valor.Add(rowView["CodTurno"].ToString());
                    // The current date from Motor.getDataActual is converted by Conversor into the
                    // MySQL datetime text stored in Data.
                    Valor.Add(Conversor.GetDataTimeMysql(Motor.getDataActual().ToString()));
                    Valor.Add(Motor.Utilizador.Funcionario.Codigo.ToString());

                    // The message, report and reload happen only when Insert returns true; on
                    // false the page shows nothing and keeps its rows.
                    if (Conexao.Insert("confirmarturno", Param, Valor))
                    {
                        MessageBox.Show("O Turno Nº" + rowView["CodTurno"].ToString() + " foi Confirmado com Sucesso!");
                        frmRelatorioView Form = new frmRelatorioView(DocumentoIdPrint.Confirmarturno, rowView["CodTurno"].ToString());
                        Form.ShowDialog();
                        // After the reload the confirmed shift no longer appears, because it now
                        // has a confirmarturno row.
                        LoadDadosTurnoIni();

                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the insert, the report dialog or the reload end up here as an
                // error box.
                MessageBox.Show(ex.Message, "Confirmar turno", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnReajustar_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (GradeDocumentos.SelectedItem != null)
                {
                    DataRowView rowView = GradeDocumentos.SelectedItem as DataRowView;

                    if (MessageBox.Show("O reajustamento irá abrir de novo o turno.\nDeseja continuar ?",
                              "Reajuste turno", MessageBoxButton.YesNo, MessageBoxImage.Question)
                              == MessageBoxResult.No)
                        return;

                    // The dialog gets CodTurno converted to a number by Conversor.GetNumero.
                    frmFecharturno Form = new frmFecharturno(Conversor.GetNumero(rowView["CodTurno"].ToString()));
                    // The grid is reloaded only when the dialog returns true, so a cancelled
                    // readjustment leaves the list unchanged.
                    if (Form.ShowDialog() == true)
                    {
                        LoadDadosTurnoIni();
                    } 
                }
            }
            catch
            {

            }
        }

        private void btnHistorico_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (GradeDocumentos.SelectedItem != null)
                {
                    DataRowView rowView = GradeDocumentos.SelectedItem as DataRowView;

                    // The raw cell value is passed to GetNumero; the dialog result is not used and
                    // the grid is not reloaded afterwards.
                    frmMeuturnoDialog Form = new frmMeuturnoDialog(Conversor.GetNumero(rowView["CodTurno"]));
                    if (Form.ShowDialog() == true)
                    {
                      
                    }
                }
            }
            catch
            {

            }
        }
    }
}
