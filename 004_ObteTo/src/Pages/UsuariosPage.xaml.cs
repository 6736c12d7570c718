/*
 * Builds the users section's menu and inner frame. The profile and password entries are shown or
 * hidden according to AcessoRentatix.TemAcesso, and each handler loads a relative page URI into
 * fContainer. No page opens on start, and back and forward only move when the frame's journal
 * allows.
 */
using System;
using System.Windows;
using ObteTo.Business;

namespace ObteTo.Pages
{
    /// <summary>
    /// Interaction logic for UsuariosPage.xaml
    /// </summary>
    public partial class UsuariosPage : System.Windows.Controls.Page
    {
        public UsuariosPage()
        {
            InitializeComponent();
            CarregarPermissoes();
        }

        private void CarregarPermissoes()
        {
            // A throw is swallowed, so an entry not yet assigned keeps its XAML visibility.
            try
            {
                Perfil.Visibility = AcessoRentatix.TemAcesso("USUARIOS", "PERFIL DE USUARIOS")
                    ? Visibility.Visible : Visibility.Collapsed;
                AlterarSenha.Visibility = AcessoRentatix.TemAcesso("USUARIOS", "ALTERAR SENHA")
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
        private void AlterarSenha_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Usuarios/AlterarSenhaPage.xaml", UriKind.Relative));

        }

        /// <summary>
        /// Despite its generic name, this handler opens PerfilPage.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new Uri("Pages/Usuarios/PerfilPage.xaml", UriKind.Relative));

        }
    }
}
