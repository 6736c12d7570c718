/*
 * Builds the shift section's menu and inner frame. Three entries are shown or hidden according to
 * AcessoRentatix.TemAcesso, and MeuTurnoPage opens in fContainer if the Turno entry is visible.
 * Each handler loads a relative page URI into the frame, and back and forward step through its
 * journal when it has entries.
 */
using System;
using System.Windows;
using ObteTo.Business;

namespace ObteTo.Pages
{
    /// <summary>
    /// Interaction logic for TurnoPage.xaml
    /// </summary>
    public partial class TurnoPage : System.Windows.Controls.Page
    {
        public TurnoPage()
        {
            InitializeComponent();
            CarregarPermissoes();
            // Only the Turno entry decides the default page. If it is hidden, the frame starts
            // empty even when TurnoGeral or Confirmacao is visible.
            if (Turno.Visibility == Visibility.Visible)
                MeuTurno_Click(null, null);
        }
        private void CarregarPermissoes()
        {
            // Exceptions are swallowed, leaving any entry not yet assigned at its XAML visibility.
            try
            {
                Turno.Visibility = AcessoRentatix.TemAcesso("TURNO", "MEU TURNO")
                    ? Visibility.Visible : Visibility.Collapsed;
                TurnoGeral.Visibility = AcessoRentatix.TemAcesso("TURNO", "TURNO GERAL")
                    ? Visibility.Visible : Visibility.Collapsed;
                Confirmacao.Visibility = AcessoRentatix.TemAcesso("TURNO", "CONMFIRMACAO")
                    ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception) { }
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

        private void MeuTurno_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Turno/MeuTurnoPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Turno_Click opens TurnoGeralPage; MeuTurnoPage is opened by MeuTurno_Click.
        /// </summary>
        private void Turno_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Turno/TurnoGeralPage.xaml", UriKind.Relative));
        }
        private void Confirmacao_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Turno/ConfirmacaoTurnoPage.xaml", UriKind.Relative));
        }
    }
}
