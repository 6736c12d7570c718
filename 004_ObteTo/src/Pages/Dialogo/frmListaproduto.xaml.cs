/*
 * Shows the current company's stock items, joined with their product descriptions, in a grid that
 * can be narrowed by product family and description text. The user marks rows, and their stock
 * codes are collected in the static Produtosentrada list, which the caller reads after the dialog
 * returns. LoadIni runs the query and pre-marks rows found in Selecionados; Querypesquisa then
 * sets the view's RowFilter, and LoadDados binds the filtered view. Rows are toggled by
 * double-click or by the select-all checkbox, and Guardar reconciles the list with the visible
 * rows before requiring at least one code. The second constructor makes Produtosentrada the same
 * list object as the caller's Selecionados, so changes also appear in that list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using EvsaLin;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Utilidades;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmListaproduto.xaml
    /// </summary>
    public partial class frmListaproduto : Window
    {
        /// <summary>
        /// Static, so its contents outlive the window; each constructor replaces it.
        /// </summary>
        public static List<string> Produtosentrada = new List<string>();

        DataTable DADOSPRODUTOS = new DataTable();
        DataTable DADOSPRODUTOS2 = new DataTable();
        Boolean viewcheck = true;
        /// <summary>
        /// Stock entries already taken; LoadIni leaves their stock codes out of the query.
        /// </summary>
        List<StockEntradaRentatix> stockEntradas = new List<StockEntradaRentatix>();
        /// <summary>
        /// Codes that start out marked; LoadIni compares them with each row's stock Codigo.
        /// </summary>
        List<string> Selecionados = new List<string>();

        public frmListaproduto()
        {
            InitializeComponent();
            DADOSPRODUTOS.DefaultView.RowStateFilter = DataViewRowState.OriginalRows;
            DADOSPRODUTOS.DefaultView.AllowEdit = true;
            LoadComboPerfil();
            // Tag starts false and is set to true only by Guardar after a successful selection.
            Tag = false;

            BuscarDados(false);
            // Reset after loading, so this constructor always starts with an empty result list.
            Produtosentrada = new List<string>();
        }

        public frmListaproduto(List<StockEntradaRentatix> stockEntradas, List<string> Selecionados)
        {
            InitializeComponent();
            DADOSPRODUTOS.DefaultView.RowStateFilter = DataViewRowState.OriginalRows;
            DADOSPRODUTOS.DefaultView.AllowEdit = true;
            LoadComboPerfil();
            Tag = false;
            this.Selecionados = Selecionados;
            // Assigns the caller's list itself, not a copy, so later toggles edit the caller's
            // Selecionados as well.
            Produtosentrada = Selecionados;
            this.stockEntradas = stockEntradas;
            BuscarDados(false);
        }

        void BuscarDados(bool checkAll = false)
        {
            try
            {
                LoadIni();

                // When the query returns no rows, no filter runs and the grid and total label keep
                // whatever they held before.
                if (DADOSPRODUTOS.Rows.Count > 0)
                {
                    Querypesquisa();
                }
            }
            catch (Exception e)
            {
            }
        }

        void Querypesquisa()
        {
            try
            {
                // The value comes from the combo's id column; "0" is the TODAS entry and means no
                // family filter.
                var cmbValor = cmbFamilia.SelectedValue;
                int familia = int.Parse(cmbValor.ToString());
                // Single quotes are doubled so the text fits inside the quoted like pattern of the
                // RowFilter expression.
                string pesquisa = txtPesquisa.Text.Replace("'", "''");

                // The four branches cover every combination of family (chosen or TODAS) and search
                // text (present or blank), so exactly one filter is applied per call; e.g. family
                // 3 with text abc gives "Descricao like'%abc%'  and  CodFamilia=3".
                if (cmbFamilia.SelectedValue.ToString() == "0"
                         && !string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {

                    DADOSPRODUTOS.DefaultView.RowFilter = string.Format(@"Descricao like'%{0}%'", pesquisa);
                    // The filtered view of DADOSPRODUTOS is bound, so "selected" toggles on filtered
                    // rows write straight into DADOSPRODUTOS.
                    LoadDados(DADOSPRODUTOS);
                }

                if (cmbFamilia.SelectedValue.ToString() != "0"
                         && string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {

                    DADOSPRODUTOS.DefaultView.RowFilter = string.Format(@"CodFamilia={0}", cmbFamilia.SelectedValue.ToString());
                    LoadDados(DADOSPRODUTOS);
                }

                if (cmbFamilia.SelectedValue.ToString() != "0"
                    && !string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    DADOSPRODUTOS.DefaultView.RowFilter = string.Format(@"Descricao like'%{0}%'  and  CodFamilia={1}", pesquisa, cmbFamilia.SelectedValue.ToString());
                    LoadDados(DADOSPRODUTOS);
                }

                if (cmbFamilia.SelectedValue.ToString() == "0"
                         && string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    DADOSPRODUTOS.DefaultView.RowFilter = string.Empty;
                    LoadDados(DADOSPRODUTOS);
                }
            }
            catch (Exception e)
            { }
        }

        void LoadDados(DataTable Dados)
        {
            // The count comes from the filtered view, so it shows how many rows pass the current
            // filter, not the table size.
            lblTotalProdutos.Text = string.Format("TOTAL DE PRODUTOS: {0}", Dados.DefaultView.Count);
            GradeProdutos.ItemsSource = Dados.DefaultView;
        }

        void LoadIni()
        {
            try
            {
                DataTable DADOSdadosPesquisa = new DataTable();

                // The empty selected column gives each row a slot for the mark that the loop below
                // fills in; the grid and checkprodutos read it as column index 3.
                string sql = $@"select stock.Codigo, produtos.Descricao, produtos.CodFamilia, '' as selected 
                from stock 
                join produtos on produtos.Codigo=stock.CodProduto 
                join armazem on armazem.codigo = stock.CodArmazem 
                where stock.status=1 and servico = 0 and 
                armazem.CodEmpresa = {Empresa.Codigo} ";

                // Each stock already in stockEntradas adds one inequality condition so it cannot
                // appear again; with an empty list the query is unchanged.
                foreach (StockEntradaRentatix stockEntrada in stockEntradas)
                {
                    sql += $@" and stock.Codigo!={stockEntrada.Stock.Codigo} ";
                } 

                sql += "ORDER BY produtos.Descricao ASC";
                
                // The codes kept by this dialog are stock.Codigo values, not product codes.
                DADOSPRODUTOS = Conexao.Select(sql);
                foreach (DataRow row in DADOSPRODUTOS.Rows)
                {
                    string codigoProduto = Convert.ToString(row["Codigo"]);
                    bool isSelected = Selecionados.Any(item => item == codigoProduto);
                    // Every loaded row gets a mark here, so later Convert.ToBoolean reads of
                    // selected find a value on each row.
                    row["selected"] = isSelected;
                }
            }
            catch (Exception e)
            {
            }
        }

        void LoadComboPerfil()
        {
            try
            {
                DataTable dadostodos = new DataTable();

                dadostodos.Columns.Add("id", Type.GetType("System.String"));
                dadostodos.Columns.Add("Descricao", Type.GetType("System.String"));

                // The synthetic TODAS row with id "0" comes first, so index 0, selected below,
                // means all families.
                dadostodos.Rows.Add("0", "TODAS");
                DataTable dadosPerfil = new DataTable();
                string SqlPerfil = "SELECT Codigo as id, Descricao FROM familias order by Codigo asc";

                dadosPerfil = Conexao.Select(SqlPerfil);
                // Family rows are appended after TODAS in the same two-column table.
                dadosPerfil.AsEnumerable().CopyToDataTable(dadostodos, LoadOption.OverwriteChanges);
                cmbFamilia.ItemsSource = dadostodos.DefaultView;
                cmbFamilia.DisplayMemberPath = "Descricao";
                cmbFamilia.SelectedValuePath = "id";
                cmbFamilia.SelectedIndex = 0;

            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Both filter controls rerun the same filter, which reads the current state of both.
        /// </summary>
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
                // Only the first selected grid item is toggled; with nothing selected the index
                // throws and the error appears in a message box.
                DataRowView val = GradeProdutos.SelectedItems[0] as DataRowView;
                if (val != null)
                {
                    bool currentSelected = Convert.ToBoolean(val["selected"]);
                    val["selected"] = !currentSelected;
                    string produtoCodigo = val["Codigo"].ToString();
                    // The list follows the mark: a code is added once when marked and removed when
                    // unmarked, so this path never adds duplicates.
                    if (Convert.ToBoolean(val["selected"]) && !Produtosentrada.Contains(produtoCodigo))
                    {
                        Produtosentrada.Add(produtoCodigo);
                    }
                    else if (!Convert.ToBoolean(val["selected"]) && Produtosentrada.Contains(produtoCodigo))
                    {
                        Produtosentrada.Remove(produtoCodigo);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Erro: " + ex.Message, "Erro");
            }
        }


        private void DataProdutos_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs first so the list matches the marks of the currently bound rows before the
                // count is checked.
                checkprodutos();

                if (Produtosentrada.Count <= 0)
                {
                    System.Windows.Forms.MessageBox.Show("Deve selecionar pelo menos um produto.");
                    return;
                }
                // DialogResult and Tag both true tell the caller that Produtosentrada holds the
                // confirmed result.
                this.DialogResult = true;
                Tag = true;
                this.Close();
            }
            catch
            {}
        }

        void checkprodutos()
        {
            string val = null;
            try
            {
                // Only rows in the currently filtered view are visited, so codes of rows hidden by
                // the filter stay in or out of the list as they were.
                foreach (DataRowView item in (System.Collections.IEnumerable)GradeProdutos.ItemsSource)
                {
                    // Column 3 is selected and column 0 is the stock Codigo, following the column
                    // order of the query in LoadIni.
                    val = item[3].ToString();
                    if (Convert.ToBoolean(item[3]))
                    {
                        if (!Produtosentrada.Contains(item[0].ToString()))
                        {
                            Produtosentrada.Add(item[0].ToString());
                        }
                    }
                    else if (!Convert.ToBoolean(item[3]) && Produtosentrada.Contains(item[0].ToString()))
                    {
                        Produtosentrada.Remove(item[0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void chRetalhar_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list is rebuilt from visible rows only, so codes of rows now hidden by the
                // filter drop out of the list even though those rows stay marked.
                Produtosentrada.Clear();
                foreach (DataRowView row in GradeProdutos.ItemsSource)
                {
                    Produtosentrada.Add(row[0].ToString());
                    row[3] = true;
                }
            }
            catch
            {}
        }

        private void chRetalhar_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears every code, including those of hidden rows, but only the visible rows
                // lose their mark.
                Produtosentrada.Clear();
                foreach (DataRowView row in GradeProdutos.ItemsSource)
                {
                    row[3] = false;
                }
            }
            catch
            {}
        }
    }
}
