/*
 * Shows active suppliers in a grid, filtered as the user types, and returns the double-clicked row
 * through the static DadosRows with DialogResult true. LoadDados rebuilds the query from
 * txtPesquisa on every text change, and again after the add or edit dialog returns true. Those
 * dialogs open FornecedoresAdd with code "0" for a new supplier, or with the selected row's first
 * column to edit an existing one.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using MahApps.Metro.Controls;
using Microsoft.Reporting.WinForms;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmListaFornecedor.xaml
    /// </summary>
    public partial class frmListaFornecedor : Window
    {
        public static DataRowView DadosRows = null;

        public frmListaFornecedor()
        {
            InitializeComponent();

            LoadDados();
        }

        private void LoadDados()
        {
            try
            {
                // Backslashes and single quotes are doubled before the text is placed inside the
                // quoted LIKE patterns; % and _ still act as wildcards, and an empty search
                // matches every row.
                string pesquisa = txtPesquisa.Text.Replace("\\", "\\\\").Replace("'", "''");
                string consulta = @"SELECT entidades.Codigo, entidades.Nome, entidades.Contribuinte, tipoentidades.Descricao  FROM fornecedor inner join entidades on entidades.Codigo = fornecedor.CodEntidade inner join tipoentidades on tipoentidades.Codigo = entidades.CodTipoEntidade where entidades.status=1 and fornecedor.CodEntidade != 3  and (Nome like'%" + pesquisa + "%' or " + Comunicacao.EntidadeRentatix.Campos.Contribuinte + " like'%" + pesquisa + "%') ";
                DataTable table = Conexao.Select(consulta);
                GradeFornecedores.ItemsSource = table.DefaultView;
            }
            catch { }
        }

        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoadDados();
        }

        private void DgProdutos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A double-click with nothing selected stores null but still closes with
                // DialogResult true.
                DadosRows = GradeFornecedores.SelectedItem as DataRowView;
                DialogResult = true;
                Close();
            }
            catch { }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ObteTo.Pages.Cadastros.FornecedoresAdd entidade = new ObteTo.Pages.Cadastros.FornecedoresAdd(idfornecedor: "0");

                // Casting the nullable ShowDialog result throws if it is null; the catch swallows
                // that, like any other error here, without showing a message.
                if ((bool) entidade.ShowDialog())
                {
                    LoadDados();
                }
            }
            catch { }
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeFornecedores.SelectedItem != null)
                {
                    var Selecionado = GradeFornecedores.SelectedItem as DataRowView;
                    // Column 0 is entidades.Codigo, the first field the query selects.
                    ObteTo.Pages.Cadastros.FornecedoresAdd entidade = new ObteTo.Pages.Cadastros.FornecedoresAdd(idfornecedor: Selecionado[0].ToString());

                    if ((bool)entidade.ShowDialog())
                    {
                        LoadDados();
                    }
                }
            }
            catch { }
        }
    }
}
