/*
 * Edits the default paper for eight document types of the current company and module, kept in
 * their single conf_papel row. LoadDados reads that row, keeps its Codigo for the later update,
 * and turns each stored number into a combo text. Saving maps each combo text back to a
 * Defultpapel value and writes its integer form to the same row. The ordering group is shown only
 * in the LAVANDARIA module.
 */
using static ObteTo.Definicoes.Constante;
using ObteTo.Report.Print;
using ObteTo.Utilidades;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using static ObteTo.Business.Motor;

namespace ObteTo.Pages.Definicoes
{
    /// <summary>
    /// Interação lógica para PapelPage.xam
    /// </summary>
    public partial class PapelPage : Page
    {
        public PapelPage()
        {
            InitializeComponent();
            if (Modulo != BuscarCodigoPelaDescricao(Tabela.Modulos, Modulos.LAVANDARIA))
            {
                GroupOrdem.Visibility = Visibility.Collapsed;
            }
            LoadDados();
        }
        /// <summary>
        /// Codigo of the loaded conf_papel row, the only row that saving updates. It stays null
        /// when loading found no row.
        /// </summary>
        string IdPapel;
        private void InserandUpdateDatas()
        {
            try
            {
                // Values pair by position with Colunas: combo 7 is FR and combo 1 is FT, so the
                // combo numbering does not follow the column order. Any text outside the four
                // known labels is saved as ESCOLHA.
                List<object> Dados = new List<object>()
            {
                ((int)TODefultP(guna2ComboBox7.Text)).ToString(),
                ((int)TODefultP(guna2ComboBox1.Text)).ToString(),
                ((int)TODefultP(guna2ComboBox2.Text)).ToString(),
                ((int)TODefultP(guna2ComboBox3.Text)).ToString(),
                ((int)TODefultP(guna2ComboBox4.Text)).ToString(),
                ((int)TODefultP(guna2ComboBox5.Text)).ToString(),
                ((int)TODefultP(guna2ComboBox6.Text)).ToString(),
                 ((int)TODefultP(guna2ComboBox8.Text)).ToString()
            };
                List<string> Colunas = new List<string>()
            {
                "FR",
                "FT",
                "RC",
                "ORC",
                "PF",
                "OT",
                "PD",
                "OS",

            };

                if (Conexao.Update("conf_papel", Colunas, Dados, "Codigo", IdPapel))
                {
                    System.Windows.MessageBox.Show("Atualizado com sucesso!!");
                }
                else
                    System.Windows.MessageBox.Show("Erro ao atualizar.");
            }
            catch (System.Exception ex)
            { System.Windows.MessageBox.Show("Erro ao atualizar: " + ex.Message); }
        }

        private void LoadDados()
        {
            try
            {

                // With no row, Rows[0] throws and the catch leaves every combo at its XAML
                // default.
                string select = $"SELECT * FROM conf_papel where CodModulo={Modulo} and CodEmpresa = {Empresa.Codigo}";
                var Data = Conexao.Select(select);
                IdPapel = Data.Rows[0]["Codigo"].ToString();
                // The Tags keep the raw stored values beside the text that is shown.
                guna2ComboBox1.Tag = Data.Rows[0]["FT"].ToString();
                guna2ComboBox7.Tag = Data.Rows[0]["FR"].ToString();
                guna2ComboBox2.Tag = Data.Rows[0]["RC"].ToString();
                guna2ComboBox3.Tag = Data.Rows[0]["ORC"].ToString();
                guna2ComboBox4.Tag = Data.Rows[0]["PF"].ToString();
                guna2ComboBox5.Tag = Data.Rows[0]["OT"].ToString();
                guna2ComboBox6.Tag = Data.Rows[0]["PD"].ToString();
                guna2ComboBox8.Tag = Data.Rows[0]["OS"].ToString();

                // Stored numbers 0 to 3 become the four labels, so 1 gives "A4". Any other number
                // shows "ESCOLHA".
                guna2ComboBox1.Text = TODefultP(Conversor.GetNumero(Data.Rows[0]["FT"]));
                guna2ComboBox7.Text = TODefultP(Conversor.GetNumero(Data.Rows[0]["FR"]));
                guna2ComboBox2.Text = TODefultP(Conversor.GetNumero(Data.Rows[0]["RC"]));
                guna2ComboBox3.Text = TODefultP(Conversor.GetNumero(Data.Rows[0]["ORC"]));
                guna2ComboBox4.Text = TODefultP(Conversor.GetNumero(Data.Rows[0]["PF"]));
                guna2ComboBox5.Text = TODefultP(Conversor.GetNumero(Data.Rows[0]["OT"]));
                guna2ComboBox6.Text = TODefultP(Conversor.GetNumero(Data.Rows[0]["PD"]));
                guna2ComboBox8.Text = TODefultP(Conversor.GetNumero(Data.Rows[0]["OS"]));

            }
            catch
            { }

        }

        /// <summary>
        /// Converts text to the enum for saving. Only the exact, case-sensitive labels are
        /// recognised; anything else falls back to ESCOLHA.
        /// </summary>
        private Defultpapel TODefultP(string papel)
        {
            if (papel == "ESCOLHA")
            {
                return Defultpapel.ESCOLHA;
            }
            else if (papel == "A4")
            {
                return Defultpapel.A4;
            }
            else if (papel == "TICKET NORMAL")
            {
                return Defultpapel.TICKETNORMAL;
            }
            else if (papel == "TICKET PEQUENA")
            {
                return Defultpapel.TICKETPEQUENA;
            }
            else return Defultpapel.ESCOLHA;
        }
        /// <summary>
        /// Converts a number to text for loading, the reverse of the overload above.
        /// </summary>
        private string TODefultP(int papel)
        {
            if (papel == 0)
            {
                return "ESCOLHA";
            }
            else if (papel == 1)
            {
                return "A4";
            }
            else if (papel == 2)
            {
                return "TICKET NORMAL";
            }
            else if (papel == 3)
            {
                return "TICKET PEQUENA";
            }
            else return "ESCOLHA";
        }
        private void btnSalvar_Click(object sender, RoutedEventArgs e)
        {
            InserandUpdateDatas();
        }
    }
}
