/*
 * Lists Marcas records in a grid filtered by description, opens MarcasAdd to create or edit them,
 * and deletes through MarcasRentatix after a confirmation. Each change path ends in CarregarForma,
 * which replaces dt with a fresh query result and rebinds the grid's DefaultView and the total
 * label. The first column of each row is handed to the dialog and to MarcasRentatix as the record
 * id.
 */
using ObteTo.Business.Lavandaria;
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
    public partial class MarcasListPage : Page
    {

        Window window;
        System.Data.DataTable dt = new System.Data.DataTable();
        public MarcasListPage()
        {
            InitializeComponent();

            CarregarForma();

            window = MainWindow.Instance;
        }
        void CarregarForma()
        {
            try
            {
                // Single quotes and backslashes in the search text are doubled before they go into
                // the LIKE pattern, so D'Or becomes '%D''Or%'.
                string cmd = " SELECT * FROM Marcas where descricao like '%" + this.txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "%'";

                dt = Conexao.Select(cmd);

                GradeMarcas.ItemsSource = dt.DefaultView;


                // The row count is formatted with n2, so it always shows two decimal places.
                lblTotalForma.Text = "TOTAL DE MARCAS: " + dt.Rows.Count.ToString("n2");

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
                MarcasAdd _forma = new MarcasAdd();
                _forma.Owner = window;
                // Only a true DialogResult, which MarcasAdd sets after a successful save, triggers
                // a reload.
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
                if (GradeMarcas.SelectedItem != null)
                {

                    DataRowView rowView = GradeMarcas.SelectedItem as DataRowView;

                    MarcasAdd window = new MarcasAdd(rowView.Row[0].ToString());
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
                if (GradeMarcas.SelectedItem != null)
                {
                    DataRowView rowView = GradeMarcas.SelectedItem as DataRowView;

                    if (MessageBox.Show(string.Format("Deseja realmente eliminar a Marca {0}?", rowView["descricao"]),
                         "Eliminar Marca", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // The record is loaded by id with Get before Eliminar is called on it.
                        MarcasRentatix _forma = new MarcasRentatix(rowView[0]).Get();

                        if (_forma.Eliminar())
                        {
                            MessageBox.Show("Marca eliminada com sucesso!");
                        }
                    }
                    // This reload runs whether the user confirmed or not and whether Eliminar
                    // succeeded. The call after the try block then runs again on every path,
                    // including an empty selection or an exception.
                    CarregarForma();
                }
            }
            catch
            {

            }
            CarregarForma();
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
