/*
 * Shows a DataTable supplied by the caller in a grid and lets the user pick one row. The first
 * column of the chosen row is converted to a number and stored in the static CodProdutoUnidade,
 * and the dialog closes with DialogResult true.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmUnidadeSelectDialog.xaml
    /// </summary>
    public partial class frmUnidadeSelectDialog : Window
    {
        DataTable dt = new DataTable();

        /// <summary>
        /// Because the field is static, it outlives the window. It keeps the last selection across
        /// dialog instances until a new selection overwrites it.
        /// </summary>
        public static int CodProdutoUnidade = 0;

        public frmUnidadeSelectDialog(DataTable dt)
        {
            InitializeComponent();
            this.dt = dt;
            LoadDados();
        }

        private void LoadDados()
        {
            try
            {
                GradeUnidades.ItemsSource = dt.DefaultView;
            }
            catch
            {
            }
        }

        private void btnFechar_Click(object sender, EventArgs e)
        {
            this.DialogResult = false;
            // Tag is set to true on both closing paths, whether the user cancels or selects.
            this.Tag = true;

            Close();
        }

        private void btnSelecionar_Click(object sender, EventArgs e)
        {
            try
            {
                // With no selected row, only the warning shows, and the dialog stays open with
                // DialogResult unchanged.
                if (GradeUnidades.SelectedItem != null)
                {
                    DataRowView drw = GradeUnidades.SelectedItem as DataRowView;
                    CodProdutoUnidade = Utilidades.Conversor.GetNumero(drw[0]);
                    this.DialogResult = true;
                    this.Tag = true;

                    Close();
                }
                else
                {
                    MessageBox.Show("Selecione uma unidade", "Unidade",MessageBoxButton.OK,MessageBoxImage.Warning);
                    return;
                }
            }
            catch
            {
            }
        }
    }
}
