/*
 * Creates or edits a user account together with the person record, employee record and address
 * behind it. The constructor loads the user by code and fills the lookup combo boxes and the
 * warehouse grid. When editing, it also copies the stored values into the form and locks the
 * account name and security question fields. Choosing a country reloads the provinces, and
 * choosing a province reloads the municipalities; each reload takes the parent code from the
 * DataTable row at the combo's SelectedIndex, so those tables must stay in the same order as the
 * combo items. Saving first validates the form, then writes the person, address, employee, user
 * account, security answers and warehouse links in that order, and each step uses the code
 * returned by the step before it.
 */
using ObteTo.Business;
using ObteTo.Definicoes;
using static ObteTo.Definicoes.Constante;
using ObteTo.Pages.Cadastros;
using ObteTo.Pages.Dialogo;
using ObteTo.Utilidades;
using ObteTo.Utilidades.Cryptography;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using DataGridViewAutoSizeColumnMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode;
using MessageBox = System.Windows.Forms.MessageBox;
using UserControl = System.Windows.Controls.UserControl;
using EvsaLin;
namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for Usuarios.xaml
    /// </summary>
    public partial class UtilizadoresAdd : Window
    {
        /// <summary>
        /// The user being created or edited; code 0 means a new user. During a save, its
        /// Funcionario and Entidade codes are overwritten with the codes each write returns, so the
        /// later steps read the new codes.
        /// </summary>
        private EvsaLin.UsuariosRentatix Usuarios = new EvsaLin.UsuariosRentatix();
        /// <summary>
        /// Holds the person's address rows, but only when editing. GravaMorada takes the first
        /// column of the first row as the address code to save over.
        /// </summary>
        DataTable dtMorada = new DataTable();
        /// <summary>
        /// Set only by Button_Click. The file is read into bytes at save time, not when it is
        /// picked.
        /// </summary>
        String selectedImagePath;
        /// <summary>
        /// Column names for usuarioarmazem inserts. They must stay in the same order as the values
        /// insertpermicao adds: user code, warehouse code, status.
        /// </summary>
        List<string> armazempermicaoAtributos = new List<string> { "CodUsuario", "Codarmazem", "status" };
        /// <summary>
        /// The default "0" opens the window for a new user; any other value is the code of the user
        /// to edit.
        /// </summary>
        public UtilizadoresAdd(string Codigo = "0")
        {
            InitializeComponent();
            // The result of Get(2) replaces the instance made by the field initializer, and
            // editloadDados and every save step read this instance.
            Usuarios = new EvsaLin.UsuariosRentatix(Codigo).Get(2);
            if (Codigo != "0")
            {
                lblTitulo.Text = "EDITAR UTILIZADOR";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE UTILIZADOR";
            }
            // Caps the birth date calendar at the business layer's current date moved back 18
            // years, so a person younger than 18 cannot be picked from it.
            dtpDataNascimento.DisplayDateEnd = ObteTo.Business.Motor.getDataActual().AddYears(Convert.ToInt32(-18));
            // LoadDados must run before editloadDados, because the edit fill sets combo text and
            // calls BuscarProvincia, which needs dtPaises and the bound combos to exist.
            LoadDados();
            editloadDados();
        }
        /// <summary>
        /// Fills the form only when the loaded user has a non-zero code. Any exception ends the
        /// fill silently and leaves the remaining fields blank.
        /// </summary>
        private void editloadDados()
        {
            try
            {
                if (Usuarios.Codigo != 0)
                {
                    // The address rows are kept in the field so that GravaMorada later reuses the
                    // code of the first row.
                    DataTable dtmorada = Motor.Conexao.Select("select * from moradas where CodEntidade=" + Usuarios.Funcionario.Entidade.Codigo.ToString());
                    dtMorada = dtmorada;
                    txtNome.Text = Usuarios.Funcionario.Entidade.Nome;

                    // Order matters here. BuscarProvincia reads the country combo's SelectedIndex
                    // and BuscarMunicipio reads the province combo's, so each parent must be set
                    // before its children are loaded.
                    cmbNacionalidade.Text = Usuarios.Funcionario.Municipio.Provincia.Pais.Descricao;
                    BuscarProvincia();
                    cmbProvincia.Text = Usuarios.Funcionario.Municipio.Provincia.Descricao;
                    BuscarMunicipio();
                    cmbMunicipio.Text = Usuarios.Funcionario.Municipio.Descricao;
                    txtNif.Text = Usuarios.Funcionario.Entidade.Contribuinte;
                    // A failure while setting the birth date is swallowed so the fields after it
                    // still load.
                    try
                    {
                        dtpDataNascimento.SelectedDate = Usuarios.Funcionario.DataNascimento;
                    }
                    catch { }
                    txtEmail.Text = Usuarios.Funcionario.Email;
                    cmbGenero.Text = Usuarios.Funcionario.Sexo.Descricao;
                    cmbEstadoCivil.Text = Usuarios.Funcionario.EstadoCivil.Descricao;
                    cmbPerfil.Text = Usuarios.Perfil.Descricao;
                    txtTelefone1.Text = Usuarios.Funcionario.Telefone;
                    txtTelefone2.Text = Usuarios.Funcionario.Telefone2;
                    // "S" ticks the box and any other value clears it; GravarUsuario writes the
                    // value back as "S" or "N".
                    chbpos.IsChecked = Usuarios.SomentePOS == "S" ? true : false;

                    // These fields are locked when editing. btnGuardar_Click skips the empty check
                    // for disabled fields, and GravarUsuario writes security questions only while
                    // cmbPergunta1 is enabled.
                    txtNomeUtilizador.IsEnabled = false;
                    txtResposta1.IsEnabled = false;
                    txtResposta2.IsEnabled = false;
                    txtResposta3.IsEnabled = false;
                    cmbPergunta1.IsEnabled = false;
                    cmbPergunta2.IsEnabled = false;
                    cmbPergunta3.IsEnabled = false;

                    // Only the first address row is shown; a person with no address row keeps an
                    // empty address box.
                    if (dtMorada.Rows.Count > 0)
                    {
                        txtMorada.Text = dtMorada.Rows[0][EvsaLin.MoradaRentatix.Campos.Descricao].ToString();
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Any change of country rebuilds the province list, which also empties the municipality
        /// list until a province is chosen.
        /// </summary>
        private void CmbNacionalidade_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            BuscarProvincia();
        }

        /// <summary>
        /// Any change of province rebuilds the municipality list for that province.
        /// </summary>
        private void CmbProvincia_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            BuscarMunicipio();
        }
        /// <summary>
        /// These tables load when the window is constructed, because field initializers run before
        /// the constructor body. GravarFuncionario indexes dtGenero and dtEstadoCivil by the
        /// combos' SelectedIndex, so their row order must match the items.
        /// </summary>
        DataTable dtGenero = Motor.BuscarTabela(EvsaLin.SexosRentatix.Tabela);
        DataTable dtEstadoCivil = Motor.BuscarTabela(EvsaLin.EstadoCivilRentatix.Tabela);
        /// <summary>
        /// BuscarProvincia replaces this table with the provinces of the chosen country, which
        /// keeps its rows in step with cmbProvincia's items.
        /// </summary>
        DataTable dtProvincia = Motor.BuscarTabela(Comunicacao.ProvinciasRentatix.Tabela);
        DataTable dtPerfil = Motor.BuscarTabela(EvsaLin.PerfilRentatix.Tabela);
        /// <summary>
        /// Clears and refills the provinces. With no country selected, SelectedIndex is -1 and
        /// indexing the row throws; the empty catch then leaves the list cleared.
        /// </summary>
        private void BuscarProvincia()
        {
            cmbProvincia.Items.Clear();
            if (cmbNacionalidade.Items.Count == 0)
                return;
            try
            {
                // The country code is the first column of the selected dtPaises row. For example,
                // if the selected country's code is 5, the filter becomes the CodPais field name
                // followed by "=5".
                dtProvincia = Motor.BuscarTabela_com_Criterio(Comunicacao.ProvinciasRentatix.Tabela,
                    Comunicacao.ProvinciasRentatix.Campos.CodPais + "=" + dtPaises.Rows[cmbNacionalidade.SelectedIndex][0].GetNumero().ToString());
                for (int i = 0; i < dtProvincia.Rows.Count; i++)
                {
                    cmbProvincia.Items.Add(dtProvincia.Rows[i][Comunicacao.ProvinciasRentatix.Campos.Descricao]);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Replaced by every BuscarMunicipio call with the municipalities of the chosen province.
        /// </summary>
        DataTable dtMunicipio = new DataTable();
        /// <summary>
        /// Works like BuscarProvincia one level down, taking the province code from the dtProvincia
        /// row at cmbProvincia's SelectedIndex.
        /// </summary>
        private void BuscarMunicipio()
        {
            cmbMunicipio.Items.Clear();
            if (cmbProvincia.Items.Count == 0)
                return;
            try
            {
                dtMunicipio = Motor.BuscarTabela_com_Criterio(Comunicacao.MunicipiosRentatix.Tabela,
                    Comunicacao.MunicipiosRentatix.Campos.CodProvincia + "=" + dtProvincia.Rows[cmbProvincia.SelectedIndex][0].GetNumero().ToString());
                for (int i = 0; i < dtMunicipio.Rows.Count; i++)
                {
                    cmbMunicipio.Items.Add(dtMunicipio.Rows[i][Comunicacao.MunicipiosRentatix.Campos.Descricao]);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Each loader catches its own errors, so a failing loader does not stop the gender and
        /// marital status bindings that follow.
        /// </summary>
        private void LoadDados()
        {
            try
            {
                LoadArmazem();
                LoadPais();
                LoadPerfil();
                cmbGenero.ItemsSource = dtGenero.DefaultView;
                // The combo shows Descricao and gives Codigo as its SelectedValue, but
                // GravarFuncionario reads these codes from the tables by index instead.
                cmbGenero.DisplayMemberPath = "Descricao";
                cmbGenero.SelectedValuePath = "Codigo";
                cmbEstadoCivil.ItemsSource = dtEstadoCivil.DefaultView;
                cmbEstadoCivil.DisplayMemberPath = "Descricao";
                cmbEstadoCivil.SelectedValuePath = "Codigo";
            }
            catch
            {
            }
        }
        /// <summary>
        /// Binds the profiles so that SelectedValue is the profile Codigo, which GravarUsuario
        /// saves and uses to look up the profile's description.
        /// </summary>
        private void LoadPerfil()
        {
            try
            {
                cmbPerfil.ItemsSource = dtPerfil.DefaultView;
                cmbPerfil.DisplayMemberPath = "Descricao";
                cmbPerfil.SelectedValuePath = "Codigo";
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the warehouse grid from the company's warehouses, with an empty third column used
        /// as the tick. It then sets the tick for every warehouse that has a usuarioarmazem row for
        /// this user. For a new user, the lookups use code 0.
        /// </summary>
        private void LoadArmazem()
        {
            try
            {
                DataTable listaArmazem = new DataTable();
                string qar = string.Format("SELECT Codigo, Descricao,'' as Selecionar FROM armazem where CodEmpresa = {0}", Motor.Empresa.Codigo);

                listaArmazem = Motor.Conexao.Select(qar);
                GradeArmazens.ItemsSource = listaArmazem.DefaultView;

                DataView view = GradeArmazens.ItemsSource as DataView;
                if (view != null)
                {
                    foreach (DataRowView drv in view)
                    {
                        // Runs one query per warehouse. Only whether a row exists matters; the
                        // status value itself is not inspected.
                        qar = string.Format("SELECT status FROM usuarioarmazem where CodUsuario = {0} and CodArmazem = {1}", Usuarios.Codigo, drv.Row[0]);
                        listaArmazem = Motor.Conexao.Select(qar);
                        if (listaArmazem.Rows.Count > 0)
                        {
                            // Column position 2 is the tick that Checkpermicao and insertpermicao
                            // read.
                            drv.Row[2] = true;
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Bound as the ItemsSource of cmbNacionalidade, so row i is combo item i; province lookups
        /// and AddProvincia_Click rely on that match.
        /// </summary>
        DataTable dtPaises = new DataTable();
        private void LoadPais()
        {
            try
            {
                dtPaises = Motor.BuscarTabela(Comunicacao.PaisesRentatix.Tabela);
                cmbNacionalidade.ItemsSource = dtPaises.DefaultView;
                cmbNacionalidade.DisplayMemberPath = "Descricao";
                cmbNacionalidade.SelectedValuePath = "Codigo";
            }
            catch
            {
            }
        }

        /// <summary>
        /// Picks a profile image and previews it from the file URI. A read failure at save time
        /// leaves the photo bytes null.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Arquivos de Imagem|*.jpg;*.jpeg;*.png;*.bmp";
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    selectedImagePath = openFileDialog.FileName;

                    // Exibe a imagem no controle de imagem
                    var bmp = new System.Windows.Media.Imaging.BitmapImage();
                    bmp.BeginInit();
                    bmp.UriSource = new Uri(selectedImagePath);
                    bmp.EndInit();
                    ImgPerfil.Source = bmp;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// GravarUsuario writes warehouse links only while this is false. Checkpermicaotall sets it
        /// to true for an administrator profile.
        /// </summary>
        private bool check = false;
        /// <summary>
        /// Validates the form, checks warehouse ticks and NIF uniqueness, then saves the person.
        /// The address, employee and user follow only while each step yields a positive code.
        /// </summary>
        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Collects the labels of empty required fields as comma-terminated text. For
                // example, an empty name and an empty first phone give "Nome,Telefone1,".
                // Verificar.CaposObrigatorios decides whether the save goes on.
                string erros = "";
                erros += string.IsNullOrWhiteSpace(txtNome.Text) ? "Nome," : "";
                erros += string.IsNullOrWhiteSpace(txtMorada.Text) ? "Morada," : "";
                erros += string.IsNullOrWhiteSpace(txtNif.Text) ? "Número de indentiﬁcação," : "";
                erros += string.IsNullOrWhiteSpace(cmbEstadoCivil.Text) ? "Estado Civil," : "";
                erros += string.IsNullOrWhiteSpace(cmbNacionalidade.Text) ? "Nacionalidade," : "";
                erros += string.IsNullOrWhiteSpace(cmbProvincia.Text) ? "Provincia," : "";
                erros += string.IsNullOrWhiteSpace(cmbMunicipio.Text) ? "Municipio," : "";
                erros += string.IsNullOrWhiteSpace(cmbGenero.Text) ? "Genero," : "";
                erros += string.IsNullOrWhiteSpace(txtTelefone1.Text) ? "Telefone1," : "";
                // Disabled fields are not checked, so when editing, the account name and the
                // security questions and answers are not required.
                erros += string.IsNullOrWhiteSpace(txtNomeUtilizador.Text) && txtNomeUtilizador.IsEnabled ? "Nome da conta de utilizador," : "";
                erros += string.IsNullOrWhiteSpace(cmbPergunta1.Text) && cmbPergunta1.IsEnabled ? "Pergunta 1," : "";
                erros += string.IsNullOrWhiteSpace(txtResposta1.Text) && txtResposta1.IsEnabled ? "Resposta 1," : "";

                erros += string.IsNullOrWhiteSpace(cmbPergunta2.Text) && cmbPergunta2.IsEnabled ? "Pergunta 2," : "";
                erros += string.IsNullOrWhiteSpace(txtResposta2.Text) && txtResposta2.IsEnabled ? "Resposta 2," : "";

                erros += string.IsNullOrWhiteSpace(cmbPergunta3.Text) && cmbPergunta3.IsEnabled ? "Pergunta 3," : "";
                erros += string.IsNullOrWhiteSpace(txtResposta3.Text) && txtResposta3.IsEnabled ? "Resposta 3," : "";
                erros += string.IsNullOrWhiteSpace(cmbPerfil.Text) ? "Perfil," : "";
                //valida campos obrigatorios
                if (!Verificar.CaposObrigatorios(erros))
                    return;
                // Any profile whose displayed text is not ADMINISTRADOR needs at least one ticked
                // warehouse.
                if (Checkpermicao() == false && cmbPerfil.Text != "ADMINISTRADOR")
                {
                    MessageBox.Show("Utilizador deve estár associado em pelo menos um armazém!", "Adicionar utilizador", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                // This check runs only for a new person, on the NIF as typed. The check after it
                // runs on every save with the trimmed NIF, and both pass the current entity code.
                if (Usuarios.Funcionario.Entidade.Codigo == 0 && Comunicacao.EntidadeRentatix.VerificarNif(txtNif.Text, Usuarios.Funcionario.Entidade.Codigo))
                {
                    MessageBox.Show("Já existe um funcionário usando o número de identificação " + txtNif.Text);
                    return;
                }
                //verifica o nif
                if (Comunicacao.EntidadeRentatix.VerificarNif(txtNif.Text.Trim(), Usuarios.Funcionario.Entidade.Codigo))
                {
                    MessageBox.Show("Número de NIF já utilizado", "Salvar Entidade", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                byte[] bytes = null;
                if (!String.IsNullOrEmpty(selectedImagePath))
                {
                    try
                    {
                        bytes = System.IO.File.ReadAllBytes(selectedImagePath);
                    }
                    catch { }
                }
                Comunicacao.EntidadeRentatix entidade = new Comunicacao.EntidadeRentatix();
                entidade.Codigo = Usuarios.Funcionario.Entidade.Codigo;
                entidade.Nome = txtNome.Text;
                entidade.Email = txtEmail.Text;
                entidade.Contribuinte = txtNif.Text.Trim();
                // The entity type code is looked up by the description "SINGULAR" every time a
                // user is saved.
                entidade.TipoEntidade.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.TipoEntidadeRentatix.Tabela, "SINGULAR");

                entidade.Foto = ConversorImagens.byteparaImagem(bytes);
                entidade.status = 1;
                entidade.Empresas.Codigo = Motor.Empresa.Codigo;
                // The code returned by Inserir becomes the entity code. The address, employee and
                // user are written only when it is positive.
                Usuarios.Funcionario.Entidade.Codigo = entidade.Inserir();

                if (Usuarios.Funcionario.Entidade.Codigo > 0)
                {
                    // The address and employee need the entity code just saved. The user needs the
                    // employee code that GravarFuncionario stores; if that insert throws, the code
                    // is left as it was.
                    GravaMorada();
                    GravarFuncionario();
                    if (Conversor.GetNumero(Usuarios.Funcionario.Codigo) > 0)
                        GravarUsuario();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Saves the account, then the security answers, then the warehouse links. It reports
        /// success only when the security question step did not fail.
        /// </summary>
        private void GravarUsuario()
        {
            try
            {
                // Built from the loaded user's code, so a new user starts at 0 and an edit targets
                // the existing account.
                EvsaLin.UsuariosRentatix usuario = new EvsaLin.UsuariosRentatix(Usuarios.Codigo);
                usuario.Funcionario.Codigo = Conversor.GetNumero(Usuarios.Funcionario.Codigo);
                usuario.Username = txtNomeUtilizador.Text.Trim();
                // A new user starts with "rentatix". On an edit the password stays empty, and
                // UsuariosRentatix leaves an empty one out of the update, so the stored one is kept.
                usuario.Password = Usuarios.Codigo == 0 ? RentatixCryptography.EncryptN("rentatix") : "";
                // SelectedValue is the profile Codigo because of the bindings set in LoadPerfil.
                usuario.Perfil.Codigo = cmbPerfil.SelectedValue.GetNumero();
                usuario.SomentePOS = chbpos.IsChecked.GetValueOrDefault() ? "S" : "N";
                usuario.StatusPass = 1;
                usuario.Status = 1;
                // The returned code serves as CodUsuario for the security answers and the
                // warehouse links.
                Int32 Codigo = usuario.Inserir();

                // Campos and Dados are parallel arrays: three questions, three answers, then the
                // user code. Positions must match.
                string[] Campos = new string[] { Constante.Campo.Pergunta1, Constante.Campo.Pergunta2, Constante.Campo.Pergunta3, Constante.Campo.Resposta1, Constante.Campo.Resposta2, Constante.Campo.Resposta3, Constante.Campo.CodUsuario };
                object[] Dados = new object[] { cmbPergunta1.Text, cmbPergunta2.Text, cmbPergunta3.Text, txtResposta1.Text, txtResposta2.Text, txtResposta3.Text, Codigo };
                Boolean resultado = true;
                // Runs only while the question fields are enabled. A new user gets an insert;
                // otherwise the row whose CodUsuario matches is updated.
                if (cmbPergunta1.IsEnabled)
                {
                    if (Usuarios.Codigo == 0)
                    {
                        resultado = Motor.Conexao.Insert(Constante.Tabela.Perguntas, Campos, Dados);
                    }
                    else
                    {
                        resultado = Motor.Conexao.Update(Constante.Tabela.Perguntas, Campos, Dados, "CodUsuario", Codigo);
                    }
                }
                // The profile description is read from the database by code. A non-administrator
                // profile gets its warehouse links rebuilt from the grid, while an administrator
                // has all of its links deleted.
                if (Checkpermicao() == true && check == false)
                {
                    if (new EvsaLin.PerfilRentatix(cmbPerfil.SelectedValue.GetNumero()).Get().Descricao != Constante.Perfil.ADMINISTRADOR)
                    {
                        insertpermicao(Codigo.GetString());
                    }
                    else
                    {
                        Motor.Conexao.Delete("usuarioarmazem", "codusuario = " + Codigo.GetString());
                    }

                }
                // resultado stays true when the question step is skipped. Errors in the warehouse
                // step are caught inside insertpermicao, so they do not affect it.
                if (resultado)
                {
                    MessageBox.Show("Utilizador cadastrado com sucesso!");
                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Writes the employee from the form and stores the returned code in
        /// Usuarios.Funcionario.Codigo, which btnGuardar_Click checks before calling GravarUsuario.
        /// </summary>
        private void GravarFuncionario()
        {
            try
            {
                EvsaLin.FuncionariosRentatix funcionario = new EvsaLin.FuncionariosRentatix();
                funcionario.Codigo = Usuarios.Funcionario.Codigo;
                funcionario.Entidade.Codigo = Usuarios.Funcionario.Entidade.Codigo;
                // The birth date is parsed from the picker's text, not from SelectedDate.
                funcionario.DataNascimento = Conversor.GetDateTime(dtpDataNascimento.Text);
                // The municipality code is looked up by its displayed name rather than taken from
                // the dtMunicipio row at the selected index.
                funcionario.Municipio.Codigo = Motor.GetCodigoPelaDescricao(Comunicacao.MunicipiosRentatix.Tabela, cmbMunicipio.Text);
                // With nothing selected, SelectedIndex is -1 and the row lookup throws; the catch
                // below shows the message and the employee is not saved.
                funcionario.EstadoCivil.Codigo = dtEstadoCivil.Rows[cmbEstadoCivil.SelectedIndex][EvsaLin.EstadoCivilRentatix.Campos.Codigo].GetNumero();
                funcionario.Sexo.Codigo = dtGenero.Rows[cmbGenero.SelectedIndex][EvsaLin.SexosRentatix.Campos.Codigo].GetNumero();
                funcionario.Email = txtEmail.Text;
                funcionario.Telefone = txtTelefone1.Text;
                funcionario.Telefone2 = txtTelefone2.Text;
                Usuarios.Funcionario.Codigo = funcionario.Inserir();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Chooses the address code to save under. It starts with the highest address code stored
        /// for the entity, then switches to the first loaded row's code when editloadDados found
        /// addresses. For example, if the loaded row has code 7 and the highest code is 9, code 7
        /// is used.
        /// </summary>
        private void GravaMorada()
        {
            try
            {
                DataTable dtmorada = Motor.Conexao.Select("select max(Codigo) from moradas where CodEntidade=" + Usuarios.Funcionario.Entidade.Codigo.ToString());
                // For a new person the max query returns no code, and whatever GetNumero makes of
                // that value is used.
                Int32 CodMorada = Conversor.GetNumero(dtmorada.Rows[0][0]);
                if (dtMorada.Rows.Count > 0)
                {
                    CodMorada = Conversor.GetNumero(dtMorada.Rows[0][0]);
                }
                EvsaLin.MoradaRentatix morada = new EvsaLin.MoradaRentatix();
                morada.Codigo = CodMorada;
                morada.Entidade.Codigo = Usuarios.Funcionario.Entidade.Codigo;
                morada.Descricao = txtMorada.Text;
                morada.Inserir();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Test" + ex.Message);
            }
        }

        /// <summary>
        /// Closes without saving and gives the caller a false DialogResult.
        /// </summary>
        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true when any grid row has a truthy third column, stopping at the first one. A
        /// missing view or any exception gives false. The local check hides the field of the same
        /// name, so this method never changes it.
        /// </summary>
        private Boolean Checkpermicao()
        {
            Boolean check = false;
            try
            {
                DataView view = GradeArmazens.ItemsSource as DataView;
                if (view != null)
                {
                    foreach (DataRowView drv in view)
                    {
                        if (Conversor.GetBooleano(drv.Row[2]))
                        {
                            check = true;
                            break;
                        }
                    }

                }
            }
            catch
            {

            }
            return check;
        }
        /// <summary>
        /// For an administrator profile, accepted in either spelling shown, this sets the field
        /// check to true and makes the tick column read-only; any other profile sets check to false
        /// and leaves the column editable.
        /// </summary>
        private void Checkpermicaotall(string perfil)
        {
            check = false;
            if (perfil == "Administrador" || perfil == "ADMINISTRADOR")
            {
                check = true;
                GradeArmazens.Columns[2].IsReadOnly = true;
            }
            else
            {
                GradeArmazens.Columns[2].IsReadOnly = false;
                check = false;
            }

            foreach (object item in GradeArmazens.Items)
            { 
                DataGridViewRow row = (DataGridViewRow)item;
                row.Cells[0].Value = check;

               
            }
            if (perfil != "Administrador"|| perfil!="ADMINISTRADOR")
            {
                foreach (object item in GradeArmazens.Items)
                {
                    DataGridViewRow row = (DataGridViewRow)item;
                    row.Cells[0].Value = true;
                    break;

                }
            }

        }
        /// <summary>
        /// A fresh list is made for each ticked warehouse before it is inserted.
        /// </summary>
        List<Object> Dados;
        /// <summary>
        /// Replaces the user's warehouse links. It deletes every usuarioarmazem row for the user,
        /// then inserts one row per ticked warehouse with status "1". Errors are swallowed and do
        /// not change GravarUsuario's result.
        /// </summary>
        private void insertpermicao(string codUsuario)
        {
            try
            {
                //elimina os existentes
                Motor.Conexao.Delete("usuarioarmazem", "codusuario = " + codUsuario);
                DataView view = GradeArmazens.ItemsSource as DataView;
                if (view != null)
                {
                    foreach (DataRowView drv in view)
                    {
                        if (Conversor.GetBooleano(drv.Row[2]))
                        {
                            Dados = new List<Object>();
                            Dados.Add(codUsuario);
                            // The warehouse code comes from the first grid column, as text.
                            Dados.Add(drv[0].ToString());
                            Dados.Add("1");
                            Motor.Conexao.Insert("usuarioarmazem", armazempermicaoAtributos, Dados);
                        }
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// Asks for a country name and inserts it as a new country, then rebinds the country combo.
        /// The dialog must not return false, or nothing is added.
        /// </summary>
        private void AddNacionalidade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Dialogo.frmDescricaoforma frmdescricaopais = new Dialogo.frmDescricaoforma("Pais");
                if (frmdescricaopais.ShowDialog() == false)
                    return;
                string[] campos = { ObteTo.Definicoes.Constante.Campo.Descricao };
                // The typed name is read from the static frmDescricaoforma.numero after the dialog
                // closes.
                object[] dados = { frmDescricaoforma.numero };
                if (Motor.Conexao.Insert(ObteTo.Definicoes.Constante.Tabela.Paises, campos, dados))
                {
                    LoadPais();
                }
            }
            catch
            {
            }
        }

        private void AddProvincia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A country must be selected, because the new province's country code comes from
                // the dtPaises row at that index.
                if (cmbNacionalidade.SelectedIndex != -1)
                {
                    Dialogo.frmDescricaoforma frmdescricaoProvincia = new Dialogo.frmDescricaoforma("Provincia");
                    if (frmdescricaoProvincia.ShowDialog() == false)
                        return;
                    Comunicacao.ProvinciasRentatix obj = new Comunicacao.ProvinciasRentatix();
                    obj.Pais.Codigo = dtPaises.Rows[cmbNacionalidade.SelectedIndex][0].GetNumero();
                    obj.Descricao = frmDescricaoforma.numero;
                    // The abbreviation is the first two letters in upper case; for example,
                    // "Luanda" gives "LU". A name shorter than two characters makes Substring
                    // throw, the catch swallows it, and nothing is inserted.
                    obj.Abreviatura = frmDescricaoforma.numero.Substring(0, 2).ToUpper();
                    obj.Inserir();
                    BuscarProvincia();
                }
                else
                    MessageBox.Show("Deve selecionar um nacionalidade");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a municipality under the selected province and reloads the list; with no province
        /// selected it only shows a warning.
        /// </summary>
        private void AddMunicipio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbProvincia.SelectedIndex != -1)
                {
                    Dialogo.frmDescricaoforma frmdescricaoMunicipio = new Dialogo.frmDescricaoforma("Municipio");
                    if (frmdescricaoMunicipio.ShowDialog() == false)
                        return;
                    Comunicacao.MunicipiosRentatix obj = new Comunicacao.MunicipiosRentatix();
                    // The province code comes from the dtProvincia row at the selected index, so
                    // BuscarProvincia must have filled both the combo and the table.
                    obj.Provincia.Codigo = dtProvincia.Rows[cmbProvincia.SelectedIndex][0].GetNumero();
                    obj.Descricao = frmDescricaoforma.numero;
                    obj.Inserir();
                    BuscarMunicipio();
                }
                else
                    MessageBox.Show("Deve selecionar uma Provincia");
            }
            catch
            {
            }
        }

        /// <summary>
        /// When the selected profile's number equals the value from
        /// ArmazemRentatix.GetArmazemPadrao, every warehouse row is ticked and the grid is locked.
        /// Otherwise the grid is unlocked, but ticks set earlier are kept.
        /// </summary>
        private void cmbPerfil_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (EvsaLin.ArmazemRentatix.GetArmazemPadrao() == cmbPerfil.SelectedItem.GetNumero())
                {
                    var dataView = (DataView)GradeArmazens.ItemsSource; // Converte para DataView

                    // The ticks are set on a copy of the table. Rebinding to the copy means later
                    // reads of ItemsSource, in Checkpermicao and insertpermicao, see these values.
                    DataTable dataTable = dataView.ToTable();

                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        dataTable.Rows[i][2] = 1;
                    }
                    GradeArmazens.ItemsSource = dataTable.DefaultView;
                    GradeArmazens.IsEnabled = false;
                }
                else
                {
                    GradeArmazens.IsEnabled = true;
                }

            }
            catch
            {
            }
        }
    }
}
