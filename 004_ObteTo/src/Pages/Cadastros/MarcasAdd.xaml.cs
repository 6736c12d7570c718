/*
 * A dialog that adds or edits one Marcas record: idMarca "0" means a new record, and any other
 * value loads the stored description for editing. Saving requires a description that is not
 * already registered, writes it through MarcasRentatix.Inserir, and closes with DialogResult true
 * so the list page reloads.
 */
using ObteTo.Business.Lavandaria;
using ObteTo.Utilidades;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Cadastros
{
    public partial class MarcasAdd : Window
  {
        /// <summary>
        /// This field stays "0" for a new brand. The constructor picks the title from it, and
        /// editloadDados reads from the database only when it differs.
        /// </summary>
        private string idMarca = "0";
        MarcasRentatix Marca = new MarcasRentatix();
        private string selectedImagePath = null;
        public MarcasAdd(string idMarca = "0")
        {
            InitializeComponent();
            this.idMarca = idMarca;
            if (idMarca != "0")
            {
                lblTitulo.Text = "EDITAR MARCA";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE MARCA";
            }

            editloadDados();
        }
        void editloadDados()
        {
            if (idMarca != "0")
            {
                Marca = new MarcasRentatix(idMarca).Get();
                txtDescricao.Text = Marca.Descricao;
               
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
                string campos = "";
                campos += string.IsNullOrWhiteSpace(txtDescricao.Text) ? "Descrição, " : "";
            

                // campos collects the names of empty fields, for example "Descrição, " when the
                // box is blank. The save stops when CaposObrigatorios returns false.
                if (!Verificar.CaposObrigatorios(campos)) return;

                // The duplicate check receives the trimmed description and idMarca converted to a
                // number. A true result stops the save before anything is written.
                if (MarcasRentatix.Verificar(txtDescricao.Text.Trim(), Conversor.GetNumero(idMarca)))
                {
                    MessageBox.Show("Essa Marca já foi cadastrada");                    
                    return;
                }



                // A new object is built from idMarca rather than reusing the field loaded in
                // editloadDados. The same Inserir call runs for both new and edited brands, and
                // only the message afterwards differs.
                MarcasRentatix Marca = new MarcasRentatix(idMarca);
                Marca.Descricao = txtDescricao.Text.Trim();
                if (!Marca.Inserir())
                {
                    MessageBox.Show("Não foi possível guardar a marca.");
                    return;
                }



                if (idMarca != "0")
                {
                    MessageBox.Show("Marca editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Marca adicionado com sucesso");
                }

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
   }
}
