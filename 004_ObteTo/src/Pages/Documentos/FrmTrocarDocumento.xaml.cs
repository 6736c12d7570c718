/*
 * Lists POS document types in a grid and lets the user pick one by double-clicking a row, which
 * stores that row's first column in the static Codigo and closes with DialogResult true. The close
 * button returns false instead. When the active module matches the energy module, the row with
 * code 2 is hidden.
 */
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvsaLin;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Interação lógica para frmTrocarDocumento.xaml
    /// </summary>
    public partial class frmTrocarDocumento : Window
    {
        /// <summary>
        /// Static, so the caller reads it after the dialog closes. Cancelling does not reset it, so
        /// it keeps any earlier choice.
        /// </summary>
        public static int Codigo = 0;

        public frmTrocarDocumento()
        {
            InitializeComponent();
            Buscar();
        }

        private void Buscar()
        {
            try
            {
                GradeDocumento.ItemsSource = TipoDocumentoRentatix.TipoDocumentoPOS().DefaultView;
                if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Modulos, Constante.Modulos.ENERGIA))
                {
                    // If the filter leaves no rows, CopyToDataTable throws, and the grid keeps the
                    // unfiltered view set above.
                    GradeDocumento.ItemsSource = TipoDocumentoRentatix.TipoDocumentoPOS().Select("Codigo != 2 ").CopyToDataTable().DefaultView;
                }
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
                DataRowView row = GradeDocumento.SelectedItem as DataRowView;
                if (row != null)
                {
                    // The first column is taken as the document code.
                    Codigo = Conversor.GetNumero(row[0]);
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
