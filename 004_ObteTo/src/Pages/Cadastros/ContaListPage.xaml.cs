/*
 * Lists the current company's bank accounts, filtered by the search box, and shows their count.
 * New and edit open ContasAdd as a modal child of the main window and reload only when it returns
 * true. Deletion asks for confirmation, then checks whether any payment uses the account before
 * calling Eliminar.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Cadastros
{
    public partial class ContaListPage : Page
    {
        /// <summary>
        /// Holds the last query result, which the grid uses as its source.
        /// </summary>
        System.Data.DataTable dt = new System.Data.DataTable();
        Window window;
        public ContaListPage()
        {
            InitializeComponent();
            CarregarConta();

            // The main window becomes the Owner of every dialog opened here, so they stay above
            // it.
            window = (Window)WPFModernVerticalMenu.MainWindow.Instance;
        }

        private void CarregarConta()
        {
            try
            {
                // Lists only accounts of the current company, matching the search text anywhere in
                // Iban or in the account description. Backslashes and quotes are doubled so the
                // typed text stays inside the SQL literal.
                string sql = "select contabancaria.Codigo, bancos.Descricao, contabancaria.descricao as Conta, contabancaria.Iban, contabancaria.status from contabancaria ";
                sql += $" join bancos on bancos.codigo = contabancaria.codbanco where contabancaria.CodEmpresa = {Business.Motor.Empresa.Codigo}" +
                    $" and (Iban like'%{txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''")}%' or contabancaria.descricao like '%{txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''")}%')";
                 dt = Business.Motor.Conexao.Select(sql);
                GradeConta.ItemsSource = dt.DefaultView;
                // The count is formatted with "n2", so 5 accounts show as "5.00".
                lblTotalConta.Text = "TOTAL DE CONTA: " + dt.Rows.Count.ToString("n2");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The button, like every text change, reruns the same filtered query.
        /// </summary>
        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarConta();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ContasAdd add = new ContasAdd();

                add.Owner = window;
                // GetValueOrDefault turns a null dialog result into false, so closing the dialog
                // without saving skips the reload.
                if (add.ShowDialog().GetValueOrDefault())
                {
                    CarregarConta();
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
                if (GradeConta.SelectedItem != null)
                {
                    DataRowView dataRow = GradeConta.SelectedItem as DataRowView;
                    // Column 0 is contabancaria.Codigo, because of the column order in the select.
                    ContasAdd add = new ContasAdd(dataRow.Row[0].ToString());

                    add.Owner = window;
                    if (add.ShowDialog().GetValueOrDefault())
                    {
                        CarregarConta();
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
                if (GradeConta.SelectedItem == null)
                    return;
                DataRowView dataRow = GradeConta.SelectedItem as DataRowView;

                if (MessageBox.Show($"Deseja realmente eliminar a Conta {dataRow["descricao"]}?", "Eliminar Conta", MessageBoxButton.YesNo, MessageBoxImage.Question)
                    == MessageBoxResult.No)
                    return;
                // Only accounts with a code above 3 go on to the usage check and deletion; codes 1
                // to 3 are left untouched without a message.
                if (Utilidades.Conversor.GetNumero(dataRow[0]) > 3)
                {
                    // One payment through this account is enough to block deletion.
                    string sql = "select pagamentoconta.* from pagamentoconta join formapagamentocontabancaria on formapagamentocontabancaria.Codigo = pagamentoconta.CodFormaConta where formapagamentocontabancaria.CodConta = @p0 limit 1";
                    DataTable dt = new DataTable();
                    // The account code is bound to @p0 rather than placed into the SQL text.
                    dt = Business.Motor.Conexao.Select(sql, dataRow[0]);

                    if (dt.Rows.Count > 0)
                    {
                        MessageBox.Show($"Não é possivel eliminar a Conta {dataRow[0]} porque está ser usada.", "Eliminar Conta");
                        return;
                    }
                    // Deletion goes through ContaBancariaRentatix by code, and the list is
                    // reloaded right after.
                    EvsaLin.ContaBancariaRentatix conta = new EvsaLin.ContaBancariaRentatix(dataRow[0]);
                    conta.Eliminar();
                    CarregarConta();

                }


            }
            catch
            {
            }

        }

        /// <summary>
        /// The query runs again on every keystroke, and exceptions are discarded here.
        /// </summary>
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CarregarConta();
            }
            catch
            {
            }
        }
    }
}
