/*
 * Dialog for adding or editing a unit: an id of "0" means a new unit, and any other id loads that
 * unit's description and abbreviation into the text boxes. Saving checks both fields, builds a
 * UnidadeRentatix with the same id, and calls Inserir for new and existing units alike. It then
 * closes with DialogResult true so the caller can reload.
 */
using EvsaLin;
using ObteTo.Utilidades;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using System;
using System.Windows;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for UnidadesAdd.xaml
    /// </summary>
    public partial class UnidadesAdd : Window
    {
        string idUnidade = "0";
        UnidadeRentatix Unidade = new UnidadeRentatix();        
        string selectedImagePath = null;
        public UnidadesAdd(string idUnidade = "0")
        {
            InitializeComponent();
            this.idUnidade = idUnidade;
            // The title is the only visible difference between the two modes.
            if (idUnidade != "0")
            {
                lblTitulo.Text = "EDITAR UNIDADE";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE UNIDADE";
            }

            editloadDados();
        }

        private void editloadDados()
        {
            if (idUnidade != "0")
            {
                // Fills the form from the stored unit; for a new unit the boxes stay empty.
                Unidade = new UnidadeRentatix(idUnidade).Get();
                txtDescricao.Text = Unidade.Descricao;
                txtAbreviatura.Text = Unidade.Unidade;                
            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch
            {
            }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string erro = "";
                // Each empty field appends its name to erro, so both empty gives "Descrição,
                // Abreviatura, "; Verificar.CaposObrigatorios decides from that string whether
                // saving may go on.
                erro += string.IsNullOrWhiteSpace(txtDescricao.Text) ? "Descrição, " : "";
                erro += string.IsNullOrWhiteSpace(txtAbreviatura.Text) ? "Abreviatura, " : "";

                if (!Verificar.CaposObrigatorios(erro)) { return; }
                var uni = new UnidadeRentatix(this.idUnidade);
                uni.Descricao = txtDescricao.Text.Trim();                
                uni.Unidade = txtAbreviatura.Text.Trim();

                // The same call serves new and edited units; the id given to the constructor is
                // what distinguishes them.
                uni.Inserir();

                if (idUnidade != "0")
                {
                    MessageBox.Show("Unidade editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Unidade adicionado com sucesso");
                }

                // True tells the list page to reload; closing with the close button returns false
                // instead.
                DialogResult = true;
                Close();
            }
            catch
            {
            }
        }
    }
}
