/*
 * Lists payment forms in a grid filtered by txtPesquisa, and opens FormaPagamentoAdd to add or
 * edit them. CarregarForma runs on construction, on every text change, on the search button and
 * after each successful add, edit or delete. Each time it replaces dt and the grid source with a
 * fresh query. Column 0 of the selected row, the first column of SELECT *, serves as the record
 * code for editing and deleting.
 */
using EvsaLin;
using static ObteTo.Business.Motor;
using MahApps.Metro.Controls;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WPFModernVerticalMenu;
using static System.Collections.Specialized.BitVector32;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Lógica interna para FormaPagamentoListPage.xaml
    /// </summary>
    public partial class FormaPagamentoListPage : Page
    {
        /// <summary>
        /// Replaced by each reload; the grid binds to its DefaultView.
        /// </summary>
        private DataTable dt = new DataTable();
        Window window;

        public FormaPagamentoListPage()
        {
            InitializeComponent();
            CarregarForma();
            // Used as Owner only in the click handlers, which run after the constructor.
            window = MainWindow.Instance;
        }


        private void CarregarForma()
        {
            try
            {
                // The search text is trimmed and backslashes and single quotes are doubled before it
                // goes into LIKE. Empty text matches every row.
                string strsql = " SELECT * FROM formapagamento where descricao like '%" + txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "%'";

                // If the query throws, the empty catch keeps the previous rows and total.
                dt = Conexao.Select(strsql);
                GradeForma.ItemsSource = dt.DefaultView;
                // With "n2" the count carries two decimals, so 7 rows show as 7.00, with the
                // separator set by the culture.
                lblTotalForma.Text = "TOTAL DE Forma: " + dt.Rows.Count.ToString("n2");

            }
            catch (Exception ex)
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
                var win = new FormaPagamentoAdd("0");
                win.Owner = window;
                // Only a true dialog result, set after a successful save, triggers a reload.
                if (win.ShowDialog() == true)
                {
                    CarregarForma();
                }
            }catch { }
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeForma.SelectedItem != null)
                {
                    var seleccionado = GradeForma.SelectedItem as DataRowView;
                    // Column 0 goes as the id string, and any value other than "0" opens the
                    // dialog in edit mode.
                    var win = new FormaPagamentoAdd(seleccionado.Row[0].ToString());
                    win.Owner = window;
                    if (win.ShowDialog() == true)
                    {
                        CarregarForma();
                    }
                }
            }
            catch { }
        }
        private void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeForma.SelectedItem == null)
                    return;

                var seleccionado = GradeForma.SelectedItem as DataRowView;

                var msg = string.Format("Deseja realmente eliminar a Forma de pagamento {0}?", seleccionado["descricao"]);
                // Only No cancels; Yes goes on to the delete.
                if (MessageBox.Show(msg, "Eliminar Forma", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;


                // The record is loaded through FormaPagamentoRentatix and removed with Eliminar. A
                // false result shows nothing and skips the reload.
                FormaPagamentoRentatix FormaPagamentoRentatix = new FormaPagamentoRentatix(seleccionado[0]).Get();
                if (FormaPagamentoRentatix.Eliminar())
                {
                    MessageBox.Show("Forma eliminada com sucesso!");
                    CarregarForma();
                }
            }
            catch { }
        }

        /// <summary>
        /// Fires on each keystroke, so the filter follows typing.
        /// </summary>
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CarregarForma();
            }
            catch { }
        }
    }
}
