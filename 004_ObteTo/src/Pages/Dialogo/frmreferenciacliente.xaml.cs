/*
 * Lists clients in a grid filtered by the search text, reloading on every change to that text. The
 * chosen row is handed back through the shared Business.Motor.Carrega fields. The tipo given at
 * construction picks the source: 1 asks EvsaLin.ClientesRentatix for the list, and 2 queries
 * entidades joined with tipoentidades for the current company. A new client can be added through
 * ClientesAdd, after which the list reloads.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using WPFModernVerticalMenu;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmReferenciacliente.xaml
    /// </summary>
    public partial class frmReferenciacliente : Window
    {
        DataTable dt = new DataTable();
        private Window window;
        /// <summary>
        /// A tipo other than 1 or 2 leaves dt as an empty table, so the grid shows no rows.
        /// </summary>
        int tipo = 1;
        public frmReferenciacliente(int tipo=1)
        {
            InitializeComponent();
            this.tipo = tipo;
            CarregarClientes();
            // The window field is assigned after CarregarClientes, which does not use it. It only
            // serves as owner of the new-client dialog.
            this.window = MainWindow.Instance;
        }
        
        private void CarregarClientes()
        {
            try
            {
                if (tipo == 1)
                {
                    dt = EvsaLin.ClientesRentatix.GetListaClientes(txtPesquisa.Text.Trim(), -1);
                }
                else if (tipo == 2)
                {
                    // Backslashes and single quotes are doubled so the search text stays inside
                    // the quoted LIKE pattern; for example, a'b becomes a''b.
                    string pesquisa = txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''");
                    // The query keeps only entities with status 1, Codigo above 3 and the current
                    // company's code, whose Nome or Contribuinte contains the search text
                    // anywhere.
                    String Sql = String.Format("SELECT  entidades.Codigo, Entidades.Nome, entidades.Contribuinte, tipoentidades.Descricao as Tipo  FROM entidades \n" +
                                         "join tipoentidades on tipoentidades.Codigo=entidades.CodTipoEntidade \n" +
                                        "where status=1 and  entidades.Codigo>3 and \n" +
                                        "entidades.CodEmpresa = {0} and\n" +
                                        "(Entidades.Nome like '%{1}%' or entidades.Contribuinte like '%{2}%')  ",Business.Motor.Empresa.Codigo,pesquisa, pesquisa);
                    dt = Business.Motor.Conexao.Select(Sql);
                }
               
                GradeClientes.ItemsSource = dt.DefaultView;
                // Format n2 prints the count with two decimals, so 12 clients show as 12.00, with
                // separators that depend on the culture.
                lblTotalProdutos.Text = "TOTAL DE CLIENTES: " + dt.Rows.Count.ToString("n2");
            }
            catch (Exception ex)
            {
            }
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ObteTo.Pages.Cadastros.ClientesAdd clientesAdd = new Cadastros.ClientesAdd("0");
                clientesAdd.Owner = this.window;
                if (clientesAdd.ShowDialog() == true)
                {
                    this.CarregarClientes();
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
                // Every change to the search text runs the whole query again.
                this.CarregarClientes();
            }
            catch
            {
            }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a selected row, nothing happens and the window stays open.
                if (GradeClientes.SelectedItem != null)
                {
                    DataRowView drw = GradeClientes.SelectedItem as DataRowView;

                    // The caller reads Codigo, taken from the first column, and Descricao, taken
                    // from Nome, after a true DialogResult. These fields are shared, so a later
                    // selection overwrites them.
                    Business.Motor.Carrega.Codigo =drw[0].ToString();
                    Business.Motor.Carrega.Descricao = drw["Nome"].ToString();
                    this.DialogResult = true;
                    this.Tag = true;
                    Close();

                }
            }
            catch
            {
            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Tag = true;
            Close();
        }
    }
}
