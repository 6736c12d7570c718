using ObteTo.Pages.Relatorios;
using System.Windows;
using System.Windows.Controls;

namespace WPFModernVerticalMenu
{
    /// <summary>
    /// A janela dos relatórios: uma aba por página de Pages/Relatorios, criada quando se abre.
    /// </summary>
    public partial class MainRelatorios : Window
    {
        public MainRelatorios()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Abre nos produtos: separador 1 mostra os produtos expirados e 2 os que estão por expirar.
        /// </summary>
        public MainRelatorios(int separador) : this()
        {
            frameProdutos.Content = new RelatorioProdutosPage(separador);
            tcRelatorios.SelectedItem = tabProdutos;
        }

        private void tcRelatorios_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != tcRelatorios || !(tcRelatorios.SelectedItem is TabItem aba) || !(aba.Content is Frame frame) || frame.Content != null)
                return;
            switch (aba.Tag.ToString())
            {
                case "Comercio": frame.Content = new RelatorioComercioPage(); break;
                case "Documentos": frame.Content = new RelatorioDocumentosPage(); break;
                case "Produtos": frame.Content = new RelatorioProdutosPage(); break;
                case "Armazem": frame.Content = new RelatorioArmamPage(); break;
                case "Financas": frame.Content = new RelatorioFinancasPage(); break;
                case "Imposto": frame.Content = new RelatorioImpostoPage(); break;
                case "Energia": frame.Content = new RelatorioEnergiaPage(); break;
                case "Lavandaria": frame.Content = new RelatorioLavandariaPage(); break;
            }
        }
    }
}
