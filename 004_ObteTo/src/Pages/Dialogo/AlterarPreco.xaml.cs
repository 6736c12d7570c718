/*
 * Shows a stock record's product with a grid of its units, each with sale price, unit abbreviation
 * and quantity, loaded from the database by CarregarPrecos when the window opens. Double-clicking
 * a row opens frmAlterarPrecoDialog for that row's stock entry. The grid is reloaded only when
 * that dialog returns true, so a saved price shows at once. The StockRentatix passed to the
 * constructor is the state that both the title and the query read.
 */
using EvsaLin;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for AlterarPreco.xaml
    /// </summary>
    public partial class AlterarPreco : Window
    {
        /// <summary>
        /// Replaced by the constructor argument; the query reads its Codigo and Armazem.Codigo.
        /// </summary>
        private StockRentatix StockRentatix { get; set; } = new StockRentatix();

        /// <summary>
        /// The argument must carry its Produto, which is read here outside any try block, and its
        /// Armazem, which CarregarPrecos reads. The parameter shares the property's name, so this.
        /// selects the property.
        /// </summary>
        public AlterarPreco(StockRentatix StockRentatix)
        {
            InitializeComponent();
            this.StockRentatix = StockRentatix;
            txtArtigo.Text = StockRentatix.Produto.Descricao;
            CarregarPrecos();
        }

        /// <summary>
        /// Returns one row per product unit for this stock record and warehouse. The left joins and
        /// the "is null" state test keep units that have no stock entry or document. The quantity is
        /// the sum over the unit's entries; a unit with none shows the stock total. Errors are
        /// swallowed, so a failed load shows no message.
        /// </summary>
        private void CarregarPrecos()
        {
            try
            {
                // The placeholders are {0}, the id of the closed document state, {1}, the stock
                // code, and {2}, the warehouse code, and string.Format writes their values into
                // the text. Grouping by produtounidade.Codigo gives one row per unit. The first
                // column, stockentrada.Codigo, is null for a unit with no entry and otherwise is a
                // code taken from its grouped entries. The last line starts with -- so it adds no
                // condition.
                String sql = string.Format(
                    @" SELECT stockentrada.Codigo, produtounidade.PrecoVenda,  stockentrada.Abreviatura as Unidade, if(sum(stockentrada.Actual) is null, 
                  stock.qtdade, sum(stockentrada.ActuaL)) as quanti FROM produtounidade
                                    left join stockentrada on produtounidade.Codigo = stockentrada.CodProdutoUnidade
                                    inner join produtos on produtos.Codigo= produtounidade.CodProduto
                                    join stock on stock.CodProduto = produtos.Codigo
                                    left join documentos on documentos.codigo = stockentrada.CodDocumento
                                    where (documentos.codEstado={0} 
                                    or documentos.codEstado is null)
                                    and stock.Codigo={1}
                                    and stock.CodArmazem={2}
                                    group by produtounidade.Codigo
                                    -- and (stockentrada.Actual!=0.00 or produtos.Servico=1) ",
                    EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO)
                    , StockRentatix.Codigo
                    , StockRentatix.Armazem.Codigo
                );

                DataTable table = ObteTo.Business.Motor.Conexao.Select(sql);
                GradeProdutos.ItemsSource = table.DefaultView;
                // Columns are cleared first because each reload after a saved price adds them
                // again. Codigo gets no column but stays in the row for the double-click handler.
                GradeProdutos.Columns.Clear();
                GradeProdutos.Columns.Add(new DataGridTextColumn
                {
                    Binding = new System.Windows.Data.Binding("PrecoVenda"),
                    Header = "PrecoVenda",
                    Width = new DataGridLength(1, DataGridLengthUnitType.Star)
                });
                GradeProdutos.Columns.Add(new DataGridTextColumn
                {
                    Binding = new System.Windows.Data.Binding("Unidade"),
                    Header = "Unidade",
                    Width = new DataGridLength(1, DataGridLengthUnitType.Star)
                });
                GradeProdutos.Columns.Add(new DataGridTextColumn
                {
                    Binding = new System.Windows.Data.Binding("quanti") { StringFormat = "N2" },
                    Header = "quanti",
                    Width = new DataGridLength(1, DataGridLengthUnitType.Star)
                });
                // Removing before adding keeps exactly one handler however often the grid reloads.
                // Without it, each reload would add another and one double-click would open the
                // dialog several times.
                GradeProdutos.MouseDoubleClick -= GradeProdutos_MouseDoubleClick;
                GradeProdutos.MouseDoubleClick += GradeProdutos_MouseDoubleClick;
            }
            catch { }
        }

        /// <summary>
        /// Row[0] is the stockentrada.Codigo from the query and is used to load the entry before
        /// the price dialog opens. That dialog returns true only after a successful save. Errors
        /// here are swallowed.
        /// </summary>
        private void GradeProdutos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (GradeProdutos.SelectedItem != null)
                {
                    DataRowView r = GradeProdutos.SelectedItem as DataRowView;
                    StockEntradaRentatix stock = new StockEntradaRentatix(r.Row[0]).Get(2);
                    frmAlterarPrecoDialog caixa = new frmAlterarPrecoDialog(stock);

                    if (caixa.ShowDialog() == true)
                    {
                        CarregarPrecos();
                    }
                }
            }
            catch { }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
