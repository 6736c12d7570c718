/*
 * Edits the point-of-sale settings of the current company and module, kept in conf_postovenda.
 * They cover six on/off options, the default document type, a deadline, a penalty day count and
 * amount, and an observation. The constructor fills the document combo with point-of-sale document
 * descriptions before LoadDados, so the stored document can be shown by its description. Saving
 * writes every field back to the loaded row by its Codigo and, on success, reloads the
 * point-of-sale cache for the company and module.
 */
using static ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using static ObteTo.Business.Motor;

namespace ObteTo.Pages.Definicoes
{
    /// <summary>
    /// Interação lógica para PostoVendaPage.xam
    /// </summary>
    public partial class PostoVendaPage : Page
    {
        /// <summary>
        /// Codigo of the loaded row, used as the key when saving. It stays empty when no row was
        /// loaded.
        /// </summary>
        string IdPosto = string.Empty;
        public PostoVendaPage()
        {
            InitializeComponent();
            LoadDocumento();
            LoadDados();

            // The observation is hidden outside LAVANDARIA but has already been loaded, so saving
            // writes its stored text back unchanged.
            if (Modulo != GetCodigoPelaDescricao(Tabela.Modulos, Modulos.LAVANDARIA))
            {
                groupObs.Visibility = Visibility.Collapsed;
                txtObs.Visibility = Visibility.Collapsed;
            }

        }

        private void LoadDocumento()
        {
            try
            {
                cboDocumento.Items.Clear();
                var DataTa = EvsaLin.TipoDocumentoRentatix.TipoDocumentoPOS();

                for (int i = 0; i < DataTa.Rows.Count; i++)
                {
                    cboDocumento.Items.Add(DataTa.Rows[i][EvsaLin.TipoDocumentoRentatix.Campos.Descricao]);
                }
            }
            catch { }
        }

        private void LoadDados()
        {
            try
            {
                // With no row, Rows[0] throws and the catch leaves all controls at their defaults
                // with IdPosto still empty.
                string select = $"SELECT * FROM conf_postovenda where  CodEmpresa = {Empresa.Codigo} and CodModulo = {Modulo}";
                var Data = Conexao.Select(select);
                IdPosto = Data.Rows[0]["Codigo"].ToString();
                // Each switch's Tag reads 0 while stored values are applied and 1 afterwards. An
                // exception in between leaves the tags at 0.
                guna2ToggleSwitch4.Tag = 0;
                guna2ToggleSwitch1.Tag = 0;
                guna2ToggleSwitch2.Tag = 0;
                guna2ToggleSwitch3.Tag = 0;
                guna2ToggleSwitch5.Tag = 0;
                guna2ToggleSwitch6.Tag = 0;
                guna2ToggleSwitch4.IsChecked = Utilidades.Conversor.GetStringToBool(Data.Rows[0]["Altenativo"].ToString());
                guna2ToggleSwitch1.IsChecked = Utilidades.Conversor.GetStringToBool(Data.Rows[0]["Insufiente"].ToString());
                guna2ToggleSwitch2.IsChecked = Utilidades.Conversor.GetStringToBool(Data.Rows[0]["Modograde"].ToString());
                guna2ToggleSwitch3.IsChecked = Utilidades.Conversor.GetStringToBool(Data.Rows[0]["Leitorbarra"].ToString());
                guna2ToggleSwitch5.IsChecked = Utilidades.Conversor.GetStringToBool(Data.Rows[0]["Quantidade"].ToString());
                guna2ToggleSwitch6.IsChecked = Utilidades.Conversor.GetStringToBool(Data.Rows[0]["Ordenaralfabeto"].ToString());
                // A stored document that GetNumero reads as 0 falls back to the description of
                // document type 1. Otherwise the description of the stored code is shown.
                cboDocumento.Text = Utilidades.Conversor.GetNumero(Data.Rows[0]["Documento"]) == 0 ? new EvsaLin.TipoDocumentoRentatix(1).Get().Descricao : new EvsaLin.TipoDocumentoRentatix(Utilidades.Conversor.GetNumero(Data.Rows[0]["Documento"])).Get().Descricao;
                txtPrazo.Value = Utilidades.Conversor.GetDouble(Data.Rows[0]["Prazo"]);
                txtDia.Value = Utilidades.Conversor.GetDouble(Data.Rows[0]["DiaMulta"]);
                txtValor.Value = Utilidades.Conversor.GetDouble(Data.Rows[0]["Multa"]);
                txtObs.Text = Utilidades.Conversor.GetString(Data.Rows[0]["Observacao"]);
                guna2ToggleSwitch4.Tag = 1;
                guna2ToggleSwitch1.Tag = 1;
                guna2ToggleSwitch2.Tag = 1;
                guna2ToggleSwitch3.Tag = 1;
                guna2ToggleSwitch5.Tag = 1;
                guna2ToggleSwitch6.Tag = 1;
            }
            catch
            {
            }
        }

        private void UpdateDados()
        {

            // Twelve columns. CodModulo is rewritten with the current module on every save.
            List<string> Cols = new List<string>()
        {
            "Altenativo",
                "Insufiente",
                "Modograde",
                    "Leitorbarra",
                "Quantidade",
                "Ordenaralfabeto",
                "CodModulo",
                "Documento",
                "Prazo",
                "DiaMulta",
                "Multa",
                "Observacao"
        };
            // Values pair by position with Cols. The document is saved as the code looked up by
            // the combo's description text. An empty up-down gives an empty string, and numbers
            // use the current culture, so 2.5 becomes "2,5" where the decimal mark is a comma;
            // the penalty (DECIMAL) goes as the number itself.
            List<object> Dados = new List<object>()
            {
                Utilidades.Conversor.GetBoolToString(guna2ToggleSwitch4.IsChecked.GetValueOrDefault()),
                   Utilidades.Conversor.GetBoolToString( guna2ToggleSwitch1.IsChecked.GetValueOrDefault()),
                Utilidades.Conversor.GetBoolToString( guna2ToggleSwitch2.IsChecked.GetValueOrDefault()),
                  Utilidades.Conversor.GetBoolToString(guna2ToggleSwitch3.IsChecked.GetValueOrDefault()),
                  Utilidades.Conversor.GetBoolToString( guna2ToggleSwitch5.IsChecked.GetValueOrDefault()),
                 Utilidades.Conversor.GetBoolToString( guna2ToggleSwitch6.IsChecked.GetValueOrDefault()),
                Modulo.ToString()
                ,EvsaLin.TipoDocumentoRentatix.GetByDescricao( cboDocumento.Text).Codigo.ToString()
                ,    (txtPrazo.Value.ToString())
                ,      (txtDia.Value.ToString())
                ,  txtValor.Value
                 ,  Utilidades.Conversor.GetString(txtObs.Text.ToString())

            };
            try
            {

                // On failure, the error message is shown and the method returns without reloading
                // the cache.
                if (!Conexao.Update("conf_postovenda", Cols, Dados, "Codigo", IdPosto))
                {
                    System.Windows.MessageBox.Show("Erro ao atualizar.");
                    return;
                }
                // Refreshes the cache for this module and company after the row has changed.
                CachePostodevend.LoadCache(Modulo, Empresa.Codigo);
                // Shown only when Update succeeds.
                System.Windows.MessageBox.Show("Atualizado com sucesso!!");
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show("Erro ao atualizar: " + ex.Message);
            }
        }

        private void btnSalvar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateDados();
        }
    }
}
