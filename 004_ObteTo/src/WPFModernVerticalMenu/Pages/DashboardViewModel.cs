/*
 * Groups the dashboard's four chart view models and builds each of them for one date range. The
 * constructor and Atualizar create fresh child instances, while AtualizarDatas keeps the existing
 * ones and asks each to reload. The counter properties start at zero, and nothing in this class
 * assigns them.
 */
using System;
namespace WPFModernVerticalMenu.Pages
{
    public class DashboardViewModel
    {
        public FaturamentoViewModel FaturamentoVM { get; set; }
        public DocumentosViewModel DocumentosVM { get; set; }
        public TopClientesViewModel TopClientesVM { get; set; }
        public ReceitasDespesasViewModel ReceitasDespesasVM { get; set; }

        public double NumeroPromocao { get; set; } = 0;

        public double NumeroCliente { get; set; } = 0;
        public double NumeroFuncionario { get; set; } = 0;
        public double NumeroProduto { get; set; } = 0;

        public DashboardViewModel(DateTime DataInicio, DateTime DataFim)
        {
            FaturamentoVM = new FaturamentoViewModel(DataInicio, DataFim);
            DocumentosVM = new DocumentosViewModel(DataInicio, DataFim);
            TopClientesVM = new TopClientesViewModel(DataInicio, DataFim);
            ReceitasDespesasVM = new ReceitasDespesasViewModel(DataInicio, DataFim);
        }
        /// <summary>
        /// Replaces each child with a new object loaded for the given range; this class raises no
        /// change notification for the swap.
        /// </summary>
        public void Atualizar(DateTime DataInicio, DateTime DataFim) {
            FaturamentoVM = new FaturamentoViewModel(DataInicio, DataFim);
            DocumentosVM = new DocumentosViewModel(DataInicio, DataFim);
            TopClientesVM = new TopClientesViewModel(DataInicio, DataFim);
            ReceitasDespesasVM = new ReceitasDespesasViewModel(DataInicio, DataFim);
        }

        /// <summary>
        /// Reloads the existing children in place, so bindings on them stay attached; DocumentosVM
        /// and ReceitasDespesasVM announce their new chart data through their own PropertyChanged.
        /// </summary>
        public void AtualizarDatas(DateTime dataInicio, DateTime dataFim)
        {
            FaturamentoVM.AtualizarDados(dataInicio, dataFim);
            DocumentosVM.AtualizarDados(dataInicio, dataFim);
            TopClientesVM.AtualizarDados(dataInicio, dataFim);
            ReceitasDespesasVM.AtualizarDados(dataInicio, dataFim);
        }
    }

}
