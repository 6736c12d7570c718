/*
 * A dialog that adds or edits one mesa record: its number, its seat count and the Local it belongs
 * to, chosen by description from a combo. The constructor fills the combo before editloadDados, so
 * the loaded Local description can match an item. On save, the description is turned back into a
 * Local code with Motor.ProcurarCodigo, the state is set to ATIVO and Inserir writes the record.
 * DialogResult true then tells MesaListPage to reload.
 */
using ObteTo.Business;
using static ObteTo.Business.Motor;
using ObteTo.Business.Restaurante;
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;
using MahApps.Metro.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Pages.Cadastros
{
    public partial class MesaAdd : Window
    {
        private string idMesa = "0";
        private MesasRentatix Mesa = new MesasRentatix();
        private string selectedImagePath = null;

        public MesaAdd(string idMesa = "0")
        {
            InitializeComponent();
            this.idMesa = idMesa;
            if (idMesa != "0")
            {
                lblTitulo.Text = "EDITAR MESA";
            }
            else
            {
                lblTitulo.Text = "CADASTRO DE MESA";
            }
            LoadCombo();
            editloadDados();
        }

        void LoadCombo()
        {
            try
            {
                // The combo is cleared first so that a repeated call doesn't duplicate entries.
                // Every Local description is added in query order.
                this.cboLocal.Items.Clear();

                string cmd = " SELECT Local.Descricao FROM " + Tabela.Local;

                System.Data.DataTable dt = new System.Data.DataTable();
                dt = (System.Data.DataTable)Conexao.Select(cmd);
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    this.cboLocal.Items.Add(dr[0]);
                }

            }
            catch (Exception)
            {
            }
        }
        void editloadDados()
        {
            if (idMesa != "0")
            {
                // For an existing id, the record's number, seat count and Local description are
                // copied into the controls.
                Mesa = new MesasRentatix(idMesa).Get(1);

                txtDescricao.Text = Mesa.Numero;
                 NumLugares.Value=Mesa.Lugares;
                cboLocal.Text=Mesa.Local.Descricao;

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
                string campos = "";
                campos += string.IsNullOrWhiteSpace(txtDescricao.Text) ? "Descrição, " : "";
                // A seat count of zero or less adds "Lugares, " to the list, so a blank
                // description with 0 seats gives "Descrição, Lugares, ".
                campos += (NumLugares.Value <= 0) ? "Lugares, " : "";
                campos += string.IsNullOrWhiteSpace(cboLocal.Text) ? "Local, " : "";

                if (!Verificar.CaposObrigatorios(campos)) return;

               

                MesasRentatix Mesa = new MesasRentatix(idMesa);
                Mesa.Numero = txtDescricao.Text.Trim();
                Mesa.Lugares = Conversor.GetNumero(NumLugares.Value);
                // The Local code is found by matching Descricao against the combo text, which is
                // wrapped in quotes with inner quotes doubled.
                Mesa.Local.Codigo = Motor.ProcurarCodigo(Tabela.Local, "'" + cboLocal.Text.Replace("'", "''") + "'", "Codigo", "Descricao");
                // Every save, edits included, sets the state to the ATIVO id.
                Mesa.Estado.Codigo = EvsaLin.EstadoRentatix .GetIdEstado(EvsaLin.EstadoRentatix.Status.ATIVO);
                // Inserir handles both new and existing ids. A return of 0 counts as failure, and
                // the dialog stays open.
                if (Mesa.Inserir() == 0)
                {
                    MessageBox.Show("Não foi possível guardar a mesa.");
                    return;
                }

                if (idMesa != "0")
                {
                    MessageBox.Show("Mesa editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Mesa adicionado com sucesso");
                }

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao guardar a mesa: " + ex.Message);
            }
        }
    }
}
