/*
 * Lets the user tick one or more tables, excluding the one given to the constructor, and returns
 * their codes in the static Produtosentrada. LoadIni reads the tables into DADOSPRODUTOS, and the
 * search box filters that table's view; the grid always shows a copy made with ToTable. Ticks go
 * both to the grid row's selected column and to Produtosentrada, which is what the caller reads
 * after a true DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static ObteTo.Business.Motor;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmListMesa.xaml
    /// </summary>
    public partial class frmListMesa : Window
    {
        DataTable DADOSPRODUTOS = new DataTable();
        DataTable DADOSPRODUTOS2 = new DataTable();
        bool viewcheck = true;

        List<EvsaLin.StockEntradaRentatix> stockEntradas = new List<EvsaLin.StockEntradaRentatix>();
        List<string> Selecionados = new List<string>();

        /// <summary>
        /// Static and reset at the end of each constructor, so it holds only the codes chosen in
        /// the latest dialog.
        /// </summary>
        public static List<string> Produtosentrada = new List<string>();

        private int codMesa;

        public frmListMesa(int codMesa)
        {
            InitializeComponent();
            DADOSPRODUTOS.DefaultView.RowStateFilter = DataViewRowState.OriginalRows;
            DADOSPRODUTOS.DefaultView.AllowEdit = true;
            Tag = false;
            this.codMesa = codMesa;
            BuscarDados();
            // Cleared after BuscarDados, so the list starts empty whatever state a previous dialog
            // left.
            Produtosentrada = new List<string>();
        }

        private void BuscarDados(bool checkAll = false)
        {
            try
            {
                LoadIni();
                if (DADOSPRODUTOS.Rows.Count > 0)
                {
                    // Every table is listed when the dialog opens; typing then filters the list.
                    LoadDados(DADOSPRODUTOS.DefaultView.ToTable());
                }
            }
            catch (Exception)
            {

            }
        }

        private void Querypesquisa()
        {
            try
            {
                // A blank search does nothing, so the previous filter and grid contents stay as
                // they were.
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    // Single quotes are doubled so they cannot end the filter string. For example,
                    // 1'2 becomes Descricao like'%1''2%'.
                    DADOSPRODUTOS.DefaultView.RowFilter = $"Descricao like'%{txtPesquisa.Text.Replace("'", "''")}%'";
                    LoadDados(DADOSPRODUTOS.DefaultView.ToTable());
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Receives a copy made with ToTable, so ticks made in the grid change the copy and not
        /// DADOSPRODUTOS. A later search rebuilds the grid with the selected values from LoadIni,
        /// while Produtosentrada keeps the earlier ticks.
        /// </summary>
        private void LoadDados(DataTable Dados)
        {
            lblTotalProdutos.Text = string.Format("TOTAL DE MESAS: {0}", Dados.Rows.Count);
            GradeProdutos.ItemsSource = Dados.DefaultView;
        }

        private void LoadIni()
        {
            try
            {
                DataTable dt = new DataTable();
                // The selected column starts as an empty string and is replaced by a boolean for
                // each row in the loop below; Descricao is the table's Numero.
                string query = $@"SELECT Codigo, Numero as Descricao, CodLocal, '' as selected  FROM mesas where codigo != {codMesa};";
                DADOSPRODUTOS = Conexao.Select(query);

                // Marcar itens que já estão selecionados
                foreach (DataRow row in DADOSPRODUTOS.Rows)
                {
                    string codigoProduto = Convert.ToString(row["Codigo"]);
                    // Marcar como true se estiver na lista de selecionados
                    bool isSelected = Selecionados.Any(item => item == codigoProduto);

                    row["selected"] = isSelected;
                }

            }
            catch (Exception)
            {
            }
        }

        private void cmbFamilia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Querypesquisa();
        }

        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            Querypesquisa();
        }

        private void DgProdutos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // With no row selected, indexing SelectedItems throws, and the catch shows the
                // error message.
                DataRowView dr = GradeProdutos.SelectedItems[0] as DataRowView;
                if (dr != null)
                {
                    bool check = Convert.ToBoolean(dr["selected"]);
                    dr["selected"] = !check;

                    string codigoProduto = dr["Codigo"].ToString();

                    // Se acabou de marcar
                    if (Convert.ToBoolean(dr["selected"]) && !Produtosentrada.Contains(codigoProduto))
                    {
                        Produtosentrada.Add(codigoProduto);
                    }
                    // Se acabou de desmarcar
                    else if (!Convert.ToBoolean(dr["selected"]) && Produtosentrada.Contains(codigoProduto))
                    {
                        Produtosentrada.Remove(codigoProduto);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro: " + ex.Message, "Erro");
            }
        }

        private void DataProdutos_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {

        }

        private void btnGuardar_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                checkprodutos();
                // At least one code must be in the list; otherwise a message is shown and the
                // dialog stays open.
                if (Produtosentrada.Count > 0)
                {
                    DialogResult = true;
                    Tag = true;
                    Close();
                }
                else
                {
                    MessageBox.Show("Deve selecionar pelo menos uma mesa.");
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Walks the grid items, treating cell 3 as the selected flag and cell 0 as the code, and
        /// adds or removes codes to match. Any exception ends the walk silently and keeps the list
        /// as built so far.
        /// </summary>
        private void checkprodutos()
        {
            string codigo = null;
            try
            {
                foreach (System.Windows.Forms.DataGridViewRow row in GradeProdutos.ItemsSource)
                {
                    codigo = row.Cells[3].Value.ToString();

                    if ((bool)row.Cells[3].Value)
                    {
                        if (!Produtosentrada.Contains(row.Cells[0].Value.ToString()))
                        {
                            Produtosentrada.Add(row.Cells[0].Value.ToString());
                        }
                    }
                    else if (!(bool)row.Cells[3].Value && Produtosentrada.Contains(row.Cells[0].Value.ToString()))
                    {
                        Produtosentrada.Remove(row.Cells[0].Value.ToString());
                    }
                }
            }
            catch (Exception)
            {
               
            }
        }


        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult or Tag; Produtosentrada keeps whatever was
            // ticked.
            Close();
        }

        /// <summary>
        /// Replaces the list with the rows currently in the grid, meaning only those matching the
        /// search.
        /// </summary>
        private void chRetalhar_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                Produtosentrada.Clear();
                foreach (DataRowView dr in GradeProdutos.ItemsSource)
                {
                    Produtosentrada.Add(dr[0].ToString());
                    // Column 3 is selected and column 0 is Codigo, following the column order of
                    // the LoadIni query.
                    dr[3] = true;
                }
            }
            catch
            {
            }
        }

        private void chRetalhar_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Empties the whole list, including codes ticked under an earlier search, but
                // unticks only the rows now in the grid.
                Produtosentrada.Clear();
                foreach (DataRowView dr in GradeProdutos.ItemsSource)
                {
                    dr[3] = false;
                }
            }
            catch
            {

            }
        }
    }
}
