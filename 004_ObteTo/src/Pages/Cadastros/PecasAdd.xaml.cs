/*
 * Dialog that creates or edits a piece type that holds only a description. An id other than "0"
 * switches it to edit mode and loads the current description. Saving rejects a blank description,
 * asks PecasRentatix.Verificar whether the description is already taken, then stores it through
 * Inserir and closes with DialogResult true.
 */
using ObteTo.Business.Lavandaria;
using ObteTo.Utilidades;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for PecasAdd.xaml
    /// </summary>
    public partial class PecasAdd : Window
    {
        /// <summary>
        /// "0" means a new piece. Otherwise the id is reused for loading, for the duplicate check
        /// and for saving.
        /// </summary>
        string idLocal = "0";
        PecasRentatix Local = new PecasRentatix();
        string selectedImagePath = null;

        public PecasAdd(string idLocal = "0")
        {
            InitializeComponent();

            this.idLocal = idLocal;
            if (idLocal != "0")
            {
                lblTitulo.Text = "EDITAR PEÇA";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE PEÇA";
            }

            editloadDados();

        }

        private void editloadDados()
        {
            if (idLocal != "0")
            {
                Local = new PecasRentatix(idLocal).Get();

                txtDescricao.Text = Local.Descricao;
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
                string Erro = "";
                // With the single field, Erro is either empty or exactly "Descrição, ".
                Erro += string.IsNullOrWhiteSpace(txtDescricao.Text) ? "Descrição, " : "";

                if (!Verificar.CaposObrigatorios(Erro)) return;

                // The trimmed description and the id converted by Conversor.GetNumero go to the
                // check. A true result is treated as a duplicate, and nothing is saved.
                if (PecasRentatix.Verificar(txtDescricao.Text.Trim(), Conversor.GetNumero(idLocal)))
                {
                    MessageBox.Show("Essa peça já foi cadastrada");
                    return;
                }

                PecasRentatix Local = new PecasRentatix(idLocal);
                Local.Descricao = txtDescricao.Text.Trim();

                // Inserir here returns a bool rather than a number. False keeps the window open.
                if (!Local.Inserir())
                {
                    MessageBox.Show("Não foi possível guardar a peça.");
                    return;
                }

                if (idLocal != "0")
                {
                    MessageBox.Show("Peça editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Peça adicionado com sucesso");
                }

                this.DialogResult = true;
                this.Close();

            }
            catch (Exception ex)
            {
                // Any exception, including one from the duplicate check, shows only its message
                // and leaves the window open.
                MessageBox.Show(ex.Message);
            }
        }

     
    }
}
