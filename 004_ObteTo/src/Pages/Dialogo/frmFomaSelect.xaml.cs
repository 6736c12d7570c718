/*
 * Lets the user pick a payment method by double-clicking a grid row. With an account code it lists
 * that account's methods through FormaPagamentoRentatix.Buscar; without one it lists every row of
 * formapagamento. The choice goes into the static Codigo, which callers read after a true
 * DialogResult.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static ObteTo.Business.Motor;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmFomaSelect.xaml
    /// </summary>
    public partial class frmFomaSelect : Window
    {
        public int CodConta = 0;
        /// <summary>
        /// Static, so it keeps the last chosen code across instances until a new row is picked.
        /// </summary>
        public static int Codigo;
        public frmFomaSelect(int CodConta)
        {
            InitializeComponent();
            this.CodConta = CodConta;
            Buscar();
        }

        public frmFomaSelect()
        {
            InitializeComponent();
            Buscar2();
        }

        private void Buscar2()
        {
            // Query errors are ignored and leave the grid empty.
            try
            {
                string query = "select Codigo as CodFormaPagamento, Descricao from formapagamento;";
                DataTable datatable = Conexao.Select(query);
                GradeDocumento.ItemsSource = datatable.DefaultView;
            }
            catch (Exception)
            {
            }
        }

        private void Buscar()
        {
            try
            {
                GradeDocumento.ItemsSource = EvsaLin.FormaPagamentoRentatix.Buscar(CodConta).DefaultView;
            }
            catch (Exception)
            {
            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void DgProdutos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DataRowView dr = GradeDocumento.SelectedItem as DataRowView;
                // A double-click with no selected row does nothing and keeps the dialog open.
                if (dr != null)
                {
                    // Both lists name the payment method code CodFormaPagamento: Buscar2 by alias,
                    // Buscar from the account link (its column 0 is the link's Codigo).
                    Codigo = Utilidades.Conversor.GetNumero(dr["CodFormaPagamento"]);

                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
