/*
 * Shows the pieces of one service order and moves the selected ones through their states. The grid
 * has a `selected` column that the switch sets for every row and a double-click flips for one row.
 * Lavado moves selected PENDENTE pieces to FINALIZADO, Entregue moves selected FINALIZADO pieces
 * to ENTREGUE, and Anular marks any selected piece ANULADO. Each action reloads the grid, and
 * Anular also annuls the whole order when no piece is left in another state. `LoadEstado` hides
 * all three buttons unless the order itself is pending.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Lógica interna para frmDetalheOrdem.xaml
    /// </summary>
    public partial class frmDetalheOrdem : Window
    {
        /// <summary>
        /// Primary key of the order in `ordens_servicos`, used both to fetch its pieces and to
        /// update the order's own state.
        /// </summary>
        int Codigo = 0;
        public frmDetalheOrdem(int Codigo, string ordem)
        {
            InitializeComponent();
            this.Codigo = Codigo;
            lblTitulo.Text = "DETALHES ORDEM DE SERVICO - " + ordem;
            LoadOrdem();
            LoadEstado();
        }

        private void LoadEstado()
        {
            try
            {
                string sql = string.Format(" select CodEstado from ordens_servicos where Codigo =  {0};", Codigo);
                DataTable Table = Motor.Conexao.Select(sql);

                if (Table.Rows.Count > 0)
                {
                    // Any order state other than pending collapses the action buttons; if the
                    // order row is missing, they stay visible.
                    if (!(Conversor.GetNumero(Table.Rows[0][0]) == EstadoRentatix.GetIdEstado(EstadoRentatix.Status.PENDENTE)))
                    {
                        this.btnEntregue.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnLavado.Visibility = System.Windows.Visibility.Collapsed;
                        this.btnAnular.Visibility = System.Windows.Visibility.Collapsed;
                    }

                }

            }
            catch { }
        }

        private void LoadOrdem()
        {
            try
            {
                // Lists one row per piece with a computed line total. `selected` is an empty
                // placeholder column the form writes into, and the left joins keep pieces whose
                // type, brand or state code has no match. The first column must stay
                // `pecas_ordem.Codigo` because the update handlers read it as `row[0]`.
                string sql = string.Format(@" SELECT pecas_ordem.Codigo, Cor, tipo_pecas.Descricao, marcas.Descricao as Marca, pecas_ordem.Quantiadade, (pecas_ordem.Quantiadade * pecas_ordem.Precounitario) as Total, '' as selected, EstadoPecas.Descricao as Estado, urgente  FROM pecas_ordem 
                        join ordens_servicos on ordens_servicos.Codigo = pecas_ordem.CodOrdem
                        join entidades on entidades.Codigo = ordens_servicos.CodEntidade
                        left join tipo_pecas on tipo_pecas.Codigo = pecas_ordem.CodPeca
                        left join marcas on marcas.Codigo = pecas_ordem.CodMarca
                        left join EstadoPecas ON EstadoPecas.Codigo = pecas_ordem.CodEstado
                        where CodOrdem = {0}
                            ;", this.Codigo);
                DataTable Table = Motor.Conexao.Select(sql);
                gradeDocumentos.ItemsSource = Table.DefaultView;

                foreach (DataRowView row in gradeDocumentos.ItemsSource)
                {
                    // After each reload every row takes the switch's current state, so earlier
                    // per-row toggles are lost once an action runs.
                    row["selected"] = chSelecionar.IsOn;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Overwrites every row's mark, discarding individual double-click toggles.
        /// </summary>
        private void chSelecionar_Toggled(object sender, RoutedEventArgs e)
        {
            foreach (DataRowView row in gradeDocumentos.ItemsSource)
            {
                row["selected"] = chSelecionar.IsOn;
            }
        }

        private void gradeDocumentos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Flips only the first selected row; with no selection, indexing throws and the
                // error is shown in a message box.
                DataRowView row = gradeDocumentos.SelectedItems[0] as DataRowView;
                if (row != null)
                {
                    bool isSelected = Convert.ToBoolean(row["selected"]);
                    row["selected"] = !isSelected;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro");
            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();

            }
            catch { }
        }

        private void btnEstregue_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Target state code is looked up by description in the `EstadoPecas` table before
                // the loop, once per click.
                int codigoestado = Motor.GetCodigoPelaDescricao(Constante.Tabela.EstadoPecas, Constante.EstadoPecas.ENTREGUE);
                foreach (DataRowView row in gradeDocumentos.ItemsSource)
                {
                    // State checks compare the joined description text, so a selected piece is
                    // delivered only if it is already FINALIZADO; others are skipped silently.
                    if (Conversor.GetBooleano(row["selected"]) && Conversor.GetString(row["Estado"]) == Constante.EstadoPecas.FINALIZADO)
                    {
                        Motor.Conexao.Update(Constante.Tabela.Pecas_Ordem, new List<string>() { Constante.Campo.CodEstado }, new List<object>() { codigoestado }, Conversor.GetNumero(row[0]));
                    }
                }
                LoadOrdem();
            }
            catch { }
        }

        private void btnLavado_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only selected pieces still PENDENTE are moved to FINALIZADO.
                int codigoestado = Motor.GetCodigoPelaDescricao(Constante.Tabela.EstadoPecas, Constante.EstadoPecas.FINALIZADO);
                foreach (DataRowView row in gradeDocumentos.ItemsSource)
                {
                    if (Conversor.GetBooleano(row["selected"]) && Conversor.GetString(row["Estado"]) == Constante.EstadoPecas.PENDENTE)
                    {
                        Motor.Conexao.Update(Constante.Tabela.Pecas_Ordem, new List<string>() { Constante.Campo.CodEstado }, new List<object>() { codigoestado }, Conversor.GetNumero(row[0]));
                    }
                }
                LoadOrdem();
            }
            catch { }
        }

        private void btnAnular_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            int estado = Motor.GetCodigoPelaDescricao(Constante.Tabela.EstadoPecas, Constante.EstadoPecas.ANULADO);
            // Anula as peças selecionadas
            foreach (DataRowView row in gradeDocumentos.ItemsSource)
            {
                // Unlike the other actions, any selected piece is annulled whatever its current
                // state.
                if (Conversor.GetBooleano(row["selected"]))
                {
                    Motor.Conexao.Update(Constante.Tabela.Pecas_Ordem,
                        new List<string>() { Constante.Campo.CodEstado },
                        new List<object>() { estado },
                        Conversor.GetNumero(row[0]));
                }
            }

            // Recarrega os dados para refletir as mudanças
            LoadOrdem();

            // Verifica se todas as peças da ordem foram anuladas
            int quantidadeAnuladas = 0;
            // Counts annulled pieces on the freshly reloaded grid, so the count reflects the
            // database after the updates.
            foreach (DataRowView row in gradeDocumentos.ItemsSource)
            {
                if (Conversor.GetString(row["Estado"]) == Constante.EstadoPecas.ANULADO)
                {
                    quantidadeAnuladas++;
                }
            }

            // Se todas as peças foram anuladas, atualiza o estado da ordem de serviço
            if (quantidadeAnuladas == gradeDocumentos.Items.Count)
            {
                // The order's state code is looked up in the `Estado` table, not `EstadoPecas`,
                // using the same ANULADO description.
                estado = Motor.GetCodigoPelaDescricao(Constante.Tabela.Estado, Constante.EstadoPecas.ANULADO);
                Motor.Conexao.Update(Constante.Tabela.Ordens_Servicos,
                    new List<string>() { Constante.Campo.CodEstado },
                    new List<object>() { estado },
                    Codigo);
            }
            }
            catch { }
        }

    }
}
