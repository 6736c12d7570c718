using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using EvsaLin;
using ObteTo.Business;

namespace ObteTo.Pages.Dialogo
{
    public partial class frmSelecionarTecnico : Window
    {
        // Coleção para os serviços já vinculados a um técnico
        public ObservableCollection<ItemTecnicoQtd> TecnicoQtdCollection { get; set; }

        public frmSelecionarTecnico(ProdutoUnidadeRentatix produtoUnidade)
        {
            InitializeComponent();
            // Exibe informações do serviço (ex.: descrição e quantidade necessária)
            lblTitulo.Text += ": " + produtoUnidade.Produto.Descricao + ": " + Motor.StockStockSaida.StockSauda.Qtdade;
            LancarProdutos();
            // Inicializa a coleção para o histórico formatado
            TecnicoQtdCollection = new ObservableCollection<ItemTecnicoQtd>();
            GradeTecnicoQtd.ItemsSource = TecnicoQtdCollection;
        }

        // Carrega os técnicos disponíveis
        private void LancarProdutos()
        {
            try
            {
                System.Data.DataTable dados;
                dados = (System.Data.DataTable)Motor.Conexao.Select("select funcionarios.Codigo,Nome from funcionarios\r\njoin entidades on entidades.Codigo = funcionarios.CodEntidade\r\nwhere funcionarios.Tecnico = 1;");
                GradeProdutos.ItemsSource = dados.DefaultView;
            }
            catch { }
        }

        // Botão "Incluir": Seleciona o técnico (da Grade de Técnicos) e a quantidade do serviço (via frmPrecovariadoTouch)
        // e cria um ItemTecnicoQtd que aparecerá no histórico.
        private void Incluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeProdutos.SelectedItem != null)
                {
                    // Inicializa a variável estática do diálogo de quantidade
                    frmPrecovariadoTouch.preco = 0;
                    // Abre o diálogo para obter a quantidade do serviço
                    frmPrecovariadoTouch teclado = new frmPrecovariadoTouch(false, 0);
                    if (teclado.ShowDialog() == false || frmPrecovariadoTouch.preco <= 0)
                        return;

                    // Verifica se a quantidade informada ultrapassa a quantidade total do serviço
                    int totalInformado = TecnicoQtdCollection.Sum(x => (int)x.Quantidade);
                    if (totalInformado + frmPrecovariadoTouch.preco > Motor.StockStockSaida.StockSauda.Qtdade)
                    {
                        MessageBox.Show("Não pode vincular esse serviço mais de " +
                            Motor.StockStockSaida.StockSauda.Qtdade.ToString() + " vez(es)");
                        return;
                    }

                    // Obtém o técnico selecionado da Grade de Técnicos
                    System.Data.DataRowView linha = (System.Data.DataRowView)GradeProdutos.SelectedItem;
                    Produto produtoSelecionado = new Produto
                    {
                        Codigo = Convert.ToInt32(linha["Codigo"]),
                        Descricao = linha["Nome"].ToString()
                    };
                    // Tenta agregar na lista de histórico caso o mesmo técnico já exista.
                    ItemTecnicoQtd existente = TecnicoQtdCollection.FirstOrDefault(x => x.Codigo == produtoSelecionado.Codigo);
                    if (existente != null)
                    {
                        TecnicoQtdCollection[TecnicoQtdCollection.IndexOf(existente)] = new ItemTecnicoQtd
                        {
                            Codigo = existente.Codigo,
                            Descricao = existente.Descricao,
                            Quantidade = existente.Quantidade + frmPrecovariadoTouch.preco
                        };
                    }
                    else
                    {
                        TecnicoQtdCollection.Add(new ItemTecnicoQtd
                        {
                            Codigo = produtoSelecionado.Codigo,
                            Descricao = produtoSelecionado.Descricao,
                            Quantidade = frmPrecovariadoTouch.preco
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message);
            }
        }

        // Botão "Excluir": Remove o item selecionado da grade do histórico
        private void Excluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeTecnicoQtd.SelectedItem != null)
                {
                    ItemTecnicoQtd itemSelecionado = GradeTecnicoQtd.SelectedItem as ItemTecnicoQtd;
                    if (itemSelecionado != null)
                    {
                        TecnicoQtdCollection.Remove(itemSelecionado);
                    }
                }
            }
            catch { }
        }

        private void Concluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int totalInformado = TecnicoQtdCollection.Sum(item => (int)item.Quantidade);
                if (totalInformado < Motor.StockStockSaida.StockSauda.Qtdade)
                {
                    MessageBox.Show("Você deve atribuir os outros " + (Motor.StockStockSaida.StockSauda.Qtdade - totalInformado).ToString() + " serviços");
                    return;
                }
                Gravar();
            }
            catch { }
        }
        private void Gravar()
        {
            try
            {
                foreach (var item in TecnicoQtdCollection)
                {
                    if (!Motor.Conexao.Insert(ObteTo.Definicoes.Constante.Tabela.StockSaidaTecnico,
                        new List<string>()
                        {
                            ObteTo.Definicoes.Constante.Campo.CodStockSaida,
                            ObteTo.Definicoes.Constante.Campo.CodFuncionario,
                            ObteTo.Definicoes.Constante.Campo.Qtdade,
                        },
                        new List<object>()
                        {
                            Motor.StockStockSaida.StockSauda.Codigo,
                            item.Codigo,
                            item.Quantidade
                        }))
                    {
                        // The rows already written for this line go, so saving again writes each
                        // technician once.
                        Motor.Conexao.Delete(ObteTo.Definicoes.Constante.Tabela.StockSaidaTecnico, ObteTo.Definicoes.Constante.Campo.CodStockSaida + "=" + Motor.StockStockSaida.StockSauda.Codigo);
                        MessageBox.Show("Não foi possível atribuir os técnicos.");
                        return;
                    }
                }

                DialogResult = true;
                Tag = true;
                Close();
            }
            catch { }
        }
    }

    // Classe que representa o técnico selecionado
    public class Produto
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }

    // Classe que representa a linha do histórico
    public class ItemTecnicoQtd
    {
        public int Codigo { get; set; } // Código do técnico
        public string Descricao { get; set; } // Nome do técnico
        public double Quantidade { get; set; } // Quantidade atribuída
    }
}
