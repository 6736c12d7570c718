/*
 * Shows a modal window that creates or edits one LocalRentatix record, where an id of "0" means
 * new. In edit mode the constructor loads the stored description. btnGuardar requires a non-blank
 * description, stops when LocalRentatix.Verificar returns true, saves through Inserir and closes
 * with DialogResult true. Errors during saving are shown and keep the window open.
 */
using ObteTo.Business.Financeiro;
using ObteTo.Business.Restaurante;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Cadastros
{
    public partial class LocalAdd : Window
    {
        string idLocal = "0";
        LocalRentatix Local = new LocalRentatix();
        private string selectedImagePath = null;

        public LocalAdd(string idLocal = "0")
        {
            InitializeComponent();
            this.idLocal = idLocal;

            if (idLocal != "0")
            {
                lblTitulo.Text = "EDITAR LOCAL";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE LOCAL";
            }
            editloadDados();
        }
        /// <summary>
        /// No try/catch here, so a load failure escapes the constructor to whatever code creates
        /// the window.
        /// </summary>
        private void editloadDados()
        {
            if (idLocal != "0")
            {
                Local = new LocalRentatix(idLocal).Get();
                txtDescricao.Text = Local.Descricao;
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
                // For example, "   " counts as empty and adds "Descrição, " to the missing-field
                // list passed to CaposObrigatorios.
                Condicao += String.IsNullOrWhiteSpace(txtDescricao.Text) ? "Descrição, " : "";

                if (!Utilidades.Verificar.CaposObrigatorios(Condicao))
                    return;
                // Gets the trimmed text and the numeric id, 0 when new. A true result stops the
                // save as a duplicate.
                if (ObteTo.Business.Restaurante.LocalRentatix.Verificar(txtDescricao.Text.Trim(), Utilidades.Conversor.GetNumero(idLocal))
                    )
                {
                    MessageBox.Show("Essa Local já foi cadastrada");
                    return;
                }
                // Created from the id string, so Inserir handles both new and existing records.
                LocalRentatix LocalRentatix = new LocalRentatix(idLocal);
                LocalRentatix.Descricao = txtDescricao.Text.Trim();
                // A false result leaves the window open with a message.
                if (!LocalRentatix.Inserir())
                {
                    MessageBox.Show("Não foi possível guardar o local.");
                    return;
                }
                if (idLocal != "0")
                {
                    MessageBox.Show("Local editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Local adicionado com sucesso");
                }

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao guardar o local: " + ex.Message);
            }
        }
    }
}
