/*
 * Shows and saves the financial settings of the current company and module, kept in the
 * conf_financa table: retention rate, stamp tax, training rate, retention value, retention toggle
 * and secondary currency. LoadDados fills the currency list from moeda joined with cambios and
 * then loads the first matching conf_financa row into the controls. UpdateDados writes the six
 * columns back, keyed by the cached record's code, and loads the financial cache both before and
 * after the update. Exceptions in loading and saving are caught without a message.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using EvsaLin.Financeiro;


namespace ObteTo.Pages.Definicoes
{
    /// <summary>
    /// Interação lógica para FinancaPage.xam
    /// </summary>
    public partial class FinancaPage : Page
    {
        public FinancaPage()
        {
            InitializeComponent();
            LoadDados();
        }

        private void LoadDados()
        {
            try
            {
                // Lists currencies that are the default (Padrao = 'S') or that appear as an
                // exchange destination other than code 1. The left join gives one list entry for
                // each matching exchange row.
                System.Data.DataTable dtMoeda = (System.Data.DataTable)Motor.Conexao.Select(@"select * from moeda
left join cambios on cambios.MoedaDestino = Moeda.Codigo
where moeda.Padrao = 'S' or cambios.MoedaDestino !=1");


                cboMoeda.Items.Clear();
                for (int i = 0; i < dtMoeda.Rows.Count; i++)
                {
                    cboMoeda.Items.Add(ObteTo.Utilidades.Conversor.GetString(dtMoeda.Rows[i]["Moeda"]));


                }

                String x;
                // Settings are looked up by company code and module, and only the first row is
                // read. An empty result throws at Rows[0]; the catch swallows it, and the Tag
                // values stay at 0.
                x = String.Format("SELECT * FROM conf_financa where  CodEmpresa = {0} and CodModulo = {1};", Motor.Empresa.Codigo, Motor.Modulo);
                var all = (System.Data.DataTable)Motor.Conexao.Select(x);
                // The Tags are 0 while the stored values are assigned and become 1 only after all
                // of them have loaded. guna2TextBox1 is only given Tag 1, at the end.
                guna2NumericUpDown1.Tag = 0;
                guna2NumericUpDown2.Tag = 0;
                guna2NumericUpDown3.Tag = 0;
                guna2ToggleSwitch4.Tag = 0;

                guna2NumericUpDown1.Value = double.Parse(all.Rows[0]["TaxaRetencao"].ToString());
                guna2NumericUpDown2.Value = double.Parse(all.Rows[0]["SeloImposto"].ToString());
                guna2NumericUpDown3.Value = double.Parse(all.Rows[0]["TaxaFormacao"].ToString());
                guna2TextBox1.Text = ObteTo.Utilidades.Conversor.GetDouble(all.Rows[0]["ValorRetencao"].ToString()).ToString("N2");
                guna2ToggleSwitch4.IsChecked = ObteTo.Utilidades.Conversor.GetStringToBool(all.Rows[0]["Retencaoinfo"].ToString());
                // Turns the stored secondary currency code into its name through MoedaRentatix, so
                // it can match one of the names added to cboMoeda.
                cboMoeda.SelectedItem = ObteTo.Utilidades.Conversor.GetString(new MoedaRentatix(all.Rows[0]["Secundaria"]).Get().Moeda);

                guna2ToggleSwitch4.Tag = 1;
                guna2NumericUpDown1.Tag = 1;
                guna2NumericUpDown2.Tag = 1;
                guna2NumericUpDown3.Tag = 1;
                guna2TextBox1.Tag = 1;
            }
            catch { }
        }

        /// <summary>
        /// Builds two parallel lists, column names and values, where each value must sit at the
        /// same position as its column name. It passes them to Motor.Conexao.Update for the
        /// conf_financa row whose Codigo equals Rentatix.Cache.CacheFinanca.Codigo.
        /// </summary>
        private void UpdateDados()
        {
            ObteTo.Business.Motor.CacheFinanc.LoadCache(Motor.Empresa.Codigo);
            List<string> list = new List<string>();
            List<object> obj = new List<object>();

            list.Add("TaxaRetencao");
            list.Add("TaxaFormacao");
            list.Add("ValorRetencao");
            list.Add("Retencaoinfo");
            list.Add("SeloImposto");
            list.Add("Secundaria");
           

            try
            {

               
                obj.Add(ObteTo.Utilidades.Conversor.GetDouble(guna2NumericUpDown1.Value));
                obj.Add(ObteTo.Utilidades.Conversor.GetDouble(guna2NumericUpDown3.Value));
                obj.Add(ObteTo.Utilidades.Conversor.GetDouble(guna2TextBox1.Text));
                // Counts a null toggle state as false and stores it as text through
                // GetBoolToString.
                obj.Add(ObteTo.Utilidades.Conversor.GetBoolToString(guna2ToggleSwitch4.IsChecked.GetValueOrDefault()));
                obj.Add(ObteTo.Utilidades.Conversor.GetDouble(guna2NumericUpDown2.Value));
                // Turns the selected currency name back into its code for the Secundaria column.
                obj.Add(ObteTo.Utilidades.Conversor.GetNumero(new MoedaRentatix().GetPorMoeda(cboMoeda.Text).Codigo));
             
                bool result = Motor.Conexao.Update("conf_financa", list, obj, "Codigo", Rentatix.Cache.CacheFinanca.Codigo);

                if (result) MessageBox.Show("Atualizado com sucesso!!");


                Business.Motor.CacheFinanc.LoadCache(Motor.Empresa.Codigo);


            }
            catch { }
        }

        private void btnSalvar_Click(object sender, RoutedEventArgs e)
        {
            UpdateDados();
        }
    }
}
