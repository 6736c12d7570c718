/*
 * Builds the finance section's menu and inner frame. The constructor shows or hides each menu
 * entry according to AcessoRentatix.TemAcesso, then opens TransferenciaValorPage in fContainer if
 * the transfer entry stayed visible. The click handlers load relative page URIs into fContainer,
 * and back and forward walk that frame's own journal.
 */
using System;
using System.Windows;
using ObteTo.Business;

namespace ObteTo.Pages
{
    /// <summary>
    /// Interaction logic for FinancasPages.xaml
    /// </summary>
    public partial class FinancasPages : System.Windows.Controls.Page
    {
        public FinancasPages()
        {
            InitializeComponent();
            CarregarPermissoes();

            // This check must follow CarregarPermissoes, because it reads the visibility that call
            // sets. Passing a null sender and null args works because the handler uses neither.
            if (Transferencia.Visibility == Visibility.Visible)
                Transferencia_Click(null, null);
        }

        private void CarregarPermissoes()
        {
            // A throw from TemAcesso is swallowed, so any entry not yet assigned keeps its XAML
            // visibility. For example, a throw on the Saft check leaves Transferencia already set.
            try
            {
                Transferencia.Visibility = AcessoRentatix.TemAcesso("FINANÇAS", "TRANSFERENCIA DE VALORES")
                    ? Visibility.Visible : Visibility.Collapsed;
                Saft.Visibility = AcessoRentatix.TemAcesso("FINANÇAS", "SAFT AO")
                    ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception) { }
        }

        private void Transferencia_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Financas/TransferenciaValorPage.xaml", UriKind.Relative));
        }

        private void Saft_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Financas/SaftAOPage.xaml", UriKind.Relative));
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
    }
}
