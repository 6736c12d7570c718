/*
 * Shows profiles whose description contains the search text, re-querying on every text change, and
 * opens add or edit dialogs or deletes the selected profile. Every action ends by re-running the
 * same search, so the grid keeps the current filter. Edit and delete re-read the profile through
 * Get using the first grid column and act only when its Codigo is greater than 1.
 */
using EvsaLin;
using static ObteTo.Business.Motor;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Usuarios
{
    /// <summary>
    /// Interaction logic for PerfilPage.xaml
    /// </summary>
    public partial class PerfilPage : Page
    {
        public PerfilPage()
        {
            InitializeComponent();
            LoadDadosIni();
        }



        private void LoadDadosIni()
        {
            try
            {
                // Backslashes are doubled first and single quotes second, so the typed text fits
                // inside the quoted LIKE literal; for example a'b becomes a''b. A typed % or _
                // still acts as a LIKE wildcard.
                string filtro = txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''");
                // An empty filter gives '%%', which matches every profile.
                string sql = "SELECT Codigo, Descricao FROM perfil where descricao like '%" + filtro + "%'";
                DataTable table = Conexao.Select(sql);
                GradePerfil.ItemsSource = table.DefaultView;
                
            }
            catch
            {
            }
        }

        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoadDadosIni();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts with a new, empty profile object, and the grid reloads whatever
            // the dialog returns.
            PerfilAdd add = new PerfilAdd(new PerfilRentatix());
            add.ShowDialog();
            LoadDadosIni();
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradePerfil.SelectedItem != null)
                {
                    DataRowView rowView = GradePerfil.SelectedItem as DataRowView;
                    // Column 0 is Codigo, the first column in the SELECT.
                    PerfilRentatix empregados = new PerfilRentatix(rowView[0]).Get();
                    // Profiles with Codigo 1 or lower are never opened for editing here.
                    if (empregados.Codigo > 1)
                    {
                        PerfilAdd emp = new PerfilAdd(empregados);
                        if (emp.ShowDialog() == true)
                        {
                            LoadDadosIni();
                        }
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
                if (GradePerfil.SelectedItem != null)
                {
                    DataRowView rowView = GradePerfil.SelectedItem as DataRowView;
                    PerfilRentatix perfil = new PerfilRentatix(rowView[0]).Get();
                    // The same Codigo guard as editing applies, but the grid reloads whether or
                    // not anything was deleted.
                    if (perfil.Codigo > 1)
                        perfil.Eliminar();
                    LoadDadosIni();
                }
            }
            catch
            {
            }
        }
    }
}
