/*
 * Registers the program's first company. When the window is built, the province table is loaded
 * and the constructor fills the VAT-regime list and binds the province list to that table. Two
 * buttons let the user pick a logo into PicLogotipo, and another clears it. Save checks the fields
 * in a fixed order, rejects a NIF already in use, and fills and inserts an EmpresasRentatix
 * record. Save and Cancel both show the owner window again and report the outcome through Tag and
 * DialogResult before closing.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ObteTo.Inicio
{
    public partial class frmEmpresaInicio : MetroWindow
    {
        public frmEmpresaInicio()
        {
            InitializeComponent();
            // LoadDados binds to dtProvincia, which C# field initialization has already filled
            // before the constructor body runs.
            LoadDados();
        }

        /// <summary>
        /// Responsável por carregar os Dados
        /// </summary>
        private void LoadDados()
        {
            try
            {

                // The order of these three constants is the order the regimes appear in the list.
                List<string> Listadataversao = new List<string>() { Constante.Regime.RegimeGeral, Constante.Regime.RegimeSimplificado, Constante.Regime.RegimeExclusao };


                // Clearing first keeps the regimes from appearing twice if this runs again.
                txtRegime.Items.Clear();

                for (int i = 0; i < Listadataversao.Count; i++)
                {
                    txtRegime.Items.Add(Listadataversao[i]);
                }
                // The list shows each row's Descricao and keeps Codigo as the selected value, but
                // Save reads txtProvincia.Text, so the description is what gets stored.
                txtProvincia.ItemsSource = dtProvincia.DefaultView;
                txtProvincia.DisplayMemberPath = "Descricao";
                txtProvincia.SelectedValuePath = "Codigo";

            }
            catch { }
        }



        /// <summary>
        /// Runs once per window instance as a field initializer, ahead of the constructor.
        /// </summary>
        DataTable dtProvincia = Motor.BuscarTabela(Comunicacao.ProvinciasRentatix.Tabela);



        private void OnSelectImageClick(object sender, RoutedEventArgs e)
        {
            try
            {

                var dialog = new Microsoft.Win32.OpenFileDialog();
                dialog.Filter = "Image files (*.png;*.jpeg;*.jpg)|*.png;*.jpeg;*.jpg";
                if (dialog.ShowDialog() == true)
                {
                    // This picker shows the image but does not record selectedImagePath; the saved
                    // logo is read back from PicLogotipo instead.
                    var bitmap = new System.Windows.Media.Imaging.BitmapImage(new Uri(dialog.FileName));
                    PicLogotipo.Source = bitmap;
                }

            }
            catch { }
        }

        private void OnClearImageClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no image, the conversion at Save may fail, and that failure is swallowed,
                // leaving Logotipo as Get() returned it.
                PicLogotipo.Source = null;
            }
            catch { }
        }


        /// <summary>
        /// Only Button_Click sets this path.
        /// </summary>
        string selectedImagePath = null;

        private void btnSalvar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Collects the label of each blank required field; for example, blank Nif and Rua
                // give "Nif,Rua,". When CaposObrigatorios returns false for this text, the save
                // stops.
                string Error = "";

                Error += string.IsNullOrWhiteSpace(txtDescricao.Text) ? " Nome," : "";
                Error += string.IsNullOrWhiteSpace(txtNomeComercial.Text) ? " Nome Comercial," : "";
                Error += string.IsNullOrWhiteSpace(txtRegime.Text) ? "Regime do IVA," : "";
                Error += string.IsNullOrWhiteSpace(txtNif.Text) ? "Nif," : "";
                Error += string.IsNullOrWhiteSpace(txtRegistoComercial.Text) ? "Registo Comercial," : "";
                Error += string.IsNullOrWhiteSpace(txtProvincia.Text) ? "Província," : "";
                Error += string.IsNullOrWhiteSpace(txtEdificio.Text) ? "Edifício/Casa," : "";
                Error += string.IsNullOrWhiteSpace(txtRua.Text) ? "Rua," : "";
                Error += string.IsNullOrWhiteSpace(txtTelefone.Text) ? "Telefone," : "";
                Error += string.IsNullOrWhiteSpace(txtCidade.Text) ? "Cidade," : "";

                if (!Verificar.CaposObrigatorios(Error))
                    return;


                // VerificarEmail returns false for a blank email, so the second test keeps email
                // optional and rejects only non-blank text that fails validation, such as "abc".
                if (!VerificarEmail() && !string.IsNullOrWhiteSpace(txtEmail.Text.Trim()))
                {
                    MessageBox.Show("O Email " + txtEmail.Text + " não é valido", "", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                else if (txtDescricao.Text.Trim().Length > 100)
                {
                    MessageBox.Show("Nome da empresa muito extenso O nome da empresa deve conter no máximo 100 caracteres", "", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                else if (txtNomeComercial.Text.Trim().Length > 100)
                {
                    MessageBox.Show("Nome da Comercial muito extenso O nome comercial deve conter no máximo 100 caracteres", "", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                else if (txtDescricao.Text.Trim().Length < 5)
                {
                    MessageBox.Show("O nome da empresa deve ter no mínimo 5 caracteres", "", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                else if (txtNif.Text.Trim().Length < 10)
                {
                    MessageBox.Show("Nif muito curto deve ter no mínimo 10 caracteres", "", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // A true result means the NIF belongs to an existing company, and the save is
                // blocked.
                if (EmpresasRentatix.VerificarGeralNif(txtNif.Text, true))
                {
                    MessageBox.Show("Número de Contribuinte já utilizado", "", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }



                byte[] imageBytes = null;

                if (!string.IsNullOrEmpty(selectedImagePath))
                {
                    try
                    {
                        imageBytes = File.ReadAllBytes(selectedImagePath);

                    }
                    catch { }
                }


                // The record comes from Get() and is then overwritten field by field. Razao is
                // blanked and status is set to 1.
                EmpresasRentatix entidade = new EmpresasRentatix().Get();

                // Special characters are stripped from the name, trade name, city, street and
                // building, but not from NIF, registration, phone, email or site.
                entidade.Descricao = Motor.RetirarCaracteresEspeciais(txtDescricao.Text);
                entidade.NomeComercial = Motor.RetirarCaracteresEspeciais(txtNomeComercial.Text);
                entidade.Nif = txtNif.Text;
                entidade.Registo = txtRegistoComercial.Text;
                entidade.Razao = "";
                entidade.Regime = txtRegime.Text;
                // If the conversion throws, Logotipo keeps whatever value Get() gave it.
                try { entidade.Logotipo = Conversor.ConvertImageToDrawing(PicLogotipo); } catch { }
                entidade.Telefone = txtTelefone.Text;
                entidade.Email = txtEmail.Text.Trim();
                entidade.Site = txtSite.Text;
                entidade.Provincia = txtProvincia.Text;
                entidade.Cidade = Motor.RetirarCaracteresEspeciais(txtCidade.Text);
                entidade.Rua = Motor.RetirarCaracteresEspeciais(txtRua.Text);
                entidade.Edifico = Motor.RetirarCaracteresEspeciais(txtEdificio.Text);
                entidade.status = 1;


                // When Inserir returns false, the window stays open and this method shows no
                // message.
                if (entidade.Inserir())
                {

                    if (Owner != null) Owner.Show();
                    // Tag mirrors DialogResult, so callers can read the outcome either way: true
                    // here, false on Cancel.
                    Tag = true;
                    DialogResult = true;
                    this.Close();
                }



            }
            catch { }
        }


        /// <summary>
        /// Returns true only when the text is non-blank and validarEmail accepts it; any exception
        /// also yields false.
        /// </summary>
        private bool VerificarEmail()
        {
            bool dt = false;

            try
            {
                if (txtEmail.Text.Trim() == "")
                {
                    dt = false;
                }
                else
                {

                    if (Verificar.validarEmail(txtEmail.Text))
                    {
                        dt = true;
                    }
                    else
                    {
                        dt = false;
                    }

                }
            }
            catch
            {


            }
            return dt;
        }
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Mirrors the success path of Save but reports false.
                if (Owner != null) Owner.Show();
                Tag = false;
                DialogResult = false;
                this.Close();
            }
            catch { }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // This picker also accepts .bmp files, unlike OnSelectImageClick.
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Filter = "Arquivos de Imagem|*.jpg;*.jpeg;*.png;*.bmp"
                };
                if (openFileDialog.ShowDialog() == true)
                {
                    // The path is recorded before the image loads, so it is set even if loading
                    // then throws.
                    selectedImagePath = openFileDialog.FileName;

                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(selectedImagePath);
                    bitmap.EndInit();
                    PicLogotipo.Source = bitmap;
                }



            }
            catch { }
        }
    }
}
