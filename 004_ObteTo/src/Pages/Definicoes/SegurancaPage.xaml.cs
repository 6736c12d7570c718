/*
 * Edits the security settings kept in the conf_seguranca row of the current company and module.
 * The constructor loads that row into the numeric box, check boxes and toggle and keeps its Codigo
 * in IdSeguranca. Saving writes the controls back to the row with that Codigo and then reloads
 * CacheSeguranc for the company. IdSeguranca is the only state shared by load and save, so a save
 * targets whatever row the load found.
 */
namespace ObteTo.Pages.Definicoes
{
    using MahApps.Metro.Controls;
    using static ObteTo.Business.Motor;
    using ObteTo.Utilidades;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    /// <summary>
    /// Interação lógica para SegurancaPage.xam
    /// </summary>
    public partial class SegurancaPage
    {
        public SegurancaPage()
        {
            this.InitializeComponent();
            LoadDados();
        }
        /// <summary>
        /// Set only by LoadDados; stays null when no row was read.
        /// </summary>
        string IdSeguranca;

        private void LoadDados()
        {
            try
            {
                DataTable dt = new DataTable();
                // Empresa.Codigo and Modulo are formatted into the text; only the first matching
                // row is read.
                var cmd = string.Format("SELECT * FROM conf_seguranca where  CodEmpresa = {0} and CodModulo = {1}", Empresa.Codigo, Modulo);
                dt = Conexao.Select(cmd);
                // With no row, Rows[0] throws and the catch leaves IdSeguranca null and the
                // controls at their defaults; an error on a later line leaves the controls above
                // it filled.
                IdSeguranca = dt.Rows[0]["Codigo"].ToString();
                // double.Parse uses the current culture, so the stored text is read with that
                // culture's decimal separator.
                guna2NumericUpDown1.Value = double.Parse(dt.Rows[0]["Diaexpiracao"].ToString());
                guna2CheckBox1.IsChecked = Conversor.GetStringToBool(dt.Rows[0]["Minimo"]);
                guna2CheckBox4.IsChecked = Conversor.GetStringToBool(dt.Rows[0]["Maiscula"]);
                guna2CheckBox3.IsChecked = Conversor.GetStringToBool(dt.Rows[0]["Menoscula"]);
                guna2CheckBox5.IsChecked = Conversor.GetStringToBool(dt.Rows[0]["Especial"]);
                guna2CheckBox2.IsChecked = Conversor.GetStringToBool(dt.Rows[0]["Numero"]);
                guna2ToggleSwitch1.IsChecked = Conversor.GetStringToBool(dt.Rows[0]["Copiaauto"]);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Field names and values are paired by position, so both lists must stay in the same
        /// order. Numero comes from guna2CheckBox2 and Especial from guna2CheckBox5. The row
        /// updated is the one LoadDados read for the company and module.
        /// </summary>
        private void UpdateDados()
        {
            List<string> fields = new List<string>();
            List<object> values = new List<object>();

            fields.Add("Diaexpiracao");
            fields.Add("Minimo");
            fields.Add("Maiscula");
            fields.Add("Menoscula");
            fields.Add("Numero");
            fields.Add("Especial");
            fields.Add("Copiaauto");

            values.Add(guna2NumericUpDown1.Value.ToString());
            values.Add(Conversor.GetBoolToString(guna2CheckBox1.IsChecked.GetValueOrDefault()));
            values.Add(Conversor.GetBoolToString(guna2CheckBox4.IsChecked.GetValueOrDefault()));
            values.Add(Conversor.GetBoolToString(guna2CheckBox3.IsChecked.GetValueOrDefault()));
            values.Add(Conversor.GetBoolToString(guna2CheckBox2.IsChecked.GetValueOrDefault()));
            values.Add(Conversor.GetBoolToString(guna2CheckBox5.IsChecked.GetValueOrDefault()));
            values.Add(Conversor.GetBoolToString(guna2ToggleSwitch1.IsChecked.GetValueOrDefault()));
            // The success message appears only when Update returns true.
            if (Conexao.Update("conf_seguranca", fields, values, "Codigo", IdSeguranca))
                MessageBox.Show("Dados atualizados com sucesso!!!");
            // The cache is reloaded whatever Update returned; with no try/catch in this method, an
            // exception from either call leaves the click handler.
            CacheSeguranc.LoadCache(Empresa.Codigo);
        }

        private void btnSalvar_Click(object sender, RoutedEventArgs e)
        {
            UpdateDados();
        }
    }
}
