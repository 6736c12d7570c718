/*
 * Shows a modal window that creates or edits one payment form, where an id of "0" means new. In
 * edit mode the stored description is loaded into txtDescricao. Saving checks the required field,
 * blocks a description that FormaPagamentoRentatix.Verificar reports as existing, writes through
 * Inserir, and closes with DialogResult true so FormaPagamentoListPage reloads.
 */
using EvsaLin;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Cadastros
{
    public partial class FormaPagamentoAdd : Window
    {
        string idForma = "0";
        FormaPagamentoRentatix Forma = new FormaPagamentoRentatix();
        private string selectedImagePath = null;

        public FormaPagamentoAdd(string idForma = "0")
        {
            InitializeComponent();
            this.idForma = idForma;

            if (idForma != "0")
            {
                lblTitulo.Text = "EDITAR FORMA";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE FORMA";
            }
            editloadDados();
        }
        /// <summary>
        /// Not wrapped in try/catch, so a load failure propagates out of the constructor to the
        /// caller.
        /// </summary>
        private void editloadDados()
        {
            if (idForma != "0")
            {
                Forma = new FormaPagamentoRentatix(idForma).Get();
                txtDescricao.Text = Forma.Descricao;
            }
        }
        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                this.Close();
            }
            catch { }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                string Condicao = "";
                // Whitespace-only text counts as empty and adds "Descrição, " to the missing-field
                // list.
                Condicao += String.IsNullOrWhiteSpace(txtDescricao.Text) ? "Descrição, " : "";

                if (!Utilidades.Verificar.CaposObrigatorios(Condicao))
                    return;
                // The numeric id is passed with the trimmed text, 0 for a new form. A true result
                // means the description is taken, and the save stops.
                if(EvsaLin.FormaPagamentoRentatix.Verificar(txtDescricao.Text.Trim(), Utilidades.Conversor.GetNumero(idForma))
                    )
                {
                    MessageBox.Show("Essa Forma já foi cadastrada");
                    return;
                }
                // Built from the id string, so one Inserir call covers both creating and editing.
                FormaPagamentoRentatix FormaPagamentoRentatix = new FormaPagamentoRentatix(idForma);
                FormaPagamentoRentatix.Descricao = txtDescricao.Text.Trim();
                if (!FormaPagamentoRentatix.Inserir())
                {
                    MessageBox.Show("Não foi possível guardar a forma de pagamento.");
                    return;
                }
                if (idForma != "0")
                {
                    MessageBox.Show("Forma editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Forma adicionado com sucesso");
                }

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                // Errors are shown after a fixed prefix, and the window stays open.
                MessageBox.Show("Erro ao salvar a forma: " + ex.Message);
            }
        }
    }
}
