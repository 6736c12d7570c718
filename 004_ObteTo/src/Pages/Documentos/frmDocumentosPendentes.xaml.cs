using EvsaLin;
using ObteTo.Business;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObteTo.Pages.Documentos
{
    /// <summary>
    /// Lógica interna para frmDocumentosPendentes.xaml
    /// </summary>
    public partial class frmDocumentosPendentes : Window
    {
        /// <summary>
        /// Static, so it is shared by all instances; each constructor call replaces it with an
        /// empty list.
        /// </summary>
        public static List<string> Dados = new List<string>();
        private TipoDocumentoRentatix TipoDocumento;
        public frmDocumentosPendentes(TipoDocumentoRentatix tipoDocumento)
        {
            InitializeComponent();
            Dados = new List<string>();
            this.TipoDocumento = tipoDocumento;
            // Starts false so a caller checking `Tag` sees true only after a document was chosen.
            Tag = false;
            LoadCombo();
            BUSCARDADOS();

        }
        /*CAMPOS*/
        int PosicaoVendas = 0;
        int VendasTotal = 0;
        public bool checktotal = false;
        /*TABELAS*/
        DataTable DADOSHISTORICO = new DataTable();
        DataTable vendas = new DataTable();

        #region .. CRIAÇÃO DE OBJETOS..

        private void LoadCombo()
        {
            try
            {
                DataTable TipoDocumentosPOS = TipoDocumentoRentatix.TipoDocumentoPOS();
                DataRow data = TipoDocumentosPOS.NewRow();
                data["codigo"] = 0;
                data["descricao"] = "Todos";
                TipoDocumentosPOS.Rows.InsertAt(data, 0);

                cmbTipo.ItemsSource = TipoDocumentosPOS.DefaultView;
                cmbTipo.SelectedValuePath = "codigo";
                cmbTipo.DisplayMemberPath = "descricao";
                // Preselects the constructor's type by matching `codigo` against
                // `SelectedValuePath`.
                cmbTipo.SelectedValue = TipoDocumento.Codigo;
                cmbTipo.IsEditable = false;
            }
            catch
            {

            }
        }

        #endregion

        private void BUSCARDADOS()
        {
            try
            {
                string sql = "select documentos.Codigo, documentos.Hora, tipodocumento.descricao as documento, tipodocumento.financeiro, entidades.nome, documentos.Total from documentos";

                sql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join entidades on entidades.codigo = documentos.codentidade join usuarios on usuarios.codigo = documentos.codusuario";
                // The list follows the type chosen in the combo (0, "Todos", lists every type),
                // which starts at the type passed to the constructor. It shows only pending
                // documents of the current company created by the logged-in user.
                sql += string.Format(" where documentos.Pendente = 1 and ({0} = 0 or tipodocumento.Codigo = {0}) and documentos.codempresa=", TipoDocumento.Codigo) + Motor.Empresa.Codigo.ToString() + " and Documentos.CodUsuario=" + Motor.UtilizadorCodigo.ToString();
                sql += " order by documentos.codigo desc";
                // The result replaces the previous table and becomes the grid's source.
                DADOSHISTORICO = Motor.Conexao.Select(sql);
                GradeProdutos.ItemsSource = DADOSHISTORICO.DefaultView;
            }
            catch
            {

            }
        }

        private void DgProdutos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (GradeProdutos.SelectedItems != null)
                {
                    // With no row selected, `[0]` throws, the empty catch absorbs it, and the
                    // window stays open.
                    DataRowView row = GradeProdutos.SelectedItems[0] as DataRowView;
                    Motor.Carrega.Codigo = row["Codigo"].ToString();
                    this.Tag = true;
                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch (Exception e1)
            {

            }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GradeProdutos.SelectedItems != null)
                {
                    DataRowView row = GradeProdutos.SelectedItems[0] as DataRowView;
                    Motor.Carrega.Codigo = row["Codigo"].ToString();
                    this.Tag = true;
                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch (Exception e1)
            {

            }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception e1)
            {

            }
        }

        private void cmbFamilia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbTipo.SelectedValue == null) return;
            TipoDocumento = new TipoDocumentoRentatix { Codigo = Utilidades.Conversor.GetNumero(cmbTipo.SelectedValue) };
            BUSCARDADOS();
        }
    }
}
