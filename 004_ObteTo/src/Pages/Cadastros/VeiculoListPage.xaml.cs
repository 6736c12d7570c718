/*
 * Lists vehicles with their state, filtered by description or plate, and opens VeiculosAdd to add
 * or edit one. Deleting removes the vehicles row outright after a Yes/No confirmation. Each change
 * reloads the grid through CarregarVeiculos. Load and delete errors are shown in message boxes
 * rather than discarded.
 */
using System;
using System.Data;
using System.Windows;
using ObteTo.Business;
using System.Windows.Forms;
using Rentatix.comandos.Execucao;
using ObteTo.Utilidades;
using WPFModernVerticalMenu;
using ObteTo.Definicoes;
using ObteTo;

namespace ObteTo.Pages.Cadastros
{
    public partial class VeiculoListPage :System.Windows.Controls.Page
    {
        /// <summary>
        /// Owner for the add and edit dialogs; it is set after the initial load.
        /// </summary>
        Window window;
        public VeiculoListPage()
        {
            InitializeComponent();
            CarregarVeiculos();
            window = MainWindow.Instance;
        }
        private void CarregarVeiculos()
        {
            try
            {
                // The inner join on combustivel leaves out vehicles whose fuel code has no match,
                // even though fuel is not displayed. The same %text% parameter is used for both
                // columns, so text found in either the description or the plate keeps the row.
                string query = " SELECT veiculos.Codigo, veiculos.Descricao, estado.Descricao as Estado FROM veiculos ";
                query += " inner join combustivel on veiculos.CodCombustivel=combustivel.Codigo ";
                query += " inner join  estado on veiculos.CodEstado=estado.codigo ";
                query += " where veiculos.Descricao like @p0 or veiculos.Matricula like @p0 ";
                query += "  ORDER BY veiculos.Descricao ASC";

                dt = Motor.Conexao.Select(query, "%" + txtPesquisa.Text.Trim() + "%");
                GradeVeiculos.ItemsSource = dt.DefaultView;
                // The count is formatted with two decimals, so 7 vehicles show as 7.00.
                lblTotalVeiculos.Text = "TOTAL DE VEICULOS: " + dt.Rows.Count.ToString("n2");

            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Erro ao carregar os veículos: " + ex.Message, "Veiculos", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Field initializers run before the constructor body, so dt already holds an empty table
        /// when the first load runs, even though it is declared below.
        /// </summary>
        DataTable dt = new DataTable();


        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarVeiculos();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // "0" tells VeiculosAdd to create a new vehicle; its title and its choice between
                // insert and update both depend on it.
                VeiculosAdd add = new VeiculosAdd("0");
                add.Owner = window;
                if (add.ShowDialog() == true)
                {
                    CarregarVeiculos();
                }
            }
            catch
            {

            }
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeVeiculos.SelectedItem != null)
                {
                    DataRowView row = GradeVeiculos.SelectedItem as DataRowView;
                    // Column 0 is veiculos.Codigo, passed as text. The grid reloads only when the
                    // dialog ends with DialogResult true, which a successful save sets.
                    VeiculosAdd add = new VeiculosAdd(row[0].ToString());
                    add.Owner = window;
                    if (add.ShowDialog() == true)
                    {
                        CarregarVeiculos();
                    }
                }
            }
            catch
            {

            }
        }

        private void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a selection there is nothing to delete, so the method returns silently.
                if (GradeVeiculos.SelectedItem == null) return;

                DataRowView row = GradeVeiculos.SelectedItem as DataRowView;

                // row["descricao"] still finds the Descricao column because DataRow lookups fall
                // back to a case-insensitive name match.
                if (System.Windows.Forms.MessageBox.Show($"Deseja realmente eliminar a Veiculo {row["descricao"]}?", "Eliminar Veiculo", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                    return;
                // Rows are matched on the Codigo from column 0. The success message shows only
                // when Delete returns true; a failed delete is reported.
                if (!Motor.Conexao.Delete("veiculos", "Codigo = " + row[0]))
                {
                    System.Windows.Forms.MessageBox.Show("Erro ao eliminar o veículo", "Eliminar Veiculo", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }

                System.Windows.Forms.MessageBox.Show("O veículo foi eliminado com sucesso");
                CarregarVeiculos();

            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Erro ao eliminar o veículo: " + ex.Message, "Eliminar Veiculo", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }



        private void txtPesquisa_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Each keystroke reloads the grid, so a failing query shows its error message once
                // per key.
                CarregarVeiculos();
            }
            catch
            {

            }
        }
    }
}
