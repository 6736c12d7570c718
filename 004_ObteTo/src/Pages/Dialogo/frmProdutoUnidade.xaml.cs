/*
 * Lists the sale units of one stock item's product in a grid, each with its quantity and sale
 * price, and lets the user add or remove units. LoadDados queries the unit rows for the product's
 * code and rebuilds the grid columns. The add and remove actions call LoadDados again afterwards,
 * so the grid reflects the database.
 */
using ObteTo.Business;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Lógica interna para frmProdutoUnidade.xaml
    /// </summary>
    public partial class frmProdutoUnidade : Window
    {
        /// <summary>
        /// Holds the stock item passed to the constructor. Its Produto supplies the title and the
        /// product code for every query.
        /// </summary>
        public EvsaLin.StockRentatix Stock { get; private set; } = new EvsaLin.StockRentatix();

        public frmProdutoUnidade(EvsaLin.StockRentatix stockRentatix)
        {
            InitializeComponent();
            Stock = stockRentatix;
            lblTitulo.Text = Stock.Produto.Descricao.ToUpper();
            this.LoadDados();
        }

        #region "Ações"

        /// <summary>
        /// Rebinds the grid and then clears and re-adds the columns, so repeated calls don't pile
        /// up duplicate columns. The first selected column is the unit row's code, which
        /// btnRemover_Click reads by position. Query errors are swallowed, which leaves the grid as
        /// it was.
        /// </summary>
        void LoadDados()
        {
            try
            {
                string Linha = "select produtounidade.codigo, unidades.descricao, produtounidade.qtdade, produtounidade.precovenda from produtounidade";
                Linha += " join unidades on unidades.codigo = produtounidade.codunidade where produtounidade.codproduto = " + Stock.Produto.Codigo.ToString();
                DataTable tabela = Motor.Conexao.Select(Linha);
                GradeProdutos.ItemsSource = tabela.DefaultView;
                GradeProdutos.Columns.Clear();
                GradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("Codigo"), Header = "Codigo", Visibility = Visibility.Hidden });
                GradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("descricao"), Header = "Descrição", Width = new DataGridLength(0.68, DataGridLengthUnitType.Star) });
                GradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("qtdade") { StringFormat = "N2" }, Header = "Qtdade", Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
                GradeProdutos.Columns.Add(new DataGridTextColumn { Binding = new System.Windows.Data.Binding("PrecoVenda") { StringFormat = "N2" }, Header = "Preco", Width = new DataGridLength(1, DataGridLengthUnitType.Star) });

            }
            catch
            {

            }
        }

        #endregion

        #region "********************Controle***********************"
        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        
        #endregion

        #region "Botões"

        private void btnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            frmProdutoUnidadeAdd frm = new frmProdutoUnidadeAdd(Stock.Produto, 0);
            frm.Owner = this;
            frm.ShowDialog();
            // Reloads after the add dialog closes, whatever its result.
            LoadDados();
        }

        private void btnRemover_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                if(GradeProdutos.SelectedItem != null)
                {
                    DataRowView rowView = GradeProdutos.SelectedItem as DataRowView;
                    // Loads the unit row by the code held in column 0 of the selected grid row.
                    EvsaLin.ProdutoUnidadeRentatix ProdUni = new EvsaLin.ProdutoUnidadeRentatix(Conversor.GetNumero(rowView.Row[0])).Get(1);
                    // The unit described "UNIDADE" is refused before any confirmation, so it is
                    // never deleted from here.
                    if (ProdUni.Unidade.Codigo == Motor.BuscarCodigoPelaDescricao(EvsaLin.UnidadeRentatix.Tabela, "UNIDADE"))
                    {
                        MessageBox.Show("Esta unidade não pode ser removida", "Unidade", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    if ( MessageBox.Show("Deseja realmente remover esta unidade?", "Unidade", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // Deletes only the single row with this code, then reloads the grid so the
                        // removed unit disappears.
                        Motor.Conexao.Delete(EvsaLin.ProdutoUnidadeRentatix.Tabela, $"Codigo={ProdUni.Codigo}");
                      LoadDados();
                    }
                }
               
            }
            catch
            {

            }
        }


        #endregion
    }
}
