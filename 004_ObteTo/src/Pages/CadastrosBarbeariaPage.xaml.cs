/*
 * Page whose code-behind both gates and drives a side menu: CarregarPermissoes enables or disables
 * each menu item from the answer of AcessoRentatix.TemAcesso for the "CADASTROS" module and a
 * per-item key, and each menu handler loads a different XAML page into fContainer by relative URI.
 * The back and forward buttons walk fContainer's navigation journal, which changes with every
 * Navigate call. The named controls are created from the markup, so they exist only after
 * InitializeComponent has run in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObteTo.Business;

namespace ObteTo.Pages
{
    /// <summary>
    /// Interaction logic for CadastrosBarbeariaPage.xaml
    /// </summary>
    public partial class CadastrosBarbeariaPage : Page
    {
        #region Construtores

        public CadastrosBarbeariaPage()
        {
            // Builds the element tree declared in the XAML and assigns the named fields,
            // fContainer and the menu items included. Touching any of them before this call would
            // hit null.
            InitializeComponent();
        }

        #endregion

        #region Miétodos

        /// <summary>
        /// Sets IsEnabled on nineteen menu items with one TemAcesso call each, always under the
        /// "CADASTROS" module. A true result leaves the item clickable and false disables it.
        /// </summary>
        private void CarregarPermissoes()
        {
            // Any exception from a TemAcesso call is swallowed and ends the sequence at that
            // point. Items set before the throw keep their new state, and the rest keep whatever
            // IsEnabled value they already had.
            try
            {
                MenuEntidades.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "ENTIDADES");
                menuCliente.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "CLIENTES");
                menuUtilizador.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "UTILIZADORES");
                menuFornecedor.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "FORNECEDORES");
                MenuArmazem.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "ARMAZEM");
                menuProduto.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "PRODUTOS");
                menuServico.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "SERVICOS");
                MenuFinancas.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "FINANCAS");
                menuCambios.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "CÂMBIOS");
                menuConta.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "CONTA BANCÁRIA");
                menuBancos.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "BANCOS");
                menuFinalidade.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "FINALIDADE DE PAGAMENTO");
                menuForma.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "FORMA DE PAGAMENTO");
                menuMoedas.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "MOEDAS");
                MenuOutros.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "OUTROS");
                menuUnidade.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "UNIDADES");
                // Queries the same "ARMAZEM" key as MenuArmazem above, so both items are enabled
                // or disabled together.
                menuArmazem.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "ARMAZEM");
                menuFamilia.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "FAMÍLIA");
                menuVeiculo.IsEnabled = AcessoRentatix.TemAcesso("CADASTROS", "VEICULOS");
            }
            catch (Exception)
            {
            }
        }

        private void menuCliente_Click(object sender, RoutedEventArgs e)
        {
            // The path is relative, so WPF resolves it against the application's base pack URI.
            // Each call creates a new page instance and pushes the current page onto fContainer's
            // back stack, the pattern every menu handler below repeats.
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
            // GoBack throws InvalidOperationException when the back stack is empty, so the
            // CanGoBack check turns a click on the first page into a no-op.
            if (fContainer.NavigationService.CanGoBack)
                fContainer.NavigationService.GoBack();
        }

        private void GoForward_Click(object sender, RoutedEventArgs e)
        {
            // Same guard for the forward stack, which is non-empty only after a GoBack and is
            // cleared by the next Navigate.
            if (fContainer.NavigationService.CanGoForward)
                fContainer.NavigationService.GoForward();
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

        private void menuTecnico_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Cadastros/TecnicoListPage.xaml", UriKind.RelativeOrAbsolute));
        }
        #endregion
    }
}
