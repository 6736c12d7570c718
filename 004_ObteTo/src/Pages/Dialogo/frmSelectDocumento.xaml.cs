/*
 * Dialog that lists the current company's closed documents with type codes below 3, newest first,
 * and lets the user pick one. Double-clicking a row or pressing Guardar writes the row's Codigo as
 * a string into Motor.Carrega.Codigo and closes with DialogResult and Tag both true. Fechar closes
 * with DialogResult false and leaves Tag false. The static Dados list is reset each time the
 * dialog is constructed.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ObteTo.Pages.Dialogo
{
    /// <summary>
    /// Lógica interna para frmSelectDocumento.xaml
    /// </summary>
    public partial class frmSelectDocumento : Window
    {
        public static List<string> Dados = new List<string>();
        int PosicaoVendas = 0, VendasTotal = 0;
        public Boolean checktotal = false;
        System.Data.DataTable DADOSHISTORICO = new System.Data.DataTable();
        System.Data.DataTable vendas = new System.Data.DataTable();

        public frmSelectDocumento()
        {
            InitializeComponent();
            Dados = new List<string>();
            // Tag starts false, so a caller sees true only after a document was chosen.
            this.Tag = false;
            BUSCARDADOS();
        }

        private void BUSCARDADOS()
        {
            try
            {
                // Joins the document type, entity and user tables to show the time, type
                // description, the type's financeiro column, entity name and total.
                string strsql = "select documentos.Codigo, documentos.Hora, tipodocumento.descricao as documento, tipodocumento.financeiro, entidades.nome, documentos.Total from documentos";
                strsql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join entidades on entidades.codigo = documentos.codentidade join usuarios on usuarios.codigo = documentos.codusuario";
                // Only documents of this company whose state matches the id returned for FECHADO
                // are listed.
                strsql += " where documentos.codempresa=" + Motor.Empresa.Codigo.ToString() + string.Format(" and documentos.codtipodocumento < 3 and documentos.CodEstado = {0}", EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO));

                strsql += " order by documentos.codigo desc";
                DADOSHISTORICO = (System.Data.DataTable)Motor.Conexao.Select(strsql);
                GradeProdutos.ItemsSource = DADOSHISTORICO.DefaultView;
            }
            catch { }
        }

        private void DgProdutos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {               
                // SelectedItems is a list, so with nothing selected the [0] access throws and the
                // empty catch leaves the dialog open.
                if (GradeProdutos.SelectedItems == null) return;
                DataRowView SelectRow = (DataRowView)GradeProdutos.SelectedItems[0];

                // Only the code is passed back, through shared state on Motor rather than a return
                // value.
                Motor.Carrega.Codigo = (string)SelectRow["Codigo"].ToString();
                this.Tag = true;
                DialogResult = true;
                Close();

            }
            catch (Exception) { }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {                
                if (GradeProdutos.SelectedItems == null) return;
                DataRowView SelectRow = (DataRowView)GradeProdutos.SelectedItems[0];

                Motor.Carrega.Codigo = (string)SelectRow["Codigo"].ToString();
                this.Tag = true;
                DialogResult = true;
                Close();

            }
            catch (Exception) { }
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch (Exception) { }
        }
    }
}
