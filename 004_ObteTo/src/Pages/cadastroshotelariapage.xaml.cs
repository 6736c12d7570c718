/*
 * Builds the hotel-side registry menu page. On construction it calls AcessoRentatix.TemAcesso once
 * per menu entry and enables or disables each item from the answer. The click handlers then load
 * the matching list page into the fContainer frame. Every navigation goes through that one frame,
 * so its journal is the history the back and forward handlers walk. Permissions are read only in
 * the constructor, so a change in access rights shows only on a new instance of the page.
 */
using ObteTo.Pages.Cadastros;
using System;
using System.Windows;
using System.Windows.Controls;
using ObteTo.Business;

namespace ObteTo.Pages
{
    public partial class CadastrosHotelariaPage : Page
    {
        public CadastrosHotelariaPage()
        {
            // InitializeComponent must run first because it assigns the named menu fields and
            // fContainer from the XAML. If CarregarPermissoes ran before it, the first assignment
            // would hit a null field and the catch would swallow the error, so no item would be
            // updated.
            InitializeComponent();
            CarregarPermissoes();
        }

        /// <summary>
        /// Enables each menu item from AcessoRentatix.TemAcesso, always with module "CADASTROS" and
        /// a key per entry. The keys mix accented ("CÂMBIOS", "FAMÍLIA") and unaccented
        /// ("SERVICOS", "VEICULOS") spellings, so keep them exactly as the permission data names
        /// them.
        /// </summary>
        private void CarregarPermissoes()
        {
            // All the TemAcesso calls share one try block. If, say, the third lookup throws, the
            // first two items keep their new state and the rest keep the IsEnabled they already
            // had. The page still opens because the catch does nothing.
            try
            {
                #region Menu Entidades
                // Each Menu* header is switched by its own key, separate from its items' keys, so
                // a header's state and its items' states are set independently.
                MenuEntidades.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "ENTIDADES");
                menuCliente.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "CLIENTES");
                menuUtilizador.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "UTILIZADORES");
                menuFornecedor.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "FORNECEDORES");
                #endregion

                #region Menu Armazem
                MenuArmazem.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "ARMAZEM");
                menuProduto.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "PRODUTOS");
                menuServico.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "SERVICOS");
                #endregion
                
                #region Menu Financas
                MenuFinancas.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "FINANCAS");
                menuCambios.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "CÂMBIOS");
                menuConta.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "CONTA BANCÁRIA");
                menuBancos.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "BANCOS");
                menuFinalidade.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "FINALIDADE DE PAGAMENTO");
                menuForma.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "FORMA DE PAGAMENTO");
                menuMoedas.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "MOEDAS");
                #endregion

                #region Menu Outros
                MenuOutros.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "OUTROS");
                menuUnidade.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "UNIDADES");
                // Uses the same ARMAZEM key as the MenuArmazem header above, so one permission
                // sets both the header and this item.
                menuArmazem.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "ARMAZEM");
                menuFamilia.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "FAMÍLIA");
                menuVeiculo.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "VEICULOS");
                #endregion
            }
            catch (Exception e)
            {

            }
        }

        private void menuCliente_Click(object sender, RoutedEventArgs e)
        {
            // Frame.Navigate with a relative URI loads the XAML page from the application and
            // records the page being left in fContainer's journal. Each click creates a fresh page
            // instance rather than returning to one already open.
            fContainer.Navigate(new Uri("Pages/Cadastros/ClienteListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuFornecedor_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/FornecedorListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuUtilizador_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/UtilizadorListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuUnidade_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/UnidadeListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuArmazem_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/ArmazemListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuFamilia_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/FamiliaListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuVeiculo_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/VeiculoListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuProduto_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/ProdutoListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuServico_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/ServicoListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            // NavigationService.GoBack throws InvalidOperationException when there is no back
            // entry. The check makes a click on an empty history, for example before any menu item
            // has been opened, simply do nothing.
            if (fContainer.NavigationService.CanGoBack)
            {
                fContainer.NavigationService.GoBack();
            }
        }

        private void GoForward_Click(object sender, RoutedEventArgs e)
        {
            // Same guard for the forward direction: a forward entry exists only after GoBack has
            // been used and no new page has been opened since.
            if (fContainer.NavigationService.CanGoForward)
            {
                fContainer.NavigationService.GoForward();
            }
        }
        private void menuCambios_Click(object sender, RoutedEventArgs e)
        {
            // Unlike most targets, this is not a *ListPage, so the frame shows CambioPage
            // directly.
            fContainer.Navigate(new Uri("Pages/Cadastros/CambioPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuConta_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/ContaListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuFormaPagamento(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/FormaPagamentoListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuFinalidadePagamento(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/FinalidadePagamentoListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuMoeda_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/MeadaLisPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuBancos_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/BancoListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// menuMesas and menuLocal have handlers here but no line in CarregarPermissoes, so
        /// TemAcesso never changes their enabled state.
        /// </summary>
        private void menuMesas_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/MesaListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuLocal_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/LocalListPage.xaml", UriKind.RelativeOrAbsolute));
        }
    }
}
