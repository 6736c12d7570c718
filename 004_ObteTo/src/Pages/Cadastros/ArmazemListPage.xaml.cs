/*
 * Lists the company's warehouses in a grid and lets the user search, add, edit and delete them.
 * CarregarArmazem fetches the table into dt, binds its DefaultView to GradeArmazem and reapplies
 * the search text. A dialog closed with true, or a successful delete, calls it again to reload.
 * Searching filters dt's view in memory and does not run a new query. Deletion is refused for the
 * default warehouse and for warehouses still referenced by stock or user-warehouse rows.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using ObteTo.Business;
using ObteTo.Utilidades;
namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for ArmazemListPage.xaml
    /// </summary>
    public partial class ArmazemListPage : Page
    {
        /// <summary>
        /// Main window instance, set as Owner of the add and edit dialogs; it is assigned after the
        /// first load, which opens no dialog.
        /// </summary>
        Window window;
        /// <summary>
        /// Starts as an empty table so its DefaultView exists until CarregarArmazem replaces it
        /// with the fetched data.
        /// </summary>
        DataTable dt = new System.Data.DataTable();
        public ArmazemListPage()
        {
            InitializeComponent();
            CarregarArmazem();
            window = WPFModernVerticalMenu.MainWindow.Instance;
        }

        void CarregarArmazem()
        {
            try
            {
                dt = EvsaLin.ArmazemRentatix.MostrarArmazemEmpresa();
                GradeArmazem.ItemsSource = dt.DefaultView;
                // Reapplies the current search text to the new view, so a reload keeps the user's
                // filter instead of showing every row.
                txtPesquisa_TextChanged(txtPesquisa, null);
                // The "n2" format prints the count with two decimals and the current culture's
                // separators, so 4 rows show as 4.00.
                lblTotalArmazem.Text = "TOTAL DE ARMAZEM: " + dt.Rows.Count.ToString("n2");
            }
            catch (Exception ex)
            {

            }
        }
        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarArmazem();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                ArmazemAdd add = new();
                add.Owner = window;
                if (add.ShowDialog() == true)
                {
                    CarregarArmazem();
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
                if (GradeArmazem.SelectedItem != null)
                {
                    DataRowView selectedRow = GradeArmazem.SelectedItem as DataRowView;
                    // The first column is taken as the warehouse code and passed to ArmazemAdd as
                    // a string; the list reloads only when the dialog returns true.
                    ArmazemAdd add = new(selectedRow.Row[0].ToString());
                    add.Owner = window;
                    if (add.ShowDialog() == true)
                    {
                        CarregarArmazem();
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
                if (GradeArmazem.SelectedItem != null)
                {

                    DataRowView selectedRow = GradeArmazem.SelectedItem as DataRowView;
                    // Selecting the default warehouse ends the delete here, with no message.
                    if (Utilidades.Conversor.GetNumero(selectedRow[0].ToString()) == EvsaLin.ArmazemRentatix.GetArmazemPadrao())
                    {
                        return;
                    }
                    if (System.Windows.Forms.MessageBox.Show($"Deseja realmente eliminar o armazem {selectedRow["descricao"]}?", "Eliminar armazem", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) ==
                        System.Windows.Forms.DialogResult.Yes)
                    {
                        // One matching row is enough to show the warehouse is in use, so limit 1
                        // is used; this local dt hides the field of the same name, and the grid's
                        // table is left untouched.
                        string sql="SELECT * FROM stock where CodArmazem = " + selectedRow[0].ToString() + " limit 1";
                        DataTable dt = new DataTable();
                        dt = Business.Motor.Conexao.Select(sql);
                        DataTable dt2 = new DataTable();
                        sql = "SELECT * FROM usuarioarmazem where Codarmazem=" + selectedRow[0].ToString() + "  limit 1";
                        dt2 = Business.Motor.Conexao.Select(sql);
                        if (dt.Rows.Count > 0 || dt2.Rows.Count>0)
                        {
                            System.Windows.Forms.MessageBox.Show($"Não é possivel eliminar o armazem {selectedRow[1]} porque está ser usada.", "Eliminar armazem", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                            return;
                        }
                        if (Business.Motor.Conexao.Delete("armazem", "Codigo = " + selectedRow[0]))
                        {
                            System.Windows.Forms.MessageBox.Show("Armazem eliminada com sucesso!");
                            CarregarArmazem();
                            return;
                        }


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
                string texto = ((TextBox)sender).Text.Replace("'", "''");
                // Single quotes were doubled above so the text stays inside the quoted literal,
                // e.g. d'ouro becomes descricao LIKE '%d''ouro%'; empty text clears the filter and
                // shows all rows.
                dt.DefaultView.RowFilter = string.IsNullOrEmpty(texto) ? "" : $"descricao LIKE '%{texto}%'";
            }
            catch
            {
            }
        }
    }
}
