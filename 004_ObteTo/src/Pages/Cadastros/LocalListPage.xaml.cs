/*
 * Lists Local records in a grid filtered by a search box, opens LocalAdd dialogs to create or edit
 * rows, and deletes the selected row after a confirmation. Every path that may change the table
 * ends in CarregarForma, which re-runs the whole filtered query instead of patching the grid. The
 * dialogs are owned by the main window held in the window field. The grid items are DataRowView
 * rows of dt, and their first column is read as the record id.
 */
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Business.Restaurante;
using static ObteTo.Definicoes.Constante;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WPFModernVerticalMenu;

namespace ObteTo.Pages.Cadastros
{
    public partial class LocalListPage : Page
    {

        /// <summary>
        /// Owner for every dialog this page opens. It is assigned after the first load, which works
        /// because only click handlers read it.
        /// </summary>
        Window window;
        System.Data.DataTable dt = new System.Data.DataTable();
        public LocalListPage()
        {
            InitializeComponent();

            CarregarForma();

            window = MainWindow.Instance;
        }
        /// <summary>
        /// Reloads the grid with Local rows whose descricao contains the search text. It runs on
        /// every keystroke, on the search button, after a dialog returns true and after a delete.
        /// Exceptions are swallowed, so on failure the grid keeps what it showed before.
        /// </summary>
        void CarregarForma()
        {
            try
            {
                // A search for O'Brien becomes '%O''Brien%'. An empty box gives '%%', which lists
                // every row.
                string cmd = " SELECT * FROM Local where descricao like '%" + this.txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "%'";

                dt = Conexao.Select(cmd);

                GradeLocal.ItemsSource = dt.DefaultView;


                // The n2 format shows the count with two decimals in the current culture, for
                // example 5 rows as 5.00 or 5,00.
                lblTotalForma.Text = "TOTAL DE LOCAL: " + dt.Rows.Count.ToString("n2");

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
                LocalAdd _forma = new LocalAdd();
                _forma.Owner = window;
                // ShowDialog blocks until LocalAdd closes. The grid reloads only on a true result,
                // so cancelling leaves it untouched.
                if (_forma.ShowDialog() == true)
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
                if (GradeLocal.SelectedItem != null)
                {

                    DataRowView rowView = GradeLocal.SelectedItem as DataRowView;

                    // Row[0], the first column of SELECT *, is passed as the record id. This local
                    // variable hides the window field, which is why the field is reached through
                    // this.window.
                    LocalAdd window = new LocalAdd(rowView.Row[0].ToString());
                    window.Owner = this.window;

                    if (window.ShowDialog() == true)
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
                if (GradeLocal.SelectedItem == null) return;
                DataRowView rowView = GradeLocal.SelectedItem as DataRowView;

                if (MessageBox.Show(string.Format("Deseja realmente eliminar a local {0}?", rowView["descricao"]),
                     "Eliminar Local", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // The record is rebuilt from the first column and loaded with Get before
                    // Eliminar runs. The success message and the reload happen only when Eliminar
                    // returns true.
                    LocalRentatix _forma = new LocalRentatix(rowView[0]).Get();

                    if (_forma.Eliminar())
                    {
                        MessageBox.Show("Local eliminada com sucesso!");
                        CarregarForma();
                    }
                }
            }
            catch
            {

            }
        }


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
