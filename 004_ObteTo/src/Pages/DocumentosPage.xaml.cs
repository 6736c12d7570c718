/*
 * Shows the documents menu, hides entries the user has no access to, and loads document pages into
 * the frame fContainer. Both constructors run CarregarPermissoes after InitializeComponent, and
 * the two-int one then opens a receipt or supplier payment page for a given code. The POS item
 * hides the calling window and opens the POS window modally over it. The other items navigate the
 * frame, and the back and forward buttons walk its journal.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages
{
    /// <summary>
    /// Interaction logic for DocumentosPage.xaml
    /// </summary>
    public partial class DocumentosPage : Page
    {
        /// <summary>
        /// Set by the Window constructor, or by MainWindow right after the PageOpen constructor.
        /// MenuItem_Click hides it and makes it the owner of the POS window.
        /// </summary>
        public Window _formChamador;
        public DocumentosPage(Window formChamador)
        {
            InitializeComponent();
            _formChamador = formChamador;
            CarregarPermissoes();
        }

        /// <summary>
        /// This constructor leaves _formChamador null. PageOpen 1 opens ReciboPage and 2 opens
        /// PagamentoFornecedor, each given Codigo; any other value shows no page.
        /// </summary>
        public DocumentosPage(int PageOpen, int Codigo)
        {
            InitializeComponent();
            CarregarPermissoes();
            if (PageOpen == 1)
            {
                Pages.Documentos.ReciboPage z = new Pages.Documentos.ReciboPage(Codigo);
                fContainer.Navigate(z);
            }
            else if (PageOpen == 2)
            {
                Pages.Documentos.PagamentoFornecedor z = new Pages.Documentos.PagamentoFornecedor(Codigo);
                fContainer.Navigate(z);
            }

        }

        /// <summary>
        /// Here denied items are collapsed rather than disabled, and PagamentoFornecedor is checked
        /// as well. If a check throws, the exception is swallowed and later items keep their XAML
        /// visibility.
        /// </summary>
        private void CarregarPermissoes()
        {
            try
            {
                Pos.Visibility = Business.AcessoRentatix.TemAcesso("DOCUMENTOS", "POS") ? Visibility.Visible : Visibility.Collapsed;
                Emitidos.Visibility = Business.AcessoRentatix.TemAcesso("DOCUMENTOS", "EMITIDOS") ? Visibility.Visible : Visibility.Collapsed;
                Recibos.Visibility = Business.AcessoRentatix.TemAcesso("DOCUMENTOS", "RECIBO") ? Visibility.Visible : Visibility.Collapsed;
                NotaPagamento.Visibility = Business.AcessoRentatix.TemAcesso("DOCUMENTOS", "NOTA DE PAGAMENTO") ? Visibility.Visible : Visibility.Collapsed;
                Deposito.Visibility = Business.AcessoRentatix.TemAcesso("DOCUMENTOS", "DEPOSITO NA CONTA CORRENTE") ? Visibility.Visible : Visibility.Collapsed;
                PagamentoFornecedor.Visibility = Business.AcessoRentatix.TemAcesso("DOCUMENTOS", "PAGAMENTO FORNECEDOR") ? Visibility.Visible : Visibility.Collapsed;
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

        /// <summary>
        /// The order matters. The caller is hidden first, then the sales-point cache is loaded for
        /// the current module and company code. The POS window is then built from the cached
        /// document type and shown modally with the caller as owner, so this call returns only
        /// after the POS window closes.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            _formChamador.Hide();
            Business.Motor.CachePostodevend.LoadCache(Business.Motor.Modulo, Business.Motor.Empresa.Codigo);
            Pages.Documentos.POSWindows z = new Pages.Documentos.POSWindows(new EvsaLin.TipoDocumentoRentatix(Rentatix.Cache.CachePostodevenda.Documento).Get());
            z.Owner = _formChamador;
            z.ShowDialog();
        }

        private void Deposito_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Documentos/DepositoContaCorrente.xaml", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Callable from outside the page; it navigates the frame to the product return page.
        /// </summary>
        public void Devolucao()
        {
            fContainer.Navigate(new Uri("Pages/Documentos/DevolucaoProdutoPage.xaml", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// The Can* checks avoid the exception NavigationService throws when no journal entry
        /// exists in that direction.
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

        private void PagamentoFornecedor_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Documentos/PagamentoFornecedor.xaml", UriKind.RelativeOrAbsolute));
        }
    }
}
