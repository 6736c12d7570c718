/*
 * Shows a dialog that creates or edits a staff member flagged as a technician, together with their
 * entity, address, birth date and location. Lookup tables are read when the window is built. The
 * constructor binds the country, gender and marital-status combos; for an existing record it then
 * fills the fields, cascading from country to province to municipality. Saving runs in a fixed
 * order: the entity is inserted and its code kept, then the address and the staff row are written
 * against that code. Only a positive staff code closes the window with DialogResult true. Small
 * add buttons insert a country, province or municipality and refresh the matching list.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Pages.Dialogo;
using ObteTo.Utilidades;
using Microsoft.Win32;
using Comunicacao;
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ObteTo.Pages.Cadastros
{
    /// <summary>
    /// Interaction logic for TecnicoAdd.xaml
    /// </summary>
    public partial class TecnicoAdd : Window
    {
        /// <summary>
        /// These field initializers query the database when the window is constructed, before
        /// InitializeComponent runs. dtGenero and dtEstadoCivil become the combos' ItemsSource, so
        /// a combo's SelectedIndex is also a row index into these tables in GravarFuncionario.
        /// </summary>
        DataTable dtGenero = (Motor.BuscarTabela(SexosRentatix.Tabela));
        DataTable dtEstadoCivil = (Motor.BuscarTabela(EstadoCivilRentatix.Tabela));
        /// <summary>
        /// Filled by editloadDados with the entity's existing address rows. GravaMorada reuses the
        /// code of the first row, so an edit updates that address instead of adding another.
        /// </summary>
        DataTable dtMorada = new DataTable();
        DataTable dtProvincia = (Motor.BuscarTabela(ProvinciasRentatix.Tabela));
        DataTable dtPerfil = Motor.BuscarTabela(PerfilRentatix.Tabela);
        /// <summary>
        /// Replaced by each BuscarMunicipio call. Its rows are added to cmbMunicipio in order, so
        /// cmbMunicipio's index matches a row here.
        /// </summary>
        DataTable dtMunicipio = new DataTable();
        FuncionariosRentatix Funcionario = new FuncionariosRentatix();
        /// <summary>
        /// Bound to cmbNacionalidade by LoadPais. BuscarProvincia and AddProvincia read the country
        /// code from column 0 of the row at the combo's SelectedIndex.
        /// </summary>
        DataTable dtPaises = new DataTable();

        /// <summary>
        /// Set by Button_Click. The file is read only when the record is saved.
        /// </summary>
        private string selectedImagePath = null;

        public TecnicoAdd(string Codigo = "0")
        {
            InitializeComponent();
            // Both new and existing records go through this load. editloadDados tests the loaded
            // Funcionario.Codigo, not the string argument, to decide whether to fill the form.
            Funcionario = new FuncionariosRentatix(Codigo).Get(2);

            if (Codigo != "0")
            {
                lblTitulo.Text = "EDITAR PROFISSIONAL DE ESTÉTICA";
            }
            else
            {
                lblTitulo.Text = "CADASTRO PROFISSIONAL DE ESTÉTICA";
            }
            // LoadDados must run first so the combos have items before editloadDados selects
            // entries by matching their text.
            LoadDados();
            editloadDados();
        }

        private void editloadDados()
        {
            try
            {
                // The outer catch swallows any failure. Fields after the failing line stay empty.
                if (Funcionario.Codigo != 0)
                {
                    // Kept in dtMorada so the address text can be shown here and its code reused
                    // by GravaMorada.
                    DataTable Morada = Motor.Conexao.Select("select * from moradas where CodEntidade=" + Funcionario.Entidade.Codigo);
                    dtMorada = Morada;
                    txtNome.Text = Funcionario.Entidade.Nome;
                    cmbNacionalidade.Text = Funcionario.Municipio.Provincia.Pais.Descricao;
                    // Order matters: the province list is rebuilt for the chosen country before
                    // cmbProvincia.Text is matched, and the same is done for municipalities before
                    // cmbMunicipio.Text.
                    BuscarProvincia();
                    cmbProvincia.Text = Funcionario.Municipio.Provincia.Descricao;
                    BuscarMunicipio();
                    cmbMunicipio.Text = Funcionario.Municipio.Descricao;
                    txtNif.Text = Funcionario.Entidade.Contribuinte;
                    // Wrapped on its own so a date that cannot be assigned does not stop the
                    // remaining fields from loading.
                    try { dtpDataNascimento.SelectedDate = (Funcionario.DataNascimento); } catch { }
                    txtEmail.Text = Funcionario.Email;
                    cmbGenero.Text = Funcionario.Sexo.Descricao;
                    cmbEstadoCivil.Text = Funcionario.EstadoCivil.Descricao;
                    txtTelefone1.Text = Funcionario.Telefone;
                    txtTelefone2.Text = Funcionario.Telefone2;
                    if (dtMorada.Rows.Count > 0)
                    {
                        txtMorada.Text = dtMorada.Rows[0][MoradaRentatix.Campos.Descricao].ToString();
                    }
                }
            }
            catch { }
        }
        private void CmbNacionalidade_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            BuscarProvincia();
        }
        private void CmbProvincia_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            BuscarMunicipio();
        }
        void BuscarProvincia()
        {
            cmbProvincia.Items.Clear();
            // The province list is cleared first, so it ends up empty if no countries are loaded
            // or the lookup fails. With no country selected, SelectedIndex is -1, the row lookup
            // throws and the catch leaves the list empty.
            if (cmbNacionalidade.Items.Count == 0) return;
            try
            {
                // Filters provinces by country code; a country code of 3 gives the criterion
                // CodPais=3 (the field name comes from ProvinciasRentatix.Campos).
                dtProvincia = Motor.BuscarTabela_com_Criterio(ProvinciasRentatix.Tabela, ProvinciasRentatix.Campos.CodPais + "=" + Conversor.GetNumero(dtPaises.Rows[cmbNacionalidade.SelectedIndex][0]));
                for (int i = 0; i < dtProvincia.Rows.Count; i++)
                {
                    // Descriptions are added as plain items in row order, which keeps
                    // cmbProvincia's index aligned with the rows of dtProvincia.
                    cmbProvincia.Items.Add(dtProvincia.Rows[i][ProvinciasRentatix.Campos.Descricao]);
                }
            }
            catch (Exception) { }
        }
        void BuscarMunicipio()
        {
            cmbMunicipio.Items.Clear();
            if (cmbProvincia.Items.Count == 0) return;
            try
            {
                // Same scheme as BuscarProvincia, keyed on the province code in column 0 of the
                // dtProvincia row at cmbProvincia's index.
                dtMunicipio = Motor.BuscarTabela_com_Criterio(MunicipiosRentatix.Tabela, MunicipiosRentatix.Campos.CodProvincia + "=" + Conversor.GetNumero(dtProvincia.Rows[cmbProvincia.SelectedIndex][0]));
                for (int i = 0; i < dtMunicipio.Rows.Count; i++)
                {
                    cmbMunicipio.Items.Add(dtMunicipio.Rows[i][MunicipiosRentatix.Campos.Descricao]);
                }
            }
            catch (Exception) { }
        }
        void LoadDados()
        {
            try
            {
                LoadPais();
                // Shows the Descricao column and uses Codigo as the selected value. The row
                // position in the table is what GravarFuncionario reads.
                cmbGenero.ItemsSource = dtGenero.DefaultView;
                cmbGenero.DisplayMemberPath = "Descricao";
                cmbGenero.SelectedValuePath = "Codigo";
                cmbEstadoCivil.ItemsSource = dtEstadoCivil.DefaultView;
                cmbEstadoCivil.DisplayMemberPath = "Descricao";
                cmbEstadoCivil.SelectedValuePath = "Codigo";
            }
            catch { }
        }
        void LoadPais()
        {
            try
            {
                dtPaises = Motor.BuscarTabela(PaisesRentatix.Tabela);
                cmbNacionalidade.ItemsSource = dtPaises.DefaultView;
                cmbNacionalidade.DisplayMemberPath = "Descricao";
                cmbNacionalidade.SelectedValuePath = "Codigo";
            }
            catch { }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the Windows Forms file dialog, limited to jpg, jpeg, png and bmp files.
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = "Arquivos de Imagem|*.jpg;*.jpeg;*.png;*.bmp"
                };

                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Only the path is stored here; the preview bitmap loads from the same file
                    // through a Uri.
                    selectedImagePath = openFileDialog.FileName;
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(selectedImagePath);
                    bitmap.EndInit();
                    ImgPerfil.Source = bitmap;
                }
            }
            catch { }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string msg = "";
                // Builds the list of blank required fields, for example "Nome,Morada," when both
                // are empty. A false result from Verificar.CaposObrigatorios stops the save.
                msg += string.IsNullOrWhiteSpace(txtNome.Text) ? "Nome," : "";
                msg += string.IsNullOrWhiteSpace(txtMorada.Text) ? "Morada," : "";
                msg += string.IsNullOrWhiteSpace(txtNif.Text) ? "Número de indentiﬁcação," : "";
                msg += string.IsNullOrWhiteSpace(cmbEstadoCivil.Text) ? "Estado Civil," : "";
                msg += string.IsNullOrWhiteSpace(cmbNacionalidade.Text) ? "Nacionalidade," : "";
                msg += string.IsNullOrWhiteSpace(cmbProvincia.Text) ? "Provincia," : "";
                msg += string.IsNullOrWhiteSpace(cmbMunicipio.Text) ? "Municipio," : "";
                msg += string.IsNullOrWhiteSpace(cmbGenero.Text) ? "Genero," : "";
                msg += string.IsNullOrWhiteSpace(txtTelefone1.Text) ? "Telefone1," : "";
                if (!Verificar.CaposObrigatorios(msg)) return;

                // For a new entity (code 0), the NIF text is first checked as typed and reported
                // with its own message.
                if (Funcionario.Entidade.Codigo == 0 && EntidadeRentatix.VerificarNif(txtNif.Text, Funcionario.Entidade.Codigo))
                {
                    System.Windows.Forms.MessageBox.Show("Já existe um funcionário usando o número de identificação " + txtNif.Text);
                    return;
                }

                // Every save then checks the trimmed NIF, passing the current entity code along
                // with it.
                if (EntidadeRentatix.VerificarNif(txtNif.Text.Trim(), Funcionario.Entidade.Codigo))
                {
                    System.Windows.Forms.MessageBox.Show("Número de NIF já utilizado", "Salvar Entidade", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }

                // Carregar bytes da imagem selecionada
                byte[] imageBytes = null;
                // imageBytes stays null when no image was chosen or the file could not be read;
                // the save goes on either way.
                if (!string.IsNullOrEmpty(selectedImagePath))
                {
                    try
                    {
                        imageBytes = File.ReadAllBytes(selectedImagePath);
                    }
                    catch { }
                }

                EntidadeRentatix Entidade = new EntidadeRentatix();
                Entidade.Codigo = Funcionario.Entidade.Codigo;
                Entidade.Nome = txtNome.Text;
                Entidade.Email = txtEmail.Text;
                Entidade.Contribuinte = txtNif.Text.Trim();
                // The entity type code is looked up by its description "SINGULAR".
                Entidade.TipoEntidade.Codigo = Motor.BuscarCodigoPelaDescricao(TipoEntidadeRentatix.Tabela, "SINGULAR");
                Entidade.Foto = ConversorImagens.byteparaImagem(imageBytes);
                // TecnicoListPage lists only entities with status 1, so this makes the record
                // visible there. Deleting sets it back to 0.
                Entidade.status = 1;
                Entidade.Empresas.Codigo = Motor.Empresa.Codigo;

                // The entity is written first because the address and the staff row both reference
                // the code returned here.
                Funcionario.Entidade.Codigo = Entidade.Inserir();

                // A code of 0 or less stops the save without a message, and any exception is
                // swallowed by the outer catch, so the window stays open.
                if (Funcionario.Entidade.Codigo > 0)
                {
                    GravaMorada();
                    
                    GravarFuncionario();
                }
            }
            catch { }
        }
        private void GravaMorada()
        {
            try
            {
                // Default address code: the highest existing code for this entity.
                DataTable Morada = Motor.Conexao.Select("select max(Codigo) from moradas where CodEntidade=" + Funcionario.Entidade.Codigo);
                int Codigo = Conversor.GetNumero(Morada.Rows[0][0]);
                // For an edit, the code of the row loaded in editloadDados wins. If that row has
                // code 7, Inserir is called with Codigo 7.
                if (dtMorada.Rows.Count > 0)
                {
                    Codigo = Conversor.GetNumero(dtMorada.Rows[0][0]);
                }
                MoradaRentatix objMorada = new MoradaRentatix();
                objMorada.Codigo = Codigo;
                objMorada.Entidade.Codigo = Funcionario.Entidade.Codigo;
                objMorada.Descricao = txtMorada.Text;
                objMorada.Inserir();
            }
            catch (Exception ex)
            {
                // Errors are shown but not rethrown, so btnGuardar goes on to GravarFuncionario
                // even if the address was not written.
                System.Windows.Forms.MessageBox.Show("Test" + ex.Message);
            }


        }
        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch { }
        }
        void GravarFuncionario()
        {
            try
            {
                // A fresh object with the same name as the field. It copies the field's staff and
                // entity codes, so a code of 0 means a new staff row.
                FuncionariosRentatix Funcionario = new FuncionariosRentatix();
                Funcionario.Codigo = this.Funcionario.Codigo;
                Funcionario.Entidade.Codigo = this.Funcionario.Entidade.Codigo;
                Funcionario.DataNascimento = Conversor.GetDateTime(dtpDataNascimento.Text);
                // The combo index reads the row directly from dtGenero because the combo is bound
                // to that table's view. If nothing is selected, the index is -1, the lookup throws
                // and the error is shown.
                Funcionario.Sexo.Codigo = Conversor.GetNumero(dtGenero.Rows[cmbGenero.SelectedIndex][SexosRentatix.Campos.Codigo]);
                // The municipality is resolved from its displayed description, not from the list
                // index.
                Funcionario.Municipio.Codigo = Motor.GetCodigoPelaDescricao(MunicipiosRentatix.Tabela, cmbMunicipio.Text);
                Funcionario.EstadoCivil.Codigo = Conversor.GetNumero(dtEstadoCivil.Rows[cmbEstadoCivil.SelectedIndex][EstadoCivilRentatix.Campos.Codigo]);
                Funcionario.Email = txtEmail.Text;
                Funcionario.Telefone = txtTelefone1.Text;
                Funcionario.Telefone2 = txtTelefone2.Text;
                
                // The flag that TecnicoListPage filters on (funcionarios.Tecnico = 1).
                Funcionario.Tecnico = 1;
                // The returned code is stored back on the field. A positive code closes the dialog
                // with DialogResult true, which makes the list page reload.
                this.Funcionario.Codigo = Funcionario.Inserir();
                if (this.Funcionario.Codigo > 0)
                {
                    
                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception E)
            {
                System.Windows.Forms.MessageBox.Show(E.Message);
            }
        }
        private void AddNacionalidade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The description typed in the dialog is read afterwards from the static
                // frmDescricaoforma.numero.
                frmDescricaoforma forma = new frmDescricaoforma("Pais");
                var result = forma.ShowDialog();
                if (result == false) { return; }
                string[] campos = { ObteTo.Definicoes.Constante.Campo.Descricao };
                object[] valores = { frmDescricaoforma.numero };
                // After a successful insert, LoadPais reloads dtPaises and rebinds the combo so
                // the new country shows up.
                if (Motor.Conexao.Insert(ObteTo.Definicoes.Constante.Tabela.Paises, campos, valores))
                {
                    LoadPais();
                }
            }
            catch { }
        }
        private void AddProvincia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A country must be selected, because its code is taken from the dtPaises row at
                // that index.
                if (cmbNacionalidade.SelectedIndex != -1)
                {
                    frmDescricaoforma forma = new frmDescricaoforma("Provincia");
                    var result = forma.ShowDialog();
                    if (result == false) { return; }
                    ProvinciasRentatix Provincia = new ProvinciasRentatix();
                    Provincia.Pais.Codigo = Conversor.GetNumero(dtPaises.Rows[cmbNacionalidade.SelectedIndex][0]);
                    Provincia.Descricao = frmDescricaoforma.numero;
                    // The abbreviation is the first two letters in upper case, so "Luanda" gives
                    // "LU". A description shorter than two characters makes Substring throw; the
                    // catch swallows it and nothing is inserted.
                    Provincia.Abreviatura = frmDescricaoforma.numero.Substring(0, 2).ToUpper();
                    Provincia.Inserir();
                    // Rebuilds the province list for the same country so the new entry appears.
                    BuscarProvincia();
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Deve selecionar um nacionalidade");
                }
            }
            catch { }
        }
        private void AddMunicipio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A province must be selected, because the new municipality takes its code from
                // the dtProvincia row at that index.
                if (cmbProvincia.SelectedIndex != -1)
                {
                    frmDescricaoforma forma = new frmDescricaoforma("Municipio");
                    var result = forma.ShowDialog();
                    if (result == false) { return; }
                    MunicipiosRentatix Municipio = new MunicipiosRentatix();
                    Municipio.Provincia.Codigo = Conversor.GetNumero(dtProvincia.Rows[cmbProvincia.SelectedIndex][0]);
                    Municipio.Descricao = frmDescricaoforma.numero;
                    Municipio.Inserir();
                    BuscarMunicipio();
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Deve selecionar uma Provincia");
                }
            }
            catch { }
        }

    }
}
