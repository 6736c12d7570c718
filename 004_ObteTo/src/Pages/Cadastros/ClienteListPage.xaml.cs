/*
 * Lists the current company's active clients in a grid and runs add, edit, delete and
 * account-statement actions on the selected row. CarregarClientes rebuilds the grid from a fresh
 * query each time and puts the search box text into the SQL, so both typing and the search button
 * reload from the database. The running module decides which add or edit dialog opens: the
 * barbershop module gets its own form. Entities with code 3 or below are left out of the list and
 * refused by edit, delete and account actions. A client is deleted only when it has no documents;
 * otherwise the user can deactivate it instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Data;
using ObteTo.Business;
using ObteTo.Utilidades;
using EvsaLin;
using ObteTo.Definicoes;
namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for ClienteListPage.xaml
    /// </summary>
    public partial class ClienteListPage : Page
    {
        /// <summary>
        /// Main window instance, used as Owner of the add and edit dialogs.
        /// </summary>
        Window window;
        DataTable dt = new System.Data.DataTable();
        public ClienteListPage()
        {
            InitializeComponent();
            CarregarClientes();
            window = WPFModernVerticalMenu.MainWindow.Instance;
        }

        void CarregarClientes()
        {
            try
            {
                DataTable dtClientes = new System.Data.DataTable();
                try
                {
                    // Backslashes are doubled before quotes, so the quote escapes are not doubled
                    // a second time; a\'b becomes a\\''b and stays inside the LIKE literal.
                    string pesquisa = txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''");
                    string sql = "select entidades.Codigo, Entidades.Nome, entidades.Contribuinte, tipoentidades.Descricao as Tipo from Entidades";
                    // The left join on fornecedor, with fornecedor.codentidade is null, keeps only
                    // entities that are not suppliers. status=1 hides deactivated entities, and
                    // those with no company appear for every company. The search text matches
                    // either the name or the taxpayer number.
                    sql += $" join tipoentidades on tipoentidades.Codigo=entidades.CodTipoEntidade left join fornecedor on fornecedor.codentidade = entidades.codigo  where fornecedor.codentidade is null and entidades.status=1 and (entidades.CodEmpresa = {Motor.Empresa.Codigo} or entidades.CodEmpresa is null) and (entidades.nome like '%{pesquisa}%' or entidades.Contribuinte like '%{pesquisa}%') and entidades.Codigo > 3 ";
                    object objDados = Business.Motor.Conexao.Select(sql);
                    dtClientes = (System.Data.DataTable)objDados;
                }
                catch (Exception ex)
                {
                }
                // If the query threw, dtClientes is still the empty table, so the grid empties and
                // the total shows zero.
                GradeClientes.ItemsSource = dtClientes.DefaultView;
                // The "n2" format shows the count with two decimals, e.g. 12 clients as 12.00.
                lblTotalClientes.Text = "TOTAL DE CLIENTES: " + dtClientes.Rows.Count.ToString("n2");
            }
            catch (Exception ex)
            {

            }
        }
        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarClientes();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {



                // The barbershop module opens its own form. Both forms receive "0", which
                // ClientesAdd treats as a new client.
                if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.BARBEARIA))
                {
                    ClientesBarbeariaAdd add = new("0");
                    add.Owner = window;
                    if (add.ShowDialog() == true)
                    {
                        CarregarClientes();
                    }
                }
                else
                {
                    ClientesAdd add = new("0");
                    add.Owner = window;
                    if (add.ShowDialog() == true)
                    {
                        CarregarClientes();
                    }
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
                if (GradeClientes.SelectedItem != null)
                {
                    DataRowView selectedRow = GradeClientes.SelectedItem as DataRowView;
                    // The list query already leaves out codes of 3 or below; this guard refuses
                    // such a row if it is selected anyway.
                    if (Conversor.GetNumero(selectedRow.Row[0]) > 3)
                    {
                        if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(ModuloRentatix.Tabela, Constante.Modulos.BARBEARIA))
                        {
                            ClientesBarbeariaAdd add = new(selectedRow.Row[0].ToString());
                            add.Owner = window;
                            if (add.ShowDialog() == true)
                            {
                                CarregarClientes();
                            }
                        }
                        else
                        {


                            ClientesAdd add = new(selectedRow.Row[0].ToString());
                            add.Owner = window;
                            if (add.ShowDialog() == true)
                            {
                                CarregarClientes();
                            }
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Não é possivél editar esta entidade");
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
                if (GradeClientes.SelectedItem != null)
                {

                    DataRowView selectedRow = GradeClientes.SelectedItem as DataRowView;
                    if (Utilidades.Conversor.GetNumero(selectedRow[0]) > 3)
                    {


                        if (System.Windows.Forms.MessageBox.Show($"Deseja realmente eliminar o funcionário {selectedRow["Nome"]}?", "Eliminar cliente", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) ==
                           System.Windows.Forms.DialogResult.No)
                        {
                            return;
                        }
                        // Any document that references the entity blocks the delete, and limit 1
                        // is enough to test whether one exists.
                        string sql = $"SELECT * FROM documentos  where CodEntidade ={selectedRow[0]} limit 1";
                        DataTable dt = Business.Motor.Conexao.Select(sql);
                        if (dt.Rows.Count == 0)
                        {
                            // Rows are deleted child first: clientes, then moradas, then
                            // entidades. Each delete runs only when the one before it returned
                            // true; if one returns false, the later ones are skipped and no
                            // message appears.
                            if (Business.Motor.Conexao.Delete("clientes", "CodEntidade = " + selectedRow[0]))
                            {
                                if (Business.Motor.Conexao.Delete("moradas", "CodEntidade = " + selectedRow[0]))
                                    if (Business.Motor.Conexao.Delete("entidades", "Codigo = " + selectedRow[0]))
                                    {
                                        System.Windows.Forms.MessageBox.Show($"O Cliente {selectedRow["Nome"]} foi eliminado com sucesso!");
                                        CarregarClientes();
                                    }
                            }
                            return;
                        }

                        // When documents exist, the user is offered deactivation instead of
                        // deletion.
                        if (System.Windows.Forms.MessageBox.Show($"Não é possível eliminar o cliente {selectedRow["Nome"]} porque tem registo ao seu nome\nDeseja desativalo?", "Desativar", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) ==
                   System.Windows.Forms.DialogResult.Yes)
                        {

                            // colunas and valores are parallel lists passed to Update with the
                            // entity code. Setting status to 0 removes the entity from the list
                            // query, which needs status=1, so it disappears on reload.
                            List<string> colunas = new List<string>();
                            colunas.Add("status");
                            List<object> valores = new List<object>();
                            valores.Add("0");
                            if (Business.Motor.Conexao.Update("entidades", colunas, valores, Convert.ToInt32(selectedRow[0])))
                            {
                                System.Windows.Forms.MessageBox.Show($"O Cliente {selectedRow["Nome"]} foi eliminado com sucesso");
                                CarregarClientes();
                            }

                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Não é possivél eliminar esta entidade");
                    }

                }
            }
            catch (Exception ex)
            {
                // Shows the full exception text, including the stack trace, not only its message.
                System.Windows.Forms.MessageBox.Show($"bug:\n{ex}");
            }
        }

        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Filtering is done in SQL, so each change to the search text runs a new database
                // query.
                CarregarClientes();
            }
            catch
            {
            }
        }

        private void ContaCorrente_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeClientes.SelectedItem != null)
                {
                    DataRowView selectedRow = GradeClientes.SelectedItem as DataRowView;
                    if (Conversor.GetNumero(selectedRow.Row[0]) > 3)
                    {
                        // Passes the raw first-column value and navigates the page's host to the
                        // account page instead of opening a dialog.
                        ClienteContaCorrente cliente = new ClienteContaCorrente(selectedRow.Row[0]);

                        this.NavigationService.Navigate((cliente));
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Não é possivél ver esta conta corrente");
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
