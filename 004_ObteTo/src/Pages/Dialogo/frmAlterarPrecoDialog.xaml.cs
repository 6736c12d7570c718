/*
 * Edits the price of a stock entry's product unit. The fields are filled from
 * StockEntrada.ProdutoUnidade, and the sale price and profit are recomputed from price, the TxtIva
 * rate and cost as the price is typed. btnGuardar writes Preco and PrecoVenda back through
 * Actualizar. DialogResult becomes true only after a successful save, which is what makes the
 * calling list reload.
 */
using EvsaLin;
using ObteTo.Utilidades;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmAlterarPrecoDialog.xaml
    /// </summary>
    public partial class frmAlterarPrecoDialog : Window
    {
        private StockEntradaRentatix StockEntrada = new StockEntradaRentatix();
        private TextBox TxtPercentagem = new TextBox();

        /// <summary>
        /// Controls exist only after InitializeComponent. GetMoeda is applied to the six money
        /// fields before any value is written, and StockEntrada is set before LoadDadosEntrada
        /// reads it.
        /// </summary>
        public frmAlterarPrecoDialog(StockEntradaRentatix stockEntrada)
        {
            InitializeComponent();
            RentatixTextBoxs.GetMoeda(TxtCusto, false);
            RentatixTextBoxs.GetMoeda(TxtPrecoVenda, true);
            RentatixTextBoxs.GetMoeda(TxtPreco, false);
            RentatixTextBoxs.GetMoeda(TxtLucroKZ, true);
            RentatixTextBoxs.GetMoeda(TxtIva, true);
            RentatixTextBoxs.GetMoeda(TxtLucroP, false);

            this.StockEntrada = stockEntrada;
            lblTitulo.Text = stockEntrada.Descricao;
            LoadDadosEntrada();
        }


        /// <summary>
        /// Fills the fields from the entry's unit (the cost is the unit's, which each purchase
        /// updates, not the chosen entry's), then recalculates the sale price and profit from the
        /// current rate instead of showing the stored PrecoVenda as it is.
        /// </summary>
        private void LoadDadosEntrada()
        {
            try
            {
                // The zero check keeps the division from using a zero price.
                if (StockEntrada.ProdutoUnidade.Preco != 0)
                {
                    TxtPercentagem.Text = (StockEntrada.ProdutoUnidade.Produto.Taxa.Taxa * 100 / StockEntrada.ProdutoUnidade.Preco).ToString("N2");
                }
                else { TxtPercentagem.Text = 0.ToString("N2"); }
                TxtCusto.Text = StockEntrada.ProdutoUnidade.Custo.ToString("N2");
                TxtPreco.Text = StockEntrada.ProdutoUnidade.Preco.ToString("N2");
                TxtPrecoVenda.Text = StockEntrada.ProdutoUnidade.PrecoVenda.ToString("N2");
                TxtIva.Text = StockEntrada.ProdutoUnidade.Produto.Taxa.Taxa.ToString("N2");
                CalcularPrecoMargem();

            }
            catch { }
        }

        /// <summary>
        /// Sale price is price plus TxtIva percent of it, and profit is sale price minus cost. For
        /// example, price 1000.00 and TxtIva 14 give 1000 × 14 / 100 + 1000 = 1140.00, and cost
        /// 800.00 gives profit 340.00. Profit reads the sale price back from its N2 text, so it
        /// uses the rounded value.
        /// </summary>
        private void CalcularPrecoMargem()
        {
            try
            {
                TxtPrecoVenda.Text = (Conversor.GetDouble(TxtPreco.Text) * Conversor.GetDouble(TxtIva.Text) / 100 + Conversor.GetDouble(TxtPreco.Text)).ToString("N2");
                TxtLucroKZ.Text = (Conversor.GetDouble(TxtPrecoVenda.Text) - Conversor.GetDouble(TxtCusto.Text)).ToString("N2");
            }
            catch (Exception)
            {
            }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Price below cost is tested first, then price at or below zero; each stops the
                // save with a message and leaves the dialog open. With cost and price both 0, the
                // first test passes and the second rejects it.
                if (Conversor.GetDouble(TxtPreco.Text) < Conversor.GetDouble(TxtCusto.Text))
                {
                    MessageBox.Show("O preço do produto não pode ser inferior  ao custo.", "Alterar preço", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                if (Conversor.GetDouble(TxtPreco.Text) <= 0)
                {
                    MessageBox.Show("O Preço não deve ser inferior a zero", "Alterar preço", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                // The prices go on the entry's ProdutoUnidade. The sale price saved is the one
                // last computed into TxtPrecoVenda.
                StockEntrada.ProdutoUnidade.Preco = Conversor.GetDouble(TxtPreco.Text);
                StockEntrada.ProdutoUnidade.PrecoVenda = Conversor.GetDouble(TxtPrecoVenda.Text);
                if (!StockEntrada.ProdutoUnidade.Actualizar())
                {
                    MessageBox.Show("Não foi possível guardar o preço.", "Alterar preço", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                this.Tag = true;
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível guardar o preço: " + ex.Message, "Alterar preço", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Returning false keeps the caller from reloading.
        /// </summary>
        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Recomputes on every key release in TxtPreco, so the sale price and profit follow the
        /// typing.
        /// </summary>
        private void TxtPreco_KeyUp(object sender, KeyEventArgs e)
        {
            CalcularPrecoMargem();
        }
    }
}
