/*
 * Dialog that creates or edits a vehicles row: idVeiculo "0" means create, and any other value is
 * the Codigo to edit. The constructor fills the state and fuel combos before loading the existing
 * row, so the stored codes can be selected in them. A key-up handler on the plate box keeps
 * Mesmonome set while another vehicle already has the typed plate, and the save handler refuses to
 * save while it is set. Saving checks required fields, builds matching column and value lists, and
 * inserts or updates. DialogResult becomes true only after a successful write, which is what the
 * list page waits for.
 */
using EvsaLin;
using ObteTo;
using ObteTo.Business;
using Comunicacao;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ObteTo.Pages.Cadastros
{
    public partial class VeiculosAdd : System.Windows.Window
    {
        string idVeiculo = "0";
        DataTable dtMorada = new DataTable();
        EntidadeRentatix Entidade = new EntidadeRentatix();
        /// <summary>
        /// Stays null until a file is picked. Only then does saving write the Imagem column, so
        /// editing without picking a file keeps the stored image.
        /// </summary>
        private string selectedImagePath = null;
        public VeiculosAdd(string idVeiculo = "0")
        {
            InitializeComponent();
            this.idVeiculo = idVeiculo;

            if (idVeiculo != "0")
            {
                lblTitulo.Text = "EDITAR VEICULO";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE VEICULO";
            }


            LoadCombo();
            editloadDados();
        }


        void LoadCombo()
        {
            try
            {
                cmbEstado.Items.Clear();

                // Leaves out estado rows with Codigo 1 through 7. The remaining rows are bound
                // with Descricao shown and Codigo as the selected value.
                string query = "SELECT * FROM estado  where Codigo != 1 and Codigo !=2 and Codigo !=4  and Codigo !=6 and Codigo !=7 and Codigo !=3 and Codigo !=5 ";
                DataTable dt = new DataTable();
                dt = Motor.Conexao.Select(query);
                cmbEstado.ItemsSource = dt.DefaultView;
                cmbEstado.DisplayMemberPath = "Descricao";
                cmbEstado.SelectedValuePath = "Codigo";

                //carregar o combustivel
                query = "SELECT * FROM " + ObteTo.Definicoes.Constante.Tabela.Combustivel;
                dt = new DataTable();
                dt = Motor.Conexao.Select(query);
                cmbCombustivel.Items.Clear();
                cmbCombustivel.ItemsSource = dt.DefaultView;
                cmbCombustivel.DisplayMemberPath = "Descricao";
                cmbCombustivel.SelectedValuePath = "Codigo";
            }
            catch
            {

            }
        }




        void editloadDados()
        {
            try
            {
                // A new vehicle has no row to load.
                if (idVeiculo == "0") return;
                DataTable dt = new DataTable();
                string query = " SELECT * FROM veiculos ";
                query += " inner join combustivel on veiculos.CodCombustivel=combustivel.Codigo ";
                query += " inner join  estado on veiculos.CodEstado=estado.Codigo ";
                int codigo;
                // If idVeiculo is not numeric, codigo stays 0 and that is the code queried. When
                // no row comes back, dt.Rows[0] throws into the outer catch and the form stays
                // empty.
                int.TryParse(idVeiculo, out codigo);
                query += " where veiculos.Codigo=" + codigo + " ";
                dt = Motor.Conexao.Select(query);

                try
                {
                    BitmapImage bitmap = new BitmapImage();
                    // A null Imagem comes back as DBNull, and casting that to byte[] throws. The
                    // inner catch keeps the current picture and lets the other fields still load.
                    using (MemoryStream ms = new MemoryStream((byte[])dt.Rows[0]["Imagem"]))
                    {
                        bitmap.BeginInit();
                        bitmap.StreamSource = ms;
                        // OnLoad decodes the image during EndInit, before the using block disposes
                        // the stream.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.EndInit();
                    }
                    ImgPerfil.Source = bitmap;
                }
                catch
                {
                }



           
                txtDescricao.Text = dt.Rows[0]["Descricao"].ToString();
                txtMatricula.Text = dt.Rows[0]["Matricula"].ToString();
                // Kept so the plate check can accept the vehicle's own plate while editing.
                MatriculaUpdate = dt.Rows[0]["Matricula"].ToString();
                txtMarca.Text = dt.Rows[0]["Marca"].ToString();
                txtModelo.Text = dt.Rows[0]["Modelo"].ToString();
                cmbEstado.SelectedValue = dt.Rows[0]["CodEstado"].ToString();//estado
                // Numbers are shown with N2, so a capacity of 12.5 appears as 12.50.
                txtCapacidade.Text = Conversor.GetDouble(dt.Rows[0]["CapacidadeToneladas"]).ToString("N2");
                txtKmHora.Text = Conversor.GetDouble(dt.Rows[0]["KmHoras"]).ToString("N2");
                txtCor.Text = dt.Rows[0]["Cor"].ToString();
                cmbCombustivel.SelectedValue = dt.Rows[0]["CodCombustivel"].ToString();
                this.dtpAnoFabrico.Text = dt.Rows[0]["AnoFabrico"].ToString();

            }
            catch
            {

            }
        }







        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // false tells the list page not to reload.
                this.DialogResult = false;
                this.Close();
            }
            catch
            {

            }
        }


        /// <summary>
        /// Lets the user pick a picture; Cancel leaves the previous path and picture in place.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Filter = "Arquivos de Imagem|*.jpg;*.jpeg;*.png;*.bmp"
                };

                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    selectedImagePath = openFileDialog.FileName;
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // The picture is shown from the file path, and its bytes are read only at save
                    // time.
                    bitmap.UriSource = new Uri(selectedImagePath);
                    bitmap.EndInit();
                    ImgPerfil.Source = bitmap;
                }
            }
            catch
            {
            }
        }
        bool Mesmomatricula = false;
        string MatriculaUpdate;
        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            // Any exception ends the save silently and leaves the dialog open.
            try
            {

                // Mesmonome holds the result of the most recent plate check, which runs on key-up.
                if (Mesmonome)
                {
                    System.Windows.Forms.MessageBox.Show($"Já existe um veículo com a matricula {txtMatricula.Text.Trim()}.", "Matrícula inválida", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                bool ok;
                string error = "";
                // Each empty field appends its label and ", ", so with Marca and Cor empty the
                // text is "Marca, Cor, ". An empty string means every required field is filled.
                error += (string.IsNullOrWhiteSpace(txtDescricao.Text)) ? "Descrição, " : "";
                error += (string.IsNullOrWhiteSpace(txtMatricula.Text)) ? "Matrícula, " : "";
                error += (string.IsNullOrWhiteSpace(txtMarca.Text)) ? "Marca, " : "";
                error += (string.IsNullOrWhiteSpace(txtModelo.Text)) ? "Modelo, " : "";
                error += (cmbEstado.SelectedIndex == -1) ? "Estado, " : "";
                error += (string.IsNullOrWhiteSpace(txtCapacidade.Text)) ? "Capacidade, " : "";
                error += (string.IsNullOrWhiteSpace(txtCor.Text)) ? "Cor, " : "";
                error += (cmbCombustivel.SelectedIndex == -1) ? "Combustível, " : "";
                error += (!dtpAnoFabrico.SelectedDate.HasValue) ? "Ano de Fabrico, " : "";
                error += (string.IsNullOrWhiteSpace(txtKmHora.Text)) ? "Km/Hora, " : "";

                // Verificar.CaposObrigatorios receives that text, and a false return stops the
                // save.
                if (!Verificar.CaposObrigatorios(error)) return;

                byte[] imagebyte = null;
                if (!string.IsNullOrEmpty(selectedImagePath))
                {
                    try
                    {
                        imagebyte = File.ReadAllBytes(selectedImagePath);
                    }
                    catch
                    {
                    }

                }
                // Values must line up index by index with the column list below. The state and
                // fuel codes are looked up from each combo's displayed text rather than from
                // SelectedValue.
                List<object> values = new List<object>();
                values.Add(ObteTo.Business.Motor.GetCodigoPelaDescricao(Constante.Tabela.Estado, cmbEstado.Text));
                values.Add(txtDescricao.Text.Trim());
                values.Add(txtMatricula.Text);
                values.Add(Conversor.GetDouble(txtKmHora.Text).ToString());
                values.Add(Conversor.GetDouble(txtCapacidade.Text));
                values.Add(dtpAnoFabrico.Text);
                values.Add(txtModelo.Text);
                values.Add(txtMarca.Text);
                values.Add(txtCor.Text);
                values.Add(ObteTo.Business.Motor.GetCodigoPelaDescricao(Constante.Tabela.Combustivel, cmbCombustivel.Text));
                // Imagem is appended to both lists under the same condition, so their lengths
                // still match.
                if (!string.IsNullOrEmpty(selectedImagePath)) values.Add(imagebyte);

                List<string> colunasCombustivel = new List<string> { "CodEstado",
                    "Descricao", "Matricula" , "KmHoras" , "CapacidadeToneladas" ,
                    "AnoFabrico" ,"Modelo" , "Marca" , "Cor", "CodCombustivel"};
                if (!string.IsNullOrEmpty(selectedImagePath)) colunasCombustivel.Add("Imagem");
              
                // Update receives the numeric form of idVeiculo as the row key.
                ok = (idVeiculo == "0") ? Motor.Conexao.Insert(Constante.Tabela.Veiculos, colunasCombustivel, values) :
                    Motor.Conexao.Update(Constante.Tabela.Veiculos, colunasCombustivel, values, Conversor.GetNumero(idVeiculo));

                if (idVeiculo == "0" & ok == true)
                {
                    System.Windows.Forms.MessageBox.Show("Veículo adicionado com sucesso");
                }
                if (idVeiculo != "0" && ok == true)
                {
                    System.Windows.Forms.MessageBox.Show("Veículo actualizado com sucesso");
                }

                // A failed write shows an error and leaves the dialog open for another try.
                if (!ok)
                {
                    System.Windows.Forms.MessageBox.Show("Não foi possível guardar o veículo.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Reached only when the save succeeded, so the list page reloads after it.
                this.DialogResult = true;
                this.Close();
            }
            catch
            {
            }
        }
        bool Mesmonome = false;
        private void TxtMatricula_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // While editing, an unchanged original plate is not treated as a duplicate of
                // itself.
                if (idVeiculo != "0" && txtMatricula.Text == MatriculaUpdate)
                {
                    Mesmonome = false;//dar add de novo
                    return;
                }

                DataTable dt = new DataTable();
                // Backslashes and single quotes are doubled so the plate fits inside the quoted
                // SQL literal; for example, O'B becomes O''B.
                string matricula = txtMatricula.Text.Trim().Replace("\\", "\\\\").Replace("'", "''");
                string query = " SELECT * FROM veiculos  where  Matricula='" + matricula + "'";
                dt = Motor.Conexao.Select(query);

                // Any row with that plate sets the flag. If the query throws, the flag keeps its
                // previous value.
                if (dt.Rows.Count > 0)
                {
                    Mesmonome = true;
                }
                else {
                    Mesmonome = false;
                }


            }
            catch
            {

            }
        }
    }
}
