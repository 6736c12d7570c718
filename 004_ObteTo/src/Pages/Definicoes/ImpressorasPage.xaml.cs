/*
 * Lets the user pick an A4 printer and a ticket printer, with copies, print quality, colour, a
 * preview switch and a message, kept as one conf_print row per company and module. The constructor
 * fills both printer lists from the installed printers and then applies any stored row. Applying a
 * row first rebuilds the quality and colour combos from the A4 printer's capabilities, and only
 * then selects the saved choices in them. Saving reads the combos back, storing quality as a
 * PrinterResolutionKind number and colour as "S" or "N", and inserts a row when none exists for
 * the company and module, otherwise updates it. Most steps swallow exceptions and leave the
 * controls as they were.
 */
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Controls;
using static ObteTo.Business.Motor;

namespace ObteTo.Pages.Definicoes
{
    /// <summary>
    /// Interação lógica para ImpressorasPage.xam
    /// </summary>
    public partial class ImpressorasPage : Page
    {
        /// <summary>
        /// Maps each quality label shown in cboQualidade to the printer resolution it came from. It
        /// is cleared and refilled together with the combo by printResolucao.
        /// </summary>
        private Dictionary<string, PrinterResolution> Qualidades = new Dictionary<string, PrinterResolution>();
        /// <summary>
        /// True while the constructor applies stored values, false afterwards.
        /// </summary>
        private bool LoadDaos = true;
        public ImpressorasPage()
        {
            InitializeComponent();
            // The printer lists must be filled first so LoadDados can select the stored ticket
            // printer among the items.
            LoadImpressoras();
            LoadDaos = true;
            LoadDados();
            LoadDaos = false;
        }

   
        /// <summary>
        /// Rebuilds the quality combo from the named printer's resolutions. A Portuguese label is
        /// added for each resolution whose text contains High, Medium, Low or Draft, and a
        /// resolution naming none of these is skipped. Labels appear in the order the driver lists
        /// the resolutions.
        /// </summary>
        private void printResolucao(string printname)
        {
            try
            {
                PrinterSettings printerSettings = new PrinterSettings();
                printerSettings.PrinterName = printname;

                cboQualidade.Items.Clear();
                // The map is cleared together with the combo so the two stay in step. A second
                // resolution with the same label makes Dictionary.Add throw, and the catch then
                // leaves both lists partly filled.
                Qualidades.Clear();
                foreach (PrinterResolution item in printerSettings.PrinterResolutions)
                {

                    if (item.ToString().Contains("High"))
                    {
                        Qualidades.Add("Máxima", item);
                        cboQualidade.Items.Add("Máxima");
                    }
                    if (item.ToString().Contains("Medium"))
                    {
                        Qualidades.Add("Normal", item);
                        cboQualidade.Items.Add("Normal");
                    }
                    if (item.ToString().Contains("Low"))
                    {
                        Qualidades.Add("Baixa", item);
                        cboQualidade.Items.Add("Baixa");
                    }
                    if (item.ToString().Contains("Draft"))

                    {
                        Qualidades.Add("Rascunho", item);
                        cboQualidade.Items.Add("Rascunho");
                    }
                }

                // With at least one label, the first is selected. Otherwise the combo is left
                // empty and disabled, so GetprintResolucao finds no slot and returns 0.
                if (cboQualidade.Items.Count > 0)
                {
                    cboQualidade.Tag = 0;
                    cboQualidade.IsEnabled = true;
                    cboQualidade.SelectedIndex = 0;
                }
                else
                {
                    cboQualidade.SelectedIndex = -1;
                    cboQualidade.IsEnabled = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Enables the colour combo and selects index 0 when the driver reports colour support,
        /// otherwise clears and disables it. Any exception from the printer lookup is swallowed and
        /// leaves the combo unchanged.
        /// </summary>
        private void ColorSuporte(string printname)
        {
            try
            {
                PrinterSettings printerSettings = new PrinterSettings();
                printerSettings.PrinterName = printname;
                if (printerSettings.SupportsColor)
                {
                    cmbcor.Tag = 0;
                    cmbcor.IsEnabled = true;
                    cmbcor.SelectedIndex = 0;
                }
                else
                {
                    cmbcor.SelectedIndex = -1;
                    cmbcor.IsEnabled = false;
                }
            }
            catch
            {
            }
        }

      

        private void LoadImpressoras()
        {
            try
            {
                dataimpressoraA4.Items.Clear();
                dataimpressoraTermica.Items.Clear();
                // Both lists receive the same names as plain strings, so the saved Text values can
                // be matched to items later.
                foreach (var item in PrinterSettings.InstalledPrinters)
                {
                    dataimpressoraA4.Items.Add(item.ToString());
                    dataimpressoraTermica.Items.Add(item.ToString());
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the numeric Kind for the chosen quality. The selected index is treated as a
        /// fixed slot (0 High, 1 Medium, 2 Low, 3 Draft), and the method scans the printer's
        /// resolutions for the first one whose text names that slot's level. Example: index 1 with
        /// a Medium resolution present returns (int)PrinterResolutionKind.Medium. No match, no
        /// selection (-1) or an error gives 0, which the save stores as null.
        /// </summary>
        private int GetprintResolucao(string printname)
        {

            try
            {
                PrinterSettings printerSettings = new PrinterSettings();
                printerSettings.PrinterName = printname;

                foreach (PrinterResolution item in printerSettings.PrinterResolutions)
                {

                    if (item.ToString().Contains("High"))
                    {
                        if (cboQualidade.SelectedIndex == 0)
                        {
                            return (int)item.Kind;
                        }
                    }
                    if (item.ToString().Contains("Medium"))
                    {
                        if (cboQualidade.SelectedIndex == 1)
                        {
                            return (int)item.Kind;
                        }
                    }
                    if (item.ToString().Contains("Low"))
                    {
                        if (cboQualidade.SelectedIndex == 2)
                        {
                            return (int)item.Kind;
                        }
                    }
                    if (item.ToString().Contains("Draft"))

                    {
                        if (cboQualidade.SelectedIndex == 3)
                        {
                            return (int)item.Kind;
                        }
                    }
                }

                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Selects the combo slot named by the resolution's text, using the same fixed 0–3 slots as
        /// GetprintResolucao. A resolution naming no level leaves the selection as it is.
        /// </summary>
        private void SetprintResolucao(PrinterResolution item)
        {
            try
            {
                if (item.ToString().Contains("High"))
                {
                    cboQualidade.SelectedIndex = 0;
                }
                if (item.ToString().Contains("Medium"))
                {
                    cboQualidade.SelectedIndex = 1;
                }
                if (item.ToString().Contains("Low"))
                {
                    cboQualidade.SelectedIndex = 2;
                }
                if (item.ToString().Contains("Draft"))
                {
                    cboQualidade.SelectedIndex = 3;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Colour is saved as "S" or "N". It is "N" when index 0 is selected, the printer lacks
        /// colour support, or the lookup fails. Any other index, including -1, gives "S".
        /// </summary>
        private string GetColorSuporte(string printname)
        {
            try
            {
                PrinterSettings printerSettings = new PrinterSettings();
                printerSettings.PrinterName = printname;
                if (printerSettings.SupportsColor)
                {
                    if (cmbcor.SelectedIndex == 0)
                    {
                        return "N";
                    }
                    return "S";
                }
                return "N";
            }
            catch
            {
                return "N";
            }
        }

        /// <summary>
        /// Inverse of GetColorSuporte: "N" selects index 0 and "S" selects index 1. A blank value
        /// clears and disables the combo, and any other text leaves it untouched.
        /// </summary>
        private void SetColorSuporte(string status)
        {
            try
            {
                if (status=="N")
                {
                    cmbcor.SelectedIndex = 0;
                }
                if (status == "S")
                {
                    cmbcor.SelectedIndex = 1;
                }
                if (string.IsNullOrWhiteSpace(status))
                {
                    cmbcor.SelectedIndex = -1;
                    cmbcor.IsEnabled = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Looks up the conf_print row for the current company and module. If none is found, Cod
        /// stays "0" and the row is inserted; otherwise that Codigo picks the row to update.
        /// </summary>
        private void InserAndUpdatePrinte()
        {
            string Cod = "0";
            string select = $"SELECT Codigo FROM conf_print where CodEmpresa = {Empresa.Codigo} and CodModulo = {Modulo}";
            // The select runs before the try, so an exception here is not caught by this method.
            var Data = Conexao.Select(select);
            try
            {
                Cod = Data.Rows.Count > 0 ? Data.Rows[0][0].ToString() : "0";

                // Columns and values pair by position, so both lists must keep the same order and
                // the same count of ten.
                List<string> Cols = new List<string>()
        {
        "DescricaoA4",
                "Qualidade",
                "CopiasA4",
               		"Cor",
                "DescricaoTicktet",
                "CopiasTictet",
                "Visualizar",
                "CodModulo",
                "Mensagem",
                "CodEmpresa"
        };
        List<object> Dados = new List<object>()
            {
                   dataimpressoraA4.Text,
                   GetprintResolucao(dataimpressoraA4.Text)==0?null: GetprintResolucao(dataimpressoraA4.Text).ToString() ,
                   cbCopias.Text,
                    GetColorSuporte(dataimpressoraA4.Text) ,
                   dataimpressoraTermica.Text,
                   cbCopiasT.Text,
                  Conversor.GetBoolToString( tbVisualizar.IsChecked.GetValueOrDefault()),
                   Modulo.ToString()
                   , txtMensagem.Text
                   , Empresa.Codigo

            };

                var retorno = Cod == "0" ? Conexao.Insert("conf_print", Cols, Dados) : Conexao.Update("conf_print", Cols, Dados, Conversor.GetNumero(Cod));
                // A message appears only on success; a false result or an exception shows nothing.
                if (retorno)
                {
                    System.Windows.MessageBox.Show("Atualizado com sucesso!!");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the stored row, if any, to the controls. The A4 printer's capabilities are
        /// loaded first because they rebuild and reset both combos, and only then are the saved
        /// quality and colour selected inside them. An exception at any step silently skips the
        /// remaining fields.
        /// </summary>
        private void LoadDados()
        {
            try
            {
                var select = $"SELECT * FROM conf_print where CodEmpresa = {Empresa.Codigo} and CodModulo = {Modulo}";
                var Data = Conexao.Select(select);
                if (Data.Rows.Count > 0)
                {


                    dataimpressoraA4.Text = Data.Rows[0]["DescricaoA4"].ToString();
                    ColorSuporte(Data.Rows[0]["DescricaoA4"].ToString());
                    printResolucao(Data.Rows[0]["DescricaoA4"].ToString());
                    if (!string.IsNullOrWhiteSpace(Data.Rows[0]["Qualidade"].ToString()))
                    {
                        PrinterResolution printerResolution = new PrinterResolution();
                        // The stored number is rebuilt into a PrinterResolution only so
                        // SetprintResolucao can read its level from the text. int.Parse throws on
                        // a non-number, which skips every later field.
                        printerResolution.Kind = (PrinterResolutionKind)int.Parse(Data.Rows[0]["Qualidade"].ToString());
                        SetprintResolucao(printerResolution);
                    }
                    SetColorSuporte(Data.Rows[0]["Cor"].ToString());
                    cbCopias.Text = Data.Rows[0]["CopiasA4"].ToString();
                    txtMensagem.Text = Conversor.GetString(Data.Rows[0]["Mensagem"]);


                    // Matched against the items added by LoadImpressoras. A stored name that is no
                    // longer installed matches no item.
                    dataimpressoraTermica.SelectedItem = Data.Rows[0]["DescricaoTicktet"].ToString();
                    cbCopiasT.Text = Data.Rows[0]["CopiasTictet"].ToString();
                    tbVisualizar.IsChecked = Conversor.GetStringToBool(Data.Rows[0]["Visualizar"]);
                }
            }
            catch
            {
            }
        }

        private void btnSalvar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            InserAndUpdatePrinte();
        }
    }
}
