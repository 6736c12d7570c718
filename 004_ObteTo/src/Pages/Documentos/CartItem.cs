using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Uma linha do cesto do POS (CartItems). Avisa as ligações quando muda, para que a linha
    /// abra ou feche (IsExpanded) e mostre a quantidade, o preço e o desconto novos.
    /// </summary>
    public class CartItem : INotifyPropertyChanged
    {
        private int codSaida, codProdutoUnidade;
        private double quantity, discount;
        private string price;
        private bool isExpanded;

        public int Id { get; set; }
        public string ProductName { get; set; }
        public string Unidade { get; set; }
        public string Unity { get; set; }
        public int CodSaida { get { return codSaida; } set { codSaida = value; Avisar(); } }
        public int CodProdutoUnidade { get { return codProdutoUnidade; } set { codProdutoUnidade = value; Avisar(); } }
        public double Quantity { get { return quantity; } set { quantity = value; Avisar(); } }
        public double Discount { get { return discount; } set { discount = value; Avisar(); } }
        public string Price { get { return price; } set { price = value; Avisar(); } }
        public bool IsExpanded { get { return isExpanded; } set { isExpanded = value; Avisar(); } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Avisar([CallerMemberName] string propriedade = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propriedade));
        }
    }

    /// <summary>
    /// Um produto na grelha de produtos do POS (Produtos).
    /// </summary>
    public class Produto
    {
        public int Codigo { get; set; }
        public string CodProduto { get; set; }
        public string Descricao { get; set; }
        public string Foto { get; set; }
        public string Dimensao { get; set; }
        public int CodArmazem { get; set; }
        public bool Servico { get; set; }
        public bool Orcamento { get; set; }
        public bool Balanca { get; set; }
        public double Quantidade { get; set; }
        public double Preco { get; set; }
        public double PrecoVenda { get; set; }
    }

    /// <summary>
    /// Comando que chama a acção com o parâmetro dado (ToggleDetailsCommand do cesto).
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> executar;

        public RelayCommand(Action<T> executar)
        {
            this.executar = executar;
        }

        public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            executar((T)parameter);
        }
    }
}
