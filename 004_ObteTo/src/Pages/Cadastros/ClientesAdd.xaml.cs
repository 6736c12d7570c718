/*
 * Dialog that creates or edits a client entity with its address and photo, plus the potência,
 * série and ficha fields in the energy module. The constructor receives the entity code as a
 * string, with "0" meaning a new client. It fills the type list first, then loads the existing
 * data when editing. btnGuardar validates required fields and uniqueness and saves the entity. It
 * then writes the address, adds a clientes row if one is missing, and closes with DialogResult
 * true so the caller reloads its list. Entidade is the shared state: the checks read its Codigo,
 * and the save result overwrites it before the address is written.
 */
using Comunicacao;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ObteTo.Business;
using ObteTo.Utilidades;
using System.Data;
using EvsaLin;
using Microsoft.Win32;
using System.IO;
namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for ClientesAdd.xaml
    /// </summary>
    public partial class ClientesAdd : System.Windows.Window
    {
        /// <summary>
        /// Holds the path of the file the user picked; its bytes are read only at save time.
        /// </summary>
        private string selectedImagePath = null;
        /// <summary>
        /// "0" marks a new client; any other value is the code of the client being edited.
        /// </summary>
        string idcliente = "0";
        DataTable dtMorada = new DataTable();
        /// <summary>
        /// Empty for a new client and replaced by the loaded entity when editing. Its Codigo goes
        /// with each uniqueness check and is copied into the record being saved.
        /// </summary>
        EntidadeRentatix Entidade = new EntidadeRentatix();
        public ClientesAdd(string idcliente = "0")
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
          
            // The three energy fields and their labels are hidden in every module except the
            // energy one; hidden fields are still read and saved.
            if (Motor.Modulo != Motor.BuscarCodigoPelaDescricao(ObteTo.Definicoes.Constante.Tabela.Modulos, ObteTo.Definicoes.Constante.Modulos.ENERGIA))
            {
           
                txtPotencia.Visibility = Visibility.Hidden;
                txtSerie.Visibility = Visibility.Hidden;
                txtFicha.Visibility = Visibility.Hidden;
                lbl1.Visibility = Visibility.Hidden;
                lbl2.Visibility = Visibility.Hidden;
                lbl3.Visibility = Visibility.Hidden;
            }

            // Types load first so the list is already filled when editloadDados sets cmbTipo.Text
            // to the client's type.
            LoadTipo();
            editloadDados();
        }
        void LoadTipo()
        {
            try
            {
                cmbTipo.Items.Clear();


                System.Data.DataTable dtDados1 = Business.Motor.BuscarTabela(TipoEntidadeRentatix.Tabela);
                for (int i = 0; i < dtDados1.Rows.Count; i++)
                {
                    // Only descriptions are listed; btnGuardar maps the chosen description back to
                    // a code with BuscarCodigoPelaDescricao.
                    cmbTipo.Items.Add(dtDados1.Rows[i][TipoEntidadeRentatix.Campos.Descricao]);
                }
            }
            catch
            {
            }
        }
        void editloadDados()
        {
            if (idcliente != "0")
            {
                Entidade = new EntidadeRentatix(idcliente).Get(2);
                // The address is looked up by the same entity code as a separate record.
                MoradaRentatix Moradas = new MoradaRentatix().GetPorCodEntidade(idcliente);
               
                cmbTipo.Text = Entidade.TipoEntidade.Descricao;
                txtNome.Text = Entidade.Nome;
                txtEmail.Text = Entidade.Email;
                txtNif.Text = Entidade.Contribuinte;
               
                txtTelefone.Text = Entidade.Telefone;
                txtPotencia.Text = Entidade.Potencia;
                txtFicha.Text = Entidade.Ficha;
                txtSerie.Text = Entidade.Serie;
                txtMorada.Text = Moradas.Descricao;
                // A photo that can't be converted or decoded leaves the current image unchanged.
                try
                {
                    BitmapImage bitmap = new BitmapImage();
                    using (MemoryStream mem = new MemoryStream(ConversorImagens.ImagemParaByte(Entidade.Foto)))
                    {
                        bitmap.BeginInit();
                        bitmap.StreamSource = mem;
                        // OnLoad makes the bitmap read the whole stream during EndInit, so the
                        // image stays valid after the using block disposes the MemoryStream.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.EndInit();
                    }
                    ImgPerfil.Source = bitmap;
                }
                catch { }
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

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Abra o FileDialog para o usuário selecionar uma nova imagem
                var openFileDialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = "Arquivos de Imagem|*.jpg;*.jpeg;*.png;*.bmp"
                };
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Only the path is kept here; the file is read into bytes when the client is
                    // saved.
                    selectedImagePath = openFileDialog.FileName;
                    // Exiba a imagem selecionada no Image control
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(selectedImagePath);
                    bitmap.EndInit();
                    ImgPerfil.Source = bitmap;
                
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
                string erros = "";
                // Missing fields build a comma-separated list, e.g. an empty name and address give
                // "Nome, Morada, ". Verificar.CaposObrigatorios receives that text, and a false
                // result stops the save.
                erros += string.IsNullOrWhiteSpace(txtNome.Text) ? "Nome, " : "";
                erros += cmbTipo.Text.Length==0 ? "Tipo de entidade, " : "";
                erros += string.IsNullOrWhiteSpace(txtNif.Text) ? "Número de Identificacao, " : "";

                erros += string.IsNullOrWhiteSpace(txtMorada.Text) ? "Morada, " : "";
        
                if (!Verificar.CaposObrigatorios(erros)) return;



                byte[] imgbyte = null;
                if (!string.IsNullOrEmpty(selectedImagePath))
                {
                    try
                    {
                        // If the file can't be read, imgbyte stays null and the save goes on.
                        imgbyte = System.IO.File.ReadAllBytes(selectedImagePath);
                    }
                    catch { }
                }

                // The checks run in the order NIF, série, ficha. The first one that returns true
                // shows its message and stops the save before anything is written.
                if (EntidadeRentatix.VerificarNif(txtNif.Text, Entidade.Codigo))
                {
                    MessageBox.Show("Número de NIF já utilizado");
                    return;
                }

                if (EntidadeRentatix.VerificarSerie(txtSerie.Text, Entidade.Codigo))
                {
                    MessageBox.Show("Número de Serie já utilizada");
                    return;
                }
                if (EntidadeRentatix.VerificarFicha(txtFicha.Text, Entidade.Codigo))
                {
                    MessageBox.Show("Número de Ficha já utilizada");
                    return;
                }

                EntidadeRentatix Dgravar = new EntidadeRentatix();
                // Copying Entidade.Codigo ties the object to the loaded record when editing; for a
                // new client it carries whatever code the empty entity holds.
                Dgravar.Codigo = Entidade.Codigo;
                Dgravar.Nome = txtNome.Text;
                
                Dgravar.Email = txtEmail.Text;
                Dgravar.Contribuinte = txtNif.Text.Trim();
                Dgravar.TipoEntidade.Codigo = Motor.BuscarCodigoPelaDescricao(TipoEntidadeRentatix.Tabela, cmbTipo.Text);
                Dgravar.Foto = ConversorImagens.byteparaImagem(imgbyte);
                
                Dgravar.Telefone = txtTelefone.Text;
                Dgravar.Serie = txtSerie.Text;
                Dgravar.Potencia = txtPotencia.Text;
                Dgravar.Ficha = txtFicha.Text;
                Dgravar.status = 1;
                Dgravar.Empresas.Codigo = Motor.Empresa.Codigo;

                // Inserir's result replaces Entidade.Codigo. A value above zero counts as success,
                // and that code is used for the address and the clientes row.
                Entidade.Codigo = Dgravar.Inserir();


                if(Entidade.Codigo > 0)
                {
                    GravaMorada();
                    
                    // A clientes row is added only when none exists for this entity, so saving an
                    // edit does not create a second one.
                    if(Motor.BuscarTabela_com_Criterio(ObteTo.Definicoes.Constante.Tabela.cliente, "CodEntidade=" + Entidade.Codigo.ToString()).Rows.Count ==0)
                    {
                        EvsaLin.ClientesRentatix Clidgrav = new EvsaLin.ClientesRentatix();
                        Clidgrav.Codigo = Entidade.Codigo;
                        Clidgrav.Inserir();
                    }
                }
                else
                {
                    // On failure the earlier code is restored, so a retry sends the same code
                    // again.
                    Entidade.Codigo = Dgravar.Codigo;
                    System.Windows.MessageBox.Show("Não foi possível gravar o cliente");
                    return;
                }
                if (idcliente != "0")
                {
                    System.Windows.MessageBox.Show("Cliente editado com sucesso");
                }
                else
                {
                    System.Windows.MessageBox.Show("Cliente adicionado com sucesso");
                }
                // DialogResult true is what makes the list pages reload.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Erro ao gravar o cliente: " + ex.Message);
            }
        }

        private void GravaMorada()
        {
            try
            {
                // This runs after the entity save, so Entidade.Codigo is final. max(Codigo) picks
                // the entity's highest address code: with addresses 7 and 12 it returns 12, and
                // that code is written.
                DataTable dtMorada = Motor.Conexao.Select("select max(Codigo) from moradas where CodEntidade=" + Entidade.Codigo.ToString());
                int cod = Conversor.GetNumero(dtMorada.Rows[0][0]);
                // If the dtMorada field holds rows, its first cell replaces the code from the
                // query.
                if (this.dtMorada.Rows.Count > 0)
                {
                    cod = Conversor.GetNumero(this.dtMorada.Rows[0][0]);
                }

                MoradaRentatix Mgravar = new MoradaRentatix();
                Mgravar.Codigo = cod;
                Mgravar.Entidade.Codigo = Entidade.Codigo;
                Mgravar.Descricao = txtMorada.Text;
                Mgravar.Inserir();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Test" + ex.Message);
    }
        }

        private void txtPotencia_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }

}
