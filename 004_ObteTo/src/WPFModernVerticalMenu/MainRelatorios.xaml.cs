/*
 * Builds the reports window as a tab control whose tabs are keyed by their Tag. The constructor
 * hides each tab the user has no permission for and selects the first one left visible. The
 * SelectionChanged handler creates a tab's page in its Frame only the first time that tab is
 * chosen. A second constructor opens on the products report with a given view.
 */
using ObteTo.Business;
using ObteTo.Pages.Relatorios;
using ObteTo.Utilidades;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WPFModernVerticalMenu
{
    /// <summary>
    /// A janela dos relatórios: uma aba por página de Pages/Relatorios, criada quando se abre.
    /// </summary>
    public partial class MainRelatorios : Window
    {
        /// <summary>
        /// Maps each tab's Tag to its permission. A Tag that is missing here makes the constructor
        /// throw KeyNotFoundException, so a new tab needs an entry here and a case in the switch.
        /// </summary>
        static readonly Dictionary<string, string> Permissoes = new Dictionary<string, string>
        {
            { "Comercio", AcessoRentatix.Acessos.Relatorios.COMÉRCIO }, { "Documentos", AcessoRentatix.Acessos.Relatorios.DOCUMENTOS },
            { "Produtos", AcessoRentatix.Acessos.Relatorios.PRODUTOS }, { "Armazem", AcessoRentatix.Acessos.Relatorios.ARMAZENS },
            { "Financas", AcessoRentatix.Acessos.Relatorios.FINANCA }, { "Imposto", AcessoRentatix.Acessos.Relatorios.IMPOSTO },
            { "Energia", AcessoRentatix.Acessos.Relatorios.ENERGIA }, { "Lavandaria", AcessoRentatix.Acessos.Relatorios.LAVANDARIA },
        };

        public MainRelatorios()
        {
            InitializeComponent();
            // Each tab only with its permission under RELATORIOS, as MainWindow.CarregarPermissoes
            // does for its menu; the first tab shown is selected.
            foreach (TabItem aba in tcRelatorios.Items)
                aba.Visibility = AcessoRentatix.TemAcessoPrincipal(AcessoRentatix.Acessos.Relatorios.RELATORIOS, Permissoes[aba.Tag.ToString()]).Convert();
            // FirstOrDefault gives null when every tab is hidden, and then nothing is selected and
            // no page is built.
            tcRelatorios.SelectedItem = tcRelatorios.Items.Cast<TabItem>().FirstOrDefault(a => a.Visibility == Visibility.Visible);
        }

        /// <summary>
        /// Abre nos produtos: separador 1 mostra os produtos expirados e 2 os que estão por expirar.
        /// </summary>
        public MainRelatorios(int separador) : this()
        {
            // The page is set before the tab is selected. The handler skips any Frame that already
            // has content, so this page with its view is not replaced by the parameterless
            // RelatorioProdutosPage.
            frameProdutos.Content = new RelatorioProdutosPage(separador);
            tcRelatorios.SelectedItem = tabProdutos;
        }

        private void tcRelatorios_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from controls inside the pages, and OriginalSource
            // filters those events out. A hidden tab, content that is not a Frame, or a Frame that
            // is already filled returns early, so each page is created at most once.
            if (e.OriginalSource != tcRelatorios || !(tcRelatorios.SelectedItem is TabItem aba) || aba.Visibility != Visibility.Visible || !(aba.Content is Frame frame) || frame.Content != null)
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
