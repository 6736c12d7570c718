/*
 * Lists active technicians, meaning staff rows with Tecnico = 1 whose entity status is 1, filtered
 * by a name search and sorted by name. New and edit open TecnicoAdd as a dialog owned by the main
 * window and reload the grid when it returns true. Delete calls Eliminar and, if that succeeds,
 * sets the entity status to 0 so the record no longer appears.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WPFModernVerticalMenu;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for TecnicoListPage.xaml
    /// </summary>
    public partial class TecnicoListPage : Page
    {
        private Window window;
        DataTable dt = new DataTable();
        public TecnicoListPage()
        {
            InitializeComponent();
            CarregarTecnicos();
            // Used as the Owner of the dialogs, so those dialogs stay tied to the main window.
            window = MainWindow.Instance;
        }
        void CarregarTecnicos()
        {
            try
            {
                DataTable dtResultado = new DataTable();
                string Comando = " SELECT funcionarios.Codigo,Nome FROM funcionarios " +
                    " inner join entidades on entidades.Codigo=funcionarios.Codentidade " +
                    " where funcionarios.Tecnico = 1 and entidades.status = 1 and entidades.Nome like '%" + txtPesquisa.Text.Trim().Replace("\\", "\\\\").Replace("'", "''") + "%' " +
                    " order by Nome";
                // Column 0 of each row is funcionarios.Codigo, which the edit and delete handlers
                // pass on as a string.
                dt = Motor.Conexao.Select(Comando);
                GradeUtilizadores.ItemsSource = dt.DefaultView;
                lblTotalUtilizadores.Text = "TOTAL DE PROFISSIONAIS: " + dt.Rows.Count.ToString("n2");
            }
            catch (Exception) { }
        }

        private void btnPesquisa_Click(object sender, RoutedEventArgs e)
        {
            CarregarTecnicos();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TecnicoAdd funcionarioAdd = new TecnicoAdd();
                funcionarioAdd.Owner = window;
                // GetValueOrDefault treats a null result as false, so the grid reloads only after
                // a successful save.
                if (funcionarioAdd.ShowDialog().GetValueOrDefault())
                {
                    CarregarTecnicos();
                }

            }
            catch { }
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeUtilizadores.SelectedItem != null)
                {
                    DataRowView rowview = GradeUtilizadores.SelectedItem as DataRowView;
                    TecnicoAdd funcionarioAdd = new TecnicoAdd(rowview[0].ToString());
                    funcionarioAdd.Owner = window;
                    if (funcionarioAdd.ShowDialog().GetValueOrDefault())
                    {
                        CarregarTecnicos();
                    }
                }
            }
            catch { }
        }

        private void btnEliminar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeUtilizadores.SelectedItem != null)
                {
                    DataRowView rowview = GradeUtilizadores.SelectedItem as DataRowView;
                    
                    TecnicoAdd funcionarioAdd = new TecnicoAdd(rowview[0].ToString());
                    // Loads the staff record by the code in column 0 of the selected row.
                    FuncionariosRentatix funcionario = new FuncionariosRentatix(rowview[0].ToString()).Get(2);

                    // The entity is marked inactive only when Eliminar reports success. The grid
                    // reloads either way.
                    if (funcionario.Eliminar())
                    {
                        funcionario.Entidade.status = 0;
                        funcionario.Entidade.Actualizar();
                        MessageBox.Show("Eliminado com sucesso!!");
                    }
                    CarregarTecnicos();
                }
            }
            catch { }
        }

        /// <summary>
        /// Reruns the query on every change of the search text, the same as the search button does.
        /// </summary>
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CarregarTecnicos();
            }
            catch { }
        }
    }
}
