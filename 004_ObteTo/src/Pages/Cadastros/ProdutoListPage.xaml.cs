/*
 * Lists a warehouse's products in a grid, filtered by search text and family, and opens the
 * dialogs that add, edit, reprice, set units for, label or import products, or sets a product's
 * status to 0. The constructor fills both combo boxes before the first query because
 * CarregarProdutos reads the selected warehouse and family to build its filter. CarregarProdutos
 * is the only place the shared DataTable is replaced and the grid rebound, so the grid and the
 * total line always show the latest query. The add, edit, price and delete paths all end by
 * calling it.
 */
using EvsaLin;
using ObteTo.Pages.Dialogo;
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
    /// Interaction logic for ProdutoListPage.xaml
    /// </summary>
    public partial class ProdutoListPage : Page
    {
        Window window;
        /// <summary>
        /// Holds the rows of the last product query; CarregarProdutos replaces it on each run and
        /// the grid binds to its DefaultView.
        /// </summary>
        private DataTable dt = new DataTable();

        public ProdutoListPage()
        {
            InitializeComponent();
            LoadDados();
            CarregarProdutos();
            // The owner window is set after the first load; only the click handlers read it, and
            // they cannot run before the constructor returns.
            window = MainWindow.Instance;
        }

        private void LoadDados()
        {
            try
            {
                // Warehouses come from ArmazemRentatix, and the first one is preselected so the
                // first product query has a warehouse code.
                cmbArmazem.ItemsSource = ArmazemRentatix.MostrarArmazemEmpresa().DefaultView;
                cmbArmazem.DisplayMemberPath = "Descricao";
                cmbArmazem.SelectedValuePath = "Codigo";
                if (cmbArmazem.Items.Count > 0)
                {
                    cmbArmazem.SelectedIndex = 0;
                }


                cmbFamilia.ItemsSource = FamiliaRentatix.Mostrar("").DefaultView; 
                cmbFamilia.DisplayMemberPath = "Descricao";
                cmbFamilia.SelectedValuePath = "Codigo";
                if (cmbFamilia.Items.Count > 0)
                {
                    // Setting SelectedValue to -1 leaves no family selected unless some row has
                    // Codigo -1, so the family filter then falls back to the combo's text.
                    cmbFamilia.SelectedValue = -1;
                }
            }
            catch { }
        }

        private void CarregarProdutos()
        {
            try
            {
                // The family filter is the selected family's Descricao, not its Codigo.
                dt = StockRentatix.BuscarListaProduto(Conversor.GetNumero(cmbArmazem.SelectedValue), txtPesquisa.Text, false, Conversor.GetString(cmbFamilia.SelectedItem is DataRowView ? ((DataRowView)cmbFamilia.SelectedItem)["Descricao"].ToString() : cmbFamilia.Text));
                GradeProdutos.ItemsSource = dt.DefaultView;

                // The count is formatted with "n2", so 1234 rows show as 1,234.00 under an English
                // culture.
                lblTotalProdutos.Text = "TOTAL DE PRODUTOS: " + dt.Rows.Count.ToString("n2");
            }
            catch (Exception ec)
            {
            }
        }

        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarProdutos();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passing "0" as the product code opens the dialog for a new product.
                ProdutosAdd Frm = new ProdutosAdd("0", "0",false);
                Frm.Owner = window;
                if (Frm.ShowDialog() == true) { }
            }
            catch { }
            // The reload sits outside the try, so it runs whatever the dialog returned and even
            // after a caught error.
            CarregarProdutos();
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeProdutos.SelectedItem != null)
                {
                    DataRowView d = (DataRowView)GradeProdutos.SelectedItem;
                    // The grid row's first column is the key handed to StockRentatix; the dialog
                    // then gets the loaded product's Codigo rather than that key.
                    StockRentatix oStock = new StockRentatix(d.Row[0]).Get(2);
                    ProdutosAdd Frm = new ProdutosAdd(oStock.Produto.Codigo.ToString(),"0",false);
                    Frm.Owner = window;
                    if (Frm.ShowDialog() == true) { }
                }
            }
            catch { }
            CarregarProdutos();
        }

        private void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty grid ends the handler before any question is asked; the confirmation
                // names the product by the row's second column.
                if (GradeProdutos.Items.Count == 0)
                    return;

                DataRowView regSel = GradeProdutos.SelectedItem as DataRowView;
                if (regSel != null)
                {
                    if (MessageBox.Show(string.Format("Deseja realmente eliminar o Serviço {0}?", regSel.Row[1]), "Eliminar Serviço",
                            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        Eliminar();
                    }
                }
            }
            catch (Exception ec)
            {
            }
        }

        /// <summary>
        /// Refuses while the stock quantity is above zero; otherwise it reloads the record by the
        /// product's Codigo, sets status to 0 and saves it, so the record is updated rather than
        /// removed, and then refreshes the grid.
        /// </summary>
        private void Eliminar()
        {
            if (GradeProdutos.Items.Count == 0)
                return;

            try
            {
                DataRowView regSel = GradeProdutos.SelectedItem as DataRowView;
                if (regSel != null)
                {
                    StockRentatix oProduto = new StockRentatix(regSel.Row[0]).Get(0);
                    if (oProduto.Qtdade > 0)
                    {
                        MessageBox.Show("Este artigo não pode ser eliminar por ter quantidade em Stock");
                        return;
                    }

                    StockRentatix oStock = new StockRentatix((object)oProduto.Codigo).Get(0);
                    oStock.status = 0;
                    oStock.Actualizar();
                    CarregarProdutos();
                }
            }
            catch (Exception ec)
            {
            }
        }

        

        /// <summary>
        /// Each text change reruns the query, so every keystroke causes a new data lookup.
        /// </summary>
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CarregarProdutos();
            }
            catch { }
        }

        private void cmbFamilia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                CarregarProdutos();
            }
            catch { }
        }

        private void cmbArmazem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                CarregarProdutos();
            }
            catch { }
        }

        private void Preco_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeProdutos.SelectedItem != null)
                {
                    DataRowView d = (DataRowView)GradeProdutos.SelectedItem;
                    StockRentatix oStock = new StockRentatix(d.Row[0]).Get(2);
                    // The loaded stock object itself goes to the price dialog, and the grid
                    // reloads afterwards to show any change.
                    AlterarPreco Frm = new AlterarPreco(oStock);
                    Frm.Owner = window;
                    if (Frm.ShowDialog() == true) { }
                }
            }
            catch { }
            CarregarProdutos();
        }

        private void Unidade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeProdutos.SelectedItem != null)
                {
                    DataRowView d = (DataRowView)GradeProdutos.SelectedItem;
                    StockRentatix oStock = new StockRentatix(d.Row[0]).Get(2);
                    // The unit dialog also receives the loaded stock object; no grid reload
                    // follows it.
                    ObteTo.Pages.Dialogo.frmProdutoUnidade Frm = new ObteTo.Pages.Dialogo.frmProdutoUnidade(oStock);
                    Frm.Owner = window;
                    if (Frm.ShowDialog() == true) { }
                }
            }
            catch { }
      
        }

        /// <summary>
        /// Etiquetas dos produtos do armazém escolhido (frmEtiquetas → frmRelatorioView).
        /// </summary>
        private void Etiquetas_Click(object sender, RoutedEventArgs e)
        {
            // The selected warehouse code, which is null when nothing is selected, is passed to
            // the label dialog.
            new ObteTo.Pages.Dialogo.frmEtiquetas(cmbArmazem.SelectedValue) { Owner = window }.ShowDialog();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnImportar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The message shows the column order the import file must follow, with a zero
                // quantity marking a product for quotes.
                System.Windows.Forms.MessageBox.Show("[0] = Família (categoria)\r\n[1] = Descrição\r\n[2] = Quantidade (se zero → produto para orçamento)\r\n[3] = Preço de venda\r\n[4] = Custo", "Importar");
                using (System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog())
                {
                    ofd.Title = "Selecione o arquivo de backup";

                    if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        string caminhoArquivo = ofd.FileName;

                        bool incluirQtd = false;
                        // Answering Yes sets incluirQtd, which is passed to ImportarProduto along
                        // with the chosen file path.
                        if (System.Windows.Forms.MessageBox.Show("Deseja Incluir a quantidade em stock", "Importar", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                        {
                            incluirQtd = true;
                        }

                        try
                        {
                            // Import errors are reported with their message, while errors
                            // elsewhere in the handler are dropped by the outer catch.
                            ObteTo.Business.Motor.Conexao.ImportarProduto(caminhoArquivo, incluirQtd);
                        }
                        catch (Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show("Erro ao importar: " + ex.Message);
                        }
                    }

                }
            }
            catch { }
        }
    }
}
