/*
 * Builds the stock-management menu and inner frame. The constructor shows or hides four entries
 * according to AcessoRentatix.TemAcesso, and each click handler loads a relative page URI into
 * fContainer. Unlike the finance and shift pages, no page opens on start. Back and forward only
 * move when fContainer's journal has an entry in that direction.
 */
using System;
using System.Windows;
using ObteTo.Business;

namespace ObteTo.Pages
{
    /// <summary>
    /// Interaction logic for GestaaStockPage.xaml
    /// </summary>
    public partial class GestaaStockPage : System.Windows.Controls.Page
    {
        public GestaaStockPage()
        {
            InitializeComponent();
            CarregarPermissoes();
        }

        private void CarregarPermissoes()
        {
            // Each entry is visible only when TemAcesso grants its option under the "GESTÃO STOCK"
            // section name.
            try
            {
                EntradaStock.Visibility = AcessoRentatix.TemAcesso("GESTÃO STOCK", "ENTRADA EM STOCK")
                    ? Visibility.Visible : Visibility.Collapsed;
                Inventario.Visibility = AcessoRentatix.TemAcesso("GESTÃO STOCK", "INVENTARIO")
                    ? Visibility.Visible : Visibility.Collapsed;
                Transferencia.Visibility = AcessoRentatix.TemAcesso("GESTÃO STOCK", "TRANSFERENCIAS")
                    ? Visibility.Visible : Visibility.Collapsed;
                Baixa.Visibility = AcessoRentatix.TemAcesso("GESTÃO STOCK", "BAIXA")
                    ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception)
            {
                // Any exception hides all four entries, including ones already made visible before
                // the throw, so a failed check shows no entries rather than a partial menu.
                EntradaStock.Visibility = Visibility.Collapsed;
                Inventario.Visibility = Visibility.Collapsed;
                Transferencia.Visibility = Visibility.Collapsed;
                Baixa.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Despite its generic name, this handler opens the stock-entry page, EntradaPage.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/GestaaStock/EntradaPage.xaml", UriKind.Relative));

        }
        private void BaixaItem_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/GestaaStock/BaixaPage.xaml", UriKind.Relative));

        }
        private void InventarioItem_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/GestaaStock/InventarioPage.xaml", UriKind.Relative));

        }

        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            // CanGoBack is checked first because GoBack throws when the back journal is empty;
            // GoForward below is guarded the same way.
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

        private void TransferenciaItem_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/GestaaStock/TransferenciaPage.xaml", UriKind.Relative));
        }
    }
}
