/*
 * Hosts the document pages in the frame fContainer and opens the point-of-sale windows as modal
 * dialogs over the hosting window. The Window constructor stores the caller and disables buttons
 * the user has no access to. The two-int constructor instead opens a receipt or supplier payment
 * page for a given code straight away, and learns its window only once the page is loaded. Menu
 * handlers navigate the frame by URI. The two POS handlers hide the host window, load the
 * sales-point cache and show the chosen POS window with the host as owner.
 */
using ObteTo.Pages.Documentos;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages
{
    /// <summary>
    /// Interaction logic for DocumentosHoteleiro.xaml
    /// </summary>
    public partial class DocumentosHoteleiro : Page
    {
        /// <summary>
        /// Window that hosts this page. The POS handlers hide it and make it the owner of the POS
        /// window. The one-argument constructor sets it; the two-int one takes the window that
        /// shows the page, once loaded.
        /// </summary>
        private Window _formChamador;
        public DocumentosHoteleiro(Window formChamador)
        {
            InitializeComponent();
            _formChamador = formChamador;
            CarregarPermissoes();
        }

        /// <summary>
        /// PageOpen 1 opens ReciboPage and 2 opens PagamentoFornecedor, each built with Codigo; any
        /// other value leaves the frame empty. Passing a page instance rather than a URI is what
        /// lets the constructor argument reach the page.
        /// </summary>
        public DocumentosHoteleiro(int PageOpen, int Codigo)
        {
            InitializeComponent();
            // On this path _formChamador stays null until Loaded fires, so the POS handlers depend
            // on the page having already been loaded into a window.
            this.Loaded += (s, e) => _formChamador = Window.GetWindow(this);
            if (PageOpen == 1)
            {
                ReciboPage z = new ReciboPage(Codigo);
                fContainer.Navigate(z);
            }
            else if (PageOpen == 2)
            {
                PagamentoFornecedor z = new PagamentoFornecedor(Codigo);
                fContainer.Navigate(z);
            }

        }

        /// <summary>
        /// Permissions here set IsEnabled, so denied buttons stay visible but greyed out. If a
        /// check throws, the exception is swallowed and the remaining buttons keep their XAML
        /// state.
        /// </summary>
        private void CarregarPermissoes()
        {
            try
            {
                Pos.IsEnabled = Business.AcessoRentatix.TemAcesso("DOCUMENTOS", "POS");
                Emitidos.IsEnabled = Business.AcessoRentatix.TemAcesso("DOCUMENTOS", "EMITIDOS");
                Recibos.IsEnabled = Business.AcessoRentatix.TemAcesso("DOCUMENTOS", "RECIBO");
                NotaPagamento.IsEnabled = Business.AcessoRentatix.TemAcesso("DOCUMENTOS", "NOTA DE PAGAMENTO");
                Deposito.IsEnabled = Business.AcessoRentatix.TemAcesso("DOCUMENTOS", "DEPOSITO NA CONTA CORRENTE");
            }
            catch (Exception) { }
        }

        private void Emitidos_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Documentos/EmitidosPages.xaml", UriKind.RelativeOrAbsolute));
        }

        private void Recibos_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Documentos/ReciboPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void NotaPagamento_Click(object sender, RoutedEventArgs e)

        {
            fContainer.Navigate(new Uri("Pages/Documentos/NotaPagamentoPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Deposito_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Documentos/DepositoContaCorrente.xaml", UriKind.RelativeOrAbsolute));
        }

        public void Devolucao()
        {
            fContainer.Navigate(new Uri("Pages/Documentos/DevolucaoProdutoPage.xaml", UriKind.RelativeOrAbsolute));
        }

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

        private void PagamentoFornecedor_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Documentos/PagamentoFornecedor.xaml", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Hiding the caller comes before ShowDialog, which blocks until the POS window closes. The
        /// cache load runs before the document type is read from
        /// Rentatix.Cache.CachePostodevenda.Documento to build the window. menuHoteleiro_Click
        /// follows the same steps with POSWindows.
        /// </summary>
        private void menuRestaurante_Click(object sender, RoutedEventArgs e)
        {
            _formChamador.Hide();
            MessageBox.Show("Erro de configuração", "Erro", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            Business.Motor.CachePostodevend.LoadCache(Business.Motor.Modulo, Business.Motor.Empresa.Codigo);
            POSRestauranteWindows z = new POSRestauranteWindows(new EvsaLin.TipoDocumentoRentatix(Rentatix.Cache.CachePostodevenda.Documento).Get());
            z.Owner = _formChamador;
            z.ShowDialog();
        }

        private void menuHoteleiro_Click(object sender, RoutedEventArgs e)
        {
            _formChamador.Hide();
            MessageBox.Show("Erro de configuração", "Erro", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            Business.Motor.CachePostodevend.LoadCache(Business.Motor.Modulo, Business.Motor.Empresa.Codigo);
            POSWindows z = new POSWindows(new EvsaLin.TipoDocumentoRentatix(Rentatix.Cache.CachePostodevenda.Documento).Get());
            z.Owner = _formChamador;
            z.ShowDialog();
        }
    }
}
