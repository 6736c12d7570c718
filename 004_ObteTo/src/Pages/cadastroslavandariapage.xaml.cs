/*
 * Builds the laundry-side registry menu page. It offers the same entity, warehouse, finance and
 * other entries as the hotel page, plus a laundry group for piece types and brands. The
 * constructor enables each menu item once, from AcessoRentatix.TemAcesso with module "CADASTROS"
 * and one key per item. Each click handler then loads a list page into the single fContainer
 * frame. Back and forward buttons step through that frame's journal. Because access is checked
 * only at construction, a new page instance is needed before changed rights take effect.
 */
using ObteTo.Pages.Cadastros;
using System;
using System.Windows;
using System.Windows.Controls;
using ObteTo.Business;
namespace ObteTo.Pages
{
    public partial class CadastrosLavandariaPage : Page
    {
        public CadastrosLavandariaPage()
        {
            // Must follow InitializeComponent, since the menu fields it sets are assigned there
            // from the XAML. Called earlier, the first assignment would fail on a null reference,
            // the empty catch would absorb it, and every item would keep its XAML state.
            InitializeComponent();
            CarregarPermissoes();
        }

        /// <summary>
        /// Sets IsEnabled per menu item from AcessoRentatix.TemAcesso, with module "CADASTROS"
        /// throughout. The keys are literal strings, some accented ("TIPO DE PEÇAS", "CÂMBIOS") and
        /// some not ("FINANCAS", "SERVICOS"), and must be kept exactly as the permission data
        /// spells them.
        /// </summary>
        private void CarregarPermissoes()
        {
            // The single try means one throwing TemAcesso call stops the rest. For example, a
            // failure on "BANCOS" leaves the finance items after it, and every item in the laundry
            // and other groups, at their prior IsEnabled, while the page still loads.
            try
            {
                #region Menu Entidades
                // Headers and their items are checked with separate keys, so a user can hold
                // access to a header without it, or the reverse, and each state is applied as
                // returned.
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

                #region Menu Lavandaria
                // Present only on this page: the laundry header and its two items use the keys
                // "LAVANDARIA", "TIPO DE PEÇAS" and "MARCAS".
                MenuLavandaria.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "LAVANDARIA");
                menuPecas.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "TIPO DE PEÇAS");
                menuMarcas.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "MARCAS");
                #endregion

                #region Menu Outros
                MenuOutros.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "OUTROS");
                menuUnidade.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "UNIDADES");
                // Reuses the ARMAZEM key already read for the MenuArmazem header, so that header
                // and this item follow the same permission.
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
            // Navigating by relative URI loads a new instance of the target page into fContainer
            // and pushes the page being left onto the back stack. Repeated clicks on the same item
            // therefore add repeated journal entries.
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
            // GoBack throws InvalidOperationException when the journal has no back entry, so the
            // CanGoBack check turns a click on the first page shown into a no-op.
            if (fContainer.NavigationService.CanGoBack)
            {
                fContainer.NavigationService.GoBack();
            }
        }

        private void GoForward_Click(object sender, RoutedEventArgs e)
        {
            // A forward entry exists only after going back without opening another page since, so
            // this guard covers the usual case where nothing lies ahead.
            if (fContainer.NavigationService.CanGoForward)
            {
                fContainer.NavigationService.GoForward();
            }
        }
        private void menuCambios_Click(object sender, RoutedEventArgs e)
        {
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
        /// Handlers for the laundry group, enabled by the "TIPO DE PEÇAS" and "MARCAS" keys above,
        /// each load its list page into the same frame as the other entries.
        /// </summary>
        private void menuPecas_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/PecasListPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void menuMarcas_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/MarcasListPage.xaml", UriKind.RelativeOrAbsolute));
        }
    }
}
