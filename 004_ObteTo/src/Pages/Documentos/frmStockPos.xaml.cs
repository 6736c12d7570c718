/*
 * Stock management window whose menu items are enabled from the user's rights in the "GESTÃO
 * STOCK" area. Each item loads its page from Pages/GestaaStock into the fContainer frame. Custom
 * buttons close, restore or minimize the window.
 */
using ObteTo.Business;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Interaction logic for frmStockPos.xaml
    /// </summary>
    public partial class frmStockPos : Window
    {
        public frmStockPos()
        {
            InitializeComponent();
           CarregarPermissoes();
        }
        /// <summary>
        /// Rights are read once, at construction. An exception leaves the items not yet set at
        /// their XAML state.
        /// </summary>
        void CarregarPermissoes ()
        {
            try
            {
                EntradaStock.IsEnabled = AcessoRentatix.TemAcesso("GESTÃO STOCK", "ENTRADA EM STOCK");
                MenuInventario.IsEnabled = AcessoRentatix.TemAcesso("GESTÃO STOCK", "INVENTARIO");
                MenuTransferencia.IsEnabled = AcessoRentatix.TemAcesso("GESTÃO STOCK", "TRANSFERENCIAS");
                MenuBaixa.IsEnabled = AcessoRentatix.TemAcesso("GESTÃO STOCK", "BAIXA");
            }
            catch (System.Exception)
            {
            }
        }
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // This handler opens the stock entry page, despite its generic name.
            fContainer.Navigate(new System.Uri("Pages/GestaaStock/EntradaPage.xaml", System.UriKind.Relative));
        }

        private void BaixaItem_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new System.Uri("Pages/GestaaStock/BaixaPage.xaml", System.UriKind.Relative));
        }

        private void InventarioItem_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new System.Uri("Pages/GestaaStock/InventarioPage.xaml", System.UriKind.Relative));
        }

        private void TransferenciaItem_Click(object sender, RoutedEventArgs e)
        {
            fContainer.Navigate(new System.Uri("Pages/GestaaStock/TransferenciaPage.xaml", System.UriKind.Relative));
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The window must be opened with Owner set, because closing shows the owner again
            // first.
            Owner.Show();
            Close();
        }

        private void btnRestore_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Toggles between Normal and Maximized; from Minimized it also goes to Normal.
            if (this.WindowState == System.Windows.WindowState.Normal)
                this.WindowState = System.Windows.WindowState.Maximized;
            else
                this.WindowState = System.Windows.WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
    }
}
