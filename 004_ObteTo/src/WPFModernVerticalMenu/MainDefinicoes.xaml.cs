using ObteTo.Pages.Definicoes;
using System;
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
        public MainDefinicoes()
        {
            InitializeComponent();
        }

        private void tcDefinicoes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != tcDefinicoes || !(tcDefinicoes.SelectedItem is TabItem aba) || !(aba.Content is Frame frame) || frame.Content != null)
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
            Owner?.Show();
        }
    }
}
