/*
 * Shows a dialog that creates or edits a supplier, stored as an entity with an address and a row
 * in the supplier table. The constructor sets the title and fills the type combo from the entity
 * type table. For a code other than "0", it also loads the entity, its address and its photo into
 * the controls. An image chosen with the picture button is only previewed until saving, when its
 * file is read into bytes. Saving validates the required fields and the tax number, then stores
 * the entity, its address and, if none exists, the supplier row.
 */
using Comunicacao;
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.IO;
using System.Windows;
using ObteTo.Business;
using System.Windows.Media.Imaging;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for FornecedoresAdd.xaml
    /// </summary>
    public partial class FornecedoresAdd : Window
    {
        string idfornecedor = "0";

        DataTable dtMorada = new DataTable();
        EntidadeRentatix Entidade = new EntidadeRentatix();
        public FornecedoresAdd(string idfornecedor = "0")
        {
            InitializeComponent();
            this.idfornecedor = idfornecedor;
            if (idfornecedor != "0")
            {

                lblTitulo.Text = "EDITAR FORNECEDOR";

            }

            else
            {
                lblTitulo.Text = "CADASTRO DE FORNECEDOR";
            }

            LoadTipo();
            editloadDados();
        }
        #region Metodos
        void LoadTipo()
        {
            try
            {
                cmbTipo.Items.Clear();

                // The combo holds descriptions only; btnGuardar_Click turns the chosen description
                // back into a code with BuscarCodigoPelaDescricao.
                DataTable dt = Motor.BuscarTabela(TipoEntidadeRentatix.Tabela);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    cmbTipo.Items.Add(dt.Rows[i][TipoEntidadeRentatix.Campos.Descricao]);

                }
            }
            catch
            {

            }
        }
        #endregion


        private void editloadDados()
        {
            if (idfornecedor != "0")
            {
                // Entidade keeps the loaded record, so its Codigo is carried into the tax number
                // check and the save below.
                Entidade = new EntidadeRentatix(idfornecedor).Get(2);

                EvsaLin.MoradaRentatix Morada = new EvsaLin.MoradaRentatix().GetPorCodEntidade(idfornecedor);

           

                cmbTipo.Text = Entidade.TipoEntidade.Descricao;
                txtNome.Text = Entidade.Nome;
                txtEmail.Text = Entidade.Email;
                txtNif.Text = Entidade.Contribuinte;
                txtTelefone.Text = Entidade.Telefone;
                txtMorada.Text = Morada.Descricao;
                try
                {


                    BitmapImage bitmapImage = new BitmapImage();
                    using (MemoryStream memoryStream = new MemoryStream(ConversorImagens.ImagemParaByte(Entidade.Foto)))
                    {
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = memoryStream;
                        // OnLoad makes the image read all its data during EndInit, so the
                        // MemoryStream can be disposed right after. If the stored photo cannot be
                        // converted or decoded, the catch leaves the preview unchanged.
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();
                    }

                    // Set the Image source to the BitmapImage

                    ImgPerfil.Source = bitmapImage;

                }
                catch
                {



                }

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
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {


                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();

                // Set the filter for image files
                openFileDialog.Filter = "Arquivos de Imagem|*.jpg;*.jpeg;*.png;*.bmp";

                // Show the file dialog and check if the user selected an image
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Get the path of the selected image
                    selectedImagePath = openFileDialog.FileName;

                    // Load the image into a BitmapImage
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // The preview reads the file from disk. selectedImagePath is kept so
                    // btnGuardar_Click can read the same file as bytes when saving.
                    bitmapImage.UriSource = new Uri(selectedImagePath);
                    bitmapImage.EndInit();

                    // Display the image in an Image control in your XAML
                    ImgPerfil.Source = bitmapImage;
                }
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
                Erro += (string.IsNullOrWhiteSpace(txtNome.Text) ? "Nome, " : "");

                // The type is checked by length rather than IsNullOrWhiteSpace, so a type made
                // only of spaces still passes.
                Erro += ((cmbTipo.Text.Length == 0) ? "Tipo de entidade, " : "");
                Erro += (string.IsNullOrWhiteSpace(txtNif.Text) ? "Número de Identificacao, " : "");

                Erro += (string.IsNullOrWhiteSpace(txtMorada.Text) ? "Morada, " : "");

                if (!Verificar.CaposObrigatorios(Erro))
                    return;

                byte[] imageBytes = null;
                // With no image picked, or a file that cannot be read, imageBytes stays null, and
                // that null is what goes to byteparaImagem for Foto.
                if (!string.IsNullOrEmpty(selectedImagePath))
                {
                    try
                    {

                        imageBytes = File.ReadAllBytes(selectedImagePath);
                    }
                    catch
                    {
                    }
                }


                // When editing, Entidade.Codigo is the loaded entity's code; otherwise it is the
                // starting code of a new EntidadeRentatix. It is passed with the tax number to
                // VerificarNif, and a true result stops the save.
                if (EntidadeRentatix.VerificarNif(txtNif.Text, Entidade.Codigo))
                {
                    MessageBox.Show("Número de NIF já utilizado", "Salvar Entidade");
                    return;
                }
                var xUser = new EntidadeRentatix();
                xUser.Codigo = Entidade.Codigo;
                xUser.Nome = txtNome.Text;
                xUser.Email = txtEmail.Text;
                xUser.Contribuinte = (txtNif.Text.Trim());
                xUser.TipoEntidade.Codigo = Motor.BuscarCodigoPelaDescricao(TipoEntidadeRentatix.Tabela, cmbTipo.Text);
                xUser.Foto = ConversorImagens.byteparaImagem(imageBytes);
                xUser.Telefone = txtTelefone.Text;
                xUser.status = 1;
                xUser.Empresas.Codigo = ObteTo.Business.Motor.Empresa.Codigo;
                // The value Inserir returns replaces Entidade.Codigo, and a value greater than
                // zero is read as success. GravaMorada and the supplier row below both use this
                // new code, so it must be set before they run.
                Entidade.Codigo = xUser.Inserir();


                if (Entidade.Codigo > 0)
                {
                    //INSERIR DADOS DEPOIS DA CLIENTE
                    GravaMorada();
                    // The supplier row is added only if none exists for this entity, so saving an
                    // edited supplier again does not add a second row.
                    if (Motor.BuscarTabela_com_Criterio(Tabela.Fornecedor, "CodEntidade=" + Entidade.Codigo.ToString()).Rows.Count == 0)
                    {

                        ObteTo.Business.FornecedorRentatix fornecedorRentatix = new Business.FornecedorRentatix()
                        {
                            Codigo = Entidade.Codigo
                        };
                        fornecedorRentatix.Inserir();
                    }
                }

                if (Entidade.Codigo <= 0)
                {
                    // xUser.Codigo still holds the code from before the save. This puts Entidade
                    // back as it was, and the window stays open for another try.
                    Entidade.Codigo = xUser.Codigo;
                    MessageBox.Show("Erro ao gravar fornecedor", "Salvar Entidade");
                    return;
                }

                if (idfornecedor != "0")
                {
                    MessageBox.Show("fornecedor editado com sucesso");
                }
                else
                {
                    MessageBox.Show("fornecedor adicionado com sucesso");
                }

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Salvar Entidade");
            }
        }
        void GravaMorada()
        {
            try
            {
            
                // Numero starts as the highest address code stored for this entity; for example,
                // it is 7 when the entity's addresses have codes 3 and 7. That code is given to
                // the address saved below with the current Morada text.
                DataTable dtmaAX = Motor.Conexao.Select(@"select max(Codigo) from moradas where CodEntidade=" + Entidade.Codigo.ToString() + "");
                int Numero = Conversor.GetNumero(dtmaAX.Rows[0][0]);


                if (dtMorada.Rows.Count > 0)
                {

                    Numero = Conversor.GetNumero(dtMorada.Rows[0][0]);
                }


                EvsaLin.MoradaRentatix Morada = new EvsaLin.MoradaRentatix();
                Morada.Codigo = Numero;
                Morada.Entidade.Codigo = Entidade.Codigo;
                Morada.Descricao = txtMorada.Text;
                Morada.Inserir();

            }
            catch (Exception ex)
            {
                // Errors here are shown but not rethrown, so btnGuardar_Click goes on to the
                // supplier row and the success message.
                System.Windows.Forms.MessageBox.Show("Test" + ex.Message);
            }
        }
    }
}
