/*
 * Modal dialog that creates an exchange rate or edits the one whose code it receives, "0" meaning
 * new. The constructor fills both currency combos from the moeda table, then for an existing code
 * loads the rate with CambioRentatix.Get and shows its currencies and values. Picking an origin
 * currency refills the destination combo with the other currencies. Saving turns both names back
 * into currency codes, calls Inserir and closes with DialogResult true, which makes CambioPage
 * reload.
 */
namespace ObteTo.Pages.Cadastros
{
    using EvsaLin.Financeiro;
    using ObteTo.Business;
    using static ObteTo.Business.Motor;
    using static ObteTo.Definicoes.Constante;
    using MahApps.Metro.Controls;
    using ObteTo.Utilidades;
    using System;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Lógica interna para CambiosAdd.xaml
    /// </summary>
    public partial class CambiosAdd
    {
        /// <summary>
        /// Readable by callers; "0" selects create mode and any other value is the code of the rate
        /// to edit.
        /// </summary>
        public string Codigo { get; private set; }
        CambioRentatix Cambio = new CambioRentatix();

        public CambiosAdd(string Codigo = "0")
        {
            this.InitializeComponent();
            this.Codigo = Codigo;
            if (Codigo != "0")
                lblTitulo.Text = "EDITAR CÂMBIO";
            else
                lblTitulo.Text = "CADASTRO DE CÂMBIO";
            LoadCombo();

            editloadDados();
        }

        private void editloadDados()
        {
            try
            {
                if (Codigo != "0")
                {
                    Cambio = new CambioRentatix(Codigo).Get(1);

                    // Origin is assigned before destination because any origin selection change
                    // clears cmbMoedaD through cmbMoedaO_SelectionChanged, which would drop a
                    // destination set first.
                    cmbMoedaO.Text = Cambio.MoedaOrigem.Moeda;
                    cmbMoedaD.Text = Cambio.MoedaDestino.Moeda;
                    // "n2" shows two decimals in the current culture, e.g. 1234.5 becomes 1,234.50
                    // in en-US.
                    txtValorOrigem.Text = Cambio.ValorOrigem.ToString("n2");
                    txtValorPretendido.Text = Cambio.ValorPretendido.ToString("n2");

                }
            }
            catch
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
            catch
            {

            }
        }

        private void LoadCombo()
        {
            try
            {
                cmbMoedaD.Items.Clear();
                string cmd = $@" SELECT moeda.Moeda FROM {Tabela.Moeda}";

                DataTable dt = new DataTable();
                dt = Conexao.Select(cmd);

                foreach (DataRow row in dt.Rows)
                {
                    // Every currency name goes into both combos; the destination list lasts only
                    // until the origin selection changes.
                    cmbMoedaD.Items.Add(row[0]);
                    cmbMoedaO.Items.Add(row[0]);
                }

                // Preselects the first currency as origin; a change of origin selection makes the
                // handler below narrow the destination list.
                cmbMoedaO.SelectedIndex = 0;

            }
            catch (Exception)
            {

            }
        }
        private static string EscaparTexto(string texto)
        {
            // Null becomes empty, and backslashes and single quotes are doubled, e.g. D'Or becomes
            // D''Or.
            return (texto ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }

        private void cmbMoedaO_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                cmbMoedaD.Items.Clear();
                // With no origin selected, ?. yields null, escaped to empty, so the query returns
                // every currency with a non-empty name.
                string cmd = $@" SELECT  moeda.Moeda FROM moeda where moeda.Moeda!='{EscaparTexto(cmbMoedaO.SelectedItem?.ToString())}' ";

                DataTable dt = new DataTable();
                dt = Conexao.Select(cmd);

                foreach (DataRow row in dt.Rows)
                {
                    cmbMoedaD.Items.Add(row[0]);
                }
            }
            catch (Exception)
            {

            }
        }

        private void btnGuardar_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                string msg = "";
                msg += string.IsNullOrWhiteSpace(cmbMoedaO.Text) ? "Moeda Origem, " : "";
                msg += string.IsNullOrWhiteSpace(cmbMoedaD.Text) ? "Moeda Destino, " : "";
                // A value that GetDouble reads as 0 counts as missing, so a zero value cannot be
                // saved.
                msg += txtValorOrigem.Text.GetDouble() == 0 ? "Valor Origem, " : "";
                msg += txtValorPretendido.Text.GetDouble() == 0 ? "Valor Pretendido, " : "";

                if (!Verificar.CaposObrigatorios(msg))
                    return;

                CambioRentatix Cambio = new CambioRentatix(Codigo);
                // The escaped name is wrapped in single quotes, e.g. Euro is sent as 'Euro', and
                // looked up in the Moeda column to get its Codigo.
                Cambio.MoedaOrigem.Codigo = Motor.ProcurarCodigo(Tabela.Moeda, "'" + EscaparTexto(cmbMoedaO.Text) + "'", "Codigo", "Moeda");
                Cambio.MoedaDestino.Codigo = Motor.ProcurarCodigo(Tabela.Moeda, "'" + EscaparTexto(cmbMoedaD.Text) + "'", "Codigo", "Moeda");
                Cambio.ValorPretendido = txtValorPretendido.Text.GetDouble();
                Cambio.ValorOrigem = txtValorOrigem.Text.GetDouble();

                // Inserir returns a number here; zero or below counts as a failed save and the
                // dialog stays open.
                if (Cambio.Inserir() <= 0)
                {
                    MessageBox.Show("Não foi possível guardar o câmbio.");
                    return;
                }

                if (Codigo != "0")
                {
                    MessageBox.Show("Cambio editado com sucesso");
                }
                else
                {
                    MessageBox.Show("Cambio adicionado com sucesso");
                }

                this.DialogResult = true;
                this.Close();

            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao guardar o câmbio: " + ex.Message);
            }
        }
    }
}
