/*
 * Shows a dialog that creates a family record or edits an existing one, depending on the family
 * code it is given, where "0" means a new record. The constructor that takes a code sets the title
 * and, for an existing code, loads the stored record and shows its description. Saving checks that
 * the description is filled in and not already taken, and stores it through
 * FamiliaRentatix.Inserir. It then closes with DialogResult true so the calling list can reload;
 * closing without saving sets it to false.
 */
using EvsaLin;
using ObteTo.Utilidades;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for FamiliaAdd.xaml
    /// </summary>
    public partial class FamiliaAdd : Window
    {
        string idFamilia = "0";
        FamiliaRentatix Familia = new FamiliaRentatix();

        /// <summary>
        /// A plain new FamiliaAdd() call uses this constructor, since C# prefers the overload that
        /// needs no default argument. It leaves idFamilia at "0" and keeps the title as set in the
        /// XAML.
        /// </summary>
        public FamiliaAdd()
        {
            InitializeComponent();
        }
        public FamiliaAdd(string idFamilia = "0")
        {
            InitializeComponent();
            this.idFamilia = idFamilia;
            if (idFamilia != "0")
            {

                lblTitulo.Text = "EDITAR FAMILIA";
            }

            else
            {
                lblTitulo.Text = "CADASTRO DE FAMILIA";
            }


            editloadDados();
        }

        /// <summary>
        /// NO CASO DE SER EDITAR
        /// </summary>
        private void editloadDados()
        {
            if (idFamilia != "0")
            {
                Familia = new FamiliaRentatix(idFamilia).Get();


                txtDescricao.Text = Familia.Descricao;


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

        string selectedImagePath = null;






        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string Erro = "";
                // Each empty required field adds its label followed by ", " to Erro, so an empty
                // Erro means nothing is missing. A false result from CaposObrigatorios stops the
                // save.
                Erro += (string.IsNullOrWhiteSpace(txtDescricao.Text) ? "Descrição, " : "");


                if (!Verificar.CaposObrigatorios(Erro))
                    return;




                // The duplicate check gets the same text that is saved below (a new family is stored
                // without special characters, as Inserir does), together with this window's family code.
                if (FamiliaRentatix.Verificar(idFamilia == "0" ? Business.Motor.RetirarCaracteresEspeciais(txtDescricao.Text.Trim()) : txtDescricao.Text.Trim(), Conversor.GetNumero(idFamilia)))
                {
                    MessageBox.Show("Essa Familia já foi cadastrada");
                    return;
                }


                var xUser = new FamiliaRentatix(idFamilia);
                xUser.Descricao = txtDescricao.Text.Trim();

                // Inserir is called for new and edited families alike; only the code given to the
                // constructor differs between the two cases.
                xUser.Inserir();



                if (idFamilia != "0")
                {
                    MessageBox.Show("Familia editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Familia adicionado com sucesso");
                }

                this.DialogResult = true;
                this.Close();
            }
            catch
            {

            }
        }
    }
}
