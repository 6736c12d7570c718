/*
 * Shows a dialog that creates a warehouse, or edits one when a non-"0" id is passed. For an edit,
 * the constructor loads the record and fills the two text boxes. Guardar requires both fields,
 * builds a fresh record with the same id and calls Inserir in either case. It then closes with
 * DialogResult true so the caller knows a save happened.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Utilidades;
using Microsoft.Win32;
using System;
using System.Windows;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for ArmazemAdd.xaml
    /// </summary>
    public partial class ArmazemAdd : Window
    {
        /// <summary>
        /// Id of the warehouse being edited; "0" marks a new one and decides the title, whether
        /// data is loaded and which success message appears.
        /// </summary>
        string idArmazem = "0";
        /// <summary>
        /// Holds the record loaded by editloadDados. btnGuardar reads only its Padrao, through
        /// this.Armazem, because that method declares a local of the same name.
        /// </summary>
        ArmazemRentatix Armazem = new ArmazemRentatix();
        string selectedImagePath = null;
        /// <summary>
        /// A call with no arguments binds to this constructor rather than the optional-parameter
        /// one, so no title is set and nothing is loaded.
        /// </summary>
        public ArmazemAdd()
        {
            InitializeComponent();
        }

        public ArmazemAdd(string idArmazem = "0")
        {
            InitializeComponent();
            this.idArmazem = idArmazem;
            if (idArmazem != "0")
            {
                lblTitulo.Text = "EDITAR ARMAZEM";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE ARMAZEM";
            }
            editloadDados();
        }
        private void editloadDados()
        {
            if (idArmazem != "0")
            {
                Armazem = new ArmazemRentatix(idArmazem).Get();
                txtDescricao.Text = Armazem.Descricao;
                txtLoacalizacao.Text = Armazem.Localizacao;
                
            }
        }
        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch { }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string msg = "";
                // Collects the names of blank fields; with both blank it becomes "Descrição,
                // Localização, ". A false result from Verificar.CaposObrigatorios stops the save.
                msg += string.IsNullOrWhiteSpace(txtDescricao.Text) ? "Descrição, " : "";
                msg += string.IsNullOrWhiteSpace(txtLoacalizacao.Text) ? "Localização, " : "";
                if (!Verificar.CaposObrigatorios(msg)) return;
                ArmazemRentatix Armazem = new ArmazemRentatix(idArmazem);
                Armazem.Descricao = txtDescricao.Text.Trim();
                Armazem.Localizacao = txtLoacalizacao.Text.Trim();
                // The warehouse is tied to the company held in Motor.Empresa. An edit keeps the
                // default flag loaded by editloadDados (Inserir sets it for a new one).
                Armazem.Empresa.Codigo = Motor.Empresa.Codigo;
                Armazem.Padrao = this.Armazem.Padrao;
                Armazem.Inserir();
                if (idArmazem != "0")
                {
                    MessageBox.Show("Armazem editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Armazem adicionado com sucesso");
                }
                // Reached only if nothing above threw. Any exception leaves the window open and
                // shows its message.
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
