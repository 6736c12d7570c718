using System;
using System.Windows.Controls;

namespace WPFModernVerticalMenu.Pages
{
    /// <summary>
    /// O painel inicial: os gráficos do DashboardViewModel para o intervalo escolhido (por omissão
    /// os últimos 30 dias).
    /// </summary>
    public partial class Home : Page
    {
        private readonly DashboardViewModel painel;

        public Home()
        {
            InitializeComponent();
            painel = new DashboardViewModel(DateTime.Today.AddDays(-30), DateTime.Today);
            DataContext = painel;
            dtInicio.SelectedDate = DateTime.Today.AddDays(-30);
            dtFim.SelectedDate = DateTime.Today;
        }

        private void Datas_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (painel == null || dtInicio.SelectedDate == null || dtFim.SelectedDate == null)
                return;
            painel.AtualizarDatas(dtInicio.SelectedDate.Value, dtFim.SelectedDate.Value);
        }
    }
}
