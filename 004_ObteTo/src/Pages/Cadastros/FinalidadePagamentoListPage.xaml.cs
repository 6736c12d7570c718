/*
 * Lists payment purposes in a grid filtered by the text in txtPesquisa, and opens
 * FinalidadePagamentoAdd to add or edit rows. CarregarFinalidade runs on construction, on each
 * text change, on the search button and after each add, edit or delete that succeeds. Each time it
 * replaces dt and the grid source with a fresh query. Edit and delete take the record code from
 * column 0 of the selected row, the first column returned by SELECT *.
 */
using EvsaLin;
using ObteTo.Business.Financeiro;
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
    /// Lógica interna para FinalidadePagamentoListPage.xaml
    /// </summary>
    public partial class FinalidadePagamentoListPage : Page
    {
        /// <summary>
        /// Replaced on every reload; the grid is bound to its DefaultView.
        /// </summary>
        private DataTable dt = new DataTable();
        Window window;

        public FinalidadePagamentoListPage()
        {
            InitializeComponent();
            CarregarFinalidade();
            // Read only by the click handlers, which run after construction, so assigning it after
            // the first load still gives them an Owner.
            window = MainWindow.Instance;
        }


        /// <summary>
        /// The search text is trimmed and backslashes and single quotes are doubled before it goes
        /// into LIKE. For example, O'Neil becomes O''Neil. Empty text matches every row.
        /// </summary>
        private void CarregarFinalidade()
        {
            try
            {
                string strsql = " SELECT * FROM Finalidadepagamento where descricao like '%" + txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "%'";

                // If Select throws, the empty catch below leaves the previous grid rows and total
                // unchanged.
                dt = Conexao.Select(strsql);
                GradeFinalidade.ItemsSource = dt.DefaultView;
                // The "n2" format prints the count with two decimals, so 12 rows show as 12.00,
                // with the separator set by the culture.
                lblTotalFinalidade.Text = "TOTAL DE Finalidade: " + dt.Rows.Count.ToString("n2");

            }
            catch (Exception ex)
            {

            }
        }
        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarFinalidade();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var win = new FinalidadePagamentoAdd("0");
                win.Owner = window;
                // The grid reloads only when the dialog reports a successful save.
                if (win.ShowDialog() == true)
                {
                    CarregarFinalidade();
                }
            }
            catch { }
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With nothing selected, the click does nothing.
                if (GradeFinalidade.SelectedItem != null)
                {
                    var seleccionado = GradeFinalidade.SelectedItem as DataRowView;
                    // Column 0 is sent as the id string, and any value other than "0" opens the
                    // dialog in edit mode.
                    var win = new FinalidadePagamentoAdd(seleccionado.Row[0].ToString());
                    win.Owner = window;
                    if (win.ShowDialog() == true)
                    {
                        CarregarFinalidade();
                    }
                }
            }
            catch { }
        }
        private void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeFinalidade.SelectedItem == null)
                    return;

                var seleccionado = GradeFinalidade.SelectedItem as DataRowView;

                var msg = string.Format("Deseja realmente eliminar a Finalidade de pagamento {0}?", seleccionado["descricao"]);
                // Only an answer of No cancels; Yes goes on to the delete.
                if (MessageBox.Show(msg, "Eliminar Finalidade", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;

                // Deletes straight from the table by a numeric Codigo condition built from column
                // 0. On a false result nothing is shown and the grid is not reloaded.
                if (Conexao.Delete(ObteTo.Definicoes.Constante.Tabela.Finalidadepagamento, "Codigo=" + Utilidades.Conversor.GetNumero(seleccionado[0])))
                {
                    MessageBox.Show("Finalidade eliminada com sucesso!");
                    CarregarFinalidade();
                }
            }
            catch { }
        }

        /// <summary>
        /// Reloads on each keystroke, so the grid follows the search text without pressing the
        /// search button.
        /// </summary>
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CarregarFinalidade();
            }
            catch { }
        }
    }
}
