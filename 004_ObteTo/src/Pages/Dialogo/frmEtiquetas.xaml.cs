/*
 * Lets the user pick a label type, one of the company's warehouses and either products or
 * services, then opens the label report modally over this window.
 */
using EvsaLin;
using ObteTo.Report;
using System;
using System.Windows;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Impressão das etiquetas dos produtos (ou serviços) de um armazém: o tipo de etiqueta escolhido
    /// abre frmRelatorioView com o relatório de etiquetas (Returndados.EtiquetaProdutos).
    /// </summary>
    public partial class frmEtiquetas : Window
    {
        public frmEtiquetas(object armazem = null)
        {
            InitializeComponent();
            cmbEtiqueta.ItemsSource = Enum.GetValues(typeof(EtiquetaType));
            cmbEtiqueta.SelectedIndex = 0;
            cmbArmazem.ItemsSource = ArmazemRentatix.MostrarArmazemEmpresa().DefaultView;
            cmbArmazem.DisplayMemberPath = "Descricao";
            cmbArmazem.SelectedValuePath = "Codigo";
            // If the warehouse code isn't in the list, or none was passed, the first warehouse is
            // selected when there is one.
            cmbArmazem.SelectedValue = armazem;
            if (cmbArmazem.SelectedIndex < 0 && cmbArmazem.Items.Count > 0)
                cmbArmazem.SelectedIndex = 0;
        }

        private void btnImprimir_Click(object sender, RoutedEventArgs e)
        {
            // With no warehouse listed, nothing is printed.
            if (cmbArmazem.SelectedValue == null)
                return;
            // The radio button picks products when checked and services otherwise, and the
            // warehouse code is passed as text.
            new frmRelatorioView((EtiquetaType)cmbEtiqueta.SelectedItem, true, rbProdutos.IsChecked == true, cmbArmazem.SelectedValue.ToString()) { Owner = this }.ShowDialog();
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
