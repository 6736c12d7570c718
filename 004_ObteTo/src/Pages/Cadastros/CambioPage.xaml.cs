/*
 * Lists the exchange rates in GradeCambio with their origin and destination currency names and
 * symbols, filtered by text that either currency name may contain, and shows the count. New and
 * edit open CambiosAdd modally over the main window and reload when it returns true. Delete
 * confirms with a Windows Forms message box and removes the rate through CambioRentatix.
 * Exceptions in every handler are swallowed, leaving the grid as it was.
 */
namespace ObteTo.Pages.Cadastros
{
    using EvsaLin.Financeiro;
    using static ObteTo.Business.Motor;
    using MahApps.Metro.Controls;
    using ObteTo.Utilidades;
    using System;
    using System.Data;
    using System.Windows;
    /// <summary>
    /// Interação lógica para CambioPage.xam
    /// </summary>
    public partial class CambioPage
    {
        private Window window;

        DataTable dt = new DataTable();

        public CambioPage()
        {
            this.InitializeComponent();
            CarregarCambios();
            window = WPFModernVerticalMenu.MainWindow.Instance;
        }

        private void CarregarCambios()
        {
            try
            {
                string pesquisa = EscaparTexto(txtPesquisa.Text.Trim());
                // moeda is joined twice, as moeda for MoedaOrigem and as moeda2 for MoedaDestino,
                // hence the Simbolo2 and Descricao2 aliases for the destination. A left join with
                // no matching currency gives null names, and null LIKE never matches, so a rate
                // shows only when one of its currency names contains the text.
                string cmd = $@" SELECT Cambios.Codigo,moeda.Simbolo,moeda2.Simbolo as Simbolo2 ,Cambios.ValorOrigem,Cambios.ValorPretendido,moeda2.Moeda as Descricao2, moeda.Moeda as Descricao FROM Cambios  left join moeda on moeda.Codigo = Cambios.MoedaOrigem  left join moeda as moeda2 on moeda2.Codigo = Cambios.MoedaDestino  where " +
                $"moeda2.Moeda like'%{pesquisa}%' or moeda.Moeda like '%{pesquisa}%'";

                dt = Conexao.Select(cmd);

                GradeCambio.ItemsSource = dt.DefaultView;
                // "n2" gives the count two decimals in the current culture, e.g. 7 rows show as
                // 7.00 in en-US.
                lblTotalCambio.Text = "TOTAL DE CÂMBIOS: " + dt.Rows.Count.ToString("n2");


            }
            catch (Exception)
            {

            }
        }

        private static string EscaparTexto(string texto)
        {
            return (texto ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }

        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarCambios();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passing "0" opens CambiosAdd in create mode.
                CambiosAdd frm = new CambiosAdd("0");
                frm.Owner = window;
                if (frm.ShowDialog().GetValueOrDefault())
                {
                    CarregarCambios();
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
                if (GradeCambio.SelectedItem != null)
                {
                    var lin = (GradeCambio.SelectedItem as DataRowView);
                    // Codigo is the first selected column, so lin[0] is the rate's code.
                    CambiosAdd frm = new CambiosAdd(lin[0].ToString());
                    frm.Owner = window;
                    if (frm.ShowDialog().GetValueOrDefault())
                    {
                        CarregarCambios();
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
                if (GradeCambio.SelectedItem == null)
                    return;

                var lin = (GradeCambio.SelectedItem as DataRowView);

                // DataTable column lookup falls back to a case-insensitive match, so "descricao"
                // reads the Descricao alias, the origin currency name.
                if (System.Windows.Forms.MessageBox.Show($"Deseja realmente eliminar a Cambio {lin["descricao"]}?",
                    "Eliminar Cambio", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                    return;

                // Rates whose code reads as 3 or less are kept, with no message.
                if (lin[0].GetNumero() > 3)
                {
                    // No table keeps a reference to a rate (a closed document copies the currency
                    // and the counter-value), so there is no use to check before the delete.
                    CambioRentatix cambio = new CambioRentatix(lin[0]);
                    cambio.Eliminar();
                    CarregarCambios();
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
                CarregarCambios();
            }
            catch
            {

            }
        }
    }
}
