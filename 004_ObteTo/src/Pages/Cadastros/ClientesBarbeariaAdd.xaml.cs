/*
 * Modal window that creates a client, or edits one when idcliente is not "0". For an edit,
 * editloadDados fills the fields, the address and the photo from the stored entity. Saving first
 * checks the required fields and the NIF. It then writes a new EntidadeRentatix that carries
 * Entidade.Codigo through Inserir, stores the address and adds a cliente row when none exists.
 * DialogResult true tells the caller that something was saved.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Utilidades;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using static ObteTo.Definicoes.Constante;


namespace ObteTo.Pages.Cadastros
{
    public partial class ClientesBarbeariaAdd : Window
    {

        /// <summary>
        /// "0" marks a new client; any other value is an entity code to load and edit.
        /// </summary>
        string idcliente = "0";

        /// <summary>
        /// Loaded when the field is initialised, before the constructor body runs. Its rows back
        /// cmbGenero, and at save SelectedIndex indexes them directly.
        /// </summary>
        System.Data.DataTable dtGenero = Motor.BuscarTabela(SexosRentatix.Tabela);
        System.Data.DataTable dtMorada = new System.Data.DataTable();

        Comunicacao.EntidadeRentatix Entidade = new Comunicacao.EntidadeRentatix();
        /// <summary>
        /// Set only when a file is picked in this session; while null, no photo bytes are read at
        /// save.
        /// </summary>
        private string selectedImagePath = null;
        public ClientesBarbeariaAdd(string idcliente = "0")
        {
            InitializeComponent();
            this.idcliente = idcliente;
            if (idcliente != "0")
            {
                lblTitulo.Text = "EDITAR CLIENTE";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE CLIENTE";
            }
            // The combos are filled before editloadDados, because selecting an item by setting
            // Text needs the items to be there.
            LoadTipo();
            editloadDados();
        }
        private void LoadTipo()
        {
            try
            {
                // Only descriptions are added. At save the type code is looked up again from the
                // chosen description.
                cmbTipo.Items.Clear();
                DataTable dt = Motor.BuscarTabela(Comunicacao.TipoEntidadeRentatix.Tabela);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    cmbTipo.Items.Add(dt.Rows[i][Comunicacao.TipoEntidadeRentatix.Campos.Descricao]);
                }
            

                cmbGenero.ItemsSource = dtGenero.DefaultView;
                cmbGenero.DisplayMemberPath = "Descricao";
                cmbGenero.SelectedValuePath = "Codigo";
            }
            catch
            {
            }
        }

        private void editloadDados()
        {
            if (idcliente != "0")
            {
                // Entidade keeps the loaded record, and its Codigo is later used for the NIF
                // check, the save and the address.
                Entidade = new Comunicacao.EntidadeRentatix(idcliente).Get(2);
                MoradaRentatix morada = new MoradaRentatix().GetPorCodEntidade(idcliente);
                cmbTipo.Text = Entidade.TipoEntidade.Descricao;
                txtNome.Text = Entidade.Nome;
                txtEmail.Text = Entidade.Email;
                txtNif.Text = Entidade.Contribuinte;             
                txtTelefone.Text = Entidade.Telefone;
                txtMorada.Text = morada.Descricao;                
                try
                {
                    // The date and the photo are loaded inside their own try blocks, so a failure
                    // there still leaves the other fields filled.
                    dtpDataNascimento.SelectedDate = Entidade.DataNascimento;
                }
                catch { }

                cmbGenero.Text = Entidade.Sexo.Descricao;             
                
                try
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    using (MemoryStream memoryStream = new MemoryStream(ConversorImagens.ImagemParaByte(Entidade.Foto)))
                    {
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = memoryStream;
                        // OnLoad makes the bitmap read the whole stream during EndInit, so the
                        // using block can dispose the MemoryStream before the image is shown.
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();
                    }
                    ImgPerfil.Source = bitmapImage;
                }
                catch { }
            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult closes a window shown with ShowDialog; the caller reads
                // false as nothing saved.
                this.DialogResult = false;
                this.Close();
            }
            catch { }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = "Arquivos de Imagem|*.jpg;*.jpeg;*.png;*.bmp"
                };

                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    selectedImagePath = openFileDialog.FileName;

                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // The picked file is only previewed here; its bytes are read again from
                    // selectedImagePath at save.
                    bitmapImage.UriSource = new Uri(selectedImagePath);
                    bitmapImage.EndInit();

                    ImgPerfil.Source = bitmapImage;
                }
            }
            catch { }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {               
                // Builds a list of missing field names, e.g. an empty name and NIF give "Nome,
                // Número de Identificacao, ". Verificar.CaposObrigatorios decides from it whether
                // to go on.
                string invalido = "";
                invalido += string.IsNullOrWhiteSpace(txtNome.Text) ? "Nome, " : "";
                invalido += cmbTipo.Text.Length == 0 ? "Tipo de entidade, " : "";
                invalido += string.IsNullOrWhiteSpace(txtNif.Text) ? "Número de Identificacao, " : "";
                invalido += string.IsNullOrWhiteSpace(txtMorada.Text) ? "Morada, " : "";
                invalido += cmbGenero.Text.Length == 0 ? "Genero, " : "";

                if (!Verificar.CaposObrigatorios(invalido))
                    return;
                byte[] fotoBytes = null;
                if (!string.IsNullOrEmpty(selectedImagePath))
                {
                    try
                    {                                                
                        // If the file cannot be read, fotoBytes stays null and the save continues.
                        fotoBytes = File.ReadAllBytes(selectedImagePath);
                    }
                    catch
                    {
                       
                    }
                }

                // The NIF is checked together with the entity's own Codigo; a true result stops
                // the save with a message.
                if (Comunicacao.EntidadeRentatix.VerificarNif(txtNif.Text, Entidade.Codigo))
                {
                    MessageBox.Show("Número de NIF já utilizado", "Salvar Entidade");
                    return;
                }
                // A fresh object is filled, and the existing Codigo is copied into it, so both
                // insert and edit go through Inserir.
                Comunicacao.EntidadeRentatix bt = new Comunicacao.EntidadeRentatix();
                bt.Codigo = Entidade.Codigo;
                bt.Nome = txtNome.Text;
                bt.Email = txtEmail.Text;
                bt.Contribuinte = txtNif.Text.Trim();
                bt.TipoEntidade.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.TipoEntidadeRentatix.Tabela, cmbTipo.Text);
                bt.Foto = ConversorImagens.byteparaImagem(fotoBytes);
                bt.Telefone = txtTelefone.Text;
                bt.DataNascimento = Conversor.GetDateTime(dtpDataNascimento.Text);
                // Assumes the combo items are in the same order as dtGenero rows, since the code
                // is read by row position.
                bt.Sexo.Codigo = Conversor.GetNumero(dtGenero.Rows[cmbGenero.SelectedIndex][SexosRentatix.Campos.Codigo]);
                bt.status = 1;
                bt.Empresas.Codigo = Motor.Empresa.Codigo;
               
                var codigoInserido = bt.Inserir();
                // A returned code of zero or less is treated as a failed save, and the window
                // stays open.
                if (codigoInserido <= 0)
                {
                    MessageBox.Show("Não foi possível gravar o cliente", "Salvar Entidade");
                    return;
                }
                // Storing the returned code lets GravaMorada and the cliente check below use it,
                // including for a brand-new entity.
                Entidade.Codigo = codigoInserido;
                if (Entidade.Codigo > 0)
                {
                    GravaMorada();
                    //Aqui confirmar se já cliente com este codigo se não inserir
                    if (Motor.BuscarTabela_com_Criterio(Tabela.cliente,"CodEntidade="+Entidade.Codigo.ToString()).Rows.Count==0)
                    {
                        // The cliente row takes the entity's code as its own Codigo.
                        ClientesRentatix cliente = new ClientesRentatix();
                        cliente.Codigo = Entidade.Codigo;
                        cliente.Inserir();
                    }
                    
                }
                if (idcliente != "0")
                {
                    MessageBox.Show("Cliente editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Cliente adicionado com sucesso");
                }               
                // DialogResult true closes the window and reports the save to the caller.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Salvar Entidade");
            }
        }
        /// <summary>
        /// Writes the address text under a code chosen by the lines below, e.g. an entity with
        /// addresses 4 and 7 gets code 7 reused. A non-empty dtMorada would override it with its
        /// first cell. Errors are shown, but the client save that called this still goes on.
        /// </summary>
        void GravaMorada()
        {

            try
            {

                DataTable maxmorada = Motor.Conexao.Select("select max(Codigo) from moradas where CodEntidade=" + Entidade.Codigo.ToString());
                int codigoMorada = Conversor.GetNumero(maxmorada.Rows[0][0]);
                if (dtMorada.Rows.Count > 0)
                {
                    codigoMorada = Conversor.GetNumero(dtMorada.Rows[0][0]);
                }

                MoradaRentatix morada = new MoradaRentatix();
                morada.Codigo = codigoMorada;
                morada.Entidade.Codigo = Entidade.Codigo;
                morada.Descricao = txtMorada.Text;
                morada.Inserir();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Test" + ex.Message);
            }
        }
    }
}
