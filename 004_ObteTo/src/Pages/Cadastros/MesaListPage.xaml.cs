/*
 * Lists the current company's mesas joined with their Local description, filtered by table number,
 * and opens MesaAdd to add or edit them. Deletion calls Conexao.Delete on the Mesas table for the
 * selected Codigo. After a dialog returns true or a delete succeeds, CarregarMesa re-runs the
 * query and rebinds the grid and the total. Every handler swallows exceptions.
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
    public partial class MesaListPage : Page
    {

        /// <summary>
        /// Owner for the MesaAdd dialogs. The edit handler's local variable of the same name hides
        /// this field.
        /// </summary>
        Window window;
        System.Data.DataTable dt = new System.Data.DataTable();
        public MesaListPage()
        {
            InitializeComponent();

            CarregarMesa();

            window = MainWindow.Instance;
        }
        void CarregarMesa()
        {
            try
            {
                // The columns are Codigo, Numero, Lugares and the local's Descricao aliased as
                // Local. Quotes and backslashes are doubled for the literal.
                string cmd = string.Format("SELECT mesas.Codigo, mesas.Numero, mesas.Lugares, local.Descricao as Local FROM mesas join  local on local.Codigo = mesas.CodLocal where mesas.CodEmpresa = {0} and mesas.Numero like '%{1}%'",
                    Empresa.Codigo, this.txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''"));

                // Only mesas whose CodEmpresa equals Empresa.Codigo are listed, and the inner join
                // drops any mesa with no matching local row. The search matches Numero, not a
                // description.
                dt = Conexao.Select(cmd);

                GradeMesas.ItemsSource = dt.DefaultView;


                // The count covers the joined and filtered result, shown with two decimals by the
                // n2 format.
                lblTotalMesas.Text = "TOTAL DE MESAS: " + dt.Rows.Count.ToString("n2");

            }
            catch (Exception)
            {
            }
        }

        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarMesa();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                MesaAdd _forma = new MesaAdd();
                _forma.Owner = window;
                // The grid reloads only when MesaAdd closes with DialogResult true after a save.
                if (_forma.ShowDialog() == true)
                {
                    CarregarMesa();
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
                if (GradeMesas.SelectedItem != null)
                {

                    DataRowView rowView = GradeMesas.SelectedItem as DataRowView;

                    // Row[0] here is mesas.Codigo, the first column of the query in CarregarMesa,
                    // and it is passed as idMesa.
                    MesaAdd window = new MesaAdd(rowView.Row[0].ToString());
                    window.Owner = this.window;

                    if (window.ShowDialog() == true)
                    {
                        CarregarMesa();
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
                if (GradeMesas.SelectedItem == null) return;
                DataRowView rowView = GradeMesas.SelectedItem as DataRowView;

                // The prompt reads the Numero column by name, while the delete uses position 0,
                // which is mesas.Codigo in this query.
                if (MessageBox.Show(string.Format("Deseja realmente eliminar a Mesa {0}?", rowView["Numero"]),
                     "Eliminar Mesa", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // On success the grid reloads. A false result shows nothing and leaves the
                    // grid as it was.
                    if (Conexao.Delete(Tabela.Mesas, "Codigo=" + rowView[0]))
                    {
                        MessageBox.Show("Mesa eliminada com sucesso!");
                        CarregarMesa();
                    }
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// Each keystroke re-runs the full joined query against the database.
        /// </summary>
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CarregarMesa();
            }
            catch
            {
            }
        }
    }
}
