/*
 * Modal dialog that creates a bank or edits an existing one's description, the id "0" meaning a
 * new bank. For any other id the description is loaded through BancoRentatix.Get when the dialog
 * is built. Saving calls Inserir on a fresh BancoRentatix for the same id and closes with
 * DialogResult true so the calling list reloads; closing sets false.
 */
namespace ObteTo.Pages.Cadastros
{
    using EvsaLin;
    using MahApps.Metro.Controls;
    using ObteTo.Utilidades;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Lógica interna para BancosAdd.xaml
    /// </summary>
    public partial class BancosAdd
    {
        private string idBanco = "0";
        BancoRentatix Banco = new BancoRentatix();

        /// <summary>
        /// Keeps the title from the XAML and loads nothing; new BancosAdd() binds here rather than
        /// to the overload with the optional argument.
        /// </summary>
        public BancosAdd()
        {
            this.InitializeComponent();
        }

        public BancosAdd(string idBanco = "0")
        {
            this.InitializeComponent();
            this.idBanco = idBanco;
            if (idBanco != "0")
                lblTitulo.Text = "EDITAR BANCO";
            else
                lblTitulo.Text = "CADASTRO DE BANCO";
            editloadDados();
        }

        private void editloadDados()
        {
            if (idBanco != "0")
            {
                // Replaces the field's default object with the loaded one; only its description
                // reaches the form.
                Banco = new BancoRentatix(idBanco).Get();
                txtDescricao.Text = Banco.Descricao;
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

                string msg = "";
                msg += string.IsNullOrWhiteSpace(txtDescricao.Text) ? "Descrição, " : "";


                // msg lists the empty required fields, e.g. "Descrição, " for a blank box; the
                // save stops when CaposObrigatorios returns false.
                if (!Verificar.CaposObrigatorios(msg))
                    return;

                // This local hides the Banco field, so the save uses only idBanco and the trimmed
                // text, not the object loaded in editloadDados.
                BancoRentatix Banco = new BancoRentatix(idBanco);
                Banco.Descricao = txtDescricao.Text.Trim();

                // Inserir is called for a new and an existing id alike; only the success message
                // below depends on idBanco.
                if (!Banco.Inserir())
                {
                    MessageBox.Show("Não foi possível guardar o banco.");
                    return;
                }

                if (idBanco != "0")
                {
                    MessageBox.Show("Banco editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Banco adicionado com sucesso");
                }

                this.DialogResult = true;
                this.Close();

            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao salvar banco: " + ex.Message);
            }
        }
    }
}
