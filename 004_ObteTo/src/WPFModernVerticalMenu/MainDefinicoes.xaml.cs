/*
 * Builds the settings window as a tab control whose tabs are keyed by their Tag. The constructor
 * hides each tab the user has no permission for and selects the first one left visible. When the
 * SelectionChanged handler runs for a tab, it fills that tab's Frame with its page, so each page
 * is created only when first chosen and is kept afterwards. Closing the window shows its Owner
 * again.
 */
using ObteTo.Business;
using ObteTo.Pages.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WPFModernVerticalMenu
{
    /// <summary>
    /// A janela das definições: uma aba por página de Pages/Definicoes, criada quando se abre.
    /// Ao fechar volta a mostrar a janela dona.
    /// </summary>
    public partial class MainDefinicoes : Window
    {
        /// <summary>
        /// Maps each tab's Tag to the permission checked for it. A tab whose Tag is not a key here
        /// throws KeyNotFoundException in the constructor, so a new tab needs both an entry here
        /// and a case in the handler's switch.
        /// </summary>
        static readonly Dictionary<string, string> Permissoes = new Dictionary<string, string>
        {
            { "Empresa", AcessoRentatix.Acessos.Definicoes.DADOS_DA_EMPRESA }, { "Financa", AcessoRentatix.Acessos.Definicoes.FINANCAS },
            { "Impressoras", AcessoRentatix.Acessos.Definicoes.IMPRESSORAS }, { "Papel", AcessoRentatix.Acessos.Definicoes.PAPEL },
            { "PostoVenda", AcessoRentatix.Acessos.Definicoes.POSTO_DE_VENDA }, { "Seguranca", AcessoRentatix.Acessos.Definicoes.SEGURANCA },
            { "Dispositivos", AcessoRentatix.Acessos.Definicoes.DISPOSITIVOS },
        };

        public MainDefinicoes()
        {
            InitializeComponent();
            // Each tab only with its permission under DEFINICOES, as MainWindow.CarregarPermissoes
            // does for its menu; the first tab shown is selected.
            foreach (TabItem aba in tcDefinicoes.Items)
                aba.Visibility = AcessoRentatix.TemAcessoPrincipal(AcessoRentatix.Acessos.Definicoes.DEFINICOES, Permissoes[aba.Tag.ToString()]).Convert();
            // FirstOrDefault gives null when every tab is hidden, and then no tab is selected and
            // no page is built.
            tcDefinicoes.SelectedItem = tcDefinicoes.Items.Cast<TabItem>().FirstOrDefault(a => a.Visibility == Visibility.Visible);
        }

        private void tcDefinicoes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles, so selection changes inside the pages (a ComboBox or a
            // DataGrid, say) also reach this handler, and the OriginalSource test drops them. A
            // Frame that already has content is skipped, so a page keeps its state when its tab is
            // chosen again.
            if (e.OriginalSource != tcDefinicoes || !(tcDefinicoes.SelectedItem is TabItem aba) || aba.Visibility != Visibility.Visible || !(aba.Content is Frame frame) || frame.Content != null)
                return;
            switch (aba.Tag.ToString())
            {
                case "Empresa": frame.Content = new EmpresaPage(); break;
                case "Financa": frame.Content = new FinancaPage(); break;
                case "Impressoras": frame.Content = new ImpressorasPage(); break;
                case "Papel": frame.Content = new PapelPage(); break;
                case "PostoVenda": frame.Content = new PostoVendaPage(); break;
                case "Seguranca": frame.Content = new SegurancaPage(); break;
                case "Dispositivos": frame.Content = new DispositivosPage(); break;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Owner is null when the window was opened without one, and then nothing is shown.
            Owner?.Show();
        }
    }
}
