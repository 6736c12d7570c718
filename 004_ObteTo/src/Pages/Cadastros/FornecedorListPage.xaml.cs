/*
 * Lists suppliers in a grid filtered by the search box and opens FornecedoresAdd modally to add or
 * edit one, reloading when the dialog returns true. The grid's first column is used as the entity
 * code for editing and deleting. A supplier is deleted only when no document refers to its entity
 * code; otherwise the page offers to set the entity's status to "0" instead. Unlike the other
 * handlers, the delete handler shows any failure to the user with the full exception text.
 */
using ObteTo.Business;
using ObteTo.Utilidades;
using Forms = System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for FornecedorListPage.xaml
    /// </summary>
    public partial class FornecedorListPage : Page
    {
        Window window;


        public FornecedorListPage()
        {
            InitializeComponent();
            CarregarFornecedores();
            window = WPFModernVerticalMenu.MainWindow.Instance;

        }

        DataTable dt = new DataTable();

        private void CarregarFornecedores()
        {
            try
            {

                // The trimmed search text is passed with -1 as the second argument, and the
                // returned table replaces the previous one as the grid source.
                dt = FornecedorRentatix.GetListaFornecedores(txtPesquisa.Text.Trim(), -1);
                GradeFornecedores.ItemsSource = dt.DefaultView;
                lblTotalFornecedores.Text = "TOTAL DE Fornecedores: " + dt.Rows.Count.ToString("n2");
            }
            catch (Exception ex)
            {

            }
        }

        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarFornecedores();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passing "0" makes FornecedoresAdd open as a new supplier.
                var editwin = new FornecedoresAdd("0");
                editwin.Owner = window;
                if (editwin.ShowDialog() == true)
                {
                    CarregarFornecedores();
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


                if (GradeFornecedores.SelectedItem != null)
                {
                    dynamic selItem = GradeFornecedores.SelectedItem;
                    dynamic userId = selItem.Row[0];
                    var editwin = new FornecedoresAdd(userId.ToString());
                    editwin.Owner = window;
                    if (editwin.ShowDialog() == true)
                    {
                        CarregarFornecedores();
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

                if (GradeFornecedores.SelectedItem == null)
                    return;
                dynamic selItem = GradeFornecedores.SelectedItem;
                if (Forms.MessageBox.Show(string.Format("Deseja realmente eliminar o funcionário {0}?", selItem["Nome"]), "Eliminar cliente", Forms.MessageBoxButtons.YesNo, Forms.MessageBoxIcon.Question) == Forms.DialogResult.No)
                    return;

                // Any document whose CodEntidade matches the selected code makes the supplier
                // count as in use. The query only needs to know whether one such row exists.
                string sql = $"SELECT * FROM documentos  where CodEntidade ={Conversor.GetNumero(selItem[0])} limit 1";
                DataTable Dts = new DataTable();
                Dts = Motor.Conexao.Select(sql);
                if (Dts.Rows.Count == 0)
                {
                    // Rows are removed from Fornecedor, then moradas, then entidades, and each
                    // step runs only when the previous Delete returned true. A false result stops
                    // the chain with no message and leaves the later tables untouched. The grid is
                    // reloaded only after all three deletes succeed.
                    if (Motor.Conexao.Delete("Fornecedor",
                       "CodEntidade = " + Conversor.GetNumero(selItem[0]).ToString()))
                    {
                        if (Motor.Conexao.Delete("moradas",
                      "CodEntidade = " + Conversor.GetNumero(selItem[0]).ToString()))
                        {
                            if (Motor.Conexao.Delete("entidades",
                          "Codigo = " + Conversor.GetNumero(selItem[0]).ToString()))
                            {
                                Forms.MessageBox.Show(string.Format("O Cliente {0} foi eliminado com sucesso!", selItem["Nome"]));

                                CarregarFornecedores();
                            }
                        }

                    }
                }
                else
                {
                    if (Forms.MessageBox.Show($"Não é possível eliminar o cliente {selItem["Nome"]} porque tem registo ao seu nome\nDeseja desativalo?", "Eliminar cliente", Forms.MessageBoxButtons.YesNo, Forms.MessageBoxIcon.Question) == Forms.DialogResult.Yes)
                    {

                        // camp and valo are matched by position, so status receives "0". The row
                        // is chosen by the selected code, converted with Convert.ToInt32.
                        List<string> camp = new List<string>();
                        camp.Add("status");


                        List<object> valo = new List<object>();
                        valo.Add("0");



                        if (Motor.Conexao.Update("entidades", camp, valo, Convert.ToInt32(selItem[0])))
                        {
                            Forms.MessageBox.Show($"O Cliente {selItem["Nome"]} foi eliminado com sucesso");

                            CarregarFornecedores();
                        }
                    }
                }

            }
            catch (Exception Erro)
            {
                System.Windows.Forms.MessageBox.Show($"bug:\n{Erro}");
            }
        }

        /// <summary>
        /// Every edit of the search text runs a new query and rebuilds the grid.
        /// </summary>
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CarregarFornecedores();
            }
            catch
            {

            }
        }
    }
}
