/*
 * Dialog that creates or edits a currency record. The constructor stores the id, sets the title
 * and, for an existing id, loads the record through MoedaRentatix and fills seven text boxes.
 * Saving checks that all seven boxes are non-blank, copies their trimmed text into a new
 * MoedaRentatix built from the same id and calls Inserir. The window closes with DialogResult true
 * only when that call succeeds.
 */
using EvsaLin.Financeiro;
using ObteTo.Utilidades;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for MoedaAdd.xaml
    /// </summary>
    public partial class MoedaAdd : Window
    {
        /// <summary>
        /// "0" marks a new currency. Any other value is the id of an existing record, used both to
        /// load the form and to build the object that is saved.
        /// </summary>
        string idMoeda = "0";
        /// <summary>
        /// editloadDados fills this only to populate the form. Saving builds a separate instance
        /// from idMoeda, so this object is never written back.
        /// </summary>
        MoedaRentatix Moeda = new MoedaRentatix();
        string selectedImagePath = null;

        public MoedaAdd(string idMoeda = "0")
        {
            InitializeComponent();

            this.idMoeda = idMoeda;
            if (idMoeda != "0")
            {
                lblTitulo.Text = "EDITAR MOEDA";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE MOEDA";
            }

            editloadDados();

        }

        /// <summary>
        /// Runs once from the constructor, after InitializeComponent so that the text boxes exist.
        /// In add mode it leaves every box empty.
        /// </summary>
        private void editloadDados()
        {
            if (idMoeda != "0")
            {
                Moeda = new MoedaRentatix(idMoeda).Get();

                txtLocalizacao.Text = Moeda.Localizacao;
                
                txtMoeda.Text = Moeda.Moeda;
                txtMoedaPlural.Text = Moeda.MoedaPlural;
                txtSigla.Text = Moeda.Sigla;
                txtSimbolo.Text = Moeda.Simbolo;
                txtUnidadeFracionaria.Text = Moeda.UnidadeFracionaria;
                txtUnidadeFracionariaPlural.Text = Moeda.UnidadeFracionariaPlural;
            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DialogResult = false;
                this.Close();
            }
            catch
            {

            }

        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each empty or whitespace-only box appends its label and a comma, so blank Moeda
                // and Sigla give "Moeda, Sigla, ". An empty string means every field is filled.
                string Erro = "";
                Erro += string.IsNullOrWhiteSpace(txtLocalizacao.Text) ? "Localização, " : "";
                Erro += string.IsNullOrWhiteSpace(txtMoeda.Text) ? "Moeda, " : "";
                Erro += string.IsNullOrWhiteSpace(txtMoedaPlural.Text) ? "Moeda Plural, " : "";
                Erro += string.IsNullOrWhiteSpace(txtSigla.Text) ? "Sigla, " : "";
                Erro += string.IsNullOrWhiteSpace(txtSimbolo.Text) ? "Simbolo, " : "";
                Erro += string.IsNullOrWhiteSpace(txtUnidadeFracionaria.Text) ? "Unidade Fracionaria, " : "";
                Erro += string.IsNullOrWhiteSpace(txtUnidadeFracionariaPlural.Text) ? "Unidade Fracionaria Plural, " : "";

                // The helper receives the list of missing fields; a false result stops the save
                // before any object is built.
                if (!Verificar.CaposObrigatorios(Erro)) return;


                MoedaRentatix Moeda = new MoedaRentatix(idMoeda);
             
                Moeda.Localizacao = txtLocalizacao.Text.Trim();
                Moeda.Moeda = txtMoeda.Text.Trim();
                Moeda.MoedaPlural = txtMoedaPlural.Text.Trim();
                Moeda.Sigla = txtSigla.Text.Trim();
                Moeda.Simbolo = txtSimbolo.Text.Trim();
                Moeda.UnidadeFracionaria = txtUnidadeFracionaria.Text.Trim();
                Moeda.UnidadeFracionariaPlural = txtUnidadeFracionariaPlural.Text.Trim();

                // Inserir is called for both add and edit. A result of zero or less counts as
                // failure and keeps the window open for another try.
                if (Moeda.Inserir() <= 0)
                {
                    MessageBox.Show("Não foi possível guardar a moeda.");
                    return;
                }

                if (idMoeda != "0")
                {
                    MessageBox.Show("Moeda editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Moeda adicionado com sucesso");
                }

                // True tells a caller that used ShowDialog that a record was stored.
                this.DialogResult = true;
                this.Close();

            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao guardar a moeda: " + ex.Message);
            }
        }
    }
}
