using EvsaLin;
using ObteTo.Business;
using Rentatix.DataBase.Backup;
using Rentatix.DataBase.Restore;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interaction logic for frmImportarList.xaml
    /// </summary>
    public partial class frmImportarList : Window
    {
        /// <summary>
        /// frmBackupMain opens this with the file name picked in its save dialog: the backup whose
        /// lists (produtos, serviços, clientes, contas) are imported into this company.
        /// </summary>
        public frmImportarList(string caminho)
        {
            InitializeComponent();
            if (!Importacao.Carregar(caminho))
            {
                MessageBox.Show("Não foi possível ler a cópia de segurança " + caminho, "Importar", MessageBoxButton.OK, MessageBoxImage.Error);
                btnGuardar.IsEnabled = btnViewProduto.IsEnabled = btnViewServico.IsEnabled = btnViewClientes.IsEnabled = btnViewConta.IsEnabled = false;
            }
        }

        /// <summary>
        /// Shows the list as it is in the backup.
        /// </summary>
        private void Ver(string lista, string titulo)
        {
            try
            {
                DataGrid grade = new DataGrid { ItemsSource = Importacao.Ver(lista).DefaultView, IsReadOnly = true };
                new Window { Title = titulo, Content = grade, Owner = this, Width = 500, Height = 400, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
            }
            catch { }
        }

        private void btnViewProduto_Click(object sender, RoutedEventArgs e)
        {
            Ver(Importacao.PRODUTOS, "Produtos");
        }

        private void btnViewServico_Click(object sender, RoutedEventArgs e)
        {
            Ver(Importacao.SERVICOS, "Serviços");
        }

        private void btnViewClientes_Click(object sender, RoutedEventArgs e)
        {
            Ver(Importacao.CLIENTES, "Clientes");
        }

        private void btnViewConta_Click(object sender, RoutedEventArgs e)
        {
            Ver(Importacao.CONTAS, "Contas");
        }

        /// <summary>
        /// Imports the ticked lists; new products and services get stock in the default warehouse.
        /// </summary>
        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int armazem = ArmazemRentatix.GetArmazemPadrao();
                string resumo = "";
                if (chSelProduto.IsChecked == true)
                    resumo += "Produtos: " + Importacao.Importar(Importacao.PRODUTOS, Motor.Empresa.Codigo, armazem) + Environment.NewLine;
                if (chSelServico.IsChecked == true)
                    resumo += "Serviços: " + Importacao.Importar(Importacao.SERVICOS, Motor.Empresa.Codigo, armazem) + Environment.NewLine;
                if (chSelClientes.IsChecked == true)
                    resumo += "Clientes: " + Importacao.Importar(Importacao.CLIENTES, Motor.Empresa.Codigo, armazem) + Environment.NewLine;
                if (chSelConya.IsChecked == true)
                    resumo += "Contas: " + Importacao.Importar(Importacao.CONTAS, Motor.Empresa.Codigo, armazem) + Environment.NewLine;
                MessageBox.Show(resumo == "" ? "Escolha as listas a importar" : "Importados" + Environment.NewLine + resumo, "Importar", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch { }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// frmBackupMain hid itself before opening this window: it is shown again, and the loaded
        /// copy is dropped.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Importacao.Descarregar();
            Owner?.Show();
        }
    }
}
