/*
 * Shows a modal window that creates or edits one payment purpose, identified by an id string where
 * "0" means new. In edit mode the constructor loads the stored description into txtDescricao.
 * btnGuardar validates the description, rejects it when FinalidadePagamentoRentatix.Verificar
 * returns true, saves through Inserir and closes with DialogResult true.
 * FinalidadePagamentoListPage reloads its grid only on that true result.
 */
using EvsaLin;
using ObteTo.Business.Financeiro;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Cadastros
{
    public partial class FinalidadePagamentoAdd : Window
    {
        string idFinalidade = "0";
        FinalidadePagamentoRentatix Finalidade = new FinalidadePagamentoRentatix();
        private string selectedImagePath = null;

        public FinalidadePagamentoAdd(string idFinalidade = "0")
        {
            InitializeComponent();
            this.idFinalidade = idFinalidade;

            if (idFinalidade != "0")
            {
                lblTitulo.Text = "EDITAR FINALIDADE";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE FINALIDADE";
            }
            editloadDados();
        }
        /// <summary>
        /// Has no try/catch, so a failure to load an existing record throws out of the constructor
        /// to the code that created the window.
        /// </summary>
        private void editloadDados()
        {
            if (idFinalidade != "0")
            {
                Finalidade = new FinalidadePagamentoRentatix(idFinalidade).Get();
                txtDescricao.Text = Finalidade.Descricao;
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
                // An empty or whitespace-only description adds "Descrição, " to the missing-field
                // list, and CaposObrigatorios decides whether to continue.
                Condicao += String.IsNullOrWhiteSpace(txtDescricao.Text) ? "Descrição, " : "";

                if (!Utilidades.Verificar.CaposObrigatorios(Condicao))
                    return;
                // Passes the trimmed text and the numeric id, which is 0 when new. A true result
                // is treated as a duplicate and stops the save.
                if (FinalidadePagamentoRentatix.Verificar(txtDescricao.Text.Trim(), Utilidades.Conversor.GetNumero(idFinalidade)))
                {
                    MessageBox.Show("Essa Finalidade já foi cadastrada");
                    return;
                }
                FinalidadePagamentoRentatix FormaPagamentoRentatix = new FinalidadePagamentoRentatix(idFinalidade);
                FormaPagamentoRentatix.Descricao = txtDescricao.Text.Trim();
                // If Inserir returns false, the window stays open with an error message.
                if (!FormaPagamentoRentatix.Inserir())
                {
                    MessageBox.Show("Não foi possível guardar a finalidade.");
                    return;
                }
                if (idFinalidade != "0")
                {
                    MessageBox.Show("Finalidade editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Finalidade adicionado com sucesso");
                }

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                // Exceptions from validating or saving are shown to the user and leave the window
                // open.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
