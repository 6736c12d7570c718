/*
 * Lists families in a grid filtered by the search box and lets the user add, edit or delete them.
 * CarregarFamilia is the one reload path. It runs on construction, on the search button, on every
 * change of the search text and after a dialog returns true. Adding and editing open FamiliaAdd
 * modally, owned by the main window; editing passes the first column of the selected row as the
 * family code. Deleting is refused while any product still refers to the family.
 */
using static ObteTo.Business.Motor;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for FamiliaListPage.xaml
    /// </summary>
    public partial class FamiliaListPage : Page
    {
        Window window;
        public FamiliaListPage()
        {
            InitializeComponent();
            CarregarFamilia();
            // This is set after the first load. It is used only as the Owner of the dialogs opened
            // below, so they stay above the main window.
            window = WPFModernVerticalMenu.MainWindow.Instance;
        }
        DataTable dt = new DataTable();
        void CarregarFamilia()
        {
            try
            {

                dt = EvsaLin.FamiliaRentatix.Mostrar(txtPesquisa.Text.Trim());
                GradeFamilia.ItemsSource = dt.DefaultView;
                // "n2" prints the row count with two decimals in the current culture, so 12
                // families show as 12.00 or 12,00.
                lblTotalFamilia.Text = "TOTAL DE Familia: " + dt.Rows.Count.ToString("n2");
            }
            catch (Exception ex)
            {

            }
        }
        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarFamilia();
        }
        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Pages.Cadastros.FamiliaAdd editwin = new Cadastros.FamiliaAdd();
                editwin.Owner = window;
                if (editwin.ShowDialog() == true)
                {
                    CarregarFamilia();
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


                if (GradeFamilia.SelectedItem != null)
                {
                    dynamic selItem = GradeFamilia.SelectedItem;
                    // The grid is bound to a DataView, so the selected item is a DataRowView.
                    // Row[0] is the first column of the underlying row, taken here as the family
                    // code.
                    dynamic userId = selItem.Row[0];
                    Pages.Cadastros.FamiliaAdd editwin = new Cadastros.FamiliaAdd(userId.ToString());
                    editwin.Owner = window;
                    if (editwin.ShowDialog() == true)
                    {
                        CarregarFamilia();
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


                if (GradeFamilia.SelectedItem != null)
                {
                    dynamic selItem = GradeFamilia.SelectedItem;
                    if (System.Windows.Forms.MessageBox.Show(string.Format("Deseja realmente eliminar o Familia {0}?", selItem["descricao"]), "Eliminar Familia", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }
                    // One matching product is enough to block the delete, so the query stops at
                    // the first row. The code goes through Conversor.GetNumero before it is joined
                    // into the SQL text.
                    string sql = "SELECT * FROM produtos where CodFamilia = " + Conversor.GetNumero(selItem[0]).ToString() + " limit 1";
                    DataTable Dts = new DataTable();
                    Dts = Conexao.Select(sql);
                    if (Dts.Rows.Count > 0)
                    {
                        System.Windows.Forms.MessageBox.Show(string.Format("Não é possivel eliminar o Familia {0} porque está ser usada.", selItem["descricao"]), "Eliminar Familia", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        return;
                    }

                    // The list reloads only when Delete returns true; a false result shows no
                    // message.
                    if (Conexao.Delete("Familias", "Codigo = " + Conversor.GetNumero(selItem[0]).ToString()))
                    {
                        System.Windows.Forms.MessageBox.Show("Familia eliminada com sucesso!");
                        CarregarFamilia();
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
                CarregarFamilia();
            }
            catch
            {

            }
        }
    }
}
