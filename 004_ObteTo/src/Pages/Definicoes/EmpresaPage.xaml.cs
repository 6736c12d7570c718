/*
 * Shows and edits the current company's record, identified by Motor.Empresa.Codigo, on a WPF page.
 * The constructor fills the VAT regime and province lists first and then copies the stored record
 * into the controls. The logo in PicLogotipo comes either from the stored image or from a file the
 * user picks. Saving validates the fields, reads the record again, overwrites its fields from the
 * controls, turns the displayed logo back into a drawing image, calls Inserir and then reloads the
 * company through Motor.
 */
using Comunicacao;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Forms = System.Windows.Forms;
using Drawing = System.Drawing;
using Media = System.Windows.Media;
using Graph = System.Drawing.Graphics;
using Image = System.Drawing.Image;


using Color = System.Windows.Media.Color;
using ObteTo.Utilidades;
using System.IO;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using System.Data;


using MessageBox = System.Windows.MessageBox;

namespace ObteTo.Pages.Definicoes
{
    /// <summary>
    /// Interação lógica para EmpresaPage.xam
    /// </summary>
    public partial class EmpresaPage : Page
    {

        

        /// <summary>
        /// Holds the path of the file chosen in Button_Click. It stays null until then, and
        /// btnSalvar_Click reads it only when it is not empty.
        /// </summary>
        private string selectedImagePath = null;
        /// <summary>
        /// Holds the provinces table, fetched once for each page instance by this field initializer
        /// before the constructor body runs. LoadDados binds the province list to its default view.
        /// </summary>
        DataTable dtProvincia = Motor.BuscarTabela(Comunicacao.ProvinciasRentatix.Tabela);
        
        public EmpresaPage()
        {
            InitializeComponent();

            // LoadDados runs before EditDados, so the regime and province lists are already filled
            // when EditDados sets their text.
            LoadDados();
            EditDados();
            
          
        }

        /// <summary>
        /// Reads the stored company record and copies each field into its control. An exception
        /// anywhere is swallowed by the outer catch, which leaves the controls that come after it
        /// unfilled. A logo that fails to decode is caught by its own inner catch, so the contact
        /// and address fields after it are still filled.
        /// </summary>
        private void EditDados()
        {
            try { 
                EmpresasRentatix e = new EmpresasRentatix(Motor.Empresa.Codigo).Get();
                txtDescricao.Text = e.Descricao;
                txtNomeComercial.Text = e.NomeComercial;
                txtNif.Text = e.Nif;
                txtRegistoComercial.Text = e.Registo;
               
                txtRegime.Text = e.Regime;
                try
                {
                    
                    BitmapImage bitmap = new BitmapImage();

                    // Converts the stored logo to bytes and decodes them. CacheOption OnLoad makes
                    // EndInit read the whole stream, so the bitmap stays usable after the using
                    // block disposes the MemoryStream.
                    using (var memory = new MemoryStream(ConversorImagens.ImagemParaByte(e.Logotipo)))
                    {
                        bitmap.BeginInit();
                        bitmap.StreamSource = memory;
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.EndInit();
                        

                    }
                    PicLogotipo.Source = bitmap;
                }
                catch { }

                txtTelefone.Text = e.Telefone;
                txtEmail.Text =e.Email;
                txtSite.Text = e.Site;
                txtProvincia.Text = e.Provincia;
                txtCidade.Text = e.Cidade;
                txtRua.Text = e.Rua;
                txtEdificio.Text = e.Edifico;
             
    

            }
            catch { }
        }

        /// <summary>
        /// Clears the VAT regime list and adds the three regime constants in a fixed order. It then
        /// binds the province list to dtProvincia, showing the description column and using the
        /// code column as the selected value.
        /// </summary>
        private void LoadDados()
        {
            try
            {
                
                string[] regimes = { Constante.Regime.RegimeGeral, Constante.Regime.RegimeSimplificado , Constante.Regime.RegimeExclusao };
                txtRegime.Items.Clear();

                for (int i = 0; i < regimes.Length; i++)
                {
                    txtRegime.Items.Add(regimes[i]);

                }
               
                txtProvincia.ItemsSource = dtProvincia.DefaultView;
                txtProvincia.DisplayMemberPath = ProvinciasRentatix.Campos.Descricao;
                txtProvincia.SelectedValuePath = ProvinciasRentatix.Campos.Codigo;

            }
            catch { }
        }

        /// <summary>
        /// Opens a dialog limited to PNG and JPEG files and shows the chosen file in PicLogotipo. A
        /// cancelled dialog leaves the current logo as it was. Saving takes the logo from what
        /// PicLogotipo displays.
        /// </summary>
        private void OnSelectImageClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new Forms.OpenFileDialog();
                dialog.Filter = "Image files (*.png;*.jpeg;*.jpg)|*.png;*.jpeg;*.jpg";

                if (dialog.ShowDialog() == Forms.DialogResult.OK)
                {
                    var bitmap = new BitmapImage(new Uri(dialog.FileName));
                    PicLogotipo.Source = bitmap;
                }
            }
            catch { }
        }

        /// <summary>
        /// Clears only the displayed logo. The stored record changes only when btnSalvar_Click next
        /// converts PicLogotipo.
        /// </summary>
        private void OnClearImageClick(object sender, RoutedEventArgs e)
        {
            try
            {
                PicLogotipo.Source = null;
            }
            catch { }
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first one that fails, with a message:
        /// required fields, e-mail format, name length from 5 to 100, commercial name at most 100,
        /// NIF at least 10 characters, and NIF not already used. It then edits a freshly read
        /// record instead of building a new one. Fields the page does not show keep their stored
        /// values, except Razao, which is blanked, and status, which is set to 1.
        /// </summary>
        private void btnSalvar_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // Each empty required field adds its label and a comma. For example, a blank Nif
                // and Rua give "Nif,Rua,". A false result from Verificar.CaposObrigatorios for
                // that list ends the save.
                string campos = "";

                campos += string.IsNullOrWhiteSpace(txtDescricao.Text) ? $" Nome," : "";
                campos += string.IsNullOrWhiteSpace(txtNomeComercial.Text) ? $" Nome Comercial," : "";
                campos += string.IsNullOrWhiteSpace(txtRegime.Text) ? $"Regime do IVA," : "";
                campos += string.IsNullOrWhiteSpace(txtNif.Text) ? $"Nif," : "";
                campos += string.IsNullOrWhiteSpace(txtRegistoComercial.Text) ? $"Registo Comercial," : "";
                campos += string.IsNullOrWhiteSpace(txtProvincia.Text) ? $"Província," : "";
                campos += string.IsNullOrWhiteSpace(txtEdificio.Text) ? $"Edifício/Casa," : "";
              
                campos += string.IsNullOrWhiteSpace(txtRua.Text) ? $"Rua," : "";
                campos += string.IsNullOrWhiteSpace(txtTelefone.Text) ? $"Telefone," : "";
                
                campos += string.IsNullOrWhiteSpace(txtCidade.Text) ? $"Cidade," : "";
              

                if (!Verificar.CaposObrigatorios(campos)) return;
              
                // The e-mail is optional. Only a non-blank address refused by
                // Verificar.validarEmail stops the save, because VerificarEmail also returns false
                // for blank text.
                if (!VerificarEmail() && !string.IsNullOrWhiteSpace(txtEmail.Text))
                {
                    MessageBox.Show("O Email " + txtEmail.Text + " não é valido" , "", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // The length checks use trimmed text. A name with 101 trimmed characters fails
                // here, and one with 4 fails the minimum check below.
                if(txtDescricao.Text.Trim().Length > 100)
                {
                    MessageBox.Show("Nome da empresa muito extenso " + "O nome da empresa deve conter no máximo 100 caracteres", "", MessageBoxButton.OK, MessageBoxImage.Error); 
                    return;
                }
                if (txtNomeComercial.Text.Trim().Length > 100)
                {
                    MessageBox.Show("Nome da Comercial muito extenso " + "O nome comercial deve conter no máximo 100 caracteres", "", MessageBoxButton.OK, MessageBoxImage.Error); 
                    return;
                }
                if (txtDescricao.Text.Trim().Length < 5)
                {
                    MessageBox.Show("O nome da empresa deve ter no mínimo 5 caracteres", "", MessageBoxButton.OK, MessageBoxImage.Error); 
                    return;
                }
                // Only the length of the trimmed NIF is checked, not its characters. "123456789"
                // (9 characters) is rejected, while "1234567890" passes.
                if (txtNif.Text.Trim().Length  < 10)
                {
                    MessageBox.Show("Nif muito curto " + "deve ter no mínimo 10 caracteres","",MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (EmpresasRentatix.VerificarGeralNif(txtNif.Text) == true)
                {
                    MessageBox.Show("Número de Contribuinte já utilizado", "", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                byte[] image = null;
                if (!String.IsNullOrEmpty(selectedImagePath))
                {
                    try
                    {
                        image = File.ReadAllBytes(selectedImagePath);
                    }
                    catch { }
                }

                EmpresasRentatix empr = new EmpresasRentatix(Motor.Empresa.Codigo).Get();
                // The name, commercial name, city, street and building pass through
                // Motor.RetirarCaracteresEspeciais before they are stored. NIF, registration,
                // regime, contacts and province are stored as typed.
                empr.Descricao = Motor.RetirarCaracteresEspeciais(txtDescricao.Text);
                empr.NomeComercial = Motor.RetirarCaracteresEspeciais(txtNomeComercial.Text);
                empr.Nif = txtNif.Text;
                empr.Registo = txtRegistoComercial.Text;
                empr.Razao = "";

               

                empr.Regime = txtRegime.Text;
                try
                {
                    // The logo is whatever PicLogotipo currently shows, whichever handler loaded
                    // it. If the conversion throws, the record keeps the logo it was read with.
                    empr.Logotipo = (Image)Conversor.ConvertImageToDrawing(PicLogotipo);

                }
                catch
                {

                }
                empr.Telefone = txtTelefone.Text;
                empr.Email = txtEmail.Text;
                empr.Site = txtSite.Text;
                empr.Provincia = txtProvincia.Text;
                empr.Cidade =  Motor.RetirarCaracteresEspeciais(txtCidade.Text);
                empr.Rua = Motor.RetirarCaracteresEspeciais(txtRua.Text);
                empr.Edifico = Motor.RetirarCaracteresEspeciais(txtEdificio.Text);
                empr.status = 1;


                // The message appears only when Inserir returns true. On false, or on an
                // exception above, an error message is shown instead.
                if (empr.Inserir())
                {
                    // Reloads the current company through Motor.CarregarEmpresa with the same code
                    // before confirming to the user.
                    Motor.CarregarEmpresa(Motor.Empresa.Codigo);
                    MessageBox.Show("Dados Editados com sucesso!!");
                 
                }
                else
                    MessageBox.Show("Erro ao guardar os dados.", "", MessageBoxButton.OK, MessageBoxImage.Error);


            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao guardar os dados: " + ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Returns true only for a non-blank address that Verificar.validarEmail accepts. Blank
        /// text, a refused address or an exception all give false.
        /// </summary>
        private bool VerificarEmail()
        {
            bool result = false;
            try
            {
                if(txtEmail.Text.Trim() == "")
                {
                    result = false;
                }
                else
                {
                    if (Verificar.validarEmail(txtEmail.Text))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            catch { }
            return result;
        }
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try 
            {
                
            }
            catch
            {

            }
        }

        /// <summary>
        /// Lets the user pick a JPG, JPEG, PNG or BMP file, stores its path in selectedImagePath
        /// and shows the image. The path is stored before the inner try, so it is kept even if
        /// decoding the image throws.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var openFileDialog = new Forms.OpenFileDialog
                {
                    Filter = "Arquivos de Imagem|*.jpg;*.jpeg;*.png;*.bmp"
                };

                if (openFileDialog.ShowDialog() == Forms.DialogResult.OK)
                {
                    selectedImagePath = openFileDialog.FileName;

                    try
                    {
                        

                        // Display the image
                        BitmapImage bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        bitmap.UriSource = new Uri(selectedImagePath);
                        bitmap.EndInit();
                        PicLogotipo.Source = bitmap;
                    }
                    catch { }
                }
            }
            catch { }
        }
    }
}
