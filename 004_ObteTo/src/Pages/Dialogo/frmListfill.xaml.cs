/*
 * Generic picker dialog that shows rows in a grid and returns the chosen row through the static
 * DadosRows. Callers set static fields before construction: Titulo for the heading and campos for
 * the column names. They then supply either Query with QueryPesquisa, for a database list that is
 * re-queried as the search text changes, or a ready DataTable that is filtered in memory by its
 * Nome column. Whether Query is null decides which of the two modes a text change uses. When a
 * ListaTipo is given, a Novo button opens the matching registration form and the list is reloaded
 * afterwards.
 */
using ObteTo.Business;
using static ObteTo.Business.Motor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Interaction logic for frmListfill.xaml
    /// </summary>
    public partial class frmListfill : Window
    { 
        /// <summary>
        /// Cleared by each constructor and set only when Guardar closes with a row chosen.
        /// </summary>
        public static DataRowView DadosRows;
        public static string Titulo = null;
        public static string Titulopesquisa = null;
        public static string QueryPesquisa = null;
        public static string Query = null;
        /// <summary>
        /// Column names shown in the grid; each must name a column of the loaded data and is also
        /// used as its header.
        /// </summary>
        public static List<string> campos = new List<string>();
        public DataTable Dados;
        public enum ListaTipo
        {
            Entidades,
            Servicos,
            Marcas,
            Pecas,
            None
        }

        /// <summary>
        /// Stays false during the first constructor's initial load, so text-change events re-query
        /// only once loading is done.
        /// </summary>
        bool loadDada = false;
        ListaTipo Lista = ListaTipo.None;
        public frmListfill(ListaTipo lista = ListaTipo.None )
        {
            InitializeComponent();
            loadDada = false;
            DadosRows = null;
            Dados = null;
            lblTitulo.Text = Titulo;
            this.Tag = false;
            // Runs Query immediately, so Query must be set before this constructor is used.
            LoadDados();
            loadDada = true;
            Lista = lista;
            LoadNovo();
        }

        public frmListfill(DataTable Dados)
        {
            InitializeComponent();
            loadDada = true;
            DadosRows = null;
            this.Dados = Dados;
            lblTitulo.Text = Titulo;
            this.Tag = false;
            LoadDados(Dados);
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Tag = true;
            this.Close();
        }

        void LoadDados()
        {
            string Sql = null;
            DataTable dtDados = new DataTable();
            Sql = Query;
            // Backslashes and single quotes are doubled so the text can sit inside a quoted SQL
            // literal.
            string Pesquisa = txtPesquisa.Text.Replace("\\", "\\\\").Replace("'", "''");
            // A ** marker in Query shows where the search clause goes; without it the clause is
            // appended at the end. In QueryPesquisa, **** stands for the search text. For example,
            // Query "select * from t where 1=1 ** order by Nome" with QueryPesquisa " and Nome
            // like '%****%'" and text ab gives "select * from t where 1=1  and Nome like '%ab%'
            // order by Nome".
            if (Sql.Contains("**"))
            {
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    Sql = Sql.Replace("**", QueryPesquisa.Replace("****", Pesquisa));
                    Sql += QueryPesquisa.Contains("####") ? QueryPesquisa.Replace("####", Pesquisa) : "";
                }
                else
                {
                    // With blank text the marker is removed, so the base query runs unfiltered.
                    Sql = Sql.Replace("**", "");
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    Sql += QueryPesquisa.Replace("****", Pesquisa);
                    Sql += QueryPesquisa.Contains("####") ? QueryPesquisa.Replace("####", Pesquisa) : "";
                }
            }

            dtDados = Conexao.Select(Sql);
            // Columns are rebuilt on every load because each reload binds a new table.
            GradeClientes.Columns.Clear();
            GradeClientes.ItemsSource = dtDados.DefaultView;
            foreach (var item in campos)
            {
                // Star width shares the grid width equally among the configured columns.
                GradeClientes.Columns.Add(new DataGridTextColumn() { Header = item, Binding = new Binding(item), Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
            }
        }


        void LoadDados(DataTable Dados)
        {
            GradeClientes.Columns.Clear();
            GradeClientes.ItemsSource = Dados.DefaultView;
            foreach (var item in campos)
            {
                GradeClientes.Columns.Add(new DataGridTextColumn() { Header = item, Binding = new Binding(item) });
            }

        }

        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // A null Query means the table mode of the second constructor, where filtering
                // happens in memory.
                if (Query == null)
                {
                    QueryPesquisas();
                    return;
                }

                if (loadDada == true)
                {
                    LoadDados();
                }
            }
            catch (Exception ex)
            { }
        }

        void QueryPesquisas()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    // Filters the caller's table on its Nome column, which must therefore exist;
                    // quotes are doubled for the filter expression.
                    Dados.DefaultView.RowFilter = string.Format("Nome like'%{0}%'", txtPesquisa.Text.Trim().Replace("'", "''"));
                    // ToTable copies the filtered rows, so the row the user picks belongs to the
                    // copy, not to the caller's Dados.
                    LoadDados(Dados.DefaultView.ToTable());
                }

                if (string.IsNullOrWhiteSpace(txtPesquisa.Text))
                {
                    Dados.DefaultView.RowFilter = string.Empty;
                    LoadDados(Dados.DefaultView.ToTable());
                }

            }
            catch (Exception ex)
            { }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no row selected the click does nothing and the dialog stays open.
                if (GradeClientes.SelectedItem != null)
                {
                    DadosRows = (DataRowView)GradeClientes.SelectedItem;
                    this.DialogResult = true;
                    this.Tag = true;

                    Close();
                }
            }
            catch
            { }
        }

        void LoadNovo()
        {
            try
            {
                if (Lista != ListaTipo.None)
                {
                   // The Novo button is made visible only when a list type was passed.
                   btnNovo.Visibility =  Visibility.Visible;
                }
            }
            catch
            {}
        }

        private void btnNovo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each registration form opens with "0" as its first argument; afterwards the list
                // is reloaded from Query so a newly added record can show up.
                if (Lista == ListaTipo.Entidades)
                {
                    ObteTo.Pages.Cadastros.ClientesAdd add = new Cadastros.ClientesAdd("0");
                    add.ShowDialog();
                    
                }else if(Lista == ListaTipo.Servicos)
                {
                    ObteTo.Pages.Cadastros.ServicosAdd add = new Cadastros.ServicosAdd("0", "0", false);
                    add.ShowDialog();

                }
                else if (Lista == ListaTipo.Marcas)
                {
                    ObteTo.Pages.Cadastros.MarcasAdd add = new Cadastros.MarcasAdd("0");
                    add.ShowDialog();

                }
                else if (Lista == ListaTipo.Pecas)
                {
                    ObteTo.Pages.Cadastros.PecasAdd add = new Cadastros.PecasAdd("0");
                    add.ShowDialog();

                }

                LoadDados();
            }
            catch
            { }


        }
    }
}
