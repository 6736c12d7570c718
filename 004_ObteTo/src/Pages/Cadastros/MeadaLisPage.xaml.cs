/*
 * Lists currency rows from the moeda table, except the row whose Codigo is 1, filtered by the
 * Moeda column, and opens MoedaAdd to add or edit them. Deletion goes straight to Conexao.Delete
 * on the Moeda table rather than through a business object. CarregarMoeda rebuilds dt and the grid
 * after every successful change. Every handler swallows exceptions, which leaves the grid as it
 * was.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using static ObteTo.Definicoes.Constante;
using WPFModernVerticalMenu;

namespace ObteTo.Pages.Cadastros
{
    public partial class MeadaLisPage : Page
    {

        Window window;
        System.Data.DataTable dt = new System.Data.DataTable();
        public MeadaLisPage()
        {
            InitializeComponent();

            CarregarMoeda();

            window = MainWindow.Instance;
        }
        void CarregarMoeda()
        {
            try
            {
                // The row with Codigo 1 never reaches the grid, so it can't be edited or deleted
                // from this page. Quotes and backslashes in the search text are doubled, as on the
                // other list pages.
                string cmd = "SELECT * FROM moeda where Codigo!=1  and  Moeda like '%" + this.txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "%'";

                dt = Conexao.Select(cmd);

                GradeMoedas.ItemsSource = dt.DefaultView;


                // The total counts only the rows shown after the Codigo and search filters,
                // formatted with n2.
                lblTotalMoedas.Text = "TOTAL DE MOEDA: " + dt.Rows.Count.ToString("n2");

            }
            catch (Exception)
            {
            }
        }

        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarMoeda();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                MoedaAdd _forma = new MoedaAdd();
                _forma.Owner = window;
                if (_forma.ShowDialog() == true)
                {

                    CarregarMoeda();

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
                if (GradeMoedas.SelectedItem != null)
                {

                    DataRowView rowView = GradeMoedas.SelectedItem as DataRowView;

                    // The first column of SELECT * is passed as the id that MoedaAdd loads.
                    MoedaAdd window = new MoedaAdd(rowView.Row[0].ToString());
                    window.Owner = this.window;

                    if (window.ShowDialog() == true)
                    {

                        CarregarMoeda();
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
                if (GradeMoedas.SelectedItem == null) return;
                DataRowView rowView = GradeMoedas.SelectedItem as DataRowView;

                // The prompt names the row by its Moeda column, and nothing changes unless the
                // answer is Yes.
                if (MessageBox.Show(string.Format("Deseja realmente eliminar a Moeda {0}?", rowView["Moeda"]),
                     "Eliminar Moeda", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // The delete condition takes the first column of the selected row as Codigo.
                    if (Conexao.Delete(Tabela.Moeda, "Codigo=" + rowView[0]))
                    {
                        // The reload runs only after Delete reports success. A false result shows
                        // no message and leaves the grid as it was.
                        MessageBox.Show("Moeda eliminada com sucesso!");
                        CarregarMoeda();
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
                CarregarMoeda();
            }
            catch
            {
            }
        }
    }
}
