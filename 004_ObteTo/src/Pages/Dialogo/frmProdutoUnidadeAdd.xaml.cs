/*
 * Dialog that adds or edits one sale unit of a product, with its quantity and price. It lists
 * units in the combo box and, given a positive record code, loads that record and locks the unit.
 * Saving validates the fields, checks for a duplicate unit, derives the sale price from the
 * product's tax and inserts the record.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmProdutoUnidadeAdd.xaml
    /// </summary>
    public partial class frmProdutoUnidadeAdd : Window
    {
        /// <summary>
        /// In edit mode this holds the loaded record; otherwise it stays default-built, and its
        /// Codigo goes to the duplicate check and the new record.
        /// </summary>
        ProdutoUnidadeRentatix ProdutoUnidade = new ProdutoUnidadeRentatix();
        private ProdutoRentatix Produto = new ProdutoRentatix();
        /// <summary>
        /// Rows keep the same order as the combo box items, so CmbUnidade.SelectedIndex is used
        /// directly as a row index.
        /// </summary>
        private System.Data.DataTable dtUnidade = new System.Data.DataTable();

        public frmProdutoUnidadeAdd(ProdutoRentatix produtoCentral, int CodProdutoUnidade)
        {
            InitializeComponent();
            Produto = produtoCentral;
            // Units are listed before the record is loaded, so its description can match an entry
            // in the combo box.
            Buscar();
            if (CodProdutoUnidade > 0)
            {
                ProdutoUnidade = new ProdutoUnidadeRentatix(CodProdutoUnidade).Get(1);
                CmbUnidade.Text = ProdutoUnidade.Unidade.Descricao;
                TxtQtdade.Text = ProdutoUnidade.Qtdade.ToString("N2");
                TxtPreco.Text = ProdutoUnidade.Preco.ToString("N2");
                // When editing, only quantity and price can change.
                CmbUnidade.IsEnabled = false;
            }
        }
        private void Buscar()
        {
            try
            {
                // If loading fails, the error is swallowed and the list stays empty.
                CmbUnidade.Items.Clear();
                dtUnidade = Motor.BuscarTabela(UnidadeRentatix.Tabela);
                for (int c = 0; c < dtUnidade.Rows.Count; c++)
                {
                    CmbUnidade.Items.Add(dtUnidade.Rows[c][UnidadeRentatix.Campos.Descricao]);
                }
            }
            catch (Exception) { }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Tag = true;
            Close();
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Collects a comma-ended label for each invalid field; a quantity or price that
                // converts to zero or less counts as invalid.
                string validar = "";
                validar += String.IsNullOrWhiteSpace(CmbUnidade.Text) ? "Unidade," : "";
                validar += Conversor.GetDouble(TxtQtdade.Text) <= 0 ? "Quantidade," : "";
                validar += Conversor.GetDouble(TxtPreco.Text) <= 0 ? "Preço de venda," : "";
                bool clair = Verificar.CaposObrigatorios(validar);
                if (!clair) return;
                // A true result stops the save with a warning.
                if (ProdutoUnidadeRentatix.VerificarUnidade(Produto.Codigo, Conversor.GetNumero(dtUnidade.Rows[CmbUnidade.SelectedIndex][EvsaLin.UnidadeRentatix.Campos.Codigo]), ProdutoUnidade.Codigo))
                {
                    MessageBox.Show("Unidade já existente", "Unidade", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                double preco = Conversor.GetDouble(TxtPreco.Text);
                ProdutoUnidadeRentatix produtounidade = new ProdutoUnidadeRentatix();
                produtounidade.Codigo = ProdutoUnidade.Codigo;
                produtounidade.Produto.Codigo = Produto.Codigo;
                produtounidade.Unidade.Codigo = Conversor.GetNumero(dtUnidade.Rows[CmbUnidade.SelectedIndex][EvsaLin.UnidadeRentatix.Campos.Codigo]);
                produtounidade.Qtdade = Conversor.GetDouble(TxtQtdade.Text);
                produtounidade.Preco = preco;
                // Adds the product's tax percentage to the entered price: price 100 with Taxa 14
                // gives 100 + 1400/100 = 114.
                produtounidade.PrecoVenda = preco + (Produto.Taxa.Taxa * preco) / 100;

                if (produtounidade.Inserir())
                {
                    DialogResult = true;
                    Tag = true;
                    Close();
                }
                else
                {
                    MessageBox.Show("Não foi possível guardar a unidade.", "Unidade", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a row lookup with SelectedIndex -1, is shown here and the
                // dialog stays open.
                MessageBox.Show(ex.Message, "Unidade", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
