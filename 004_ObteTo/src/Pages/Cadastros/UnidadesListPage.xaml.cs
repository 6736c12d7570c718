/*
 * Lists units of measure from the unit table, filtered by the search box, and opens UnidadesAdd to
 * create or edit them. CarregarUnidades runs a LIKE query through Conexao.Select and rebinds the
 * grid and the total. It is called on load, on search, on text change, and after a dialog closes
 * with DialogResult true. Deleting asks for confirmation, skips units with code 3 or lower, and
 * refuses units still referenced in produtounidade.
 */
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using WPFModernVerticalMenu;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for UnidadeListPage.xaml
    /// </summary>
    public partial class UnidadeListPage : Page
    {

        private Window window;
        DataTable dt = new DataTable();
        public UnidadeListPage()
        {
            InitializeComponent();
            CarregarUnidades();
            window = MainWindow.Instance;
        }
        
        void CarregarUnidades()
        {
            try
            {
                // Backslashes and single quotes in the search text are doubled so they stay inside
                // the quoted pattern; for example, O'Neil becomes O''Neil, which matches
                // descriptions containing that text anywhere.
                dt = Conexao.Select("select * from "+ UnidadeRentatix.Tabela + " where descricao like '%" + txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "%'");
                GradeUnidades.ItemsSource = dt.DefaultView;
                // The count uses "n2", so 4 rows show as 4.00.
                lblTotalUnidades.Text = "TOTAL DE UNIDADES: " + dt.Rows.Count.ToString("n2");
            }
            catch  (Exception)
            {
            }
        }
        
        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarUnidades();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var UnidadeAdd = new UnidadesAdd("0");
                UnidadeAdd.Owner = window;

                // The grid reloads only when the dialog closes with true, which happens after a
                // successful save.
                if (UnidadeAdd.ShowDialog() == true)
                {
                    CarregarUnidades();
                }
            }
            catch
            {
                
            }
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeUnidades.SelectedItem != null)
                {
                    var Unidades = GradeUnidades.SelectedItem as DataRowView;
                    // The first column of the row is the unit id passed to the form, which
                    // switches the form to edit mode for any value other than "0".
                    var UnidadeAdd = new UnidadesAdd(Unidades.Row[0].ToString());
                    UnidadeAdd.Owner = window;

                    if (UnidadeAdd.ShowDialog() == true)
                    {
                        CarregarUnidades();
                    }

                }
            }
            catch
            {

            }
        }

        private void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeUnidades.SelectedItem == null) { return; }
                DataRowView Unidade = GradeUnidades.SelectedItem as DataRowView;
                // Uses the Windows Forms message box; answering No returns with nothing changed.
                if (System.Windows.Forms.MessageBox.Show(string.Format("Deseja realmente eliminar a unidade {0}?", Unidade["descricao"]), "Eliminar unidade", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No) { return; }
                
                // Units with code 1, 2 or 3 are never deleted; after confirmation nothing happens
                // for them and no message is shown.
                if (Conversor.GetNumero(Unidade[0]) > 3)
                {
                    
                    // One matching row in produtounidade is enough to show the unit is in use, so
                    // the query stops at the first.
                    string regra = $"select * from produtounidade where produtounidade.CodUnidade = {Unidade[0]} limit 1";
                    DataTable dados = new DataTable();
                    dados = Conexao.Select(regra);
                    if (dados.Rows.Count > 0)
                    {
                        System.Windows.Forms.MessageBox.Show($"Não é possivel eliminar a unidade {Unidade[0]} porque está ser usada.", "Eliminar unidade", System.Windows.Forms.MessageBoxButtons.OK);
                        return;
                    }

                    // Reached only when no produtounidade row refers to the unit; the grid is
                    // reloaded after removal.
                    UnidadeRentatix unidadeRentatix = new UnidadeRentatix(Unidade[0]);
                    unidadeRentatix.Eliminar();
                    CarregarUnidades();
                }
            }
            catch
            {
            }
        }

        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CarregarUnidades();
            }
            catch
            {

            }
        }
    }
}
