/*
 * Shows the banks whose description contains the search text in GradeBanco, with a count, and
 * reloads that list after each change made from here. New and edit open BancosAdd as a modal
 * dialog owned by the main window and reload only when it returns true. Delete asks for
 * confirmation, then removes a bank whose code is above 3 only when no contabancaria row points at
 * it. The handlers swallow exceptions, so a failure leaves the grid as it was.
 */
namespace ObteTo.Pages.Cadastros
{
    using EvsaLin;
    using EvsaLin.Financeiro;
    using static ObteTo.Business.Motor;
    using MahApps.Metro.Controls;
    using ObteTo.Utilidades;
    using System;
    using System.Data;
    using System.Windows;
    /// <summary>
    /// Interação lógica para BancoListPage.xam
    /// </summary>
    public partial class BancoListPage
    {
        /// <summary>
        /// Main window instance, set in the constructor and used as Owner of every dialog opened
        /// here.
        /// </summary>
        private Window window;

        DataTable dt = new DataTable();

        public BancoListPage()
        {
            this.InitializeComponent();
            CarregarBancos();
            window = WPFModernVerticalMenu.MainWindow.Instance;
        }

        private void CarregarBancos()
        {
            try
            {
                // The search text is trimmed, escaped and put between % wildcards, so an empty box
                // gives like '%%' and lists every row with a non-null description.
                dt = Conexao.Select("select * from " + BancoRentatix.Tabela +
                    " where descricao like '%" + EscaparTexto(txtPesquisa.Text.Trim()) + "%'");

                GradeBanco.ItemsSource = dt.DefaultView;
                // The count is formatted with "n2" in the current culture, so it carries two
                // decimals, e.g. 1234 rows show as 1,234.00 in en-US.
                lblTotalBanco.Text = "TOTAL DE BANCOS: " + dt.Rows.Count.ToString("n2");
            }
            catch (Exception)
            {

            }
        }

        private static string EscaparTexto(string texto)
        {
            // Null becomes empty, and each backslash and single quote is doubled so the value
            // stays inside the quoted literal, e.g. O'Neil becomes O''Neil.
            return (texto ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }

        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarBancos();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BancosAdd frm = new BancosAdd();
                frm.Owner = window;
                if (frm.ShowDialog().GetValueOrDefault())
                {
                    CarregarBancos();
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
                if (GradeBanco.SelectedItem != null)
                {
                    var lin = (GradeBanco.SelectedItem as DataRowView);
                    // Column 0 of the selected row, the first column of the select * result, is
                    // passed as the id; any id other than "0" puts BancosAdd in edit mode.
                    BancosAdd frm = new BancosAdd(lin.Row[0].ToString());
                    frm.Owner = window;
                    if (frm.ShowDialog().GetValueOrDefault())
                    {
                        CarregarBancos();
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
                if (GradeBanco.SelectedItem == null)
                    return;

                var lin = (GradeBanco.SelectedItem as DataRowView);

                if (MessageBox.Show($"Deseja realmente eliminar a Banco {lin["descricao"]}?", "Eliminar Banco", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;

                // Rows whose code reads as 3 or less pass the confirmation but are never deleted,
                // and no message says so.
                if (lin[0].GetNumero() > 3)
                {

                    // A single bank account of this bank is enough to block deletion, hence
                    // limit 1.
                    var proc = "select * from contabancaria where contabancaria.CodBanco = @p0 limit 1";
                    DataTable dt = new DataTable();
                    dt = Conexao.Select(proc, lin[0]);
                    if (dt.Rows.Count > 0)
                    {
                        MessageBox.Show($"Não é possivel eliminar a Banco {lin[0]} porque está ser usada.", "Eliminar Banco");
                        return;
                    }
                    else
                    {
                        // Reached only when the lookup above found no account; the grid is then
                        // reloaded without the deleted bank.
                        Conexao.Delete("bancos", "Codigo = " + lin[0]);
                        CarregarBancos();
                    }
                }
            }
            catch
            {

            }
        }

        private void txtPesquisa_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Runs the query on every keystroke, so the grid follows the box without the
                // search button.
                CarregarBancos();
            }
            catch
            {

            }
        }
    }
}
