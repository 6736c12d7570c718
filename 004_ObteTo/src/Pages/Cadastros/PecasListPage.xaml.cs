/*
 * Page that lists piece types from the tipo_pecas table in a grid, filtered by a description
 * search. CarregarForma runs the query and rebinds the grid and the total label. It runs at start,
 * on each search keystroke or button press, and after an add, edit or delete. Add and edit open
 * PecasAdd as a modal dialog owned by the main window and reload only when it returns true.
 */
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Business.Lavandaria;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Lógica interna para PecasListPage
    /// </summary>
    public partial class PecasListPage : Page
    {

        /// <summary>
        /// Main window instance, used as the owner of the dialogs. It is set after the first load
        /// in the constructor.
        /// </summary>
        Window window;
        DataTable dt = new DataTable();
        public PecasListPage()
        {
            InitializeComponent();
            CarregarForma();

            window = WPFModernVerticalMenu.MainWindow.Instance;
        }
        private void CarregarForma()
        {
            try
            {
                // Doubling each backslash and single quote keeps a typed quote from ending the SQL
                // string literal. An empty search matches every row.
                string sql = " SELECT * FROM tipo_pecas where descricao like '%" + txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "%'";

                // Any failure in the query or the binding is swallowed, leaving the grid and the
                // total as they were.
                dt = Conexao.Select(sql);

                GradePecas.ItemsSource = dt.DefaultView;
                // The count uses the "n2" format, so 5 rows appear as 5.00 under an English
                // culture.
                lblTotalForma.Text = "TOTAL DE PEÇAS: " + dt.Rows.Count.ToString("n2");
            }
            catch (Exception)
            {

            }
        }

        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarForma();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PecasAdd win = new PecasAdd();
                win.Owner = window;
                
                if (win.ShowDialog() == true)
                {
                    CarregarForma();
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
                if (GradePecas.SelectedItem != null)
                {
                    DataRowView row = GradePecas.SelectedItem as DataRowView;

                    // The first column of the selected row is taken as the record id and passed as
                    // text, which opens the dialog in edit mode.
                    PecasAdd win = new PecasAdd(row.Row[0].ToString());
                    win.Owner = window;

                    if (win.ShowDialog() == true)
                    {
                        CarregarForma();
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
                if (GradePecas.SelectedItem != null)
                {
                    DataRowView row = GradePecas.SelectedItem as DataRowView;

                    if (MessageBox.Show($"Deseja realmente eliminar a peça {row["descricao"]}?", "Eliminar Peças", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // The first column is passed here as an object, and the record is loaded
                        // before Eliminar. The grid reloads whether or not the deletion succeeded.
                        var Local = new PecasRentatix(row[0]).Get();
                        if (Local.Eliminar())
                        {
                            MessageBox.Show("Peça eliminada com sucesso!");
                        }

                        CarregarForma();
                    }
                }

            }
            catch
            {

            }

            // This reload also runs when the user answers No, when nothing is selected, or when an
            // exception was swallowed.
            CarregarForma();
        }

        /// <summary>
        /// Reloads on every keystroke, so the search button only repeats the same query.
        /// </summary>
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CarregarForma();
            }
            catch
            {

            }

        }
    }
}
