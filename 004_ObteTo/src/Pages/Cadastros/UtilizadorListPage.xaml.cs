/*
 * Lists users whose linked entity is active, joined to their employee, entity and profile rows,
 * filtered by a name search, and lets the user add, edit or remove them. Every change path reloads
 * the grid through CarregarUtilizadores, which replaces dt and rebinds the grid. Add and edit open
 * UtilizadoresAdd as a dialog owned by the main window and reload only when it returns true.
 * Removal marks the linked entity's row instead of deleting the user row.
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
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ObteTo.Pages.Cadastros
{
    public partial class UtilizadorListPage : System.Windows.Controls.Page
    {
        /// <summary>
        /// Set after the first load and used only as the owner of the edit dialogs.
        /// </summary>
        Window window;
        DataTable dt = new DataTable();
        public UtilizadorListPage()
        {
            InitializeComponent();
            // Runs before window is assigned, which works because loading does not use it.
            CarregarUtilizadores();
            window = MainWindow.Instance;
        }
        private void CarregarUtilizadores()
        {
            // Any database error is swallowed here, leaving the previous grid contents and total
            // on screen.
            try
            {
                // Inner joins drop users missing an employee, entity or profile. The search text
                // is wrapped in % on both sides, so "an" matches any name containing it, and an
                // empty box matches every active user.
                string query = " SELECT usuarios.Codigo,Nome,Descricao FROM usuarios ";
                query +=" inner join funcionarios on usuarios.CodFuncionario=funcionarios.Codigo ";
                query +=" inner join entidades on entidades.Codigo=funcionarios.Codentidade ";
                query +=" inner join perfil on perfil.Codigo=usuarios.CodPerfil ";
                query +=" where entidades.status = 1 and entidades.Nome like @p0 ";
                query +=" order by Nome";
               dt = Motor.Conexao.Select(query, "%" + txtPesquisa.Text.Trim() + "%");
                GradeUtilizadores.ItemsSource = dt.DefaultView;
                // n2 formats the count with two decimals, so 12 users show as 12.00, or 12,00 in
                // cultures that use a comma.
                lblTotalUtilizadores.Text = "TOTAL DE UTILIZADORES: " + dt.Rows.Count.ToString("n2");
            }
            catch (System.Exception)
            {
            }
        }
        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarUtilizadores();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // "0" is passed for a new record; editing passes the Codigo from column 0 instead.
                UtilizadoresAdd add = new UtilizadoresAdd("0");
                add.Owner = window;
                if (add.ShowDialog() == true)
                {
                    CarregarUtilizadores();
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
                // Nothing happens when no row is selected.
                if (GradeUtilizadores.SelectedItem != null)
                {
                    DataRowView row = GradeUtilizadores.SelectedItem as DataRowView;
                    UtilizadoresAdd add = new UtilizadoresAdd(row[0].ToString());
                    add.Owner = window;
                    if (add.ShowDialog() == true)
                    {
                        CarregarUtilizadores();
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
                if (GradeUtilizadores.SelectedItem != null)
                {
                    DataRowView row = GradeUtilizadores.SelectedItem as DataRowView;
                    // The dialog offers only Yes and No, and No returns before anything changes.
                    if (System.Windows.Forms.MessageBox.Show($"Deseja realmente eliminar o utilizador {row["Nome"]}?", "Eliminar utilizador", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        return;
                    // As in the sibling list pages, the user's entity goes to status 0 and leaves the list.
                    int entidade = new EvsaLin.UsuariosRentatix(row[0]).Get(1).Funcionario.Entidade.Codigo;
                    // Update takes the entity code as the row key and returns whether it
                    // succeeded. On false, no message is shown and the grid stays as it was.
                    if (Motor.Conexao.Update("entidades", new[] { "status" }, new object[] { "0" }, entidade))
                    {
                        System.Windows.Forms.MessageBox.Show("Eliminado com sucesso!!");
                        CarregarUtilizadores();
                    }
                }
            }
            catch
            {
            }
        }


        private void txtPesquisa_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Every keystroke re-runs the query with the typed text.
                this.CarregarUtilizadores();
            }
            catch
            {

            }
        }
    }
}
