/*
 * Builds the registrations menu for the current user and routes menu clicks to list pages shown
 * inside the embedded frame fContainer. The constructor must call CarregarPermissoes after
 * InitializeComponent, because it sets Visibility on named menu items that exist only once the
 * markup is loaded. Each group item (entities, warehouse, finance, others) is checked against
 * CADASTROS, and each of its items is checked against the group's own name. The click handlers
 * only navigate the frame, and the back and forward buttons walk the journal that those
 * navigations fill.
 */
using ObteTo.Business;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages
{
    /// <summary>
    /// Interaction logic for CadastrosPage.xaml
    /// </summary>
    public partial class CadastrosPage : Page
    {
        public CadastrosPage()
        {
            InitializeComponent();
            CarregarPermissoes();
        }
        /// <summary>
        /// Every check maps true to Visible and false to Collapsed, so a denied item takes no space
        /// in the menu. Groups pass CADASTROS as the first argument and their items pass the group
        /// name, as in TemAcesso("ENTIDADES", "CLIENTES") for the client item. The checks run in
        /// order, so if one throws, the items already set keep their new values and the rest keep
        /// their XAML state.
        /// </summary>
        private void CarregarPermissoes()
        {
            // If a check throws, every group item is collapsed, which hides all its sub-items.
            try
            {
                MenuEntidades.Visibility = AcessoRentatix.TemAcesso("CADASTROS", "ENTIDADES") ? Visibility.Visible : Visibility.Collapsed;
                menuCliente.Visibility = AcessoRentatix.TemAcesso("ENTIDADES", "CLIENTES") ? Visibility.Visible : Visibility.Collapsed;
                menuUtilizador.Visibility = AcessoRentatix.TemAcesso("ENTIDADES", "UTILIZADORES") ? Visibility.Visible : Visibility.Collapsed;
                menuFornecedor.Visibility = AcessoRentatix.TemAcesso("ENTIDADES", "FORNECEDORES") ? Visibility.Visible : Visibility.Collapsed;

                MenuArmazem.Visibility = AcessoRentatix.TemAcesso("CADASTROS", "ARMAZEM") ? Visibility.Visible : Visibility.Collapsed;
                menuProduto.Visibility = AcessoRentatix.TemAcesso("ARMAZEM", "PRODUTOS") ? Visibility.Visible : Visibility.Collapsed;
                menuServico.Visibility = AcessoRentatix.TemAcesso("ARMAZEM", "SERVICOS") ? Visibility.Visible : Visibility.Collapsed;

                // The finance items go through TemAcessoCadFin instead of TemAcesso, while their
                // group item still uses TemAcesso. The strings for these items keep their accents
                // and spaces as written.
                MenuFinancas.Visibility = AcessoRentatix.TemAcesso("CADASTROS", "FINANCAS") ? Visibility.Visible : Visibility.Collapsed;
                menuCambios.Visibility = AcessoRentatix.TemAcessoCadFin("FINANCAS", "CÂMBIOS") ? Visibility.Visible : Visibility.Collapsed;
                menuConta.Visibility = AcessoRentatix.TemAcessoCadFin("FINANCAS", "CONTA BANCÁRIA") ? Visibility.Visible : Visibility.Collapsed;
                menuBancos.Visibility = AcessoRentatix.TemAcessoCadFin("FINANCAS", "BANCOS") ? Visibility.Visible : Visibility.Collapsed;
                menuFinalidade.Visibility = AcessoRentatix.TemAcessoCadFin("FINANCAS", "FINALIDADE DE PAGAMENTO") ? Visibility.Visible : Visibility.Collapsed;
                menuForma.Visibility = AcessoRentatix.TemAcessoCadFin("FINANCAS", "FORMA DE PAGAMENTO") ? Visibility.Visible : Visibility.Collapsed;
                menuMoedas.Visibility = AcessoRentatix.TemAcessoCadFin("FINANCAS", "MOEDAS") ? Visibility.Visible : Visibility.Collapsed;

                MenuOutros.Visibility = AcessoRentatix.TemAcesso("CADASTROS", "OUTROS") ? Visibility.Visible : Visibility.Collapsed;
                menuUnidade.Visibility = AcessoRentatix.TemAcesso("OUTROS", "UNIDADES") ? Visibility.Visible : Visibility.Collapsed;
                // menuArmazem is the warehouse item under OUTROS. It differs from the group item
                // MenuArmazem only by letter case, and the two are checked separately with
                // different arguments.
                menuArmazem.Visibility = AcessoRentatix.TemAcesso("OUTROS", "ARMAZEM") ? Visibility.Visible : Visibility.Collapsed;
                menuFamilia.Visibility = AcessoRentatix.TemAcesso("OUTROS", "FAMÍLIA") ? Visibility.Visible : Visibility.Collapsed;
                menuVeiculo.Visibility = AcessoRentatix.TemAcesso("OUTROS", "VEICULOS") ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception)
            {
                // Only the four group items are reset here. Sub-items keep whatever value they had
                // when the exception was thrown.
                MenuEntidades.Visibility = Visibility.Collapsed;
                MenuArmazem.Visibility = Visibility.Collapsed;
                MenuFinancas.Visibility = Visibility.Collapsed;
                MenuOutros.Visibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// Each menu handler navigates fContainer to a relative pack URI. The Frame creates a fresh
        /// page from that XAML and pushes the previous page onto its journal, which GoBack_Click
        /// and GoForward_Click then use.
        /// </summary>
        private void menuCliente_Click(object sender, RoutedEventArgs e)
        {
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

        /// <summary>
        /// The CanGoBack guard is needed because NavigationService.GoBack throws
        /// InvalidOperationException when the journal has no back entry, as on the first page
        /// shown. GoForward_Click guards against the same case in the other direction.
        /// </summary>
        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            if (fContainer.NavigationService.CanGoBack)
            {
                fContainer.NavigationService.GoBack();
            }
        }

        private void GoForward_Click(object sender, RoutedEventArgs e)
        {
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
    }
}
