/*
 * Lists service records in a grid, filtered by warehouse, family and search text, and lets the
 * user add, edit or retire them. LoadDados fills the warehouse and family combos first.
 * CarregarServicos then reads their selections and the search box, queries StockRentatix, and
 * rebinds the grid and the total. Every filter change and every closed add or edit dialog calls
 * CarregarServicos again. Removal never deletes a row: Eliminar refuses records with stock
 * quantity and otherwise sets their status to 0 and saves.
 */
using Rentatix;
using EvsaLin;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using WPFModernVerticalMenu;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for ServicoListPage.xaml
    /// </summary>
    public partial class ServicoListPage : Page
    {

        private Window window;
        /// <summary>
        /// Holds the latest query result; it is replaced on every reload and bound to the grid
        /// through its DefaultView.
        /// </summary>
        DataTable dt = new DataTable();
        public ServicoListPage()
        {
            InitializeComponent();
            // The combos are filled before the first load so the warehouse and family filters have
            // values to read; the owner window is taken from MainWindow.Instance only after both
            // calls.
            LoadDados();
            CarregarServicos();
            window = MainWindow.Instance;
        }

        private void LoadDados()
        {
            try
            {
                cmbArmazem.ItemsSource = ArmazemRentatix.MostrarArmazemEmpresa().DefaultView;
                cmbArmazem.DisplayMemberPath = "Descricao";
                cmbArmazem.SelectedValuePath = "Codigo";
                // The first warehouse is selected by default, so the first load already has a
                // warehouse code to filter by.
                if (cmbArmazem.Items.Count > 0) { cmbArmazem.SelectedIndex = 0; }


                cmbFamilia.ItemsSource = FamiliaRentatix.Mostrar("").DefaultView;
                cmbFamilia.DisplayMemberPath = "Descricao";
                cmbFamilia.SelectedValuePath = "Codigo";
                // Setting the value to -1 leaves no family selected unless some row has code -1,
                // so the family filter then falls back to the combo's text.
                if (cmbFamilia.Items.Count > 0) { cmbFamilia.SelectedValue = -1; }

            }
            catch
            {

            }
        }

        void CarregarServicos()
        {
            try
            {
                DataTable dataSummary = new DataTable();

                // The family filter is the Descricao of the selected row when there is one,
                // otherwise whatever text the combo holds; the warehouse value goes through
                // Conversor.GetNumero and the search text is passed as typed.
                dt = StockRentatix.BuscarListaProduto(Conversor.GetNumero(cmbArmazem.SelectedValue), txtPesquisa.Text, true, Conversor.GetString(cmbFamilia.SelectedItem is DataRowView ? ((DataRowView)cmbFamilia.SelectedItem)["Descricao"].ToString() : cmbFamilia.Text));

                GradeProdutos.ItemsSource = dt.DefaultView;

                // The count is formatted with "n2", so 5 rows show as 5.00, using the separators
                // of the current culture.
                lblTotalProdutos.Text = "TOTAL DE SERVIÇOS: " + dt.Rows.Count.ToString("n2");

            }
            catch (Exception)
            {
            }
        }

        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarServicos();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var novoProdAdd = new ServicosAdd("0", "0", false);
                novoProdAdd.Owner = window;

                if (novoProdAdd.ShowDialog() == true)
                {
                }
            }
            catch
            {

            }
            // This call sits outside the try, so the list reloads after the dialog closes whatever
            // its result, and also after an error.
            CarregarServicos();
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeProdutos.SelectedItem != null)
                {
                    var prod = GradeProdutos.SelectedItem as DataRowView;                    
                    // The first column of the selected row is the stock key; the record it loads
                    // supplies the product code handed to the edit form.
                    var e2x = new StockRentatix(prod.Row[0]).Get(2);
                    var novoProdAdd = new ServicosAdd(e2x.Produto.Codigo.ToString(), "0", false);
                    novoProdAdd.Owner = window;

                    if (novoProdAdd.ShowDialog() == true)
                    {
                    }
                }
            }
            catch
            {
            }

            // Reloads even when nothing was selected or the dialog was cancelled.
            CarregarServicos();
        }

        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CarregarServicos();
            }
            catch
            {

            }
        }

        private void cmbFamilia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                CarregarServicos();
            }
            catch
            {

            }
        }

        private void cmbArmazem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                CarregarServicos();
            }
            catch
            {

            }
        }

        private void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeProdutos.Items.Count == 0)
                {
                    return;
                }
                DataRowView prod = GradeProdutos.SelectedItem as DataRowView;
                if (prod != null)
                {
                    // The second column of the selected row is shown in the confirmation text.
                    if (MessageBox.Show(string.Format("Deseja realmente eliminar o Serviço {0}?", prod[1]), "Eliminar Serviço", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        Eliminar();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void Eliminar()
        {
            if (GradeProdutos.Items.Count == 0)
            {
                return;
            }
            try
            {
                var prod = GradeProdutos.SelectedItem as DataRowView;
                if (prod != null)
                {
                    // Reloads the stock record by the row's first column to read its current
                    // quantity.
                    var s = new StockRentatix(prod[0]).Get(0);

                    // Any positive quantity blocks removal; for example, Qtdade 3 shows the
                    // message and returns with nothing changed.
                    if (s.Qtdade > 0)
                    {
                        MessageBox.Show("Este artigo não pode ser eliminar por ter quantidade em Stock"); return;
                    }
                    // The record is read again by its own Codigo, and removal is a status change
                    // to 0 saved with Actualizar rather than a deletion of the row.
                    var s2 = new StockRentatix(s.Codigo).Get(0);
                    s2.status = 0;
                    s2.Actualizar();
                    CarregarServicos();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
